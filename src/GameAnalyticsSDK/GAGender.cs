/*
 * Gender values, with Undefined as 0 followed by male and female.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male = 1,
        female = 2
    }
}
