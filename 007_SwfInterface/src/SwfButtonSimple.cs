/*
 * Turns a movie clip into a touch button whose look is driven by frame labels named after the
 * Labels enum. Touches land only on a hit zone child, found by name or drawn as a transparent
 * rectangle. Touch begin plays the pressed frames and starts a hold timer. Touch end dispatches
 * ButtonTap only if the button is enabled, still held, not inside the spam window and not held
 * past the hold delay. A successful tap asks SwfButtonManager to cancel and briefly block every
 * registered button, and release then returns to an idle frame chosen from the highlight and
 * disabled flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using Ixtarex.Engine;
using static Ixtarex.Engine.SWFComponent;
using Ixtarex.Engine.UI.Flash.Display;

namespace SwfInterface
{
	internal static class LabelsExtension
	{
		/// <summary>
		/// Frame labels are the lower-cased enum names, so Disabled_Pressed looks for
		/// "disabled_pressed".
		/// </summary>
		internal static string ToLabel(this SwfButtonSimple.Labels value) { return value.ToString().ToLower(); }
	}

	public class SwfButtonSimple : SwfMovieClip
	{
		public enum Labels
		{
			Init,
			Pressed, Pressed_End,
			Disabled, Disabled_End,
			Disabled_Pressed, Disabled_Pressed_End,
			Enabled, Enabled_End,
			Highlighted, Highlighted_End,
			Highlighted_Pressed, Highlighted_Pressed_End
		}

		/// <summary>
		/// After a tap is dispatched, or after ForceEnd(true), further taps are refused until the
		/// spam timer ticks after this many milliseconds.
		/// </summary>
		public static int kSpamIntervalMS = 250; 

		bool mHighlighted;
		MovieClip mHitZone;

		bool mDisabled = false;
		public bool Disabled
		{
			// The button also counts as disabled whenever its hit zone has mouse input turned off.
			get{ return mDisabled || !InputEnabled; }
			set
			{
				if(mDisabled != value)
				{
					mDisabled = value;
					DisabledFunction?.Invoke(this, mDisabled);
					GotoIdleFrame();
				}
			}
		}

		public bool IsHeld { get; private set; } = false;
		public bool InputEnabled
		{
			// Reads the hit zone directly, so the hit zone must exist; the constructor guarantees
			// this.
			get { return mHitZone.MouseEnabled; }
			set
			{
				mHitZone.MouseEnabled = value;
				// Keeps Disabled in step, so turning input off also disables the button and runs
				// DisabledFunction.
				Disabled = !value;
			}
		}
		public List<TextFieldParams> TextFields { get; private set; } = new List<TextFieldParams>();
		public object Data { get; set; }
		public bool Highlighted
		{
			get { return mHighlighted; }
			set
			{
				if(mHighlighted != value)
				{
					mHighlighted = value;
					GotoIdleFrame();
				}
			}
		}

		public event Action<SwfButtonSimple, Labels> OnStateChanged;
		public event EventHandler ButtonTap;
		/// <summary>
		/// Measures time since the click timer last ticked, which gives the length of the current
		/// hold.
		/// </summary>
		public long HeldTime { get => mClickTimer.ElapsedMillisecondsSinceLastTick; }

		public bool IsTappable { get => !IgnoreClickInput && !IgnoreSpamInput; }
		public Action<SwfButtonSimple, bool> DisabledFunction { get; set; }
		public string UniqueId { get; private set; }

		private bool IgnoreSpamInput { get; set; } = false;
		private bool IgnoreClickInput { get; set; } = false;
		private Ixtarex.Engine.UI.Flash.Display.Timer mSpamTimer = new Ixtarex.Engine.UI.Flash.Display.Timer(kSpamIntervalMS);
		/// <summary>
		/// Restarted on every touch begin. If it ticks before release, the press counts as a hold,
		/// not a tap.
		/// </summary>
		private Ixtarex.Engine.UI.Flash.Display.Timer mClickTimer = new Ixtarex.Engine.UI.Flash.Display.Timer(TouchManager.HOLD_DELAY);

		#region - Constructor

		/// <summary>
		/// AddButtonListeners must run before anything reads InputEnabled, because it is the step
		/// that sets mHitZone.
		/// </summary>
		public SwfButtonSimple()
		{
			LoopTimeline = false;
			SetupSpamTimer();
			SetupClickTimer();
			AddButtonListeners();
			AddScripts();
			SetupTextFields();
		}
		#endregion

		#region - OnAdded/OnRemoved Event Listeners
		protected override void OnAdded(object sender, EventArgs e)
		{
			base.OnAdded(sender, e);
			// Registering here lets one successful tap on any button cancel this one.
			SwfButtonManager.Register(this);
			SetupId();
		}

		protected override void OnRemoved(object sender, EventArgs e)
		{
			base.OnRemoved(sender, e);
			SwfButtonManager.Deregister(this);
		}
		#endregion
		#region - Functions
		public void ClearListeners() { ButtonTap = null; }

		public void ForceEnd(bool blockInput = false)
		{
			ResetState();
			// Stops the hold timer and clears hold state, so the next touch starts fresh.
			IgnoreClickInput = false;
			StopClickTimer();
			if (blockInput)
				BlockButtonDispatch();
		}

		/// <summary>
		/// Refreshes the hit zone according to the MC boundaries. This is usually used for when you are trying to
		/// position an SwfButtonSimple asset.
		/// </summary>
		public void RefreshHitZone()
		{
			// The old hit zone is taken off the display list and replaced by one sized to the
			// current LocalBounds.
			if (mHitZone != null)
			{
				RemoveChild(mHitZone);
			}
			mHitZone = GenerateHitZone();
			mHitZone.MouseEnabled = true;
			mHitZone.TouchBegin += TouchBeginHandler;
			mHitZone.TouchEnd += TouchEndHandler;
			mHitZone.TouchOut += TouchOutHandler;
		}
		#endregion

		#region - Click Spam Timer
		private void SetupSpamTimer() { mSpamTimer.Tick += OnSpamTick;  }

		private void OnSpamTick(object sender, EventArgs e) { AllowButtonDispatch(); }

		private void BlockButtonDispatch()
		{
			IgnoreSpamInput = true;
			mSpamTimer.Restart();
		}

		private void AllowButtonDispatch()
		{
			IgnoreSpamInput = false;
			mSpamTimer.Stop();
		}
		#endregion
		#region - Click Timer
		private void SetupClickTimer() { mClickTimer.Tick += OnClickTick; }

		private void StartClickTimer() { mClickTimer.Restart(); }

		private void StopClickTimer() { mClickTimer.Stop(); }

		private void OnClickTick(object sender, EventArgs e)
		{
			LogUtils.Info($"Tap timer for button: {UniqueId} has expired.");
			IgnoreClickInput = true;
			StopClickTimer();
		}
		#endregion
		#region - Button Interactivity Setup
		private void AddButtonListeners()
		{
			if (mHitZone == null)
			{
				// A hit zone authored in the clip takes priority over a generated one.
				mHitZone = GetChildByName("mc_hitzone") as MovieClip;
			}

			// Turning mouse input off on every child leaves the hit zone as the only target for
			// touch events.
			Children
				.OfType<DisplayObjectContainer>()
				.ToList()
				.ForEach(doc => doc.MouseChildren = false);

			Children
				.OfType<InteractiveObject>()
				.ToList()
				.ForEach(io => io.MouseEnabled = false);

			if (mHitZone == null)
			{
				// With no authored hit zone, a transparent rectangle covering LocalBounds is drawn
				// and placed above all other children.
				mHitZone = GenerateHitZone();
			}

			mHitZone.MouseEnabled = true;
			MouseEnabled = false; // So that we don't receive the touch events on the container...

			mHitZone.TouchBegin += TouchBeginHandler;
			mHitZone.TouchEnd += TouchEndHandler;
			mHitZone.TouchOut += TouchOutHandler;
		}

		private MovieClip GenerateHitZone()
		{
			var hitZone = new MovieClip
			{
				Name = "mc_hitzone",
				X = LocalBounds.X,
				Y = LocalBounds.Y,
			};
			// The fill has zero alpha, so the rectangle is invisible but still draws a shape that
			// can be hit.
			hitZone.Graphics.BeginFill(new Color32(0, 0, 0, 0));
			hitZone.Graphics.DrawRect(0, 0, LocalBounds.Width, LocalBounds.Height);
			hitZone.Graphics.EndFill();
			AddChildAt(hitZone, NumChildren);
			return hitZone;
		}
		#endregion
		#region - Touch Button Input Handlers
		private void TouchOutHandler(object sender, TouchEventArgs touchEvent)
		{
			// Topmost interactive button is likely to fire this event so let it take care of the hold timer and states.
			// This is to protect from the scenario that the item the touch is hovering on is destroyed when the hold
			// timer is completed.
			StopClickTimer();
			IgnoreClickInput = false;
			ResetState();
		}

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Normally, the touch out event would trigger first but on some low end hardware
			// (on iPhone5c at least), it'll do touch out first then touch end. That should still allow this to work as
			// "Clicked". But there is the scenario in which the destination will fire off the touch out event while
			// this button is still firing of the touch end event. This is just here to double...tap fire from
			// interacting with the button that no longer has stage references.
			var s = sender as InteractiveObject;
			Common.LogUtils.Assert(s != null, "There seems to be an issue. An event is firing off of an destroyed object.");
			// A sender that is no longer on a stage is ignored, which stops an input from
			// dispatching twice during teardown.
			if (s.Stage == null)
			{
				// Do nothing....
				return;
			}
			
			// IsHeld is false if a touch out or a forced cancel has already reset the button, so
			// only an uninterrupted press is dispatched.
			if (!Disabled && IsHeld)
			{
				 if (DispatchButtonTap())
				{
					// Something that happens when one button is tapped that we should disable all others.
					SwfButtonManager.ForceCancelAll();
				}
			}

			StopClickTimer();
			IgnoreClickInput = false;
			ResetState();
		}

		private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			PlayPressedAnimation();
			IsHeld = true;
			StartClickTimer();
		}
		#endregion
		#region - Button State Handling
		private void SetButtonState(Labels label, bool play = false)
		{
			// State changes on a disposed clip are skipped, and no event is raised for them.
			if (IsDisposed) return;

			if (play)
			{
				GotoAndPlay(label.ToLabel());
			}
			else
			{
				GotoAndStop(label.ToLabel());
			}
			OnStateChanged?.Invoke(this, label);
		}

		private void GotoIdleFrame()
		{
			if (IsDisposed)
				return;

			// Idle frames are tried in this order: highlighted, then enabled, then disabled, then
			// init, and finally frame 0. For example, a disabled button with no "disabled" label
			// stops on "init".
			if (!Disabled && Highlighted && FrameExists(Labels.Highlighted))
			{
				SetButtonState(Labels.Highlighted, true);
			}
			else if (!Disabled && FrameExists(Labels.Enabled))
			{
				SetButtonState(Labels.Enabled, true);
			}
			else if (Disabled && FrameExists(Labels.Disabled))
			{
				SetButtonState(Labels.Disabled, true);
			}
			else if (FrameExists(Labels.Init))
			{
				// Init is the only idle state shown with GotoAndStop instead of played.
				SetButtonState(Labels.Init);
			}
			else
			{
				Common.LogUtils.Error("An Idle Frame really should be set for " + Name);
				GotoAndStop(0);
			}
		}

		private void PlayPressedAnimation()
		{
			// A disabled button still shows press feedback, using the disabled_pressed frames when
			// they exist.
			if (Disabled)
			{
				PlayAnimation(Labels.Disabled_Pressed);
			}
			else
			{
				PlayAnimation(Highlighted ? Labels.Highlighted_Pressed : Labels.Pressed);
			}
		}

		private void PlayReleasedAnimation()
		{
			if (Disabled)
			{
			}
			else PlayAnimation(Highlighted ? Labels.Highlighted : Labels.Enabled);
		}

		private void PlayAnimation(Labels type)
		{
			// A missing animation label falls back to the matching idle frame.
			if (FrameExists(type))
			{
				SetButtonState(type, true);
			}
			else
			{
				GotoIdleFrame();
			}
		}

		private void ResetState()
		{
			// Only a held, enabled button plays the released animation. Every other case jumps
			// straight to the idle frame.
			if (IsHeld && !Disabled)
			{
				PlayReleasedAnimation();
			}
			else
			{
				GotoIdleFrame();
			}
			// IsHeld is cleared after the animation is chosen, because the choice above reads it.
			IsHeld = false;
		}
		#endregion
		#region - Text Field Handling
		private void SetupTextFields()
		{
			// Stores each text child's starting colour so that OnDisabledFunction can put it back.
			TextFields.Clear();
			Children.Where(x => x is SwfTextfield)
						 .Cast<SwfTextfield>()
						 .ToList().ForEach(
							 tf => { TextFields.Add(
								 new TextFieldParams
								 {
									 TextField = tf,
									 DefaultColor = tf.TextColor32
								 });
							 }
							 );
		}
		#endregion
		#region - Button ID Handling
		public void SetupId()
		{
			var sb = new StringBuilder(Name);
			var parent = Parent;
			// The walk up the parents stops at the layer manager root. If the root cannot be found
			// it is null, and the walk goes on to the top.
			var root = Ixtarex.Engine.GameApplication.Instance?.World.GetGlobalComponent<LegoSWFComponentBase>().Root as UserInterface.LayerManager;
			while (parent != null && parent != root)
			{
				// Unnamed parents appear as "Object". For example, "btn_ok" inside an unnamed clip
				// inside "popup" gives "popup/Object/btn_ok".
				var containerName = string.IsNullOrEmpty(parent.Name) ? "Object" : parent.Name;
				sb.Insert(0, containerName + "/");
				parent = parent.Parent;
			}
			UniqueId = sb.ToString();
		}
		#endregion
		#region - Frame Scripts
		private void	AddScripts()
		{
			// Each listed end label stops the timeline, so a played state halts on its last frame
			// instead of running on.
			AddFrameScriptByEnum(Labels.Pressed_End, StopTimeline);
			AddFrameScriptByEnum(Labels.Enabled_End, StopTimeline);
			AddFrameScriptByEnum(Labels.Highlighted_End, StopTimeline);
			AddFrameScriptByEnum(Labels.Disabled_End, StopTimeline);
			AddFrameScriptByEnum(Labels.Disabled_Pressed_End, StopTimeline);
		}
		#endregion

		private bool DispatchButtonTap()
		{
			if (IsDisposed)
			{
				Common.LogUtils.Warning($"Attempting to dispatch event for disposed button! -> {Name}");
				return false;
			}
			// A dispatch inside the spam window is refused.
			if (IgnoreSpamInput)
			{
				Common.LogUtils.Warning($"Spam clicking! -> {Name}");
				return false;
			}
			// A press that outlasted the hold delay is refused only when IsHoldable is true.
			if (IgnoreClickInput && IsHoldable)
			{
				Common.LogUtils.Warning($"Just plain ignoring! -> {Name}");
				return false;
			}

			StopClickTimer();
			// The spam block is set before the handlers run, so a handler that causes another
			// touch end cannot dispatch a second tap.
			BlockButtonDispatch();
			ButtonTap?.Invoke(this, EventArgs.Empty);
			// The click sound is looked up by the button's path-style UniqueId.
			UISoundManager.PlaySound(UniqueId);
			IgnoreClickInput = false;
			return true;
		}

		private bool FrameExists(Labels label) { return GetFrameIndex(label.ToLabel()) > -1;  }

		private static void OnDisabledFunction(SwfButtonSimple button, bool state)
		{
			
			if (button != null)
			{
				button.TextFields.ForEach(p =>
				{
					// While disabled, text is drawn at half alpha in a fixed tint. When enabled
					// again, it gets back the colour recorded in SetupTextFields.
					p.TextField.Alpha = state? 0.5f : 1;
					p.TextField.TextColor32 = state ? new Color32(214, 248, 255, 255) : p.DefaultColor;
				});
			}
		}
	}
}
