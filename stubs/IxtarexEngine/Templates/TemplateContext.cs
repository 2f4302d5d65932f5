// Stand-in for the engine's Ixtarex.Templates.TemplateContext: the world and the chain of instances a template is read into,
// with named options.
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Ixtarex.Templates
{
	public class TemplateContext
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly Stack<ITemplatable> instances = new Stack<ITemplatable>();

		readonly List<ITemplateConverter> converters = new List<ITemplateConverter>();
		readonly List<ITemplateTypeResolver> typeResolvers = new List<ITemplateTypeResolver>();

		public TemplateContext(World world) { World = world; values["World"] = world; }

		/// <summary>A context with no world, for objects that are not game objects.</summary>
		public TemplateContext(bool standalone) { }

		public IReadOnlyList<ITemplateConverter> Converters => converters;
		public void AddConverter(ITemplateConverter converter) => converters.Add(converter);
		public void AddTypeResolver(ITemplateTypeResolver resolver) => typeResolvers.Add(resolver);

		/// <summary>The type a template names, by the resolvers first.</summary>
		public System.Type ResolveType(string name)
		{
			foreach (var r in typeResolvers)
			{
				var t = r.Resolve(name);
				if (t != null) return t;
			}
			return ComponentAssemblies.FindType(name);
		}

		public World World { get; }

		public object this[string key]
		{
			get => values.TryGetValue(key, out var v) ? v : null;
			set => values[key] = value;
		}

		public void PushInstance(ITemplatable instance) => instances.Push(instance);
		public ITemplatable PopInstance() => instances.Pop();
		public ITemplatable CurrentInstance => instances.Count > 0 ? instances.Peek() : null;
	}
}
