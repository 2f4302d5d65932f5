/*
 * Movie clip, tied to the APMinifigSelection SWF, that exposes seven StarFull fields declared in
 * the order 1, 2, 3, 5, 7, 4, 6.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    [SwfAsset("Flash/APMinifigSelection.swf")]
    public class StarBar : SwfMovieClip
    {
        public StarFull Star1;
        public StarFull Star2;
        public StarFull Star3;
        public StarFull Star5;
        public StarFull Star7;
        public StarFull Star4;
        public StarFull Star6;
    }
}
