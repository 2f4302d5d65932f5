/*
 * Movie clip whose only member is CostTF; BottomBar holds five of these as Character fields.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class IndividualPower : SwfMovieClip
    {
        public IndividualPowerTextField CostTF;
    }
}
