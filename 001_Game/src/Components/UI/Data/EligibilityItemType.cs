/*
 * Lists item kinds for eligibility, with All beside them; Minifig is the 0 default.
 */
namespace Game.Components.UI.Data
{
    public enum EligibilityItemType
    {
        Minifig,
        Set,
        All
    }
}
