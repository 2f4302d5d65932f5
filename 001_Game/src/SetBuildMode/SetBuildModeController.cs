/*
 * Drives a set build sequence inside a room. The stages are an unbuilt idle clip, a leaves
 * transition, a build-up the player scrubs by dragging, a camera move to the box art, and finally
 * the set info screen. Each stage starts from the previous stage's animator event handler or touch
 * handler, which detaches itself and attaches the next on the shared animator or the global touch
 * callback. The skip button sets mIsSkipping so the end of the build-up jumps straight to the
 * final pose instead of waiting for a tap or timer. OnUpdate must be called every frame to mirror
 * the animator time into the timeline UI. Dispose unhooks touch and timer handlers, destroys
 * spawned VFX and releases the room.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Game.Components;
using Game.Components.Set.SetBuildMode;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using System;
using Game.Components.UI;

namespace Game.SetBuildMode
{
    public class SetBuildModeController
    {
        private string mLegoSetStoreid = string.Empty;
        private BuildSequenceMenuController mViewController;
        private GameObject mBuildRoom;
        private GameObject mUnbuiltSet;
        /// <summary>
        /// VFX spawned during the sequence; they are destroyed on replay and in Dispose.
        /// </summary>
        private List<GameObject> mVFXObjects;
        private EmbeddedAnimatorComponent mAnimator;

        public static bool NormalBuildMode = false;
        
        /// <summary>
        /// Stage position where the current touch began. Each scrub measures horizontal drag from
        /// this point.
        /// </summary>
        private Vector2 mScrubTapPos;

        private EasyTimer mSkipButtonTimer;
        /// <summary>
        /// Wait before the box-art stage advances on its own if the player does not tap.
        /// </summary>
        private const int kSkipWaitTimeMS = 4000;
        private bool mIsSkipping = false;
        private Timer mAutoSkipBoxArtTimer = new Timer(kSkipWaitTimeMS);

        private World World
        {
            get { return GameApplication.Instance.World; }
        }

        /// <summary>
        /// Tries three camera child names in order and returns the first one found. If none exists
        /// it returns null, and SwitchToBuildCam then pushes no camera.
        /// </summary>
        private GameObject CurrentBuildCamObject {
            get { return mBuildRoom.GetChildByName("Camera001", false) ?? mBuildRoom.GetChildByName("Camera01_build_up", false) ?? mBuildRoom.GetChildByName("Camera001_build_up", false); }
        }

        private SetBuildModeVariables mBuildModeVariables
        {
            get { return SetBuildModeVariables.Instance; }
        }

        /// <summary>
        /// The room is fetched or created by the shared room controller under the template name. If
        /// that fails, the constructor returns early and the animator, view controller and VFX list
        /// stay unset.
        /// </summary>
        public SetBuildModeController(string storeId,string templateName)
        {
            mLegoSetStoreid = storeId;

            mBuildRoom = MultiPurposeRoomController.Instance.GetOrAddRoom(templateName,"Templates/Rooms/SetDetailsRoom.tx");
            LogUtils.Assert(mBuildRoom != null, "Unable to create build container.");
            if (mBuildRoom == null)
                return;

            SwitchToBuildCam();
            
            mVFXObjects = new List<GameObject>();

            // The result is dereferenced directly, so the store id must resolve to a set item.
            SetItem item = GameDatabase.Instance.TryGetSetItem(mLegoSetStoreid);
            mUnbuiltSet = TemplateUtils.CreateObject(mBuildRoom.Parent, item.UnbuiltSetTemplate);

            mAnimator = mBuildRoom.GetComponent<EmbeddedAnimatorComponent>();
            // The idle clip plays once without looping. Its first animator event reaches
            // StartAutumLeaves, which starts the rest of the sequence.
            mAnimator.CurrentClipName = "unbuilt_idle";
            mAnimator.TimeScale = 1.0f;
            mAnimator.Loop = false;
            mAnimator.EventHandlers += StartAutumLeaves;
            mAnimator.Time = 1.0f; //Force him into the current time which removes the starting snapping even though we just defined the clip and have to wait for the first update.

            mViewController = new BuildSequenceMenuController();
            mViewController.Push();
            mViewController.StoreId = mLegoSetStoreid;
            mViewController.OnSkipClicked += OnSkipRequested;
            mViewController.OnReplayClicked += OnReplayRequested;
            // The ending UI starts hidden. In this class it is shown again only on the skip path
            // of OnBuildUpComplete.
            mViewController.ToggleEndingVisibility(false, true);
        }

        /// <summary>
        /// Runs on any event of the idle clip and unhooks itself first, so it runs only once. It
        /// then switches to the leaves clip and spawns the first VFX 1320 ms later.
        /// </summary>
        private void StartAutumLeaves(object sender, AnimatorEventArgs e)
        {
            mAnimator.EventHandlers -= StartAutumLeaves;
            mAnimator.CurrentClipName = "autum_leaves_transition";

            EasyTimerManager.Instance.AddTimer(1320, () => //VFX Part 1
            {
                mVFXObjects.Add(TemplateUtils.CreateObject(mBuildRoom.Parent, "Templates/VFX/minifigs/vfx_set_build_sequence_part1.tx"));
            });

            // Attached after the clip switch so this handler watches the leaves clip's events.
            mAnimator.EventHandlers += OnAutumLeavesComplete;
        }

        private void OnAutumLeavesComplete(object sender, AnimatorEventArgs e)
        {
            // Other events are ignored. Only clipEnd removes the unbuilt model and starts the
            // build-up.
            if (e.Name == "clipEnd")
            {
                mAnimator.EventHandlers -= OnAutumLeavesComplete;
                mUnbuiltSet.Destroy();
                StartBuildUp();
            }
        }

        /// <summary>
        /// Also entered from replay, so the skip flag is cleared here. TimeScale 0 holds the clip
        /// still until Scrub sets a speed from the drag.
        /// </summary>
        private void StartBuildUp()
        {
            mIsSkipping = false;
            EnableScrubber();
            mViewController.ToggleTimelineVisibility(true);
            mViewController.ToggleWidgetVisibility(true);
            mAnimator.CurrentClipName = "build_up";
            mAnimator.TimeScale = 0f;
            mAnimator.EventHandlers += OnBuildUpComplete;
        }

        private void OnBuildUpComplete(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                // A time above zero is taken as the forward end of the clip. Otherwise the clip
                // ran back to its start, and the else branch rewinds to the first frame and
                // re-arms this same handler.
                if (mAnimator.Time > 0)
                {
                    mAnimator.TimeScale = 1.0f; //Loop ends at 0, therefore TimeScale is reset to normal to counteract.
                    mAnimator.EventHandlers -= OnBuildUpComplete; //Remove the handler since the clip is over.
                    DisableScrubber(); //Remove the listener for the time scrubbing of the animation.
                    mViewController.ToggleTimelineVisibility(false); //Hide the scrubber since we are done the sequence.
                    mVFXObjects.Add(TemplateUtils.CreateObject(mBuildRoom.Parent, "Templates/VFX/minifigs/vfx_set_build_sequence_part2.tx")); //VFX to cover the camera move.                                                                                                  
                    
                    // Skip path: jumps to the last frame of the box transition and shows set info
                    // at once, without waiting for a tap or the auto-skip timer.
                    if (mIsSkipping)
                    {
                        // go to the end
                        mAnimator.CurrentClipName = "box_transition";
                        mAnimator.TimeMS = mAnimator.GetClipLength(mAnimator.GetClipIndex("box_transition"));
                        mAnimator.FakeUpdate(0); // force update to avoid camera flicker
                        OnCameraMoveComplete_BoxArtPose(null, null);
                        mViewController.ToggleEndingVisibility(true, false);
                    }
                    else
                    {
                        //Show the Box Art Info and hide the skip button. Enable tapping to the player to skip the next timeline to the set info screen.
                        mViewController.ShowBoxInfo(true, true);
                        // Removing before adding keeps exactly one Tick handler attached when this
                        // branch runs again after a replay.
                        mAutoSkipBoxArtTimer.Tick -= MAutoSkipBoxArtTimer_Tick;
                        mAutoSkipBoxArtTimer.Tick += MAutoSkipBoxArtTimer_Tick;
                        mAutoSkipBoxArtTimer.Restart();
                        InputManagerComponent.Instance.TouchEventCallback += GotoBoxPose;
                    }
                }
                else
                {
                    mAnimator.EventHandlers -= OnBuildUpComplete; //Remove the handler since the clip is over.
                    mAnimator.TimeMS = 1;   //We set the time back to the first frame for the first clip.
                    mAnimator.TimeScale = 0f;    //Frame updates will not occur normally but on demand.
                    mAnimator.CurrentClipName = "build_up"; //Set the next clip, this is so called update due to the drawing pipeline in the new engine.
                    mAnimator.EventHandlers += OnBuildUpComplete; //On the next build up sequence end, we start here again.
                }
            }
        }

        /// <summary>
        /// Auto-advance after the wait. It detaches itself and the tap handler so only one of the
        /// two paths starts the box transition.
        /// </summary>
        private void MAutoSkipBoxArtTimer_Tick(object sender, EventArgs e)
        {
            mAutoSkipBoxArtTimer.Tick -= MAutoSkipBoxArtTimer_Tick;
            InputManagerComponent.Instance.TouchEventCallback -= GotoBoxPose;
            mAutoSkipBoxArtTimer.Stop();
            mAnimator.CurrentClipName = "box_transition";
            mAnimator.EventHandlers += OnCameraMoveComplete_BoxArtPose;
        }

        private void GotoBoxPose(TouchEventArgs obj)
        {
            // Touches are ignored unless the server state is Running. The other touch handlers of
            // the sequence use the same guard.
            if (TorNetServerManager.Instance.CurrentState != LorsaRa.ClientServerInterface.State.Running)
                return;

            if(obj.Type == TouchEventArgs.TouchType.TAP)
            {
                // A tap beats the auto-skip timer, so the timer's handler is detached before
                // starting the box transition.
                mAutoSkipBoxArtTimer.Tick -= MAutoSkipBoxArtTimer_Tick;
                InputManagerComponent.Instance.TouchEventCallback -= GotoBoxPose;
                mAnimator.CurrentClipName = "box_transition";
                mAnimator.EventHandlers += OnCameraMoveComplete_BoxArtPose;
            }
        }

        /// <summary>
        /// Reached from the box transition's animator event, or called directly with nulls on the
        /// skip path. It detaches itself, then waits for a touch to leave the sequence.
        /// </summary>
        private void OnCameraMoveComplete_BoxArtPose(object sender, AnimatorEventArgs e)
        {
            mAnimator.EventHandlers -= OnCameraMoveComplete_BoxArtPose;
            mViewController.ShowSetInfo(true, !mIsSkipping); //Show the Set Info and the CTA button at the bottom fwith a tween in if the player did not use the skip button. Otherwise load it in an instant.
            InputManagerComponent.Instance.TouchEventCallback += GotoInfoPose;
        }

        /// <summary>
        /// Unlike the other handlers this does not check the touch type, so any touch, including a
        /// touch begin, exits.
        /// </summary>
        private void GotoInfoPose(TouchEventArgs obj)
        {
            if (TorNetServerManager.Instance.CurrentState != LorsaRa.ClientServerInterface.State.Running)
                return;

            // Go backwards in the chain, fade out to black, and move to the info pose that should be presented.
            InputManagerComponent.Instance.TouchEventCallback -= GotoInfoPose;
            ExitState(null);
        }

        private void ShowBoxTransition(TouchEventArgs obj)
        {
            if (TorNetServerManager.Instance.CurrentState != LorsaRa.ClientServerInterface.State.Running)
                return;

            if (obj.Type == TouchEventArgs.TouchType.TAP)
            {
                InputManagerComponent.Instance.TouchEventCallback -= ShowBoxTransition;
                ExitState(obj);
            }
        }

        /// <summary>
        /// Takes a touch argument so it can also serve as a touch callback, which the first line
        /// detaches. The teardown runs inside the FadeToBlack delegate: restore the room rotation,
        /// pop the build camera, capture the tile position, pop this state and animate the details
        /// view.
        /// </summary>
        private void ExitState(TouchEventArgs obj)
        {
            InputManagerComponent.Instance.TouchEventCallback -= ExitState;
            FadeToBlackControllerComponent.Instance.FadeToBlack(delegate
            {
                // Rotate room back to its original orientation.
                mAnimator.GameObject.Parent.GetComponent<SmoothRotator>()?.RotateBackToOriginal(1f, null);

                // Move back up the stack, follow our pushes back down linearly.
                CameraDirectorComponent.Instance.PopCamera();

                // Captured before the state pop and handed to the details state, so its animation
                // starts from the tile.
                Vector2 tilePosition = mViewController.GetTilePosition();

                GameStateManager.Instance.PopIfTopmost<GSSetBuildMode>();
                GameStateManager.Instance.GetState<GSSetDetailsMode>()?.AnimateFromBuild(tilePosition);
            }, 250, 0);
        }

        public void OnUpdate()
        {
            // A null or destroyed animator stops updates. This covers both a constructor that
            // returned early and the state after Dispose.
            if (mAnimator?.Destroyed ?? true) return;

            float dist = World.DeltaTime.Milliseconds;
            // The timeline follows the animator time each frame, including while scrubbing.
            mViewController.Position = mAnimator.Time;
        }

        private void EnableScrubber()
        {
            InputManagerComponent.Instance.TouchEventCallback += OnBuildUpTouchAction;
        }

        private void DisableScrubber()
        {
            InputManagerComponent.Instance.TouchEventCallback -= OnBuildUpTouchAction;
        }

        /// <summary>
        /// BEGIN records the drag origin and MOVE scrubs relative to it. OUT scrubs with zero
        /// distance, which restores DefaultSpeed.
        /// </summary>
        private void OnBuildUpTouchAction(TouchEventArgs obj)
        {
            if (TorNetServerManager.Instance.CurrentState != LorsaRa.ClientServerInterface.State.Running)
                return;

            if (obj.Type == TouchEventArgs.TouchType.TAP)
            {
                // Cancelling the previous hide timer means the skip button stays until three
                // seconds after the last tap.
                mViewController.ToggleButtonVisibility(true);
                //hide the skip button after three seconds
                if (mSkipButtonTimer != null)
                    mSkipButtonTimer.Cancel();
                mSkipButtonTimer = EasyTimerManager.Instance.AddTimer(3000, () =>
                {
                    if (mViewController != null)
                    {
                        mViewController.ToggleButtonVisibility(false);
                    }
                });
            }
            else if (obj.Type == TouchEventArgs.TouchType.BEGIN)
            {
                mScrubTapPos = obj.StagePos;
            }
            else if (obj.Type == TouchEventArgs.TouchType.OUT)
            {
                Scrub(mScrubTapPos, mScrubTapPos);
            }
            else if (obj.Type == TouchEventArgs.TouchType.MOVE)
            {
                Scrub(mScrubTapPos, obj.StagePos);
            }
        }

        private void Scrub(Vector2 origin, Vector2 touchPos)
        {
            // Remove the icons from the screen, no matter what happened we start scrubbing.
            mViewController.ToggleWidgetVisibility(false);
            // Drags within MinimumMoveDistance, and drags shorter than one grid cell in either
            // direction, keep DefaultSpeed.
            float scrubAmt = mBuildModeVariables.DefaultSpeed;
            
            float dragDistance = touchPos.X - origin.X;
            if (Math.Abs(dragDistance) > mBuildModeVariables.MinimumMoveDistance)
            {
                // Drag is measured in grid cells, and the first cell in each direction is a dead
                // zone. For example, a 1080-wide screen with 6 subdivisions gives 180-unit cells.
                // A +400 drag is 2.22 cells, which becomes 1.22 extra and picks PositiveSpeeds[1].
                // A -200 drag is -1.11 cells, which becomes 0.11 and picks NegativeSpeeds[0].
                // Exactly -180 is not below -1 and keeps the default speed.
                float screenGridWidth = World.GetScreenSize().X / mBuildModeVariables.ScreenSubDivisions;
                float distanceDragged = dragDistance / screenGridWidth;
                if (distanceDragged < -1)
                {
                    scrubAmt = getNegativeScrubAmount(Math.Abs(distanceDragged) - 1);
                }
                else if (distanceDragged >= 1)
                {
                    scrubAmt = getPositiveScrubAmount(distanceDragged - 1);
                }
            }

            mAnimator.TimeScale = scrubAmt;
        }

        /// <summary>
        /// Floors the extra cells into an index and clamps to the last entry. For example, 7.5
        /// extra cells with four speeds gives index 3. An empty list indexes -1 and throws.
        /// </summary>
        private float getNegativeScrubAmount(float distanceDragged)
        {
            int distanceDraggedInt = (int)Math.Floor(distanceDragged);
            if (distanceDraggedInt < mBuildModeVariables.NegativeSpeeds.Count)
            {
                return mBuildModeVariables.NegativeSpeeds[distanceDraggedInt];
            }
            else
            {
                return mBuildModeVariables.NegativeSpeeds[mBuildModeVariables.NegativeSpeeds.Count - 1];
            }
        }

        /// <summary>
        /// Same lookup and clamping as the negative case, using PositiveSpeeds.
        /// </summary>
        private float getPositiveScrubAmount(float distanceDragged)
        {
            int distanceDraggedInt = (int)Math.Floor(distanceDragged);
            if (distanceDraggedInt < mBuildModeVariables.PositiveSpeeds.Count)
            {
                return mBuildModeVariables.PositiveSpeeds[distanceDraggedInt];
            }
            else
            {
                return mBuildModeVariables.PositiveSpeeds[mBuildModeVariables.PositiveSpeeds.Count - 1];
            }
        }

        /// <summary>
        /// The flag must be set before the clip-end event fires so OnBuildUpComplete takes its skip
        /// path.
        /// </summary>
        private void OnSkipRequested()
        {
            mIsSkipping = true;
            mAnimator.Time = 1.0f; //Time is being manipulated to hop to the end of the animation.
        }

        /// <summary>
        /// Pops the camera pushed earlier and pushes the build camera again, so net camera pushes
        /// stay balanced. StartBuildUp then clears the skip flag and re-arms scrubbing.
        /// </summary>
        private void OnReplayRequested()
        {
            CameraDirectorComponent.Instance.PopCamera();
            SwitchToBuildCam();
            // Destroy the VFX objects.
            if (mVFXObjects.Count > 0)
            {
                mVFXObjects.ForEach(obj => obj.Destroy());
            }
            mViewController.ToggleEndingVisibility(false, true);
            StartBuildUp();
        }

        /// <summary>
        /// Pushes and enables the camera only when a named child exists and has a camera component.
        /// Otherwise the camera stack is left unchanged.
        /// </summary>
        private void SwitchToBuildCam()
        {
            GameObject cameraObj = CurrentBuildCamObject;
            CameraComponent cameraComponent = cameraObj?.GetComponent<CameraComponent>();
            if (cameraComponent != null)
            {
                cameraObj.Enabled = true;
                CameraDirectorComponent.Instance.PushCamera(cameraComponent);
            }
        }

        /// <summary>
        /// Detaches every touch handler this class may attach; detaching one that was never
        /// attached has no effect. It also stops the auto-skip timer. Nulling the animator makes
        /// OnUpdate return early from then on.
        /// </summary>
        public void Dispose()
        {
            InputManagerComponent.Instance.TouchEventCallback -= GotoBoxPose;
            InputManagerComponent.Instance.TouchEventCallback -= GotoInfoPose;
            InputManagerComponent.Instance.TouchEventCallback -= OnBuildUpTouchAction;
            InputManagerComponent.Instance.TouchEventCallback -= ExitState;
            InputManagerComponent.Instance.TouchEventCallback -= ShowBoxTransition;

            mAutoSkipBoxArtTimer.Tick -= MAutoSkipBoxArtTimer_Tick;
            mAutoSkipBoxArtTimer.Stop();

            mAnimator = null;

            if (mVFXObjects.Count > 0)
            {
                mVFXObjects.ForEach(obj => obj.Destroy());
            }
            
            mViewController.AnimatePop();
            
            // The null-conditional call tolerates a missing room controller.
            MultiPurposeRoomController.Instance?.DestroyRoom(mBuildRoom);
        }
    }
}
