/*
 * Empty radio subclass with no SwfAsset attribute; SwfSetDioramaHudView holds one as Radio.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    public class ThemeRadio : SwfRadio { }
}
