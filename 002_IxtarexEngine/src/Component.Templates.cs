/*
 * Adds template support to a component: a template object set through NotifySet, and a set of
 * overridden names. The set is created on the first added name and dropped when the last name is
 * removed, so a component with no overrides holds no set. The component reports no template
 * children, and its template parent is its GameObject.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	partial class Component
	{
		static ConcurrentDictionary<Type, TObject> defaultTemplates = new ConcurrentDictionary<Type, TObject>();

		private TObject template;
		private HashSet<TName> overrides;

		[Browsable(false)]
		[TemplateIgnore(true)]
		TObject ITemplatable.DefaultTemplate
		{
			get { return null; }
		}

		[Browsable(false)]
		public TObject Template => (this as ITemplatable).Template;

		[Browsable(false)]
		[TemplateIgnore(true)]
		TObject ITemplatable.Template { get { return template; } set { NotifySet(ref template, value); } }

		[Browsable(false)]
		[TemplateIgnore(true)]
		ITemplateConverter ITemplatable.TemplateConverter { get; set; }

		[Browsable(false)]
		[TemplateIgnore(true)]
		string ITemplatable.TemplateLayer { get; set; }

		public void SetTemplateOverride(TName name, bool value)
		{
			if (value)
			{
				if (overrides == null)
					overrides = new HashSet<TName>();

				// Changed is raised only if the name was not already present.
				if (overrides.Add(name))
					OnChanged();
			}
			else
			{
				if (overrides != null)
				{
					if (overrides.Remove(name))
						OnChanged();

					// Returns to the null state once the set is empty, so GetTemplateOverride and
					// GetTemplateOverrides see no set.
					if (overrides.Count == 0)
						overrides = null;
				}
			}
		}

		public bool GetTemplateOverride(TName name)
		{
			return overrides != null && overrides.Count != 0
					? overrides.Contains(name)
					: false;
		}

		/// <summary>
		/// When overrides exist, returns the live set itself rather than a snapshot.
		/// </summary>
		public IEnumerable<TName> GetTemplateOverrides() => overrides ?? Enumerable.Empty<TName>();

		IEnumerable<string> ITemplatable.GetTemplateChildren() { yield break; }

		ITemplatable ITemplatable.GetTemplateChild(string name)
		{
			return null;
		}

		ITemplatable ITemplatable.GetTemplateParent()
			=> GameObject;

		void ITemplatable.SetTemplateChild(string name, Templates.ITemplatable child) { }

		internal void InitTemplate() { }
	}

}
