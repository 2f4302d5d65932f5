/*
 * Five in-app purchase actions with explicit, non-consecutive values, so reordering the members
 * changes no value.
 */
namespace Game
{
    public enum TRACKING_IAP_ACTION
    {
        TRACKING_IAP_ACTION_NEW_PURCHASE = 124735,
        TRACKING_IAP_ACTION_REDEEM = 243271,
        TRACKING_IAP_ACTION_RENEW_SUBSCRIPTION = 247246,
        TRACKING_IAP_ACTION_RESTORE = 124736,
        TRACKING_IAP_ACTION_SUBSCRIBE = 240959,

    }

}
