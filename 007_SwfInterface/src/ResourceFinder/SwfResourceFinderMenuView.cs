/*
 * Typed view for the resource finder Flash menu, holding a title item-info clip, a filter
 * container, the resource source list and EmptyInfo.
 */
using UserInterface;

namespace SwfInterface.ResourceFinder
{
    [SwfAsset("Flash/ResourceFinderMenu.swf")]
    public class SwfResourceFinderMenuView : MenuView
    {
        public global::SwfInterface.ResourceFinder.SwfResourceFinderItemInfo TitleContainer;
        public global::SwfInterface.ResourceFinder.SwfFilterContainer FilterContainer;
        public global::SwfInterface.ResourceFinder.SwfResourceSourceList SourceList;
        public global::SwfInterface.ResourceFinder.EmptyInfo EmptyInfo;
    }
}
