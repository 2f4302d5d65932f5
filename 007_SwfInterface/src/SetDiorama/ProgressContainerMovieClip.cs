/*
 * Movie clip, tied to the SetDioramaHud SWF, that gathers eight child elements as typed fields and
 * adds no behaviour.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ProgressContainerMovieClip : SwfMovieClip
    {
        /// <summary>
        /// The Notification type here is SetDiorama.Notification, not the same-named classes
        /// elsewhere.
        /// </summary>
        public Notification Notification;
        public BuildButton BuildBtn;
        public LockIconMovieClip Lock;
        public ShardsTextField ShardsTF;
        public SetNameTextField SetNameTF;
        public StarStripMovieClip Stars;
        public XpProgressBar XpBar;
        public CardBackerMovieClip BG;
    }
}
