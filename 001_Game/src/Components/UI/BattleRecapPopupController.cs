/*
 * Drives the post-battle recap popup. Init stores the result, and PlayAnimation runs once both
 * Init and OnSetupView have happened, in whichever order they arrive. PlayAnimation fills in the
 * title, completion and fail texts, then registers frame scripts on the title clip. At the title's
 * Next label the star, PvP rank or defeat sequence begins, and each sequence ends in EndSequence.
 * A tap before that point jumps to the final frames; a tap afterwards stops the attached VFX, pops
 * the popup and raises OnAnimationEnded, while mIsPlaying blocks a second run until then.
 */
using System;
using UserInterface;
using System.Collections.Generic;
using SwfInterface.LockedPopup;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using SwfInterface.SwfBattleRecap;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using Ixtarex.Engine.UI.Layout;
using UserInterface.Controls.CS;
using Ixtarex.Engine.UI.Flash.Text;
using Newtonsoft.Json;


namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfInterface.SwfBattleRecap.BattleRecapPopupView))]
	public class BattleRecapPopupController : PopupController
	{
		/// <summary>
		/// Raised by ExitRewardsMenu after the popup has been popped and its VFX stopped.
		/// </summary>
		public event EventHandler OnAnimationEnded;

		/// <summary>
		/// Labels on the PvpAnim clip: Start begins the rank swap, PopRank triggers PvpPopRank, End
		/// triggers EndSequence, and NoSwap is where the clip rests when no swap is shown.
		/// </summary>
		private const string kPvpStartFrameLabel = "Start";
		private const string kPvpNoSwapFrameLabel = "NoSwap";
		private const string kPvpEndFrameLabel = "End";
		private const string kPvpPopRankFrameLabel = "PopRank";

		/// <summary>
		/// Labels on the title and Completion clips: Next labels start the follow-up sequence, End
		/// labels are where GenericStopMC or EndSequence fire, and ChangeRank is where the rank VFX
		/// are attached.
		/// </summary>
		private const string kTitleSuccessFrameLabel = "Success";
		private const string kTitleSuccessRankUpFrameLabel = "Success_RankUp";
		private const string kTitleSuccessChangeRank = "Success_ChangeRank";
		private const string kTitleSuccessOldFrameLabel = "Success_Old";
		private const string kTitleSuccessRankUpCompleteFrameLabel = "Success_RankUp_Complete";
		private const string kTitleSuccessOldCompleteFrameLabel = "Success_Old_Complete";
		private const string kTitleSuccessNextFrameLabel = "Success_Next";
		private const string kTitleSuccessEndFrameLabel = "Success_End";

		private const string kTitleDefeatFrameLabel = "Defeat";
		private const string kTitleDefeatNextFrameLabel = "Defeat_Next";
		private const string kTitleDefeatEndFrameLabel = "Defeat_End";

		/// <summary>
		/// Labels on MinifigPanel, used only on the defeat path; ShowPanel_End hands off to
		/// EndSequence.
		/// </summary>
		private const string kMfPanelShowFrameLabel = "ShowPanel";
		private const string kMfPanelShowEndFrameLabel = "ShowPanel_End";

		private SwfInterface.SwfBattleRecap.BattleRecapPopupView mView;

		private string mBattleName;
		private VictoryCondition mVictoryCondition;
		private bool mVictory;
		private int mStars;
		/// <summary>
		/// Star count before this battle; 0 marks a first clear, and comparing it with mStars picks
		/// the rank-up or old-rank frames.
		/// </summary>
		private int mPreviousStars;
		private bool mFirstTime;
		private bool mPvP;
		/// <summary>
		/// Init only starts the animation if mView exists, and OnSetupView only starts it if this
		/// is set, so the two calls can come in either order.
		/// </summary>
		private bool mIsInit = false;
		/// <summary>
		/// Keeps PlayAnimation from running twice; it is cleared only in ExitRewardsMenu.
		/// </summary>
		private bool mIsPlaying = false;
		private bool mTimerRanOut;
		/// <summary>
		/// Tiers derived from the player's and the opponent's rank; when the new tier differs from
		/// the old one, PvpPopRank plays the tier icon animation and its VFX.
		/// </summary>
		private int mOldPvpTier;
		private int mNewPvpTier;

		private const string kGoldRankVFX = "Templates/VFX/ui/vfx_vds_rank_stars_gold.tx";
		private const string kSilverRankVFX = "Templates/VFX/ui/vfx_vds_rank_stars_silver.tx";
		private const string kBronzeRankVFX = "Templates/VFX/ui/vfx_vds_rank_stars_bronze.tx";

		private const string kPlatinumTierPvpVFX = "Templates/VFX/ui/vfx_vds_icon_platinum.tx";
		private const string kGoldTierPvpVFX = "Templates/VFX/ui/vfx_vds_icon_gold.tx";
		private const string kSilverTierPvpVFX = "Templates/VFX/ui/vfx_vds_icon_silver.tx";
		private const string kBronzeTierPvpVFX = "Templates/VFX/ui/vfx_vds_icon_bronze.tx";

		private const string kVictoryVFX = "Templates/VFX/ui/vfx_success.tx";
		private const string kDefeatVFX = "Templates/VFX/ui/vfx_defeat.tx";

		private const string kRankBackerVFX = "Templates/VFX/ui/vfx_vds_icon_gold_bg.tx";

		/// <summary>
		/// Keyed by star count; StarRankBegin looks up mStars here when the ChangeRank label is
		/// reached.
		/// </summary>
		private static readonly Dictionary<int, string> kCompletionRankVFX = new Dictionary<int, string>
		{
			[1] = kBronzeRankVFX,
			[2] = kSilverRankVFX,
			[3] = kGoldRankVFX
		};

		/// <summary>
		/// Keyed by PvP tier, with tier 1 as platinum; PvpPopRank falls back to the bronze VFX for
		/// a tier not listed, e.g. tier 4.
		/// </summary>
		private static readonly Dictionary<int, string> kPvpVFX = new Dictionary<int, string>
		{
			[1] = kPlatinumTierPvpVFX,
			[2] = kGoldTierPvpVFX,
			[3] = kSilverTierPvpVFX
		};

		/// <summary>
		/// Anchors the view to the top left, offsets the minifig panel's vertical centre by -55,
		/// and starts the animation if Init has already run.
		/// </summary>
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfInterface.SwfBattleRecap.BattleRecapPopupView;
			mView.Anchor(HorizontalAnchor.LEFT, 0f);
			mView.Anchor(VerticalAnchor.TOP, 0f);
			mView.MinifigPanel.Anchor(VerticalAnchor.CENTER, -55.000f);

			if (mIsInit)
			{
				PlayAnimation();
			}
		}

		/// <summary>
		/// In PvP the name is always the arena entry; a null battle gives an empty name and
		/// DefeatAllEnemies, which produces no specific fail text.
		/// </summary>
		public void Init(BattleDefinition battle, bool victory, int prevStars = 0, int stars = 0, bool pvp = false, bool timerRanOut = false)
			=> Init(pvp ? Localization.ENTRY.ARENA_BATTLE : battle?.BattleName ?? "", battle?.VictoryCondition ?? VictoryCondition.DefeatAllEnemies, victory, prevStars, stars, pvp, timerRanOut);

		/// <summary>
		/// Initializes values picked up by the animation.
		/// </summary>
		public void Init(string battleName, VictoryCondition condition, bool victory, int prevStars = 0, int stars = 0, bool pvp = false, bool timerRanOut = false)
		{
			mBattleName = battleName;
			mVictoryCondition = condition;
			mVictory = victory;
			mStars = stars;
			mPreviousStars = prevStars;
			// For example, prevStars 0 and stars 2 give a first-time clear.
			mFirstTime = prevStars == 0;
			mPvP = pvp;
			mIsInit = true;
			mTimerRanOut = timerRanOut;

			if (mView != null)
			{
				PlayAnimation();
			}
		}

		/// <summary>
		/// A snapshot of the Init values is taken when playback starts; SkipStarAndRank and
		/// PlayAnimation read mIsPvp, while the other methods read the original fields.
		/// </summary>
		private int starsToShow = 0;
		private bool mPlayerWon = false;
		private bool mIsFirstTime = false;
		private bool mIsPvp = false;
		private void PlayAnimation()
		{
			if (mIsPlaying)
				return;
			mIsPlaying = true;

			mPlayerWon = mVictory;
			starsToShow = mStars;
			mIsFirstTime = mFirstTime;
			mIsPvp = mPvP;

			if (mIsPvp)
				TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.PvPResults);

			// Every clip goes back to its first frame and the minifig panel is hidden, so each run
			// starts from the same layout.
			mView.GotoAndStop(0);
			mView.Completion.GotoAndStop(0);
			mView.MinifigPanel.GotoAndStop(0);
			mView.MinifigPanel.Visible = false;
			mView.VictoryDefeatTitle.TitleTF.SetText(mVictory ? Localization.ACTIONPHASE.RECAP_SUCCESS : Localization.ACTIONPHASE.RECAP_DEFEAT);
			mView.Completion.TF.TextColor = mPlayerWon ? 0xF0C350u : 0xC8C8E1u;
			mView.Completion.TF.SetText(mPlayerWon ? Localization.ACTIONPHASE.RECAP_BATTLE_COMPLETED : Localization.ACTIONPHASE.RECAP_BATTLE_INCOMPLETE, mBattleName);
			mView.PvpAnim.Visible = mIsPvp && mVictory;

			// On defeat, a timer running out takes priority over the victory condition, and
			// DefeatAllEnemies alone gives no fail text, so the field is emptied. The text stays
			// hidden until ShowDefeatCondition or a skip reveals it.
			if (!mVictory)
			{
				string failCondition = string.Empty;
				if (mTimerRanOut)
				{
					failCondition = Localization.ENTRY.VICTORY_CONDITION_FAIL_TIMER;
				}
				else if (mVictoryCondition != VictoryCondition.DefeatAllEnemies)
				{
					failCondition = VictoryConditionEx.GetFailureLoc(mVictoryCondition);
				}
				if (string.IsNullOrEmpty(failCondition))
				{
					mView.FailConditionTF.SetText(string.Empty);
				}
				else
				{
					string icon = "Menus/images/campaigns/icon_win_condition_exclamation.png";
					// Prefixes the fail text with the exclamation icon as an inline image centred
					// on the line.
					string failStringFormat = "<img style=\"vertical-align:middle;\" src=\"{0}\">  {1}";
					mView.FailConditionTF.SetText(failStringFormat, icon, failCondition);
				}
				mView.FailConditionTF.Visible = false;
			}
			else
			{
				mView.FailConditionTF.SetText(string.Empty);
			}

			mView.MinifigPanel.Panel.TF.VAlign = TextFormatVAlign.MIDDLE;
			// The hint is set for both outcomes, but the panel is only made visible on the defeat
			// path.
			mView.MinifigPanel.Panel.TF.SetText(Localization.ACTIONPHASE.RECAP_DEFEAT_HINT);

			// SETUP PLATOON RANK ANIMATION
			if (mVictory)
			{
				// PVP RANK ANIMATION
				if (mIsPvp)
				{
					// The opponent's rank is treated as the player's rank after the win; e.g.
					// myRank 12 against opponentRank 5 shows 12 becoming 5.
					int myRank = TorNetServerManager.Instance.MyRankForPVPFight;
					int opponentRank = TorNetServerManager.Instance.OpponentsRankPVPFight;
					mOldPvpTier = PvpTierUtils.GetTierFromRank(myRank);
					mNewPvpTier = PvpTierUtils.GetTierFromRank(opponentRank);

					mView.PvpAnim.RankBackerNew.RankTF.SetText(Localization.PVP.RANK_TITLE);
					mView.PvpAnim.RankBackerOld.RankTF.SetText(Localization.PVP.RANK_TITLE);
					mView.PvpAnim.RankBackerNew.GotoAndStop(mNewPvpTier - 1); // Zero index array minus foundation
					mView.PvpAnim.RankBackerOld.GotoAndStop(mOldPvpTier - 1);

					uint colorNewFont = PvpTierUtils.GetTierFontColor(mNewPvpTier);
					uint colorOldFont = PvpTierUtils.GetTierFontColor(mOldPvpTier);
					mView.PvpAnim.RankBackerNew.TierTitleTF.TextColor = mView.PvpAnim.RankNumNew.TF.TextColor = colorNewFont;
					mView.PvpAnim.RankBackerOld.TierTitleTF.TextColor = mView.PvpAnim.RankNumOld.TF.TextColor = colorOldFont;

					mView.PvpAnim.RankNumNew.TF.SetText(opponentRank);
					mView.PvpAnim.RankNumOld.TF.SetText(myRank);

					mView.PvpAnim.RankBackerNew.TierTitleTF.SetText(PvpTierUtils.GetTierTitle(mNewPvpTier));
					mView.PvpAnim.RankBackerOld.TierTitleTF.SetText(PvpTierUtils.GetTierTitle(mOldPvpTier));

					mView.PvpAnim.TierIconNew.Icon.SwapImage(PvpTierUtils.GetTierImagePath(mNewPvpTier, false), UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
					mView.PvpAnim.TierIconOld.Icon.SwapImage(PvpTierUtils.GetTierImagePath(mOldPvpTier, false), UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);

					PlayerProfile player = PlayerProfile.Instance;
					mView.PvpAnim.NameplatePlayer.TF.SetText(player?.PlayerName);
					mView.PvpAnim.NameplateOpponent.TF.SetText(TorNetServerManager.Instance.PvpEnemyTeamData.Name.GetFormattedName());

					// A lower number is a better rank. If the player already ranks at or above the
					// opponent, e.g. 3 against 7, no swap is shown and the title's End label
					// finishes the sequence. Otherwise the title's Next label starts the swap, and
					// the End label only stops the title clip.
					if (myRank <= opponentRank)
					{
						mView.PvpAnim.GotoAndStop(kPvpNoSwapFrameLabel);
						mView.VictoryDefeatTitle.AddFrameScript(kTitleSuccessEndFrameLabel, EndSequence);
					}
					else
					{
						mView.VictoryDefeatTitle.AddFrameScript(kTitleSuccessNextFrameLabel, PvpRankBegin);
						mView.VictoryDefeatTitle.AddFrameScript(kTitleSuccessEndFrameLabel, GenericStopMC);
					}
					// The opponent's tier is reported for achievements on both the swap and the
					// no-swap path.
					AchievementManager.Instance.UpdateAchievements(ActivitySubType.ArenaTierAchieved, mNewPvpTier);
				}
				// STAR RANK ANIMATION
				else
				{
					// Star path: the title's Next label hands off to StarRankBegin, whose
					// Completion clip later reaches EndSequence.
					mView.VictoryDefeatTitle.AddFrameScript(kTitleSuccessNextFrameLabel, StarRankBegin);
					mView.VictoryDefeatTitle.AddFrameScript(kTitleSuccessEndFrameLabel, GenericStopMC);
				}
				AttachVFX(kVictoryVFX, mView.VictoryDefeatTitle.VFX);
				mView.VictoryDefeatTitle.GotoAndPlay(kTitleSuccessFrameLabel);

				GameSoundManager.Instance.PlaySound("play_ui_debrief_victory");
			}
			
			else // DEFEAT ANIMATION
			{
				// Defeat path: the Next label reveals the fail text and the minifig panel, and the
				// panel's end label reaches EndSequence.
				mView.VictoryDefeatTitle.AddFrameScript(kTitleDefeatNextFrameLabel, ShowDefeatCondition);
				mView.VictoryDefeatTitle.AddFrameScript(kTitleDefeatEndFrameLabel, GenericStopMC);
				AttachVFX(kDefeatVFX, mView.VictoryDefeatTitle.VFX);
				mView.VictoryDefeatTitle.GotoAndPlay(kTitleDefeatFrameLabel);

				GameSoundManager.Instance.PlaySound("play_ui_debrief_loss");
			}

			// Until EndSequence swaps it for the exit handler, a tap skips to the final state.
			mView.TouchLayer.TouchTap += SkipStarAndRank;
		}

		/// <summary>
		/// Holds the attached VFX so ExitRewardsMenu can stop them; one-shot effects remove
		/// themselves when they complete, and looping ones stay until exit.
		/// </summary>
		private List<CSBdaeDisplay> mVFX = new List<CSBdaeDisplay>();
		/// <summary>
		/// Does nothing when the parent is null or no asset exists at the path.
		/// </summary>
		private void AttachVFX(string path, DisplayObjectContainer parent, bool loop = false)
		{
			if (parent == null)
				return;

			if (!GlfStream.Exists(path))
				return;

			var vfx = new CSBdaeDisplay(path) { Loop = loop, UniformScale = 500f };
			mVFX.Add(vfx);
			parent.AddChild(vfx);
			vfx.Start();

			if (!loop)
			{
				vfx.OnComplete += () =>
				{
					parent?.RemoveChild(vfx);
					mVFX.Remove(vfx);
				};
			}
		}

		private void StarRankBegin(MovieClip mc)
		{
			// Each frame-script handler first removes the script at the frame it fired on, so
			// passing that label again does not rerun it.
			mc.RemoveFrameScript(mc.CurrentFrame);
			// The rank VFX wait for the ChangeRank label on Completion: the looping backer goes
			// behind and the star-count effect in front.
			mView.Completion.AddFrameScript(mView.Completion.GetFrameIndex(kTitleSuccessChangeRank), (clip) =>
			{
				mView.Completion.RemoveFrameScript(clip.CurrentFrame);
				AttachVFX(kRankBackerVFX, mView.Completion.BackVFX, loop:true);
				AttachVFX(kCompletionRankVFX[mStars], mView.Completion.VFX);
				});

			// Rank-up frames play only when stars increased; e.g. 1 to 3 plays Success_RankUp,
			// while 3 to 3 plays Success_Old.
			string rankFrame = (mPreviousStars < mStars) ? kTitleSuccessRankUpFrameLabel : kTitleSuccessOldFrameLabel;
			string rankEndFrame = (mPreviousStars < mStars) ? kTitleSuccessRankUpCompleteFrameLabel : kTitleSuccessOldCompleteFrameLabel;

			// The rank clips use the star count as their frame index, so 0 previous stars rests
			// the old rank on frame 0.
			mView.Completion.NewRank.GotoAndStop(mStars);
			mView.Completion.OldRank.GotoAndStop(mPreviousStars);
			mView.Completion.GotoAndPlay(rankFrame);
			mView.Completion.AddFrameScript(rankEndFrame, EndSequence);
		}

		private void PvpRankBegin(MovieClip mc)
		{
			mc.RemoveFrameScript(mc.CurrentFrame);
			// Both PvpAnim handlers are registered before playing from Start, so PopRank and End
			// fire during this run.
			mView.PvpAnim.AddFrameScript(kPvpPopRankFrameLabel, PvpPopRank);
			mView.PvpAnim.AddFrameScript(kPvpEndFrameLabel, EndSequence);
			mView.PvpAnim.GotoAndPlay(kPvpStartFrameLabel);
		}

		private void PvpPopRank(MovieClip mc)
		{
			mc.RemoveFrameScript(mc.CurrentFrame);
			// The tier icon animation and VFX play only on a tier change. The rank number always
			// plays once, because looping is turned off before it starts.
			if (mNewPvpTier != mOldPvpTier)
			{
				mView.PvpAnim.TierIconNew.LoopTimeline = false;
				mView.PvpAnim.TierIconNew.GotoAndPlay(0);

				string path = kBronzeTierPvpVFX;
				if (kPvpVFX.ContainsKey(mNewPvpTier)) path = kPvpVFX[mNewPvpTier];
				AttachVFX(path, mView.PvpAnim.TierIconNew.VFX);
			}
			mView.PvpAnim.RankNumNew.LoopTimeline = false;
			mView.PvpAnim.RankNumNew.GotoAndPlay(0);
		}

		private void ShowDefeatCondition(MovieClip mc)
		{
			mc.RemoveFrameScript(mc.CurrentFrame);

			// For the defeat end state
			mView.Completion.GotoAndStop(kTitleDefeatFrameLabel);

			mView.FailConditionTF.Visible = true;
			mView.MinifigPanel.Visible = true;
			// On defeat, the panel's end label, not the title's, finishes the sequence.
			mView.MinifigPanel.AddFrameScript(kMfPanelShowEndFrameLabel, EndSequence);
			mView.MinifigPanel.GotoAndPlay(kMfPanelShowFrameLabel);
		}

		/// <summary>
		/// Shared finish for all three paths: it stops the clip that reached its end label and
		/// swaps the tap handler from skip to exit, so the next tap closes the popup.
		/// </summary>
		private void EndSequence(MovieClip mc)
		{
			mc.RemoveFrameScript(mc.CurrentFrame);
			mView.TouchLayer.TouchTap -= SkipStarAndRank;

			mc.Stop();
			mView.TouchLayer.TouchTap += ExitRewardsMenu;

			TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.PvPResults);
		}

		/// <summary>
		/// Jumps the active path to its final frames. It unregisters itself first and registers the
		/// exit handler, so one further tap closes the popup.
		/// </summary>
		private void SkipStarAndRank(object sender, TouchEventArgs touchEvent)
		{
			mView.TouchLayer.TouchTap -= SkipStarAndRank;
			if (mVictory)
			{
				if (mIsPvp)
					ShowPvpVictoryEndState();
				else
					ShowVictoryEndState();
			}
			else
			{
				ShowDefeatEndState();
			}
			mView.TouchLayer.TouchTap += ExitRewardsMenu;
		}

		private void ShowVictoryEndState() // Force due to destroying frame scripts on completion
		{
			// The title's scripts are removed before the jump, so the Next and End handlers cannot
			// start or finish a sequence after the skip.
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleSuccessNextFrameLabel);
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleSuccessEndFrameLabel);
			mView.VictoryDefeatTitle.GotoAndStop(kTitleSuccessEndFrameLabel);

			// Uses the same rank-up choice as StarRankBegin, so the skip lands on the frame a full
			// run would end on.
			string rankEndFrame = (mPreviousStars < mStars) ? kTitleSuccessRankUpCompleteFrameLabel : kTitleSuccessOldCompleteFrameLabel;
			mView.Completion.RemoveFrameScript(rankEndFrame);
			mView.Completion.NewRank.GotoAndStop(mStars);
			mView.Completion.OldRank.GotoAndStop(mPreviousStars);
			mView.Completion.GotoAndStop(rankEndFrame);
		}

		private void ShowPvpVictoryEndState() // Force due to destroying frame scripts on completion
		{
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleSuccessNextFrameLabel);
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleSuccessEndFrameLabel);
			mView.VictoryDefeatTitle.GotoAndStop(kTitleSuccessEndFrameLabel);

			// Fast forward PVP Anim to final state
			mView.PvpAnim.RemoveFrameScript(kPvpEndFrameLabel);
			mView.PvpAnim.GotoAndStop(kPvpEndFrameLabel);
			// Returns the tier icon and rank number sub-clips to their first frame.
			mView.PvpAnim.TierIconNew.GotoAndStop(0);
			mView.PvpAnim.RankNumNew.GotoAndStop(0);
		}

		private void ShowDefeatEndState() // Force due to destroying frame scripts on completion
		{
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleDefeatNextFrameLabel);
			mView.VictoryDefeatTitle.RemoveFrameScript(kTitleDefeatEndFrameLabel);
			mView.VictoryDefeatTitle.GotoAndStop(kTitleDefeatEndFrameLabel);
			// Sets the same end state that ShowDefeatCondition and the panel sequence would leave.
			mView.Completion.GotoAndStop(kTitleDefeatFrameLabel);
			mView.FailConditionTF.Visible = true;
			mView.MinifigPanel.RemoveFrameScript(kMfPanelShowEndFrameLabel);
			mView.MinifigPanel.Visible = true;
			mView.MinifigPanel.GotoAndStop(kMfPanelShowEndFrameLabel);
		}

		/// <summary>
		/// The default parameters let it serve as a tap handler. It clears mIsPlaying so a later
		/// Init can replay, stops and drops all VFX, pops the popup if it is topmost, then raises
		/// OnAnimationEnded.
		/// </summary>
		private void ExitRewardsMenu(object sender = null, TouchEventArgs touchEvent = null)
		{
			mIsPlaying = false;
			mView.TouchLayer.TouchTap -= ExitRewardsMenu;
			mVFX.ForEach(vfx => { vfx?.Stop(); });
			mVFX.Clear();

			PopIfTopmost(true);

			OnAnimationEnded?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Only stops the clip; the script stays registered at that label.
		/// </summary>
		private void GenericStopMC(MovieClip mc)
		{
			mc.Stop();
		}
	}
}
