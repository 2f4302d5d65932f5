/*
 * Runs an action once as a game task and finishes right after it returns.
 */
using System;


namespace Game
{
    public class GenericGameTask : GameTask
    {
        private Action mAction;

        public GenericGameTask(Action action)
        {
            mAction = action;
        }

        protected override void OnRun()
        {
            // If the action throws, Finish is not reached.
            mAction();
            Finish();
        }
    }
}
