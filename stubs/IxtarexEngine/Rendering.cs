// Stand-in for the engine's rendering types of Ixtarex.Engine: materials with named parameters and techniques, textures,
// mesh parts, and their modes. Nothing is drawn: each object keeps the values it is given and gives them back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public enum DefaultMaterialType { Color, ColorBlend, Texture, TextureBlend }
	public enum PixelFormat { R8G8B8A8UNorm, R8G8B8A8UNormSRGB, R32G32B32A32_FLOAT, RGBA8888 = R8G8B8A8UNorm }
	public enum TextureWrap { Repeat, Clamp, Mirror }

	/// <summary>A 2D texture (of one colour when made in code).</summary>
	public class Texture2D : Texture
	{
		public static Texture2D FromSolidColor(Color color, PixelFormat format) => new Texture2D { Width = 1, Height = 1, Color = color, Format = format };
		public Color Color { get; private set; }
		public PixelFormat Format { get; private set; }
	}

	public enum BlendMode { Opaque, Normal, Additive, Multiply }
	public enum CullMode { CullNothing, CullBack, CullFront }
	public enum StencilMode { Default, Write, Test }
	public enum PrimitiveType { TriangleList, LineList }
	public enum SpriteTechnique { Opaque, AlphaBlend, Additive, Premultiplied }
	public enum SpriteBordersFormat { UV, Pixel }
	public enum SpriteBordersNormalization { None, Min, Max, Average }
	public enum SpriteBordersType { Padding, Absolute }
	public enum SnapPointType { Both, In, Out }

	public struct Borders : IEquatable<Borders>
	{
		public static Borders operator *(Borders a, Borders b) => new Borders(a.Left * b.Left, a.Top * b.Top, a.Right * b.Right, a.Bottom * b.Bottom);
		public static bool operator ==(Borders a, Borders b) => a.Equals(b);
		public static bool operator !=(Borders a, Borders b) => !a.Equals(b);
		public bool Equals(Borders o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
		public override bool Equals(object obj) => obj is Borders b && Equals(b);
		public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
		public float Left, Top, Right, Bottom;
		public Borders(float horizontal, float vertical) { Left = Right = horizontal; Top = Bottom = vertical; }
		public Borders(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
	}

	public class Texture : IDisposable
	{
		[Flags]
		public enum CreateOptions { None = 0, SRGB = 1, DiscardFromSystemMemory = 2, GenerateMipmaps = 4, DoNotOptimize = 8, CacheOrRestore = 16, ResolveMipMaps = 32 }

		public string SourceFileName { get; private set; }
		/// <summary>The texture's name: the file it was made from.</summary>
		public string Name => SourceFileName;
		public int Width { get; set; }
		public int Height { get; set; }
		public TextureWrap WrapMode { get; set; }
		public PixelFormat Format { get; set; }
		public TextureFilter Filter { get; set; }
		/// <summary>How many mip levels it has; GenerateMipMaps makes the full chain down to 1x1.</summary>
		public int MipLevels { get; private set; } = 1;
		public void GenerateMipMaps() => MipLevels = (int)System.Math.Log2(System.Math.Max(1, System.Math.Max(Width, Height))) + 1;

		public static Texture FromFile(string fileName, CreateOptions options = CreateOptions.None)
			=> GlfStream.Exists(fileName) ? new Texture { SourceFileName = fileName } : null;

		static readonly System.Collections.Generic.Dictionary<string, Texture> named = new System.Collections.Generic.Dictionary<string, Texture>();

		/// <summary>The texture registered under name (a render target's output), or null.</summary>
		public static Texture FromName(string name)
		{
			lock (named)
				return name != null && named.TryGetValue(name, out Texture texture) ? texture : null;
		}

		/// <summary>Registers texture under name, so FromName finds it.</summary>
		public static void Register(string name, Texture texture)
		{
			lock (named)
				named[name] = texture;
		}

		/// <summary>The name of a one-colour texture of the type.</summary>
		public static string MakeName(Type type, Color color, bool srgb)
			=> $"#color:{type.Name}:{color.ToColor32()}{(srgb ? ":srgb" : "")}";

		public void Dispose() { }
	}

	public interface IMaterialParameter
	{
		bool IsValid { get; }
		Type GetValueType();
		int GetArraySize();
		object GetValueObject();
		void SetValueObject(object value);
		void SetValue<T>(T value);
		/// <summary>A texture value, or none (null).</summary>
		void SetValue(Texture value);
		void SetTexture(string fileName);
		Texture GetTexture();
	}

	public class MaterialParameter : IMaterialParameter
	{
		readonly Type type;
		object value;

		public MaterialParameter(Type type, object value = null, int arraySize = 1) { this.type = type; this.value = value; ArraySize = arraySize; }

		public int ArraySize { get; }
		public bool IsValid => type != null;
		public Type GetValueType() => type;
		public int GetArraySize() => ArraySize;
		public object GetValueObject() => value;
		public void SetValueObject(object v) => value = v;
		public void SetValue<T>(T v) => value = v;
		public void SetValue(Texture v) => value = v;
		public void SetTexture(string fileName) => value = new Texture().WithName(fileName);
		public Texture GetTexture() => value as Texture;
	}

	static class TextureNaming
	{
		internal static Texture WithName(this Texture t, string name)
		{
			typeof(Texture).GetProperty(nameof(Texture.SourceFileName)).SetValue(t, name);
			return t;
		}
	}

	public class MaterialUserData
	{
		public bool SortByMaterial { get; set; }
	}

	/// <summary>A material: a name, techniques each with their parameters, and render states.</summary>
	public class Material : IDisposable
	{
		static readonly Dictionary<IntPtr, Material> byHandle = new Dictionary<IntPtr, Material>();
		readonly Dictionary<string, Dictionary<string, IMaterialParameter>> techniques = new Dictionary<string, Dictionary<string, IMaterialParameter>>();

		public Material(string name = "")
		{
			Name = name;
			techniques[""] = new Dictionary<string, IMaterialParameter>();
			CurrentTechnique = "";
		}

		public IntPtr Handle { get; private set; }
		public string Name { get; set; }
		public string CurrentTechnique { get; set; }
		public IEnumerable<string> Techniques => techniques.Keys;
		public BlendMode BlendMode { get; set; }
		public CullMode CullMode { get; set; }
		public StencilMode Stencil { get; set; }
		public bool DepthTestEnabled { get; set; } = true;
		public bool DepthWriteEnabled { get; set; } = true;
		public MaterialUserData UserData { get; } = new MaterialUserData();

		public event Action DataChanged;
		public void OnDataChanged() => DataChanged?.Invoke();

		/// <summary>The file the material was read from (null for one made in code).</summary>
		public string FileName { get; private set; }

		public static Material CreateDefault(DefaultMaterialType type) => new Material(type.ToString());

		/// <summary>A plain material of one colour, to show that something is missing.</summary>
		public static Material CreateDiagnostic(Color32 color, bool transparent)
		{
			var m = new Material("Diagnostic") { BlendMode = transparent ? BlendMode.Normal : BlendMode.Opaque };
			m.AddParameter("Color", new MaterialParameter(typeof(Color), color.ToColor()));
			return m;
		}

		/// <summary>A copy; deep copies its parameters too (shallow shares them).</summary>
		public Material Clone(bool deep = false)
		{
			var m = new Material(Name) { FileName = FileName, CurrentTechnique = CurrentTechnique };
			m.CopyFrom(this);
			return m;
		}

		/// <summary>The managed material of a native handle (one per handle).</summary>
		public static Material FromHandle(IntPtr handle, bool fromOwnedObject = true)
		{
			if (handle == IntPtr.Zero) return null;
			if (!byHandle.TryGetValue(handle, out var m))
				byHandle[handle] = m = new Material { Handle = handle };
			return m;
		}

		/// <summary>The material of a file; the engine's own (Shaders/Engine/), which ship with the engine, not the game's data, come back blank.</summary>
		public static Material FromFile(string fileName, string technique)
			=> GlfStream.Exists(fileName) || (fileName ?? "").StartsWith("Shaders/Engine/") ? new Material(System.IO.Path.GetFileNameWithoutExtension(fileName)) { CurrentTechnique = technique ?? "", FileName = fileName } : null;

		Dictionary<string, IMaterialParameter> Current
		{
			get
			{
				if (!techniques.TryGetValue(CurrentTechnique ?? "", out var p))
					techniques[CurrentTechnique ?? ""] = p = new Dictionary<string, IMaterialParameter>();
				return p;
			}
		}

		public void AddParameter(string name, IMaterialParameter parameter) => Current[name] = parameter;
		public bool HasParameter(string name) => Current.ContainsKey(name);
		public IMaterialParameter GetParameter(string name) => Current.TryGetValue(name, out var p) ? p : new MaterialParameter(null);

		static readonly Dictionary<string, IMaterialParameter> globalParameters = new Dictionary<string, IMaterialParameter>();

		/// <summary>A parameter shared by every material; adding a name again gives the one already there.</summary>
		public static IMaterialParameter AddGlobalParameter(string name, Type type, int arraySize = 1)
		{
			if (!globalParameters.TryGetValue(name, out var p))
				globalParameters[name] = p = new MaterialParameter(type, null, arraySize);
			return p;
		}

		public static IMaterialParameter GetGlobalParameter(string name) => globalParameters.TryGetValue(name, out var p) ? p : null;

		readonly HashSet<string> enabledTechniqueModifiers = new HashSet<string>();

		public void SetTechniqueModifierEnabled(string modifier, bool enabled)
		{
			if (enabled) enabledTechniqueModifiers.Add(modifier);
			else enabledTechniqueModifiers.Remove(modifier);
		}

		public bool IsTechniqueModifierEnabled(string modifier) => enabledTechniqueModifiers.Contains(modifier);
		/// <summary>The technique modifiers set on the material, each with whether it is enabled.</summary>
		public IReadOnlyDictionary<string, bool> TechniqueModifiers => enabledTechniqueModifiers.ToDictionary(m => m, m => true);
		public IEnumerable<string> GetCurrentTechniqueParameters() => Current.Keys.ToList();

		public void CopyFrom(Material other)
		{
			foreach (var t in other.techniques)
				techniques[t.Key] = new Dictionary<string, IMaterialParameter>(t.Value);
			BlendMode = other.BlendMode; CullMode = other.CullMode; Stencil = other.Stencil;
			DepthTestEnabled = other.DepthTestEnabled; DepthWriteEnabled = other.DepthWriteEnabled;
		}

		public void Dispose()
		{
			if (Handle != IntPtr.Zero) byHandle.Remove(Handle);
		}
	}

	/// <summary>A part of a mesh: its primitives, vertices and material.</summary>
	public class MeshPart<T> where T : struct
	{
		public MeshPart(PrimitiveType primitiveType, int vertexCount, int indexCount, Material material)
		{
			PrimitiveType = primitiveType; Vertices = new T[vertexCount]; Material = material;
		}
		public PrimitiveType PrimitiveType { get; }
		public T[] Vertices { get; private set; }
		public Material Material { get; set; }
		public int PrimitiveCount { get; set; }
		public void SetVertices(T[] vertices) => Vertices = (T[])vertices.Clone();
	}

	/// <summary>The render layers of a scene node.</summary>
	public class SceneNodeUserData
	{
		static readonly Dictionary<IntPtr, SceneNodeUserData> byHandle = new Dictionary<IntPtr, SceneNodeUserData>();
		string renderLayers;
		int[] layers = new int[0];

		public static SceneNodeUserData FromHandle(IntPtr handle)
		{
			if (handle == IntPtr.Zero) return new SceneNodeUserData();
			if (!byHandle.TryGetValue(handle, out var d)) byHandle[handle] = d = new SceneNodeUserData();
			return d;
		}

		/// <summary>Layer numbers, comma separated; a name that is not a number is layer 1.</summary>
		public string RenderLayers
		{
			get => renderLayers;
			set
			{
				renderLayers = value;
				layers = string.IsNullOrEmpty(value) ? new int[0]
					: value.Split(',').Select(s => int.TryParse(s.Trim(), out var n) ? n : 1).Distinct().ToArray();
			}
		}

		public int GetLayerCount() => layers.Length;
		public bool HasLayer(int layer) => layers.Contains(layer);
		public int GetLayer(int index) => layers[index];
	}
}
