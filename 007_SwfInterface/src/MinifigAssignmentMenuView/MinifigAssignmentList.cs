/*
 * Scrollable list of the minifig assignment view, held there as MinifigsList.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    public class MinifigAssignmentList : SwfScrollableList
    {
        
    }
}
