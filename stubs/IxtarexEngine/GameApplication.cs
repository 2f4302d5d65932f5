// Stand-in for the engine's Ixtarex.Engine.GameApplication: the application rooted at a folder; it adds and creates
// its systems in dependency order, holds the main world, and runs one frame per Update.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class GameApplication : IDisposable
	{
		public class ApplicationArgs
		{
			public ApplicationArgs(string[] values)
			{
				Values = values ?? new string[0];
				Headless = Values.Contains("-headless");
			}
			public string[] Values { get; }
			public bool Headless { get; set; }
		}

		public class DataChangedEventArgs : EventArgs
		{
			public DataChangedEventArgs(string filePath) { FilePath = filePath; }
			public string FilePath { get; }
		}

		public static GameApplication Instance { get; private set; }

		/// <summary>Whether rendering runs on a thread of its own (never here: render work runs on the game thread).</summary>
		public static bool RenderThreadEnabled => false;

		static readonly Dictionary<string, int> intProperties = new Dictionary<string, int>();

		/// <summary>An application setting by section and key, or fallback when it was never set.</summary>
		public static int GetPropertyInt(string key, string section, int fallback)
			=> intProperties.TryGetValue(section + "/" + key, out var value) ? value : fallback;

		public static void SetPropertyInt(string key, string section, int value) => intProperties[section + "/" + key] = value;

		/// <summary>A data-relative path as a full path.</summary>
		public static string GetAbsolutePath(string path) => Path.GetFullPath(Path.Combine(Instance.DataPath, path.TrimStart('/')));

		readonly List<ISystem> systems = new List<ISystem>();
		readonly List<Type> pendingSystems = new List<Type>();
		readonly Stopwatch clock = new Stopwatch();
		World world;

		/// <summary>rootPath is the game's folder; its "data" folder holds the game's files.</summary>
		public GameApplication(string rootPath, string[] args = null)
		{
			RootPath = Path.GetFullPath(rootPath);
			DataPath = Path.Combine(RootPath, "data");
			Args = new ApplicationArgs(args);
			Context = new GameSynchronizationContext();
			RenderContext = new GameSynchronizationContext();
			Instance = this;
		}

		public string RootPath { get; }
		public string DataPath { get; }
		public ApplicationArgs Args { get; }
		public GameSynchronizationContext Context { get; }
		public GameSynchronizationContext RenderContext { get; }
		public bool SupportsDataChanged { get; set; }
		public bool EnableCrashesLog { get; set; }
		public bool IsQuitting { get; private set; }
		public float ScreenScale { get; private set; } = 1f;
		public Time ApplicationTime { get; private set; }
		public Time ApplicationDeltaTime { get; private set; }

		public event EventHandler<DataChangedEventArgs> DataChanged;
		public event Action AppResumed;
		public event Action AppMinimized;
		public event Action AppFocusLost;
		public event Action AppFocusGained;

		/// <summary>The main world, made when first asked for.</summary>
		public World World => world ?? CreateWorld();

		/// <summary>The worlds made so far (the main world once asked for).</summary>
		public Ixtarex.Collections.IndexedList<World> Worlds { get; } = new Ixtarex.Collections.IndexedList<World>();

		World CreateWorld()
		{
			world = new World(Args.Headless);
			Worlds.Add(world);
			return world;
		}

		public GameObject GameDefinition => GetSystem<GameDefinitionSystem>()?.GameDefinition;

		PlayMode playMode = PlayMode.PlayingNormal;
		public PlayMode GetPlayMode() => playMode;
		public void SetPlayMode(PlayMode mode) { playMode = mode; World.PlayMode = mode; }

		public void SetScreenScale(float scale) => ScreenScale = scale;

		public IEnumerable<ISystem> Systems => systems;

		public T GetSystem<T>() where T : class => systems.OfType<T>().FirstOrDefault();

		/// <summary>Queues a system type; CreatePendingSystems makes it. A type already there or queued is skipped.</summary>
		public void AddSystem(Type type)
		{
			if (!typeof(ISystem).IsAssignableFrom(type))
				throw new ArgumentException(type + " is not an ISystem");
			if (systems.Any(s => s.GetType() == type) || pendingSystems.Contains(type))
				return;
			pendingSystems.Add(type);
		}

		/// <summary>
		/// Creates the queued systems, each after those it DependsOn (which are queued too when missing),
		/// then calls their OnCreate in that order. A system's OnCreate may queue and create more.
		/// </summary>
		public void CreatePendingSystems()
		{
			while (pendingSystems.Count > 0)
			{
				var ordered = new List<Type>();
				var visiting = new HashSet<Type>();
				foreach (var t in pendingSystems.ToArray())
					Order(t, ordered, visiting);
				pendingSystems.Clear();
				foreach (var t in ordered)
				{
					var system = (ISystem)Activator.CreateInstance(t, true);
					systems.Add(system);
					system.OnCreate();
					Console.WriteLine("[engine] system created: " + t.FullName);
				}
			}
		}

		void Order(Type t, List<Type> ordered, HashSet<Type> visiting)
		{
			if (ordered.Contains(t) || systems.Any(s => s.GetType() == t))
				return;
			if (!visiting.Add(t))
				throw new InvalidOperationException("Cyclic system dependency at " + t);
			foreach (DependsOnAttribute d in t.GetCustomAttributes(typeof(DependsOnAttribute), true))
				if (typeof(ISystem).IsAssignableFrom(d.Type))
					Order(d.Type, ordered, visiting);
			ordered.Add(t);
		}

		/// <summary>Adds and creates the start systems: the game's assemblies, the files, and the system loader that adds every other.</summary>
		public void Start()
		{
			clock.Start();
			AddSystem(typeof(ComponentAssemblies));
			AddSystem(typeof(FileSystemManager));
			AddSystem(typeof(SystemLoader));
			CreatePendingSystems();
		}

		/// <summary>One frame, with the application's context current: queued callbacks, systems, the game definition's world, then the world's update and render.</summary>
		public void Update()
		{
			var now = new Time((float)clock.Elapsed.TotalSeconds);
			Update(now - ApplicationTime);
		}

		public void Update(Time dt)
		{
			ApplicationDeltaTime = dt;
			ApplicationTime += dt;
			using var scope = Context.Scope();
			Context.ExecuteItems();
			RenderContext.ExecuteItems();
			foreach (var s in systems.ToArray())
				s.OnUpdate(dt.Seconds);
			GetSystem<GameDefinitionSystem>()?.GameDefinitionWorld?.Update(dt);
			world?.Update(dt);
			world?.Render();
		}

		public void OnDataChanged(string path) => DataChanged?.Invoke(this, new DataChangedEventArgs(path));
		public void OnAppMinimized() => AppMinimized?.Invoke();
		public void OnAppResumed() => AppResumed?.Invoke();
		public void OnAppFocusLost() { AppFocusLost?.Invoke(); world?.OnAppFocusLost(); }
		public void OnAppFocusGained() { AppFocusGained?.Invoke(); world?.OnAppFocusGained(); }

		public void Quit() => IsQuitting = true;

		/// <summary>Destroys the world, then the systems in reverse creation order.</summary>
		public void Dispose()
		{
			if (world != null) Worlds.Remove(world);
			world?.Dispose();
			world = null;
			foreach (var s in Enumerable.Reverse(systems).ToArray())
				s.OnDestroy();
			systems.Clear();
			Context.Dispose();
			RenderContext.Dispose();
			if (Instance == this)
				Instance = null;
		}
	}
}
