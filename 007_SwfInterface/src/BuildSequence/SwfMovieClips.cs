/*
 * Wrappers for clips inside BuildSequenceMenu.swf: the scrubber, the box art and alternative box
 * art panels, set info with tags, the builder secret, skip and replay buttons, and a tutorial
 * widget. The panel classes reached through the root view's fields, and their children, carry no
 * SwfAsset mark. Standalone pieces such as the buttons, ribbons and icons do carry it. Fields set
 * the nesting: the builder secret holds a talisman placeholder, which in turn holds an image
 * container.
 */
using UserInterface;

namespace SwfInterface.BuildSequence
{
	/// <summary>
	/// Has the same text fields as BoxArtInfo plus ThemeBanner, but no icon; the icon sits in a
	/// separate clip on the root view.
	/// </summary>
	public class AlternativeBoxArtInfo : SwfMovieClip 
	{
		public ThemeBanner ThemeBanner;
		public BigTextField IdTF;
		public BigTextField YearTF;
		public SmallTextField MadeInTF;
		public SmallTextField PiecesTF;
		public BigTextField NumOfPiecesTF;
	}

	public class AlternativeLegoLogo : SwfMovieClip 
	{
		public LegoIcon LegoIcon;
	}

	/// <summary>
	/// BigTextField and SmallTextField are shared by both box art panels. The big type holds id,
	/// year and piece count, and the small type the made-in and pieces labels.
	/// </summary>
	public class BigTextField : SwfTextfield {}

	public class BoxArtInfo : SwfMovieClip 
	{
		public LegoIcon LegoIcon;
		public BigTextField IdTF;
		public BigTextField YearTF;
		public SmallTextField MadeInTF;
		public SmallTextField PiecesTF;
		public BigTextField NumOfPiecesTF;
		public ThemeBanner ThemeBanner;
	}

	public class BuilderSecret : SwfMovieClip
	{
		public BuildSecretTextField TF;
		public TalismanPlaceholder Talisman;
		public UnlockedTitleTextField UnlockedTF;
	}

	public class BuildSecretTextField : SwfTextfield {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class SkipButton : SwfButtonSimple {}

	public class LegoIcon : SwfMovieClip {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class ReplayButton : SwfButtonSimple {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class RotationVisuals : SwfMovieClip {}

	public class Scrubber : SwfMovieClip {}

	public class ScrubberBGNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class SecretDescriptionTextField : SwfTextfield {}

	public class SetDescriptionTextField : SwfTextfield {}

	public class SetInfo : SwfMovieClip 
	{
		public SetTitleTextField TitleTF;
		public TagBounds Tags;
		public SetDescriptionTextField DescriptionTF;
	}

	public class SetTitleTextField : SwfTextfield {}

	public class SmallTextField : SwfTextfield {}

	/// <summary>
	/// Tag clip that wraps an inner TagContainer; set info reaches its tags through its TagBounds
	/// field.
	/// </summary>
	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TagAnimationContainer : SwfMovieClip
	{
		public TagContainer TagContainer;
	}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TagContainer : SwfMovieClip {}

	public class TalismanPlaceholder : SwfMovieClip
	{
		public TalismanImageContainer Image;
	}

	public class UnlockedTitleTextField : SwfTextfield {}

	public class ThemeBanner : SwfMovieClip {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class GreenRibbonBacker : SwfMovieClip {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class GreySkipIcon : SwfMovieClip {}

	public class TalismanImageContainer : SwfMovieClip {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class ScreenFlash : SwfMovieClip {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class TutorialWidget : SwfMovieClip 
	{
		public TutorialMainTextField MainTF;
		public TutorialInstructionTextField InstructionTF;
	}
}
