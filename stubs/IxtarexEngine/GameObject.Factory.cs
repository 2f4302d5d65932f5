// Stand-in for the engine's object factory of Ixtarex.Engine.GameObject (a part of the partial class that the engine holds):
// objects made from template files or streams, read as in Ixtarex.Templates.TObject (a top object made from a file logs its
// components, as the game definition's are seen in a run of the start); and the object's transform relative
// to an ancestor, as a matrix.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public partial class GameObject
	{
		/// <summary>The transform from this object's space to root's (to the world's for null), as a row-vector matrix.</summary>
		public unsafe Matrix4 GetRelativeTransformation(GameObject root)
		{
			Matrix4 m;
			GetRelativeTransformation_private(new System.IntPtr(&m), root == null ? System.IntPtr.Zero : ((INativeReference)root).Self);
			return m;
		}

		/// <summary>An object made from a template file; a top object (no parent, such as the game definition) logs its components.</summary>
		public static GameObject CreateFromFile(World world, string path, GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None)
		{
			var created = Create(world, TObject.Load(path), parent: parent, name: name, position: position, rotation: rotation, options: options);
			if (parent == null && created != null)
				System.Console.WriteLine("[engine] " + path + " created: " + string.Join(", ", System.Linq.Enumerable.Select(created.Components, c => c.GetType().Name)));
			return created;
		}

		public static GameObject CreateFromStream(World world, Stream stream, string sourceName, GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None)
			=> Create(world, TObject.Read(new StreamReader(stream).ReadToEnd(), sourceName), parent: parent, name: name, position: position, rotation: rotation, options: options);

		public static Task<GameObject> CreateFromFileAsync(World world, string path, GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default(CancellationToken))
			=> CreateAsync(world, TObject.Load(path), parent: parent, name: name, position: position, rotation: rotation, options: options, cancellationToken: cancellationToken);

		public static Task<GameObject> CreateFromStreamAsync(World world, Stream stream, string sourceName, GameObject parent = null, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default(CancellationToken))
			=> CreateAsync(world, TObject.Read(new StreamReader(stream).ReadToEnd(), sourceName), parent: parent, name: name, position: position, rotation: rotation, options: options, cancellationToken: cancellationToken);

		/// <summary>A child made from the template (an empty object when it is null).</summary>
		public GameObject AddGameObject(TObject tObject, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None)
			=> Create(World, tObject, parent: this, name: name, position: position, rotation: rotation, options: options);

		public Task<GameObject> AddGameObjectAsync(TObject tObject, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.None, CancellationToken cancellationToken = default(CancellationToken))
			=> CreateAsync(World, tObject, parent: this, name: name, position: position, rotation: rotation, options: options, cancellationToken: cancellationToken);
	}
}
