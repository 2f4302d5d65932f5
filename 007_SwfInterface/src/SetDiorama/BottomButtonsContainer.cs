using UserInterface;

namespace SwfInterface.SetDiorama
{
    /// <summary>
    /// Holds the ToolButton.
    /// </summary>
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class BottomButtonsContainer : SwfMovieClip {
        public ToolButton ToolBtn;
    }
}
