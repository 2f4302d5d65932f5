/*
 * Base class for components attached to a GameObject. The constructor takes its owner from a
 * per-thread stack, so creating code must push the owner before constructing. It then builds the
 * group table, sets a unique default name and turns on CanSave. Most members forward to the owner:
 * world, path, locking, editor-only state and component lookup. The nested Events class holds one
 * delegate per lifecycle or update stage, each calling the matching virtual hook.
 */
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using static Ixtarex.Util.MoreReflection;

namespace Ixtarex.Engine
{
	[DebuggerDisplay("{Path}")]
	[FastAccess]
	public abstract partial class Component : IGameNode, Ixtarex.Templates.ITemplatable, IVolatileObject, IEngineFriendComponent, ILockable
	{
		/// <summary>
		/// Backing delegate for the explicitly implemented ILockable.LockedChanged event.
		/// </summary>
		private event EventHandler lockedChanged;
		/// <summary>
		/// Arbitrary per-component data keyed by string, created on the first SetExtension.
		/// </summary>
		private Dictionary<string, object> extensions;
		private string name;
		internal int cachedIndex = -1;

		#region Constructors
		/// <summary>
		/// Per-type cache of default names, shared across threads.
		/// </summary>
		static ConcurrentDictionary<Type, string> defaultNames = new ConcurrentDictionary<Type, string>();

		public static string GetDefaultName(Type type)
			=> defaultNames.GetOrAdd(type, t =>
			{
				var name = t.Name;

				// Ordinal suffix check: a type named HealthComponent gets the default name Health.
				if (name.EndsWith("Component", StringComparison.Ordinal))
					name = name.Substring(0, name.Length - "Component".Length);

				return name;
			});


		/// <summary>
		/// Each thread has its own stack, so constructions on different threads do not see each
		/// other's owners; the top entry owns the component being built.
		/// </summary>
		internal static ThreadLocal<Stack<GameObject>> ConstructorOwnerStack =
			new ThreadLocal<Stack<GameObject>>(() => new Stack<GameObject>());

