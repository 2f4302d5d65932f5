// Stand-in for the engine's Ixtarex.Engine.UI.Controls.ContainerControl: a control that holds others.
namespace Ixtarex.Engine.UI.Controls
{
	public class ContainerControl : Control
	{
	}
}
