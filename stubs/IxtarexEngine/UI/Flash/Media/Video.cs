// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Media.Video: a box that plays a video file. No video
// is decoded: setting File reports the playback as started, and Stop reports it ended.
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Media
{
	public class VideoPlaybackEventArgs : EventArgs
	{
		public enum StatusCode
		{
			PlaybackStarted,
			PlaybackEnded,
			PlaybackError,
		}

		public StatusCode Code { get; private set; }

		public VideoPlaybackEventArgs(StatusCode code)
		{
			Code = code;
		}
	}

	public class Video : InteractiveObject
	{
		readonly int width, height;
		string file;

		public event EventHandler<VideoPlaybackEventArgs> PlaybackChanged;

		public Video(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public bool IsPlaying { get; private set; }

		public string File
		{
			get { return file; }
			set
			{
				file = value;
				IsPlaying = !string.IsNullOrEmpty(file);
				if (IsPlaying)
					PlaybackChanged?.Invoke(this, new VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode.PlaybackStarted));
			}
		}

		public void Stop()
		{
			if (!IsPlaying)
				return;
			IsPlaying = false;
			PlaybackChanged?.Invoke(this, new VideoPlaybackEventArgs(VideoPlaybackEventArgs.StatusCode.PlaybackEnded));
		}

		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, width, height);
		}
	}
}