		protected Component()
		{
			// Peek throws on an empty stack, so a component can only be constructed while an owner
			// is pushed.
			this.GameObject = ConstructorOwnerStack.Value.Peek();
			
			// GameObject is already set, so the group table can read World.
			InitializeGroupTable();
			
			// renameDuplicate asks the owner for a unique variant of the default name.
			SetName(GetDefaultName(GetType()), true);
			// New components save by default; this sets the CanSave bit and raises Changed.
			CanSave = true;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Parsed path queries keyed by path text; unsupported paths are stored as null so they are
		/// not parsed again.
		/// </summary>
		static ConcurrentDictionary<string, PathQuery> queryCache = new ConcurrentDictionary<string, PathQuery>();

		/// <summary>
		/// If the path is invalid or relative, returns a null array.
		/// </summary>
		public PropertyReference[] CreatePropertyReferences(string path)
		{
			var query = GetPathQuery(path);

			// A null query gives null; otherwise every property the query finds on this component
			// is collected into an array.
			return query?.FindProperties(this).ToArray() ?? null;
		}

		private PathQuery GetPathQuery(string path)
		{
			if (!queryCache.TryGetValue(path, out PathQuery query))
			{
				query = new PathQuery(path);

				// Keeps only queries that support component and property steps.
				if(!query.IsSupported(PathObjectType.Component, PathObjectType.Property))
				{
					query = null;
				}

				queryCache[path] = query;
			}

			return query;
		}		

		[Category("000.Component")]
		[AllowNull(false)]
		[AllowEmpty(false)]
		[TemplateIgnore]
		[NodeName]
		[Browsable(true)]
		public virtual string Name
		{
			get => name;
			set
			{
				// An equal name is ignored, so Changed fires only on a real rename.
				if (name != value)
				{
					name = value;
					OnChanged();
				}
			}
		}

		public void SetName(string newName, bool renameDuplicate = false)
		{
			var go = GameObject;

			// Without an owner, the name is used as given.
			if (renameDuplicate && go != null)
				newName = go.GetUniqueName(newName);

			this.Name = newName;
		}

		#endregion

		#region IGameNode
		[Browsable(false)]
		public GameObject GameObject { get; private set; }

		[PassCheckSum]
		public IEnumerable<GameObject> Parents
		{
			get
			{
				// Yields the owner first, then its ancestors in the order GameObject.Parents gives
				// them.
				yield return GameObject;

				foreach (var parent in GameObject.Parents)
					yield return parent;
			}
		}
		GameObject IGameNode.ParentNode => GameObject;

		/// <summary>
		/// Attach and Detach hand the component to its owner through the owner's engine-friend
		/// interface.
		/// </summary>
		void IEngineFriendComponent.Attach()
			=> ((IEngineFriendObject)GameObject).AttachComponent(this);

		void IEngineFriendComponent.Detach()
			=> ((IEngineFriendObject)GameObject).DetachComponent(this);

		#endregion

		/// <summary>
		/// Null while the component has no owner.
		/// </summary>
		public World World => GameObject?.World;

		[Category("000.Component")]
		public bool Enabled
		{
			get => GetStatus(StatusFlags.Enabled);
			set
			{
				// Only a real change writes the bit and recomputes Active; a disabled component is
				// never active.
				if (GetStatus(StatusFlags.Enabled) != value)
				{
					SetStatus(StatusFlags.Enabled, value);
					UpdateActive();
				}
			}
		}

		#region Locking

		/// <summary>
		/// Lock state comes from the owning GameObject; the component has no lock of its own.
		/// </summary>
		public bool IsLocked() => GameObject.IsLocked();

		bool ILockable.Locked => IsLocked();

		event EventHandler ILockable.LockedChanged
		{
			add { lockedChanged += value; }
			remove { lockedChanged -= value; }
		}

		internal void OnLockedChanged()
		{
			// Copies the delegate before the null check, so a handler removed on another thread
			// between the check and the call cannot cause a null invocation.
			var saved = lockedChanged;

			if (saved != null)
				saved(this, EventArgs.Empty);
			OnChanged();
		}

		#endregion

		/// <summary>
		/// Editor-only if either the component's own flag or its owner says so.
		/// </summary>
		public bool IsEditorOnly()
			=> GetFlag(FlagsType.EditorOnly) || GameObject.IsEditorOnly();

		[PassCheckSum]
		public string Path => GameObject.Path + ":" + Name;

		/// <summary>
		/// DebuggerDisplay shows this same Path string.
		/// </summary>
		public override string ToString() => Path;

		public bool IsGameSpecific => ComponentAssemblies.IsGameSpecific(GetType());

		#region Components

		/// <summary>
		/// Searches the owner, so the result can be this component or a sibling.
		/// </summary>
		public T GetComponent<T>() where T : Component
			=> GameObject.GetComponent<T>();

		public IEnumerable<T> GetComponents<T>() where T : Component
			=> GameObject.GetComponents<T>();

		#endregion

		public void SetExtension(string key, object value)
		{
			if (extensions == null)
				extensions = new Dictionary<string, object>();
			// Indexer assignment overwrites an existing key instead of throwing.
			extensions[key] = value;
		}

		public object GetExtension(string key)
		{
			if (extensions != null && extensions.TryGetValue(key, out var value))
				return value;
			// A missing key and a key stored with null both return null.
			return null;
		}

		/// <summary>
		/// One shared delegate per stage, built once in the static constructor; the Invoke and
		/// UpdateActive methods call these delegates rather than the hooks directly.
		/// </summary>
		public static class Events
		{
			public readonly static Action<Component> Create;
			public readonly static Action<Component> Start;
			public readonly static Action<Component> PostStart;
			public readonly static Action<Component> Activate;
			public readonly static Action<Component> Deactivate;
			public readonly static Action<Component> Update;
			public readonly static Action<Component> EditorUpdate;
			public readonly static Action<Component> ConstantUpdate;
			public readonly static Action<Component> PhysicsUpdate;
			public readonly static Action<Component> PostUpdate;
			public readonly static Action<Component> BeforeRender;
			public readonly static Action<Component> Render;
			public readonly static Action<Component> PostRender;
			public readonly static Action<Component> BeginRenderLayer;
			public readonly static Action<Component> EndRenderLayer;
			public readonly static Action<Component> Stop;
			public readonly static Action<Component> Destroy;

			// Static constructor is used to clear the beforeFieldInit tag in order to guarantee that the static constructor
			// is called before the first usage of any object of this type (in this case - before the first Component instance is created)
			static Events()
			{
				Create = GetSafeAction(c => c.OnCreate(), ComponentEventType.Create);
				Start = GetSafeAction(c => c.OnStart(), ComponentEventType.Start);
				PostStart = GetSafeAction(c => c.OnPostStart(), ComponentEventType.PostStart);
				Activate = GetSafeAction(c => c.OnActivate(), ComponentEventType.Activate);
				Deactivate = GetSafeAction(c => c.OnDeactivate(), ComponentEventType.Deactivate);
				Update = GetSafeAction(c => c.OnUpdate(), ComponentEventType.Update);
				EditorUpdate = GetSafeAction(c => c.OnEditorUpdate(), ComponentEventType.EditorUpdate);
				ConstantUpdate = GetSafeAction(c => c.OnConstantUpdate(), ComponentEventType.ConstantUpdate);
				PhysicsUpdate = GetSafeAction(c => c.OnPhysicsUpdate(), ComponentEventType.PhysicsUpdate);
				PostUpdate = GetSafeAction(c => c.OnPostUpdate(), ComponentEventType.PostUpdate);
				// Render-stage delegates pass the world's RenderInfo, so the component needs a
				// world when they run.
				BeforeRender = GetSafeAction(c => c.OnBeforeRender(c.World.RenderInfo), ComponentEventType.BeforeRender);
				Render = GetSafeAction(c => c.OnRender(c.World.RenderInfo), ComponentEventType.Render);
				PostRender = GetSafeAction(c => c.OnPostRender(c.World.RenderInfo), ComponentEventType.PostRender);
				BeginRenderLayer = GetSafeAction(c => c.OnBeginRenderLayer(c.World.RenderInfo), ComponentEventType.BeginRenderLayer);
				EndRenderLayer = GetSafeAction(c => c.OnEndRenderLayer(c.World.RenderInfo), ComponentEventType.EndRenderLayer);
				Stop = GetSafeAction(c => c.OnStop(), ComponentEventType.Stop);
				// Destroying subscribers, including the cancel hook that the CancellationToken
				// property registers, run before OnDestroy.
				Destroy = GetSafeAction(c =>
					{
						c.Destroying?.Invoke(c);
						c.OnDestroy();
					}, ComponentEventType.Destroy);
			}

			static Action<Component> GetSafeAction(Action<Component> action, ComponentEventType eventType)
			{
				Action<Component> result = action;

				return result;
			}

			#region Break on event stuff

			[DebuggerHidden]
			static void TryBreakBeforeEvent(Component component, ComponentEventType eventType)
			{
				if (DebugBeforeEvent != null)
					DebugBeforeEvent(component, eventType);
			}

			/// <summary>
			/// Static event that TryBreakBeforeEvent raises with the component and stage, when
			/// there are subscribers.
			/// </summary>
			public static event Action<Component, ComponentEventType> DebugBeforeEvent;
			#endregion
		}

		/// <summary>
		/// Status byte before and after one SetStatus call; each derived property tests a single
		/// bit. Example: old Enabled|Created and new Enabled|Created|Active give ActiveChanged true
		/// and EnableChanged false.
		/// </summary>
		public class StatusChangedArgs : EventArgs
		{
			public StatusFlags OldFlags { get; set; }
			public StatusFlags NewFlags { get; set; }

			#region Enabled

			public bool EnableChanged => WasEnabled != IsEnabled;

			public bool WasEnabled => (OldFlags & StatusFlags.Enabled) != 0;

			public bool IsEnabled => (NewFlags & StatusFlags.Enabled) != 0;

			#endregion

			#region Active

			public bool ActiveChanged => WasActive != IsActive;

			public bool WasActive => (OldFlags & StatusFlags.Active) != 0;

			public bool IsActive => (NewFlags & StatusFlags.Active) != 0;

			#endregion

			#region Created

			public bool CreatedChanged => WasCreated != IsCreated;

			public bool WasCreated => (OldFlags & StatusFlags.Created) != 0;

			public bool IsCreated => (NewFlags & StatusFlags.Created) != 0;

			#endregion
		}

		/// <summary>
		/// Logger facade: dataRef holds a strong reference to a volatile wrapper of the component,
		/// and data holds a weak reference to that same wrapper. With a null component, as in the
		/// shared instance, both stay null.
		/// </summary>
		public class ComponentLog
		{
			private object dataRef;
			private WeakReference data;		

			public ComponentLog(Component component)
			{
				if (component != null)
				{
					dataRef = VolatileReference.Create(component);
					
					data = new WeakReference(dataRef);
				}
			}
			#region Log Methods

			/// <summary>
			/// Calls to these Conditional methods are dropped unless the calling code defines
			/// ENABLE_LOGGER, and their argument expressions are then not evaluated.
			/// </summary>
			[Conditional("ENABLE_LOGGER")]
			public void Assert(bool test, string text = null
				, [CallerFilePath]string file = "", [CallerMemberName]string member = "", [CallerLineNumber]int line = 0)
			{}

			[Conditional("ENABLE_LOGGER")]
			public void Debug
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}
			
			[Conditional("ENABLE_LOGGER")]
			public void Debug<T>
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}

