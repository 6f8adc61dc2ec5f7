/*
 * Resource flow direction: Source or Sink, with Undefined as 0.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { 
        Undefined = 0, 
        Source = 1, 
        Sink = 2 
    };
}
