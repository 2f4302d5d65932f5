/*
 * Finds an asset whose Name exactly equals the given string, using the manager's predicate-based
 * GetAsset lookup.
 */
using Manhattan;

namespace Game
{
    public static class AssetManagerExt
    {
        public static Asset GetAssetByName(this AssetManager assetManager, string assetName)
        {
            return assetManager.GetAsset(asset => asset.Name == assetName);
        }
    }
}
