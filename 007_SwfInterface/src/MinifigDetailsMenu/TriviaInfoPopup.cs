/*
 * Trivia popup clip exposing three text fields, which hold the index value, the title and the
 * description.
 */
using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Trivia Info Popup
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class TriviaInfoPopup : SwfMovieClip
    {
        public TriviaIndexTextField IndexTF;
        public TriviaInfoTitleTextField TitleTF;
        public TriviaInfoDescriptionTextField DescriptionTF;
    }
}
