using System;
using Ixtarex.Engine;
using Common;

namespace Game
{
    /// <summary>
    /// Spawns a named effect template under a node, waits for the effect's animation "clipEnd"
    /// event, then destroys the effect and finishes.
    /// </summary>
    public class VfxTask : GameTask
    {
        private GameObject mVfxNode;
        private string mHitVfxName;

        public VfxTask(GameObject vfxNode, string hitVfxName)
        {
            mVfxNode = vfxNode;
            mHitVfxName = hitVfxName;
        }

        protected override void OnRun()
        {
            GameObject hitVfx = TemplateUtils.CreateObject(mVfxNode, mHitVfxName);

            // The effect is destroyed before Finish, so it is gone before anything waiting on this
            // task continues.
            Action finishAction = () =>
            {
                hitVfx.Destroy();
                Finish();
            };

            GameTaskUtils.Run(new ListenToAnimationEndEventTask(hitVfx), finishAction);
        }
    }
}
