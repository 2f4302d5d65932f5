/*
 * Tag component registered under the dialogue tag path, adding no members.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Dialogues/Dialogue Tag")]
    public class TagDialogueComponent : TagComponent
    {
    }
}
