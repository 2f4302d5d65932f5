/*
 * Text field from MinifigAssignment.swf that StatBarContainerMovieClip exposes as StatTF.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class StatTextField : SwfTextfield
    {
    }
}
