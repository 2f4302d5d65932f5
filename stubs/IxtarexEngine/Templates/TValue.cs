// Stand-in for the engine's Ixtarex.Templates.TValue: a property value of a template (a named leaf node).
namespace Ixtarex.Templates
{
	public class TValue : TNode
	{
		public TValue(TName name, object value) { Name = name; Value = value; }
	}
}
