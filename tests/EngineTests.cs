/*
 * Exercises the engine through xunit tests that each build a GameApplication over a fresh
 * temporary folder holding an empty data directory, then drive its world directly or through
 * frames of app.Update. Tests that read files call StartFiles first and write their inputs, such
 * as sequence XML, into that data directory. The sequence tests create their object with
 * SuspendCreate, add a CounterComponent and a SequenceComponent, and only then call FinishCreate;
 * the sequence's blocks then write into the counter's properties, which the asserts read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Xunit;

namespace Tests
{
	// Tests that make a GameApplication (a process-wide instance) share this collection, so they never run side by side.
	[CollectionDefinition("GameApplication", DisableParallelization = true)]
	public class GameApplicationCollection { }

	/// <summary>
	/// Records the name of each lifecycle callback in the order the engine calls it, so a test can
	/// compare whole sequences of calls.
	/// </summary>
	public class LifecycleProbeComponent : Component
	{
		/// <summary>
		/// Public and mutable so a test can clear it between phases and check only what the next
		/// step adds.
		/// </summary>
		public List<string> Log = new List<string>();
		protected override void OnCreate() => Log.Add("Create");
		public override void OnStart() => Log.Add("Start");
		public override void OnPostStart() => Log.Add("PostStart");
		public override void OnActivate() => Log.Add("Activate");
		public override void OnDeactivate() => Log.Add("Deactivate");
		public override void OnStop() => Log.Add("Stop");
		protected override void OnDestroy() => Log.Add("Destroy");
	}

	/// <summary>
	/// Holds the values that the sequence tests' SetPropertyBlocks write, by the property names
	/// First and Second; both start at 0.
	/// </summary>
	public class CounterComponent : Component
	{
		public int First { get; set; }
		public int Second { get; set; }
	}

	[Collection("GameApplication")]
	public class EngineTests : IDisposable
	{
		/// <summary>
		/// Unique per test instance, so no two runs share files; it is deleted in Dispose.
		/// </summary>
		readonly string root;
		readonly GameApplication app;

		public EngineTests()
		{
			// The "N" format gives the Guid as 32 hex digits with no hyphens, so the folder name
			// holds no separators.
			root = Path.Combine(Path.GetTempPath(), "EngineTests_" + Guid.NewGuid().ToString("N"));
			// The data subfolder is where tests write the files they later load, such as the .seq
			// files.
			Directory.CreateDirectory(Path.Combine(root, "data"));
			// Made after the folder exists, since the application is rooted there.
			app = new GameApplication(root);
		}

		/// <summary>
		/// xunit makes a new instance for each test and calls this after it, so each test's
		/// application and folder are removed. The application is disposed before its folder is
		/// deleted.
		/// </summary>
		public void Dispose()
		{
			app.Dispose();
			Directory.Delete(root, true);
		}

		/// <summary>
		/// Adds the file system manager and creates pending systems at once, for tests that load
		/// files from data without calling app.Start.
		/// </summary>
		void StartFiles()
		{
			app.AddSystem(typeof(FileSystemManager));
			app.CreatePendingSystems();
		}

		/// <summary>
		/// Start creates every system; each concrete ISystem type found in the game assemblies must
		/// appear exactly once, and each DependsOn type must sit at a lower index than the system
		/// naming it.
		/// </summary>
		[Fact]
		public void SystemLoaderCreatesEveryGameSystemAfterItsDependencies()
		{
			app.Start();

			var systems = app.Systems.ToList();
			var found = ComponentAssemblies.GameAssemblies.SelectMany(a => a.GetTypes())
				.Where(t => !t.IsAbstract && !t.IsInterface && typeof(ISystem).IsAssignableFrom(t)).ToList();
			Assert.Contains(found, t => t.Name == "SequenceSystem");
			Assert.All(found, t => Assert.Single(systems, s => s.GetType() == t));
			foreach (var s in systems)
				foreach (DependsOnAttribute d in s.GetType().GetCustomAttributes(typeof(DependsOnAttribute), true))
					Assert.True(systems.FindIndex(x => x.GetType() == d.Type) < systems.IndexOf(s), s.GetType().Name + " before " + d.Type.Name);
		}

		/// <summary>
		/// The temp folder holds no game file, so the definition is a minimal one named "Game", and
		/// GameName is the folder's own name, "EngineTests_" plus the Guid.
		/// </summary>
		[Fact]
		public void GameDefinitionSystemBuildsAMinimalDefinitionWithoutAGameFile()
		{
			app.AddSystem(typeof(GameDefinitionSystem));
			app.CreatePendingSystems();

			var definition = app.GetSystem<GameDefinitionSystem>();
			Assert.Equal("Game", definition.GameDefinition.Name);
			Assert.Equal(Path.GetFileName(root), definition.GameName);
			Assert.NotNull(definition.GameDefinition.GetComponent<LevelsComponent>());
			Assert.NotNull(definition.GameDefinition.GetComponent<DefaultMaterialComponent>());
			Assert.NotNull(definition.Settings);
			Assert.True(definition.GameDefinition.IsSceneRoot);
		}

		/// <summary>
		/// The twin's duplicate name is changed to "Child#2" by RenameDuplicate. The root does not
		/// appear in the path. Adding a component runs Create, Activate, Start, PostStart; removing
		/// it runs Stop, Destroy, Deactivate, and also drops it from the world's active list.
		/// </summary>
		[Fact]
		public void GameObjectTreeAddsAndRemovesChildrenAndComponentsWithTheirLifecycle()
		{
			var world = app.World;
			var parent = world.CreateObject(world.Root, "Parent");
			var child = world.CreateObject(parent, "Child");
			var twin = world.CreateObject(parent, "Child", CreateOptions.RenameDuplicate);
			Assert.Equal(new[] { "Child", "Child#2" }, parent.Children.Select(c => c.Name));
			Assert.Equal("/Parent/Child", child.Path);

			var probe = child.AddComponent<LifecycleProbeComponent>();
			Assert.Equal(new[] { "Create", "Activate", "Start", "PostStart" }, probe.Log);
			Assert.Contains(probe, world.EnumerateActiveComponents<LifecycleProbeComponent>());
			// The lookup form is object name, a colon, then the component's type name without its
			// "Component" suffix.
			Assert.Same(probe, parent.FindComponent("Child:LifecycleProbe"));

			probe.Log.Clear();
			child.RemoveComponent(probe);
			Assert.Equal(new[] { "Stop", "Destroy", "Deactivate" }, probe.Log);
			Assert.Empty(child.Components);
			Assert.DoesNotContain(probe, world.EnumerateActiveComponents<LifecycleProbeComponent>());

			twin.Destroy();
			Assert.Equal(new[] { child }, parent.Children);
			Assert.True(twin.IsDisposed());
		}

		/// <summary>
		/// Each refused assignment throws and leaves the hierarchy as it was, which the last assert
		/// checks for the child.
		/// </summary>
		[Fact]
		public void ReparentingRefusesAnotherWorldItselfAndADescendant()
		{
			var parent = app.World.CreateObject(app.World.Root, "Parent");
			var child = app.World.CreateObject(parent, "Child");
			using (var other = new World())
				Assert.Throws<InvalidOperationException>(() => child.Parent = other.Root);
			Assert.Throws<InvalidOperationException>(() => parent.Parent = parent);
			Assert.Throws<InvalidOperationException>(() => parent.Parent = child);
			Assert.Same(parent, child.Parent);
		}

		[Fact]
		public void PoolingOptionsThatContradictEachOtherAreRefused()
		{
			// The file named does not exist; for both option pairs the test expects
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => GameObject.CreateFromFile(app.World, "missing.tx", options: CreateOptions.ForcePooled | CreateOptions.ForceUnpooled));
			Assert.Throws<InvalidOperationException>(() => GameObject.CreateFromFile(app.World, "missing.tx", options: CreateOptions.ForcePooled | CreateOptions.Headless));
		}

		/// <summary>
		/// The sender recorded is the node whose handler ran, so the list shows order of arrival:
		/// the parent first, then the world, whose routed-event Parent is null and so ends the
		/// route.
		/// </summary>
		[Fact]
		public void RoutedEventBubblesFromAChildToItsParentAndTheWorld()
		{
			var world = app.World;
			var parent = world.CreateObject(world.Root, "Parent");
			var child = world.CreateObject(parent, "Child");
			var reached = new List<object>();
			parent.AddHandler(ActorComponent.ActorActivatedEvent, (sender, e) => reached.Add(sender));
			world.AddHandler(ActorComponent.ActorActivatedEvent, (sender, e) => reached.Add(sender));

			child.RaiseEvent(ActorComponent.ActorActivatedEvent, new ActorActivatedEventArgs(null));

			Assert.Equal(new object[] { parent, world }, reached);
		}

		/// <summary>
		/// Translation only: (1,2,3) + (10,0,0) = (11,2,3). After a 90 degree turn about Up, the
		/// local (1,2,3) becomes (3,2,-1), and adding (10,0,0) gives (13,2,-1), compared to three
		/// decimals. The local position is left unchanged.
		/// </summary>
		[Fact]
		public void ParentTransformMovesTheChildsWorldPosition()
		{
			var parent = app.World.CreateObject(app.World.Root, "Parent");
			var child = app.World.CreateObject(parent, "Child");
			child.LocalPosition = new Vector3(1, 2, 3);

			parent.LocalPosition = new Vector3(10, 0, 0);
			Assert.Equal(new Vector3(11, 2, 3), child.WorldPosition);

			parent.LocalRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(90), Vector3.Up);
			var p = child.WorldPosition;
			Assert.Equal(13f, p.X, 3);
			Assert.Equal(2f, p.Y, 3);
			Assert.Equal(-1f, p.Z, 3);
			Assert.Equal(new Vector3(1, 2, 3).X, child.LocalPosition.X);
		}

		[Fact]
		public void LocalStorageKeepsAValueAcrossSaveAndLoad()
		{
			StartFiles();
			// AddGlobalComponent returns the world's existing component of the type if there is
			// one.
			var storage = app.World.AddGlobalComponent<LocalStorageComponent>();
			Assert.Same(storage, app.World.GetLocalStorage());
			storage.Set("coins", 42);

			// Stopping the component (as the world goes) saves it; a new one loads it back.
			app.World.Dispose();
			var world = new World();
			var loaded = world.AddGlobalComponent<LocalStorageComponent>();
			Assert.Equal(42, loaded.Get<int>("coins"));
			// A key never stored gives the default passed in, here 7.
			Assert.Equal(7, loaded.Get("missing", 7));

			// A disabled storage never writes.
			loaded.Set("coins", 1);
			loaded.Enabled = false;
			Assert.False(loaded.Save());
			world.Dispose();
			// This third world still reads 42, so the 1 set before disabling was never written.
			using (var again = new World())
				Assert.Equal(42, again.AddGlobalComponent<LocalStorageComponent>().Get<int>("coins"));
		}

		[Fact]
		public void GameSynchronizationContextRunsAPostedContinuationOnTheNextFrame()
		{
			bool ran = false;
			// Post queues the callback rather than running it at once, so ran stays false until a
			// frame runs the queue.
			var task = app.Context.Run(() => ran = true, SynchronizationContextRunOption.Post);
			Assert.False(ran);

			app.Update(Time.FromSeconds(1 / 60f));

			Assert.True(ran);
			Assert.True(task.IsCompleted);
		}

		/// <summary>
		/// Only meshes under the object tagged "Default" are batched. The crate goes to the
		/// standard batch and the shadow-casting barrel to the shadow batch. Two meshes with two
		/// buffers each give the VRAM figure of 4.
		/// </summary>
		[Fact]
		public void RunTimeBatcherBakesTheTaggedMeshesByShadowCasting()
		{
			var world = app.World;
			var props = world.CreateObject(world.Root, "Props");
			props.AddComponent<TagBatchableComponent>().Label = "Default";
			world.CreateObject(props, "Crate").AddComponent<MeshComponent>();
			world.CreateObject(props, "Barrel").AddComponent<MeshComponent>().CastShadow = true;
			var batcher = world.CreateObject(world.Root, "Batcher").AddComponent<RunTimeBatcherComponent>();

			batcher.OnBeforeRender(world.RenderInfo);
			batcher.OnRender(world.RenderInfo);

			Assert.Equal(1, batcher.StandardBatchCount);
			Assert.Equal(1, batcher.ShadowBatchCount);
			// Animable content (the default) bakes two buffers a mesh.
			Assert.Equal("4", batcher.VRAMUsage);
		}

		/// <summary>
		/// The only tag carries another label, so the batcher stays active but bakes nothing and
		/// the brick's mesh is left alone.
		/// </summary>
		[Fact]
		public void RunTimeBatcherActivatesBesideATagOfAnotherLabelAndLeavesItsMeshes()
		{
			var world = app.World;
			var walls = world.CreateObject(world.Root, "Walls");
			walls.AddComponent<TagBatchableComponent>().Label = "Walls";
			world.CreateObject(walls, "Brick").AddComponent<MeshComponent>();
			var batcher = world.CreateObject(world.Root, "Batcher").AddComponent<RunTimeBatcherComponent>();

			batcher.OnBeforeRender(world.RenderInfo);
			batcher.OnRender(world.RenderInfo);

			Assert.True(batcher.Active);
			Assert.Equal(0, batcher.BatchCount);
		}

		/// <summary>
		/// A single touch begins at (10, 10) and never moves or ends. The sleep passes the hold
		/// delay in real time, and then three frames must raise the hold once, not once a frame.
		/// </summary>
		[Fact]
		public void SwfTouchHeldStillSendsOneHold()
		{
			var swf = app.World.AddGlobalComponent<LayeredSWFComponent>();
			int holds = 0;
			swf.Stage.TouchHold += (sender, e) => holds++;
			swf.Input.ProcessInput(new TouchPadEvent { type = InputManager.InputEventType.Touchpad_Began, pointX = 10, pointY = 10 });

			System.Threading.Thread.Sleep(SWFComponent.TouchManager.HOLD_DELAY + 50);
			for (int i = 0; i < 3; i++)
				app.Update(Time.FromSeconds(1 / 60f));

			Assert.Equal(1, holds);
		}

		/// <summary>
		/// Control flows start, then first (First = 1), then second (Second = 2), and counter.get
		/// feeds both blocks' target. Until FinishCreate, creation is suspended and the sequence
		/// has not run, so First is still 0.
		/// </summary>
		[Fact]
		public void SequenceComponentPassesControlThroughTheBlocksConnections()
		{
			StartFiles();
			File.WriteAllText(Path.Combine(root, "data", "count.seq"),
				"<Sequence>" +
				"<Block id='start' type='Ixtarex.Sequences.StartBlock'/>" +
				"<Block id='counter' type='Ixtarex.Engine.ComponentBlock'><Property name='Path' value=':Counter'/></Block>" +
				"<Block id='first' type='Ixtarex.Sequences.SetPropertyBlock'><Property name='PropertyName' value='First'/><Property name='Value' value='1'/></Block>" +
				"<Block id='second' type='Ixtarex.Sequences.SetPropertyBlock'><Property name='PropertyName' value='Second'/><Property name='Value' value='2'/></Block>" +
				"<Link from='start.out' to='first.in'/>" +
				"<Link from='counter.get' to='first.target'/>" +
				"<Link from='first.out' to='second.in'/>" +
				"<Link from='counter.get' to='second.target'/>" +
				"</Sequence>");
			var go = app.World.CreateObject(app.World.Root, "Scripted", CreateOptions.SuspendCreate);
			var counter = go.AddComponent<CounterComponent>();
			go.AddComponent<SequenceComponent>().SequencePath = "count.seq";
			Assert.Equal(0, counter.First);

			go.FinishCreate();

			Assert.Equal(1, counter.First);
			Assert.Equal(2, counter.Second);
		}

		/// <summary>
		/// Divide gets 7 and 0. The test checks only that the divide's Out still reaches the block
		/// that sets Second to 2.
		/// </summary>
		[Fact]
		public void VariableOperatorBlockDividingByAZeroVariableLetsTheSequenceGoOn()
		{
			StartFiles();
			File.WriteAllText(Path.Combine(root, "data", "divide.seq"),
				"<Sequence>" +
				"<Block id='start' type='Ixtarex.Sequences.StartBlock'/>" +
				"<Block id='counter' type='Ixtarex.Engine.ComponentBlock'><Property name='Path' value=':Counter'/></Block>" +
				"<Block id='one' type='Ixtarex.Sequences.VariableBlock'><Property name='InitialValue' value='7'/></Block>" +
				"<Block id='two' type='Ixtarex.Sequences.VariableBlock'><Property name='InitialValue' value='0'/></Block>" +
				"<Block id='sum' type='Ixtarex.Sequences.VariableBlock'/>" +
				"<Block id='divide' type='Game.VariableOperatorBlock'><Property name='Expression' value='Divide'/></Block>" +
				"<Block id='after' type='Ixtarex.Sequences.SetPropertyBlock'><Property name='PropertyName' value='Second'/><Property name='Value' value='2'/></Block>" +
				"<Link from='start.out' to='divide.In'/>" +
				"<Link from='one.value' to='divide.Variable One'/>" +
				"<Link from='two.value' to='divide.Variable Two'/>" +
				"<Link from='sum.value' to='divide.Combined Variable'/>" +
				"<Link from='divide.Out' to='after.in'/>" +
				"<Link from='counter.get' to='after.target'/>" +
				"</Sequence>");
			var go = app.World.CreateObject(app.World.Root, "Scripted", CreateOptions.SuspendCreate);
			var counter = go.AddComponent<CounterComponent>();
			go.AddComponent<SequenceComponent>().SequencePath = "divide.seq";

			go.FinishCreate();

			Assert.Equal(2, counter.Second);
		}

		/// <summary>
		/// The cinematic block names no clip, and the cinematic ends at 0.5 s. Sixty frames of 1/60
		/// s add up to 1 s, past that end, so endOfClip fires and sets Second.
		/// </summary>
		[Fact]
		public void CinematicBlockWithTheDefaultClipNamePlaysTheWholeCinematicToItsEnd()
		{
			StartFiles();
			File.WriteAllText(Path.Combine(root, "data", "cinematic.seq"),
				"<Sequence>" +
				"<Block id='start' type='Ixtarex.Sequences.StartBlock'/>" +
				"<Block id='counter' type='Ixtarex.Engine.ComponentBlock'><Property name='Path' value=':Counter'/></Block>" +
				"<Block id='play' type='Ixtarex.Engine.CinematicBlock'/>" +
				"<Block id='ended' type='Ixtarex.Sequences.SetPropertyBlock'><Property name='PropertyName' value='Second'/><Property name='Value' value='2'/></Block>" +
				"<Link from='start.out' to='play.in'/>" +
				"<Link from='play.endOfClip' to='ended.in'/>" +
				"<Link from='counter.get' to='ended.target'/>" +
				"</Sequence>");
			var go = app.World.CreateObject(app.World.Root, "Scripted", CreateOptions.SuspendCreate);
			var counter = go.AddComponent<CounterComponent>();
			go.AddComponent<CinematicComponent>().TimeEnd = 0.5f;
			go.AddComponent<SequenceComponent>().SequencePath = "cinematic.seq";

			go.FinishCreate();
			for (int i = 0; i < 60; i++)
				app.Update(Time.FromSeconds(1 / 60f));

			Assert.Equal(2, counter.Second);
		}

		/// <summary>
		/// Send runs on a worker thread and waits until a frame on this thread executes the
		/// callback. The loop pumps up to 500 frames 10 ms apart until the task finishes. The
		/// callback's exception reaches the sender, and GetAwaiter().GetResult() rethrows it
		/// unwrapped, without an AggregateException.
		/// </summary>
		[Fact]
		public void GameSynchronizationContextSendFromAnotherThreadGetsTheCallbacksException()
		{
			var sent = Task.Run(() => app.Context.Send(_ => throw new InvalidOperationException("sent"), null));
			for (int i = 0; i < 500 && !sent.IsCompleted; i++)
			{
				app.Update(Time.FromSeconds(1 / 60f));
				System.Threading.Thread.Sleep(10);
			}

			Assert.Equal("sent", Assert.Throws<InvalidOperationException>(() => sent.GetAwaiter().GetResult()).Message);
		}
	}
}
