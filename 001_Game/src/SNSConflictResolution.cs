/*
 * Two conflict resolutions, Relink (0) and RelinkAll (1), valued by declaration order.
 */
namespace Game
{
    public enum SNSConflictResolution
    {
          Relink
        , RelinkAll
    }
}
