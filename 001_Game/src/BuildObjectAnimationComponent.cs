/*
 * Drives one town-square building through the locked, buildable and built stages, swapping which
 * template object is shown under the building's node. Setup picks the stage from the forced state,
 * the saved flagged event and the unlocked feature, then builds the matching objects. Play starts
 * the build-up animation, VFX and minifig clip, while OnUpdate tilts the main camera along Curve
 * until the trigger point and then calls BuildComplete. Completion moves the component to Built,
 * which flags the event locally and on the server. ForcedState is shared by these steps so that a
 * forced stage ignores saved progress until the sequence ends.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using Common;
using Ixtarex.Templates;
using System.Linq;
using Game.Components;
using Game.Components.UI;

namespace Game
{
	[Component("Minifig/Animation/BuildObjectAnimation", false)]
	public class BuildObjectAnimationComponent : GameComponent
	{
		/// <summary>
		/// Stages only move forward through SetState: once Built, further SetState calls are
		/// ignored.
		/// </summary>
		public enum BuildState
		{
			Locked,
			Buildable,
			Built
		}


		/// <summary>
		/// Seconds since Play began; reset to zero when the camera sway finishes.
		/// </summary>
		float totalTime = 0;
		/// <summary>
		/// Length of the build animator's current clip in seconds, taken when the build-up starts.
		/// </summary>
		float cameraAnimationLength = 0;
		public BuildState CurrentState { get; private set; } = BuildState.Locked;

		GameObject IdleVFXObject = null;

		public TownSquareObjectType BuildingType { get; set; }

		[FileName("Locked Object", "*.tx")]
		public string LockedTemplate { get; set; }
		[FileName("Build Object", "*.tx")]
		public string ToBuildTemplate { get; set; }
		[FileName("Complete Object", "*.tx")]
		public string CompleteTemplate { get; set; }

		[FileName("VFX", "*.tx")]
		public string BuildUpVFX { get; set; }
		[FileName("VFX", "*.tx")]
		public string IdleBuildableVFX { get; set; }
		[FileName("VFX", "*.tx")]
		public string BuildCompleteVFX { get; set; }
		/// <summary>
		/// Fraction of the clip after which the camera sway stops and completion begins; with a 2 s
		/// clip and 0.87 that is after 1.74 s.
		/// </summary>
		[Range(0, 1)]
		public float TriggerBuildVFXAtAnimationPercent { get; set; } = 0.87f;

		[FileName("Minifig", "*.tx")]
		public GameObject MinifgObject { get; set; }

		public string MinifigPostAnimation { get; set; }
		public string MinifigAnimation { get; set; }
		public string MinifigFinalAnimation { get; set; }

		public FlaggedEventsType EventToFlagOnCompletion { get; set; }

		bool bIsPlaying = false;

		/// <summary>
		/// Set by ForceState so Setup ignores saved profile progress; cleared once the chosen stage
		/// has been set up or the build sequence has finished.
		/// </summary>
		bool ForcedState = false;

		private Ixtarex.Engine.Curve curve;
		/// <summary>
		/// Maps elapsed fraction of the clip (0 to 1) to an interpolation weight between Values.Min
		/// and Values.Max.
		/// </summary>
		public Ixtarex.Engine.Curve Curve
		{
			get
			{
				return curve;
			}
			set
			{
				curve = value;

				// Assigning null stores a straight line from (0,0) to (1,1), so the weight grows
				// evenly with elapsed time.
				if (curve == null)
				{
					curve = new Ixtarex.Engine.Curve();
					curve.Add(Vector2.Zero, CurveInterpolation.Linear);
					curve.Add(Vector2.One, CurveInterpolation.Linear);

				}
			}
		}
		/// <summary>
		/// Pitch offset range in degrees added to the camera's starting rotation during the
		/// build-up.
		/// </summary>
		public Range<float> Values { get; set; }

		/// <summary>
		/// Camera rotation captured in PlayBuildUp and restored when the sway ends.
		/// </summary>
		private Quaternion OriginalRotation;

		GameObject Locked;
		GameObject BuildObject;
		GameObject CompleteObject;

		public BuildCompleteDelegate OnBuildComplete;
		public delegate void BuildCompleteDelegate();

		public void SetState(BuildState newState)
		{
			// Built is final, and repeating the current stage does nothing, which also stops the
			// nested SetState(Built) call from Setup from running twice.
			if (CurrentState == BuildState.Built || newState == CurrentState)
				return;


			CurrentState = newState;

			if (CurrentState == BuildState.Built)
			{
				// When reaching Built before any objects exist, Setup runs with CurrentState
				// already Built, so it creates only the complete object.
				if (CompleteObject == null)
					Setup();

				PutInBuiltState();

                // The completion flag is recorded in the local profile first; the server call is
                // started without waiting for its result.
                PlayerProfile.Instance.FlaggedEventsData.CompleteEvent(EventToFlagOnCompletion);
                TorNetServerManager.Instance.SendCompleteFlaggedEvent(EventToFlagOnCompletion).FireAndForgetTask();
            }
        }

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (bIsPlaying)
			{
				// Camera sway runs only between Play and the trigger point.
				totalTime += World.DeltaTime.Seconds;

				if (totalTime <= 0)
				{
					return;
				}

				// Reaching the trigger fraction ends the sway: camera rotation is restored, a
				// full-strength shake is added if the camera has one, and completion starts.
				if (totalTime >= cameraAnimationLength * TriggerBuildVFXAtAnimationPercent)
				{
					World.MainCamera.GameObject.LocalRotation = OriginalRotation;
					totalTime = 0;
					bIsPlaying = false;

					var cameraShake = World.MainCamera.GameObject.GetComponent<CameraShakeComponent>();
					if (cameraShake != null)
					{
						cameraShake.AddTrauma(1.0f);
					}

					BuildComplete();
					return;
				}

				// Example: totalTime 1 s of a 2 s clip gives Curve at 0.5; with the default linear
				// curve and Values 0..10 the camera pitches 5 degrees above its start.
				float time = Curve.Evaluate(totalTime / cameraAnimationLength);
				float result = GameMath.Lerp(Values.Min, Values.Max, time);

				Quaternion orientation = Quaternion.FromEulerDeg(new Vector3(result, 0, 0) + OriginalRotation.EulerDeg);

				World.MainCamera.GameObject.LocalRotation = orientation;
			}
		}

		/// <summary>
		/// Resetting to Locked first lets SetState accept any new stage, even after Built; forcing
		/// Locked itself is therefore a no-op in SetState.
		/// </summary>
		public void ForceState(BuildState newState)
        {
            ForcedState = true;
            CurrentState = BuildState.Locked;
            SetState(newState);
        }

        /// <summary>
        /// Objects from a previous Setup are destroyed first so repeated calls do not stack copies.
        /// </summary>
        public void Setup()
        {
            CompleteObject?.Destroy();
            BuildObject?.Destroy();
            Locked?.Destroy();

            var flaggedEventsProfileData = PlayerProfile.Instance?.FlaggedEventsData;

            // A completed flagged event counts as built only when the stage is not forced.
            if (CurrentState == BuildState.Built || (flaggedEventsProfileData.IsEventComplete(EventToFlagOnCompletion) && !ForcedState))
            {
				CompleteObject = TemplateUtils.CreateObject(TownSquareBuildObjectManager.Instance.GetCorelatingBuildingNode(GameObject.Name), CompleteTemplate);
				SetState(BuildState.Built);
                ForcedState = false;
            }
            else
            {
                // Without a current visual profile the building falls through to the locked
                // object.
                TownSquareVisualProfile profile = TownSquareVisualProfileManager.Instance.GetProfile(TownSquareVisualsController.Instance.CurrentProfileId);
                if (profile != null)
                {
                    if (CurrentState == BuildState.Buildable || (PlayerProfile.Instance.HasUnlockedTownSquareFeature(BuildingType) && !ForcedState))
                    {

						GameObject parentNode = TownSquareBuildObjectManager.Instance.GetCorelatingBuildingNode(GameObject.Name);

						BuildObject = TemplateUtils.CreateObject(parentNode, ToBuildTemplate);
                        
                        // The build animation is frozen on its first frame with looping off, so it
                        // waits for Play to set TimeScale back to 1.
                        BuildObject.Children.First().GetComponent<EmbeddedAnimatorComponent>().TimeScale = 0;
                        BuildObject.Children.First().GetComponent<EmbeddedAnimatorComponent>().TimeMS = 0;
                        BuildObject.Children.First().GetComponent<EmbeddedAnimatorComponent>().Loop = false;

                        // The finished building is created now but kept disabled until it is
                        // needed.
                        CompleteObject = TemplateUtils.CreateObject(parentNode, CompleteTemplate);

                        if (CompleteObject != null)
                            CompleteObject.Enabled = false;


                        // The idle effect hangs off the build object's first child and is removed
                        // when the build-up starts.
                        if (!String.IsNullOrWhiteSpace(IdleBuildableVFX))
                        {
                            IdleVFXObject = TemplateUtils.CreateObject(BuildObject.Children.First(), IdleBuildableVFX);
                        }

                        // ForcedState stays set in this branch; it is cleared later by
                        // BuildComplete or the minifig's final clip.
                        SetState(BuildState.Buildable);
                    }
                    else
                    {
						GameObject parentNode = TownSquareBuildObjectManager.Instance.GetCorelatingBuildingNode(GameObject.Name);

						Locked = TemplateUtils.CreateObject(parentNode, LockedTemplate);
                        Locked.Enabled = true;

                        SetState(BuildState.Locked);
                        ForcedState = false;
                    }
                }
                else
                {
					GameObject parentNode = TownSquareBuildObjectManager.Instance.GetCorelatingBuildingNode(GameObject.Name);

					Locked = TemplateUtils.CreateObject(parentNode, LockedTemplate);
                    Locked.Enabled = true;

                    SetState(BuildState.Locked);
                    ForcedState = false;
                }
            }
        }

        /// <summary>
        /// A second call while the sway runs is ignored; sign UI and mouse input stay off until
        /// completion re-enables mouse children.
        /// </summary>
        public void Play()
		{
			if (bIsPlaying)
				return;

			TownSquareController.Instance.SignUIVisibility = false;
			UIRootNode.Instance.MouseChildren = UIRootNode.Instance.MouseEnabled = false;
			PlayBuildUp();
			bIsPlaying = true;
		}

		private void PlayBuildUp()
		{
			var animator = BuildObject.Children.First().GetComponent<EmbeddedAnimatorComponent>();
			animator.Loop = false;
			animator.TimeScale = 1;

			// Clip length is reported in milliseconds; dividing by 1000 gives seconds to match
			// World.DeltaTime.
			cameraAnimationLength = animator.CurrentClipLength / 1000.0f;

			OriginalRotation = World.MainCamera.GameObject.LocalRotation;

			if (IdleVFXObject != null)
				IdleVFXObject.Destroy();

			if (!String.IsNullOrWhiteSpace(BuildUpVFX))
			{
				GameObject obj = TemplateUtils.CreateObject(BuildObject.Children.First(), BuildUpVFX);
				if (obj != null)
				{
					// The self-destroy component removes the effect once its longest animation
					// ends.
					VFXSelfDestroyComponent selfDestroy = obj.GetOrAddComponent<VFXSelfDestroyComponent>();
				}
			}
            if (MinifgObject != null)
            {
                MinifgObject.Enabled = true;
                // The minifig is moved under the "minifig_node" child of the build object's parent
                // so it plays at the building.
                MinifgObject.Parent = BuildObject.Parent.GetChildByName("minifig_node");

                var runtime = MinifgObject.GetComponent<RuntimeAnimationBinderComponent>();
                runtime.Loop = false;
                runtime.CurrentClipName = MinifigAnimation;
                // Starts the minifig's clip chain: build clip, then post clip, then the looping
                // final clip.
                runtime.EventHandlers += MinifigBuildAnimationComplete;
            }
		}

		/// <summary>
		/// Reached from OnUpdate when the sway hits the trigger fraction.
		/// </summary>
		private void BuildComplete()
		{
			if (!String.IsNullOrWhiteSpace(BuildCompleteVFX))
			{
				GameObject obj = TemplateUtils.CreateObject(BuildObject.Children.First(), BuildCompleteVFX);
				VFXSelfDestroyComponent selfDestroy = obj.GetOrAddComponent<VFXSelfDestroyComponent>();

				// With a completion effect, the rest of completion waits until that effect
				// destroys itself.
				selfDestroy.Destroying += x =>
				{
					UIRootNode.Instance.MouseChildren = true;

					OnBuildComplete?.Invoke();

					SetState(BuildState.Built);

					AchievementManager.Instance.UnlockDailies(BuildingType.ToString());
					AchievementManager.Instance.UnlockAchievements(BuildingType.ToString());

					TownSquareController.Instance?.OnTownSquareObjectClicked(BuildingType);
				};
			}
			else if (!ForcedState)
			{
				UIRootNode.Instance.MouseChildren = true;

				OnBuildComplete?.Invoke();

				SetState(BuildState.Built);

				AchievementManager.Instance.UnlockDailies(BuildingType.ToString());
				AchievementManager.Instance.UnlockAchievements(BuildingType.ToString());

				TownSquareController.Instance?.OnTownSquareObjectClicked(BuildingType);
			}

			
			// With no minifig there is no clip chain to clear ForcedState later, so it is cleared
			// here.
			if(MinifgObject == null)
            {
                ForcedState = false;
            }
		}

		public void PutInBuiltState()
		{
			if (CompleteObject != null)
			{
				// Hands the finished building object to the town-square controller.
				TownSquareController.Instance?.AddTownSquareBuildingObject(BuildingType, CompleteObject);
			}
		}

		private void MinifigAttentionAnimationComplete(object sender, AnimatorEventArgs e)
		{
			// Other animator events are ignored; only the clip end moves the chain on.
			if (e.Name == "clipEnd")
			{
				var runtime = MinifgObject.GetComponent<RuntimeAnimationBinderComponent>();
				// Unsubscribing before switching clips keeps this handler from reacting to the
				// final looping clip.
				runtime.EventHandlers -= MinifigAttentionAnimationComplete;

				runtime.Loop = true;
				runtime.CurrentClipName = MinifigFinalAnimation;
				// The minifig leaves the building's node for the town-square object, and the
				// forced flag is cleared as the last step of the sequence.
				MinifgObject.Parent = TownSquareController.Instance.GameObject;
                ForcedState = false;
            }
		}

		private void MinifigBuildAnimationComplete(object sender, AnimatorEventArgs e)
		{
			if (e.Name == "clipEnd")
			{
				var runtime = MinifgObject.GetComponent<RuntimeAnimationBinderComponent>();
				runtime.EventHandlers -= MinifigBuildAnimationComplete;

				// Swaps handlers so the next clip end goes to MinifigAttentionAnimationComplete.
				runtime.CurrentClipName = MinifigPostAnimation;
				runtime.EventHandlers += MinifigAttentionAnimationComplete;
			}
		}

	}
}
