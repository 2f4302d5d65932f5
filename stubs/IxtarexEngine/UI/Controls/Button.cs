// Stand-in for the engine's Ixtarex.Engine.UI.Controls.Button: a control with a label field named "tf".
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	public class Button : Control
	{
		protected Textfield tf;

		public Button()
		{
			tf = new Textfield { Name = "tf" };
			AddChild(tf);
		}
	}
}
