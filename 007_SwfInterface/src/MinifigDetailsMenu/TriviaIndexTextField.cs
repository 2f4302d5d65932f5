using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Textfield for the trivia popup index value
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class TriviaIndexTextField : SwfTextfield
    {
        
    }
}
