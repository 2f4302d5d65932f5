/*
 * Gives two task kinds explicit, consecutive tracking numbers.
 */
namespace Game
{
    public enum TRACKING_TASK_TYPE
    {
        TRACKING_TASK_TYPE_DAILY_TASK = 355225,
        TRACKING_TASK_TYPE_GUILD_TASK = 355226
    }
}
