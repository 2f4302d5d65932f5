/*
 * Runs a tutorial as a chain of steps, each a component whose child "Actions" object holds the
 * actions it runs together. InitSteps drops recovery-only steps and links each step's End to the
 * next step's Start, and the last one to Tutorial_End, which records soft or hard completion and
 * raises the tutorial's End. Recover swaps that chain for the steps allowed in recovery. A step
 * blocks input with a hook, waits its delay, optionally fades in and starts all its actions. Once
 * every action has ended, it destroys them, optionally fades out and raises End.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;
using Game.Components;
using Game.Components.UI;

namespace Game
{
    public class Tutorial : GameComponent
    {
        // Tutorial Steps must be in this list BEFORE they can be played, in the order they play
        [System.ComponentModel.Description("Ensure the steps are put into the collection in the order they are to excecute.")]
        public List<Step> Steps { get; set; } = new List<Step>();
        [System.ComponentModel.Description("Hard Completion means this tutorial will NEVER be repeated unless the profile is reset.")]
        public bool HardCompleteOnFinish { get; set; } = false;
        /// <summary>
        /// Prestart refreshes the notification manager only when this list is set.
        /// </summary>
        public List<NotificationType> AllowedNotificationTypes { get; set; } = null;
        public TutorialType TutorialType { get; set; }
        bool IsInit = false;
        public bool IsInRecovery { get; private set; } = false;
        public Step ActiveStep { get; private set; }
        /// <summary>
        /// True only when Start found the gateway failing; an empty step list alone leaves it
        /// false.
        /// </summary>
        public bool HasFailedGateway { get; private set; } = false;
        public TutorialRecoveryGateway Gateway { get; set; } = null;

        /// <summary>
        /// The steps actually chained: non-recovery-only steps normally, RunnableInRecovery steps
        /// after Recover; null until InitSteps runs.
        /// </summary>
        List<Step> UsableSteps;
        public event EventHandler End;

        public TutorialConditionsComponent Conditions { get; private set; }

        public class Step : GameComponent
        {
            public enum StartPermission
            {
                STANDARD_ONLY,
                RECOVERY_ONLY,
                STANDARD_AND_RECOVERY,
            }
            public StartPermission startPermission { get; set; } = StartPermission.STANDARD_ONLY;
            public event EventHandler End;
            /// <summary>
            /// Both RECOVERY_ONLY and STANDARD_AND_RECOVERY steps qualify.
            /// </summary>
            public bool RunnableInRecovery => startPermission != StartPermission.STANDARD_ONLY;
            public bool AgeGated { get; set; } = false;
            public int StepDelayMS { get; set; } = 0;
            public bool FadeIn { get; set; } = false;
            public int FadeInDurationMS { get; set; } = 0;
            public bool FadeOut { get; set; } = false;
            public int FadeOutDelayMS { get; set; } = 0;
            public int FadeOutDurationMS { get; set; } = 0;
            List<TutorialAction> Actions = new List<TutorialAction>();
            InputManager.InputHook InputHook = null;
            int ActionCount;
            bool isStarted = false;
            float mDelayTimer = 0f;
            public override void OnPostStart()
            {
                // Actions are the TutorialAction components on the child named Actions; a step
                // needs at least one, since with none OnActionEnd never fires and End is not
                // raised.
                Actions = GameObject.GetChildByName("Actions", false).GetComponents<TutorialAction>().ToList();
            }

            public override void OnUpdate()
            {
                if (isStarted)
                {
                    // With StepDelayMS 500 and 16 ms frames, the actions start on the 32nd update,
                    // at 512 ms accumulated.
                    mDelayTimer += World.DeltaTime.Milliseconds;

                    if (mDelayTimer >= StepDelayMS)
                    {
                        TryStartActions();
                        isStarted = false;
                    }
                }
            }

            protected override void OnDestroy()
            {
                Actions.ForEach(a => a.Destroy());
            }

            /// <summary>
            /// Tears a step down without raising End: it detaches and destroys its actions, cancels
            /// a pending delay, unhooks both fade callbacks, runs zero-length fades, clears the
            /// topmost render list and drops the input hook.
            /// </summary>
            public void Kill()
            {
                foreach (var action in Actions)
                {
                    action.End -= OnActionEnd;
                    action.Destroy();
                }
                isStarted = false;
                mDelayTimer = 0f;
                TutorialUIController.Instance.OnFadeInComplete -= StartActions;
                TutorialUIController.Instance.FadeIn(0);
                TutorialUIController.Instance.OnFadeOutComplete -= Instance_OnFadeOutComplete;
                TutorialUIController.Instance.FadeOut(0, 0);

                var swf = Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

                if (swf != null)
                {
                    swf.ClearTopmostRenderList();
                }
                InputHook?.Dispose();
                InputHook = null;
            }

            public void Start(object sender, EventArgs e)
            {
                // Reached through the End chain, an age-gated step is skipped for players who are
                // not age-restricted; it still raises End, so the chain moves on.
                if (AgeGated)
                {
                    if (!PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
                    {
                        Instance_OnFadeOutComplete();
                        return;
                    }
                }
                Start();
            }

            private void TryStartActions()
            {
                if (FadeIn)
                {
                    TutorialUIController.Instance.OnFadeInComplete += StartActions;
                    TutorialUIController.Instance.FadeIn(FadeInDurationMS);
                }
                else
                {
                    StartActions();
                }
            }


            private void StartActions()
            {
                TutorialUIController.Instance.OnFadeInComplete -= StartActions;
                // The hook from PreStart is dropped here, so input stays blocked only through the
                // delay and the fade-in.
                InputHook?.Dispose();
                InputHook = null;
                Actions.ForEach(action =>
                {
                    // Subscribing before StartAction matters, because several actions call
                    // EndAction inside Create and would otherwise go uncounted.
                    action.End += OnActionEnd;
                    action.StartAction();
                });
            }

            public void PreStart()
            {
                // Creates the hook only once, so Tutorial.Prestart can install it early and Start
                // reuses it.
                if (InputHook == null) InputHook = new InputManager.InputHook(InputOverride, 60, World);
            }
            public void Start()
            {
                // Resetting the count lets a step run again after an earlier run.
                ActionCount = 0;
                PreStart();
                if (StepDelayMS == 0)
                {
                    TryStartActions();
                }
                else
                {
                    isStarted = true;
                    mDelayTimer = 0f;
                }
            }
            private bool InputOverride(InputEvent inputEvent)
            {
                return true;
            }
            private void OnActionEnd(object sender, EventArgs e)
            {
                // Each action is unsubscribed after it is counted, so a repeated EndAction from it
                // adds nothing. With three actions, the third End reaches a count of 3 and
                // finishes the step.
                ActionCount++;

                if (ActionCount >= Actions.Count)
                {
                    foreach (var action in Actions) action.Destroy();
                    if (FadeOut)
                    {
                        // Input is blocked again for the fade-out and released in
                        // Instance_OnFadeOutComplete.
                        InputHook = new InputManager.InputHook(InputOverride, 60, World);
                        TutorialUIController.Instance.OnFadeOutComplete += Instance_OnFadeOutComplete;
                        TutorialUIController.Instance.FadeOut(FadeOutDurationMS, FadeOutDelayMS);
                    } else
                    {
                        Instance_OnFadeOutComplete();
                    }
                }

                (sender as TutorialAction).End -= OnActionEnd;
            }

            /// <summary>
            /// Shared finish path for a step: after a fade-out, with no fade, or for a skipped
            /// age-gated step.
            /// </summary>
            private void Instance_OnFadeOutComplete()
            {
                var swf = Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();

                if (swf != null)
                {
                    swf.ClearTopmostRenderList();
                }
                InputHook?.Dispose();
                InputHook = null;
                TutorialUIController.Instance.OnFadeOutComplete -= Instance_OnFadeOutComplete;
                End?.Invoke(this, EventArgs.Empty);
            }

            public Step() { }
        }

        public Tutorial() { }

        public override void OnPostStart()
        {
            Conditions = GameObject.GetComponent<TutorialConditionsComponent>();
            InitSteps();
        }

        public void InitSteps()
        {
            if (IsInit) return;
            // Steps A (standard), B (recovery-only) and C (both) chain as A, then C, then
            // Tutorial_End.
            UsableSteps = Steps.Where(s => s.startPermission != Step.StartPermission.RECOVERY_ONLY).ToList();

            for (int i = 0; i < UsableSteps.Count; i++)
            {
                if (i < UsableSteps.Count - 1)
                {
                    UsableSteps[i].End += UsableSteps[i + 1].Start;
                }
                else
                {
                    UsableSteps[i].End += Tutorial_End;
                }
            }
            IsInit = true;
        }

        public bool ConditionsMet(RequiredScreen requiredScreen, string activeMinifigId)
        {
            // An already completed tutorial never meets its conditions; otherwise the conditions
            // component on the same object decides.
            if (!TutorialManager.Instance.IsTutorialCompleted(TutorialType))
            {
                return Conditions.IsConditionsMet(requiredScreen, activeMinifigId);
            }
            return false;
        }

        private void Tutorial_End(object sender, EventArgs e)
        {
            if (HardCompleteOnFinish) TutorialManager.Instance.HardCompleteTutorial(TutorialType);
            else TutorialManager.Instance.SoftCompleteTutorial(TutorialType);
            End?.Invoke(this, e);
        }

        /// <summary>
        /// Must follow InitSteps, because it unhooks the old chain before rebuilding, so no step
        /// starts two successors. With the steps from the example above, recovery chains B, then C,
        /// then Tutorial_End.
        /// </summary>
        public void Recover()
        {
            for (int i = 0; i < UsableSteps.Count; i++)
            {
                if (i < UsableSteps.Count - 1)
                {
                    UsableSteps[i].End -= UsableSteps[i + 1].Start;
                }
                else
                {
                    UsableSteps[i].End -= Tutorial_End;
                }
            }

            UsableSteps.Clear();
            UsableSteps = Steps.Where(s => s.RunnableInRecovery).ToList();

            for (int i = 0; i < UsableSteps.Count; i++)
            {
                if (i < UsableSteps.Count - 1)
                {
                    UsableSteps[i].End += UsableSteps[i + 1].Start;
                }
                else
                {
                    UsableSteps[i].End += Tutorial_End;
                }
            }

            IsInRecovery = true;
        }

        public void Prestart(bool applyInputHook)
        {
            // Installing the first step's hook early blocks input before Start is called.
            if (UsableSteps.Any() && applyInputHook)
            {
                UsableSteps.First().PreStart();
            }

            if (AllowedNotificationTypes != null)
            {
                NotificationManager.Instance.Refresh();
            }
        }
        public void Start()
        {
            // A missing gateway counts as passed.
            var result = Gateway?.GatewayPassed() ?? true;

            if (UsableSteps.Any() && result)
            {
                ActiveStep = UsableSteps.First();
                ActiveStep.Start();
            }
            else
            {
                // An empty usable list or a failed gateway still ends the tutorial through
                // Tutorial_End, so it is marked completed.
                HasFailedGateway = !result;
                Tutorial_End(this, EventArgs.Empty);
            }
        }

        public void Kill()
        {
            // Kills every configured step, including steps outside the current chain.
            foreach (var s in Steps)
            {
                s.Kill();
            }
        }
    }
}
