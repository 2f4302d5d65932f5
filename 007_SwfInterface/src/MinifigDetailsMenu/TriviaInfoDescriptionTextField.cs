using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*TextField for the trivia popup description
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class TriviaInfoDescriptionTextField : SwfTextfield
    {
        
    }
}
