/*
 * Declares the class tree for the character stats HUD in Flash/APCharacterStats.swf. The root is
 * SwfCharacterStatsHudView, a HudView whose public fields are typed with the SwfMovieClip
 * subclasses below. TurnRadials and Modifiers nest further fields in turn. Only some classes carry
 * the SwfAsset attribute; HealthBar, BarBackground, BarBackers and the three TurnBar classes do
 * not. No class here adds a method, so all behaviour comes from the base types.
 */
using System;
using Common;
using UserInterface;

namespace SwfInterface.APCharacterStats
{
	[SwfAsset("Flash/APCharacterStats.swf")]
	public class SwfCharacterStatsHudView : HudView
	{
		public HealthBar Protection;
		public BarBackground ProtectionBG;
        /// <summary>
        /// HP, Protection, HPGuide and Guide all share the HealthBar type, so only their field
        /// names tell them apart.
        /// </summary>
        public HealthBar HP;
		public TurnRadials Action;
		public HealthBar HPGuide;
		public HealthBar Guide;
		public BarBackers Backer;
	}

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class AnimatedArrow : SwfMovieClip { }

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class AbilityPlaceholder : SwfMovieClip { }

	public class BarBackers : SwfMovieClip { }

	public class BarBackground : SwfMovieClip { }

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class CounterBG : SwfMovieClip { }

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class CounterTextField : SwfTextfield { }

	public class HealthBar : SwfMovieClip { }

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class Modifiers : SwfMovieClip
	{
		public ModifierTextField TF;
		public CounterTextField CounterTF;
		public CounterBG CounterBG;
		public AbilityPlaceholder Placeholder;
	}

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class ModifierTextField : SwfTextfield { }

	[SwfAsset("Flash/APCharacterStats.swf")]
	public class Segment : SwfMovieClip { }

	public class TurnBarEmpty : SwfMovieClip { }

	public class TurnBarFull : SwfMovieClip { }

	public class TurnBarMain : SwfMovieClip { }

	public class TurnRadials : SwfMovieClip
	{
		/// <summary>
		/// Selected and Full are both TurnBarFull, while Main and Empty each have a type of their
		/// own.
		/// </summary>
		public TurnBarFull Selected;
		public TurnBarMain Main;
		public TurnBarFull Full;
		public TurnBarEmpty Empty;
	}
}
