// Stand-in for the engine's Ixtarex.Engine.World: a scene with its root object, its global components (on a hidden
// scene root of their own), the active components it updates each frame, its levels, and its own synchronization context.
// A level file is read in the template form; its child objects are the level's top objects, made children of the root.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class World : IDisposable, IRoutedEventNode, INativeReference
	{
		[System.Runtime.InteropServices.DllImport("nativeengine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern IntPtr World_Construct();

		[System.Runtime.InteropServices.DllImport("nativeengine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern void World_Destruct(IntPtr self);

		IntPtr self;

		/// <summary>The world's native record (its scene).</summary>
		public IntPtr Self => self != IntPtr.Zero ? self : throw new ObjectDisposedException(nameof(World));

		readonly List<Component> activeComponents = new List<Component>();
		readonly Dictionary<TObject, GameObjectPool> pools = new Dictionary<TObject, GameObjectPool>();
		readonly List<Task> creationTasks = new List<Task>();
		RoutedEventNodeHandlers handlers;
		CancellationTokenSource levelCancellation = new CancellationTokenSource();
		GameObject globals;
		readonly List<GameObject> level = new List<GameObject>();
		int createDepth, startDepth, postStartDepth, destroyDepth;

		public World(bool headless = false)
		{
			Headless = headless;
			self = World_Construct();
			Context = new GameSynchronizationContext();
			Started = true;
			Root = NewSceneRoot("Root");
		}

		/// <summary>A world whose scene is made from a template file: its object is the root's first child.</summary>
		public World(bool headless, bool rendered, bool paused, string templateFile, bool async) : this(headless)
		{
			if (!string.IsNullOrEmpty(templateFile))
				level.Add(GameObject.CreateFromFile(this, templateFile, Root));
		}

		GameObject NewSceneRoot(string name)
		{
			var root = GameObject.Create(this, name: name);
			root.IsSceneRoot = true;
			root.OnStart();
			root.OnPostStart();
			return root;
		}

		public bool Headless { get; }
		public bool Started { get; private set; }
		public bool IsDisposed { get; private set; }
		public GameObject Root { get; }
		public GameSynchronizationContext Context { get; }
		public PlayMode PlayMode { get; set; } = PlayMode.PlayingNormal;
		public bool IsPaused { get; private set; }
		public bool IsRunning => PlayMode == PlayMode.Playing || PlayMode == PlayMode.PlayingNormal || PlayMode == PlayMode.PlayingStep;
		public Time DeltaTime { get; private set; }
		public Time TotalTime { get; private set; }
		public RenderInfo RenderInfo { get; } = new RenderInfo();
		public T GetApplicationSystem<T>() where T : class => GameApplication.Instance.GetSystem<T>();
		public CancellationToken LevelCancellationToken => levelCancellation.Token;
		public string CurrentLevelPath { get; private set; }

		public event Action AppFocusGained;
		/// <summary>Told after each render layer has been drawn, with its number.</summary>
		public event Action<int> EndRenderLayer;
		internal void OnEndRenderLayer(int layer) => EndRenderLayer?.Invoke(layer);
		public event Action AppFocusLost;
		public event ChildItemDelegate AnyObjectAdded;
		public event ChildItemDelegate AnyObjectRemoved;
		public event EventHandler<ComponentListItemArgs> AnyComponentAdded;
		public event EventHandler<ComponentListItemArgs> AnyComponentRemoved;
		public event EventHandler<ComponentListItemArgs> BeforeAnyComponentRemoved;

		internal void OnAppFocusGained() => AppFocusGained?.Invoke();
		internal void OnAppFocusLost() => AppFocusLost?.Invoke();

		#region objects
		/// <summary>A new object under parent; with no parent it is out of the scene (not started) until made a scene root or parented.</summary>
		public GameObject CreateObject(GameObject parent, string name, CreateOptions options = CreateOptions.None)
			=> GameObject.Create(this, parent: parent, name: name, options: options);

		internal void OnAnyObjectAdded(GameObjectListItemArgs e) => AnyObjectAdded?.Invoke(e);
		internal void OnAnyObjectRemoved(GameObjectListItemArgs e) => AnyObjectRemoved?.Invoke(e);
		internal void OnAnyComponentAdded(ComponentListItemArgs e) => AnyComponentAdded?.Invoke(this, e);
		internal void OnAnyComponentRemoved(ComponentListItemArgs e)
		{
			activeComponents.Remove(e.Component);
			AnyComponentRemoved?.Invoke(this, e);
		}
		internal void OnBeforeAnyComponentRemoved(ComponentListItemArgs e) => BeforeAnyComponentRemoved?.Invoke(this, e);

		[System.Runtime.InteropServices.DllImport("nativeengine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern IntPtr World_GetAnimSystem(IntPtr world);

		/// <summary>The world's native animation system, made on first ask.</summary>
		public IntPtr GetAnimSystemHandle() => World_GetAnimSystem(Self);

		public TemplateContext CreateTemplateContext() => new TemplateContext(this);

		public GameObjectPool TryGetGameObjectPool(TObject template) => pools.TryGetValue(template, out var pool) ? pool : null;

		public GameObjectPool GetGameObjectPool(TObject template)
		{
			if (!pools.TryGetValue(template, out var pool))
				pools[template] = pool = new GameObjectPool(this, template);
			return pool;
		}

		public Task<GameObject> RegisterObjectCreationTask(Task<GameObject> task)
		{
			creationTasks.Add(task);
			return task;
		}

		/// <summary>Runs the function on this world's context (at once when already on its thread).</summary>
		public Task<T> RunTask<T>(Func<T> function) => Context.Run(function);
		#endregion

		#region lifecycle counters
		public void BeginCreate() => createDepth++;
		public void EndCreate() => createDepth--;
		public void BeginStart() => startDepth++;
		public void EndStart() => startDepth--;
		public void BeginPostStart() => postStartDepth++;
		public void EndPostStart() => postStartDepth--;
		public void BeginDestroy() => destroyDepth++;
		public void EndDestroy() => destroyDepth--;
		#endregion

		#region global and active components
		/// <summary>The object holding the world's global components (a scene root of its own).</summary>
		public GameObject WorldComponents => globals ?? (globals = NewSceneRoot("Globals"));

		/// <summary>The world's global component of type T, or null when none was added.</summary>
		public T GetGlobalComponent<T>() where T : Component => globals?.GetComponent<T>();

		public StaticBatchingComponent GetStaticBatching() => GetGlobalComponent<StaticBatchingComponent>();

		/// <summary>Writes the number of scene nodes in this frame's render lists (none: nothing is drawn here) to count.</summary>
		public void GetRenderListsSceneNodesCount(IntPtr count) => System.Runtime.InteropServices.Marshal.WriteInt32(count, 0);

		/// <summary>Fills the array at nodes with the render lists' scene nodes (there are none).</summary>
		public void GetRenderListsSceneNodes(IntPtr nodes) { }

		/// <summary>The camera the world is seen through (the one last made Main).</summary>
		public CameraComponent MainCamera { get; set; }

		public T AddGlobalComponent<T>() where T : Component => GetGlobalComponent<T>() ?? WorldComponents.AddComponent<T>();

		public Component AddGlobalComponent(Type type)
			=> globals?.Components.FirstOrDefault(c => type.IsInstanceOfType(c)) ?? WorldComponents.AddComponent(type);

		/// <summary>Adds the global components that the component's type names with RequiredSystem.</summary>
		public void CreateRequiredSystems(Component component)
		{
			foreach (RequiredSystemAttribute a in component.GetType().GetCustomAttributes(typeof(RequiredSystemAttribute), true))
				if (component.GameObject != globals || !a.Type.IsInstanceOfType(component))
					AddGlobalComponent(a.Type);
		}

		internal void OnComponentActiveChanged(Component component)
		{
			if (component.Active)
			{
				if (!activeComponents.Contains(component))
					activeComponents.Add(component);
			}
			else
				activeComponents.Remove(component);
		}

		public IEnumerable<T> EnumerateActiveComponents<T>() => activeComponents.OfType<T>().ToArray();

		public IEnumerable<T> EnumerateActiveComponents<T>(ComponentGroupOptions options) => EnumerateActiveComponents<T>();

		public RenderStats RenderStats { get; } = new RenderStats();

		/// <summary>Raised when a level file has been loaded into the world.</summary>
		public event EventHandler<LoadingEventArgs> LoadedScene;

		public T GetActiveComponent<T>() where T : class => activeComponents.OfType<T>().FirstOrDefault();

		public ComponentGroup<T> GetGroup<T>() where T : class => new ComponentGroup<T>(this);

		public class ComponentGroup<T> where T : class
		{
			readonly World world;
			internal ComponentGroup(World world) { this.world = world; }
			public IEnumerable<T> Components => world.activeComponents.OfType<T>().ToArray();
		}
		#endregion

		#region frames
		Action pauseResume;

		public void Pause() { IsPaused = true; PlayMode = PlayMode.PlayingPaused; }

		/// <summary>Pauses now; resume runs when the world is unpaused.</summary>
		public void PauseNow(Action resume)
		{
			pauseResume = resume;
			Pause();
		}

		public void Unpause()
		{
			IsPaused = false;
			if (PlayMode == PlayMode.PlayingPaused)
				PlayMode = PlayMode.PlayingNormal;
			var r = pauseResume;
			pauseResume = null;
			r?.Invoke();
		}

		/// <summary>
		/// One frame, with this world's context current: its queued callbacks, then Update and PostUpdate of each active component
		/// (while paused, only of those flagged UpdateOnPause).
		/// </summary>
		public void Update(float seconds) => Update(Time.FromSeconds(seconds));

		/// <summary>Evaluates the animations at the current time without advancing it (poses are not kept here, so nothing changes).</summary>
		public void DryUpdateAnimations() { }

		public void Update(Time dt)
		{
			using var scope = Context.Scope();
			DeltaTime = dt;
			if (!IsPaused)
				TotalTime += dt;
			Context.ExecuteItems();
			var snapshot = activeComponents.ToArray();
			foreach (var c in snapshot)
				if (c.Active && (!IsPaused || c.GetFlag(Component.FlagsType.UpdateOnPause)))
					Component.Events.Update(c);
			foreach (var c in snapshot)
				if (c.Active && (!IsPaused || c.GetFlag(Component.FlagsType.UpdateOnPause)))
					Component.Events.PostUpdate(c);
		}

		/// <summary>One render pass (not for a headless world): BeforeRender, Render, then PostRender of each active component.</summary>
		public void Render()
		{
			if (Headless)
				return;
			var snapshot = activeComponents.ToArray();
			foreach (var c in snapshot)
				if (c.Active) Component.Events.BeforeRender(c);
			foreach (var c in snapshot)
				if (c.Active) Component.Events.Render(c);
			foreach (var c in snapshot)
				if (c.Active) Component.Events.PostRender(c);
		}
		#endregion

		#region levels
		/// <summary>
		/// Replaces the current level: its top objects are destroyed (and its pending creations cancelled),
		/// then each child object of the file's template is created as a child of the root.
		/// </summary>
		public Task LoadLevelFromFile(string path)
		{
			UnloadLevel();
			CurrentLevelPath = path;
			foreach (var t in TObject.Load(path).Objects().Where(t => (t.EffectiveType ?? "GameObject") == "GameObject"))
				level.Add(GameObject.Create(this, t, parent: Root, name: t.Name.Name));
			LoadedScene?.Invoke(this, new LoadingEventArgs(path));
			return Task.CompletedTask;
		}

		public void UnloadLevel()
		{
			levelCancellation.Cancel();
			levelCancellation = new CancellationTokenSource();
			level.ForEach(o => o.Destroy());
			level.Clear();
			CurrentLevelPath = null;
		}
		#endregion

		#region routed events
		IRoutedEventNode IRoutedEventNode.Parent => null;

		IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create)
		{
			if (handlers == null && create)
				handlers = new RoutedEventNodeHandlers();
			return handlers;
		}

		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> RoutedEvents.AddHandler(this, routedEvent, handler);

		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
			=> RoutedEvents.RemoveHandler(this, routedEvent, handler);

		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
			=> RoutedEvents.RaiseEvent(this, routedEvent, args);
		#endregion

		public void Dispose()
		{
			if (IsDisposed)
				return;
			IsDisposed = true;
			levelCancellation.Cancel();
			Root.Destroy();
			globals?.Destroy();
			Context.Dispose();
			World_Destruct(self);
			self = IntPtr.Zero;
		}
	}
}
