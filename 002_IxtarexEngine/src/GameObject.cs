/*
 * Wraps a native scene-node object in a managed tree node that owns an ordered list of child
 * objects and an ordered list of components, and holds the native pointer in `self`. Creation goes
 * through Create or CreateAsync: a template is deserialized or an instance is spawned from a pool,
 * InitGameObject sets the name, flags, transform and parent, and FinishCreate runs OnCreate,
 * OnStart and OnPostStart down the tree. Status flags gate each lifecycle stage, and the Parent
 * setter stops, deactivates, reactivates and restarts the object as it moves between parents. The
 * observable child and component lists call back into this class, which keeps every cachedIndex
 * current and forwards add and remove events to the world and to subscribed ancestors. Transforms
 * are read and written straight through native calls. Destroy disposes the object, and the
 * Disposing handler tears down the subtree before the native handle is released.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace Ixtarex.Engine
{
    [Scriptable, DebuggerDisplay("{Path}")]
    [Ixtarex.Aspects.FastAccessAttribute]
	public partial class GameObject : IDisposable, INativeReference, IGameNode, ITemplatable, IVolatileObject, IEngineFriendObject, IGameObjectCollectionObserver, IComponentCollectionObserver, ITraversable<GameObject>, ILockable, IRoutedEventNode, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Native lifetime entry points: ConstructNative creates the native object and CloseHandle
		/// destroys it, and only CloseHandle destroys it.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern void GameObject_Destruct(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr GameObject_Construct();

		/// <summary>
		/// Every native wrapper in this class reads the handle through this getter, so any call
		/// made after disposal fails here with ObjectDisposedException instead of passing a zero
		/// pointer to native code.
		/// </summary>
		[TemplateIgnore]
		IntPtr INativeReference.Self
		{
			get
			{
				if(self == IntPtr.Zero)
				{
					throw new ObjectDisposedException(String.Format("Object {0} is disposed.", GetType().Name));
				}
				return self;
			}
		}

		/// <summary>
		/// Handle to the native object. IntPtr.Zero means not yet constructed or already destroyed,
		/// and IsDisposed relies on exactly this test.
		/// </summary>
		[TemplateIgnore]
		[NonSerialized]
		IntPtr self = IntPtr.Zero;

		/// <summary>
		/// Makes Dispose2 run its body once, so the Disposing handlers and CloseHandle never run
		/// twice for the same object.
		/// </summary>
		bool disposed = false;

		/// <summary>
		/// Raised only on the explicit Dispose path (disposing == true). The constructor subscribes
		/// GameObject_Disposing, which does the tree teardown.
		/// </summary>
		protected event Action Disposing;

		/// <summary>
		/// Records the handle and whether this object owns it. With autoDestroy false the finalizer
		/// is suppressed at once, because CloseHandle will never destroy a handle it does not own.
		/// </summary>
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
			if(!autoDestroy)
			{
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Destroys the native object only when this instance owns it. For a handle that is not
		/// owned, self is left unchanged, so IsDisposed still returns false afterwards.
		/// </summary>
		void CloseHandle()
		{
			if(self != IntPtr.Zero && autoDestroy)
			{
				GameObject_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Explicit disposal: runs the full teardown and then suppresses the finalizer, because
		/// nothing is left for it to report.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// With disposing true the Disposing handlers run first and tear down the children and
		/// components while the native handle is still valid. CloseHandle runs after them whether
		/// or not disposing is set.
		/// </summary>
		protected virtual void Dispose2(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{				
					// via event handlers
					Disposing?.Invoke();
				}
				CloseHandle();
				disposed = true;
			}
		}

		/// <summary>
		/// Runs only for owned objects whose Dispose was never called. It writes a console warning
		/// and does not touch the native handle.
		/// </summary>
		~GameObject()
		{
			Console.WriteLine("WARNING: Object of type GameObject was not disposed");
		}

		/// <summary>
		/// Virtual so that a derived type can create a different native object. InitNative calls it
		/// before the new handle is bound to a scene node.
		/// </summary>
		protected virtual void ConstructNative()
		{
			InitSelf(GameObject_Construct());
		}

		/// <summary>
		/// Fraction reported to the progress callback by Create once template deserialization has
		/// finished, before the object is initialised and created.
		/// </summary>
		const float progressAfterTemplate = 0.7f;
		const float progressAfterCreate = 0.8f;
		const float progressAfterStart = 0.9f;

		public delegate bool ChildIsAlreadyCreatedFunction(IntPtr sceneNode);
		public delegate void CreateChildFunction(IntPtr bindToSceneNode);
		public delegate void CreateComponentFunction(string typeName, IntPtr bindToSceneNode);

		/// <summary>
		/// Backing delegate for the explicit ILockable.LockedChanged event. OnLockedChanged invokes
		/// it.
		/// </summary>
		EventHandler lockedChanged;

		/// <summary>
		/// Set once by the constructor. The Parent setter compares against it to refuse reparenting
		/// across worlds.
		/// </summary>
		[TemplateIgnore]
		[NonSerialized]
		World world;
		/// <summary>
		/// Runtime lifecycle state (Enabled, Active, Created, Started and so on). GetStatus and
		/// SetStatus change it silently, so callers raise Changed themselves where that is needed.
		/// </summary>
		[NonSerialized]
		StatusFlags statusFlags;
		/// <summary>
		/// Option bits such as CanSave, EditorOnly and Pooled. Changes made through Flags or
		/// SetFlag raise Changed.
		/// </summary>
		[NonSerialized]
		FlagsType flags;
		string name;
		/// <summary>
		/// Both lists are created with this object as their observer, so every insert or removal
		/// calls back into the IComponentCollectionObserver and IGameObjectCollectionObserver
		/// methods below.
		/// </summary>
		ObservableComponentList components;
		ObservableGameObjectList children;
		[NonSerialized]
		GameObject parent;
		[NonSerialized]
		SceneNodeUserData sceneNodeUserData;
		/// <summary>
		/// Explicit render layers chosen by the user. Null means none, which lets
		/// OnRenderLayersChanged fall back to the EditorOnly layer.
		/// </summary>
		string renderLayers;

		[NonSerialized]
		ValueChangedEventHandler<object> referenceChanged;

		public event EventHandler Changed;

		/// <summary>
		/// Created lazily by GetRoutedEventNodeHandlers, so objects that never have a routed
		/// handler allocate nothing.
		/// </summary>
		[field: NonSerialized]
		RoutedEventNodeHandlers handlers;

		/// <summary>
		/// Returns null while no handlers exist and create is false, so raising an event on a node
		/// without handlers allocates nothing. Adding a handler passes create = true.
		/// </summary>
		IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create)
		{
			if(handlers == null && create)
			{
				handlers = new RoutedEventNodeHandlers();
			}
			return handlers;
		}

		/// <summary>
		/// Routing is handled by RoutedEvents. It climbs through IRoutedEventNode.Parent, which for
		/// a root object is the World.
		/// </summary>
		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
		{
			RoutedEvents.AddHandler(this, routedEvent, handler);
		}

		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler) where T : RoutedEventArgs
		{
			RoutedEvents.RemoveHandler(this, routedEvent, handler);
		}

		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args) where T : RoutedEventArgs
		{
			RoutedEvents.RaiseEvent(this, routedEvent, args);
		}

		/// <summary>
		/// Passing IntPtr.Zero makes BindToSceneNode create a brand-new native scene node in this
		/// world.
		/// </summary>
		GameObject(World world) : this(world, IntPtr.Zero)
		{
		}

		/// <summary>
		/// Stays true for handles created by ConstructNative, so those objects destroy their native
		/// object on disposal.
		/// </summary>
		bool autoDestroy = true;

		/// <summary>
		/// This object's position in parent.children, kept current by the collection observer
		/// callbacks. It is -1 until the object is first added. GetNext, GetPrevious and the
		/// scene-order comparers read it instead of calling IndexOf.
		/// </summary>
		int cachedIndex = -1;

		/// <summary>
		/// The order matters: the status and flags are set first, then the lists are created, then
		/// the native object is built and bound. InitTemplate runs last, when the object is fully
		/// initialised.
		/// </summary>
		GameObject(World world, IntPtr sceneNode)
		{
			if(world == null)
			{
				throw new ArgumentNullException("world");
			}

			this.world = world;

			// Sets the status bit directly instead of using the Enabled property, because that
			// property calls native code and the native object does not exist yet.
			SetStatus(StatusFlags.Enabled, true);
			// Replaces every flag at once, so a new object starts with only CanSave set.
			flags = FlagsType.CanSave;

			children = new ObservableGameObjectList(this);
			components = new ObservableComponentList(this);

			InitNative(sceneNode);

			InitTemplate();
		}

		/// <summary>
		/// The native object must exist before binding, because BindToSceneNode goes through Self.
		/// The Disposing subscription is added once here, so every instance gets the managed
		/// teardown.
		/// </summary>
		void InitNative(IntPtr sceneNode)
		{
			ConstructNative();

			BindToSceneNode(sceneNode);

			Disposing += GameObject_Disposing;
		}

		/// <summary>
		/// Teardown order: detaching from the parent first fires the removal events while the
		/// subtree is still intact. The object is then disabled and destroyed, its children and
		/// components are removed last to first, and clearing the template unsubscribes the
		/// template change handlers.
		/// </summary>
		void GameObject_Disposing()
		{
			Parent = null;
			Enabled = false;
			OnDestroy();
			// ToArray takes a snapshot because each child's Destroy sets its Parent to null, which
			// removes it from this children list during the loop.
			Enumerable.Reverse(children).ToArray().ForEach(x => x.Destroy());
			// Removes components from last to first over a snapshot, so the loop is not affected
			// if removing a component changes the list.
			foreach(Component c in Enumerable.Reverse(components).ToArray())
			{
				RemoveComponent(c);
			}
			((ITemplatable)this).Template = null;
		}

		/// <summary>
		/// Does nothing once the handle is gone. Objects flagged Pooled go back to their pool
		/// through Unspawn instead of being disposed, so they keep their native object for reuse.
		/// </summary>
		public void Destroy()
		{
			if(IsDisposed())
			{
				return;
			}
			if(GetFlag(FlagsType.Pooled))
			{
				GameObjectPool.Unspawn(this);
				return;
			}
			((IDisposable)this).Dispose();
		}

		/// <summary>
		/// Tests only the handle, so an object whose handle was never owned still reports false
		/// after Dispose.
		/// </summary>
		public bool IsDisposed()
		{
			return self == IntPtr.Zero;
		}

		#region GameObject/Component Common

		/// <summary>
		/// Private native imports. Each managed wrapper below passes Self, so all of them share the
		/// disposed-object check.
		/// </summary>
		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_BindToExistingSceneNode_private(IntPtr self, IntPtr sceneNode, [MarshalAs(UnmanagedType.I1)] bool keepChildren);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_BindToNewSceneNode_private(IntPtr self, IntPtr world);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_OnParentChanged_private(IntPtr self, IntPtr newParent);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_OnNameChanged_private(IntPtr self, String name);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr GameObject_GetSceneNodeUserData_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetSceneNodeUserData(IntPtr self, IntPtr userData);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetTransforms(IntPtr goList, IntPtr worldTransform, int count);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetLocalPosition_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetLocalPosition_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetLocalRotation_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetLocalRotation_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetLocalScale_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetLocalScale_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetEnabled_private(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool GameObject_IsEnabled_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetWorldPosition_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetWorldPosition_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetWorldScale_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetWorldScale_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetWorldRotation_private(IntPtr self, IntPtr value);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetWorldRotation_private(IntPtr self, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_ObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_ObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_RotateObjectToWorld_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_WorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_RotateObjectToWorld(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_RotateWorldToObject(IntPtr self, IntPtr vector3, IntPtr ret);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_WorldToObject_private(IntPtr self, IntPtr vectors, int count);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr GameObject_GetColladaMaterial_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] String name);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.I1)]
		static extern bool GameObject_SetColladaMaterial_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] String name, IntPtr material);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr GameObject_GetNodeNameId(IntPtr self);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr GameObject_GetNodeId_private(IntPtr self);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_SetNodeId_private(IntPtr self, String uid);

		[DllImport("nativeengine", CallingConvention=CallingConvention.Cdecl)]
		static extern void GameObject_GetRelativeTransformation_private(IntPtr self, IntPtr outMatrix4, IntPtr rootObject);

		/// <summary>
		/// keepChildren is passed to native code unchanged. BindToSceneNode passes false and
		/// BindToExistingSceneNode lets the caller choose.
		/// </summary>
		protected void BindToExistingSceneNode_private(IntPtr sceneNode, [MarshalAs(UnmanagedType.I1)] bool keepChildren)
		{
			GameObject_BindToExistingSceneNode_private(((INativeReference)this).Self, sceneNode, keepChildren);
		}

		protected void BindToNewSceneNode_private(IntPtr world)
		{
			GameObject_BindToNewSceneNode_private(((INativeReference)this).Self, world);
		}

		protected void OnParentChanged_private(IntPtr newParent)
		{
			GameObject_OnParentChanged_private(((INativeReference)this).Self, newParent);
		}

		protected void OnNameChanged_private(String name)
		{
			GameObject_OnNameChanged_private(((INativeReference)this).Self, name);
		}

		protected IntPtr SceneNodeUserData_private
		{
			get
			{
				return GameObject_GetSceneNodeUserData_private(((INativeReference)this).Self);
			}
		}

		/// <summary>
		/// Writes the native user-data pointer directly. The cached sceneNodeUserData wrapper is
		/// refreshed only by the bind methods.
		/// </summary>
		public void SetSceneNodeUserData(IntPtr userData)
		{
			GameObject_SetSceneNodeUserData(((INativeReference)this).Self, userData);
		}

		/// <summary>
		/// Static bulk call that takes native pointers to a list of objects and their world
		/// transforms plus a count. It does not check either pointer.
		/// </summary>
		public static void SetTransforms(IntPtr goList, IntPtr worldTransform, int count)
		{
			GameObject_SetTransforms(goList, worldTransform, count);
		}

		/// <summary>
		/// The getter passes the address of a stack local for native code to fill, and the setter
		/// passes the address of its value parameter. The same pattern is used for every transform
		/// property below.
		/// </summary>
		protected unsafe Vector3 LocalPosition_private
		{
			get
			{
				Vector3 val;
				GameObject_GetLocalPosition_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetLocalPosition_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		protected unsafe Quaternion LocalRotation_private
		{
			get
			{
				Quaternion val;
				GameObject_GetLocalRotation_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetLocalRotation_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		protected unsafe Vector3 LocalScale_private
		{
			get
			{
				Vector3 val;
				GameObject_GetLocalScale_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetLocalScale_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		/// <summary>
		/// The world-space variants go through the same native bridge as the local ones, so they
		/// reflect the native hierarchy at the moment of the call.
		/// </summary>
		protected unsafe Vector3 WorldPosition_private
		{
			get
			{
				Vector3 val;
				GameObject_GetWorldPosition_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetWorldPosition_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		protected unsafe Vector3 WorldScale_private
		{
			get
			{
				Vector3 val;
				GameObject_GetWorldScale_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetWorldScale_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		protected unsafe Quaternion WorldRotation_private
		{
			get
			{
				Quaternion val;
				GameObject_GetWorldRotation_private(((INativeReference)this).Self, new IntPtr(&val));
				return val;
			}
			set
			{
				GameObject_SetWorldRotation_private(((INativeReference)this).Self, new IntPtr(&value));
			}
		}

		/// <summary>
		/// Native-side visibility only. The managed Enabled status is kept separately by the
		/// Enabled property.
		/// </summary>
		protected void SetEnabled_private([MarshalAs(UnmanagedType.I1)] bool value)
		{
			GameObject_SetEnabled_private(((INativeReference)this).Self, value);
		}

		protected bool IsEnabled_private()
		{
			return GameObject_IsEnabled_private(((INativeReference)this).Self);
		}

		/// <summary>
		/// Single-vector conversion: the addresses of the input copy and of a result local are
		/// handed to native code, which writes the converted vector into the result.
		/// </summary>
		public unsafe Vector3 ObjectToWorld(Vector3 vector3)
		{
			Vector3 val;
			GameObject_ObjectToWorld(((INativeReference)this).Self,
				new IntPtr(&vector3),
				new IntPtr(&val));
			return val;
		}

		/// <summary>
		/// The bulk variants convert count vectors in place at the given address. The public
		/// overloads that take an array pin it and pass its length.
		/// </summary>
		protected void ObjectToWorld_private(IntPtr vectors, int count)
		{
			GameObject_ObjectToWorld_private(((INativeReference)this).Self,
				vectors,
				count);
		}

		protected void RotateObjectToWorld_private(IntPtr vectors, int count)
		{
			GameObject_RotateObjectToWorld_private(((INativeReference)this).Self,
				vectors,
				count);
		}

		public unsafe Vector3 WorldToObject(Vector3 vector3)
		{
			Vector3 val;
			GameObject_WorldToObject(((INativeReference)this).Self,
				new IntPtr(&vector3),
				new IntPtr(&val));
			return val;
		}

		public unsafe Vector3 RotateObjectToWorld(Vector3 vector3)
		{
			Vector3 val;
			GameObject_RotateObjectToWorld(((INativeReference)this).Self,
				new IntPtr(&vector3),
				new IntPtr(&val));
			return val;
		}

		public unsafe Vector3 RotateWorldToObject(Vector3 vector3)
		{
			Vector3 val;
			GameObject_RotateWorldToObject(((INativeReference)this).Self,
				new IntPtr(&vector3),
				new IntPtr(&val));
			return val;
		}

		protected void WorldToObject_private(IntPtr vectors, int count)
		{
			GameObject_WorldToObject_private(((INativeReference)this).Self,
				vectors,
				count);
		}

		protected IntPtr GetColladaMaterial_private(String name)
		{
			return GameObject_GetColladaMaterial_private(((INativeReference)this).Self, name);
		}

		protected bool SetColladaMaterial_private(String name, IntPtr material)
		{
			return GameObject_SetColladaMaterial_private(((INativeReference)this).Self, name, material);
		}

		/// <summary>
		/// Converts the native ANSI string that is returned for the node name id into a managed
		/// string.
		/// </summary>
		public String NodeNameId =>
			Marshal.PtrToStringAnsi(GameObject_GetNodeNameId(((INativeReference)this).Self));

		/// <summary>
		/// Reads and writes the native node id. NodeId and GetChildByUid use it for lookups by id.
		/// </summary>
		protected String NodeId_private
		{
			get
			{
				return Marshal.PtrToStringAnsi(GameObject_GetNodeId_private(((INativeReference)this).Self));
			}
			set
			{
				GameObject_SetNodeId_private(((INativeReference)this).Self, value);
			}
		}

		protected void GetRelativeTransformation_private(IntPtr outMatrix4, IntPtr rootObject)
		{
			GameObject_GetRelativeTransformation_private(((INativeReference)this).Self, outMatrix4, rootObject);
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Creates an object from a file and parents it to this one, using this object's world.
		/// </summary>
		[Scriptable]
		public GameObject AddGameObjectFromFile(string path, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None)
		{
			return CreateFromFile(World, path, this, name: name, position: position, rotation: rotation, options: options);
		}

		/// <summary>
		/// Async form of AddGameObjectFromFile that forwards the cancellation token to
		/// CreateFromFileAsync.
		/// </summary>
		public async Task<GameObject> AddGameObjectFromFileAsync(string path, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await CreateFromFileAsync(World, path, this, name, position, rotation, options, cancellationToken);
		}

		public GameObject AddGameObjectFromStream(Stream stream, string sourceName, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None)
		{
			return CreateFromStream(World, stream, sourceName, this, name, position, rotation, options: options);
		}

		public async Task<GameObject> AddGameObjectFromStreamAsync(Stream stream, string sourceName, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await CreateFromStreamAsync(World, stream, sourceName, this, name, position, rotation, options, cancellationToken: cancellationToken);
		}

		/// <summary>
		/// Wraps an existing native scene node as a new child. No template is passed, so Create
		/// takes its plain-object branch.
		/// </summary>
		internal GameObject AddGameObjectFromSceneNode(IntPtr sceneNode, string name = null, CreateOptions options = CreateOptions.None)
		{
			return Create(World, sceneNode: sceneNode, parent: this, name: name, options: options);
		}

		/// <summary>
		/// Deserializes a template (or spawns it from a pool) and creates the corresponding object tree.
		/// </summary>
		/// <param name="world">The destination world where the created game object will be added to</param>
		/// <param name="template">The template that will be deserialized</param>
		/// <param name="sceneNode">If not null, the scene node that the root GameObject root of the created tree will be bind to</param>
		/// <param name="parent">If not null, the parent of the root GameObject of the created tree</param>
		/// <param name="position">The position used if the root GameObject has no embedded transformation component</param>
		/// <param name="rotation">The rotation used if the root GameObject has no embedded transformation component</param>
		/// <param name="options">The creation options</param>
		/// <returns>The GameObject at the root of the created hierarchy</returns>
		/// <exception cref="T:System.InvalidOperationException">
		/// Pooling is forced on a headless object, or pooling is both forced and forbidden.
		/// </exception>
		internal static GameObject Create(World world, TObject template = null, IntPtr sceneNode = default(IntPtr), GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, IProgress<float> progress = null)
		{
            // A null world is rejected before anything is allocated, because every path below
            // needs the world for pools, template contexts or construction.
            if(world == null) throw new ArgumentNullException(nameof(world));

            GameObject result = null;
            // An object counts as headless when either the world or the options say so. Only the
            // Headless option, not the world setting, takes part in the ForcePooled conflict check
            // below.
            bool isHeadless = world.Headless || options.HasFlag(CreateOptions.Headless);
            bool forcePooled = options.HasFlag(CreateOptions.ForcePooled);
            bool forceUnpooled = options.HasFlag(CreateOptions.ForceUnpooled);
            bool suspendCreate = options.HasFlag(CreateOptions.SuspendCreate);

            // Without a template a plain object is built. InitGameObject runs with enable false,
            // so Enabled, EditorOnly, position and rotation keep their constructed values unless
            // an option or argument overrides them. The three lifecycle stages run unless
            // SuspendCreate was requested.
            if(template == null)
            {
                result = new GameObject(world, sceneNode);
                InitGameObject(result, parent, name, position, rotation, options, enable: false);
                if(!suspendCreate)
                {
                    result.OnCreate();
                    result.OnStart();
                    result.OnPostStart();
                }
                return result;
            }

			// In a headless world with no Headless option, ForcePooled does not throw here, and
			// the pooling branch below is skipped because isHeadless is true.
			if(options.HasFlag(CreateOptions.Headless) && forcePooled)
			{
                throw new InvalidOperationException("Can't force pooling on a headless object.");
            }
            if(forceUnpooled && forcePooled)
            {
                throw new InvalidOperationException("ForcePool and ForceCreate options are mutually exclusive.");
            }
            
            // pooling is only considered for non-headless objects that are not forced to be unpooled
            if(!isHeadless && !forceUnpooled)
            {
                // TryGetGameObjectPool returns an existing pool or null, whereas GetGameObjectPool
                // is called only when pooling is forced and may produce a new pool.
                GameObjectPool pool = world.TryGetGameObjectPool(template);
                // if we are forcing pooling and there is no pool defined, we shall create one on the fly
                if(pool == null && forcePooled) pool = world.GetGameObjectPool(template);
                // the object is spawned from the pool if pooling is mandatory for it or forced by the options
                if(pool != null && (pool.Mandatory || forcePooled))
                {
                    // The spawned instance receives the caller's SuspendCreate choice, so a
                    // suspended spawn also waits for FinishCreate.
                    var poolOptions = new GameObjectPool.PoolInstancingOptions()
                    {
                        SuspendCreate = (options & CreateOptions.SuspendCreate) != 0
                    };

                    // With no position given the object spawns at the origin. A null rotation is
                    // passed through to Spawn as is.
                    result = pool.Spawn(position ?? Vector3.Zero, rotation, poolOptions);
                    
                    // A reused instance may carry state from its previous use, so enable true
                    // resets Enabled, EditorOnly, position and rotation. A null name keeps the
                    // name the spawned object already has.
                    InitGameObject(result, parent, name ?? result.Name, position, rotation, options, true);
                    if(!suspendCreate)
                    {
                        result.OnCreate(); 
                        result.OnStart(); 
                        result.OnPostStart(); 
                    }
                }
            }

            // not pooled: deserialize the template
            if (result == null)
            {
                // SuspendCreate is forced into the options stored in the template context, so
                // objects built during deserialization wait. The whole tree is then created once
                // by the FinishCreate call below, after it has been parented.
                var tempOptions = options | CreateOptions.SuspendCreate;
                var templateContext = world.CreateTemplateContext();
                templateContext["CreateOptions"] = tempOptions;
                result = template.ToObject<GameObject>(templateContext);
                // When deserialization yields null, an empty object in the same world is used, so
                // callers always get a non-null result.
                if(result == null)
				{
					result = new GameObject(world);
				}

                if(progress != null)
                {
                    progress.Report(progressAfterTemplate);
                }

                // The object is parented before FinishCreate. OnCreate returns early while the
                // parent is not Created, and OnStart requires a started parent, so the object must
                // know its parent first.
                InitGameObject(result, parent, name, position, rotation, tempOptions, false);

                if(!suspendCreate)
                {
                    result.FinishCreate();
                }
            }

            return result;
		}

		/// <summary>
		/// Asynchronously deserializes a template and creates the corresponding object tree.
		/// </summary>
		/// <param name="world">The destination world where the created game object will be added to</param>
		/// <param name="template">The template that will be deserialized</param>
		/// <param name="sceneNode">If not null, the scene node that the root GameObject root of the created tree will be bind to</param>
		/// <param name="parent">If not null, the parent of the root GameObject of the created tree</param>
		/// <param name="position">The position used if the root GameObject has no embedded transformation component</param>
		/// <param name="rotation">The rotation used if the root GameObject has no embedded transformation component</param>
		/// <param name="options">The creation options</param>
		/// <returns>The GameObject at the root of the created hierarchy</returns>
		/// <exception cref="T:System.OperationCanceledException">
		/// The asynchronous operation was cancelled using the <paramref name="cancellationToken"/> parameter.
		/// </exception>
		internal static Task<GameObject> CreateAsync(World world, TObject template = null, IntPtr sceneNode = default(IntPtr), GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, IProgress<float> progress = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			// The task starts inside the world's context scope and is registered with the world.
			// The world can therefore track in-flight creations.
			using (world.Context.Scope())
			{
				var task = _CreateAsync(world, template, sceneNode, parent, name, position, rotation, options, progress, cancellationToken);
				return world.RegisterObjectCreationTask(task);
			}
		}

		/// <exception cref="T:System.OperationCanceledException">
		/// The asynchronous operation was cancelled using the <paramref name="cancellationToken"/> parameter.
		/// </exception>
		static async Task<GameObject> _CreateAsync(World world, TObject template = null, IntPtr sceneNode = default(IntPtr), GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, IProgress<float> progress = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			// A linked source fires on either the caller's token or the world's level token, so
			// unloading the level also cancels pending creations.
			var loadCancellationToken = world.LevelCancellationToken;
			using (CancellationTokenSource actualCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, loadCancellationToken))
			{
				// Deserialization runs through world.RunTask and is awaited. When there is no
				// template or deserialization returns null, an empty object is created instead.
				GameObject result = await world.RunTask(
						() => template?.ToObject<GameObject>(world.CreateTemplateContext()) ?? new GameObject(world));

				// After the await the state may have changed. If either token was cancelled or the
				// parent was destroyed meanwhile, the new object is destroyed before throwing, so
				// it never attaches to a dead tree.
				if(actualCancellationToken.IsCancellationRequested || parent?.Destroyed == true)
				{
					result.Destroy();
					// Throws the token's own cancellation when one of the tokens fired. Otherwise
					// execution reaches the OperationCanceledException for the destroyed parent.
					actualCancellationToken.Token.ThrowIfCancellationRequested();
					throw new OperationCanceledException("Parent has been destroyed");
				}

				// This path always passes enable true and forces SuspendCreate, so FinishCreate
				// below runs the lifecycle only after the object has been parented.
				InitGameObject(result, parent, name, position, rotation, options | CreateOptions.SuspendCreate, true);

				if(!options.HasFlag(CreateOptions.SuspendCreate))
				{
					result.FinishCreate();
				}
				
				return result;
			}
		}

		#region Common

		/// <summary>
		/// Applies the creation arguments in a fixed order: name, suspend status, Enabled,
		/// EditorOnly, Unordered, position, rotation, and parent last. This means the local
		/// transform is set before the object is attached to the parent.
		/// </summary>
		static void InitGameObject(GameObject gameObject, GameObject parent, string name, Vector3? position, Quaternion? rotation, CreateOptions options, bool enable)
		{
			// Caller-supplied names are de-duplicated only on request. Names derived from a
			// template or the "Object" fallback are always de-duplicated.
			bool renameDuplicates = (options & CreateOptions.RenameDuplicate) != 0;

			if(name == null && gameObject.Template != null)
			{
				// Example: a template SourceName of "models/tree.dae" gives the name "tree".
				// Without a SourceName, the template's own name is used unless it is "$default".
				if (!String.IsNullOrEmpty(gameObject.Template.SourceName))
				{
					name = System.IO.Path.GetFileNameWithoutExtension(gameObject.Template.SourceName);
				}
				else if (gameObject.Template.Name != "$default")
				{
					name = gameObject.Template.Name.Name;
				}
				renameDuplicates = true;
			}

			if(name == null)
			{
				name = "Object";
				renameDuplicates = true;
			}

			// Root-level objects keep their name as is, because uniqueness is checked only among
			// the siblings under the parent.
			if(renameDuplicates && parent != null)
			{
				name = parent.GetUniqueName(name, null, RenameMode.Default);
			}
			gameObject.Name = name;

			bool suspendCreate = options.HasFlag(CreateOptions.SuspendCreate);
			// The status mirrors the option on every call, which clears a suspend left over on a
			// reused pooled instance.
			gameObject.SetStatus(StatusFlags.SuspendCreate, suspendCreate);

			// Disabled always wins. Otherwise enable true forces Enabled back on, and enable false
			// leaves the current value.
			if(options.HasFlag(CreateOptions.Disabled))
			{
				gameObject.Enabled = false;
			}
			else if(enable)
			{
				gameObject.Enabled = true;
			}

			// The EditorOnly property also sets KeepOnLoad and clears CanSave, so resetting it to
			// false makes a reused object savable again.
			if(options.HasFlag(CreateOptions.EditorOnly))
			{
				gameObject.EditorOnly = true;
			}
			else if(enable)
			{
				gameObject.EditorOnly = false;
			}

			// Unordered is inherited from the parent at creation. Components added later inherit
			// it in AddComponent.
			if (options.HasFlag(CreateOptions.Unordered) || parent?.GetFlag(FlagsType.Unordered) == true)
			{
				gameObject.SetFlag(FlagsType.Unordered, true);
			}

			if(position != null)
			{
				// The position is given in world space and is converted into the parent's object
				// space, so that once the object is attached to the parent it ends up at the
				// requested world position.
				gameObject.LocalPosition = (parent != null) ? parent.WorldToObject(position.Value) : position.Value;
			}
			else if(enable)
			{
				gameObject.LocalPosition = Vector3.Zero;
			}

			if(rotation != null)
			{
				// The rotation is interpreted in world space: local = inverse(parentWorld) *
				// rotation, so parentWorld * local gives back the requested rotation.
				gameObject.LocalRotation = (parent != null) ? parent.WorldRotation.Inverse() * rotation.Value : rotation.Value;
			}
			else if(enable)
			{
				gameObject.LocalRotation = Quaternion.Identity;
			}

			// Attaching last means the add events see the final name and transform. The Parent
			// setter also starts or activates the object when the parent is already started or
			// active.
			if(parent!=null)
			{
				gameObject.Parent = parent;
			}
		}

		#endregion
		#endregion
		
		#region Common

		#region Properties

		#region Path
		/// <summary>
		/// Example: the scene root has an empty path, so its child A gives "/A" and a grandchild B
		/// gives "/A/B". A chain whose top is not the scene root gives, for example,
		/// "unrooted:/X/Y".
		/// </summary>
		public string Path
		{
			get
			{
				if(parent != null)
				{
					return parent.Path + "/" + Name;
				}
				else if(!IsSceneRoot)
				{
					return "unrooted:/" + Name;
				}
				else
				{
					return "";
				}
			}
		}

		public override string ToString()
		{
			return Path;
		}
		#endregion

		#region Children
        
		/// <summary>
		/// A null path gives null. Otherwise the first match of FindObjects is returned, in
		/// whatever order PathQuery yields objects.
		/// </summary>
		public GameObject FindObject(string path)
		{
			if(path == null)
			{
				return null;
			}
			return FindObjects(path).FirstOrDefault();
		}

		/// <summary>
		/// The query must support object-to-object resolution. Any other kind of path gives an
		/// empty sequence instead of throwing.
		/// </summary>
		public IEnumerable<GameObject> FindObjects(string path)
		{
			if (path == null)
			{
				return Enumerable.Empty<GameObject>();
			}
			PathQuery query = new PathQuery(path);
			if(!query.IsSupported(PathObjectType.Object, PathObjectType.Object))
			{
				return Enumerable.Empty<GameObject>();
			}
			return query.FindObjects(this);
		}

		/// <summary>
		/// Unlike the object lookups, an empty string is also treated as no path here. The typed
		/// form filters the matches with OfType, so the first component of type T is returned.
		/// </summary>
		public T FindComponent<T>(string path) where T : Component
		{
			if (string.IsNullOrEmpty(path))
			{
				return default(T);
			}
			return FindComponents(path).OfType<T>().FirstOrDefault();
		}

		public Component FindComponent(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			return FindComponents(path).FirstOrDefault();
		}

		/// <summary>
		/// The query must resolve from objects to components. Unsupported paths give an empty
		/// sequence.
		/// </summary>
		public IEnumerable<T> FindComponents<T>(string path) where T : Component
		{
			if(string.IsNullOrEmpty(path))
			{
				return Enumerable.Empty<T>();
			}
			PathQuery query = new PathQuery(path);
			if(!query.IsSupported(PathObjectType.Object, PathObjectType.Component))
			{
				return Enumerable.Empty<T>();
			}
			return query.FindComponents(this).OfType<T>();
		}

		public IEnumerable<Component> FindComponents(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return Enumerable.Empty<Component>();
			}
			PathQuery query = new PathQuery(path);
			if (!query.IsSupported(PathObjectType.Object, PathObjectType.Component))
			{
				return Enumerable.Empty<Component>();
			}
			return query.FindComponents(this);
		}

		#endregion

		#region Components

		/// <summary>
		/// Returns the live list typed as IEnumerable. Enumerating it while components are added or
		/// removed sees those changes.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<Component> Components
		{
			get
			{
				return components;
			}
		}

		[Browsable(false)]
		public int ComponentsCount
		{
			get
			{
				return components.Count;
			}
		}

        /// <summary>
        /// A type name that TypeUtil cannot resolve gives null instead of an exception.
        /// </summary>
        public Component AddComponent(string typeName, params object[] args)
		{
			Type type = TypeUtil.GetType(typeName);
			if(type != null)
			{
				return AddComponent(type, args);
			}
			return null;
		}

		/// <summary>
		/// Headless is (World != null &amp;&amp; World.Headless) || the application's Headless
		/// argument, following C# operator precedence.
		/// </summary>
		public Component AddComponent(Type type, params object[] args)
		{
			bool headless = this.World != null && this.World.Headless || GameApplication.Instance.Args.Headless;
			return AddComponent(type, headless, args);
		}

		/// <summary>
		/// Creates the component, inherits Unordered, attaches it and enables it. It then replays
		/// whichever lifecycle stages this object has already passed (Created, Started,
		/// PostStarted), so a late-added component catches up. A null args array becomes an empty
		/// array.
		/// </summary>
		internal Component AddComponent(Type type, bool headless, Object[] args)
		{
			Component component = ComponentAssemblies.CreateInstance(this, type, headless, args ?? (new object[] { }));
			if(component != null)
			{
				try
				{
					component.SetFlag(Component.FlagsType.Unordered, GetFlag(FlagsType.Unordered));
					((IEngineFriendComponent)component).Attach();
					component.Enabled = true;

					if(GetStatus(StatusFlags.Created))
					{
						component.InvokeCreate();
					}
					if(GetStatus(StatusFlags.Started))
					{
						component.InvokeStart();
					}
					if(GetStatus(StatusFlags.PostStarted))
					{
						component.InvokePostStart();
					}
				}
				catch(Exception ex)
				{
					RemoveComponent(component);
					ExceptionDispatchInfo.Capture(ex).Throw();
					throw; // just to align the code analysis and avoid warnings from this point
				}
			}
			return component;
		}

        /// <summary>
        /// Deserializes a component template with this object pushed as the current instance in the
        /// template context. The result is cast to Component, so a template that yields a
        /// non-component throws InvalidCastException.
        /// </summary>
        public Component AddComponent(TObject template)
		{
			bool headless = this.World != null && this.World.Headless || GameApplication.Instance.Args.Headless;
			var templateContext = world.CreateTemplateContext();
			templateContext.PushInstance(this);
			return (Component)template.ToObject((Type)null, templateContext);
		}

		/// <summary>
		/// Returns null through `as` when the created component is not a T or when creation failed.
		/// </summary>
		public T AddComponent<T>(params object[] args) where T:Component
		{
			return AddComponent(typeof(T), args) as T;
		}

		/// <summary>
		/// Stop and Destroy callbacks run first. The finally block guarantees that the component is
		/// disposed and detached even if one of those callbacks throws. A null component ends in a
		/// NullReferenceException.
		/// </summary>
		public void RemoveComponent(Component component)
		{
			try
			{
				component.InvokeStop();
				component.InvokeDestroy();
			}
			finally
			{
				if(component is IDisposable)
				{
					(component as IDisposable).Dispose();
				}
				((IEngineFriendComponent)component).Detach();
			}
		}

		public void RemoveComponent<T>() where T : Component
		{
			RemoveComponent(GetComponent<T>());
		}

		/// <summary>
		/// ToArray takes a snapshot because each removal changes the components list being
		/// enumerated.
		/// </summary>
		public void RemoveComponents<T>() where T : Component
		{
			foreach(T c in GetComponents<T>().ToArray())
			{
				RemoveComponent(c);
			}
		}

		/// <summary>
		/// Friend entry point: removes the component from the observed list, which raises the
		/// removal events, and then stops it.
		/// </summary>
		void IEngineFriendObject.DetachComponent(Component component)
		{
			components.Remove(component);
			component.InvokeStop();
		}

		/// <summary>
		/// Friend entry point that re-adds a component and replays Start and PostStart when this
		/// object has passed them. Create is not replayed here.
		/// </summary>
		void IEngineFriendObject.AttachComponent(Component component)
		{
			components.Add(component);
			if(GetStatus(StatusFlags.Started))
			{
				component.InvokeStart();
			}
			if(GetStatus(StatusFlags.PostStarted))
			{
				component.InvokePostStart();
			}
		}

		public void RemoveAllComponents()
		{
			RemoveComponents<Component>();
		}

		/// <summary>
		/// Returns the ordinal of the component among components of exactly the same runtime type,
		/// in list order. Example: with [Mesh, Light, Mesh, Mesh], the Mesh at index 3 gives 2. A
		/// component that is not in the list gives the total count of its type.
		/// </summary>
		public int GetComponentInstanceIndex(Component component)
		{
			int referenceIndex = 0;
			Type type = component.GetType();
			for(int i = 0; i < components.Count; ++i)
			{
				Component c = components[i];
				if(c == component)
				{
					break;
				}
				else if(c.GetType() == type)
				{
					++referenceIndex;
				}
			}
			return referenceIndex;
		}

		/// <summary>
		/// Inverse of GetComponentInstanceIndex. With [Mesh, Light, Mesh, Mesh], asking for Mesh at
		/// 2 gives the item at list index 3. Only exact type matches count, and null is returned
		/// when there are too few.
		/// </summary>
		public Component GetComponentInstanceAt(Type componentType, int index)
		{
			int referenceIndex = 0;
			for(int i = 0; i < components.Count; ++i)
			{
				Component component = components[i];
				if(component.GetType() == componentType)
				{
					if(referenceIndex == index)
					{
						return component;
					}
					++referenceIndex;
				}
			}
			return null;
		}

		/// <summary>
		/// IsAssignableFrom lets subclasses and interface implementations match. The first such
		/// component in list order wins.
		/// </summary>
		public object GetComponent(Type type)
		{
			for(int count = components.Count,i = 0; i < count; ++i)
			{
				if(type.IsAssignableFrom(components[i].GetType()))
				{
					return components[i];
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			for(int count = components.Count,i = 0; i < count; ++i)
			{
				T component = components[i] as T;
				if(component != null)
				{
					return component;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Lazy iterator: the count is read once when enumeration begins, so components added
		/// during enumeration are not visited.
		/// </summary>
		public IEnumerable<T> GetComponents<T>()
			where T : Component
		{
			int count = components.Count;
			for(int i = 0; i < count; ++i)
			{
				T component = components[i] as T;
				if(component != null)
				{
					yield return component;
				}
			}
		}

		/// <summary>
		/// All the components of this object and of all its descendants.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<Component> AllComponents
		{
			// Pre-order over this object and every descendant, yielding each object's components
			// in list order.
			get
			{
				foreach(GameObject gameObject in AllChildren)
				{
					for(int i = 0; i < gameObject.components.Count; i++)
					{
						yield return gameObject.components[i];
					}
				}
			}
		}

		[Browsable(false)]
		public IEnumerable<Component> AllActiveComponents
		{
			// EnumerateRecursively prunes any disabled object together with its subtree, and
			// yields nothing when this object is disabled. Components are also filtered by their
			// own Enabled flag.
			get
			{
				foreach(GameObject gameObject in EnumerateRecursively(o => o.Enabled))
				{
					for(int i = 0; i < gameObject.components.Count; i++)
					{
						Component component = gameObject.components[i];
						if(component.Enabled)
						{
							yield return component;
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursive form of AllActiveComponents that needs no iterator. The predicate is applied
		/// only to components that are already enabled, and recursion stops at disabled objects.
		/// </summary>
		public void CollectAllActiveComponents(ICollection<Component> collection, Func<Component, bool> predicate = null)
		{
			if(GetStatus(StatusFlags.Enabled))
			{
				for(int i = 0,count = components.Count; i < count; ++i)
				{
					var component = components[i];
					if(component.Enabled)
					{
						if(predicate == null || predicate(component))
						{
							collection.Add(component);
						}
					}
				}
				for(int i = 0,count = children.Count; i < count; ++i)
				{
					children[i].CollectAllActiveComponents(collection, predicate);
				}
			}
		}

        #region Order of the components in the object

        public int GetComponentIndex(Component component)
        {
            return components.IndexOf(component);
        }

        /// <summary>
        /// The move is done as a Remove followed by an Insert, so the observer callbacks renumber
        /// cachedIndex and fire a removed event and then an added event. The same index or an
        /// out-of-range index does nothing.
        /// </summary>
        public void SetComponentIndex(Component component, int index)
        {
            int currentIndex = components.IndexOf(component);
            if (index != currentIndex && index >= 0 && index < components.Count)
            {
                components.Remove(component);
                components.Insert(index, component);
            }
        }

        #endregion

        #endregion

        #region Children
        
		#region Getter

		[Browsable(false), Scriptable]
		public IEnumerable<GameObject> Children
		{
			get
			{
				return children;
			}
		}

		[Browsable(false)]
		public int ChildrenCount
		{
			get
			{
				return children.Count;
			}
		}

		/// <summary>
		/// The recursive search starts at this object itself, so it can return this. It walks in
		/// pre-order through GetNext. The direct search checks immediate children only.
		/// </summary>
		public GameObject GetChildByUid(String uid, bool recursive = false)
		{
			if(recursive)
			{
				for(var child = this; child != null; child = GetNext(child, this))
				{
					if(string.Compare(child.NodeId, uid, StringComparison.Ordinal) == 0)
					{
						return child;
					}
				}
				return null;
			}

			for(int i = 0,count = children.Count; i < count; ++i)
			{
				GameObject child = children[i];

				if(child.NodeId == uid)
				{
					return child;
				}
			} 
			return null;
		}

        /// <summary>
        /// Ordinal, case-sensitive match. As with GetChildByUid, the recursive form can return this
        /// object itself.
        /// </summary>
        public GameObject GetChildByName(string name, bool recursive = false)
        {
            if (recursive)
            {
                for (var child = this; child != null; child = GetNext(child, this))
                {
                    if (string.Compare(child.Name, name, StringComparison.Ordinal) == 0)
                    {
                        return child;
                    }
                }

                return null;
            }

            for (int i = 0, count = children.Count; i < count; ++i)
            {
                GameObject child = children[i];

                if (child.Name == name)
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all the child objects with the given name, either in the whole subtree (recursive) or only among the direct children of this node.
        /// </summary>
        /// <returns>Returns all the objects with a given name in the hierarchy.</returns>
        public IEnumerable<GameObject> GetChildrenByName(String name, bool recursive = false)
		{
			// The recursive form goes through AllChildren, which includes this object, so the
			// caller may appear in the result.
			return (recursive? AllChildren : Children).Where(x => x.Name == name);
		}

		#endregion

		#region Traverser

		/// <summary>
		/// Returns all the game objects as flattened list.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<GameObject> AllChildren
		{
			// Pre-order listing that begins with this object itself, not only its descendants.
			get
			{
				return GetAllChildren(reversed: false);
			}
		}

		/// <summary>
		/// Reversed yields the exact reverse of the pre-order. Example: for R{A{A1},B} forward is
		/// R, A, A1, B and reversed is B, A1, A, R. The iterators are lazy and compute each next
		/// node from the live tree, so callers that mutate the tree take a snapshot first.
		/// </summary>
		public IEnumerable<GameObject> GetAllChildren(bool reversed = false)
		{
			GameObject current;
			if(!reversed)
			{
				current = this;
				while(current != null)
				{
					yield return current;
					current = GetNext(current, this);
				}
			}
			else
			{
				current = GetLast(this);
				while(current != null)
				{
					yield return current;
					current = GetPrevious(current, this);
				}
			}
		}

		/// <summary>
		/// Yields nothing when this object fails the predicate. A descendant that fails is skipped
		/// together with its whole subtree.
		/// </summary>
		public IEnumerable<GameObject> EnumerateRecursively(Func<GameObject, bool> predicate)
		{
			if(predicate(this))
			{
				GameObject current = this;
				while(current != null)
				{
					yield return current;
					current = GetNext(current, this, predicate);
				}
			}
		}

		#endregion
		#endregion

		#region Helpers

		/// <summary>
		/// Pre-order successor inside root's subtree, found from cachedIndex without recursion or
		/// allocation. Example: in R{A{A1},B}, A1 has no children and is the last child of A, so
		/// the walk climbs to A, sees that A has a later sibling, and returns B.
		/// </summary>
		static GameObject GetNext(GameObject current, GameObject root)
		{
			while(true)
			{
				if(current.children.Count > 0)
				{
					return current.children[0];
				}
				while(true)
				{
					if(current == root)
					{
						return null;
					}
					// A node below root always has a parent, and a cachedIndex below the last slot
					// means that a later sibling exists.
					if(current.cachedIndex < current.parent.children.Count - 1)
					{
						break;
					}
					current = current.parent;
				}
				if(current == root)
				{
					return null;
				}
				return current.parent.children[current.cachedIndex + 1];
			}
		}

		/// <summary>
		/// Pruning variant. Example: in R{A{A1},B} with A rejected, GetNext(R) tries A, fails,
		/// moves to A's sibling B and returns it, so A1 is never visited. The root node is returned
		/// without a test, because the predicate applies only to the nodes it moves to.
		/// </summary>
		static GameObject GetNext(GameObject current, GameObject root, Func<GameObject, bool> predicate)
		{
			if(current.children.Count > 0)
			{
				current = current.children[0];
				if(predicate(current))
				{
					return current;
				}
			}
			if(current == root)
			{
				return null;
			}
			do
			{
				while(current.cachedIndex >= current.parent.children.Count - 1)
				{
					current = current.parent;
					if(current == root)
					{
						return null;
					}
				}
				current = current.parent.children[current.cachedIndex + 1];
			}
			while(!predicate(current));

			return current;
		}

		/// <summary>
		/// Deepest last descendant, meaning the final node of the pre-order. The reversed traversal
		/// starts here.
		/// </summary>
		static GameObject GetLast(GameObject current)
		{
			while(current.children.Count > 0)
			{
				current = current.children[current.children.Count - 1];
			}
			return current;
		}

		/// <summary>
		/// Pre-order predecessor: the parent for a first child, otherwise the deepest last
		/// descendant of the previous sibling.
		/// </summary>
		static GameObject GetPrevious(GameObject current, GameObject root)
		{
			if(current == root)
			{
				return null;
			}
			if(current.cachedIndex == 0)
			{
				return current.parent;
			}
			current = current.parent.children[current.cachedIndex - 1];
			while(current.children.Count > 0)
			{
				current = current.children[current.children.Count - 1];
			}
			return current;
		}

		public void DebugLog(int indent = 0)
		{
			foreach(var child in Children)
			{
				child.DebugLog(indent + 1);
			}
		}

		#endregion

		#endregion

		#region Names

		/// <summary>
		/// The setter raises Changed only on a real change and does not enforce sibling uniqueness.
		/// SetName and MakeNameUnique do that.
		/// </summary>
		[TemplateIgnore]
		[NodeName]
		[AllowNull(false)]
		[AllowEmpty(false)]
		[Category("000.Game Object")]
		[Description("Object's name.\nThe engine and some components might use the name to reference objects.")]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if(name != value)
				{
					name = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// The rename is checked against the current parent, passing this object as the exception,
		/// so keeping its own name does not count as a clash.
		/// </summary>
		public void SetName(string newName, RenameMode mode = RenameMode.Default)
		{
			GameObject parent = this.Parent;
			if(parent != null)
			{
				newName = parent.GetUniqueName(newName, this, mode);
			}
			this.Name = newName;
		}

		public void MakeNameUnique(RenameMode mode = RenameMode.Default)
		{
			SetName(name, mode);
		}

		/// <summary>
		/// Default means IncrementSmallest, and a free name is returned unchanged. Otherwise the
		/// suffix after the last '#' is dropped. Example: "Crate#2" with "Crate#2" taken and
		/// "Crate#3" free gives "Crate#3". Guid mode appends '#' and a lower-case braced GUID.
		/// </summary>
		public string GetUniqueName(string name, IGameNode forNode = null, RenameMode mode = RenameMode.Default)
		{
			if(mode == RenameMode.Default)
			{
				mode = RenameMode.IncrementSmallest;
			}

			if(mode == RenameMode.NoRename || !IsNameTaken(name, forNode))
			{
				return name;
			}

			string result = name;

			int lastIndex = name.LastIndexOf('#');
			if(lastIndex != -1)
			{
				result = result.Substring(0, lastIndex);
			}
			if(mode == RenameMode.Guid)
			{
				return result + "#" + Guid.NewGuid().ToString("B").ToLower();
			}
			// One StringBuilder is reused: each candidate number is inserted after "base#",
			// tested, and then removed again. The counter starts at 2 and climbs until IsNameTaken
			// returns false.
			StringBuilder temp = new StringBuilder(result.Length + 10);
			string newName = "";
			temp.Append(result);
			temp.Append('#');
			int endPos = result.Length + 1;
			bool taken = true;
			for(int i = 2; taken; ++i)
			{
				temp.Insert(endPos, i);
				newName = temp.ToString();
				taken = IsNameTaken(newName, forNode);

				temp.Remove(endPos, newName.Length - endPos);
			}
			return newName;
		}

		/// <summary>
		/// Only savable children count, and component names count only when this object is savable,
		/// so objects that are not saved never block a name. The `except` node is ignored so a node
		/// can keep its own name.
		/// </summary>
		public bool IsNameTaken(string name, IGameNode except = null)
		{
			for(int i = 0,count = children.Count; i < count; ++i)
			{
				GameObject child = children[i];
				if(child.CanSave && child.Name == name && child != except)
				{
					return true;
				}
			}

			if(CanSave)
			{
				for(int i = 0,count = components.Count; i < count; ++i)
				{
					Component component = components[i];
					if(component.Name == name && component != except)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Children come first and components after them, as one sequence of IGameNode.
		/// </summary>
		public IEnumerable<IGameNode> Nodes
		{
			get
			{
				return children.Concat<IGameNode>(components);
			}
		}

		#endregion

		#region Statuses

		/// <summary>
		/// The setter updates the status bit, then native visibility, then recomputes Active for
		/// this subtree through UpdateActive.
		/// </summary>
		[Category("000.Game Object")]
		[Description("Set if the object, its children and components are enabled.\nDisabled objects will not be visible and won't get updated.")]
		public bool Enabled
		{
			get
			{
				return GetStatus(StatusFlags.Enabled);
			}
			set
			{
				if(GetStatus(StatusFlags.Enabled) != value)
				{
					SetStatus(StatusFlags.Enabled, value);
					SetEnabled_private(value);
					UpdateActive();
				}
			}
		}

		/// <summary>
		/// Touches native visibility only. It can hide an enabled object but never shows a disabled
		/// one, and the managed status is left unchanged.
		/// </summary>
		public void SetVisibleDebug(bool visible)
		{
			SetEnabled_private(visible && Enabled);
		}

		GameObject IGameNode.ParentNode => Parent;

		[Category("000.Game Object")]
		[Description("Locks the object and prevent it from being edited.")]
		[AllowLockedEdit]
		public bool Locked
		{
			get
			{
				return GetStatus(StatusFlags.Locked);
			}
			set
			{
				if(GetStatus(StatusFlags.Locked) != value)
				{
					SetStatus(StatusFlags.Locked, value);
					OnLockedChanged();
				}
			}
		}

		/// <summary>
		/// An object counts as locked when it or any ancestor has Locked set. ILockable.Locked
		/// exposes this inherited value.
		/// </summary>
		public bool IsLocked()
		{
			return Locked || Parent != null && Parent.IsLocked();
		}

		bool ILockable.Locked => IsLocked();

		event EventHandler ILockable.LockedChanged
		{
			add
			{
				lockedChanged += value;
			}
			remove
			{
				lockedChanged -= value;
			}
		}

		/// <summary>
		/// Descendants are notified even though their own flag is unchanged, because their
		/// inherited lock state depends on this object. Each node fires its lockedChanged event and
		/// Changed.
		/// </summary>
		protected virtual void OnLockedChanged()
		{
			foreach(var c in components)
			{
				c.OnLockedChanged();
			}
			foreach(var child in children)
			{
				child.OnLockedChanged();
			}
			lockedChanged?.Invoke(this, EventArgs.Empty);
			OnChanged();
		}

		/// <summary>
		/// Inherited like IsLocked: true when this object or any ancestor is editor-only.
		/// </summary>
		public bool IsEditorOnly()
		{
			return EditorOnly || Parent != null && Parent.IsEditorOnly();
		}

		#endregion
		
		#region Tree Structure

		#region Common

		/// <summary>
		/// Orders components by their owners' scene order first, then by their position within the
		/// shared owner's list.
		/// </summary>
		public class ComponentSceneOrderComparer : IComparer<Component>
		{
			GameObject.GameObjectSceneOrderComparer gameObjectComparer;
			public ComponentSceneOrderComparer()
			{
				this.gameObjectComparer = new GameObject.GameObjectSceneOrderComparer();
			}
			public int Compare(Component x, Component y)
			{
				if(x == y)
				{
					return 0;
				}
				int result = gameObjectComparer.Compare(x.GameObject, y.GameObject);
				if(result == 0)
				{
					result = x.cachedIndex - y.cachedIndex;
				}
				return result;
			}
		}

		/// <summary>
		/// Builds the chain of cachedIndex values from each object up to its root and compares them
		/// from the root downward. The two index buffers belong to the instance, so one instance
		/// should not be used by two threads at once, and chains deeper than MaxDepth do not fit.
		/// </summary>
		public class GameObjectSceneOrderComparer : IComparer<GameObject>
		{
			int indicesCount1;
			int[] indices1;

			int indicesCount2;
			int[] indices2;

			public GameObjectSceneOrderComparer()
			{
				indices1 = new int[MaxDepth];
				indices2 = new int[MaxDepth];
			}

			public int Compare(GameObject x, GameObject y)
			{
				if(x == y) return 0;

				indicesCount1 = 0;
				for(var go = x; go != null; go = go.parent)
				{
					indices1[indicesCount1] = go.cachedIndex;
					indicesCount1++;
				}

				indicesCount2 = 0;
				for(var go = y; go != null; go = go.parent)
				{
					indices2[indicesCount2] = go.cachedIndex;
					indicesCount2++;
				}

				// Example: x = R/A/A1 gives [0, 0, -1] and y = R/B gives [1, -1]. The root entries
				// match (-1), then 0 against 1 returns -1, so x comes first.
				int i = indicesCount1-1;
				int j = indicesCount2-1;
				for(; i >= 0 && j >= 0; i--, j--)
				{
					var diff = indices1[i] - indices2[j];
					if(diff != 0) return diff;
				}

				// One chain used up while all compared entries matched means that object is an
				// ancestor of the other, so the ancestor sorts first.
				if(i == -1) return -1;
				if(j == -1) return 1;

				throw new Ixtarex.AssertException("This case should be covered by trivial.");
			}
		}

		#endregion

		const int MaxDepth = 128;

		#region Parent

		/// <summary>
		/// Validates the move, then works out whether the object will be active and started under
		/// the new parent. It stops or deactivates the object first if that state is lost, unlinks
		/// it from the old parent, links it to the new one and notifies native code. Finally it
		/// activates or starts the object if the new parent grants that state. Each of these steps
		/// applies only to created objects.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public GameObject Parent
		{
			get
			{
				return parent;
			}
			set
			{
				if(value != parent)
				{
					if(value != null && value.World != world)
					{
						throw new InvalidOperationException("Can't reparent to a different world.");
					}
					if(value == this)
					{
						throw new InvalidOperationException("Can't reparent to self.");
					}
					// Parents lists only ancestors, so finding this object among the new parent's
					// ancestors means the move would create a cycle.
					if(value != null && value.Parents.Contains(this))
					{
						throw new InvalidOperationException("Can't reparent to a descendent object.");
					}

					// The new Active value requires this object to be enabled and either the scene
					// root or a child of an active parent. The new Started value requires a parent
					// that is itself started.
					var newActive = GetStatus(StatusFlags.Enabled) && (IsSceneRoot || value != null && value.GetStatus(StatusFlags.Active));
					var newStarted = value != null && value.GetStatus(StatusFlags.Started);

					if(GetStatus(StatusFlags.Created))
					{
						if(GetStatus(StatusFlags.Started) && !newStarted)
						{
							OnStop();
						}

						if(GetStatus(StatusFlags.Active) && !newActive)
						{
							SetActive(false);
						}
					}

					// Detaching from every parent clears Rooted on this object. When the old
					// parent was rooted, the descendants are cleared by the removal events that
					// follow.
					if(value == null)
					{
						SetStatus(StatusFlags.Rooted, false);
					}

					if(parent != null)
					{
						// Removing from the old list fires the removal callbacks, which raise the
						// world events while the old Rooted state still holds.
						parent.children.Remove(this);
					}

					parent = value;
					OnChanged();

					OnParentChanged_private((parent != null) ? parent.self : IntPtr.Zero);

					if(parent != null)
					{
						// This object inherits Rooted directly. For descendants it is set through
						// local_OnAnyObjectAdded, which runs when the Add below fires the added
						// callback on a rooted parent.
						var rooted = parent.GetStatus(StatusFlags.Rooted);
						SetStatus(StatusFlags.Rooted, rooted);

						parent.children.Add(this);
					}

					if(GetStatus(StatusFlags.Created))
					{
						if(!GetStatus(StatusFlags.Active) && newActive)
						{
							SetActive(true);
						}
						// Starting under an already started parent also runs PostStart right away,
						// so the object does not sit between the two stages.
						if(!GetStatus(StatusFlags.Started) && newStarted)
						{
							OnStart();
							OnPostStart();
						}
					}
				}
			}
		}

		/// <summary>
		/// The setter moves the object within its current parent using Remove and Insert. Without a
		/// parent, or with an out-of-range index, it does nothing.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public int ChildIndex
		{
			get
			{
				if(parent == null)
				{
					return -1;
				}
				return parent.children.IndexOf(this);
			}
			set
			{
				if(parent != null && value != ChildIndex)
				{
					if(value >= 0 && value < parent.children.Count)
					{
						parent.children.Remove(this);
						parent.children.Insert(value, this);
					}
				}
			}
		}

		/// <summary>
		/// Ancestors from the nearest upward, excluding this object. ParentsAndSelf begins with
		/// this object.
		/// </summary>
		[Browsable(false)]
		public IEnumerable<GameObject> Parents
		{
			get
			{
				GameObject current = Parent;
				while(current != null)
				{
					yield return current;
					current = current.Parent;
				}
			}
		}

		public IEnumerable<GameObject> ParentsAndSelf
		{
			get
			{
				GameObject current = this;
				while(current != null)
				{
					yield return current;
					current = current.Parent;
				}
			}
		}

		[Browsable(false), TemplateIgnore]
		public World World
		{
			get
			{
				return world;
			}
		}

		/// <summary>
		/// Maps a GameObject to itself and a Component to its owning object. Every other input
		/// gives null.
		/// </summary>
		public static GameObject Of(object obj)
		{
			if(obj == null)
			{
				return null;
			}
			if(obj is GameObject)
			{
				return (GameObject)obj;
			}
			if(obj is Component)
			{
				return ((Component)obj).GameObject;
			}
			return null;
		}
		#endregion

        #endregion
                
        #region Changes in GameObject/SceneNode			

		public enum Space
		{
			World = 0,
			Object = 1,
		}

        /// <summary>
        /// In Object space the offset is first rotated by WorldRotation into world axes. Example:
        /// with Space.Object, (0, 0, 1) becomes WorldRotation * (0, 0, 1) before being added to
        /// WorldPosition.
        /// </summary>
        public void Translate(Vector3 translation, Space space = Space.World)
		{
			if(space == Space.Object)
			{
				translation = WorldRotation * translation;
			}
			WorldPosition += translation;
		}

		/// <summary>
		/// In Object space the rotation is conjugated as W*r*W⁻¹ and then applied to the left of W,
		/// so the result is W*r. That applies r about the object's own axes.
		/// </summary>
		public void Rotate(Quaternion rotation, Space space = Space.World)
		{
			if(space == Space.Object)
			{
				rotation = WorldRotation * rotation * WorldRotation.Inverse();
			}
			WorldRotation = rotation * WorldRotation;
		}

		public void LookAt(GameObject gameObject)
		{
			LookAt(gameObject.WorldPosition, Vector3.Up);
		}

		public void LookAt(Vector3 position)
		{
			LookAt(position, Vector3.Up);
		}

		/// <summary>
		/// The world rotation is built from the normalized direction to the target and the given up
		/// vector.
		/// </summary>
		public void LookAt(Vector3 position, Vector3 up)
		{
			WorldRotation = Quaternion.LookRotation((position - WorldPosition).GetNormalized(), up);
		}

		public void BeginTransformUpdate()
		{
		}

		public void EndTransformUpdate()
		{
		}

		#region Transform

		/// <summary>
		/// Object local translation, relative to it's parent.
		/// </summary>
		[Category("010.Transforms")]
		[Description("Object local translation, relative to it's parent.")]
		public Vector3 LocalPosition
		{
			// The Debug.Assert checks only in debug builds. In release builds any value, including
			// an invalid one, reaches native code.
			get
			{
				return LocalPosition_private;
			}
			set
			{
				Debug.Assert(value.IsValid);
				LocalPosition_private = value;
			}
		}

		/// <summary>
		/// Object local rotation quaternion, relative to it's parent.
		/// </summary>
		[Category("010.Transforms")]
		[Description("Object local rotation quaternion, relative to it's parent.")]
		public Quaternion LocalRotation
		{
			get
			{
				return LocalRotation_private;
			}
			set
			{
				Debug.Assert(value.IsValid);
				LocalRotation_private = value;
			}
		}

		[TemplateIgnore, Browsable(false)]
		public string NodeId
		{
			get
			{
				return NodeId_private;
			}
			set
			{
				NodeId_private = value;
			}
		}

		/// <summary>
		/// Three separate native reads make up the result. The setter writes translation, scale and
		/// rotation in that order.
		/// </summary>
		[TemplateIgnore, Browsable(false)]
		public Transform LocalTransform
		{
			get
			{
				return new Transform
				{
					Scale = LocalScale_private,
					Rotation = LocalRotation_private,
					Translation = LocalPosition_private
				};
			}
			set
			{
				LocalPosition_private = value.Translation;
				LocalScale_private = value.Scale;
				LocalRotation_private = value.Rotation;
			}
		}

		/// <summary>
		/// Same as LocalTransform but in world space, with the same write order of position, scale
		/// and rotation.
		/// </summary>
		[TemplateIgnore, Browsable(false)]
		public Transform WorldTransform
		{
			get
			{
				return new Transform
				{
					Scale = WorldScale_private,
					Rotation = WorldRotation_private,
					Translation = WorldPosition_private
				};
			}
			set
			{
				WorldPosition_private = value.Translation;
				WorldScale_private = value.Scale;
				WorldRotation_private = value.Rotation;
			}
		}

		/// <summary>
		/// Object local scale, relative to it's parent.
		/// </summary>
		[ScaleVector]
		[Category("010.Transforms")]
		[Description("Object local scale, relative to it's parent.")]
		public Vector3 LocalScale
		{
			get
			{
				return LocalScale_private;
			}
			set
			{
				Debug.Assert(value.IsValid);
				LocalScale_private = value;
			}
		}

		/// <summary>
		/// Read-only alias for the native world scale.
		/// </summary>
		public Vector3 AppliedScale
		{
			get
			{
				return WorldScale_private;
			}
		}

		/// <summary>
		/// Object translation, relative to the world.
		/// </summary>
		[TemplateIgnore]
		[TemplatePropertyDependency("LocalPosition")]
		[Category("010.Transforms")]
		[Description("Object translation, relative to the world.")]
		public Vector3 WorldPosition
		{
			get
			{
				return WorldPosition_private;
			}
			set
			{
				Debug.Assert(value.IsValid);
				WorldPosition_private = value;
			}
		}

		/// <summary>
		/// Object rotation quaternion, relative to the world.
		/// </summary>
		[TemplateIgnore]
		[TemplatePropertyDependency("LocalRotation")]
		[Category("010.Transforms")]
		[Description("Object rotation quaternion, relative to the world.")]
		public Quaternion WorldRotation
		{
			get
			{
				return WorldRotation_private;
			}
			set
			{
				Debug.Assert(value.IsValid);
				WorldRotation_private = value;
			}
		}

		/// <summary>
		/// Converts a point into another object's space by going through world space.
		/// </summary>
		public Vector3 ObjectToObject(GameObject targetSpace, Vector3 vector)
		{
			return targetSpace.WorldToObject(ObjectToWorld(vector));
		}

		/// <summary>
		/// The array is pinned and converted in place twice, first to world space and then into
		/// targetSpace, so on return it holds the converted values.
		/// </summary>
		public unsafe void ObjectToObject(GameObject targetSpace, Vector3[] vectors)
		{
			fixed(Vector3* vectorsHandle = vectors)
			{
				ObjectToWorld_private(new IntPtr(vectorsHandle), vectors.Length);
				targetSpace.WorldToObject_private(new IntPtr(vectorsHandle), vectors.Length);
			}
		}

		public unsafe void ObjectToWorld(Vector3[] vectors)
		{
			fixed(Vector3* vectorsHandle = vectors)
			{
				ObjectToWorld_private(new IntPtr(vectorsHandle), vectors.Length);
			}
		}

		public unsafe void RotateObjectToWorld(Vector3[] vectors)
		{
			fixed(Vector3* vectorsHandle = vectors)
			{
				RotateObjectToWorld_private(new IntPtr(vectorsHandle), vectors.Length);
			}
		}

		public unsafe void WorldToObject(Vector3[] vectors)
		{
			fixed(Vector3* vectorsHandle = vectors)
			{
				WorldToObject_private(new IntPtr(vectorsHandle), vectors.Length);
			}
		}

		#region Directions

		/// <summary>
		/// The object's front direction in world space, found by rotating the base axis by
		/// WorldRotation. Up and Right below work the same way.
		/// </summary>
		[Scriptable, Browsable(false)]
		public Vector3 Front
		{
			get
			{
				return WorldRotation * Vector3.Front;
			}
		}

		[Scriptable, Browsable(false)]
		public Vector3 Up
		{
			get
			{
				return WorldRotation * Vector3.Up;
			}
		}

		[Scriptable, Browsable(false)]
		public Vector3 Right
		{
			get
			{
				return WorldRotation * Vector3.Right;
			}
		}
		#endregion

		#endregion

		#endregion

		#region Common
		#region Statuses

		/// <summary>
		/// Seven bits are used, so the set fits in a byte.
		/// </summary>
		[Flags]
		public enum FlagsType : byte
		{
			EditorOnly = (1 << 0),

			CanSave = (1 << 1),

			KeepOnLoad = (1 << 2),
            
			Pooled = (1 << 3),

			IsSceneRoot = (1 << 4), //!< Indicates the object is the scene root

			Pickable = (1 << 5),

			Unordered = (1 << 6),
		}

		/// <summary>
		/// Nine bits are used, which is why the type is a short and not a byte.
		/// </summary>
		[Flags]
		public enum StatusFlags : short
		{
			Enabled = (1 << 0),
			Locked = (1 << 1),
			Active = (1 << 2),
			Started = (1 << 3),
			PostStarted = (1 << 4),
			Created = (1 << 5),
			Destroyed = (1 << 6),

			/// <summary>
			/// For objects created with CreateOptions.SuspendCreate, avoid triggering any
			/// action by any of it's components until next call to FinishCreate
			/// </summary>
			SuspendCreate = (1 << 7),

			Rooted = (1 << 8),
		}

		/// <summary>
		/// Goes through the Flags property, so a real change raises Changed there and again from
		/// OnFlagsChanged, through OnChanged.
		/// </summary>
		public void SetFlag(FlagsType flag, bool value)
		{
			if(GetFlag(flag) != value)
			{
				var oldFlags = Flags;
				if(value)
				{
					Flags |= flag;
				}
				else
				{
					Flags &= ~flag;
				}

				if(oldFlags != Flags)
				{
					OnFlagsChanged(oldFlags, Flags);
				}
			}
		}

		public bool GetFlag(FlagsType flag)
		{
			return (Flags & flag) != 0;
		}

		public bool GetStatus(StatusFlags flag)
		{
			return (statusFlags & flag) != 0;
		}

		/// <summary>
		/// Silent update with no events. Callers such as Enabled and Locked raise their own
		/// notifications.
		/// </summary>
		public void SetStatus(StatusFlags flag, bool value)
		{
			if(GetStatus(flag) != value)
			{
				if(value)
				{
					statusFlags |= flag;
				}
				else
				{
					statusFlags &= ~flag;
				}
			}
		}

		[Browsable(false)]
		[TemplateIgnore]
		public bool KeepOnLoad
		{
			get
			{
				return GetFlag(FlagsType.KeepOnLoad);
			}
			set
			{
				SetFlag(FlagsType.KeepOnLoad, value);
			}
		}

		[Browsable(false)]
		[TemplateIgnore]
		public bool EditorOnly
		{
			get
			{
				return GetFlag(FlagsType.EditorOnly);
			}
			// The three flags are tied together. Clearing EditorOnly also clears KeepOnLoad and
			// sets CanSave back to true, overwriting any values set earlier on their own.
			set
			{
				SetFlag(FlagsType.EditorOnly, value);
				SetFlag(FlagsType.KeepOnLoad, value);
				SetFlag(FlagsType.CanSave, !value);
			}
		}

		[Browsable(false)]
		[TemplateIgnore]
		public bool Pickable
		{
			get
			{
				return GetFlag(FlagsType.Pickable);
			}
			set
			{
				SetFlag(FlagsType.Pickable, value);
			}
		}

		[Browsable(false)]
		[TemplateIgnore]
		public bool CanSave
		{
			get
			{
				return GetFlag(FlagsType.CanSave);
			}
			set
			{
				SetFlag(FlagsType.CanSave, value);
			}
		}

		/// <summary>
		/// When EditorOnly flips and no explicit layers are set, the native layers are recomputed
		/// so that the "EditorOnly" layer appears or disappears.
		/// </summary>
		protected virtual void OnFlagsChanged(FlagsType oldFlags, FlagsType newFlags)
		{
			if(oldFlags.HasFlag(FlagsType.EditorOnly) != newFlags.HasFlag(FlagsType.EditorOnly) && renderLayers == null)
			{
				OnRenderLayersChanged();
			}
			OnChanged();
		}

		protected virtual void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The setter replaces every flag at once and raises Changed, but it does not call
		/// OnFlagsChanged, so the render-layer update happens only through SetFlag.
		/// </summary>
		[Browsable(false)]
		[TemplateIgnore(false)]
		public FlagsType Flags
		{
			get
			{
				return flags;
			}
			set
			{
				if(flags != value)
				{
					flags = value;
					OnChanged();
				}
			}
		}

		#endregion
		#endregion

		#region GameObject
		/// <summary>
		/// Transforms a line from the world to the object's space.
		/// </summary>
		public Line3 WorldToObject(Line3 line)
		{
			// Converts both end points, so a line is transformed as two independent points.
			return new Line3(
				WorldToObject(line.Start),
				WorldToObject(line.End));
		}

		/// <summary>
		/// Transforms a line from the object to the world's space.
		/// </summary>
		public Line3 ObjectToWorld(Line3 line)
		{
			return new Line3(
				ObjectToWorld(line.Start),
				ObjectToWorld(line.End));
		}

		internal SceneNodeUserData SceneNodeUserData => sceneNodeUserData;

		#region Render Layers

		/// <summary>
		/// The getter reads the effective value stored in native user data, not the field. After
		/// EditorOnly is set with no explicit layers it returns "EditorOnly".
		/// </summary>
		public string RenderLayers
		{
			get
			{
				return sceneNodeUserData.RenderLayers;
			}
			set
			{
				if(renderLayers != value)
				{
					renderLayers = value;
					OnRenderLayersChanged();
				}
			}
		}

		/// <summary>
		/// Climbs from this object to the first ancestor whose user data has at least one layer. It
		/// returns null when no object up the chain has any layer.
		/// </summary>
		internal SceneNodeUserData GetEffectiveSceneNodeUserData()
		{
			// walk up until the effective node user data
			var current = this;
			while(current.SceneNodeUserData.GetLayerCount() == 0)
			{
				current = current.Parent;
				if(current == null) return null;
			}
			return current.SceneNodeUserData;
		}

		/// <summary>
		/// When no object up the chain sets any layer, only layer 0 counts as present.
		/// </summary>
		internal bool HasEffectiveRenderLayer(int renderLayer)
		{
			// walk up until the effective node user data
			var effectiveSceneNodeUserData = GetEffectiveSceneNodeUserData();

			if(effectiveSceneNodeUserData == null)
			{
				return renderLayer == 0;
			}

			return (effectiveSceneNodeUserData.GetLayerCount() == 0 && renderLayer == 0)
					|| effectiveSceneNodeUserData.HasLayer(renderLayer);
		}

		/// <summary>
		/// An explicit value always wins. The "EditorOnly" layer is used only while EditorOnly is
		/// set and no explicit layers exist.
		/// </summary>
		private void OnRenderLayersChanged()
		{
			sceneNodeUserData.RenderLayers = (EditorOnly && renderLayers == null) ? "EditorOnly" : renderLayers;
		}

		#endregion

		#region Iface IVolatileContainer
		event ValueChangedEventHandler<object> IVolatileObject.ReferenceChanged
		{
			add
			{
				referenceChanged += value;
			}
			remove
			{
				referenceChanged -= value;
			}
		}
		/// <summary>
		/// Raises ReferenceChanged with this object as both the sender and the old value in the
		/// event arguments.
		/// </summary>
		void IVolatileObject.OnReferenceChanged(object newReference)
		{
			referenceChanged?.Invoke(this, new ValueChangedEventArgs<object>(this, newReference));
		}
		#endregion
		
		#region Observers Implementation

		#region IGameObjectCollectionObserver

		/// <summary>
		/// First renumbers cachedIndex from the insertion point: inserting X at 1 into [A,B,C]
		/// gives X=1, B=2, C=3. If this object is rooted, world events are raised for the new
		/// subtree. Any-child handlers are copied onto the new child, and existing component-added
		/// subscribers hear about every component in it.
		/// </summary>
		void IGameObjectCollectionObserver.OnItemAdded(ObservableGameObjectCollection sender, GameObject item, int index)
		{
			var childrenCount = children.Count;
			for(int i = index; i < childrenCount; ++i)
			{
				children[i].cachedIndex = i;
			}
			if(GetStatus(StatusFlags.Rooted))
			{
				item.RaiseAllChildrenEvents(local_OnAnyObjectAdded, world.OnAnyComponentAdded, reversed: false);
			}

			if(anyChildComponentAdded != null || anyChildComponentRemoved != null)
			{
				// The subscription is copied per handler. The child's add accessor pushes the
				// handler further down, so the whole new subtree ends up carrying it.
				if(anyChildComponentAdded != null)
					anyChildComponentAdded.GetInvocationList().ForEach(x => item.AnyChildComponentAdded += (EventHandler<ComponentListItemArgs>)x);

				if(anyChildComponentRemoved != null)
					anyChildComponentRemoved.GetInvocationList().ForEach(x => item.AnyChildComponentRemoved += (EventHandler<ComponentListItemArgs>)x);
			}

			if(anyChildGameObjectAdded != null || anyChildGameObjectRemoved != null)
			{
				if(anyChildGameObjectAdded != null)
					anyChildGameObjectAdded.GetInvocationList().ForEach(x => item.AnyChildGameObjectAdded += (EventHandler<GameObjectListItemArgs>)x);

				if(anyChildGameObjectRemoved != null)
					anyChildGameObjectRemoved.GetInvocationList().ForEach(x => item.AnyChildGameObjectRemoved += (EventHandler<GameObjectListItemArgs>)x);
			}

			if(anyChildComponentAdded != null)
			{
				item.AllComponents.ForEach(x => OnAnyChildComponentAdded(new ComponentListItemArgs { Component = x, GameObject = x.GameObject, Index = x.cachedIndex }));
			}
		}

		/// <summary>
		/// Mirror of OnItemAdded: renumbers the remaining siblings, raises removal events
		/// deepest-first while Rooted still holds, removes the copied handlers from the subtree,
		/// and reports its components to removal subscribers.
		/// </summary>
		void IGameObjectCollectionObserver.OnItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index)
		{
			var childrenCount = children.Count;
			for(int i = index; i < childrenCount; ++i)
			{
				children[i].cachedIndex = i;
			}
			
			if(GetStatus(StatusFlags.Rooted))
			{
				item.RaiseAllChildrenEvents(local_OnAnyObjectRemoved, world.OnAnyComponentRemoved, reversed: true);
			}

			if(anyChildComponentAdded != null || anyChildComponentRemoved != null)
			{
				if(anyChildComponentAdded != null)
					anyChildComponentAdded.GetInvocationList().ForEach(x => item.AnyChildComponentAdded -= (EventHandler<ComponentListItemArgs>)x);

				if(anyChildComponentRemoved != null)
					anyChildComponentRemoved.GetInvocationList().ForEach(x => item.AnyChildComponentRemoved -= (EventHandler<ComponentListItemArgs>)x);
			}

			if(anyChildGameObjectAdded != null || anyChildGameObjectRemoved != null)
			{
				if(anyChildGameObjectAdded != null)
					anyChildGameObjectAdded.GetInvocationList().ForEach(x => item.AnyChildGameObjectAdded -= (EventHandler<GameObjectListItemArgs>)x);

				if(anyChildGameObjectRemoved != null)
					anyChildGameObjectRemoved.GetInvocationList().ForEach(x => item.AnyChildGameObjectRemoved -= (EventHandler<GameObjectListItemArgs>)x);
			}
			
			if(anyChildComponentRemoved != null)
			{
				item.AllComponents.ForEach(x => OnAnyChildComponentRemoved(new ComponentListItemArgs { Component = x, GameObject = x.GameObject, Index = x.cachedIndex }));
			}
		}

		void IGameObjectCollectionObserver.OnBeforeItemAdded(ObservableGameObjectCollection sender, GameObject item, int index)
		{
		}

		/// <summary>
		/// Runs before the child leaves the list, so the world sees each component in the subtree,
		/// in reverse order, while it is still attached.
		/// </summary>
		void IGameObjectCollectionObserver.OnBeforeItemRemoved(ObservableGameObjectCollection sender, GameObject item, int index)
		{
			if(GetStatus(StatusFlags.Rooted))
			{
				item.RaiseAllChildrenEvents(null, componentHandler: world.OnBeforeAnyComponentRemoved, reversed: true);
			}
		}

		#endregion
		#region IComponentCollectionObserver

		/// <summary>
		/// Renumbers cachedIndex from the insertion index. It notifies the world if rooted, then
		/// any-child subscribers, then ComponentAdded. Handlers registered on an ancestor were
		/// copied into this object's field, so they are invoked here with this object as the
		/// sender.
		/// </summary>
		void IComponentCollectionObserver.OnItemAdded(ObservableComponentCollection sender, Component item, int index)
		{
			var count = components.Count;
			for(int i = index; i < count; ++i)
			{
				components[i].cachedIndex = i;
			}

			if(GetStatus(StatusFlags.Rooted))
			{
				var componentArgs = new ComponentListItemArgs { Component = item, GameObject = this, Index = index };
				this.world.OnAnyComponentAdded(componentArgs);
			}

			if(anyChildComponentAdded != null)
			{
				OnAnyChildComponentAdded(new ComponentListItemArgs { Component = item, GameObject = this, Index = index });
			}
			OnComponentAdded(item, index);
		}

		/// <summary>
		/// Mirror of the add callback. Indices after the removal point shift down by one before any
		/// event is raised.
		/// </summary>
		void IComponentCollectionObserver.OnItemRemoved(ObservableComponentCollection sender, Component item, int index)
		{
			var count = components.Count;
			for(int i = index; i < count; ++i)
			{
				components[i].cachedIndex = i;
			}

			if(GetStatus(StatusFlags.Rooted))
			{
				var componentArgs = new ComponentListItemArgs { Component = item, GameObject = this, Index = index };
				this.world.OnAnyComponentRemoved(componentArgs);
			}

			if(anyChildComponentRemoved != null)
			{
				OnAnyChildComponentRemoved(new ComponentListItemArgs { Component = item, GameObject = this, Index = index });
			}
			OnComponentRemoved(item, index);
		}

		void IComponentCollectionObserver.OnBeforeItemAdded(ObservableComponentCollection sender, Component item, int index)
		{
		}

		void IComponentCollectionObserver.OnBeforeItemRemoved(ObservableComponentCollection sender, Component item, int index)
		{
			if(GetStatus(StatusFlags.Rooted))
			{
				var componentArgs = new ComponentListItemArgs { Component = item, GameObject = this, Index = index };
				this.world.OnBeforeAnyComponentRemoved(componentArgs);
			}
		}
		#endregion
		#endregion
		#region Event Handlers and Relinking Items

		/// <summary>
		/// Rooted is set before the world is told about the object, so world handlers already see
		/// it as rooted.
		/// </summary>
		internal void local_OnAnyObjectAdded(GameObjectListItemArgs e)
		{
			e.GameObject.SetStatus(StatusFlags.Rooted, true);

			if(anyChildGameObjectAdded != null)
			{
				OnAnyChildGameObjectAdded(e);
			}
			e.GameObject.World.OnAnyObjectAdded(e);
		}

		/// <summary>
		/// Reverse order of the add callback: the world is notified first, while the object still
		/// counts as rooted, and the flag is cleared afterwards.
		/// </summary>
		internal void local_OnAnyObjectRemoved(GameObjectListItemArgs e)
		{
			e.GameObject.World.OnAnyObjectRemoved(e);
			e.GameObject.SetStatus(StatusFlags.Rooted, false);

			if(anyChildGameObjectRemoved != null)
			{
				OnAnyChildGameObjectRemoved(e);
			}
		}

		/// <summary>
		/// Forward order visits each object and then its components in index order, over the
		/// pre-order. Reversed order visits the components last to first and then the object, over
		/// the reverse pre-order, so children are handled before their parents.
		/// </summary>
		public void RaiseAllChildrenEvents(ChildItemDelegate gameObjectHandler, ComponentItemDelegate componentHandler, bool reversed)
		{
			if(gameObjectHandler == null && componentHandler == null)
			{
				return;
			}

			if(!reversed)
			{
				foreach(var go in AllChildren)
				{
					if(gameObjectHandler != null)
					{
                        gameObjectHandler(new GameObjectListItemArgs { GameObject = go, Parent = go.parent, Index = go.cachedIndex });
					}

					var compCount = go.components.Count;
					for(int i = 0; i < compCount; ++i)
					{
						if(componentHandler != null)
						{
                            componentHandler(new ComponentListItemArgs { Component = go.components[i], GameObject = go, Index = i });
						}
					}
				}
			}
			else
			{
				foreach(var go in GetAllChildren(reversed: true))
				{
					for(int i = go.components.Count - 1; i >= 0; --i)
					{
						if(componentHandler != null)
						{
                            componentHandler(new ComponentListItemArgs { Component = go.components[i], GameObject = go, Index = i });
						}
					}

					if(gameObjectHandler != null)
					{
                        gameObjectHandler(new GameObjectListItemArgs { GameObject = go, Parent = go.parent, Index = go.cachedIndex });
					}
				}
			}
		}

		#endregion

		#region RoutedEvent

		/// <summary>
		/// Each any-child event keeps its handlers in this object's field and pushes the same
		/// handler into every current child. Children added later receive it in OnItemAdded.
		/// Removal works bottom-up, and a handler added twice must be removed twice.
		/// </summary>
		private EventHandler<ComponentListItemArgs> anyChildComponentAdded;
		public event EventHandler<ComponentListItemArgs> AnyChildComponentAdded
		{
			add
			{
				if(value != null)
				{
					anyChildComponentAdded += value;
					Children.ForEach(x => x.AnyChildComponentAdded += value);
				}
			}
			remove
			{
				if(value != null)
				{
					Children.ForEach(x => x.AnyChildComponentAdded -= value);
					anyChildComponentAdded -= value;
				}
			}
		}

		private EventHandler<ComponentListItemArgs> anyChildComponentRemoved;
		public event EventHandler<ComponentListItemArgs> AnyChildComponentRemoved
		{
			add
			{
				if(value != null)
				{
					anyChildComponentRemoved += value;
					Children.ForEach(x => x.AnyChildComponentRemoved += value);
				}
			}
			remove
			{
				if(value != null)
				{
					Children.ForEach(x => x.AnyChildComponentRemoved -= value);
					anyChildComponentRemoved -= value;
				}
			}
		}

		private EventHandler<GameObjectListItemArgs> anyChildGameObjectAdded;
		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectAdded
		{
			add
			{
				if(value != null)
				{
					anyChildGameObjectAdded += value;
					Children.ForEach(x => x.AnyChildGameObjectAdded += value);
				}
			}
			remove
			{
				if(value != null)
				{
					Children.ForEach(x => x.AnyChildGameObjectAdded -= value);
					anyChildGameObjectAdded -= value;
				}
			}
		}

		private EventHandler<GameObjectListItemArgs> anyChildGameObjectRemoved;
		public event EventHandler<GameObjectListItemArgs> AnyChildGameObjectRemoved
		{
			add
			{
				if(value != null)
				{
					anyChildGameObjectRemoved += value;
					Children.ForEach(x => x.AnyChildGameObjectRemoved += value);
				}
			}
			remove
			{
				if(value != null)
				{
					Children.ForEach(x => x.AnyChildGameObjectRemoved -= value);
					anyChildGameObjectRemoved -= value;
				}
			}
		}

		/// <summary>
		/// Routed events climb to the World once there is no parent object.
		/// </summary>
		IRoutedEventNode IRoutedEventNode.Parent => Parent ?? (IRoutedEventNode)World;

		protected void OnAnyChildComponentAdded(ComponentListItemArgs args)
		{
			if(anyChildComponentAdded != null)
				anyChildComponentAdded(this, args);
		}

		protected void OnAnyChildComponentRemoved(ComponentListItemArgs args)
		{
			if(anyChildComponentRemoved != null)
				anyChildComponentRemoved(this, args);
		}

		protected void OnAnyChildGameObjectAdded(GameObjectListItemArgs args)
		{
			if(anyChildGameObjectAdded != null)
				anyChildGameObjectAdded(this, args);
		}

		protected void OnAnyChildGameObjectRemoved(GameObjectListItemArgs args)
		{
			if(anyChildGameObjectRemoved != null)
				anyChildGameObjectRemoved(this, args);
		}

		/// <summary>
		/// The per-object ComponentAdded and ComponentRemoved events fire after the world and
		/// any-child notifications.
		/// </summary>
		protected void OnComponentAdded(Component component, int index)
		{
			ComponentAdded?.Invoke(this, new ComponentListItemArgs { GameObject = this, Component = component, Index = index });
		}

		protected void OnComponentRemoved(Component component, int index)
		{
			ComponentRemoved?.Invoke(this, new ComponentListItemArgs { GameObject = this, Component = component, Index = index });
		}

		public event EventHandler<ComponentListItemArgs> ComponentAdded;
		public event EventHandler<ComponentListItemArgs> ComponentRemoved;

		#endregion

		#region Nodes

		/// <summary>
		/// Maps the native node kind to the managed component type, for example LightComponent to
		/// EmbeddedLightComponent. Unknown kinds throw InvalidOperationException.
		/// </summary>
		internal static Type ComponentTypeFromNodeType(SceneNodeType nodeType)
		{
			switch(nodeType)
			{
				case SceneNodeType.MaterialComponent:
					return typeof(MaterialComponent);
				case SceneNodeType.EmbeddedAnimatorComponent:
					return typeof(EmbeddedAnimatorComponent);
				case SceneNodeType.MeshComponent:
					return typeof(MeshComponent);
				case SceneNodeType.LightComponent:
					return typeof(EmbeddedLightComponent);
				case SceneNodeType.CameraComponent:
					return typeof(CameraComponent);
				case SceneNodeType.BillboardComponent:
					return typeof(BillboardComponent);
				case SceneNodeType.ParticleSystemComponent:
					return typeof(ParticleSystemComponent);
				case SceneNodeType.ParticleSystem3Component:
					return typeof(ParticleSystem3Component);
				case SceneNodeType.ForceComponent:
					return typeof(ForceComponent);
				case SceneNodeType.SnapComponent:
					return typeof(SnapComponent);
				case SceneNodeType.NodeBinderComponent:
					return typeof(NodeBinderComponent);
				default:
					throw new InvalidOperationException("Invalid SceneNode type.");
			}
		}

		/// <summary>
		/// IntPtr.Zero creates a new native node in this world. Otherwise the object binds to the
		/// given node and drops its native children (keepChildren false). The user-data wrapper is
		/// refreshed in both cases.
		/// </summary>
		internal virtual void BindToSceneNode(IntPtr sceneNode)
		{
			if(sceneNode != IntPtr.Zero)
			{
				BindToExistingSceneNode_private(sceneNode, false);
			}
			else
			{
				BindToNewSceneNode_private(((INativeReference)World).Self);
			}
			sceneNodeUserData = SceneNodeUserData.FromHandle(SceneNodeUserData_private);
		}

		/// <summary>
		/// After rebinding, the native parent link is reset by reporting no parent and then the
		/// current parent again, so the new native node is attached under the parent.
		/// </summary>
		internal void BindToExistingSceneNode(IntPtr sceneNode, bool keepChildren)
		{
			BindToExistingSceneNode_private(sceneNode, keepChildren);
			sceneNodeUserData = SceneNodeUserData.FromHandle(SceneNodeUserData_private);

			var oldParent = Parent;
			OnParentChanged_private(IntPtr.Zero);
			OnParentChanged_private((oldParent != null) ? oldParent.self : IntPtr.Zero);
		}

		/// <summary>
		/// Sends the current managed parent to native code again, or zero when there is no parent.
		/// </summary>
		internal virtual void RelinkNativeParent()
		{
			OnParentChanged_private((parent != null) ? parent.self : IntPtr.Zero);
		}

		/// <summary>
		/// Active = Created &amp;&amp; Enabled &amp;&amp; (scene root || parent active). Example: a
		/// created, enabled child under an inactive parent stays inactive.
		/// </summary>
		void UpdateActive(bool forceRootUpdate = false)
		{
			bool active = GetStatus(StatusFlags.Created) && GetStatus(StatusFlags.Enabled) && (IsSceneRoot || Parent != null && parent.GetStatus(StatusFlags.Active));
			SetActive(active, forceRootUpdate);
		}

		/// <summary>
		/// The non-short-circuit `|` lets forceRootUpdate walk the subtree even when this object's
		/// state is unchanged. This root is always visited. Descendants are visited only when
		/// enabled, created and in the opposite state, so disabled or uncreated branches keep their
		/// own Active value.
		/// </summary>
		void SetActive(bool newActive, bool forceRootUpdate = false)
		{
			if(GetStatus(StatusFlags.Active) != newActive | forceRootUpdate)
			{
				for(GameObject go = this; go != null; go = GetNext(go, this, o => o==this || (o.GetStatus(StatusFlags.Enabled) && o.GetStatus(StatusFlags.Created) && o.GetStatus(StatusFlags.Active) != newActive)))
				{
					go.SetStatus(StatusFlags.Active, newActive);
					go.OnChanged();

					int count = go.components.Count;
					for(int i = 0; i < count; ++i)
					{
						go.components[i].UpdateActive();
					}
				}
			}
		}

		/// <summary>
		/// Runs only when the parent is already Created and this object is not created, destroyed
		/// or suspended. Created is set before the components and children are created. Progress is
		/// reported per child, so four children report 0.25, 0.5, 0.75 and 1.0. UpdateActive(true)
		/// then forces an activation pass over the subtree.
		/// </summary>
		void OnCreate(IProgress<float> progress = null)
		{
			if(parent != null && !parent.GetStatus(StatusFlags.Created))
			{
				return;
			}

			if(GetStatus(StatusFlags.Created) || GetStatus(StatusFlags.Destroyed) || GetStatus(StatusFlags.SuspendCreate))
			{
				return;
			}

			SetStatus(StatusFlags.Created, true);

			for(int i = 0; i < components.Count; ++i)
			{
				components[i].InvokeCreate();
			}

			float progressCalculator = (children.Count > 0) ? 1.0f / children.Count : 0.0f;
			float lastProgress = 0.0f;
			for(int i = 0; i < children.Count; ++i)
			{
				children[i].OnCreate();
				if(progress != null)
				{
					lastProgress += progressCalculator;
					progress.Report(lastProgress);
				}
			}

			UpdateActive(true);
		}

		/// <summary>
		/// Runs once, only for created objects. It disables and stops first, then marks each
		/// created node destroyed in reverse pre-order before calling its components' destroy
		/// callbacks, so re-entrant code already sees the destroyed state.
		/// </summary>
		void OnDestroy()
		{
			if(!GetStatus(StatusFlags.Created) || GetStatus(StatusFlags.Destroyed))
			{
				return;
			}

			Enabled = false;
			OnStop();

			foreach(var gameObject in EnumerateRecursively(o => o.GetStatus(StatusFlags.Created) && !o.GetStatus(StatusFlags.Destroyed)).Reverse())
			{
				gameObject.SetStatus(StatusFlags.Created, false);
				gameObject.SetStatus(StatusFlags.Destroyed, true);

				// this needs to be strongly reverted for destroy logic, with the modified iteration and index checking to save ourselves from Remove functions
				for(int i = gameObject.components.Count - 1; i >= 0 && i < gameObject.components.Count; i--)
				{
					gameObject.components[i].InvokeDestroy();
				}
			}
		}

		/// <summary>
		/// Starts when this object is created and not yet started, and either the parent is started
		/// or this is the scene root of a started world. Components start before Started is set,
		/// and children start after it.
		/// </summary>
		internal void OnStart(IProgress<float> progress = null)
		{
			var parentStarted = IsSceneRoot && world.Started;
			if(GetStatus(StatusFlags.Created) && !GetStatus(StatusFlags.Started))
			{
				if(parentStarted || parent != null && parent.GetStatus(StatusFlags.Started))
				{
					for(int i = 0; i < components.Count; ++i)
					{
						components[i].InvokeStart();
					}
					SetStatus(StatusFlags.Started, true);

					float progressCalculator = (children.Count > 0) ? 1.0f / children.Count : 0.0f;
					float lastProgress = 0.0f;
					for(int i = 0; i < children.Count; ++i)
					{
						children[i].OnStart();
						if(progress != null)
						{
							lastProgress += progressCalculator;
							progress.Report(lastProgress);
						}
					}
				}
			}
		}

		/// <summary>
		/// The same gate as OnStart, one stage later, requiring the parent to be PostStarted.
		/// Children receive no progress callback.
		/// </summary>
		internal void OnPostStart(IProgress<float> progress = null)
		{
			var parentStarted = IsSceneRoot && world.Started;
			if(GetStatus(StatusFlags.Created) && GetStatus(StatusFlags.Started) && !GetStatus(StatusFlags.PostStarted))
			{
				if(parentStarted || parent != null && parent.GetStatus(StatusFlags.PostStarted))
				{
					for(int i = 0; i < components.Count; ++i)
					{
						components[i].InvokePostStart();
					}
					SetStatus(StatusFlags.PostStarted, true);

					float progressCalculator = (children.Count > 0) ? 1.0f / children.Count : 0.0f;
					float lastProgress = 0.0f;
					for(int i = 0;i < children.Count; ++i)
					{
						children[i].OnPostStart(null);
						if(progress != null)
						{
							lastProgress += progressCalculator;
							progress.Report(lastProgress);
						}
					}
				}
			}
		}

		/// <summary>
		/// Exact mirror of OnStart: children stop first, from last to first, then the flags clear,
		/// then the components stop in reverse.
		/// </summary>
		internal void OnStop()
		{
			if(GetStatus(StatusFlags.Started))
			{
				for(int i = children.Count - 1; i >= 0; --i)
				{
					children[i].OnStop();
				}
				SetStatus(StatusFlags.Started, false);
				SetStatus(StatusFlags.PostStarted, false);

				for(int i = components.Count - 1; i >= 0; --i)
				{
					components[i].InvokeStop();
				}
			}
		}

		/// <summary>
		/// Only a suspended object continues. The three stages get consecutive slices of the
		/// progress range, starting at 0, 0.33 and 0.66, each 0.33 wide.
		/// </summary>
		public void FinishCreate(IProgress<float> progress = null)
		{
			if(GetStatus(StatusFlags.SuspendCreate))
			{
				SetStatus(StatusFlags.SuspendCreate, false);
				OnCreate(ChildProgress.FromParent(progress, 0, 0.33f));
				OnStart(ChildProgress.FromParent(progress, 0.33f, 0.33f));
				OnPostStart(ChildProgress.FromParent(progress, 0.66f, 0.33f));
			}
		}

		/// <summary>
		/// Returns the object to a suspended state that FinishCreate will run again. Active and
		/// Destroyed are left as they are, and no callbacks fire.
		/// </summary>
		internal void Uncreate()
		{
			SetStatus(StatusFlags.Created, false);
			SetStatus(StatusFlags.Started, false);
			SetStatus(StatusFlags.PostStarted, false);
			SetStatus(StatusFlags.SuspendCreate, true);
		}

		[TemplateIgnore]
		public bool Active => GetStatus(StatusFlags.Active);
		[TemplateIgnore]
		public bool Destroyed => GetStatus(StatusFlags.Destroyed);

		/// <summary>
		/// defaultTemplate is static, so the first GameObject constructed in the process captures
		/// it and every later instance shares it.
		/// </summary>
		void InitTemplate()
		{
			if(defaultTemplate == null)
			{
				defaultTemplate = TObject.FromObject(this);
			}
		}

		/// <summary>
		/// The internal setter also sets Rooted and recomputes Active, because a scene root is
		/// active without needing an active parent.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public bool IsSceneRoot
		{
			get
			{
				return GetFlag(FlagsType.IsSceneRoot);
			}
			internal set
			{
				SetFlag(FlagsType.IsSceneRoot, value);
				SetStatus(StatusFlags.Rooted, value);
				UpdateActive();
			}
		}
		#endregion

        #region Materials

        /// <summary>
        /// Climbs through parents until it reaches the node whose declaring template is a root. It
        /// returns null when this object is not a Collada node.
        /// </summary>
        public GameObject GetColladaRoot()
		{
			if(IsColladaNode())
			{
				if(!IsColladaRoot())
				{
					return Parent.GetColladaRoot();
				}
				return this;
			}
			return null;
		}

		public bool IsColladaNode()
		{
			return this.IsTemplated() && this.GetDeclaringTemplate().IsColladaNode();
		}

		public bool IsColladaRoot()
		{
			return IsColladaNode() && this.GetDeclaringTemplate().IsRoot;
		}

		public String GetColladaFileName()
		{
			if(!this.IsTemplated())
			{
				return null;
			}
			return this.GetDeclaringTemplate().SourceName;
		}

		/// <summary>
		/// A zero native pointer gives null. Otherwise the pointer is wrapped through
		/// Material.FromHandle.
		/// </summary>
		public Material GetColladaMaterial(String name)
		{
			IntPtr pMaterial = GetColladaMaterial_private(name);
			if(pMaterial == IntPtr.Zero)
			{
				return null;
			}
			return Material.FromHandle(pMaterial, false);
		}

		/// <summary>
		/// Reads material.Handle, so the material must not be null.
		/// </summary>
		public bool SetColladaMaterial(String name, Material material)
		{
			return SetColladaMaterial_private(name, material.Handle);
		}

		#endregion
		#region Templates

		/// <summary>
		/// This template refers to the initial template defined in the code.
		/// </summary>
		[Browsable(false), TemplateIgnore]
		public TObject DefaultTemplate => defaultTemplate;

		[NonSerialized]
		static TObject defaultTemplate = null;

		[NonSerialized]
		TObject template;

		[Browsable(false)]
		public TObject Template => template;

		/// <summary>
		/// The setter moves the template change subscriptions from the old template to the new one
		/// before raising Changed.
		/// </summary>
		[TemplateIgnore, Browsable(false)]
		TObject ITemplatable.Template
		{
			get
			{
				return template;
			}
			set
			{
				if(template != value)
				{
					var oldTemplate = template;
					template = value;
					OnTemplateChanged(oldTemplate, template);
				}
			}
		}

		/// <summary>
		/// Subscriptions are made only when the application supports data changes. The declaring
		/// base's BaseChanged is always watched, while ReferenceChanged is watched only for root
		/// templates. Changed is raised either way.
		/// </summary>
		private void OnTemplateChanged(TNode oldTemplate, TNode newTemplate)
		{
			if(GameApplication.Instance.SupportsDataChanged)
			{
				if(oldTemplate != null)
				{
					var oldDeclaredBase = oldTemplate?.DeclaringBase();
					if(oldDeclaredBase != null)
						oldDeclaredBase.BaseChanged -= template_BaseChanged;
					oldTemplate.ReferenceChanged -= template_ReferenceChanged;
				}

				if(newTemplate != null)
				{
					var newDeclaredBase = newTemplate?.DeclaringBase();
					if(newDeclaredBase != null)
						newDeclaredBase.BaseChanged += template_BaseChanged;
					if(newTemplate.IsRoot)
						newTemplate.ReferenceChanged += template_ReferenceChanged;
				}
			}
			OnChanged();
		}

		/// <summary>
		/// Rebuilds the object after its template changed. The whole subtree is uncreated, an
		/// override template is captured, and its base is moved from the old reference to the new
		/// one. It is applied with a Collada reload flag when needed, and the subtree is finished
		/// again.
		/// </summary>
		private void TemplateChanged(TNode oldReference, TNode newReference)
		{
			foreach(var child in AllChildren)
			{
				child.Uncreate();
			}
			var overrideTemplate = this.CreateOverrideTemplate();
			overrideTemplate.Name = overrideTemplate.Base.Name;
			if(overrideTemplate.DeclaredBase == oldReference)
			{
				overrideTemplate.DeclaredBase = newReference;
			}

			var templateContext = CreateOverrideTemplateContext();

			// A reload is needed when the old template was a Collada node, or when the
			// ColladaUID-annotated source files in the old and new base chains differ.
			bool reloadCollada = ((TObject)oldReference).IsColladaNode();
			if(!reloadCollada)
			{
				var oldHierarchy = oldReference
					.BasesAndSelf()
					.Where(n => n.HasAnnotation("ColladaUID"))
					.Select(n => n.SourceName);
				var newHierarchy = newReference
					.BasesAndSelf()
					.Where(n => n.HasAnnotation("ColladaUID"))
					.Select(n => n.SourceName);
				if(!oldHierarchy.SequenceEqual(newHierarchy))
				{
					reloadCollada = true;
				}
			}

			if(reloadCollada)
			{
				templateContext["ReloadCollada"] = true;
			}

			overrideTemplate.ApplyTo(this, templateContext: templateContext);
			this.BreakTopLevelTemplate();

			// In reverse pre-order, children clear SuspendCreate before their parents. Their
			// OnCreate returns early while the parent is uncreated, and the top node's
			// FinishCreate then creates the whole subtree in one pass.
			foreach(var child in GetAllChildren(reversed: true))
			{
				child.FinishCreate();
			}
		}

		void template_BaseChanged(TNode oldReference, TNode newReference)
		{
			TemplateChanged(oldReference, newReference);
		}

		/// <summary>
		/// Ignored when the new reference already is this object's template.
		/// </summary>
		void template_ReferenceChanged(TNode oldReference, TNode newReference)
		{
			if(template == newReference)
			{
				return;
			}
			TemplateChanged(oldReference, newReference);
		}

		/// <summary>
		/// Collects this object and its ancestors up to the first one whose template bases include
		/// the topmost root. It then pushes all of them except this object, outermost first.
		/// Example: with the chain [this, P, G], G is pushed and then P.
		/// </summary>
		TemplateContext CreateOverrideTemplateContext()
		{
			var templateContext = this.World.CreateTemplateContext();

			var topmostRoot = Template.Root;

			var instancedGameObjects = new List<ITemplatable>();

			var parent = this;
			while(parent != null)
			{
				instancedGameObjects.Add(parent);

				if(parent.IsTemplated() && parent.Template.BasesAndSelf().Any(x => x == topmostRoot))
				{
					break;
				}

				parent = parent.Parent;
			}

			for(int i = instancedGameObjects.Count - 1; i >= 1; i--)
			{
				templateContext.PushInstance(instancedGameObjects[i]);
			}

			return templateContext;
		}

		[TemplateIgnore, Browsable(false)]
		string ITemplatable.TemplateLayer
		{
			get
			{
				return templateLayer;
			}
			set
			{
				if(templateLayer != value)
				{
					templateLayer = value;
					OnChanged();
				}
			}
		}

		[NonSerialized]
		string templateLayer;

		/// <summary>
		/// The set is allocated on first use and released when it becomes empty, so
		/// GetTemplateOverrides falls back to an empty sequence.
		/// </summary>
		public void SetTemplateOverride(TName name, bool value)
		{
			if(value)
			{
				if(overrides == null)
				{
					overrides = new HashSet<TName>();
				}
				if(overrides.Add(name))
				{
					OnChanged();
				}
			}
			else
			{
				if(overrides != null)
				{
					if(overrides.Remove(name))
					{
						OnChanged();
					}
					if(overrides.Count == 0)
					{
						overrides = null;
					}
				}
			}
		}

		public bool GetTemplateOverride(TName name)
		{
			if(overrides == null || overrides.Count == 0)
			{
				return false;
			}
			return overrides.Contains(name);
		}

		public IEnumerable<TName> GetTemplateOverrides()
		{
			var o = overrides;
			return o ?? Enumerable.Empty<TName>();
		}

		HashSet<TName> overrides;

		/// <summary>
		/// Lists only savable children and then savable components by name, matching what
		/// IsNameTaken treats as real names.
		/// </summary>
		IEnumerable<String> ITemplatable.GetTemplateChildren()
		{
			return Children.Where(o => o.CanSave).Select(o => o.Name).Concat(Components.Where(c => c.CanSave).Select(c => c.Name));
		}

		/// <summary>
		/// Searches direct children before components, so a child object hides a component with the
		/// same name.
		/// </summary>
		ITemplatable ITemplatable.GetTemplateChild(String name)
		{
			var gameObjectChild = GetChildByName(name);
			if(gameObjectChild != null)
			{
				return gameObjectChild;
			}

			for(int i = 0,count = components.Count; i < count; ++i)
			{
				Component component = components[i];
				if(component.Name == name)
				{
					return component;
				}
			}

			return null;
		}

		/// <summary>
		/// A null child removes an existing entry, either by destroying the object or by removing
		/// the component. A GameObject that has no parent is adopted and finished. Every other
		/// combination leaves the object unchanged.
		/// </summary>
		void ITemplatable.SetTemplateChild(String name, ITemplatable child)
		{
			var existingChild = ((ITemplatable)this).GetTemplateChild(name);
			if(existingChild != null && child == null)
			{
				if(existingChild is GameObject)
				{
					((GameObject)existingChild).Destroy();
				}
				else if(existingChild is Component)
				{
					RemoveComponent((Component)existingChild);
				}
			}
			else if(child is GameObject)
			{
				var gameObject = (GameObject)child;
				if(gameObject.Parent == null)
				{
					gameObject.Parent = this;
					gameObject.FinishCreate();
				}
			}
		}

		ITemplatable ITemplatable.GetTemplateParent()
		{
			return Parent;
		}

		[TemplateIgnore, Browsable(false)]
		ITemplateConverter ITemplatable.TemplateConverter
		{
			get;
			set;
		}
		#endregion
		#endregion
		#endregion
		#region Fast Access
		/// <summary>
		/// Writes a member by token, as produced by GetFastToken. Any nonzero level is ignored.
		/// Tokens of read-only members are accepted and do nothing, and unknown tokens throw
		/// FastAccessException. Backing-field tokens bypass property logic: 12 writes parent
		/// directly, while 52 runs the full Parent setter.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if(level != 0) return;
			switch(token)
			{
				case 28: /*Ixtarex.Engine.INativeReference.Self*/ break;
				case 29: /*SceneNodeUserData_private*/ break;
				case 36: /*NodeNameId*/ break;
				case 38: /*Path*/ break;
				case 39: /*Components*/ break;
				case 40: /*ComponentsCount*/ break;
				case 41: /*AllComponents*/ break;
				case 42: /*AllActiveComponents*/ break;
				case 43: /*Children*/ break;
				case 44: /*ChildrenCount*/ break;
				case 45: /*AllChildren*/ break;
				case 47: /*Nodes*/ break;
				case 49: /*Ixtarex.Engine.IGameNode.ParentNode*/ break;
				case 51: /*Ixtarex.Util.ILockable.Locked*/ break;
				case 54: /*Parents*/ break;
				case 55: /*ParentsAndSelf*/ break;
				case 56: /*World*/ break;
				case 63: /*AppliedScale*/ break;
				case 66: /*Front*/ break;
				case 67: /*Up*/ break;
				case 68: /*Right*/ break;
				case 74: /*SceneNodeUserData*/ break;
				case 76: /*Ixtarex.Util.IRoutedEventNode.Parent*/ break;
				case 77: /*Active*/ break;
				case 78: /*Destroyed*/ break;
				case 80: /*DefaultTemplate*/ break;
				case 81: /*Template*/ break;
				case 1: self = (IntPtr)value; break;
				case 2: Disposing = (Action)value; break;
				case 3: autoDestroy = (Boolean)value; break;
				case 4: disposed = (Boolean)value; break;
				case 5: lockedChanged = (EventHandler)value; break;
				case 6: world = (World)value; break;
				case 7: statusFlags = (StatusFlags)value; break;
				case 8: flags = (FlagsType)value; break;
				case 9: name = (String)value; break;
				case 10: components = (ObservableComponentList)value; break;
				case 11: children = (ObservableGameObjectList)value; break;
				case 12: parent = (GameObject)value; break;
				case 13: sceneNodeUserData = (SceneNodeUserData)value; break;
				case 14: renderLayers = (String)value; break;
				case 15: referenceChanged = (ValueChangedEventHandler<object>)value; break;
				case 16: Changed = (EventHandler)value; break;
				case 17: handlers = (RoutedEventNodeHandlers)value; break;
				case 18: anyChildComponentAdded = (EventHandler<ComponentListItemArgs>)value; break;
				case 19: anyChildComponentRemoved = (EventHandler<ComponentListItemArgs>)value; break;
				case 20: anyChildGameObjectAdded = (EventHandler<GameObjectListItemArgs>)value; break;
				case 21: anyChildGameObjectRemoved = (EventHandler<GameObjectListItemArgs>)value; break;
				case 22: ComponentAdded = (EventHandler<ComponentListItemArgs>)value; break;
				case 23: ComponentRemoved = (EventHandler<ComponentListItemArgs>)value; break;
				case 24: cachedIndex = (Int32)value; break;
				case 25: template = (TObject)value; break;
				case 26: templateLayer = (String)value; break;
				case 27: overrides = (HashSet<TName>)value; break;
				case 30: LocalPosition_private = (Vector3)value; break;
				case 31: LocalRotation_private = (Quaternion)value; break;
				case 32: LocalScale_private = (Vector3)value; break;
				case 33: WorldPosition_private = (Vector3)value; break;
				case 34: WorldScale_private = (Vector3)value; break;
				case 35: WorldRotation_private = (Quaternion)value; break;
				case 37: NodeId_private = (String)value; break;
				case 46: Name = (String)value; break;
				case 48: Enabled = (Boolean)value; break;
				case 50: Locked = (Boolean)value; break;
				case 52: Parent = (GameObject)value; break;
				case 53: ChildIndex = (Int32)value; break;
				case 57: LocalPosition = (Vector3)value; break;
				case 58: LocalRotation = (Quaternion)value; break;
				case 59: NodeId = (String)value; break;
				case 60: LocalTransform = (Transform)value; break;
				case 61: WorldTransform = (Transform)value; break;
				case 62: LocalScale = (Vector3)value; break;
				case 64: WorldPosition = (Vector3)value; break;
				case 65: WorldRotation = (Quaternion)value; break;
				case 69: KeepOnLoad = (Boolean)value; break;
				case 70: EditorOnly = (Boolean)value; break;
				case 71: Pickable = (Boolean)value; break;
				case 72: CanSave = (Boolean)value; break;
				case 73: Flags = (FlagsType)value; break;
				case 75: RenderLayers = (String)value; break;
				case 79: IsSceneRoot = (Boolean)value; break;
				case 82: ((ITemplatable)this).Template = (TObject)value; break;
				case 83: ((ITemplatable)this).TemplateLayer = (String)value; break;
				case 84: ((ITemplatable)this).TemplateConverter = (ITemplateConverter)value; break;
				default: throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}

		/// <summary>
		/// Name-to-token table, built on first use by GetFastToken.
		/// </summary>
		static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized on a static method locks the type, so the lazy table is built only once. An
		/// unknown key leaves the token at 0. The level is stored from bit 24 up: "Name" at level 1
		/// gives 46 | (1 &lt;&lt; 24) = 16777262.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			const string typeKey = "[Ixtarex.Engine.dll]Ixtarex.Engine.GameObject";
			if(__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(84)
				{
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "self")] = 1,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Disposing")] = 2,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "autoDestroy")] = 3,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "disposed")] = 4,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "lockedChanged")] = 5,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "world")] = 6,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "statusFlags")] = 7,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "flags")] = 8,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "name")] = 9,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "components")] = 10,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "children")] = 11,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "parent")] = 12,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "sceneNodeUserData")] = 13,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "renderLayers")] = 14,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "referenceChanged")] = 15,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Changed")] = 16,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "handlers")] = 17,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "anyChildComponentAdded")] = 18,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "anyChildComponentRemoved")] = 19,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "anyChildGameObjectAdded")] = 20,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "anyChildGameObjectRemoved")] = 21,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ComponentAdded")] = 22,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ComponentRemoved")] = 23,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "cachedIndex")] = 24,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "template")] = 25,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "templateLayer")] = 26,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "overrides")] = 27,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Engine.INativeReference.Self")] = 28,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "SceneNodeUserData_private")] = 29,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalPosition_private")] = 30,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalRotation_private")] = 31,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalScale_private")] = 32,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldPosition_private")] = 33,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldScale_private")] = 34,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldRotation_private")] = 35,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "NodeNameId")] = 36,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "NodeId_private")] = 37,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Path")] = 38,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Components")] = 39,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ComponentsCount")] = 40,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "AllComponents")] = 41,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "AllActiveComponents")] = 42,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Children")] = 43,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ChildrenCount")] = 44,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "AllChildren")] = 45,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Name")] = 46,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Nodes")] = 47,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Enabled")] = 48,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Engine.IGameNode.ParentNode")] = 49,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Locked")] = 50,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Util.ILockable.Locked")] = 51,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Parent")] = 52,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ChildIndex")] = 53,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Parents")] = 54,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "ParentsAndSelf")] = 55,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "World")] = 56,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalPosition")] = 57,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalRotation")] = 58,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "NodeId")] = 59,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalTransform")] = 60,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldTransform")] = 61,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "LocalScale")] = 62,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "AppliedScale")] = 63,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldPosition")] = 64,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "WorldRotation")] = 65,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Front")] = 66,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Up")] = 67,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Right")] = 68,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "KeepOnLoad")] = 69,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "EditorOnly")] = 70,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Pickable")] = 71,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "CanSave")] = 72,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Flags")] = 73,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "SceneNodeUserData")] = 74,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "RenderLayers")] = 75,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Util.IRoutedEventNode.Parent")] = 76,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Active")] = 77,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Destroyed")] = 78,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "IsSceneRoot")] = 79,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "DefaultTemplate")] = 80,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Template")] = 81,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Templates.ITemplatable.Template")] = 82,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Templates.ITemplatable.TemplateLayer")] = 83,
					[new Ixtarex.Aspects.FastTokenKey(typeKey, "Ixtarex.Templates.ITemplatable.TemplateConverter")] = 84,
				};
			}
			int token;
			__FastAccessMap.TryGetValue(fastTokenKey, out token);
			token |= level << 24;
			return token;
		}
		#endregion

        /// <summary>
        /// Indexer view over the object's flags field. It writes the field directly, so neither
        /// Changed nor OnFlagsChanged is raised.
        /// </summary>
        public class GameObjectFlags
        {
            private GameObject gameObject;

            private GameObjectFlags(GameObject gameObject)
            {
                this.gameObject = gameObject;
            }

            /// <summary>
            /// Setting a bit to the value it already holds does nothing. Otherwise the bit is set
            /// or cleared with a mask.
            /// </summary>
            public bool this[FlagsType flag]
            {
                get { return (gameObject.flags & flag) != 0; }
                set
                {
                    if (this[flag] != value)
                    {
                        if (value)
                        {
                            gameObject.flags |= flag;
                        }
                        else
                        {
                            gameObject.flags &= ~flag;
                        }
                    }
                }
            }

            public FlagsType Value
            {
                get { return gameObject.flags; }
            }
        }
    }
}
