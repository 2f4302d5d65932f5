/*
 * Drives one gear slot's pip on the minifig details menu. Setting MinifigId redraws the pip from
 * the player profile, Bounce plays a two-stage scale tween, and taps are forwarded through OnClick
 * with the slot. The Animation clip starts at "Init", plays from "Start" when a bounce begins on
 * an Equippable slot, and stops itself at "End".
 */
using System;
using Common;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using MinifigDetailsMenu = SwfInterface.MinifigDetailsMenu;
using UserInterface;
using static UserInterface.Easing;

namespace Game.Components.UI
{
    class GearPipController
    {
        /// <summary>
        /// Tag passed with every tween this class starts on the pip, grouping them under one value.
        /// </summary>
        const int kAnimationTag = 1295335;

        public string MinifigId
        {
            get { return mMinifigId; }
            set
            {
                // A null id is ignored, leaving the previous id and the pip display unchanged.
                if (value != null)
                {
                    mMinifigId = value;
                    var state = PlayerProfile.Instance.GetSlotState(mMinifigId, mSlot);
                    var gearItem = MinifigGearUtils.GetGearItem(mMinifigId, mSlot);
                    LogUtils.Assert(gearItem != null, "Unable to find gear item for " + mMinifigId + " in slot " + mSlot.ToString() + ".");

                    if (gearItem != null)
                    {
                        var gearpip = PlayerProfile.Instance.InventoryData.ItemCount(gearItem.StoreId);
                        CollectibleClipUtils.SwapCollectibleClip(mButton.GearPip.Placeholder, gearItem.StoreId);
                    }

                    // The frame label is the slot state's name, so the pip timeline needs one
                    // frame per state; the collectible art shows only when the slot is Complete.
                    mButton.GearPip.GotoAndStop(state.ToString());
                    mButton.GearPip.Placeholder.Visible = state == MinifigGear.SlotState.Complete;
                }
            }
        }

        public event Action<MinifigGear.Slots> OnClick;

        private MinifigDetailsMenu.GearPipButton mButton;
        private string mMinifigId;
        private MinifigGear.Slots mSlot;

        public GearPipController(MinifigGear.Slots slot, MinifigDetailsMenu.GearPipButton button)
        {
            mSlot = slot;
            mButton = button;

            // Sends the slot fixed at construction, so one listener can tell several pips apart.
            mButton.ButtonTap += (sender, args) => { if (OnClick != null) OnClick(mSlot); };
            mButton.Animation.AddFrameScript("End", clip => { clip.Stop(); });

            mButton.Animation.GotoAndStop("Init");
        }

        public void Bounce(int delayMS = 0, Action onComplete = null)
        {
            // The pip grows from 0.7 to 1.5 and fades in over 100 ms after the delay; on
            // completion it shrinks to 1 over 200 ms, then onComplete runs.
            var bounceIn = new TweenLiteArgs()
            {
                Delay = delayMS,
                ScaleX = 1.5f,
                ScaleY = 1.5f,
                Alpha = 1f,
                Ease = Quadratic.EaseOut
            };
            bounceIn.OnComplete = (source, value) =>
            {
                var bounceOut = new TweenLiteArgs()
                {
                    ScaleX = 1,
                    ScaleY = 1,
                    Ease = Quadratic.EaseIn
                };
                bounceOut.OnComplete = (source2, value2) => { if (onComplete != null) onComplete(); };
                TweenLite.To(source.Target, 200, bounceOut, kAnimationTag);
            };
            bounceIn.OnStart = (source, value) =>
            {
                // Until MinifigId is set there is no state to read, so no animation plays.
                if (mMinifigId != null)
                {
                    var state = PlayerProfile.Instance.GetSlotState(mMinifigId, mSlot);

                    if (state == MinifigGear.SlotState.Equippable)
                        mButton.Animation.GotoAndPlay("Start");
                }
            };

            mButton.GearPip.Alpha = 0;
            mButton.GearPip.ScaleX = mButton.GearPip.ScaleY = 0.7f;
            TweenLite.To(mButton.GearPip, 100, bounceIn, kAnimationTag);
        }
    }
}
