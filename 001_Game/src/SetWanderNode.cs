/*
 * A SetNode type with no members beyond the inherited single-user claim.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Set/Nodes/Wander Node", true)]
    public class SetWanderNode : SetNode
    {

    }
}
