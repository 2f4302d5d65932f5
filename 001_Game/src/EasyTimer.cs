/*
 * A one-shot delayed callback that EasyTimerManager polls. The first Update starts a SceneTimer on
 * the current world. A later Update fires the callback once the timer's CurrentTime.Milliseconds
 * exceeds the delay. After that, Update returns true so the manager can drop the timer.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    public class EasyTimer
    {
        SceneTimer mTimer;
        EasyTimerManager mManager => EasyTimerManager.Instance;
        float mDelay;
        Action mCallback;
        World mWorld => GameApplication.Instance.World;

        bool mTimerComplete = false;

        public EasyTimer(float delay, Action cb)
        {
            mTimer = new SceneTimer(mWorld);
            mDelay = delay;
            mCallback = cb;
        }

        /// <summary>
        /// Every call after completion or Cancel returns true, which the manager treats as done.
        /// The first call only starts the timer, so the callback can fire on the second call at the
        /// earliest.
        /// </summary>
        public bool Update()
        {
            if(mTimerComplete == true)
            {
                return true;
            }
            else if (!mTimer.Started)
            {
                mTimer.StartTimer();
                return false;
            }
            else if(mTimer.CurrentTime.Milliseconds > mDelay)
            {
                mCallback.Invoke();
                mTimerComplete = true;
                return true;
            }
            return false;
        }

        public void Cancel()
        {
            mTimerComplete = true;
            mManager?.RemoveTimer(this);
            mTimer?.StopTimer();
            mTimer = null;
            mCallback = null;
        }
    }
}
