/*
 * Game state that plays a gacha bag opening: a bag appears in a first room, the player slices it
 * with a swipe, then a reward room takes over where the controller plays the rewards. Resuming
 * builds the camera and first room, animates the controller in and spawns the bag with its enter
 * clip. The clip-end handler arms swiping after enter and switches rooms after a slice clip.
 * Suspending destroys the bag and unsubscribes; stopping destroys the room and camera and pops the
 * controller.
 */
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Input;
using System;
using System.Collections.Generic;

namespace Game
{
    public class GSGachaSequence : GameState
    {
        /// <summary>
        /// Room variants; Blue and White each load a room in TransitionToRoom, any other value just
        /// clears the current room.
        /// </summary>
        private enum GachaRoomState
        {
            Blue,
            White,
            Gold
        }

        private GachaSequenceController mController;
        private GameObject mGachaBag;
        private EmbeddedAnimatorComponent mGachaBagAnimator;
        private string StoreId = string.Empty;
        /// <summary>
        /// Effect template of the first reward; stays empty when there are no rewards, and then no
        /// rarity effect is spawned on a slice.
        /// </summary>
        private string BagRarityTemplate = string.Empty;
        private GameObject mCurrentRoom;
        private GameObject mCamera;
        /// <summary>
        /// The camera template's initial local position, saved once and added to each room's world
        /// position to place the camera relative to that room.
        /// </summary>
        private Vector3 cameraOffset;
        private GameObject bagFX;

        public GSGachaSequence(string storeId, List<GachaReward> rewards)
        {
            StoreId = storeId;
            mController = new GachaSequenceController(rewards);
            if (rewards.Count > 0)
            {
                BagRarityTemplate = rewards[0].GetVFXTemplate();
            }
        }

        public GachaSequenceController GetController()
        {
            return mController;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
        }

        /// <summary>
        /// Tears down in reverse: removes the room, pops the gacha camera pushed by
        /// TransitionToRoom, destroys it, then pops the controller.
        /// </summary>
        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            DestroyCurrentRoom();
            CameraDirector.PopCamera();
            mCamera?.Destroy();
            mController.Pop();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        private void DestroyCurrentRoom()
        {
            if (mCurrentRoom != null)
            {
                MultiPurposeRoomController.Instance?.DestroyRoom(mCurrentRoom);
                mCurrentRoom = null;
            }
        }

        /// <summary>
        /// The camera is created on first use only; each transition removes the old room, loads the
        /// new one, moves the camera to room position plus cameraOffset and replaces the top camera
        /// with it. Popping before pushing keeps a single gacha camera on the stack, which
        /// OnStateStopped pops.
        /// </summary>
        private void TransitionToRoom(GachaRoomState roomState)
        {
            if (mCamera == null)
            {
                mCamera = TemplateUtils.CreateObject(GameApplication.Instance.World.Root, "Templates/Gacha/GachaCamera.tx", CreateOptions.None);
                cameraOffset = mCamera.LocalPosition;
            }

            if (mCamera != null)
            {
                DestroyCurrentRoom();

                switch (roomState)
                {
                    case GachaRoomState.Blue:
                        mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
                        if (mCurrentRoom != null)
                        {
                            mCamera.WorldPosition = mCurrentRoom.WorldPosition + cameraOffset;
                        }
                        CameraDirector.PopCamera();
                        CameraDirector.PushCamera(mCamera.GetComponent<CameraComponent>());
                        break;
                    case GachaRoomState.White:
                        mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/GachaRoomContents.tx", "Templates/Rooms/GachaRoom.tx");
                        if (mCurrentRoom != null)
                        {
                            mCamera.WorldPosition = mCurrentRoom.WorldPosition + cameraOffset;
                        }
                        CameraDirector.PopCamera();
                        CameraDirector.PushCamera(mCamera.GetComponent<CameraComponent>());
                        break;
                    default:
                        break;
                }
                mController.RoomContents = mCurrentRoom;
            }
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            var freemium = FreemiumBarController.Instance;
            if (freemium != null)
            {
                freemium.TransitionTo(FreemiumBarVisualState.None);
            }

            TransitionToRoom(GachaRoomState.Blue);
            mController.AnimatePush();
            // The bag is only built when absent; since suspending destroys it, every resume
            // rebuilds it and replays its enter clip.
            if (mGachaBag == null)
            {
                mGachaBag = TemplateUtils.CreateObject(GameApplication.Instance.World.Root, "Templates/Gacha/" + StoreId + ".tx", CreateOptions.None);

                if (mGachaBag == null)
                {
                    mGachaBag = TemplateUtils.CreateObject(GameApplication.Instance.World.Root, "Templates/Gacha/GenericGachaBag.tx", CreateOptions.None);
                }
                // Placed at the camera, moved 2 units along its own negative Z axis and turned to
                // face the camera.
                mGachaBag.WorldTransform = mCamera.WorldTransform;
                mGachaBag.Translate(new Vector3(0, 0, -2), GameObject.Space.Object);
                mGachaBag.LookAt(mCamera);
                mGachaBagAnimator = mGachaBag.GetComponent<EmbeddedAnimatorComponent>();
                mGachaBagAnimator.Loop = false;
                mGachaBagAnimator.SetCurrentClip("enter");
                mGachaBagAnimator.EventHandlers += OnClipEnd;
                mController.OnSwipe += MController_OnSwipe;
            }
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            DestroyGachaBag();
            if (mController != null)
            {
                mController.OnSwipe -= MController_OnSwipe;
                mController.RemoveTutorialModule();
                mController.AnimatePop();
            }
        }

