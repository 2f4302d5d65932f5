using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Trivia Button.
    //* Lives inside minifig container, onscreen when toggled.
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class TriviaButton : SwfButtonSimple
    {
        /// <summary>
        /// Typed from outside this namespace, so this button's label shares a text field type with
        /// the bottom bar buttons rather than the trivia text fields.
        /// </summary>
        public BottomBarButtonTextField TF;
    }
 
}
