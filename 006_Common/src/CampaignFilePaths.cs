/// <summary>
/// Folder prefixes, each ending in a slash, for campaign and PvP render images.
/// </summary>
public static class CampaignFilePaths {
    // Campaign bundles
    public const string kCampaignRenderPath = "Menus/images/campaigns/";
    public const string kPvpRenderPath = "Menus/images/pvp/";
}
