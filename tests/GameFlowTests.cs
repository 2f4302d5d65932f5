// Tests of the game's flow on the engine stand-in: a state transition whose loading tasks wait on the frames,
// and the level-up rewards table (the online manager made from the game definition's template: GameDefinitionTests).
using System;
using System.Threading;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests
{
	[Collection("GameApplication")]
	public class GameFlowTests
	{
		/// <summary>A scene whose loading runs a task on a worker, then one on the main thread.</summary>
		class LoadedScene : SceneGameState
		{
			public int LoadThread;
			public override TaskGroup CreateLoadingTasks()
			{
				var tasks = new SerialTaskGroup();
				tasks.AddTask(() => Thread.Sleep(10));
				tasks.AddTaskMainThread(() => LoadThread = Environment.CurrentManagedThreadId);
				return tasks;
			}
		}

		/// <summary>A state that leaves for the scene from its frame update, as a button of the menus does.</summary>
		class LeavingState : GameState
		{
			readonly GameState next;
			public LeavingState(GameState next) { this.next = next; }
			protected override void OnStateUpdated()
				=> GameStateManager.Instance.SetCurrentState(GSTransition.Create(GameStateManager.Component.GameObject, next));
		}

		[Fact]
		public void TransitionRunsItsMainThreadLoadTaskOnTheFramesAndMakesItsSceneCurrent()
		{
			using (var world = new GameWorld())
			{
				world.Global<TorNetServerManager>();
				var holder = world.World.CreateObject(world.World.Root, "States");
				holder.AddComponent<GameStateManagerComponent>();
				holder.AddComponent<GSTransitionComponent>();
				var scene = new LoadedScene();
				GameStateManager.Instance.SetCurrentState(new LeavingState(scene));

				for (int i = 0; i < 100 && GameStateManager.Instance.CurrentGameState != scene; i++)
				{
					world.Frames(1);
					Thread.Sleep(1);
				}

				Assert.Same(scene, GameStateManager.Instance.CurrentGameState);
				Assert.Equal(Environment.CurrentManagedThreadId, scene.LoadThread);
			}
		}

		[Fact]
		public void LevelUpRewardsTableWithAnEmptyItemLoadsTheOtherRewards()
		{
			using (var world = new GameWorld())
			{
				world.Write("Design/LevelUpRewards.xlsx", "[ExpRequired]\nLevel\tExpRequired\n2\t100\n3\t250\n" +
					"[Rewards]\nLevel\tItem\tAmount\n2\tSoftCurrency\t50\n3\t\t0\n");
				var db = world.Global<GameDatabase>();

				db.InitLevelInfo();

				Assert.Equal(2, LevelInfo.CalculateLevel(db, 180));
				Assert.Equal(50, db.LevelInfo.GetSoftCurrencyReward(2));
				Assert.Null(db.LevelInfo.GetLevelRewards(3));
			}
		}
	}
}
