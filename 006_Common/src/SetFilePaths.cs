/// <summary>
/// Set image prefixes. The brick-pile entry ends with an underscore, so it is a file-name prefix.
/// </summary>
public static class SetFilePaths {
    // Set bundles
    public const string kSetRenderPath = "Menus/images/sets/setRenders/";
    public const string kSetBrickPilePath = "Menus/images/sets/setRenders/in_progress_brick_pile_";
}
