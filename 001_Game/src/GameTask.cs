/*
 * Base for work that finishes later. Run calls the subclass's OnRun, and the subclass calls Finish
 * when done, raising Finished with the task itself.
 */
using System;

namespace Game
{
    public abstract class GameTask
    {
        public event EventHandler<GameTaskEventArgs> Finished;

        public virtual void Run() => OnRun();

        protected abstract void OnRun();

        protected void Finish()
        {
            Finished?.Invoke(this, new GameTaskEventArgs(this));
        }
    }

    public class GameTaskEventArgs : EventArgs
    {
        public GameTask Task { get; }

        public GameTaskEventArgs(GameTask task)
        {
            Task = task;
        }
    }
}
