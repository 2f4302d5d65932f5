/*
 * Plays an ability's animation once the minifigs involved are ready, then reports that the attack
 * is done. PlayAnimationSequence stores the report and component per user and, if the main target
 * or the user is still moving or the user's previous animation is still running, subscribes to the
 * matching completion event and waits. Each completion handler unsubscribes and calls the private
 * overload, which repeats the same checks against the stored entry until nothing blocks. The
 * ability component's controller is then given the report and played, and when its sequence
 * completes AttackComplete is raised. State follows this flow from None through WaitingForMotion
 * or WaitingForPrevAnimation to Animating and back to None.
 */
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;

namespace Game
{
    public class ActionPhaseAbilityAnimator
    {
        private const bool kDebugMessages = false;

        /// <summary>
        /// Raised with the ability's user after that user's controller sequence finishes.
        /// </summary>
        public event System.EventHandler<MinifigAPController> AttackComplete;

        /// <summary>
        /// Keyed by user; a newer call for the same user replaces the older entry, and entries stay
        /// until ClearCurrentAbilityReportList.
        /// </summary>
        Dictionary<MinifigAPControllerFrontEnd, System.Tuple<AbilityReport, AbilityComponent>> CurrentAbilityReportList;

        public ActionPhaseAnimatorStateTypes State = ActionPhaseAnimatorStateTypes.None;

        /// <summary>
        /// Users waiting on a main target's movement, in the order they started waiting.
        /// </summary>
        private Queue<MinifigAPControllerFrontEnd> queuedUser = new Queue<MinifigAPControllerFrontEnd>();

        /// <summary>
        /// Users subscribed to their animation-end event, so the private overload does not subscribe twice.
        /// </summary>
        private HashSet<MinifigAPControllerFrontEnd> usersWaitingOnAnimation = new HashSet<MinifigAPControllerFrontEnd>();

        public ActionPhaseAbilityAnimator()
        {
            CurrentAbilityReportList = new Dictionary<MinifigAPControllerFrontEnd, System.Tuple<AbilityReport, AbilityComponent>>();
        }

        /// <summary>
        /// Starts an ability animation controlled by the Ability Component
        /// </summary>
        /// <param name="ability">Ability Animation to be played</param>
        /// <param name="report">Relevant Meta Data for the ability</param>
        public void PlayAnimationSequence(AbilityComponent ability,AbilityReport report)
        {
            // The user must be a front-end controller; otherwise this is null and the motion check
            // below fails.
            MinifigAPControllerFrontEnd user = report.User as MinifigAPControllerFrontEnd;

            CurrentAbilityReportList[user] = new System.Tuple<AbilityReport, AbilityComponent>(report, ability);

            var mainTarget = report.MainTarget as MinifigAPControllerFrontEnd;
            bool userPlayingAnim = false;
            bool waitingForAnimation = false;

            if (mainTarget != null && mainTarget.bIsInMotion)
            {
                mainTarget.OnMovementComplete += OnTargetMotionComplete;
                userPlayingAnim = true;
                queuedUser.Enqueue(user);
                State = ActionPhaseAnimatorStateTypes.WaitingForMotion;
            }
            else if (user.bIsInMotion)
            {
                user.OnMovementComplete += OnUserMotionComplete;
                userPlayingAnim = true;
                State = ActionPhaseAnimatorStateTypes.WaitingForMotion;
            }
            else if (!user.AnimationController.bIsIdle)
            {
                user.AnimationController.OnAnimationEnded += OnUserAnimationComplete;
                usersWaitingOnAnimation.Add(user);
                waitingForAnimation = true;
                State = ActionPhaseAnimatorStateTypes.WaitingForPrevAnimation;
            }

            if (ability != null && !userPlayingAnim && !waitingForAnimation)
            {
                StartAbilityControllerSequence(user);
            }
        }

