/*
 * Empty tag component with no members, registered under a component menu path.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Config/Game Options/DisableAnimationsOnLowEndTag")]
    public class DisableAnimationsOnLowEndTag : TagComponent
    {
    }
}
