/*
 * Empty text field, tied to the SetDioramaHud SWF; this namespace's Notification holds it as TF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class NotificationTextField : SwfTextfield {}
}
