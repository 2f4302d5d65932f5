/*
 * Sets the automatic culling type of every MeshComponent on its GameObject to the chosen value
 * while active, reapplying it on each render, and restores E_CCW when deactivated or destroyed.
 */
using System.Linq;
using static Ixtarex.Engine.GraphicsSystem;
using Ixtarex.Engine;

namespace Game
{
    using glitch.scene;

    [Component("Graphics/Tag Culling Type", false)]
    public class TagCullingType : Component
    {
        /// <summary>
        /// E_CCW is also the value restored on deactivate and destroy.
        /// </summary>
        private E_CULLING_TYPE mCullingType = E_CULLING_TYPE.E_CCW;

        public E_CULLING_TYPE CullingType
        {
            get { 
                return mCullingType; 
            }
            set {
                mCullingType = value;
                // While inactive only the field changes, and OnActivate applies it later.
                if (Active)
                {
                    SetAllChildrenCullingType(mCullingType);
                }
            }
        }

        private void SetAllChildrenCullingType(E_CULLING_TYPE type)
        {
            GameObject.AllComponents.OfType<MeshComponent>().ForEach(
                m => m.SetAutomaticCulling(type)
            );
        }

        /// <summary>
        /// Reapplying on every render also covers meshes added after activation.
        /// </summary>
        public override void OnRender(RenderInfo renderInfo)
        {
            base.OnRender(renderInfo);
            if (Active)
            {
                SetAllChildrenCullingType(mCullingType);
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();
            SetAllChildrenCullingType(mCullingType);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            SetAllChildrenCullingType(E_CULLING_TYPE.E_CCW);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SetAllChildrenCullingType(E_CULLING_TYPE.E_CCW);
        }
    }
}
