/*
 * Movie clip exposing left and right MinifigPlaceholder fields, a backer nine-slice, a message
 * text field and a NameTag; it adds no behaviour.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class TutorialContainer : SwfMovieClip
    {
        public MinifigPlaceholder PlaceholderRight;
        public MinifigPlaceholder PlaceholderLeft;
        public BackerNineSlice BG;
        public MessageTextField MessageTF;
        public NameTag Name;
    }
}
