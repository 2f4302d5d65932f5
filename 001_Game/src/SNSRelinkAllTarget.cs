/*
 * Two relink-all targets, Me (0) and Them (1), valued by declaration order.
 */
namespace Game
{
    public enum SNSRelinkAllTarget
    {
          Me
        , Them
    }
}
