/*
 * Delayed progress bar subclass, tied to the SetDioramaHud SWF, exposing four movie clip children
 * as typed fields; it has no methods.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class XpProgressBar : SwfDelayedProgressBar
    {
        public BarXpComplete Ready;
        public FillMaskMovieClip fill;
        public FillBarMovieClip fillbar;
        public BarBackerMovieClip bg;
    }
}
