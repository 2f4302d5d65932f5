namespace UserInterface.Assets
{
    /// <summary>
    /// Generated class containing paths to all images in the Inventory folder.
    /// </summary>
    public static class Inventory
    {
        /// <summary>
        /// These file names use camelCase rather than underscores. The path must keep that casing
        /// to find the files.
        /// </summary>
        public const string kInventoryArrow = "Menus/images/inventory/inventoryArrow.png";
        public const string kInventoryIconWindow = "Menus/images/inventory/inventoryIconWindow.png";
        public const string kInventoryTitleBar = "Menus/images/inventory/inventoryTitleBar.png";
    }
}
