/*
 * Drives a level-up slider widget: it shows the current and potential ranges as bars, and moves a
 * requested-progress bar and a drag handle by tweening them. The owner calls Init, sets limits
 * with SetLimit, and pushes values through SetProgress, SetLevel, SetMinMaxLevels and
 * SetExperience. User input comes back through the events. Input has two listener states. Idle
 * listens to the handle and the +/- buttons, and drag listens to stage move and end. Each state
 * swap removes the other state's handlers first, so no handler is subscribed twice. A drag records
 * its start positions, and every move or release turns the handle offset into a fraction of the
 * bar.
 */
using System;
using Game;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using SwfInterface;
using SwfInterface.LevelUpPanel;
using UserInterface;

namespace Game.Components.UI
{
    internal class LevelingWidgetController
    {
        /// <summary>
        /// Raised once when a drag is released, with the bar fraction of the clamped handle
        /// position.
        /// </summary>
        public event Action<float> OnChanged;
        /// <summary>
        /// Raised on every touch move during a drag, with the same kind of fraction as OnChanged.
        /// </summary>
        public event Action<float> OnDragging;
        /// <summary>
        /// Raised by SetExperience with the remaining-in-stash amount it was given.
        /// </summary>
        public event Action<Int64> OnSetXP;
        /// <summary>
        /// Raised during a drag whenever the handle has moved right of where the drag began.
        /// </summary>
        public event Action OnHitEndOfBar;
        public event Action OnRequestAddLevel;
        public event Action OnRequestDropLevel;

        /// <summary>
        /// Set only by SetLimit. SetProgress clamps to this range, and it decides when the +/-
        /// buttons disable.
        /// </summary>
        public float MinimumPercentage { get; private set; }
        public float MaximumPercentage { get; private set; }
        /// <summary>
        /// While true, TryPlayDragAnim does nothing. Init resets it to false.
        /// </summary>
        public bool BarIsAtMax { get; set; }
        public bool CheckForNotEnoughXP { get; set; } = true;

        public LevelingWidgetController(LevelingWidget widget)
        {
            mWidget = widget;
        }
		
        /// <summary>
        /// Kills any running progress and instruction tweens before re-enabling, so tweens from a
        /// previous use cannot finish onto the reset widget.
        /// </summary>
        public void Init(string storeId)
        {
            TweenMax.KillAllByTag(kProgressTweenTag);
            KillDragAnim();
            Enable();

            mWidget.XpUsedTF.SetText(Game.Localization.ENTRY.XP_USED);
            mWidget.MaxLevel.MaxTF.SetText(Game.Localization.ENTRY.MAX_LEVEL);
            mWidget.Handle.Btn.Instruction.TF.SetText(Game.Localization.ENTRY.DRAG_INSTRUCTION);
            // The instruction clip does not take touch input itself.
            mWidget.Handle.Btn.Instruction.MouseEnabled = mWidget.Handle.Btn.Instruction.MouseChildren = false;

            BarIsAtMax = false;
        }

        public void Enable()
        {
            // Removing before adding keeps repeated Enable calls from subscribing the handlers
            // twice.
            RemoveIdleListeners();
            AddIdleListeners();
            mWidget.IncreaseBtn.Disabled = mWidget.ReduceBtn.Disabled = false;
        }

        public void Disable()
        {
            RemoveIdleListeners();
            mWidget.IncreaseBtn.Disabled = mWidget.ReduceBtn.Disabled = true;
        }

        /// <summary>
        /// Converts the min/max fractions into widths for the Current and Potential bars. Both
        /// widths are floored at 1, and a width of exactly 1 hides that bar. When max is 0, min is
        /// forced to 0, so both bars hide.
        /// </summary>
        public void SetLimit(float min, float max)
        {
            if (max == 0)
            {
                min = 0f;
            }

            MinimumPercentage = GameMath.Clamp(min, 0f, 1f);
            MaximumPercentage = GameMath.Clamp(max, min, 1f);

            // Width divided by ScaleX gives the bar's unscaled size. Example: width 100 at scale
            // 0.5 gives barSize 200, so min 0.25 sets Current to 50.
            float barSize = mWidget.Current.Width / mWidget.Current.ScaleX;

            mWidget.Current.Width = GameMath.Max(1, GameMath.Min(barSize * min, barSize));
            mWidget.Potential.Width = GameMath.Max(1, GameMath.Min(barSize * max, barSize));

            mWidget.Current.Visible = mWidget.Current.Width > 1;
            mWidget.Potential.Visible = mWidget.Potential.Width > 1;
        }

        public void SetProgress(float progress, bool animate = true, int tweenDelay = 0, TweenDelegate completeFunc = null)
        {
            SetProgress(progress, -1, animate, tweenDelay, completeFunc);
        }

