/*
 * Empty movie clip, tied to the SetDioramaHud SWF; ProgressContainerMovieClip holds one as Lock.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class LockIconMovieClip : SwfMovieClip {}
}
