/*
 * Empty scrollable list subclass with no attribute; the menu view holds one as List.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class MinifigList : SwfScrollableList {}
}
