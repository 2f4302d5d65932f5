/*
 * Trigger kinds for status effects, valued 0 to 4 in declaration order.
 */
namespace Game
{
    public enum StatusEffectTriggerType
    {
          OnEffectApplied
        , OnEffectExpired
        , OnTurnStart
        , OnTurnEnd
        , OnTakeDamage
    }
}
