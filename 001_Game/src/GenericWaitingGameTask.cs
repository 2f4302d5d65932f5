/*
 * Passes itself to an action and keeps running until some code calls FinishWaiting.
 */
using System;


namespace Game
{
    public class GenericWaitingGameTask : GameTask
    {
        private Action<GenericWaitingGameTask> mAction;

        public GenericWaitingGameTask(Action<GenericWaitingGameTask> action)
        {
            mAction = action;
        }

        protected override void OnRun() => mAction(this);

        public void FinishWaiting() => Finish();
    }
}
