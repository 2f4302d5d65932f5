// Stand-in for the engine's template helpers on templated objects (Ixtarex.Templates).
using System.Linq;
using Ixtarex.Engine;

namespace Ixtarex.Templates
{
	public static class TemplatableExtensions
	{
		public static bool IsTemplated(this ITemplatable instance) => instance.Template != null;

		/// <summary>The template that declared the object: its own, or for a node read inside a file, that file's.</summary>
		public static TObject GetDeclaringTemplate(this ITemplatable instance) => instance.Template;

		/// <summary>Cuts the object and its template children from their templates.</summary>
		public static void UnbindTemplate(this ITemplatable instance)
		{
			instance.Template = null;
			foreach (var name in instance.GetTemplateChildren())
				instance.GetTemplateChild(name)?.UnbindTemplate();
		}

		/// <summary>Marks the property as set on the component itself rather than taken from its template.</summary>
		public static void SetPropertyOverriden(this Ixtarex.Engine.Component component, string propertyName, bool value)
			=> component.SetTemplateOverride(propertyName, value);

		public static bool IsColladaNode(this TNode node) => node.GetExtendedAnnotation("ColladaUID") != null;

		/// <summary>A template deriving from the object's own, holding the object's current values.</summary>
		public static TObject CreateOverrideTemplate(this GameObject gameObject)
		{
			var t = TObject.FromObject(gameObject);
			t.Name = gameObject.Name;
			t.DeclaredBase = gameObject.Template;
			return t;
		}

		/// <summary>Cuts the object from its file template: its values stay, the link is dropped.</summary>
		public static void BreakTopLevelTemplate(this GameObject gameObject) => ((ITemplatable)gameObject).Template = null;

		/// <summary>A template of the whole tree under the object: names, types, values, children and components.</summary>
		public static TObject CreateTemplateFromRoot(this GameObject gameObject)
		{
			var t = TObject.FromObject(gameObject);
			t.Name = gameObject.Name;
			foreach (var c in gameObject.Components.Where(c => c.CanSave))
			{
				var ct = TObject.FromObject(c);
				ct.Name = c.Name;
				t.Add(ct);
			}
			foreach (var child in gameObject.Children.Where(o => o.CanSave))
				t.Add(child.CreateTemplateFromRoot());
			return t;
		}
	}
}
