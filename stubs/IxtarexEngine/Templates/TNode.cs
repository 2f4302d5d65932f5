// Stand-in for the engine's Ixtarex.Templates.TNode: a node of a template tree, with a name, child nodes, a value,
// annotations, and the base template it derives from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public delegate void TemplateReferenceChangedHandler(TNode oldReference, TNode newReference);

	public class TNode
	{
		readonly List<TNode> nodes = new List<TNode>();
		Dictionary<string, object> annotations;
		TNode declaredBase;

		public TName Name { get; set; }
		public TNode Parent { get; private set; }
		public TNode Root => Parent == null ? this : Parent.Root;
		public bool IsRoot => Parent == null;
		public object Value { get; set; }

		string sourceName;
		/// <summary>The file the tree was read from (set on its root).</summary>
		public string SourceName { get => sourceName ?? Parent?.SourceName; set => sourceName = value; }

		/// <summary>The template this node derives from.</summary>
		public TNode DeclaredBase
		{
			get => declaredBase;
			set
			{
				if (declaredBase != value)
				{
					var old = declaredBase;
					declaredBase = value;
					BaseChanged?.Invoke(old, value);
				}
			}
		}

		public TNode Base => declaredBase;

		public event TemplateReferenceChangedHandler BaseChanged;
		public event TemplateReferenceChangedHandler ReferenceChanged;

		/// <summary>Tells the users of this template that it is replaced by another.</summary>
		public void OnReferenceChanged(TNode newReference) => ReferenceChanged?.Invoke(this, newReference);

		/// <summary>This node if it declares a base, else the nearest parent that does; null if none.</summary>
		public TNode DeclaringBase()
		{
			for (var n = this; n != null; n = n.Parent)
				if (n.declaredBase != null)
					return n;
			return null;
		}

		public IEnumerable<TNode> BasesAndSelf()
		{
			for (var n = this; n != null; n = n.Base)
				yield return n;
		}

		public TNode LastBase() => BasesAndSelf().Last();

		public IEnumerable<TNode> Nodes() => nodes;

		public TNode Node(TName name) => nodes.FirstOrDefault(n => n.Name == name);

		public void Add(TNode node)
		{
			node.Parent?.nodes.Remove(node);
			node.Parent = this;
			nodes.Add(node);
		}

		public bool Remove(TNode node)
		{
			if (!nodes.Remove(node)) return false;
			node.Parent = null;
			return true;
		}

		public void SetAnnotation(string key, object value)
		{
			if (annotations == null) annotations = new Dictionary<string, object>();
			annotations[key] = value;
		}

		public bool HasAnnotation(string key) => annotations != null && annotations.ContainsKey(key);

		public object GetAnnotation(string key) => annotations != null && annotations.TryGetValue(key, out var v) ? v : null;

		/// <summary>The annotation of this node or, failing that, of the nearest base that has it.</summary>
		public object GetExtendedAnnotation(string key) => BasesAndSelf().FirstOrDefault(n => n.HasAnnotation(key))?.GetAnnotation(key);
	}
}
