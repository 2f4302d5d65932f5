/*
 * Empty nine-slice subclass with no SwfAsset attribute; the menu view holds one as Fade.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ListFadeNineSlice : SwfNineSlice {}
}
