/*
 * Declares two hit point kinds, Root = 0 and Cog = 1.
 */
namespace Game
{
    public enum HitPointType
    {
        Root,
        Cog
    }
}
