/*
 * Two gacha interactions, BUY_AGAIN and SKIP, with consecutive explicit values.
 */
namespace Game
{
    public enum TRACKING_GACHA_INTERACTION
    {
        TRACKING_GACHA_INTERACTION_BUY_AGAIN = 355208,
        TRACKING_GACHA_INTERACTION_SKIP = 355209,

    }

}
