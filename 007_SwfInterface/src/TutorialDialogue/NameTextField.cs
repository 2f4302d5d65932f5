/*
 * Empty text field, separate from APMinifigSelection.NameTextField; NameTag holds one as TF.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class NameTextField : SwfTextfield { }
}
