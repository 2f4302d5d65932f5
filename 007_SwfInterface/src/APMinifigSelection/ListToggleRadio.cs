/*
 * Radio subclass that exposes a SetsCheckBox and a MinifigsCheckBox as typed fields; it has no
 * methods.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ListToggleRadio : SwfRadio
    {
        public SetsCheckBox Sets;
        public MinifigsCheckBox Minifigs;
    }
}
