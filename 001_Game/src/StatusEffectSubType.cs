/*
 * Two status effect subtypes, Additive 0 and Priority 1, valued by declaration order.
 */
namespace Game
{
    public enum StatusEffectSubType
    {
          Additive
        , Priority
    }
}
