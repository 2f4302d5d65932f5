/*
 * Empty text field subclass, tied by attribute to the ActivitiesMenu SWF file.
 */
using UserInterface;

namespace SwfInterface.Activities
{
    [SwfAsset("Flash/ActivitiesMenu.swf")]
    public class DailiesListItemTitleTextField : SwfTextfield {}
}
