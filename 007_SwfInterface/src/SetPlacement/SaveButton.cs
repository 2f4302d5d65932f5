/*
 * Simple button whose only member is Container, a BlueButtonContainer.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class SaveButton : SwfButtonSimple
    {
        public BlueButtonContainer Container;
    }
}
