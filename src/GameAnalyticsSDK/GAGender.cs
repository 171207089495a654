/*
 * Analytics gender values with Undefined at 0; the other two members are lowercase.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined,
        male,  
        female         
    }
}
