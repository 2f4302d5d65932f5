/*
 * Runs a gear-up popup that shows a minifig's stats before and after a gear tier bonus, the
 * abilities unlocked at the new gear level and the new gear level itself, while the minifig in a
 * locked multi-purpose room plays a rank-up clip. Callers call SetRoom first to fetch and lock the
 * room, then Play; Play fills the view through SetData, starts the minifig clip and a chained
 * gear-level tween that ends in AnimateTextCombine, which builds one TextAnimationController per
 * shown bonus stat. Popup tweens share kAnimationTag so OnViewPopped can kill them in one call. A
 * touch reaches OnContinuePress, which tears down the room and VFX, raises OnRankUpComplete and
 * pops the popup.
 */
using Common;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.MinifigGearUp;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using static UserInterface.Easing;
using static UserInterface.UIUtils;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace Game.Components.UI
{
	/// <summary>
	/// OnSetupView casts the view it receives to this view type.
	/// </summary>
	[AssociatedView(typeof(SwfMinifigGearUpPopupView))]
	public class MinifigGearUpPopupController : PopupController
	{
		/// <summary>
		/// Input to Play: MinifigId is used as the store id for every lookup, the two power levels
		/// fill the power slot, and TierInfo.TierCompletionBonus decides which stats show an
		/// increase.
		/// </summary>
		public struct GearUpPopupParams
		{
			public string MinifigId;
			public int PreviousPowerLevel;
			public int CurrentPowerLevel;
			public MinifigGearTierInfo TierInfo;
			public GearUpPopupParams(string storeId, int previous, int current, MinifigGearTierInfo info)
			{
				MinifigId = storeId;
				PreviousPowerLevel = previous;
				CurrentPowerLevel = current;
				TierInfo = info;
			}
		}
		/// <summary>
		/// Animates one stat slot: slides StatIncreaseTF to XPos after DelayMS, hides it, pops the
		/// name and value fields to 1.5x scale and back, and counts the value from Start to End.
		/// </summary>
		private class TextAnimationController
		{
			/// <summary>
			/// Drawn at random per instance, so Reset kills only this slot's tweens and leaves
			/// other slots and the popup's own tagged tweens running.
			/// </summary>
			private readonly int kAnimationTag;
			private const int kIncrementTotalTime = 300;
			private const int kInterval = 15;
			private static Random kRandomGen = new Random();
			//the target to animate
			public MovieClip Target { get; private set; }
			//the delay to wait before animating, usually this is set by the controller and not by caller
			public int DelayMS { get; set; }
			/// <summary>
			/// X that StatIncreaseTF slides to; AnimateTextCombine sets it so the field ends
			/// centred over StatValueTF.
			/// </summary>
			public float XPos { get; set; }
			//the start value, defaults to 0
			public int Start { get; set; }
			//the end number this is desired to increment to
			public int End { get; set; }

			/// <summary>
			/// Fraction from 0 to 1, raised by 0.05 per tick, so the count takes about twenty
			/// ticks.
			/// </summary>
			public float Progress { get; private set; }
			
			
			/// <summary>
			/// Looked up by name on each access; yields null when Target is null.
			/// </summary>
			private SwfTextfield StatNameTF => Target?.GetChildByName<SwfTextfield>("StatNameTF");
			private SwfTextfield StatValueTF => Target?.GetChildByName<SwfTextfield>("StatValueTF");
			private SwfTextfield StatIncreaseTF => Target?.GetChildByName<SwfTextfield>("StatIncreaseTF");

			/// <summary>
			/// The timer is only subscribed here; it starts later, in AnimateIncrement.
			/// </summary>
			public TextAnimationController(MovieClip target)
			{
				kAnimationTag = kRandomGen.Next();
				Target = target;
				mStatTimer.Tick += OnTick;
			}
			private Timer mStatTimer = new Timer((int)GameMath.CeilInt(20f));

			private void OnTick(object sender, EventArgs e)
			{
				// The clamp caps Progress at 1 so the equality tests below can end the count; for
				// Start 100, End 120 and Progress 0.5 the value shown is 110.
				Progress = GameMath.Clamp01(Progress + 0.05f);
				// At full progress End is used directly, so the truncating cast of Lerp cannot
				// leave the last value short.
				var inc = Progress == 1f ? End : (int)GameMath.Lerp(Start, End, Progress);
				this.StatValueTF.SetText($"{inc}");
				if(Progress == 1f)
				{
					mStatTimer.Stop();
				}
			}

			/// <summary>
			/// Reset comes first so a replay starts the count from zero and drops pending tweens;
			/// the 200 ms slide waits DelayMS, then hands over to AnimateTextElements.
			/// </summary>
			public void Play()
			{
				Reset();
				TweenLite.To(StatIncreaseTF, 200,
					new TweenLiteArgs { Ease = Quadratic.EaseIn, X = XPos, Delay = DelayMS, OnComplete = (x, y) => AnimateTextElements() },
					kAnimationTag);
			}

			/// <summary>
			/// Stops counting, kills this instance's tweens and shows StatIncreaseTF again;
			/// positions and scales are not restored.
			/// </summary>
			public void Reset()
			{
				Progress = 0f;
				mStatTimer.Stop();
				TweenMax.KillAllByTag(kAnimationTag);
				StatIncreaseTF.Visible = true;
			}

			private void AnimateTextElements()
			{
				StatIncreaseTF.Visible = false;

				StatNameTF.TextColor = 0x8BF3EF;
				StatValueTF.TextColor = 0xF0C350;
				var currentNameLocation = new Vector2(StatNameTF.X, StatNameTF.Y);
				// Each field moves up and left by a quarter of its size while scaling to 1.5x; a
				// value field 40 wide moves 10 to the left.
				var newNameLocation = new Vector2(StatNameTF.X - StatNameTF.Width / 4f, StatNameTF.Y - StatNameTF.Height / 4f);
				var currentValueLocation = new Vector2(StatValueTF.X, StatValueTF.Y);
				var newValueLocation = new Vector2(StatValueTF.X - StatValueTF.Width / 4f, StatValueTF.Y - StatValueTF.Height / 4f);

				// Shared by both pop tweens: the original location comes through OnCompleteParam,
				// the field tweens back to it at scale 1, and the name field takes its final
				// colour.
				TweenDelegate inCompleteFunc = (tween, pos) => 
				{
					var loc = (Vector2)pos;
					if(tween.Target == StatNameTF)
					{
						StatNameTF.TextColor = 0x6DB1C2;
					}
					TweenLite.To(tween.Target, 150, new TweenLiteArgs { X = loc.X, Y = loc.Y, ScaleX = 1, ScaleY = 1 }, kAnimationTag);
				};
				TweenLite.To(StatNameTF, 150,
					new TweenLiteArgs { X = newNameLocation.X, Y = newNameLocation.Y, ScaleX = 1.5f, ScaleY = 1.5f, OnComplete = inCompleteFunc, OnCompleteParam = currentNameLocation },
					kAnimationTag);

				TweenLite.To(StatValueTF, 150,
					new TweenLiteArgs { X = newValueLocation.X, Y = newValueLocation.Y, ScaleX = 1.5f, ScaleY = 1.5f, OnComplete = inCompleteFunc, OnCompleteParam = currentValueLocation },
					kAnimationTag);

				// The count starts together with the pop, not after it.
				AnimateIncrement();
			}

			private void AnimateIncrement()
			{
				mStatTimer.Restart();
			}
		}
		private const int kTextDelayTime = 350;
		private const int kTextCombineAnimTime = 200;
		private const int kTextPopAnimTime = 300;
		private const int kButtonDelayTime = 200;
		/// <summary>
		/// Tag on every popup tween here, so OnViewPopped can cancel the whole chain at once.
		/// </summary>
		private const int kAnimationTag = 395035395;
		/// <summary>
		/// The stats shown, in the order of their slots: Stat1, Stat2, Stat3.
		/// </summary>
		private static readonly MinifigAttributeId[] kStatOrder = { MinifigAttributeId.MaxHP, MinifigAttributeId.Attack, MinifigAttributeId.Defence };
		/// <summary>
		/// Abilities whose RequiredGearLevel equals the minifig's current gear level; stepped
		/// through by mAbilityIndex.
		/// </summary>
		private List<MinifigAbilityItem> mAbilities = new List<MinifigAbilityItem>();
		private int mAbilityIndex = 0;
		private List<TextAnimationController> mTextControllers = new List<TextAnimationController>();

		public event Action OnRankUpComplete;

		private Timer mAnimTimer;
		private Timer mButtonTimer = new Timer(0);
		private SwfMinifigGearUpPopupView mPopupView;
		private GearUpPopupParams mParameters;
		private GameObject mVfx;
		
		/// <summary>
		/// The minifig is the first child of MinifigNode; MinifigDetails is the second child, or
		/// null when there is only one.
		/// </summary>
		private GameObject Minifig => mDetailsRoomContents?.GetChildByName("MinifigNode")?.Children?.ElementAt(0);
		private GameObject MinifigDetails =>
			mDetailsRoomContents.GetChildByName("MinifigNode").ChildrenCount > 1 ?
			mDetailsRoomContents.GetChildByName("MinifigNode").Children.ElementAt(1) :
			null;

		private GameObject mDetailsRoomContents;
		private string mDetailsRoomTemplate;

		/// <summary>
		/// Must run before Play; the room stays locked until OnContinuePress unlocks and destroys
		/// it.
		/// </summary>
		public void SetRoom(string room)
		{
			mDetailsRoomTemplate = room;
			mDetailsRoomContents = MultiPurposeRoomController.Instance.GetRoom(mDetailsRoomTemplate);
			LogUtils.Assert(mDetailsRoomContents != null, room + " not found.");
			MultiPurposeRoomController.Instance.Lock(mDetailsRoomTemplate);
		}

		/// <summary>
		/// Returns false without touching the view when SetRoom found no room.
		/// </summary>
		public bool Play(GearUpPopupParams param)
		{
			if(mDetailsRoomContents == null)
			{
				LogUtils.Error("Unable to find " + mDetailsRoomTemplate);
				return false;
			}
			SetData(param);
			AnimateMinifig();
			// The gear level swap starts after a 500 ms delay.
			AnimateGearLevel(500);

			return true;
		}

		protected override void OnSetupView(IUIView view)
		{
			mPopupView = view as SwfMinifigGearUpPopupView;
			// Anchors the popup top-right, sized to the yellow background.
			mPopupView.AnchorBounds = new Rectangle(0, 0, mPopupView.YellowBG.Width, mPopupView.YellowBG.Height);
			mPopupView.HAnchor = HorizontalAnchor.Right;
			mPopupView.VAnchor = VerticalAnchor.Top;
			// The touch callback is global, so any touch closes the popup; OnContinuePress removes
			// it again.
			InputManagerComponent.Instance.TouchEventCallback += OnContinuePress;
		   
			// Localize text
			mPopupView.Stats.Stat3.StatNameTF.Text = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.STAT_DEFENCE);
			mPopupView.Stats.Stat4.StatNameTF.Text = GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.STAT_POWER);
			mPopupView.GearContainer.TF.SetText(GameApplication.Instance.World.GetLocalization().FormatString(Localization.ENTRY.STAT_GEAR).ToUpper());

			mPopupView.Stats.GreyBack.Inner.SwapImage("Menus/images/common/ui_backer_semitrans_rounded.png", MovieClipScaleMode.ConstrainAll);

			mPopupView.Pop += OnViewPopped;
		}

		private void SetData(GearUpPopupParams param)
		{
			mPopupView.GearUpTF.SetText("GEAR UP!");
			this.mParameters = param;
			var data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mParameters.MinifigId);
			mPopupView.Stats.MinifigNameTF.SetText(GameDatabase.Instance.TryGetMinifigItem(mParameters.MinifigId)?.MinifigNameLoc);
			// Left null when no minifig item is found; AnimateAbilities returns early on null or
			// empty.
			mAbilities = GameDatabase.Instance?.TryGetMinifigItem(mParameters.MinifigId)?.Abilities.Values
				.Where(a => a.RequiredGearLevel == data.Growth.Gear.Level).ToList();
			var calc = GameDatabase.Instance.GetMinifigAttributesCalculator(mParameters.MinifigId);
			var attributes = calc.GetAttributes(data.Growth);

			
			MinifigAttributeId[] wantedList = kStatOrder;
			int statIndex = 0;

			for(int i = 0; i < wantedList.Length; i++)
			{
				var attribute = wantedList[i];
				var statItem = mPopupView.Stats.GetChildByName<StatItemMovieClip>($"Stat{statIndex + 1}");
				if(statItem != null)
				{
					string current;
					string next;
					// The attributes are computed from the current growth and already include the
					// bonus, so the bonus is subtracted for the old value; MaxHP 150 with a bonus
					// of 20 shows 130 then 150.
					if(mParameters.TierInfo.TierCompletionBonus.Keys.Contains(attribute))
					{
						var defaultAmount = (int)attributes[attribute] - mParameters.TierInfo.TierCompletionBonus[attribute];
						var tierAmount = mParameters.TierInfo.TierCompletionBonus[attribute];
						current = defaultAmount.ToString();
						next = ((defaultAmount + tierAmount)).ToString();
					}
					else
					{
						// A stat without a bonus shows the same value twice, with no arrow and
						// white increase text.
						current = next = attributes[attribute].ToString();
						statItem.Arrow.Visible = false;
						statItem.StatIncreaseTF.TextColor = 0xFFFFFF;
					}
					
					statItem.StatNameTF.SetText(attribute.LocName());
					statItem.StatValueTF.IsLocalized = false;
					statItem.StatValueTF.SetText(current);

					statItem.StatIncreaseTF.IsLocalized = false;
					statItem.StatIncreaseTF.SetText(next);

					statIndex++;
				}
			}

			AnimateAbilities();
			// Init power display
			mPopupView.Stats.Stat4.StatValueTF.IsLocalized = false;
			mPopupView.Stats.Stat4.StatValueTF.SetText(mParameters.PreviousPowerLevel);
			mPopupView.Stats.Stat4.StatIncreaseTF.IsLocalized = false;
			mPopupView.Stats.Stat4.StatIncreaseTF.SetText($"{mParameters.CurrentPowerLevel}");
			// Unchanged power gets the same no-increase look as an unchanged stat.
			if(mParameters.PreviousPowerLevel == mParameters.CurrentPowerLevel)
			{
				mPopupView.Stats.Stat4.StatIncreaseTF.TextColor = 0xFFFFFF;
				mPopupView.Stats.Stat4.Arrow.Visible = false;
			}
			
			if(Minifig != null && MinifigDetails != null)
			{
				// Puts the details object where the minifig stands.
				MinifigDetails.LocalPosition = Minifig.LocalPosition;
			}

			// Shows the previous gear level, not below 0; AnimateGearLevel later swaps in the
			// current one, so level 3 shows 2 then 3.
			SetupGearContainer(GameMath.Max(0, data.Growth.Gear.Level - 1));
		}

		private void AnimateAbilities()
		{
			if(mAbilities == null || mAbilities.Count == 0) return;
			mPopupView.Ability.UnlockedTF.Text = Localization.ENTRY.TITLE_UNLOCKED;
			mAbilityIndex = 0;
			SetNextAbility();
			// Both clip labels call back into AnimateCycleAbilities, so each Slide or Swap end
			// moves on to the next ability.
			mPopupView.Ability.AddFrameScript("Slide_End", AnimateCycleAbilities);
			mPopupView.Ability.AddFrameScript("Swap_End", AnimateCycleAbilities);
			mPopupView.Ability.GotoAndPlay("Slide");
		}

		/// <summary>
		/// Stops the clip and advances; with three abilities, Slide shows the first, two Swaps show
		/// the rest, then cycling ends.
		/// </summary>
		private void AnimateCycleAbilities(MovieClip abilityMC)
		{
			abilityMC.Stop();
			mAbilityIndex++;
			if(mAbilities.Count <= mAbilityIndex) return;

			// A fresh one-shot timer: its Tick stops it before showing the next ability and
			// playing Swap.
			mAnimTimer = new Timer(600);
			mAnimTimer.Tick += (x, y) => {
				mAnimTimer.Stop();
				SetNextAbility();
				mPopupView.Ability.GotoAndPlay("Swap");
			};
			mAnimTimer.Start();
		}

		private void SetNextAbility()
		{
			mPopupView.Ability.Icon.SwapImage("Menus/images/abilities/" + mAbilities[mAbilityIndex].StoreImage + "_ready.png", MovieClipScaleMode.ConstrainAll);
			mPopupView.Ability.AbilityTF.Text = mAbilities[mAbilityIndex].NameLoc;
		}

		private void SetupGearContainer(int level)
		{
			var x = mPopupView.GearContainer.LevelContainer.X - mPopupView.GearContainer.LevelContainer.Width / 2 - mPopupView.GearContainer.TF.Width;
			var totalWidth = mPopupView.GearContainer.TF.RawTextField.TextWidth + mPopupView.GearContainer.LevelContainer.Width + x;

			// Only the level text is applied here.
			mPopupView.GearContainer.LevelContainer.TF.SetText(level);
		}

		private void AnimateMinifig()
		{
			// The rank-up clip, VFX and idle handler are set up only when the details object has
			// an embedded animator.
			var mfAnimator = MinifigDetails?.GetComponent<EmbeddedAnimatorComponent>();
			if(mfAnimator != null)
			{
				mVfx = TemplateUtils.CreateObject(
					Minifig,
					"Templates/VFX/minifigs/vfx_minifig_rank_up_scene.tx");

				mfAnimator.CurrentClipName = "rank_up";
				mfAnimator.Loop = false;
				mfAnimator.EventHandlers += OnMinifigAnimDone;
			}

			var binder = Minifig?.GetComponent<RuntimeAnimationBinderComponent>();
			if(binder != null)
			{
				binder.CurrentClipName = "rank_up";
				binder.Loop = false;
			}
		}
		
		/// <summary>
		/// Chain: fade out for 100 ms after delayMS, set the current gear level, grow to 1.5x while
		/// fading in over 150 ms, settle to 1x over 50 ms, then AnimateTextCombine.
		/// </summary>
		private void AnimateGearLevel(int delayMS)
		{
			var container = mPopupView.GearContainer.LevelContainer;
			var duration = 100;
			var args = new TweenLiteArgs
			{
				Delay = delayMS,
				Ease = Quadratic.EaseOut,
				Alpha = 0, //fade out
				OnComplete = (x, y) =>
				{
					// The level is read again from the minifig manager rather than from the popup
					// parameters.
					var mi =MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mParameters.MinifigId);
					
					mPopupView.GearContainer.LevelContainer.TF.SetText(mi.Growth.Gear.Level);

					var growContainer = mPopupView.GearContainer.LevelContainer;
					var growDuration = 150;
					var growArgs = new TweenLiteArgs
					{
						Ease = Quadratic.EaseOut,
						Alpha = 1, //fade in
						ScaleX = 1.5f,//expand out
						ScaleY = 1.5f,
						OnComplete = (x2, y2) =>
						{
							var bounceContainer = mPopupView.GearContainer.LevelContainer;
							var bounceDuration = 50;
							var bounceArgs = new TweenLiteArgs
							{
								Ease = Quadratic.EaseIn,
								ScaleX = 1,//bounce back
								ScaleY = 1,
								OnComplete = (x3, y3) => AnimateTextCombine()
							};

							TweenLite.To(bounceContainer, bounceDuration, bounceArgs, kAnimationTag);
						}
					};

					TweenLite.To(growContainer, growDuration, growArgs, kAnimationTag);
				}
			};

			TweenLite.To(container, duration, args, kAnimationTag);
		}

		/// <summary>
		/// Each bonus stat is animated in its own slot, found by its place in kStatOrder as
		/// SetData fills the slots, whatever the order of TierCompletionBonus; a bonus stat not
		/// shown there is skipped. Each stat starts 350 ms after the one before it.
		/// </summary>
		private void AnimateTextCombine() {
			// Clearing first keeps repeated calls from stacking controllers on the same slots.
			ClearTextAnimations();
			 var delay = kTextDelayTime;
			var newX = 0f;

			var data = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mParameters.MinifigId);
			var calc = GameDatabase.Instance.GetMinifigAttributesCalculator(mParameters.MinifigId);
			var attributes = calc.GetAttributes(data.Growth);

			mParameters.TierInfo.TierCompletionBonus.ForEach(
				kvp =>
				{
					var attributeId = kvp.Key;
					var amount = kvp.Value;
					// IndexOf gives -1 for a stat missing from kStatOrder, so the lookup asks for
					// "Stat0" and the null check skips it.
					var statItem = mPopupView.Stats.GetChildByName<StatItemMovieClip>($"Stat{Array.IndexOf(kStatOrder, attributeId) + 1}");
					if(statItem != null)
					{
						// Centres the increase field over the value field: value X 100 and width
						// 40 with an increase width of 20 gives 110.
						newX = statItem.StatValueTF.X + statItem.StatValueTF.Width/2 - statItem.StatIncreaseTF.Width/2;
						var current = (int)attributes[attributeId] - mParameters.TierInfo.TierCompletionBonus[attributeId];
						var ctrl = new TextAnimationController(statItem) { XPos = newX, DelayMS = delay, Start = current, End = (int)attributes[attributeId] };
						mTextControllers.Add(ctrl);						
						delay = delay + kTextDelayTime;
					}
				});
		}

		private void ClearTextAnimations()
		{
			// Reset runs before Clear so each controller's timer and tagged tweens stop.
			mTextControllers.ForEach(x => x.Reset());
			mTextControllers.Clear();
		}

		private void OnViewPopped(object sender, EventArgs e)
		{
			// Stops the button timer, unsubscribes from Pop and cancels the text and tagged
			// tweens.
			mButtonTimer.Stop();
			mPopupView.Pop -= OnViewPopped;
			ClearTextAnimations();
			TweenMax.KillAllByTag(kAnimationTag);
		}

		private void OnMinifigAnimDone(object sender, AnimatorEventArgs e)
		{
			// When the rank-up clip ends, the details animator and the minifig's binder both
			// switch to the looping idle clip, and the handler removes itself.
			if(e.Name == "clipEnd")
			{
				var animator = MinifigDetails.GetComponent<EmbeddedAnimatorComponent>();
				animator.EventHandlers -= OnMinifigAnimDone;
				animator.CurrentClipName = "rank_up_idle";
				animator.Loop = true;

				var binder = Minifig?.GetComponent<RuntimeAnimationBinderComponent>();
				if(binder != null)
				{
					binder.CurrentClipName = "rank_up_idle";
					binder.Loop = true;
				}
			}
		}

		public void OnContinuePress(TouchEventArgs obj)
		{
			MultiPurposeRoomController.Instance.Unlock(mDetailsRoomTemplate); //Unlock the room for destruction here so that data clean up works as expected
			MultiPurposeRoomController.Instance.DestroyRoom(mDetailsRoomTemplate);
			InputManagerComponent.Instance.TouchEventCallback -= OnContinuePress;
			mVfx?.Destroy();
			// The event is raised before the popup is popped.
			OnRankUpComplete?.Invoke();
			PopIfTopmost(true);
		}
	}
}
