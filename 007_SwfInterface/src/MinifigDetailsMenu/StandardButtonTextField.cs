using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*TextField For The Standard Actions Bottom Bar
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class StandardButtonTextField : SwfTextfield
    {
        
    }
}
