using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Text Field for the minifig stat values
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class StatInfoValueTextField : SwfTextfield
    {
        
    }
}
