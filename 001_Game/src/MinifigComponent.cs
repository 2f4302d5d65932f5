/*
 * Holds the MinifigData it was built with. Animator looks up the RuntimeAnimationBinderComponent
 * on its GameObject each time it is read.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Minifig/Minifig Component", true)]
    public class MinifigComponent : Component
    {   
        MinifigData mData;
        public MinifigData Data => mData;

        public RuntimeAnimationBinderComponent Animator => GameObject.GetComponent<RuntimeAnimationBinderComponent>();

        public MinifigComponent(MinifigData data)
        {
            mData = data;
        }
    }
}
