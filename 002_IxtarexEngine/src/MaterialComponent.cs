/*
 * Wraps an engine material as a game-object component: it loads the material from a file or a
 * native handle, exposes the current technique's parameters as dynamic editor properties, and
 * pushes parameter, technique and render-state values onto the material and onto the same-named
 * materials of meshes. Values set through properties are cached in the parameters dictionary so
 * ApplyParameters can replay them whenever LoadMaterial swaps in a new material. Before the
 * component is created, the Apply steps are deferred through the applyXOnCreate flags, which
 * OnCreate consumes in order: material, then technique, then parameters. ApplyMaterial sends the
 * material to mesh providers, either those tracked in providers or those found under the Collada
 * root by material name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[Component("Graphics/Material", false)]
	[KeepInHeadlessMode(false)]
	public class MaterialComponent : Component, IPropertyProvider, IColladaNodeComponent, IDisposable
	{
		/// <summary>
		/// These three flags record Apply work requested before Created was true; OnCreate runs the
		/// matching step and clears each flag.
		/// </summary>
		private bool applyMaterialOnCreate;
		private bool applyTechniqueOnCreate;
		private bool applyParametersOnCreate;
		/// <summary>
		/// Maps a material name to the mesh providers under the Collada root whose materials carry
		/// that name; GetColladaMeshes builds it lazily and BindToNode clears it to force a
		/// rebuild.
		/// </summary>
		private Dictionary<string, List<IMaterialProvider>> meshByMaterials;
		private string fileName;
		private string technique;
		private Material material;
		/// <summary>
		/// Values set through the property provider or the render-state bindings, keyed by
		/// parameter name; render states use names starting with "!". These entries are replayed
		/// onto every newly loaded material.
		/// </summary>
		private Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>
		/// While true, ApplyMaterial overrides meshes using the material's name; adding a provider
		/// component sets it to false, so overrides are then made with a null name.
		/// </summary>
		private bool namedOverride = true;
		/// <summary>
		/// True only while ApplyMaterial runs, so OnMaterialsChanged events raised by its own
		/// overrides do not start another ApplyMaterial.
		/// </summary>
		private bool updatingMaterials;
		/// <summary>
		/// When non-null, GetMeshes returns this list even if it is empty, instead of looking up
		/// Collada meshes by name.
		/// </summary>
		private List<IMaterialProvider> providers;

		[Preserve]
		public MaterialComponent()
		{
		}

		[Preserve]
		public MaterialComponent(IntPtr handle)
		{
			// Wraps the native material and takes its file name, so a later FileName set to the
			// same value does not reload.
			InitFromHandle(handle);
		}

		/// <summary>
		/// Unhooks DataChanged before disposing, so the released material can no longer call
		/// LoadMaterial on this component.
		/// </summary>
		public void Dispose()
		{
			if (material != null)
			{
				material.DataChanged -= Material_DataChanged;
				material.Dispose();
				material = null;
			}
		}

		/// <summary>
		/// Releases any previous material first; otherwise its DataChanged subscription would keep
		/// triggering reloads of this component.
		/// </summary>
		private void InitFromHandle(IntPtr handle)
		{
			if (material != null)
			{
				material.DataChanged -= Material_DataChanged;
				material.Dispose();
				material = null;
			}
			material = Material.FromHandle(handle);
			material.DataChanged += Material_DataChanged;
			// FileName's setter compares against this value, so the handle's own file is not
			// reloaded by assigning the same name.
			fileName = material.FileName;
		}

		void IColladaNodeComponent.BindToNode(IntPtr node)
		{
			InitFromHandle(node);
			// Before creation, nothing is posted; OnCreate runs whatever deferred Apply steps were
			// requested.
			if (Created)
			{
				// post to ensure transform components update after this component
				World.Context.Post(x =>
				{
					// Dropping the cache makes the next GetColladaMeshes call rebuild it from the
					// newly bound node's meshes.
					meshByMaterials = null;
					// Collada hack to support multiple materials components
					// only the first material component will be bound to the collada node
					// we then need to manually update all other materials components that we find
					if (this == GameObject.GetComponent<MaterialComponent>())
					{
						// Only the first MaterialComponent passes this check, so each reload cycle
						// runs once per object rather than once per component.
						foreach (MaterialComponent m in GameObject.GetComponents<MaterialComponent>())
						{
							m.LoadMaterial();
						}
					}
				}, null);
			}
		}

		#region IPropertyProvider implementation

		public IEnumerable<string> GetPropertyNames()
		{
			// Exposes only parameter names whose first character is uppercase; the result is empty
			// when there is no material or no parameter list.
			return material?.GetCurrentTechniqueParameters()?.Where(p => char.IsUpper(p[0])) ?? Enumerable.Empty<string>();
		}

		/// <summary>
		/// Classifies a parameter into its editor type: a texture becomes string (its file name), a
		/// Vector3 or Vector4 whose name contains "color" in any case becomes Color, and an array
		/// of size greater than 1 of float, int or vectors becomes a List. For example, Vector4
		/// "DiffuseColor" gives Color and float[4] "Weights" gives List&lt;float&gt;; otherwise the
		/// raw type, or null when there is no material.
		/// </summary>
		public Type GetPropertyType(string name)
		{
			Type type = material?.GetParameter(name)?.GetValueType();
			if (typeof(Texture).IsAssignableFrom(type))
			{
				return typeof(string);
			}
			if (typeof(Vector3).IsAssignableFrom(type) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				return typeof(Color);
			}
			if (typeof(Vector4).IsAssignableFrom(type) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				return typeof(Color);
			}
			// A missing material or parameter makes this lifted comparison false, so the array
			// branch is skipped.
			if (material?.GetParameter(name)?.GetArraySize() > 1)
			{
				if (type == typeof(float))
				{
					return typeof(List<float>);
				}
				if (type == typeof(int))
				{
					return typeof (List<int>);
				}
				if (type == typeof (Vector2))
				{
					return typeof (List<Vector2>);
				}
				if (type == typeof (Vector3))
				{
					return typeof (List<Vector3>);
				}
				if (type == typeof (Vector4))
				{
					return typeof (List<Vector4>);
				}
			}
			return type;
		}

		public IEnumerable<Attribute> GetPropertyAttributes(string name)
		{
			// Every property is placed in the Parameters category; the editor attribute that
			// follows uses the same classification as GetPropertyType.
			yield return new CategoryAttribute("Parameters");
			Type type = material?.GetParameter(name).GetValueType();
			if (typeof(Texture).IsAssignableFrom(type))
			{
				yield return new TextureAttribute();
			}
			else if (typeof(Vector3).IsAssignableFrom(type) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				yield return new ColorAttribute(false);
			}
			else if (typeof(Vector4).IsAssignableFrom(type) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				yield return new ColorAttribute(true);
			}
			else if (material?.GetParameter(name).GetArraySize() > 1)
			{
				yield return new ListAttribute(false, true, true);
			}
		}

		/// <summary>
		/// Reads lazily: the first read copies the material's value in editor form into the cache,
		/// and later reads return the cached value. When the name is neither cached nor on the
		/// material, the result is null.
		/// </summary>
		public object GetPropertyValue(string name)
		{
			object value;
			if (!this.parameters.TryGetValue(name, out value))
			{
				if (this.material != null && this.material.HasParameter(name))
				{
					value = GetParameterValue(name);
					// Once cached, this value is replayed by ApplyParameters on every reload, just
					// like values set explicitly.
					this.parameters.Add(name, value);
				}
			}
			return value;
		}

		public bool HasProperty(string name)
		{
			return new PropertyReference(this, name).MemberInfo == null;
		}

		public bool ProvidesAllUnknownProperties()
		{
			return true;
		}

		/// <summary>
		/// A null value drops the cached entry without touching the material, which keeps whatever
		/// value it currently holds.
		/// </summary>
		public void SetPropertyValue(string name, object value)
		{
			if (value != null)
			{
				this.parameters[name] = value;
				SetParameterValue(name, value);
			}
			else
			{
				this.parameters.Remove(name);
			}
		}

		/// <summary>
		/// Converts a raw parameter into editor form: a texture becomes its source file name, and
		/// color vectors become a Color converted to sRGB gamma, with alpha set to 1 for Vector3.
		/// The material must be non-null.
		/// </summary>
		public object GetParameterValue(string name)
		{
			IMaterialParameter parameter = this.material.GetParameter(name);
			object value = parameter.GetValueObject();
			Type valueType = parameter.GetValueType();

			// If we have a texture, make sure we return the texture's file name
			// and not the value of the parameter.
			if (typeof(Texture).IsAssignableFrom(valueType))
			{
				return ((Texture)value)?.SourceFileName;
			}
			if (typeof(Vector3).IsAssignableFrom(valueType) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				Vector3 vec =  (Vector3) value;
				return new Color(vec.X, vec.Y, vec.Z, 1.0f).ToSrgbGamma();
			}
			if (typeof(Vector4).IsAssignableFrom(valueType) &&
				name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
			{
				Vector4 vec = (Vector4)value;
				return new Color(vec.X, vec.Y, vec.Z, vec.W).ToSrgbGamma();
			}
			return value;
		}

		/// <summary>
		/// Writes to the own material immediately; child materials are updated now only if created,
		/// otherwise the deferred ApplyParameters in OnCreate covers them.
		/// </summary>
		private void SetParameterValue(string name, object value)
		{
			if (material != null)
			{
				ApplyParameter(material, name, value);
			}

			if (!Created)
			{
				applyParametersOnCreate = true;
			}
			else
			{
				foreach (Material childMaterial in GetChildMaterials())
				{
					ApplyParameter(childMaterial, name, value);
				}
			}
		}

		/// <summary>
		/// Names starting with "!" map to render states and bypass the parameter lookup; an unknown
		/// "!" name is ignored, and each cast expects the value to already have that state's type.
		/// </summary>
		private void ApplyParameter(Material material, string name, object value)
		{
			if (material == null)
			{
				return;
			}

			// special properties
			if (name.StartsWith("!", StringComparison.Ordinal))
			{
				switch (name)
				{
					case "!DepthTestEnabled":
						material.DepthTestEnabled = (bool) value;
						break;
					case "!DepthWriteEnabled":
						material.DepthWriteEnabled = (bool) value;
						break;
					case "!CullMode":
						material.CullMode = (CullMode) value;
						break;
					case "!Stencil":
						material.Stencil = (StencilMode) value;
						break;
					case "!Blend":
						material.BlendMode = (BlendMode) value;
						break;
					case "!SortByMaterial":
						material.UserData.SortByMaterial = (bool) value;
						break;
				}
				return;
			}

			// standard material parameters
			IMaterialParameter parameter = material.GetParameter(name);
			// Parameters the material does not have are ignored silently.
			if (parameter.IsValid)
			{
				Type type = parameter.GetValueType();

				// Texture parameters accept a file name or a color, and color vectors accept a
				// Color or a hex string; the two converters handle those cases.
				if (typeof (Texture).IsAssignableFrom(type))
				{
					ConvertColorToTextureParameter(parameter, type, name, value);
				}
				else if (typeof (Vector3).IsAssignableFrom(type) &&
				         name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
				{
					ConvertTextureToColorParameter(parameter, typeof(Vector3), name, value);
				}
				else if (typeof (Vector4).IsAssignableFrom(type) &&
				         name.IndexOf("color", StringComparison.OrdinalIgnoreCase) != -1)
				{
					ConvertTextureToColorParameter(parameter, typeof(Vector4), name, value);
				}
				else if (type.IsAssignableFrom(value?.GetType()))
				{
					parameter.SetValueObject(value);
				}
			}
		}

		/// <summary>
		/// A string is used directly as the texture file; Vector3, Vector4, Color and Color32
		/// values become a generated name from Texture.MakeName, and any other value changes
		/// nothing.
		/// </summary>
		private void ConvertColorToTextureParameter(IMaterialParameter parameter, Type type, string name, object value)
		{
			string fileName = null;
			if (value is string)
			{
				parameter.SetTexture((string)value);
				return;
			}
			else if (value is Vector3)
			{
				Vector3 vec = (Vector3) value;
				fileName = Texture.MakeName(type, new Color(vec.X, vec.Y, vec.Z, 1.0f), false);
			}
			else if (value is Vector4)
			{
				Vector4 vec = (Vector4)value;
				fileName = Texture.MakeName(type, new Color(vec.X, vec.Y, vec.Z, vec.W), false);
			}
			else if (value is Color)
			{
				Color col = (Color)value;
				fileName = Texture.MakeName(type, col, false);
			}
			else if (value is Color32)
			{
				Color32 col = (Color32)value;
				fileName = Texture.MakeName(type, (Color)col, false);
			}
			else
			{
				return;
			}
			// Replaces a cached color with the generated name, so later reads return a string,
			// matching how texture parameters are read.
			parameter.SetTexture(fileName);
			if (GetPropertyValue(name).GetType() != typeof(string) &&
				fileName != null)
			{
				parameters.Remove(name);
				parameters.Add(name, fileName);
			}
		}

		/// <summary>
		/// Converts the sRGB editor color to linear gamma, the inverse of GetParameterValue's
		/// ToSrgbGamma; a Vector3 target drops the alpha.
		/// </summary>
		private void ConvertTextureToColorParameter(IMaterialParameter parameter, Type type, string name, object value)
		{
			if (value is Color)
			{
				Color color = ((Color) value).ToLinearGamma();
				if (type == typeof (Vector3))
				{
					parameter.SetValue(new Vector3(color.R, color.G, color.B));
				}
				else if (type == typeof (Vector4))
				{
					parameter.SetValue(new Vector4(color.R, color.G, color.B, color.A));
				}
			}
			else if (value is string)
			{
				string text = (string) value;
				// Everything before '#' is ignored, so "tint #FF0000" is parsed as "#FF0000"; with
				// no '#' or a failed parse, nothing is changed.
				int start = text.IndexOf('#');
				Color32 color32;
				if (start != -1 && Color32.TryParseHex(text.Substring(start), out color32))
				{
					Color color = color32.ToColor().ToLinearGamma();
					if (type == typeof (Vector3))
					{
						// Drops a cached value of another type, such as a string, so the next read
						// fetches the Color back from the material.
						if (GetPropertyValue(name).GetType() != type)
						{
							parameters.Remove(name);
						}
						parameter.SetValue(new Vector3(color.R, color.G, color.B));
					}
					else if (type == typeof (Vector4))
					{
						if (GetPropertyValue(name).GetType() != type)
						{
							parameters.Remove(name);
						}
						parameter.SetValue(new Vector4(color.R, color.G, color.B, color.A));
					}
				}
			}
		}

		private void ApplyParameters()
		{
			ApplyParameters(material);
			foreach (Material childMaterial in GetChildMaterials())
			{
				ApplyParameters(childMaterial);
			}
		}

		private void ApplyParameters(Material material)
		{
			// Iterates a snapshot because ConvertColorToTextureParameter may remove and re-add
			// entries in parameters during the loop, which would break a live dictionary
			// enumeration.
			foreach (KeyValuePair<string, object> pair in parameters.ToList())
			{
				ApplyParameter(material, pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// Applies only a technique set explicitly; with technique null, each material keeps the
		/// technique it loaded with.
		/// </summary>
		private void ApplyTechnique()
		{
			if (technique != null && material != null)
			{
				string name = MoreReflection.Intern(technique);
				material.CurrentTechnique = name;
				foreach (Material childMaterial in GetChildMaterials())
				{
					if (childMaterial != null)
						childMaterial.CurrentTechnique = name;
				}
			}
		}

		#endregion

		/// <summary>
		/// Reloads the material: an existing file is loaded and receives the old material's state
		/// through CopyFrom, while a missing or blank name gives a yellow diagnostic material that
		/// keeps only the old name. The old material is unhooked and disposed afterwards, the
		/// cached values are reapplied or deferred, and PropertyProviderChanged lets editors
		/// refresh the parameter list.
		/// </summary>
		private void LoadMaterial()
		{
			Material oldMaterial = this.material;
			if (!string.IsNullOrWhiteSpace(fileName) && GlfStream.Exists(fileName))
			{
				this.material = Material.FromFile(fileName, "");
				// If FromFile returns null, the component is left without a material, and each
				// Apply step skips its null-material work.
				if (this.material != null)
				{
					this.material.DataChanged += Material_DataChanged;
					if (oldMaterial != null)
						this.material.CopyFrom(oldMaterial);
				}
			}
			else
			{
				this.material = Material.CreateDiagnostic(Color32.Yellow, true);
				if (oldMaterial != null)
					this.material.Name = oldMaterial.Name;
			}

			// The old material is disposed only after CopyFrom has taken its data.
			if (oldMaterial != null)
			{
				oldMaterial.DataChanged -= Material_DataChanged;
				oldMaterial.Dispose();
				oldMaterial = null;
			}

			if (Created)
			{
				ApplyMaterial();
				ApplyTechnique();
				ApplyParameters();
			}
			else
			{
				applyMaterialOnCreate = true;
				applyTechniqueOnCreate = true;
				applyParametersOnCreate = true;
			}

			if (this.PropertyProviderChanged != null)
				PropertyProviderChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Collects the object's existing providers, watches for providers added later only when
		/// the object is not under a Collada root, and then runs the deferred steps.
		/// </summary>
		protected override void OnCreate()
		{
			// Collada hack to support multiple materials components
			// only one material component will have a provider and will keep track of them
			if (GameObject.Components.OfType<IMaterialProvider>().Any())
			{
				this.providers = GameObject.Components.OfType<IMaterialProvider>().ToList();
				if (this.providers != null)
					foreach (var provider in this.providers)
						provider.OnMaterialsChanged += Provider_OnMaterialsChanged;
			}
			// listen to changes in the parent. This is our opportunity to COLLADA handlers before
			// the mesh. Note, however, that the Parent object is not available at this time.
			if (ColladaRoot == null)
			{
				GameObject.ComponentAdded += GameObject_ComponentAdded;
				GameObject.ComponentRemoved += GameObject_ComponentRemoved;
			}
			
			// The material is applied before the technique and the parameters, so those two land
			// on the material the meshes already hold.
			if (applyMaterialOnCreate)
			{
				ApplyMaterial();
				applyMaterialOnCreate = false;
			}
			if (applyTechniqueOnCreate)
			{
				ApplyTechnique();
				applyTechniqueOnCreate = false;
			}
			if (applyParametersOnCreate)
			{
				ApplyParameters();
				applyParametersOnCreate = false;
			}
		}

		protected override void OnDestroy()
		{
			GameObject.ComponentAdded -= GameObject_ComponentAdded;
			GameObject.ComponentRemoved -= GameObject_ComponentRemoved;
			if (this.providers != null)
				foreach (var provider in this.providers)
					provider.OnMaterialsChanged -= Provider_OnMaterialsChanged;
		}

		/// <summary>
		/// Tracking a new provider switches later overrides to unnamed ones and pushes the current
		/// material to the meshes immediately.
		/// </summary>
		private void GameObject_ComponentAdded(object sender, ComponentListItemArgs e)
		{
			// Collada meshes abort when materials change, so we need to let it happen
			// before attempting to set the material.

			var provider = e.Component as IMaterialProvider;
			if (provider != null)
			{
				this.namedOverride = false;
				if (this.providers == null)
				{
					this.providers = new List<IMaterialProvider>();
				}
				this.providers.Add(provider);
				provider.OnMaterialsChanged += Provider_OnMaterialsChanged;
				ApplyMaterial();
			}
		}

		private void Provider_OnMaterialsChanged(object sender, EventArgs e)
		{
			if (!this.updatingMaterials)
			{
				ApplyMaterial();
			}
		}

		/// <summary>
		/// Removing a provider leaves namedOverride false and keeps providers non-null, even if the
		/// list becomes empty.
		/// </summary>
		private void GameObject_ComponentRemoved(object sender, ComponentListItemArgs e)
		{
			var provider = e.Component as IMaterialProvider;
			if (provider != null && this.providers != null)
			{
				provider.OnMaterialsChanged -= Provider_OnMaterialsChanged;
				this.providers.Remove(provider);
			}
		}

		private void Material_DataChanged()
		{
			LoadMaterial();
		}

		/// <summary>
		/// Registers the material with the Collada root, then gives the first mesh the material
		/// instance itself and every other mesh its own clone. The flag in finally is reset even
		/// when an override throws.
		/// </summary>
		private void ApplyMaterial()
		{
			this.updatingMaterials = true;
			try
			{
				if (material != null)
				{
					// the root gameObject will know about the collada material and keep
					// track of overrides.
					GameObject root = ColladaRoot;
					string name = namedOverride ? material.Name : null;
					if (root != null)
					{
						root.SetColladaMaterial(name, material);
					}

					bool first = true;
					foreach (var mesh in GetMeshes())
					{
						if (mesh != null)
						{
							// As long as the mesh holds a managed reference, it is OK to keep sharing it
							if (first)
							{
								mesh.OverrideMaterial(name, material, true);
								first = false;
							}
							else
							{
								// The clone is disposed when the using block ends, after
								// OverrideMaterial has received it.
								using (var cloned = material.Clone(true))
								{
									if (cloned != null)
										mesh.OverrideMaterial(name, cloned, true);
								}
							}
						}
					}
				}
			}
			finally { this.updatingMaterials = false; }
		}

		/// <summary>
		/// Returns the GameObject if it is the Collada Root. For materials on Collada instances the root
		/// is the Parent.
		/// </summary>
		private GameObject ColladaRoot
		{
			// Resolves to the object itself when it is the Collada root, otherwise to its parent
			// when that is the root, otherwise null.
			get
			{
				// For a non-root object this reads Parent, which may be null.
				return this.GameObject.IsColladaRoot() ? this.GameObject:
						this.GameObject.Parent?.IsColladaRoot() == true ? this.GameObject.Parent : null;
			}
		}

		/// <summary>
		/// Returns the mesh components under the Collada root that use the named material.
		/// Only valid for collada models.
		/// </summary>
		private IEnumerable<IMaterialProvider> GetColladaMeshes(string name)
		{
			GameObject go = ColladaRoot;
			if (go != null)
			{
				if (meshByMaterials == null)
				{
					meshByMaterials = new Dictionary<string, List<IMaterialProvider>>();
					// make sure the mesh belongs to this collada instance - it may be macro-ized after
					TNode declaringCollada = ((TNode)go.Template).LastBase();
					foreach (IMaterialProvider mesh in go.EnumerateRecursively(o => (o.Template != null) && ((TNode)o.GetDeclaringTemplate()).Root == declaringCollada)
						.SelectMany(o => o.Components.OfType<IMaterialProvider>()))
					{
						foreach (Material material in mesh.Materials)
						{
							List<IMaterialProvider> list;
							string materialName = material.Name;
							if (!meshByMaterials.TryGetValue(materialName, out list))
							{
								list = meshByMaterials[materialName] = new List<IMaterialProvider>();
							}
							list.Add(mesh);
						}
					}
					// The map is not changed after this until BindToNode clears it, so spare list
					// capacity is released.
					meshByMaterials.Values.ForEach(l => l.TrimExcess());
				}
				List<IMaterialProvider> materialList;
				if (meshByMaterials.TryGetValue(name, out materialList))
					return materialList;
			}
			return Enumerable.Empty<IMaterialProvider>();
		}

		/// <summary>
		/// Asks the first MaterialComponent on the object, so every component shares its map; this
		/// needs a non-null material.
		/// </summary>
		private IEnumerable<IMaterialProvider> GetMaterialColladaMeshes()
		{
			string name = material.Name;
			return GameObject.GetComponent<MaterialComponent>().GetColladaMeshes(name);
		}

		public IEnumerable<IMaterialProvider> GetMeshes()
		{
			return providers ?? GetMaterialColladaMeshes();
		}

		public bool IsMaterialChild(Material mat)
		{
			// Materials are matched by native handle, so a clone with the same name does not
			// count.
			return GetChildMaterials().Any(m => m.Handle == mat.Handle);
		}

		private IEnumerable<Material> GetChildMaterials()
		{
			if (material != null)
			{
				string materialName = material.Name;
				// Collects, across the matched meshes, the materials whose name equals this
				// material's name.
				return GetMaterialColladaMeshes().SelectMany(mesh => mesh.Materials.Where(mat => mat.Name == materialName));
			}
			return Enumerable.Empty<Material>();
		}
		#region Bindings

		[FileName("Effect Library", "*.bdae")]
		public string FileName
		{
			get { return this.fileName; }
			set
			{
				// Only a changed name reloads; setting null or a missing path also reloads, which
				// produces the diagnostic material.
				if (this.fileName != value)
				{
					this.fileName = value;
					LoadMaterial();
				}
			}
		}

		[Choice("TechniqueNames")]
		public string Technique
		{
			// Falls back to the material's current technique when none has been set explicitly.
			get { return this.technique ?? this.material?.CurrentTechnique; }
			set
			{
				// Also reapplies when the material's technique no longer matches, even if the
				// stored value is unchanged.
				if (this.technique != value || this.material?.CurrentTechnique != value)
				{
					this.technique = value;
					if (Created)
					{
						ApplyTechnique();
					}
					else
					{
						applyTechniqueOnCreate = true;
					}
					if (PropertyProviderChanged != null)
					{
						PropertyProviderChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		[System.ComponentModel.Category("Render States")]
		public CullMode CullMode
		{
			// Render-state getters read from the material when one exists, otherwise the cached
			// value, otherwise the given default.
			get { return this.material?.CullMode ?? GetSafeValue<CullMode>("!CullMode", CullMode.CullNothing); }
			set
			{
				// Caching before applying lets LoadMaterial replay the state onto the next
				// material.
				parameters["!CullMode"] = value;
				SetParameterValue("!CullMode", value);
			}
		}

		[System.ComponentModel.Category("Render States")]
		[TemplateIgnore(true)]
		public bool Advanced { get; set; }

		[System.ComponentModel.Category("Render States")]
		[VisibleIf("Advanced")]
		public bool DepthTestEnabled
		{
			get { return this.material?.DepthTestEnabled ?? GetSafeValue("!DepthTestEnabled", false); }
			set
			{
				parameters["!DepthTestEnabled"] = value;
				SetParameterValue("!DepthTestEnabled", value);
			}
		}

		[System.ComponentModel.Category("Render States")]
		[VisibleIf("Advanced")]
		public bool DepthWriteEnabled
		{
			get { return this.material?.DepthWriteEnabled ?? GetSafeValue("!DepthWriteEnabled", false); }
			set
			{
				parameters["!DepthWriteEnabled"] = value;
				SetParameterValue("!DepthWriteEnabled", value);
			}
		}

		[System.ComponentModel.Category("Render States")]
		[VisibleIf("Advanced")]
		public StencilMode Stencil
		{
			get { return this.material?.Stencil ?? GetSafeValue("!Stencil", StencilMode.Default); }
			set
			{
				parameters["!Stencil"] = value;
				SetParameterValue("!Stencil", value);
			}
		}

		[System.ComponentModel.Category("Render States")]
		[VisibleIf("Advanced")]
		public BlendMode Blend
		{
			get { return this.material?.BlendMode ?? GetSafeValue("!Blend", BlendMode.Opaque); }
			set
			{
				parameters["!Blend"] = value;
				SetParameterValue("!Blend", value);
			}
		}

		[System.ComponentModel.Category("Transparent Batching Optimization")]
		public bool SortByMaterial
		{
			get { return this.material?.UserData.SortByMaterial ?? GetSafeValue("!SortByMaterial", false); }
			set
			{
				parameters["!SortByMaterial"] = value;
				SetParameterValue("!SortByMaterial", value);
			}
		}

		/// <summary>
		/// The cast throws if the cached value is of another type than T.
		/// </summary>
		private T GetSafeValue<T>(string name, T defaultValue)
		{
			object value;
			return this.parameters.TryGetValue(name, out value) ? (T) value : defaultValue;
		}
		#endregion

		public Material Material
		{
			get { return material; }
		}

		/// <summary>
		/// Raised after LoadMaterial and after a technique change.
		/// </summary>
		public event EventHandler PropertyProviderChanged;

		// TechniqueNames is a runtime acknowledged member. We define it as a member here so that
		// it always shows even if the selected material is null
		private Dictionary<string, string> TechniqueNames =>
			this.material?.Techniques.ToDictionary(t => t) ?? new Dictionary<string, string>();
	}
}
