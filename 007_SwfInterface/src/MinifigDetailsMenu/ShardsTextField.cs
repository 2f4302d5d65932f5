using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Textfield for displaying the shard count
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class ShardsTextField : SwfTextfield
    {
        
    }
}