			[Conditional("ENABLE_LOGGER")]
			public void Server
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}
			
			[Conditional("ENABLE_LOGGER")]
			public void Server<T>
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}

			[Conditional("ENABLE_LOGGER")]
			public void Info
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}
			
			[Conditional("ENABLE_LOGGER")]
			public void Info<T>
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}

			[Conditional("ENABLE_LOGGER")]
			public void Warning
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				
			}
			
			[Conditional("ENABLE_LOGGER")]
			public void Warning<T>
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}

			[Conditional("ENABLE_LOGGER")]
			public void Error
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				
			}
			
			[Conditional("ENABLE_LOGGER")]
			public void Error<T>
			(
				string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
			}

			/// <summary>
			/// Unlike the Conditional methods, the When methods always run; they return
			/// Ixtarex.Log's result and pass the weak reference as context.
			/// </summary>
			public bool ErrorWhen
			(
				bool condition
				, string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				return Ixtarex.Log.ErrorWhen(condition, message, category, data, exception, file, member, line);
			}

			public bool WarningWhen
			(
				bool condition
				, string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				return Ixtarex.Log.WarningWhen(condition, message, category, data, exception, file, member, line);
			}			

			public bool DebugWhen
			(
				bool condition
				, string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				return Ixtarex.Log.DebugWhen(condition, message, category, data, exception, file, member, line);
			}

			public bool InfoWhen
			(
				bool condition
				, string message
				, string category = null
				, Exception exception = null
				, [CallerFilePath]string file = ""
				, [CallerMemberName]string member = ""
				, [CallerLineNumber]int line = 0
			)
			{
				return Ixtarex.Log.InfoWhen(condition, message, category, data, exception, file, member, line);
			}

			#endregion
		}
	}
}
