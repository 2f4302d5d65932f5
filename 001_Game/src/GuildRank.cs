/*
 * Guild ranks rise in value from Member = 0 to Leader = 3.
 */
namespace Game
{
    public enum GuildRank
    {
        Member,
        Officer,
        Coleader,
        Leader
    }
}
