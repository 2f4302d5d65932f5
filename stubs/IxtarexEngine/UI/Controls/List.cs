// Stand-in for the engine's Ixtarex.Engine.UI.Controls.List: the base of the list controls, holding the
// delegate their item events use.
namespace Ixtarex.Engine.UI.Controls
{
	public class List : Control
	{
		public delegate void ItemDataDelegate(object sender, ListViewItemEventArgs e);
	}

	public delegate void ValueChangeDelegate(object sender, ValueChangeEventArgs e);
}
