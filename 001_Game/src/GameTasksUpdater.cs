/*
 * Component that ticks registered tasks once per frame with the frame's delta time in seconds. Add
 * and remove ignore null and duplicates and report whether the list changed.
 */
using System.Collections.Generic;
using Game.Components;

namespace Game
{
public class GameTasksUpdater : GameComponent
{
	public static GameTasksUpdater GetInstance() => WorldExtensions.GetActiveComponent<GameTasksUpdater>(Ixtarex.Engine.GameApplication.Instance.World);

	private readonly List<IGameTaskWithUpdatesManageable> mTasks = new List<IGameTaskWithUpdatesManageable>();

	public bool AddTask(IGameTaskWithUpdatesManageable gameTask)
	{
		if (gameTask != null && !mTasks.Contains(gameTask))
		{
			mTasks.Add(gameTask);
			return true;
		}
		return false;
	}

	public bool RemoveTask(IGameTaskWithUpdatesManageable gameTask)
	{
		if (gameTask != null && mTasks.Contains(gameTask))
		{
			mTasks.Remove(gameTask);
			return true;
		}
		return false;
	}

	public override void OnUpdate()
	{
		// Iterates a snapshot so a task may add or remove tasks inside Update. The Contains check
		// skips tasks removed earlier in the same frame, and newly added tasks first run next
		// frame.
		foreach(IGameTaskWithUpdatesManageable task in mTasks.ToArray())
		{
            if (mTasks.Contains(task)) task.Update(World.DeltaTime.Seconds);
		}
	}
}
}
