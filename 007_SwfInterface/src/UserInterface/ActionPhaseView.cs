/*
 * A HUD view named ActionPhaseView whose movie clips and ability buttons are both added as plain
 * children of the view.
 */
using SwfInterface;
using LogUtils = Common.LogUtils;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
	public class ActionPhaseView : HudView
	{
		public ActionPhaseView () : base()
		{
			Name = "ActionPhaseView";
		}

		public void AddMovieClip(MovieClip clip)
		{
			base.AddChild(clip);
		}

		public void AddAbilityButton(MovieClip button)
		{
			base.AddChild (button);
		}

		/// <summary>
		/// Clears every child through the base class, so clips added with AddMovieClip are removed
		/// along with the buttons.
		/// </summary>
		public void RemoveAllButtons()
		{
			base.RemoveAllChildren ();
		}
	}
}
