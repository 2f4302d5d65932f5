/*
 * Works out which DLC packs to preload. It takes the template of each unlocked minifig and set in
 * the player profile, maps each one to the smallest pack that holds it, and keeps the packs that
 * the asset manager knows but has not installed. The sequences are lazy, so the profile and
 * database are read only when CalculateAssetsToPreload runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manhattan;

namespace Game
{
    public class DLCPreloadCalculator
    {
        private readonly Manhattan.AssetManager mAssetManager;
        private readonly DLCPacksContents mPacksContents;

        public DLCPreloadCalculator(Manhattan.AssetManager assetManager, DLCPacksContents packsContents)
        {
            mAssetManager = assetManager ?? throw new ArgumentNullException();
            mPacksContents = packsContents ?? throw new ArgumentNullException();
        }
        public string[] CalculateAssetsToPreload()
        {
            // Duplicates are removed because many templates share a pack, e.g. two minifigs in one
            // pack give that pack's name once.
            return CalculateAssetsToPreloadInner().Distinct().ToArray();
        }

        private IEnumerable<string> CalculateAssetsToPreloadInner()
        {
            foreach (string resource in CalculateRequiredResources())
            {
                string assetName = mPacksContents.FindPackWithFile(resource);
                if (assetName != null)
                {
                    Asset asset = mAssetManager.GetAssetByName(assetName);
                    // A pack name with no asset in the manager is skipped, just like a pack that
                    // is already installed.
                    if (asset != null && !asset.IsInstalled)
                        yield return asset.Name;
                }
            }
        }

        private IEnumerable<string> CalculateRequiredResources()
        {
            return CalculateRequiredMinifigs().Concat(CalculateRequiredSets());
        }

        private IEnumerable<string> CalculateRequiredMinifigs()
        {
            // Entries whose item lookup fails or whose template is empty are dropped before the
            // pack search.
            return PlayerProfile.Instance.UnlockedMinifigs
                .Select(kv => GameDatabase.Instance.TryGetMinifigItem(kv.Key)?.Template)
                .Where(t => !string.IsNullOrEmpty(t));
        }

        private IEnumerable<string> CalculateRequiredSets()
        {
            return PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets
                .Select(s => GameDatabase.Instance.TryGetSetItem(s.StoreID)?.SetTemplate)
                .Where(t => !string.IsNullOrEmpty(t));
        }
    }
}
