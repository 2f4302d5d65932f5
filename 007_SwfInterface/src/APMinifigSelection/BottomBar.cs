/*
 * Movie clip that exposes its child elements as typed public fields and adds no methods or
 * behaviour. It carries no SwfAsset attribute, and SwfAPMinifigSelectionMenuView holds it through
 * its own BottomBar field.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class BottomBar : SwfMovieClip
    {
        public PowerCountTextField PowerCountTF;
        public TeamPowerTextField TeamPowerTF;
        public ConfirmButton ConfirmBtn;
        public SavedTeamsButton SavedTeamsBtn;
        public ClearButton ClearBtn;
        /// <summary>
        /// The five Character fields are declared in the order 4, 5, 2, 1, 3, not in numeric order.
        /// </summary>
        public IndividualPower Character4;
        public IndividualPower Character5;
        public IndividualPower Character2;
        public IndividualPower Character1;
        public IndividualPower Character3;
        public SetImagePlaceholder MinifigViewSetPlaceholder;
        public SelectedMinifigBar MinifigBar;
    }
}