        /// <summary>
        /// Pass oldProgress of zero or more to snap the bar and handle to that fraction before
        /// tweening. The single-progress overload passes -1, which tweens from wherever they
        /// currently are.
        /// </summary>
        public void SetProgress(float newProgress, float oldProgress, bool animate = true, int tweenDelay = 0, TweenDelegate completeFunc = null)
        { 
            // enforce clamping within the min / max limits.
            newProgress = GameMath.Clamp(newProgress, 0f, 1f);
            newProgress = GameMath.Clamp(newProgress, MinimumPercentage, MaximumPercentage);

            float barSize = mWidget.Requested.Width / mWidget.Requested.ScaleX;
			
            if (oldProgress >= 0)
            {
                float oldWidth = GameMath.Max(1, barSize * oldProgress);
                
                mWidget.Requested.Width = oldWidth;
                mWidget.Handle.X = mWidget.Requested.X + oldWidth;
            }

            float distance = GameMath.Abs(newProgress - mWidget.Requested.ScaleX);
            // Tween time scales with the distance moved. Example: distance 0.5 gives 350, and
            // animate false gives 0, which applies at once.
            int tweenTime = animate ? (int)(700f * distance) : 0;

            float newWidth = GameMath.Max(1, barSize * newProgress);

            // Both tweens share kProgressTweenTag so Init can cancel them together, and only the
            // bar tween fires completeFunc.
            TweenLite.To(mWidget.Requested, tweenTime, new TweenLiteArgs
            {
                Width = newWidth,
                Delay = tweenDelay, 
                OnComplete = completeFunc
            }, kProgressTweenTag);

            // The handle tracks the right end of the Requested bar, which starts at Requested.X.
            TweenLite.To(mWidget.Handle, tweenTime, new TweenLiteArgs
            {
                X = mWidget.Requested.X + newWidth,
                Delay = tweenDelay
            }, kProgressTweenTag);
            
            // The +/- buttons disable when the clamped progress reaches the top or bottom limit.
            mWidget.IncreaseBtn.Disabled = newProgress >= MaximumPercentage;
            mWidget.ReduceBtn.Disabled = newProgress <= MinimumPercentage;
        }

        /// <summary>
        /// With animatePop, the label grows to 1.5x around its centre, swaps text at the peak and
        /// shrinks back. Otherwise it just sets the text.
        /// </summary>
        public void SetLevel(int expected, bool animatePop = false)
        {
            LevelRequirementTextField levelTF = mWidget.Handle.Btn.Level.TF;
            
            if (animatePop)
            {
                // Offsetting by minus half the unscaled size keeps the label centred on its
                // origin. Example: unscaled width 40 gives finalX -20 at scale 1 and -30 at scale
                // 1.5.
                float finalX = -(levelTF.Width / levelTF.ScaleX) / 2;
                float finalY = -(levelTF.Height / levelTF.ScaleY) / 2;

                TweenLite.To(levelTF, 80, new TweenLiteArgs
                {
                    X = finalX * 1.5f,
                    Y = finalY * 1.5f,
                    ScaleX = 1.5f,
                    ScaleY = 1.5f,
                    OnComplete = delegate
                    {
                        levelTF.SetText(expected);
                        TweenLite.To(levelTF, 150, new TweenLiteArgs
                        {
                            X = finalX,
                            Y = finalY,
                            ScaleX = 1,
                            ScaleY = 1
                        });
                    }
                });
            }
            else
            {
                levelTF.SetText(expected);
            }
        }

        /// <summary>
        /// Shows hardMax as the max-level label. The min and max values only affect the increase
        /// button.
        /// </summary>
        public void SetMinMaxLevels(int min, int max, int hardMax)
        {
            mWidget.MaxLevel.LevelTF.SetText(string.Format("{0}", hardMax));

            // check if we should disable the add level button.
            if (!mWidget.IncreaseBtn.Disabled)
            {
                mWidget.IncreaseBtn.Disabled = min >= max;
            }
        }

        public void SetExperience(Int64 spending, Int64 remainingInStash)
        {
            // The text colour depends on whether any XP is being spent, and negative spending is
            // shown as 0.
            mWidget.XpUsedAmountTF.TextColor = (uint)(spending == 0 ? 0xb996cd : 0xf0c350);
            mWidget.XpUsedAmountTF.SetText(GameMath.Max((float)spending, 0f));

            OnSetXP?.Invoke(remainingInStash);
        }

        /// <summary>
        /// Fades the instruction in while sliding it from 24 to 44 after a delay. It then slides on
        /// to 99 while fading out, and finally parks it at -36, the same rest state KillDragAnim
        /// sets.
        /// </summary>
        public void TryPlayDragAnim()
        {
            if (!BarIsAtMax)
            {
                // Restarting cancels any earlier run so the two chained tweens never overlap.
                TweenMax.KillAllByTag(kDragInstructionTweenTag);
                DragInstruction instructionMC = mWidget.Handle.Btn.Instruction;
                instructionMC.X = 24;
                instructionMC.Alpha = 0;

                TweenLite.To(instructionMC, 230, new TweenLiteArgs
                {
                    X = 44,
                    Alpha = 1,
                    Delay = 500,
                    OnComplete = delegate
                    {
                        TweenLite.To(instructionMC, 330, new TweenLiteArgs
                        {
                            X = 99,
                            Alpha = 0,
                            Delay = 200,
                            OnComplete = delegate
                            {
                                instructionMC.X = -36;
                            }
                        }, kDragInstructionTweenTag);
                    }
                }, kDragInstructionTweenTag);
            }
        }

