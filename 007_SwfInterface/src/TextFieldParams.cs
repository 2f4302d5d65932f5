/*
 * Bundles a SwfTextfield with a default Color32 as one value.
 */
namespace SwfInterface
{
    public struct TextFieldParams
    {
        public SwfTextfield TextField;
        public Ixtarex.Engine.Color32 DefaultColor;
    }
}
