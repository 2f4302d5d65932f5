// Stand-in for the engine's Ixtarex.Templates.ITemplatable and ITemplateConverter: an object made from a template, and its tree.
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public interface ITemplatable
	{
		TObject DefaultTemplate { get; }
		TObject Template { get; set; }
		ITemplateConverter TemplateConverter { get; set; }
		string TemplateLayer { get; set; }
		IEnumerable<string> GetTemplateChildren();
		ITemplatable GetTemplateChild(string name);
		ITemplatable GetTemplateParent();
		void SetTemplateChild(string name, ITemplatable child);
	}

	public interface ITemplateTypeResolver
	{
		System.Type Resolve(string name);
	}

	public class DictionaryTemplateTypeResolver : ITemplateTypeResolver
	{
		readonly IDictionary<string, System.Type> mapping;
		public DictionaryTemplateTypeResolver(IDictionary<string, System.Type> mapping) { this.mapping = mapping; }
		public System.Type Resolve(string name) => name != null && mapping.TryGetValue(name, out var t) ? t : null;
	}

	public static class TemplateActivator
	{
		/// <summary>The default template of an object: its type and template values.</summary>
		public static TNode CreateTemplate(object obj) => TObject.FromObject(obj);
	}

	/// <summary>Turns a template value into the value a property takes.</summary>
	public interface ITemplateConverter
	{
		object Convert(object value, System.Type targetType);
	}
}
