/*
 * Three guild frequencies; the trailing Count equals 3, their number.
 */
namespace Game
{
    public enum GuildFrequency
    {
        Occasionally,
        Frequently,
        Daily,

        Count
    }
}
