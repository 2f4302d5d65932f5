/*
 * Wraps a Timer so that Tick handlers receive the wrapper itself and an args object carrying
 * caller data, such as an index, set at construction or later.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public class TimerWrapper
	{
	    public delegate void TimerEventHandler(TimerWrapper sender, TimerEventArgs e); 
    	public event TimerEventHandler Tick;

    	public Int64 ElapsedMilliseconds {
    		get { return mWrappedTimer.ElapsedMillisecondsSinceLastTick; }
    	}

    	public Int64 Interval {
    		get { return mWrappedTimer.Interval; }
    		set { mWrappedTimer.Interval = value; }
    	}

    	public bool UseGameTime {
    		get { return mWrappedTimer.UseGameTime; }
    		set { mWrappedTimer.UseGameTime = value; }
    	}

    	private Timer mWrappedTimer;
    	private TimerEventArgs mEventArgs;

    	public TimerWrapper(Int64 intervalMS, object timerData = null)
    	{
    		mWrappedTimer = new Timer(intervalMS);
    		SetEventArgs(timerData);
    	}

    	public void Start()
    	{
			mWrappedTimer.Start();
    	}

    	public void Stop()
    	{
    		mWrappedTimer.Stop();
    	}

    	public void Restart()
    	{
    		mWrappedTimer.Restart();
    	}

    	public void SetEventArgs(object timerData)
    	{
    	    // New data replaces the old args, so later ticks carry the latest data.
    	    mEventArgs = new TimerEventArgs(mWrappedTimer, timerData);

    		// Removing before adding keeps exactly one OnTick subscription however often
    		// SetEventArgs is called.
    		mWrappedTimer.Tick -= OnTick;
    		mWrappedTimer.Tick += OnTick;
    	}

    	private void OnTick(object sender, EventArgs e)
	    {
	        if (Tick != null)
	            Tick(this, mEventArgs);
	    }
	}

    /// <summary>
    /// Carries the wrapped timer and the caller data given to the TimerWrapper.
    /// </summary>
    public class TimerEventArgs : EventArgs
    {
        public readonly Timer WrappedTimer;
        public readonly object TimerData;

        public TimerEventArgs(Timer timer, object data)
        {
            WrappedTimer = timer;
            TimerData = data;
        }
    }
}
