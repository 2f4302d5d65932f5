/*
 * Pairs each reticle kind with an image path through an attribute on that member. BlueBase is 0,
 * so an unset value maps to the first path.
 */
namespace Game.Components.UI
{
    public enum APReticleType
    {
        [ReticleImagePath ( "Menus/images/actionphase/ap_active_mf_base_single.png")]
        BlueBase,

        [ReticleImagePath ( "Menus/images/actionphase/ap_active_enemy_mf_base_single.png" )]
        RedBase,

        [ReticleImagePath ( "Menus/images/actionphase/ap_active_mf_base_taunt.png" )]
        TauntBase
    }
}
