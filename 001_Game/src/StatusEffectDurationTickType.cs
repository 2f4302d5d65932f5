/*
 * Duration tick kinds: None is 0, then OnTurnStart, OnTurnEnd and OnTakeDamage take 1 to 3.
 */
namespace Game
{
    public enum StatusEffectDurationTickType
    {
          None
        , OnTurnStart
        , OnTurnEnd
        , OnTakeDamage
    }
}
