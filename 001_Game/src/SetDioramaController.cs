/*
 * Scene-level component, found through the active world, that owns the diorama camera and the
 * theme dioramas and keeps one diorama scene spawned at a time. After a spawn it raises
 * RequestUICards with the scene's card positions. Taps are forwarded as SetDioramaClicked with a
 * store id. For tool drops it starts a VFX per drop and deducts one brick separator when that
 * VFX's animator raises its event, counting pending drops against the inventory meanwhile.
 */
using System;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components.UI;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Game
{
    [Component("Diorama/Set Diorama Controller", false)]
    class SetDioramaController : Component
    {
        public int SetCardEntryDelayMS { get; set; } = 500;
        public int ThemesPanelEntryDelayMS { get; set; } = 200;
        public const int kBrickSeparatorCost = 1;
        public event Action<List<SetDiorama.SetUIInfo>> RequestUICards;
        public event Action<string> SetDioramaClicked;

        /// <summary>
        /// Null when GameApplication.Instance is null, which teardown code checks for.
        /// </summary>
        public static SetDioramaController Instance => GameApplication.Instance?.World.GetActiveComponent<SetDioramaController>();

        public CameraComponent SetsDioramaCamera { get; set; }

        /// <summary>
        /// Collects each theme where some set's inventory count meets SetShardTable at that set's
        /// next level. Pirate wins if eligible, then the first eligible theme in database order,
        /// else Castle.
        /// </summary>
        public ThemeID DefaultDiorama
        {
            get
            {
                IEnumerable<SetItem> setItems = GameDatabase.Instance.TryGetAllSetItems();
                List<ThemeID> eligibleThemes = new List<ThemeID>();

                foreach (SetItem setItem in setItems)
                {
                    if (eligibleThemes.Contains(setItem.Theme))
                        continue;

                    // With no profile data the null-conditional makes the whole sum null, so ??
                    // gives 1; rank 2 gives 3.
                    int level = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(setItem.StoreId)?.Rank + 1 ?? 1;
                    if (PlayerProfile.Instance.InventoryData.ItemCount(setItem.StoreId) >= GameDatabase.Instance.SetShardTable[level])
                    {
                        eligibleThemes.Add(setItem.Theme);
                    }
                }

	            if (eligibleThemes.Any())
	            {
		            return eligibleThemes.Contains(ThemeID.Pirate) ? ThemeID.Pirate : eligibleThemes.First();
	            }
	            else
	            {
		            return ThemeID.Castle;
	            }
            }
        }

        public List<Diorama> Dioramas { get; set; }

        public SetDiorama CurrentSet => mCurrentDiorama?.GetComponent<SetDiorama>();

        private GameObject mCurrentDiorama;
        /// <summary>
        /// VFX objects of drops whose separator is not yet deducted. Their count is subtracted from
        /// owned separators, so quick repeated drops cannot spend the same separator twice.
        /// </summary>
        private readonly HashSet<GameObject> mPendingToolDrops = new HashSet<GameObject>();

        public void OnSetDioramaClicked(GameObject setObject)
        {
            SetDioramaClicked?.Invoke("Set_" + setObject?.Name);
        }

        public void OnSetDioramaHover(GameObject setObject)
        {
            CurrentSet.EndAllOtherSetHoverAnimations(setObject?.Name);
            CurrentSet.StartSetHoverAnimation(setObject);
            // A bounce is added only when none is present, so repeated hovers do not stack them.
            if (setObject.GetComponent<BounceActionComponent>() == null) TriggerBuildingBounce(setObject);
        }

        /// <summary>
        /// Returns true only for a set with profile data, a separator left after pending drops and
        /// a UI anchor of the same name. For example, 3 owned with 2 pending leaves 1, which is
        /// enough; 1 owned with 1 pending leaves 0, so the popup asks for 1 more.
        /// </summary>
        public bool OnSetDioramaDropTool(GameObject setObject)
        {
            PlayerProfile playerProfile = PlayerProfile.Instance;
            string legoSetStoreId = $"Set_{setObject?.Name}";
            long itemEnergyOwned = playerProfile.InventoryData.ItemCount("BrickSeparator") - mPendingToolDrops.Count;

            CurrentSet?.EndAllOtherSetHoverAnimations();
            if (playerProfile.LegoSetsProfileData.GetLegoSetData(legoSetStoreId) != null)
            {
                if (itemEnergyOwned >= SetDioramaController.kBrickSeparatorCost)
                {
                    GameObject setAnchor = CurrentSet.GetUIAnchors().FirstOrDefault(obj => obj.Name == setObject.Name);
                    if (setAnchor != null)
                    {
                        GameObject explosionVFX = TemplateUtils.CreateObject(setAnchor, "Templates/VFX/minifigs/vfx_set_collection.tx");
                        explosionVFX.WorldTransform = setAnchor.WorldTransform;
                        explosionVFX.LocalScale = Vector3.One * 2;

                        EmbeddedAnimatorComponent vfxAnimator = explosionVFX.GetComponent<EmbeddedAnimatorComponent>();
                        vfxAnimator.Time = 0;
                        vfxAnimator.EventHandlers += (x, y) => OnToolDropVFXComplete(legoSetStoreId, explosionVFX);
                        mPendingToolDrops.Add(explosionVFX);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    long extraEnergyCost = kBrickSeparatorCost - itemEnergyOwned;
                    var popup = new NotEnoughResourcesPopupController("BrickSeparator", extraEnergyCost);
                    popup.PushQueued();
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This is where the separator actually leaves the inventory and the drop stops counting as
        /// pending.
        /// </summary>
        private void OnToolDropVFXComplete(string legoSetStoreId, GameObject vfxContainer)
        {

            PlayerProfile.Instance.InventoryData.AddItem("BrickSeparator", -1);
            mPendingToolDrops.Remove(vfxContainer);

            vfxContainer.Destroy();
            vfxContainer = null;
        }

        /// <summary>
        /// Clearing mPendingToolDrops stops in-flight drops from reducing the available separator
        /// count.
        /// </summary>
        public void RemoveDiorama()
        {
            if (CurrentSet != null)
            {
	            CurrentSet.Cleanup();
                mPendingToolDrops.Clear();
                mCurrentDiorama.Destroy();
                mCurrentDiorama = null;
            }
        }

        /// <summary>
        /// Removes any existing diorama first, so at most one exists. An unknown theme logs an
        /// error and leaves none. The list passed to RequestUICards computes screen positions now,
        /// against the new scene and camera.
        /// </summary>
        public void SpawnDiorama(ThemeID dioramaTheme)
        {
            if (CurrentSet != null)
            {
                RemoveDiorama();
            }
            
            Diorama diorama = Dioramas.Find(diorama => diorama.Theme == dioramaTheme);

            if (diorama != null)
            {
                mCurrentDiorama = TemplateUtils.CreateObject(GameObject, diorama.Template);
                var setDiorama = mCurrentDiorama.GetOrAddComponent<SetDiorama>();

                mCurrentDiorama.GetComponent<SetDioramaAnimationsController>()?.Init();

                RequestUICards?.Invoke(setDiorama.GetSetUIInfo().ToList());
            }
            else
            {
                LogUtils.Error($"No diorama found for theme {dioramaTheme}.");
            }
        }

        private void TriggerBuildingBounce(GameObject building)
        {
            BounceActionComponent bounce = building.AddComponent<BounceActionComponent>();
            bounce.Bounce(0.15f);
        }
    }

    public class Diorama
    {
        public ThemeID Theme { get; set; }
        [FileName("Template", "*.tx")]
        public string Template { get; set; }
    }
}
