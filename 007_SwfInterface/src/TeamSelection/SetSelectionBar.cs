/*
 * Collects a set slot's parts: a clear button, a seven-star strip, a SetAbility, placeholder and
 * VFX clips, level-locked and state-locked panels, and a bounds clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SetSelectionBar : SwfMovieClip
	{
		public ClearMinifigButton ClearBtn;

		public StarStripMovieClip StarStrip;

		public SetAbility Ability;

		public SetPlaceholder Placeholder;

		public SetUIVFXPlaceholder VFX;

		public LockedPanel Locked;

		public StateLockedPanel StateLocked;

		public SetViewBounds Bounds;
	}
}
