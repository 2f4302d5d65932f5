using Ixtarex.Engine;
using Common;

namespace Game
{
    /// <summary>
    /// Component with no members; only its registration path is declared.
    /// </summary>
    [ComponentAttribute("Tools/GachaSandboxComponent")]
    class GachaSandboxComponent : GameComponent
    {
    }
}
