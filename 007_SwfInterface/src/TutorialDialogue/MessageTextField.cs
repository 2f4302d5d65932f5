/*
 * Empty text field subclass; TutorialContainer holds one as MessageTF.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class MessageTextField : SwfTextfield { }
}
