/*
 * Progression event status: Undefined as 0, then Start, Complete and Fail.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { 
        Undefined = 0, 
        Start = 1, 
        Complete = 2, 
        Fail = 3 
    };
}