        /// <summary>
        /// Any drag, button tap or Init stops the hint and hides it at its rest position.
        /// </summary>
        public void KillDragAnim()
        {
            TweenMax.KillAllByTag(kDragInstructionTweenTag);
            mWidget.Handle.Btn.Instruction.Alpha = 0;
            mWidget.Handle.Btn.Instruction.X = -36;
        }

        public void AnimateHandleWiggle()
        {
            // Plays the handle timeline once from its first frame instead of looping.
            mWidget.Handle.LoopTimeline = false;
            mWidget.Handle.GotoAndPlay(0);
        }

        /// <summary>
        /// Stores the stage touch X and the handle X at touch start. BroadcastProgress measures
        /// every later move from these two values.
        /// </summary>
        private void OnStartDrag(object sender, TouchEventArgs touchEvent)
        {
            mStartStageXPos = touchEvent.StagePos.X;
            mStartHandleXPos = mWidget.Handle.X;

            RemoveIdleListeners();
            // Move and end listen on the stage, so the drag keeps tracking after the touch leaves
            // the handle.
            AddDragListeners();
        }

        private void OnEndDrag(object sender, TouchEventArgs touchEvent)
        {
            RemoveDragListeners();
            AddIdleListeners();
            BroadcastProgress(touchEvent, true);
        }

        private void AddIdleListeners()
        {
            // Drag listeners are dropped first, so a widget enabled mid-drag returns to the idle
            // state only.
            RemoveDragListeners();

            mWidget.Handle.TouchBegin += OnStartDrag;
            mWidget.IncreaseBtn.ButtonTap += OnAddXP;
            mWidget.ReduceBtn.ButtonTap += OnReduceXP;
        }

        private void RemoveIdleListeners()
        {
            mWidget.Handle.TouchBegin -= OnStartDrag;
            mWidget.IncreaseBtn.ButtonTap -= OnAddXP;
            mWidget.ReduceBtn.ButtonTap -= OnReduceXP;
        }

        private void AddDragListeners()
        {
            mWidget.Stage.TouchMove += OnMove;
            mWidget.Stage.TouchEnd += OnEndDrag;
        }

        private void RemoveDragListeners()
        {
            mWidget.Stage.TouchMove -= OnMove;
            mWidget.Stage.TouchEnd -= OnEndDrag;
        }

        private void OnMove(object sender, TouchEventArgs touchEvent)
        {
            KillDragAnim();
            BroadcastProgress(touchEvent);
        }

        private void OnReduceXP(object sender, EventArgs e)
        {
            KillDragAnim();
            OnRequestDropLevel?.Invoke();
        }

        private void OnAddXP(object sender, EventArgs e)
        {
            KillDragAnim();
            OnRequestAddLevel?.Invoke();
        }

        private void BroadcastProgress(TouchEventArgs touchEvent, bool complete = false)
        {
            // Dividing by the UI root's absolute scale turns the stage-pixel offset into the
            // widget's local units.
            float difference = (touchEvent.StagePos.X - mStartStageXPos) / UIRootNode.Instance.AbsoluteScale.X;
            float handleX = mStartHandleXPos + difference;

            // The handle cannot go left of the Current bar's end or right of the Potential bar's
            // end.
            float clampHandlePosition = GameMath.Min(GameMath.Max(handleX, mWidget.Current.X + mWidget.Current.Width), mWidget.Potential.X + mWidget.Potential.Width); ;
            // Example: Bounds X 10, Width 200, handle at 110 gives (110-10)/200 = 0.5.
            float percentage = (clampHandlePosition - mWidget.Bounds.X) / mWidget.Bounds.Width;

            // Only a released drag commits the value through OnChanged. Moves only report
            // progress.
            if (complete)
            {
                OnChanged?.Invoke(percentage);
            }
            else
            {
                OnDragging?.Invoke(percentage);

                // if we are hitting the end of the bar.                
                if (difference > 0)
                {
                    OnHitEndOfBar?.Invoke();
                }
            }
        }

        /// <summary>
        /// Tags group tweens so TweenMax.KillAllByTag can cancel each group without touching other
        /// tweens.
        /// </summary>
        const int kProgressTweenTag = 636573574;
        const int kDragInstructionTweenTag = 57637955;

        LevelingWidget mWidget;

        /// <summary>
        /// Drag start positions, written by OnStartDrag and read by BroadcastProgress.
        /// </summary>
        float mStartHandleXPos;
        float mStartStageXPos;
    }
}
