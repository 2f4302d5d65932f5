using UserInterface;

namespace SwfInterface.SetDiorama
{
    /// <summary>
    /// Holds the ToolButton, and the camera button with the cancel button that leaves the camera.
    /// </summary>
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class BottomButtonsContainer : SwfMovieClip {
        public ToolButton ToolBtn;
        public CameraButton CameraBtn;
        public CancelCameraButton CancelBtn;
    }
}
