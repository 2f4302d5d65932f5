/*
 * Empty simple button with no attribute; SwfSetDioramaHudView holds two, for left and right.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    public class ThemeArrowButton : SwfButtonSimple { }
}
