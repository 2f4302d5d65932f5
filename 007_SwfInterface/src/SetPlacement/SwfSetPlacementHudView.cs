/*
 * HudView subclass, tied to the SetPlacement SWF, exposing save and cancel buttons, a background
 * nine-slice, a placeholder and two text fields as typed fields.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    [SwfAsset("Flash/SetPlacement.swf")]
    public class SwfSetPlacementHudView : UserInterface.HudView
    {
        public SaveButton SaveButton;
        public CancelButton CancelButton;
        public SetBackgroundNineSlice SetBackground;
        /// <summary>
        /// The field shares its type's name, Placeholder, which C# allows.
        /// </summary>
        public Placeholder Placeholder;
        public NewTextField New;
        public SetTitleTextField SetTitle;
    }
}
