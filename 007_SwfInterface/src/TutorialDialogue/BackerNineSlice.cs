/*
 * Empty nine-slice subclass; TutorialContainer holds one as BG.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class BackerNineSlice : SwfNineSlice { }
}
