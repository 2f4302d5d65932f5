/*
 * Empty text field, tied to the SetDioramaHud SWF; ProgressContainerMovieClip holds one as
 * ShardsTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ShardsTextField : SwfTextfield {}
}