        /// <summary>
        /// Unhooks the animator handler before destroying the bag so no later clip event reaches
        /// it; calling this again does nothing since both fields are nulled.
        /// </summary>
        private void DestroyGachaBag()
        {
            if (mGachaBagAnimator != null)
            {
                mGachaBagAnimator.EventHandlers -= OnClipEnd;
                mGachaBagAnimator = null;
            }
            if (mGachaBag != null)
            {
                mGachaBag.Destroy();
                mGachaBag = null;
            }
        }

        /// <summary>
        /// Reacts only to clipEnd events: after enter it calls SwipeReady and loops the idle clip;
        /// after any slice_ clip it switches to the White room, shows the controller, starts the
        /// reward sequence and destroys the bag.
        /// </summary>
        private void OnClipEnd(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                if (mGachaBagAnimator.CurrentClipName == "enter")
                {
                    mController.SwipeReady();
                    mGachaBagAnimator.SetCurrentClip("idle");
                    mGachaBagAnimator.Loop = true;
                }
                else if (mGachaBagAnimator.CurrentClipName.Contains("slice_"))
                {
                    TransitionToRoom(GachaRoomState.White);
                    mController.SetVisibility(true);
                    mController.StartRewardSequence();

                    DestroyGachaBag();
                }
            }
        }

        /// <summary>
        /// Maps the swipe angle in degrees to one of four slice clips and a shader rotation in
        /// radians; ranges facing the opposite way reuse a clip and add pi. For example -90 gives
        /// slice_90 with -pi/2 + pi = pi/2, and 180 gives slice_0 with 2pi. Shared bounds go to the
        /// first matching branch, so 20 and -20 pick slice_0, and angles in no range, such as 65 or
        /// 130, keep the default slice_135 without the pi shift.
        /// </summary>
        private void SliceBag(float ogAngle, Vector2 cutPosition)
        {
            var materialsGO = mGachaBag.GetChildByName("Materials", false);
            var materials = materialsGO.GetComponents<MaterialComponent>();

            var modAngle = ogAngle * MathConstants.DEGREES_TO_RADIANS;

            float degreesAngle = (float)ogAngle;
            string clip = "slice_135";
            if (degreesAngle >= 160 || degreesAngle <= -160)
            {
                clip = "slice_0";
                modAngle += (float)Math.PI;
            }
            else if (degreesAngle >= -20 && degreesAngle <= 20)
            {
                clip = "slice_0";
            }
            else if (degreesAngle >= 20 && degreesAngle <= 60)
            {
                clip = "slice_45";
            }
            else if (degreesAngle >= -160 && degreesAngle <= -110)
            {
                clip = "slice_45";
                modAngle += (float)Math.PI;
            }
            else if (degreesAngle <= 110 && degreesAngle >= 70)
            {
                clip = "slice_90";
            }
            else if (degreesAngle >= -110 && degreesAngle <= -70)
            {
                clip = "slice_90";
                modAngle += (float)Math.PI;
            }
            else if (degreesAngle <= -20 && degreesAngle >= -70)
            {
                clip = "slice_135";
                modAngle += (float)Math.PI;
            }

            foreach (var m in materials)
            {
                m.SetPropertyValue("RotationAmount", modAngle);
                m.SetPropertyValue("SliceOffset", new Vector2(cutPosition.X, cutPosition.Y));
            }

            mGachaBagAnimator.SetCurrentClip(clip);
            mGachaBagAnimator.Loop = false;
            GameSoundManager.Instance.PlaySound("play_menu_shop_pack_open");
        }

