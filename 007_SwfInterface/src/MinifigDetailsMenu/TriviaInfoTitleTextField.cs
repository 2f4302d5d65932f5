using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*TextfFeld For The Trivia Info Popup Title
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class TriviaInfoTitleTextField : SwfTextfield
    {
        
    }
}
