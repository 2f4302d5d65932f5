/*
 * Empty text field subclass; ActivitiesButton holds one as TF.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class ActivitiesButtonTextField : SwfTextfield {}
}
