/*
 * Keeps the EasyTimers for the active EasyTimerManagerComponent and advances them each frame. New
 * timers go straight into the live list, unless they are added while another manager method is
 * running, such as from a callback inside Update; then they wait in a holding list. Update merges
 * that holding list, polls every live timer and removes each one that reports done. One reentrancy
 * flag guards AddTimer, RemoveTimer and Update, and a nested call logs an error. Destroy does not
 * check the flag.
 */
using Common;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public sealed class EasyTimerManager
    {
        /// <summary>
        /// Resolves to the first active manager component in the current world. Instance is null
        /// when there is no world or no such component.
        /// </summary>
        public static EasyTimerManagerComponent Component => GameApplication.Instance.World?.EnumerateActiveComponents<EasyTimerManagerComponent>()?.FirstOrDefault();
        public static EasyTimerManager Instance => Component?.RefObject;

        bool IsMethodActive = false;

        List<EasyTimer> mTimers = new List<EasyTimer>();
        List<EasyTimer> mTimersToAdd = new List<EasyTimer>();

        public EasyTimer AddTimer(int delay, System.Action cb)
        {
            EasyTimer timer = new EasyTimer(delay, cb);

            // A nested call still logs an error but queues the timer in mTimersToAdd, so the list
            // that Update is iterating stays unchanged. The flag stays set for the outer call to
            // clear.
            if(SetMethodActive())
            {
                mTimersToAdd.Add(timer);
            }
            else
            {
                mTimers.Add(timer);
                SetMethodInactive();
            }

            return timer;
        }

        public void RemoveTimer(EasyTimer timer)
        {
            // A removal requested during Update is dropped. A cancelled timer still leaves the
            // list, because Cancel marks it complete and its next Update returns true.
            if (SetMethodActive()) return;
            if (mTimers.Contains(timer))
            {
                mTimers.Remove(timer);
            }
            SetMethodInactive();
        }

        public void Update()
        {
            if (SetMethodActive()) return;
            try
            {
            foreach(EasyTimer timer in mTimersToAdd)
            {
                mTimers.Add(timer);
            }
            mTimersToAdd.Clear();
            // Finished timers are collected first and removed after the loop, because removing
            // from mTimers while enumerating it would throw.
            List<EasyTimer> timersToRemove = new List<EasyTimer>();
            foreach(EasyTimer timer in mTimers)
            {
                if(timer.Update())
                {
                    timersToRemove.Add(timer);
                }
            }

            foreach(EasyTimer timer in timersToRemove)
            {
                mTimers.Remove(timer);
            }
            }
            finally
            {
                // Runs even if a timer callback throws, so the flag never stays stuck on.
                SetMethodInactive();
            }
        }

        public void Destroy()
        {
            // Iterates over a copy because Cancel calls RemoveTimer, which removes the timer from
            // mTimers.
            foreach (EasyTimer timer in mTimers.ToList())
            {
                timer.Cancel();
                mTimers.Remove(timer);
            }
        }

        private bool SetMethodActive()
        {
            if(IsMethodActive)
            {
                LogUtils.Error("Dangerous cyclical flow detected! EasyTimerManagerComponent is already running a method.");
                return true;
            }
            else
            {
                IsMethodActive = true;
                return false;
            }
        }

        private void SetMethodInactive()
        {
            IsMethodActive = false;
        }
    }
}
