/*
 * Empty nine-slice subclass with no SwfAsset attribute; SwfSetDioramaHudView holds one as BG.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    public class ThemeSelectBGNineSlice : SwfNineSlice { }
}
