/*
 * HudView subclass, tied to the SetDioramaHud SWF, exposing a background nine-slice, a ThemeRadio
 * and two ThemeArrowButton fields.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class SwfSetDioramaHudView : UserInterface.HudView
    {
        public ThemeSelectBGNineSlice BG;
        public ThemeRadio Radio;
        public ThemeArrowButton RightArrowBtn;
        public ThemeArrowButton LeftArrowBtn;
    }
}
