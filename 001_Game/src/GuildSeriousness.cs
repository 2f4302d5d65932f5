/*
 * Three seriousness levels; the trailing Count equals 3, the number before it.
 */
namespace Game
{
    public enum GuildSeriousness
    {
        Casual,
        PrettySerious,
        SuperSerious,

        Count
    }
}
