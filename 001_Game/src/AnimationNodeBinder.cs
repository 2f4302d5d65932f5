/*
 * Holds two settable strings pairing an animation node name with a building node name.
 */
using lannelia;
using Ixtarex.Engine;

namespace Game
{
    public class AnimationNodeBinder
    {
        public string AnimationNodeName { get; set; }
        public string CorespondingBuildingNode { get; set; }
    }
}
