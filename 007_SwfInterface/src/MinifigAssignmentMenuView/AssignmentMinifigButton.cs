/*
 * Button wrapping a minifig card, with a separate bounds clip named mc_hitzone alongside the card.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class AssignmentMinifigButton : SwfButtonSimple
    {
        public CardBoundsMovieClip mc_hitzone;
        public MinifigAssignmentCardMovieClip MinifigCard;
    }
}
