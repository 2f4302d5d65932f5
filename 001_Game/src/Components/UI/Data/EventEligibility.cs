/*
 * Ranks eligibility results as HardFail 0, SoftFail 1 and Pass 2.
 */
namespace Game.Components.UI.Data
{
    public enum EventEligibility
    {
        HardFail,
        SoftFail,
        Pass
    }
}
