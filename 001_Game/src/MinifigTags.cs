/*
 * Holds five fixed tag names as static read-only strings; HasTag and the Role filter compare tags
 * exactly, so case and hyphens matter.
 */
namespace Game
{
    public static class MinifigTags
    {
        public static readonly string kExplorerTag = "Explorer";
        public static readonly string kBuilderTag = "Builder";
        public static readonly string kNonPlayableTag = "Non-playable";
        public static readonly string kMinifigsTag = "Minifigures";
        public static readonly string kPlaceholderTag = "Placeholder";

    }//End of Class: MinifigTags
}
