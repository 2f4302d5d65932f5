// Stand-in for the engine's Ixtarex.Templates.TObject: the template of an object (a game object or a component): its
// declared type, its values and child objects. Reads and writes a plain JSON form:
// {"Type": "GameObject", "Name": "...", "Base": "other.tx", "Values": {"Property": value}, "Children": [ ... ]}.
// Building an object from it (ToObject, ApplyTo) sets its properties by reflection (a nested object's or list item's too: its
// public writable members by name, whatever JSON attributes its class carries) and makes its children; a component's
// values are set before it is added to its object, so before its OnCreate (the adding then enables it).
// A value {"$ref": "path"} (or a list of them, for a List<> property) refers to another object of the tree, set once the
// whole tree is made: the path is PathQuery's, read from the object that holds the value (the component's object):
// "A/B" children by name, ".." the parent, "." itself, a leading "/" from the top of the tree. For a property of a
// component type it gives that object's first component of the property's type; "path:Name" names the component
// (its type name without "Component"). E.g. on a BattleArenaComponent: "BattleZones": [{"$ref": "Zone1"}], and on a
// BattleZoneComponent: "PlayerContainer": {"$ref": "Players"}, "Camera": {"$ref": "../Cameras/Main:Camera"}.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
	public class TObject : TNode
	{
		public enum Error { None, FileNotFound, ParseError, TypeNotFound }

		Error error;

		public string DeclaredType { get; set; }

		public TObject() { }

		public TObject(TName name) { Name = name; }

		public Error GetError() => error;
		public void SetError(Error value) => error = value;

		public IEnumerable<TObject> Objects() => Nodes().OfType<TObject>();

		/// <summary>The values of this template and its bases, the nearest winning.</summary>
		public IEnumerable<TNode> Values()
		{
			var seen = new HashSet<TName>();
			foreach (var t in BasesAndSelf())
				foreach (var n in t.Nodes())
					if (!(n is TObject) && seen.Add(n.Name))
						yield return n;
		}

		public string EffectiveType => BasesAndSelf().OfType<TObject>().Select(t => t.DeclaredType).FirstOrDefault(t => t != null);

		#region files
		/// <summary>Reads a template file (under the data path). A missing or broken file gives an empty template carrying the error.</summary>
		public static TObject Load(string path)
		{
			var full = GlfStream.Resolve(path);
			if (full == null)
				return new TObject { SourceName = path, DeclaredType = "GameObject", error = Error.FileNotFound };
			try
			{
				return Read(File.ReadAllText(full), path);
			}
			catch (JsonException)
			{
				return new TObject { SourceName = path, DeclaredType = "GameObject", error = Error.ParseError };
			}
		}

		public static TObject FromFile(string path) => Load(path);

		public static TObject Read(string json, string sourceName)
		{
			var t = FromJson(JObject.Parse(json));
			t.SourceName = sourceName;
			return t;
		}

		static TObject FromJson(JObject o)
		{
			var t = new TObject { DeclaredType = (string)o["Type"] };
			if (o["Name"] != null) t.Name = (string)o["Name"];
			if (o["Base"] != null) t.DeclaredBase = Load((string)o["Base"]);
			if (o["Values"] is JObject values)
				foreach (var p in values.Properties())
					t.Add(new TNode { Name = p.Name, Value = p.Value });
			if (o["Children"] is JArray children)
				foreach (JObject c in children)
					t.Add(FromJson(c));
			return t;
		}

		JObject ToJson()
		{
			var o = new JObject { ["Type"] = DeclaredType };
			if (Name.Name != null) o["Name"] = Name.Name;
			if (Base?.SourceName != null && Base.SourceName != SourceName) o["Base"] = Base.SourceName;
			var values = new JObject();
			foreach (var n in Nodes().Where(n => !(n is TObject)))
				values[n.Name.Name] = n.Value == null ? JValue.CreateNull() : JToken.FromObject(n.Value);
			if (values.Count > 0) o["Values"] = values;
			var children = new JArray(Objects().Select(c => c.ToJson()));
			if (children.Count > 0) o["Children"] = children;
			return o;
		}

		public void Save(string path) => File.WriteAllText(path, ToJson().ToString());
		#endregion

		#region objects
		static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
			|| t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32);

		/// <summary>The public read-write properties a template holds.</summary>
		static IEnumerable<PropertyInfo> TemplateProperties(Type type)
			=> type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
				.Where(p => p.CanRead && p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)
					&& !(p.GetCustomAttribute<TemplateIgnoreAttribute>(true)?.Ignore ?? false)
					&& (p.GetCustomAttribute<BrowsableAttribute>(true)?.Browsable ?? true));

		/// <summary>A template holding the object's type and its template properties.</summary>
		public static TObject FromObject(object obj)
		{
			var t = new TObject { DeclaredType = obj.GetType().Name };
			foreach (var p in TemplateProperties(obj.GetType()))
			{
				try { t.Add(new TNode { Name = p.Name, Value = p.GetValue(obj) }); }
				catch (TargetInvocationException) { } // a value the object can't give yet is left out
			}
			return t;
		}

		public T ToObject<T>(TemplateContext context) where T : class => ToObject(typeof(T), context) as T;

		/// <summary>
		/// Makes the object: a game object (under the context's current instance, if any) with its components
		/// and children, or a component added to the context's current game object, its values set before its OnCreate.
		/// </summary>
		public object ToObject(Type type, TemplateContext context)
		{
			var typeName = EffectiveType ?? type?.Name ?? "GameObject";
			var world = context.World;
			var parent = context.CurrentInstance as GameObject;
			if (typeName == "GameObject")
			{
				// The top object is made suspended (its maker finishes it); a child is created with its parent.
				var options = parent == null ? (context["CreateOptions"] as CreateOptions? ?? CreateOptions.None) | CreateOptions.SuspendCreate : CreateOptions.None;
				var go = GameObject.Create(world, parent: parent, name: Name.Name, options: options);
				((ITemplatable)go).Template = this;
				ApplyTo(go, context);
				return go;
			}
			var componentType = context.ResolveType(typeName);
			if (componentType != null && !typeof(Ixtarex.Engine.Component).IsAssignableFrom(componentType))
				return ToPlainObject(componentType, context);
			if (componentType == null || parent == null)
				return null;
			// Its values are set as soon as it is made, before the object adds and creates it.
			ComponentAssemblies.Made = made => { ((ITemplatable)made).Template = this; ApplyTo(made, context); };
			return parent.AddComponent(componentType);
		}

		/// <summary>An object of another kind: made with its type's constructor, its values set, its child templates made and handed to it.</summary>
		object ToPlainObject(Type type, TemplateContext context)
		{
			var obj = Activator.CreateInstance(type, true);
			if (obj is ITemplatable t) t.Template = this;
			ApplyTo(obj, context);
			if (obj is ITemplatable parent)
			{
				context.PushInstance(parent);
				try
				{
					foreach (var child in Objects())
						if (child.ToObject(null, context) is ITemplatable c)
							parent.SetTemplateChild(child.Name.Name, c);
				}
				finally { context.PopInstance(); }
			}
			return obj;
		}

		/// <summary>
		/// Sets the object's properties from the values, then makes the child objects of a game object.
		/// References are set last, by the outermost call, once the whole tree is made.
		/// </summary>
		public void ApplyTo(object target, TemplateContext templateContext = null)
		{
			var converter = (target as ITemplatable)?.TemplateConverter ?? (templateContext?.Converters.Count > 0 ? templateContext.Converters[0] : null);
			var references = templateContext?["References"] as List<Action>;
			var outermost = references == null;
			if (outermost)
				references = new List<Action>();
			var holder = target as GameObject ?? (target as Ixtarex.Engine.Component)?.GameObject;
			foreach (var v in Values())
			{
				var p = target.GetType().GetProperty(v.Name.Name, BindingFlags.Instance | BindingFlags.Public);
				if (p == null || !p.CanWrite || p.GetSetMethod() == null)
					continue;
				object value = v.Value;
				if (holder != null && value is JToken reference && IsReference(reference))
				{
					references.Add(() => p.SetValue(target, Resolve(holder, reference, p.PropertyType)));
					continue;
				}
				if (converter != null)
					value = converter.Convert(value, p.PropertyType);
				else if (value is JToken token)
					value = token.ToObject(p.PropertyType, ValueSerializer);
				else if (value != null && !p.PropertyType.IsInstanceOfType(value))
					value = Convert.ChangeType(value, p.PropertyType);
				p.SetValue(target, value);
			}
			if (target is GameObject go)
			{
				var context = templateContext ?? go.World.CreateTemplateContext();
				context["References"] = references;
				context.PushInstance(go);
				try
				{
					foreach (var t in BasesAndSelf().OfType<TObject>().Reverse())
						foreach (var child in t.Objects())
							if (((ITemplatable)go).GetTemplateChild(child.Name.Name) == null)
								child.ToObject(null, context);
				}
				finally
				{
					context.PopInstance();
				}
			}
			if (outermost)
			{
				if (templateContext != null)
					templateContext["References"] = null;
				references.ForEach(resolve => resolve());
			}
		}

		/// <summary>Reads a nested value as the top level is set: each public writable member by its name, whatever JSON attributes its class carries.</summary>
		static readonly JsonSerializer ValueSerializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new ValueContractResolver() });

		class ValueContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
				=> objectType.GetMembers(BindingFlags.Instance | BindingFlags.Public)
					.Where(m => m is PropertyInfo p ? p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 : m is FieldInfo f && !f.IsInitOnly).ToList();

			protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, MemberSerialization.OptOut);
				property.PropertyName = member.Name;
				property.Ignored = false;
				return property;
			}
		}

		/// <summary>A {"$ref": path} value, or a list of them.</summary>
		static bool IsReference(JToken value)
			=> value is JObject o ? o["$ref"] != null : value is JArray a && a.Count > 0 && a.All(IsReference);

		/// <summary>The object at the path from the holder (PathQuery's form), or the component of that type on it, or the named one after ':'.</summary>
		static object Resolve(GameObject holder, JToken value, Type type)
		{
			if (value is JArray items)
			{
				var list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (var item in items)
					list.Add(Resolve(holder, item, type.GetGenericArguments()[0]));
				return list;
			}
			var path = (string)value["$ref"];
			if (path.Contains(':'))
				return holder.FindComponent(path);
			var found = holder.FindObject(path);
			return type.IsInstanceOfType(found) ? found : found?.Components.FirstOrDefault(type.IsInstanceOfType);
		}
		#endregion
	}
}
