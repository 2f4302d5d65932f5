using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Textfield for the New Minifig_Name_Title Categpries message.
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class NotificationTextField : SwfTextfield
    {
        
    }
}
