/*
 * Empty text field, tied to the SetDioramaHud SWF; ProgressContainerMovieClip holds one as
 * SetNameTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class SetNameTextField : SwfTextfield {}
}
