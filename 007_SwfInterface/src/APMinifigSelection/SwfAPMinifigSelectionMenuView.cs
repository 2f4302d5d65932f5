/*
 * Menu view class for the APMinifigSelection SWF, derived from UserInterface.MenuView. It exposes
 * six top-level child elements as typed fields and adds no methods.
 */
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class SwfAPMinifigSelectionMenuView : UserInterface.MenuView
    {
        public FlyoutContainer Flyout;
        public EmptyNotification EmptyNotifier;
        public BottomBar BottomBar;
        public ListFadeNineSlice Fade;
        public ListToggleRadio ListRadio;
        public MinifigList List;
    }
}
