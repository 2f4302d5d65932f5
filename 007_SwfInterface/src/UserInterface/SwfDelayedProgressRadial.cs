/*
 * Reuses the delayed progress bar's timer and start/finish flow for a circular bar, drawing fill,
 * tail and an optional lead clip as arcs through UIGraphics.DrawCircleProgress. Progress is
 * tracked as three fractions. The lead jumps to the target, the fill grows toward it by 0.02 per
 * tick, and the tail shrinks by the same step toward the fill; a target below the current fill
 * moves the fill there at once. The base layout step does nothing here. A run ends once the tail
 * fraction is below the fill fraction, and all three are then set to the lead value.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    public class SwfDelayedProgressRadial : SwfDelayedProgressBar
    {
        /// <summary>
        /// Optional clip marking the target arc ahead of the fill.
        /// </summary>
        protected DisplayObject Lead { get; set; }

        public SwfDelayedProgressRadial() : base()
        {
            // The base constructor's PositionElements call already used this class's empty
            // override, so no rectangular tail was made; the tail comes from the "tail" child or
            // from GenerateTailIfEmpty.
            Tail = GetTailClip();
            Lead = GetLeadClip();
            GenerateTailIfEmpty();
        }
        /// <summary>
        /// Use this if you have UI asset group that can swap backers in/out and you need to explicitly set the assets.
        /// </summary>
        public SwfDelayedProgressRadial(DisplayObject fill, DisplayObject tail = null, DisplayObject lead = null) : base(null, fill)
        {
            Tail = tail;
            Lead = lead;
            GenerateTailIfEmpty();
        }

        void GenerateTailIfEmpty()
        {
            if (Tail == null && Fill != null)
            {
                Tail = GenerateTail(Fill);
                // Inserted at the fill's index so it draws beneath the fill.
                Fill.Parent.AddChildAt(Tail, GameMath.Max(Fill.Parent.GetChildIndex(Fill), 0));
            }
        }

        DisplayObject GetTailClip()
        {
            var tail = GetChildByName("tail");
            LogUtils.Assert(tail != null, "Tail Clip not found.");

            return tail;
        }
        DisplayObject GetLeadClip()
        {
            var lead = GetChildByName("lead");
            LogUtils.Assert(lead != null, "Lead Clip not found.");

            return lead;
        }

        protected override bool GetHasNeededParts()
        {
            return Fill != null;
        }

        protected override bool GetIsTailCaughtUpToFill()
        {
            // The base keeps animating while this is true. Tail 0.6 with fill 0.4 keeps going; a
            // tail below the fill ends the run.
            return mTailPercent >= mFillPercent;
        }

        float mLeadPercent = 0f;
        float mFillPercent = 0f;
        float mTailPercent = 0f;
        /// <summary>
        /// Step per tick for both fill growth and tail shrink; a full circle takes 50 ticks.
        /// </summary>
        float mFillByPercent = 0.02f;

        /// <summary>
        /// Called from the base start step with End. The lead always moves to the target, but only
        /// a decrease moves the fill there immediately, leaving the tail above it to shrink; an
        /// increase lets the fill grow in UpdateTail.
        /// </summary>
        protected override void UpdateFillPercent(float progress)
        {
            UpdateLead(progress);
            if (progress < mFillPercent)
            {
                UpdateFill(progress);
            }
        }

        protected override void UpdateTailToFillPercent()
        {
            // Snaps all three fractions to the lead value, redraws tail and fill there and hides
            // the lead.
            mTailPercent = mFillPercent = mLeadPercent;
            UIGraphics.DrawCircleProgress(Tail, mFillPercent, -90, 2f);
            UIGraphics.DrawCircleProgress(Fill, mFillPercent, -90, 2f);
            if (Lead != null)
                Lead.Alpha = 0;
        }

        protected override void UpdateTail(float progress)
        {
            progress = GameMath.Clamp(progress, 0, 1);

            // Example: lead 0.5 and fill 0.44 give min(0.5, 0.46) = 0.46; the lead is hidden once
            // the fill reaches it.
            if (mFillPercent < mLeadPercent)
            {
                mFillPercent = GameMath.Min(mLeadPercent, mFillPercent + mFillByPercent);
                UIGraphics.DrawCircleProgress(Fill, mFillPercent, -90, 2f);
                if (Lead != null)
                    Lead.Alpha = (mFillPercent >= mLeadPercent) ? 0 : 1;
            }
            if (mTailPercent > mFillPercent)
            {
                mTailPercent = GameMath.Max(0, mTailPercent - mFillByPercent);
                UIGraphics.DrawCircleProgress(Tail, mTailPercent, -90, 2f);
                // Hidden once less than one step remains.
                Tail.Alpha = mTailPercent < mFillByPercent ? 0 : 1;
            }

            InvokeOnUpdate(progress);
        }

        void UpdateFill(float progress)
        {
            UIGraphics.DrawCircleProgress(Fill, progress, -90, 2f);
            mFillPercent = mLeadPercent = progress;
        }

        void UpdateLead(float progress)
        {
            UIGraphics.DrawCircleProgress(Lead, progress, -90, 2f);
            mLeadPercent = progress;
        }        

        protected override void PositionElements()
        {
            //Do nothing. No need to position the circle bar.
        }

        protected override DisplayObject GenerateTail(DisplayObject fill)
        {
            Sprite newTail = new Sprite();
            newTail.Graphics.BeginFill(0xFFFFFF);
            newTail.Graphics.DrawCircle(0, 0, fill.Width / 2f);
            newTail.Graphics.EndFill();

            newTail.X = fill.X;
            newTail.Y = fill.Y;

            return newTail;
        }

        /// <summary>
        /// Clears the tail arc at the start instead of sizing it like the base version.
        /// </summary>
        protected override void OnProgressStart(object sender, CSProgressBar.ProgressBarEventArgs e)
        {
            UIGraphics.DrawCircleProgress(Tail, 0, -90, 2f);
        }
    }
}
