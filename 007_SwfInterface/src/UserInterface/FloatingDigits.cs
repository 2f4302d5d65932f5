/*
 * Shows a signed number as a row of text fields, one field for the sign and one per digit, centred
 * on a screen position plus an offset in the OverHud layer. Each field appears after its own
 * staggered timer, pops to 1.1 scale and back, then either floats up and fades or falls, tilts and
 * fades, depending on the animation type. Each finished field is removed from the container. When
 * the container is empty it is taken off the layer and OnRemoveDigits is raised.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

using Common;

using SwfInterface;

namespace UserInterface
{
	public class FloatingDigits
	{
		/// <summary>
		/// Raised from ClearFloatingDigits once the container has left the layer.
		/// </summary>
		public Action<FloatingDigits> OnRemoveDigits;

        public enum AnimationType
        {
            FallDown    = 0,
            FloatUp        = 1,
        }

        private AnimationType       mAnimType;
		/// <summary>
		/// Replaced in the constructor by the container built in CreateNumberText; this initial
		/// instance is kept only when no layer manager is found.
		/// </summary>
		private SwfMovieClip 		mNumberContainer 	= new SwfMovieClip();
		private int 				mNumDigits 			= 0;
		private float 				mHalfIndex 			= 0;
        private List<TimerWrapper>  mDelayTimers        = new List<TimerWrapper>();

		public FloatingDigits (int number, Vector2 position, Vector2 offset, AnimationType animType, uint color)
		{			
			LayerManager layerManager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase> ().Root as LayerManager;
			if (layerManager == null)
			{
				OnRemoveDigits?.Invoke(this);
				return;
			}

            // Must be set before CreateNumberText, which uses it to give zero a "+" for FloatUp or
            // a "-" for FallDown.
            mAnimType = animType;
			mNumberContainer = CreateNumberText(number, color);
			// Centres the container on the position, then shifts it by the offset.
			mNumberContainer.X = position.X - mNumberContainer.Width / 2.0f + offset.X;
			mNumberContainer.Y = position.Y - mNumberContainer.Height / 2.0f + offset.Y;

			layerManager.AddToLayer(UILayer.OverHud, mNumberContainer);

			// For both defined animation types the first child is the sign, so this is the digit
			// count; for -123 there are 4 children, giving 3 digits and mHalfIndex 1.
			mNumDigits = mNumberContainer.NumChildren - 1;
			mHalfIndex = (mNumDigits - 1.0f) / 2.0f;
            
			StartAnimation();
		}

		private SwfMovieClip CreateNumberText(int number, uint color)
		{			
			Color32 strokeColor = ColorUtils.Color32FromRGB(color);
            SwfMovieClip numberContainer = new SwfMovieClip();
			if (number > 0 || (number == 0 && mAnimType == AnimationType.FloatUp)) {
				CSTextfield numberTextfield = CreateDigitTextField(strokeColor, "+");
                numberContainer.AddChild(numberTextfield); 
			} 
			else if (number < 0 || (number == 0 && mAnimType == AnimationType.FallDown)) {
				CSTextfield numberTextfield = CreateDigitTextField(strokeColor, "-");
                numberContainer.AddChild(numberTextfield); 
			}

            // ToString includes the minus of a negative number, and the IsNumber check below skips
            // it because the sign field was already added.
            char[] digits = number.ToString().ToCharArray();
            foreach (char digit in digits)
            {
                if (Char.IsNumber(digit) == false) continue;

                CSTextfield numberTextfield = CreateDigitTextField(strokeColor, digit.ToString());
                // Each field is placed 30 units per child already present, so the sign sits at
                // slot 0 and digit k sits at 30*k.
                numberTextfield.X = numberContainer.NumChildren * 30;
                numberContainer.AddChild(numberTextfield);
            }

			return numberContainer;
		}
		
		private CSTextfield CreateDigitTextField(Color32 strokeColor, string text)
		{
            CSTextfield digitTextField = new CSTextfield(48, "LuckiestGuy-Regular", 0xFFFFFF);
            digitTextField.UpdateFilter(new Ixtarex.Engine.UI.Flash.Filters.DropShadowFilter(1, 1.5708f, 20, false) { Color = strokeColor });
            digitTextField.SetText(text);

            return digitTextField;
        }

        /// <summary>
        /// Gives 100 ms for digit 0, 130 ms for digit 1 and 160 ms from digit 2 on; the sign,
        /// passed as -1, gets 70 ms.
        /// </summary>
        private int FinalDigitTweenDuration(int digitIndex)
        {
            return GameMath.Min(100 + digitIndex * 30, 160);
        }

		private void StartAnimation()
		{			
			for (int i = 0; i < mNumberContainer.NumChildren; i++)
			{
				DisplayObject digit = mNumberContainer.GetChildAt(i);
				// Staggers the fields 40 ms apart, so the sign starts at once and the third digit
				// starts after 120 ms.
				int startDelay = 40 * i;
                digit.Visible = false;

                // The child index rides in the timer data so the handler can find its field.
                TimerWrapper delayTimer = new TimerWrapper(startDelay, i);
                delayTimer.Tick += OnStartDelayComplete;
                delayTimer.Start();
                mDelayTimers.Add(delayTimer);
			}
		}

        private void OnStartDelayComplete(TimerWrapper timer, TimerEventArgs data)
        {
            var i = (int)data.TimerData;
            DisplayObject digit = mNumberContainer.GetChildAt(i);

            // Stopping makes the timer fire once, and it is dropped from the list once it has
            // fired.
            timer.Stop();
            mDelayTimers.Remove(timer);

            digit.Visible = true;

            // Starts the chain: 100 ms scale up, TweenResetScale back to 1 over 160 ms, then
            // TweenMoveOut.
            TweenLite.To(digit, 100, new TweenLiteArgs { ScaleX = 1.1f, ScaleY = 1.1f, OnComplete = TweenResetScale, OnCompleteParam = i });
        }

		private void TweenResetScale(ITween tweenData, object index)
		{
			TweenLite.To(tweenData.Target, 160, new TweenLiteArgs { ScaleX = 1.0f, ScaleY = 1.0f, OnComplete = TweenMoveOut, OnCompleteParam = index });
		}

		private void TweenMoveOut(ITween tweenData, object index)
		{
			// Shifts the index so the sign is -1 and the first digit is 0.
			int dif = (int)index - 1;
			float y = 0;
			DisplayObject d = tweenData.Target;
			TweenLiteArgs args;
            if (mAnimType == AnimationType.FloatUp)
            {
				y = d.Y - 65.0f;
				// After a 500 ms wait the field rises 65 units, taking longer for later digits.
				TweenLite.To(d, 630 + FinalDigitTweenDuration(dif), new TweenLiteArgs { Y = y, Delay = 500, Ease = Easing.Quadratic.EaseIn });
				// Fading to half alpha over 630 ms hands off to TweenCompleteHide, which finishes
				// the fade.
				TweenLite.To(d, 630, new TweenLiteArgs { Alpha = 0.5f, Delay = 500, OnComplete = TweenCompleteHide, OnCompleteParam = index });
			}
            else
            {
				y = d.Y + 185.0f;
			    float r = 10.0f;
			    if(dif >= 0)
			    {
			    	// Tilts digits symmetrically around the middle; with three digits mHalfIndex
			    	// is 1, giving -10, 0 and 10, while the sign keeps 10.
			    	r = (dif - mHalfIndex) * 10.0f;
			    }
                args = new TweenLiteArgs { Y = y, RotationY = r, Alpha = 0.0f, Delay = 500, OnComplete = OnCompleteAnim, OnCompleteParam = index, Ease = Easing.Quadratic.EaseIn };
                TweenLite.To(d, 700, args);
            }
		}

		private void TweenCompleteHide(ITween tweenData, object index)
		{
			int dif = (int)index - 1;
			TweenLiteArgs args = new TweenLiteArgs { Alpha = 0.0f, OnComplete = OnCompleteAnim, OnCompleteParam = index };
			TweenLite.To(tweenData.Target, FinalDigitTweenDuration(dif), args);
		}
		
		private void OnCompleteAnim(ITween tweenData, object index)
		{
			// Removes only the field that finished; the whole number is cleared after the last
			// field goes.
			mNumberContainer.RemoveChild(tweenData.Target);
			if (mNumberContainer.NumChildren == 0) {
				ClearFloatingDigits();
			}
		}
		
		/// <summary>
		/// Public so the number can be removed early; it logs an error and does nothing else when
		/// no layer manager is found.
		/// </summary>
		public void ClearFloatingDigits()
		{
			LayerManager layerManager = GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase> ().Root as LayerManager;
			if (layerManager == null)
			{
				LogUtils.Error ("Unable to find UI Layer Manager.");
				return;
			}

			layerManager.RemoveFromLayer(UILayer.OverHud, mNumberContainer);

			OnRemoveDigits?.Invoke(this);
		}
	}
}
