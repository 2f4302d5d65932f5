/*
 * Two button names with explicit values; HOME's value is one below BACK's.
 */
namespace Game
{
    public enum TRACKING_BUTTON_NAME
    {
        TRACKING_BUTTON_NAME_BACK = 355236,
        TRACKING_BUTTON_NAME_HOME = 355235,

    }

}
