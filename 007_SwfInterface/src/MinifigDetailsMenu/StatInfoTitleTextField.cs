using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Textfield for minifig stat titles
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class StatInfoTitleTextField : SwfTextfield
    {
        
    }
}
