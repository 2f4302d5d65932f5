/*
 * Grey and white skip-button backers from BuildSequenceMenu.swf, plus TagBounds, the tag area that
 * set info holds.
 */
using UserInterface;

namespace SwfInterface.BuildSequence
{
	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class SkipGreyBackerNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class SkipWhiteBackerNineSlice : SwfNineSlice {}

	public class TagBounds : SwfMovieClip {}
}
