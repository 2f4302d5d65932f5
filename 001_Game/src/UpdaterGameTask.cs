/*
 * Game tasks that need per-frame updates. A GameTaskWithUpdates adds itself to GameTasksUpdater
 * when run and removes itself when Finished fires, and the updater's Update calls reach OnUpdate.
 * UpdaterGameTask forwards each delta to a delegate until cancelled, WaitForTimeTask finishes
 * after a battle-speed-scaled delay, and UpdaterGameTaskBatch creates, runs and tracks delegate
 * tasks so they can all be cancelled together.
 */
using System;

namespace Game
{
    public abstract class GameTaskWithUpdates : GameTask, IGameTaskWithUpdatesManageable
    {
        public GameTaskWithUpdates()
        {
            Finished += OnTaskFinished;
        }

        public override void Run()
        {
            // Registered before base.Run so the task is in the updater by the time OnRun executes.
            GameTasksUpdater.GetInstance().AddTask(this);
            base.Run();
        }

        protected abstract void OnUpdate(float dt);

        private void OnTaskFinished(object sender, GameTaskEventArgs e)
        {
            GameTasksUpdater.GetInstance().RemoveTask(this);
        }

        void IGameTaskWithUpdatesManageable.Update(float dt) => OnUpdate(dt);
    }

    public class UpdaterGameTask : GameTaskWithUpdates
    {
        private readonly Action<float> mUpdater;

        public UpdaterGameTask(Action<float> updater)
        {
            mUpdater = updater;
        }

        public void Cancel() => Finish();

        protected override void OnRun() { }
        protected override void OnUpdate(float dt) => mUpdater.Invoke(dt);
    }

    public class WaitForTimeTask : GameTaskWithUpdates
    {
        float Duration = 0f;
        float BattleSpeed = 1f;

        public WaitForTimeTask(float duration)
        {
            // Converts milliseconds to seconds, e.g. 1500 becomes 1.5.
            Duration = duration / 1000f;
        }

        protected override void OnRun()
        {
            ActionPhaseManager actionPhaseManager = ActionPhaseManager.Instance;
            BattleSpeed = actionPhaseManager.BattleSpeed;
            actionPhaseManager.OnBattleSpeedChanged += OnBattleSpeedChanged;
        }

        protected override void OnUpdate(float dt)
        {
            // At battle speed 2 a 0.5 second frame removes 1 second; a duration of 0 finishes on
            // the first update.
            Duration -= dt * BattleSpeed;
            if (Duration <= 0)
            {
                ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
                Finish();
            }
        }

        void OnBattleSpeedChanged(object sender, float battleSpeed)
        {
            BattleSpeed = battleSpeed;
        }
    }

    public class UpdaterGameTaskBatch
    {
        private readonly System.Collections.Generic.List<UpdaterGameTask> mTasks = new System.Collections.Generic.List<UpdaterGameTask>();

        public UpdaterGameTask Create(Action<float> updater)
        {
            var task = new UpdaterGameTask(updater);
            // Finished is hooked before Run so a task that finishes right away still triggers its
            // removal from the list.
            task.Finished += OnTaskFinished;
            mTasks.Add(task);
            task.Run();
            return task;
        }

        public bool Remove(UpdaterGameTask task)
        {
            if (task != null && mTasks.Contains(task))
            {
                task.Finished -= OnTaskFinished;
                mTasks.Remove(task);
                return true;
            }
            return false;
        }

        public void CancelAll()
        {
            // Iterates a copy because cancelling finishes a task and the finish handler may remove
            // it from mTasks.
            mTasks.ToArray().ForEach(t => t.Cancel());
        }

        private void OnTaskFinished(object sender, GameTaskEventArgs e)
        {
            Remove((UpdaterGameTask)e.Task);
        }
    }
}
