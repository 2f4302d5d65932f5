/// <summary>
/// Image folder prefixes for consumables, theme currency and guild icons.
/// </summary>
public static class ResourceFilePaths {
    // Independant icons
    public const string kConsumablePath = "Menus/images/resources/consumables/";
    public const string kThemeCurrencyPath = "Menus/images/resources/themeCurrency/";
    public const string kGuildIconsPath = "Menus/images/guilds/icons/";
}
