/*
 * Wraps one or more native COLLADA databases obtained from the ColladaManager system. The first
 * handle is primary and any others are auxiliary, so several files act as one source of root
 * nodes, materials and scene content. The wrapper passes a zero pointer with autoDestroy off to
 * InitSelf, so disposal frees nothing. Static helpers map annotated template nodes to native scene
 * nodes: the node marked with the root UID constructs the whole scene and stores a UID-to-node map
 * in the template context, and later nodes and components look themselves up in that map. Child
 * queries share one locked static buffer, and UID lookups use a per-thread buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading;
using Ixtarex.Logs;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
[NativeWrapper]
public class ColladaDatabase : IDisposable, INativeReference
{
	/// <summary>
	/// A template node whose ColladaUID annotation equals this value is the scene root; see
	/// IsColladaRoot and GetGameObjectSceneNode.
	/// </summary>
	public const string RootUID = "$default";

	/// <summary>
	/// A null array yields null rather than a wrapper. A non-null array needs at least one element,
	/// because the constructor reads handles[0].
	/// </summary>
	internal static ColladaDatabase FromHandles(IntPtr[] handles)
	{
		if (handles != null)
			return new ColladaDatabase(handles);
		else
			return null;
	}

	internal static ColladaDatabase FromFile(string fileName, ColladaFactory factory = null)
	{
		return new ColladaDatabase(fileName, factory);
	}

	/// <summary>
	/// Each file is resolved through ColladaManager with the same factory pointer, in order, so the
	/// first filename becomes the primary handle and the rest become auxiliary. A factory whose
	/// Self is zero throws ObjectDisposedException.
	/// </summary>
	internal static ColladaDatabase FromFiles(string[] filenames, ColladaFactory factory = null)
	{
		IntPtr factoryPtr = (factory == null ? IntPtr.Zero : (factory as INativeReference).Self);
		return ColladaDatabase.FromHandles((from fn in filenames select GameApplication.Instance.GetSystem<ColladaManager>().GetDatabase(fn, factoryPtr)).ToArray());
	}

	/// <summary>
	/// Only this constructor sets sourceName. Databases built from handles therefore report a null
	/// SourceName and hand null to the materials they wrap.
	/// </summary>
	private ColladaDatabase(string fileName, ColladaFactory factory = null)
	{
		this.handle = GameApplication.Instance.GetSystem<ColladaManager>().GetDatabase(fileName, (factory == null ? IntPtr.Zero : (factory as INativeReference).Self));

		sourceName = fileName;

		// self stays zero and finalization is suppressed, so CloseHandle never destroys the
		// database and INativeReference.Self throws for this wrapper.
		InitSelf(IntPtr.Zero, false);
	}

	/// <summary>
	/// Three handles give handle = handles[0] and auxHandles = {handles[1], handles[2]}. With one
	/// handle, auxHandles stays null, which the other members test for.
	/// </summary>
	private ColladaDatabase(IntPtr[] handles)
	{
		this.handle = handles[0];
		if (handles.Length > 1)
			this.auxHandles = handles.Skip(1).ToArray();

		InitSelf(IntPtr.Zero, false);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ColladaDatabase_Destruct(IntPtr self);

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ColladaDatabase_GetRootChildren_private(IntPtr db, IntPtr children, int max);

	protected static int GetRootChildren_private(IntPtr db, IntPtr children, int max)
	{
		return ColladaDatabase_GetRootChildren_private(db, children, max);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ColladaDatabase_GetRootChildrenExt_private(IntPtr db, int amount, IntPtr children, int max);

	protected static int GetRootChildrenExt_private(IntPtr db, int amount, IntPtr children, int max)
	{
		return ColladaDatabase_GetRootChildrenExt_private(db, amount, children, max);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ColladaDatabase_GetNodeChildren_private(IntPtr node, IntPtr children, int max);

	protected static int GetNodeChildren_private(IntPtr node, IntPtr children, int max)
	{
		return ColladaDatabase_GetNodeChildren_private(node, children, max);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ColladaDatabase_GetSceneNodeUIDs_private(IntPtr sceneNode, IntPtr nodeUIDs, int max);

	protected static int GetSceneNodeUIDs_private(IntPtr sceneNode, IntPtr nodeUIDs, int max)
	{
		return ColladaDatabase_GetSceneNodeUIDs_private(sceneNode, nodeUIDs, max);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_GetComponentSceneNode_private(IntPtr parent);

	protected static IntPtr GetComponentSceneNode_private(IntPtr parent)
	{
		return ColladaDatabase_GetComponentSceneNode_private(parent);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_ConstructScene_private(IntPtr database, IntPtr world);

	protected static IntPtr ConstructScene_private(IntPtr database, IntPtr world)
	{
		return ColladaDatabase_ConstructScene_private(database, world);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ColladaDatabase_ReleaseScene_private(IntPtr scene);

	protected static void ReleaseScene_private(IntPtr scene)
	{
		ColladaDatabase_ReleaseScene_private(scene);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_ConstructAnimator_private(IntPtr database);

	protected static IntPtr ConstructAnimator_private(IntPtr database)
	{
		return ColladaDatabase_ConstructAnimator_private(database);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_ConstructAnimationPackage_private(IntPtr database);

	protected static IntPtr ConstructAnimationPackage_private(IntPtr database)
	{
		return ColladaDatabase_ConstructAnimationPackage_private(database);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_GetMaterial_private(IntPtr database, [MarshalAs(UnmanagedType.LPStr)] string uid);

	protected static IntPtr GetMaterial_private(IntPtr database, [MarshalAs(UnmanagedType.LPStr)] string uid)
	{
		return ColladaDatabase_GetMaterial_private(database, uid);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_CreateMaterial_private(IntPtr db, IntPtr material);

	protected static IntPtr CreateMaterial_private(IntPtr db, IntPtr material)
	{
		return ColladaDatabase_CreateMaterial_private(db, material);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ColladaDatabase_PreloadShaders_private(IntPtr db);

	protected static void PreloadShaders_private(IntPtr db)
	{
		ColladaDatabase_PreloadShaders_private(db);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern int ColladaDatabase_GetAnimationClipCount_private(IntPtr db);

	protected static int GetAnimationClipCount_private(IntPtr db)
	{
		return ColladaDatabase_GetAnimationClipCount_private(db);
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern IntPtr ColladaDatabase_GetAnimationClip_private(IntPtr db, int index);

	/// <summary>
	/// Marshal.PtrToStringAnsi copies the native text into a new string, and it returns null when
	/// the native call returns a zero pointer.
	/// </summary>
	protected static string GetAnimationClip_private(IntPtr db, int index)
	{
		return Marshal.PtrToStringAnsi(ColladaDatabase_GetAnimationClip_private(db, index));
	}

	[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
	private static extern void ColladaDatabase_ReparentChildNodes_private(IntPtr oldParent, IntPtr newParent);

	protected static void ReparentChildNodes_private(IntPtr oldParent, IntPtr newParent)
	{
		ColladaDatabase_ReparentChildNodes_private(oldParent, newParent);
	}

	public IntPtr Handle { get { return handle; } }

	public string SourceName { get { return sourceName;  } }

	#region IDisposable implementation

	[TemplateIgnore(true)]
	private IntPtr self;

	private bool autoDestroy = true;

	[TemplateIgnore(true)]
	IntPtr INativeReference.Self
	{
		get
		{
			if (self == IntPtr.Zero)
			{
				throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
			}
			return self;
		}
	}

	private bool disposed = false;
	protected event Action Disposing;

	/// <summary>
	/// Call this from children's constructors. The pointer is saved into 'self'. If autoDestroy is false, finalization is suppressed (for objects that are not owned by managed code).
	/// </summary>
	protected void InitSelf(IntPtr _self, bool autoDestroy = true)
	{

		self = _self;
		this.autoDestroy = autoDestroy;
		if (!autoDestroy)
		{
			GC.SuppressFinalize(this);
		}
	}

	private void CloseHandle()
	{
		if (self != IntPtr.Zero && autoDestroy)
		{
			ColladaDatabase_Destruct(self);
			self = IntPtr.Zero;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	public void Dispose()
	{
		((IDisposable)this).Dispose();
	}

	protected virtual void Dispose2(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (Disposing != null)
					Disposing();
			}

			CloseHandle();

			disposed = true;
		}
	}

	~ColladaDatabase()
	{
		Console.WriteLine("WARNING: Object of type ColladaDatabase was not disposed");

	}

	#endregion

	#region ColladaDatabase's members

	/// <summary>
	/// Created lazily per thread in GetSceneNodesByColladaUIDs, so scene builds on different
	/// threads need no lock.
	/// </summary>
	static ThreadLocal<SceneNodeUID[]> nodeHandles = new ThreadLocal<SceneNodeUID[]>();

	/// <summary>
	/// Shared by GetNodeChildren and Children, and used as its own lock. Results are copied out
	/// before the lock is released, so a later call cannot overwrite a list already returned.
	/// </summary>
	private static readonly ColladaDatabaseNode[] workBuffer = new ColladaDatabaseNode[workBufferSize];

	/// <summary>
	/// Pins the first element so native code can write up to workBufferSize nodes straight into the
	/// array. The returned count decides how many nodes are copied.
	/// </summary>
	public static IEnumerable<ColladaDatabaseNode> GetNodeChildren(IntPtr node)
	{
		lock (workBuffer)
		{
			int read = 0;
			unsafe
			{
				fixed (ColladaDatabaseNode* buffer = &workBuffer[0])
				{
					read = GetNodeChildren_private(node, (IntPtr)buffer, workBufferSize);
				}
			}
			return new List<ColladaDatabaseNode>(workBuffer.Take(read));
		}
	}

	private IntPtr handle;
	private IntPtr[] auxHandles;

	private string sourceName;

	private const int workBufferSize = 4096;

	/// <summary>
	/// Queries root children across all databases in one call. A temporary array holding the
	/// primary handle first and then the auxiliary ones is pinned and passed with its length; with
	/// one auxiliary handle, the native call gets {handle, aux0} and amount 2.
	/// </summary>
	public IEnumerable<ColladaDatabaseNode> Children
	{
		get
		{
			lock (workBuffer)
			{
				int read = 0;
				unsafe
				{
					fixed (ColladaDatabaseNode* buffer = &workBuffer[0])
					{
						List<IntPtr> dbHandles = auxHandles != null ? new List<IntPtr>(auxHandles) : new List<IntPtr>();
						dbHandles.Insert(0, handle);

						fixed(IntPtr* p = dbHandles.ToArray())
							read = GetRootChildrenExt_private((IntPtr)p, dbHandles.Count, (IntPtr)buffer, workBufferSize);
					}
				}

				return new List<ColladaDatabaseNode>(workBuffer.Take(read));
			}
		}
	}

	/// <summary>
	/// Fills this thread's 8192-entry buffer with UID/node pairs for the scene under sceneNode.
	/// Assignment through the indexer means a duplicate UID keeps the later pair: entries ("a", p1)
	/// and ("a", p2) leave a -&gt; p2.
	/// </summary>
	private static Dictionary<string, IntPtr> GetSceneNodesByColladaUIDs(IntPtr sceneNode)
	{
		if (!nodeHandles.IsValueCreated)
		{
			nodeHandles.Value = new SceneNodeUID[8192];
		}

		int read = 0;

		unsafe
		{
			fixed (SceneNodeUID* buffer = nodeHandles.Value)
			{
				read = GetSceneNodeUIDs_private(sceneNode, (IntPtr)buffer, 8192);
			}
		}

		var result = new Dictionary<string, IntPtr>(read);
		for (int i = 0; i < read; ++i)
		{
			var sn = nodeHandles.Value[i];
			result[sn.ColladaUID] = sn.SceneNode;
		}
		return result;
	}

	/// <summary>
	/// Builds the primary scene first. For each auxiliary database it then builds a scene, moves
	/// that scene's children under the primary root and releases the auxiliary root, so the caller
	/// gets one root holding the nodes of every database. The UID map is built after merging, so it
	/// covers nodes from all files.
	/// </summary>
	public IntPtr ConstructScene(out Dictionary<string, IntPtr> sceneNodeUIDs, World world)
	{
		IntPtr result = ConstructScene_private(handle, (world as INativeReference).Self);

		if (auxHandles != null)
		{
			var sceneRoots = (from handle in auxHandles select ConstructScene_private(handle, (world as INativeReference).Self)).ToArray();
			for (int i=0; i<sceneRoots.Length; ++i)
			{
				IntPtr sr = sceneRoots[i];
				ReparentChildNodes_private(sr, result);
				ReleaseScene(sr);
			}
		}

		sceneNodeUIDs = GetSceneNodesByColladaUIDs(result);
		return result;
	}

	/// <summary>
	/// Uses only the primary handle of a fresh FromFile wrapper and returns no UID map.
	/// </summary>
	public static IntPtr ConstructScene(string filename, World world, ColladaFactory colladaFactory = null)
	{
		return ConstructScene_private(FromFile(filename, colladaFactory).handle, (world as INativeReference).Self);
	}

	public static void ReleaseScene(IntPtr scene)
	{
		ReleaseScene_private(scene);
	}

	public static IntPtr ConstructAnimator(string filename)
	{
		return ConstructAnimator_private(ColladaDatabase.FromFile(filename).handle);
	}

	public static IntPtr ConstructAnimatorPackacge(string filename)
	{
		return ConstructAnimationPackage_private(ColladaDatabase.FromFile(filename).handle);
	}

	public int GetAnimationClipCount()
	{
		return GetAnimationClipCount_private(handle);
	}

	public string GetAnimationClip(int index)
	{
		return GetAnimationClip_private(handle, index);
	}

	/// <summary>
	/// Searches the primary database, then each auxiliary one in order, and the first non-zero
	/// result wins. Returns null when no database has the uid.
	/// </summary>
	public ColladaMaterial GetMaterial(string uid)
	{
		IntPtr matPtr = GetMaterial_private(handle, uid);

		if (matPtr == IntPtr.Zero && auxHandles != null)
		{
			foreach (var dbHandle in auxHandles)
			{
				matPtr = GetMaterial_private(dbHandle, uid);
				if (matPtr != IntPtr.Zero)
					break;
			}
		}

		if (matPtr == IntPtr.Zero)
			return null;

		// Create managed wrapper
		return new ColladaMaterial(sourceName, matPtr);
	}

	/// <summary>
	/// The database is chosen from the source name of the template's last base, not from
	/// colladaMaterial.SourceName. The new material is marked as coming from an owned object.
	/// </summary>
	public static Material CreateMaterial(ColladaMaterial colladaMaterial, TNode sourceTemplate)
	{
		var db = ColladaDatabase.FromFile(sourceTemplate.LastBase().SourceName);

		return Material.FromHandle(ColladaDatabase.CreateMaterial_private(db.handle, colladaMaterial.Handle), fromOwnedObject:true);
	}

	public static void PreloadShaders(string source)
	{
		var db = FromFile(source);
		if (db != null)
		{
			PreloadShaders_private(db.handle);
		}
	}

	public static bool IsColladaRoot(TNode sourceNode)
	{
		return GetColladaUID(sourceNode) == RootUID;
	}

	public static string GetColladaUID(TNode sourceNode)
	{
		return (string)sourceNode.GetExtendedAnnotation("ColladaUID");
	}

	/// <summary>
	/// A missing ColladaUID annotation returns zero. The root UID constructs the scene from the
	/// ColladaDatabase annotation on the last base's root, stores its UID map under "ColladaUIDs"
	/// in the context and sets sceneRoot. Any other UID is looked up in that map, so the root node
	/// must be handled first in the same context or the lookup returns zero.
	/// </summary>
	public static IntPtr GetGameObjectSceneNode(Type targetType, TNode sourceNode, TemplateContext context, out bool sceneRoot)
	{
		sceneRoot = false;
		string colladaUID = GetColladaUID(sourceNode);

		if (colladaUID == null)
			return IntPtr.Zero;

		IntPtr sceneNodePtr = IntPtr.Zero;

		if (colladaUID == ColladaDatabase.RootUID)
		{
			World world = (World)context["World"];

			ColladaDatabase database = sourceNode.LastBase().Root.GetAnnotation("ColladaDatabase") as ColladaDatabase;

			if (database == null || database.handle == IntPtr.Zero)
				return IntPtr.Zero;

			Dictionary<string, IntPtr> sceneNodeUIDs;
			sceneNodePtr = database.ConstructScene(out sceneNodeUIDs, world);
			context["ColladaUIDs"] = sceneNodeUIDs;

			sceneRoot = true;
		}
		else
		{
			Dictionary<string, IntPtr> sceneNodeUIDs = context["ColladaUIDs"] as Dictionary<string, IntPtr>;

			if (sceneNodeUIDs == null)
				return IntPtr.Zero;

			if (sceneNodeUIDs.TryGetValue(colladaUID, out sceneNodePtr) == false)
				return IntPtr.Zero;
		}

		return sceneNodePtr;
	}

	/// <summary>
	/// Finds the component's node in the context's UID map as GetGameObjectSceneNode does, and
	/// returns zero when the UID, the map or the entry is missing.
	/// </summary>
	public static IntPtr GetComponentSceneNode(Type targetType, TNode sourceNode, TemplateContext context)
	{
		string colladaUID = (string)sourceNode.GetExtendedAnnotation("ColladaUID");

		if (colladaUID == null)
			return IntPtr.Zero;

		IntPtr sceneNodePtr = IntPtr.Zero;

		Dictionary<string, IntPtr> sceneNodeUIDs = context["ColladaUIDs"] as Dictionary<string, IntPtr>;

		if (sceneNodeUIDs == null)
			return IntPtr.Zero;

		if (sceneNodeUIDs.TryGetValue(colladaUID, out sceneNodePtr) == false)
			return IntPtr.Zero;

		// Material, embedded animator and billboard components, including subclasses, bind to the
		// looked-up node itself. Every other component type is redirected to the node that native
		// GetComponentSceneNode returns for it.
		if (!typeof(MaterialComponent).IsAssignableFrom(targetType) &&
		    !typeof(EmbeddedAnimatorComponent).IsAssignableFrom(targetType) &&
		    !typeof(BillboardComponent).IsAssignableFrom(targetType))
		{
			sceneNodePtr = GetComponentSceneNode_private(sceneNodePtr);
		}

		return sceneNodePtr;
	}
	#endregion
}

}
