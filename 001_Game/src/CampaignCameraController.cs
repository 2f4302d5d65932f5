/*
 * Scrolls the camera-holding game object horizontally across the campaign map by touch drags on
 * the stage, and can centre it on a map node. OnActivate subscribes OnTouchEvent to both
 * target-phase and bubble-phase touches, and OnDeactivate removes both, so it relies on OnActivate
 * having set mInputManager. A bubbling BEGIN records the touch X. An END moves the object and
 * clamps its X.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Common;

namespace Game
{
    [Component("World/", false)]
    class CampaignCameraController : Component
    {
        public override void OnActivate()
        {
            base.OnActivate();
            mInputManager = World.GetInputManager();
            mInputManager.TargetPhaseTouch += OnTouchEvent;
            mInputManager.BubblePhaseTouch += OnTouchEvent;
        }

        public override void OnDeactivate()
        {
            mInputManager.TargetPhaseTouch -= OnTouchEvent;
            mInputManager.BubblePhaseTouch -= OnTouchEvent;
        }

        private void OnTouchEvent(TouchEventArgs args)
        {
            // Touches aimed at any other display object, such as buttons, are ignored, so only
            // drags on empty stage scroll the map.
            if (args.Target != Components.UI.UIRootNode.Instance.Stage)
                return;

            switch (args.Type)
            {
                case TouchEventArgs.TouchType.BEGIN:
                    if (args.Phase == EventPhase.Bubbling)
                    {
                        mLastTouchPositionX = args.StagePos.X;
                    }
                    break;
                case TouchEventArgs.TouchType.END:
                    // END can arrive in both phases. The second call gets zero shift, because
                    // DoManualScroll has already stored the same X.
                    DoManualScroll(args.StagePos.X);
                    break;
            }
        }

        private void DoManualScroll(float newX)
        {
            CampaignMapHelper campaignHelper = CampaignManagerComponent.Instance.CurrentCampaign?.CampaignHelper;
            if (campaignHelper == null) return;

            float screenWidth = World.GetScreenSize().X;
            // The drag is a fraction of screen width. Last X 300, new X 100 and width 1000 give
            // 0.2, so the object moves 0.2 times Right: dragging left moves the camera right.
            float shiftRatio = (mLastTouchPositionX - newX) / screenWidth;
            Vector3 newCamPos = GameObject.WorldPosition + GameObject.Right * shiftRatio;
            // X is kept between the fixed left limit and the X of the rightmost object on the map.
            newCamPos.X = (float)MathUtils.Clamp(newCamPos.X, -11.6f, campaignHelper.FurthestRightObjectPos.X);
            GameObject.WorldPosition = newCamPos;
            mLastTouchPositionX = newX;
        }

        public void FocusOnNode(GameObject node)
        {
            CampaignMapHelper campaignHelper = CampaignManagerComponent.Instance.CurrentCampaign?.CampaignHelper;
            if (campaignHelper == null) return;

            // Only X is taken from the node; the camera keeps its own Y and Z.
            Vector3 newCamPos = GameObject.WorldPosition.WithX(node.WorldPosition.X);
            newCamPos.X = (float)MathUtils.Clamp(newCamPos.X, -11.6f, campaignHelper.FurthestRightObjectPos.X);
            GameObject.WorldPosition = newCamPos;
        }

        private InputManagerComponent mInputManager = null;
        private float mLastTouchPositionX = 0;
    }
}
