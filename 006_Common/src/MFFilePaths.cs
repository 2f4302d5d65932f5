/// <summary>
/// Image folder prefixes for common minifig renders, collection images and ability materials.
/// </summary>
public static class MFFilePaths {
    // MF bundles
    public const string kCommonPath = "Menus/images/common/";
    public const string kMFRenderPath = "Menus/images/minifigs/mfRenders/";
    public const string kMFCollectionPath = "Menus/images/minifigs/mfCollection/";
    public const string kMFAbilityItemPath = "Menus/images/resources/abilityMaterials/";
}
