/*
 * Plays a video full screen on the video layer over a black backdrop, with a skip button that
 * starts hidden and fully transparent for callers to reveal. OnInit builds the backdrop, the
 * centred video surface and the two-state skip button. SetFile must follow it, because it
 * subscribes to that surface and then either starts playback or raises VideoStopped at once when
 * the file is absent. Playback events become VideoStarted and VideoStopped; when playback ends,
 * Destroy removes the surface before VideoStopped fires.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Layout;

namespace UserInterface
{
	public class FullScreenVideoView : MenuView
	{
		private Video mVideoContainer;

		public CSButton SkipButton { get; private set; }

		public EventHandler VideoStopped;
		public EventHandler VideoStarted;

		private MovieClip offContainer = new MovieClip ();
		private MovieClip onContainer = new MovieClip ();

		private Sprite mBackground;

		public FullScreenVideoView ()
		{
			Layer = UILayer.Video;
		}

		protected override void OnInit ()
		{
			mBackground = new Sprite ();
			mBackground.Graphics.BeginFill (Color32.Black);
			mBackground.Graphics.DrawRect (0, 0, LayerMgr.ScaledBounds.Width, LayerMgr.ScaledBounds.Height);
			mBackground.Graphics.EndFill ();
			AddChild (mBackground);

			int finalVideoWidth = 1624;
			int finalVideoHeight = 750;

			// This fits the fixed 1624x750 video to the scaled width while keeping its aspect
			// ratio. For example, a width of 1334 gives about 0.821, which yields a 1334x616
			// surface that is then centred vertically.
			float scaleFactor = LayerMgr.ScaledBounds.Width / finalVideoWidth;

			mVideoContainer = new Video ((int)(finalVideoWidth * scaleFactor), (int)(finalVideoHeight * scaleFactor));
			CenterVideo (mVideoContainer);
			AddChild (mVideoContainer);

			CSNineSlice offBG = new CSNineSlice ("Menus/images/common/skip_ui_backer.png");
			offBG.Resize (100, 50);
			CSBitmap offSkipIcon = new CSBitmap ("Menus/images/common/icon_skip_grey.png", 42, 41);
			offSkipIcon.X = (100 - offSkipIcon.Width) / 2f;
			offSkipIcon.Y = (50 - offSkipIcon.Height) / 2f;
			offContainer.AddChild (offBG);
			offContainer.AddChild (offSkipIcon);

			CSNineSlice onBG = new CSNineSlice ("Menus/images/common/skip_ui_backer_white.png");
			onBG.Resize (100, 50);
			CSBitmap onSkipIcon = new CSBitmap ("Menus/images/common/icon_skip_white.png", 42, 41);
			onSkipIcon.X = (100 - offSkipIcon.Width) / 2f;
			onSkipIcon.Y = (50 - offSkipIcon.Height) / 2f;
			onContainer.AddChild (onBG);
			onContainer.AddChild (onSkipIcon);

			// Only the off state shows at first; the on container is passed to the button below as
			// its second state.
			onContainer.Visible = false;

			SkipButton = new CSButton (offContainer, onContainer);
			SkipButton.Visible = false;
			SkipButton.Alpha = 0;
			// This pins the button 40 units in from the right and top edges of its parent.
			SkipButton.Anchor (HorizontalAnchor.Right, 40);
			SkipButton.Anchor (VerticalAnchor.Top, 40);
			AddChild (SkipButton);
		}

		void CenterVideo (Video _video)
		{
			_video.X = (LayerMgr.ScaledBounds.Width - _video.Width) / 2;
			_video.Y = (LayerMgr.ScaledBounds.Height - _video.Height) / 2;
		}

		public void SetFile (string file)
		{
			// The handler is attached before the existence check, so it stays attached even for a
			// missing file until Destroy removes it.
			mVideoContainer.PlaybackChanged += VideoContainer_PlaybackChanged;

			if (!GlfStream.Exists (file))
			{
				// The sender here is this view, whereas events raised from playback pass the video
				// surface as sender.
				VideoStopped?.Invoke (this, new EventArgs ());
			}
			else
			{
				mVideoContainer.File = file;
			}
		}

		public void Destroy ()
		{
			// The guard lets Destroy run more than once harmlessly. After it runs, SetFile cannot
			// be used, because mVideoContainer is null.
			if (mVideoContainer == null) return;
			mVideoContainer.PlaybackChanged -= VideoContainer_PlaybackChanged;
			RemoveChild (mVideoContainer);
			mVideoContainer = null;
		}

		void VideoContainer_PlaybackChanged (object sender, VideoPlaybackEventArgs videoEvent)
		{
			// Events that arrive after Destroy are ignored.
			if (mVideoContainer == null) return;

			if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.PlaybackStarted)
			{
				VideoStarted?.Invoke (sender, new EventArgs ());
			}
			else if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.PlaybackEnded)
			{
				// The surface is detached and removed before VideoStopped handlers run.
				Destroy ();
				VideoStopped?.Invoke (sender, new EventArgs ());
			}
		}
	}
}
