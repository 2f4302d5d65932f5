/*
 * Guild privacy levels are Public = 0, InviteOnly = 1 and Private = 2.
 */
namespace Game
{
    public enum GuildPrivacy
    {
        Public,
        InviteOnly,
        Private
    }
}
