/*
 * Touch button that keeps its state art and text field inside one inner sprite, swaps which art is
 * visible on touch events, and tweens that sprite's scale for press and release feedback. Handlers
 * are attached when the button is added to the stage and detached on removal, with the Init and
 * Destroy hooks run after each. State art is found by fixed child names and falls back to the off
 * art when the on or disabled art is missing. A touch end starts a static, timer-based freeze
 * shared by all instances, during which capture-phase touches are stopped unless a button opts
 * out.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using Vector2 = Ixtarex.Engine.Vector2;

namespace UserInterface
{
	public class CSButton : Button
	{
		#region Constants

		private const string kOffState = "kOffState";
		private const string kOnState = "kOnState";
		private const string kDisabledState = "kDisabledState";

		#endregion

		#region Properties

		/// <summary>
		/// Static and shared by every button; the value goes into the Timer built by
		/// CreateSpamTimer, so changing it alone leaves an existing timer's interval as it was.
		/// </summary>
		public static int SpamInterval { get; set; } = 350;
		/// <summary>
		/// True while the shared freeze is active; SpamCaptureTouchHandler reads it to stop touches
		/// on every button at once.
		/// </summary>
		public static bool IsSpamDisabled { get; set; } = false;
		public static Timer SpamTimer { get; set; }

		public string SfxTouchEnd { get; set; }

		/// <summary>
		/// When true this button keeps receiving touches during the shared freeze, though its own
		/// touch end still starts one.
		/// </summary>
		public bool IgnoreSpamDisable { get; set; } = false;

		public bool AnimationEnabled { get; set; } = true;
		public int PressAnimationDuration { get; set; } = 200;
		public int ReleaseAnimationDuration { get; set; } = 80;
		public int OverAnimationDuration { get; set; } = 200;
		public int OutAnimationDuration { get; set; } = 80;
		public float PressAnimationScale { get; set; } = 0.95f;
		public float ReleaseAnimationScale { get; set; } = 1.05f;
		/// <summary>
		/// When set, replaces the inner sprite's measured bounds in the centring offset math of the
		/// press and release animations.
		/// </summary>
		public Rectangle? AnimationBounds { get; set; }
		
		/// <summary>
		/// Setting this rebuilds the shared timer with the new interval and clears any active
		/// freeze.
		/// </summary>
		public int DebugSpamInterval
		{
			get { return SpamInterval; }
			set
			{
				SpamInterval = value;
				DestroySpamTimer();
				CreateSpamTimer();
			}
		}
		
		/// <summary>
		/// Hides the base property so that disabling switches to the disabled art, falling back to
		/// the off art, and enabling switches to the off art; it is not virtual dispatch.
		/// </summary>
		public new bool MouseEnabled
		{
			get
			{
				return base.MouseEnabled;
			}

			set
			{
				base.MouseEnabled = value;
				if (value)
				{
					DisplayOffState();
				}
				else
				{
					SetDisabledState();
				}
			}
		}
		
		/// <summary>
		/// The cast holds because the constructor replaces the base text field with a CSTextfield.
		/// </summary>
		public CSTextfield Textfield
		{
			get { return (CSTextfield) tf; }
		}

		#endregion

		/// <summary>
		/// Holds the state art and the text field, so tweening its scale and position moves all of
		/// them together.
		/// </summary>
		private Sprite mContainer;
		private ITween mTweenPress;
		private ITween mTweenRelease;
		private ITween mTweenOver;
		private ITween mTweenOut;

		/// <summary>
		/// Only these objects are hidden by HideAllStates; the text field is not in the list and
		/// stays visible.
		/// </summary>
		private List<DisplayObject> mButtonStates = new List<DisplayObject>();

		#region Constructors

		public CSButton()
		{
			mContainer = new Sprite();
			AddChild(mContainer);
			// Runs before any state art is inserted, so the replacement text field is already in
			// the container.
			ConvertTextToTextBase();
			AddedToStage += OnAdded;
			RemovedFromStage += OnRemoved;
		}

		public CSButton(DisplayObject obj) :
			this()
		{
			obj.Name = kOffState;
			
			// Inserting at index 0 keeps the text field drawn above every state art, and each
			// later state goes beneath the earlier ones.
			mContainer.AddChildAt(obj, 0);
			mButtonStates.Add(obj);
		}

		public CSButton(DisplayObject offState,
						DisplayObject onState) :
			this(offState)
		{
			onState.Name = kOnState;

			mContainer.AddChildAt(onState, 0);
			mButtonStates.Add(onState);
		}

		public CSButton(DisplayObject offState,
						DisplayObject onState,
			            DisplayObject disabledState) :
			this(offState, onState)
		{
			disabledState.Name = kDisabledState;

			mContainer.AddChildAt(disabledState, 0);
			mButtonStates.Add(disabledState);
		}

		#endregion

		/// <summary>
		/// Runs the touch-end path as if a touch had ended: shows the off art, plays the release
		/// animation and starts the shared freeze.
		/// </summary>
		public void ForceEnd()
		{
			TouchEndHandler(this, new TouchEventArgs(TouchEventArgs.TouchType.END, true, true, 0, false, new Vector2(), new Vector2()));
		}

		private void OnAdded(object sender, EventArgs e)
		{
			ResetAnimation();
			
			// Handlers are attached on each add and detached on each remove, so a button moved on
			// and off the stage keeps one subscription per event.
			CaptureTouchBegin += SpamCaptureTouchHandler;
			CaptureTouchEnd += SpamCaptureTouchHandler;
			CaptureTouchOver += SpamCaptureTouchHandler;
			
			TouchOver += TouchOverHandler;
			TouchOut += TouchOutHandler;
			TouchBegin += TouchBeginHandler;
			TouchEnd += TouchEndHandler;
			TouchTap += TouchTapHandler;
			
			Init();
		}

		private void OnRemoved(object sender, EventArgs e)
		{
			ResetAnimation();
			CaptureTouchBegin -= SpamCaptureTouchHandler;
			CaptureTouchEnd -= SpamCaptureTouchHandler;
			CaptureTouchOver -= SpamCaptureTouchHandler;
			TouchOver -= TouchOverHandler;
			TouchOut -= TouchOutHandler;
			TouchBegin -= TouchBeginHandler;
			TouchEnd -= TouchEndHandler;
			TouchTap -= TouchTapHandler;
			Destroy();
		}

		/// <summary>
		/// In this file it runs only from the DebugSpamInterval setter; while SpamTimer is null,
		/// touch ends start no freeze.
		/// </summary>
		private static void CreateSpamTimer()
		{
			IsSpamDisabled = false;
			DestroySpamTimer();
			SpamTimer = new Timer((long)SpamInterval);
		}

		private static void DestroySpamTimer()
		{
			IsSpamDisabled = false;
			if (SpamTimer != null)
			{
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer = null;
			}
		}

		private static void FreezeButtons()
		{
			if (SpamTimer != null)
			{
				IsSpamDisabled = true;
				// Removing before adding leaves exactly one subscription even when several touch
				// ends arrive before the tick; Restart begins the interval again from each touch
				// end.
				SpamTimer.Tick -= UnfreezeButtons;
				SpamTimer.Tick += UnfreezeButtons;
				SpamTimer.Restart();
			}
		}

		/// <summary>
		/// Runs on the first tick after a freeze: clears the flag, stops the timer and detaches
		/// itself, so a freeze lasts one interval.
		/// </summary>
		private static void UnfreezeButtons(object sender, EventArgs e)
		{
			IsSpamDisabled = false;
			SpamTimer.Stop();
			SpamTimer.Tick -= UnfreezeButtons;
		}

		protected virtual void Init()
		{

		}

		protected virtual void Destroy()
		{
			
		}

		#region Event Handling

		protected virtual void TouchOverHandler(object sender, TouchEventArgs touchEvent)
		{
			DisplayOnState();

			if (AnimationEnabled)
			{
				OverAnimation();
			}
		}

		protected virtual void TouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			DisplayOffState();

			if (AnimationEnabled)
			{
				OutAnimation();
			}
		}

		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			DisplayOnState();

			if (AnimationEnabled)
			{
				PressAnimation();
			}
		}
		
		protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			if (AnimationEnabled)
			{
				TapAnimation();
			}
		}

		protected virtual void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			DisplayOffState();

			if (AnimationEnabled)
			{
				ReleaseAnimation();
			}

			// Called after every touch end, so one release freezes touches on all buttons until
			// the shared timer ticks.
			FreezeButtons();
		}

		protected virtual void ResetAnimation()
		{
			ClearTweens();
			ResetContainer();
		}
		
		#endregion

		#region Animation

		protected virtual void PressAnimation()
		{
			// Killing running tweens and restoring unit scale first means Width and Height are
			// read unscaled, so repeated presses compute the same target.
			ClearTweens();
			ResetContainer();
			
			Rectangle bounds = AnimationBounds != null ? AnimationBounds.Value : mContainer.GetBounds(this);
			
			// The offset keeps the centre fixed while scaling: with width 100, bounds.Left 0 and
			// scale 0.95, x = 100 * 0.05 * 0.5 = 2.5, so the 95-wide result sits 2.5 in from each
			// side; with bounds.Left -10 it becomes (100 - 20) * 0.025 = 2.
			float scaleX = PressAnimationScale;
			float scaleY = PressAnimationScale;
			
			// Compute x/y based on width/height's changes.
			float x = (mContainer.Width + (bounds.Left * 2f)) * (1.0f - PressAnimationScale) * 0.5f;
			float y = (mContainer.Height + (bounds.Top * 2f)) * (1.0f - PressAnimationScale) * 0.5f;
			
			// Clears the field when the tween finishes so ClearTweens has nothing left to kill.
			TweenDelegate onComplete = (tween, param) => {
				mTweenPress = null;
			};
			
			mTweenPress = TweenMax.To(mContainer, PressAnimationDuration, new { scaleX, scaleY, x, y, onComplete }, int.MinValue);
		}
		
		protected virtual void ReleaseAnimation()
		{
			ClearTweens();
			ResetContainer();
			
			Rectangle bounds = AnimationBounds != null ? AnimationBounds.Value : mContainer.GetBounds(this);
			
			// Above 1 the offset turns negative: width 100 and scale 1.05 give x = 100 * -0.05 *
			// 0.5 = -2.5, shifting left as the sprite grows so it stays centred.
			float scale = ReleaseAnimationScale;
			
			// Compute x/y based on width/height's changes.
			float x = (mContainer.Width + (bounds.Left * 2f)) * (1.0f - scale) * 0.5f;
			float y = (mContainer.Height + (bounds.Top * 2f)) * (1.0f - scale) * 0.5f;
			
			mTweenRelease = TweenLite.To(mContainer, ReleaseAnimationDuration, new TweenLiteArgs(x, y, scale, scale,
				null, null, null, null, null, null, null, null, null, null,
				null, 0, 1, false, true, null,
				(tween, param) => {
					mTweenRelease = null;
				},
				null, null, null, null, null, null, null), int.MinValue);
		}
		
		/// <summary>
		/// Hover plays the same shrink as a press, and a tap below plays the same grow as a
		/// release.
		/// </summary>
		protected virtual void OverAnimation()
		{
			PressAnimation();
		}
		
		protected virtual void OutAnimation()
		{
			ClearTweens();
			
			// Unlike press and release, this does not reset the container first, so it tweens from
			// the current scale and position back to unit scale at the origin.
			mTweenOut = TweenLite.To(mContainer, OutAnimationDuration, new TweenLiteArgs(0, 0, 1, 1), int.MinValue);
		}
		
		protected virtual void TapAnimation()
		{
			ReleaseAnimation();
		}

		#endregion

		#region Display State
		
		protected virtual void SetDisabledState()
		{
			DisplayDisabledState();
		}

		/// <summary>
		/// Looks up state art by child name; when found it hides all states and shows that one, and
		/// when missing it returns false and leaves visibility unchanged.
		/// </summary>
		protected bool TryShowState(string buttonName)
		{
			DisplayObject target = mContainer.GetChildByName(buttonName);

			if (target != null)
			{
				HideAllStates();
				target.Visible = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// With no off art, as after the parameterless constructor, this does nothing and the
		/// current visibility remains.
		/// </summary>
		protected void DisplayOffState()
		{
			TryShowState(kOffState);
		}

		protected void DisplayOnState()
		{
			if (!TryShowState(kOnState))
			{
				DisplayOffState();
			}
		}

		protected void DisplayDisabledState()
		{
			if (!TryShowState(kDisabledState))
			{
				DisplayOffState();
			}
		}

		protected void HideAllStates()
		{
			mButtonStates.ForEach(delegate(DisplayObject displayObj) {
				displayObj.Visible = false;
			});
		}

		#endregion

		/// <summary>
		/// Moves the label into the inner sprite as a CSTextfield so it scales with the press and
		/// release tweens.
		/// </summary>
		private void ConvertTextToTextBase()
		{
			RemoveChild(tf);
			tf = new CSTextfield();
			tf.Name = "tf";
			tf.FontName = "LuckiestGuy-Regular";
			tf.FontSize = 18;
			mContainer.AddChild(tf);
		}

		/// <summary>
		/// Registered for capture-phase begin, end and over only, so touch out and tap are not
		/// blocked by the freeze.
		/// </summary>
		private void SpamCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
		{
			if (IsSpamDisabled && !IgnoreSpamDisable)
			{
				touchEvent.StopImmediatePropaggation();
			}
		}

		private void ClearTweens()
		{
			mTweenRelease?.Kill();
			mTweenPress?.Kill();
			mTweenOut?.Kill();
			mTweenOver?.Kill();
			
			mTweenRelease = null;
			mTweenPress = null;
			mTweenOut = null;
			mTweenOver = null;
		}
		
		private void ResetContainer()
		{
			mContainer.ScaleX = 1.0f;
			mContainer.ScaleY = 1.0f;
			mContainer.X = 1.0f;
			mContainer.Y = 1.0f;
		}
	}
}