        /// <summary>
        /// Turns the swipe into a screen-space segment and finds the point on it nearest the bag's
        /// projected center. That point is expressed relative to the bag's projected bounds; the
        /// bag is sliced only when both axes are within 0.65, after which this handler is removed
        /// so one bag is cut once.
        /// </summary>
        private void MController_OnSwipe(GestureEventArgs obj)
        {
            mController.RemoveTutorialModule();

            float gestureAngle = obj.Angle;
            // Adding 180 degrees reverses the gesture direction, so B below lies the gesture
            // distance from A against the gesture heading.
            float inverseRadian = (gestureAngle + 180) * MathConstants.DEGREES_TO_RADIANS;

            Vector2 line1 = new Vector2((float)Math.Cos(inverseRadian), (float)Math.Sin(inverseRadian));
            var parentSize = UIRootNode.Instance.ScaledBounds;
            Vector2 parentSizeVec = new Vector2(parentSize.Width, parentSize.Height);
            Vector2 centerPoint = mCamera.GetComponent<CameraComponent>().WorldToScreen(mGachaBag.WorldPosition, parentSizeVec);
            Vector2 A = obj.LocalPos;
            Vector2 B = A + line1 * obj.Distance;

            // Closest point on line segment vw to point p
            Vector2 v = B, w = A, p = centerPoint;

            Vector2 vw = w - v;
            Vector2 pv = p - v;

            var l2 = vw.LengthSq;

            var dot = vw.X * pv.X + vw.Y * pv.Y;
            // t is where the center projects along the segment from v (t = 0) to w (t = 1); values
            // outside are clamped to the nearer end, e.g. t = 1.4 gives w.
            var t = dot / l2;

            Vector2 projection;

            if (t < 0)
            {
                projection = v;
            }
            else if (t > 1)
            {
                projection = w;
            }
            else
            {
                projection = v + vw * t;
            }

            GameObject boundsGO = mGachaBag.GetChildByName("GachaBag_Bounds", true);
            var mesh = boundsGO.GetComponent<MeshComponent>();
            AxisBox3 worldBB = mesh.WorldBoundingBox;

            // Projects the bag position offset by half the bounding box extent; the screen
            // distance from the center to that point sets the scale used below.
            Vector2 bBBWorldPos = mCamera.GetComponent<CameraComponent>().WorldToScreen(mGachaBag.WorldPosition + (worldBB.Extent / 2), parentSizeVec);

            var bbsize = centerPoint - bBBWorldPos;
            // Divides each axis by that scale and halves it; a cut through the exact center gives
            // (0, 0), and the absolute values are then checked against 0.65.
            Vector2 posInBBSpace = (Vector2)(projection - centerPoint) / (Vector2)bbsize / 2;

            Vector2 normalizedPos = new Vector2(Math.Abs(posInBBSpace.X), Math.Abs(posInBBSpace.Y));

            if (normalizedPos.X <= 0.65f && normalizedPos.Y <= 0.65f)
            {
                //apply the effect of the radity of the bag
                if (!string.IsNullOrEmpty(BagRarityTemplate))
                {
                    bagFX = TemplateUtils.CreateObject(GameApplication.Instance.World.Root, BagRarityTemplate, CreateOptions.None);
                    bagFX.WorldTransform = mCamera.WorldTransform;
                    bagFX.Translate(new Vector3(0, 0, -1), GameObject.Space.Object);
                    bagFX.WorldRotation = Quaternion.FromEulerDeg(new Vector3(90, 0, 0));
                    bagFX.GetComponent<EmbeddedAnimatorComponent>().EventHandlers += GSGachaSequence_EventHandlers;
                }

                SliceBag(gestureAngle, posInBBSpace);
                mController.OnSwipe -= MController_OnSwipe;
            }
        }

        private void GSGachaSequence_EventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                if (bagFX != null)
                {
                    bagFX.GetComponent<EmbeddedAnimatorComponent>().EventHandlers -= GSGachaSequence_EventHandlers;
                    bagFX.Destroy();
                    bagFX = null;
                }
            }
        }
    }
}
