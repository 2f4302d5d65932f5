/*
 * Simple button whose only member is Container, a RedButtonContainer.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class CancelButton : SwfButtonSimple
    {
        public RedButtonContainer Container;
    }
}
