/*
 * Plays a video file in a pushed video controller and ends only when playback stops, so its step
 * waits for the video; a blank file name ends at once.
 */
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Tutorial/Action/PlayVideoTutorialAction", false)]
    public class PlayVideoTutorialAction : TutorialAction
    {
        [FileName("*.webm", "*.*")]
        public string VideoFile { get; set; }

        protected override void Create()
        {
            if (!string.IsNullOrWhiteSpace(VideoFile))
            {
                VideoController videoPlayer = new VideoController();
                videoPlayer.SetFile(VideoFile);
                // On stop, the controller is popped before EndAction, so the video screen is gone
                // by the time the step continues.
                videoPlayer.VideoStopped += (x, y) =>
                {
                    videoPlayer.Pop();
                    EndAction();
                };
                videoPlayer.Push(null);
            }
            else
            {
                EndAction();
            }
        }

        public override void Destroy()
        {
        }
    }
}