        /// <summary>
        /// Starts an ability animation controlled by the Ability Component
        /// </summary>
        /// <param name="user">User of the Ability</param>
        void PlayAnimationSequence(MinifigAPControllerFrontEnd user)
        {
            var mainTarget = CurrentAbilityReportList[user].Item1.MainTarget as MinifigAPControllerFrontEnd;
            bool userPlayingAnim = false;
            bool waitingForAnimation = false;

            if (mainTarget != null && mainTarget.bIsInMotion)
            {
                mainTarget.OnMovementComplete  += OnTargetMotionComplete;
                userPlayingAnim = true;
                queuedUser.Enqueue(user);
                State = ActionPhaseAnimatorStateTypes.WaitingForMotion;
            }
            else if (user.bIsInMotion)
            {
                user.OnMovementComplete  += OnUserMotionComplete;
                userPlayingAnim = true;
                State = ActionPhaseAnimatorStateTypes.WaitingForMotion;
            }
            else if (!user.AnimationController.bIsIdle)
            {
                if (usersWaitingOnAnimation.Add(user))
                {
                    user.AnimationController.OnAnimationEnded += OnUserAnimationComplete;
                }

                waitingForAnimation = true;

                State = ActionPhaseAnimatorStateTypes.WaitingForPrevAnimation;
            }

            if (CurrentAbilityReportList[user].Item2 != null && !userPlayingAnim && !waitingForAnimation)
            {
                StartAbilityControllerSequence(user);
            }
        }

        //End of the motion phase and we can do the actual ability.
        void OnTargetMotionComplete(object sender, MinifigAPController controller)
        {
            MinifigAPControllerFrontEnd user;
            (controller as MinifigAPControllerFrontEnd).OnMovementComplete  -= OnTargetMotionComplete;
            // Takes the oldest waiting user, whichever target raised the event.
            user = queuedUser.Dequeue();
            // Proceeds only if the target is no longer moving.
            if(!(controller as MinifigAPControllerFrontEnd).bIsInMotion)
                PlayAnimationSequence(user);
        }

        //End of the motion phase and we can do the actual ability.
        void OnUserMotionComplete(object sender, MinifigAPController controller)
        {
            (controller as MinifigAPControllerFrontEnd).OnMovementComplete  -= OnUserMotionComplete;
            if(!(controller as MinifigAPControllerFrontEnd).bIsInMotion)
                PlayAnimationSequence(controller as MinifigAPControllerFrontEnd);
        }

        //End of the previous animation and we can do the actual ability.
        void OnUserAnimationComplete(object sender, System.String s)
        {
            MinifigAPControllerFrontEnd user = sender as MinifigAPControllerFrontEnd;
            // Stays subscribed while more animations are queued, so the ability starts only after
            // the last one ends.
            if (user.AnimationController.bHasQueuedAnimations)
                return;

            user.AnimationController.OnAnimationEnded -= OnUserAnimationComplete;
            usersWaitingOnAnimation.Remove(user);
            PlayAnimationSequence(user);
        }

        /// <summary>
        /// Ends ability animation
        /// </summary>
        void EndAnimtionSequence(MinifigAPController user)
        {
            // Resets State before raising AttackComplete, so listeners see the animator as idle.
            State = ActionPhaseAnimatorStateTypes.None;
            AttackComplete?.Invoke(this, user);
        }

        void StartAbilityControllerSequence(MinifigAPControllerFrontEnd user)
        {
            AbilityComponent animation = CurrentAbilityReportList[user].Item2;
            if (animation.Controller == null)
                LogUtils.Error(animation.GameObject.Name + " is missing a controller reference");
            // Init must come before Play so the controller has the report and manager when it
            // plays.
            animation.Controller.Init(CurrentAbilityReportList[user].Item1, ActionPhaseManager.Instance);
            animation.Controller.OnSequenceComplete += AbilityControllerSequenceComplete;

            animation.Controller.Play();
            State = ActionPhaseAnimatorStateTypes.Animating;
        }

        void AbilityControllerSequenceComplete(MinifigAPController user)
        {
            // An empty list means nothing is waiting on a sequence, so the call is only logged.
            if (CurrentAbilityReportList.Count > 0)
            {
                var tuple = CurrentAbilityReportList[user as MinifigAPControllerFrontEnd];
                if (tuple == null)
                {
                    LogUtils.Error(string.Format("Animator trying to end sequence for {0}, but no current sequence is running", user));
                }
                else
                {
                    var report = tuple.Item1;
                    var component = tuple.Item2;
                    if (report != null && component != null)
                    {
                        // Unsubscribes before raising AttackComplete, so a controller that is
                        // played again does not call this handler twice.
                        component.Controller.OnSequenceComplete -= AbilityControllerSequenceComplete;
                        EndAnimtionSequence(report.User);
                    }
                }
            }
            else
            {
                LogUtils.Error(string.Format("Animator trying to end sequence for {0}, animator isn't waiting for ability to end", user));
            }
        }

        /// <summary>
        /// Entries are not removed when a sequence completes, so this is the only way to drop
        /// stored reports.
        /// </summary>
        public void ClearCurrentAbilityReportList()
        {
            CurrentAbilityReportList.Clear();
        }
    }
}
