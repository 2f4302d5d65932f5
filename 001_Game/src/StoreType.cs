/*
 * Lists store types; the AssociatedStores attribute imported from Game.Components tags some
 * members with lists of other StoreType members.
 */
using Game.Components;

namespace Game
{
    /// <summary>
    /// Bundles lists itself and Tutorial lists only itself; All names Bundles and Gems, which
    /// AllOffline's list does not.
    /// </summary>
    public enum StoreType
    {
          None
        , [AssociatedStores(StoreType.Tutorial, StoreType.Bundles, StoreType.Gacha, StoreType.Resources)]
          Bundles
        , Gacha
        , Resources
        , Gems
        , General
        , Guild
        , Arena
        , Mashup
        , [AssociatedStores(StoreType.Tutorial)]
          Tutorial
        , [AssociatedStores(StoreType.Gacha, StoreType.Resources, StoreType.General, StoreType.Guild, StoreType.Arena, StoreType.Mashup)]
          AllOffline
        , [AssociatedStores(StoreType.Bundles, StoreType.General, StoreType.Guild, StoreType.Arena, StoreType.Mashup, StoreType.Gems)]
          All
    }
}
