/*
 * Movie clip, tied to the SetDioramaHud SWF, exposing seven StarContainerMovieClip fields, Star1
 * to Star7, in numeric order. ProgressContainerMovieClip holds one as Stars.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class StarStripMovieClip : SwfMovieClip
    {
        public StarContainerMovieClip Star1;
        public StarContainerMovieClip Star2;
        public StarContainerMovieClip Star3;
        public StarContainerMovieClip Star4;
        public StarContainerMovieClip Star5;
        public StarContainerMovieClip Star6;
        public StarContainerMovieClip Star7;
    }
}
