/*
 * Empty movie clip; ThemeButton and ThemeSelectedButton each hold one as Placeholder.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ThemePlaceholder : SwfMovieClip { }
}
