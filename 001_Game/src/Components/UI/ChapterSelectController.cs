/*
 * Drives a paged chapter bar in which a fixed pool of checkbox tiles in a radio group is reused
 * across pages. mStartIndex maps each tile's slot name ("0", "1", …) to an absolute chapter index.
 * Setup must run first: it builds the tiles and records the chapter list and unlocked count, and
 * UpdateButtons then relabels, enables, hides and lock-marks every tile for the current page.
 * Arrow taps move between pages, and radio changes are turned into absolute indices for
 * OnSelectedChapterChanged. Unlock animations end in frame scripts that reset the tile and raise
 * OnUnlockAnimComplete.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Common;
using Game.Utils;
using UserInterface;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Layout;

using Game.Components.UI;

using SwfInterface;
using SwfInterface.LevelSelector;
using Game.Localization;

namespace Game.Components.UI
{
	internal class ChapterSelectController
	{
		const string kInitFrameLabel = "Init";
		const string kUnlockFrameLabel = "Unlock";
		const string kUnlockEnableFrameLabel = "UnlockEnable";
		const string kUnlockEndFrameLabel = "UnlockEnd";
		const string kFailUnlockFrameLabel = "FailUnlock";
		const string kFailUnlockEndFrameLabel = "FailUnlockEnd";
		/// <summary>
		/// Raised with the previous and new absolute chapter indices, not slot positions.
		/// </summary>
		public event Action<int, int> OnSelectedChapterChanged;
		public event Action OnUnlockAnimComplete;
		public int SelectedTab { get; private set; }

		private SwfCampaignLevelSelectorMenuView mChapterSelect;
		private List<CampaignChapter> mChapters;
		public float Padding { get; set; } = 50.0f;
		public int MaxVisible { get; set; } = 7;
		/// <summary>
		/// Absolute index of the chapter shown on the first tile; tile i shows chapter mStartIndex
		/// + i.
		/// </summary>
		private int mStartIndex;
		private int mTotal;
		/// <summary>
		/// Chapters whose index is below this count are enabled; the rest are disabled.
		/// </summary>
		private int mNumUnlocked;
		public ChapterSelectController(SwfCampaignLevelSelectorMenuView view)
		{
			mChapterSelect = view;
			mChapterSelect.LegoAnchor(HorizontalAnchor.CENTER, 0f, true);
			mChapterSelect.LegoAnchor(VerticalAnchor.TOP, 0f, true);
			mChapterSelect.Radio.OnSelectedButtonChanged += OnChapterChanged;
			mChapterSelect.LeftArrowBtn.ButtonTap += OnCycleLeft;
			mChapterSelect.RightArrowBtn.ButtonTap += OnCycleRight;
		}

		public void Setup(int numUnlocked, List<CampaignChapter> chapters)
		{
			mChapterSelect.Radio.RemoveAllChildren();
			mStartIndex = 0;
			mTotal = chapters.Count;
			mNumUnlocked = numUnlocked;
			mChapters = chapters;

			// Tiles are created only here, capped at the page size; for example, 12 chapters with
			// MaxVisible 7 give 7 tiles that are reused on every page.
			for (int i = 0; i < GameMath.Min(MaxVisible, mTotal); i++)
			{
				var chapterCheckBox = new ChapterCheckBox();
				// Each tile is offset by its width minus 10, so neighbouring tiles overlap
				// slightly.
				chapterCheckBox.X = i * (chapterCheckBox.Width - 10);
				// The name is the slot position, and it serves both as the radio key and as the
				// value parsed on tap.
				chapterCheckBox.Name = i.ToString();
				chapterCheckBox.TouchTap += OnChapterButtonTap;
				mChapterSelect.Radio.AddChild(chapterCheckBox);
				if (mChapters.Count > i && mChapters[i].HasPlayerLevelRequirement)
				{
					var levelLock = mChapters[i].Locks.Find(l => l is PlayerLevelRequirement) as PlayerLevelRequirement;
					var shouldShowLock = !levelLock.CheckRequirement();
					chapterCheckBox.LevelLock.TitleTF.SetText(ENTRY.LEVEL_ABBR);
					chapterCheckBox.LevelLock.LevelTF.SetText(levelLock.RequiredPlayerLevel);
				}
			}
			// The background is resized after the tiles are added so its width includes them, and
			// the right arrow is then placed at the same distance from the right edge as the left
			// arrow is from the left.
			mChapterSelect.BG.ResizeWidth(mChapterSelect.Width + Padding);
			mChapterSelect.RightArrowBtn.X = mChapterSelect.BG.Width - mChapterSelect.LeftArrowBtn.X;
			mChapterSelect.Radio.UpdateButtons();
			UpdateButtons();
		}

		public void SetSelectedTab(int index)
		{
			SelectedTab = index;

			// The page start is the index rounded down to a multiple of the page size; with a page
			// size of 7, index 9 gives 9 - 2 = 7, and slot key "2" is then selected.
			if (mStartIndex != index - index % GameMath.Min(MaxVisible, mTotal))
			{
				mStartIndex = index - index % GameMath.Min(MaxVisible, mTotal);
				UpdateButtons();
			}
			string selectedTabKey = Convert.ToString(SelectedTab - mStartIndex);
			mChapterSelect.Radio.SetSelectedButton(selectedTabKey, false);
		}

		public void DisableChapter(int chapterIndex)
		{
			// chapterIndex is a slot position in the radio, not an absolute chapter index.
			var toDisable = mChapterSelect.Radio.GetChildAt(chapterIndex) as ChapterCheckBox;
			LogUtils.Assert(toDisable != null, $"Can't find radio button at index {chapterIndex} for chapter bar");
			toDisable.Disabled = true;
		}

		ChapterCheckBox GetChapterCheckboxAtIndex(int chapterIndex)
		{
			var ChapterCheckBox = mChapterSelect.Radio.GetChildAt(chapterIndex) as ChapterCheckBox;
			LogUtils.Assert(ChapterCheckBox != null, "Can't find selected radio button for chapter bar");
			return ChapterCheckBox;
		}

		/// <summary>
		/// chapterIndex is a slot position. Earlier frame scripts are removed first so that
		/// repeated calls do not stack handlers.
		/// </summary>
		public void AnimateUnlockChapter(bool canUnlock, int chapterIndex)
		{
			var selectedChapter = GetChapterCheckboxAtIndex(chapterIndex);
			if (selectedChapter == null)
			{
				LogUtils.Error($"Can't find radio button at index {chapterIndex} for chapter bar");
				return;
			}
			selectedChapter.RemoveFrameScript(kUnlockEnableFrameLabel);
			selectedChapter.RemoveFrameScript(kUnlockEndFrameLabel);
			selectedChapter.RemoveFrameScript(kFailUnlockEndFrameLabel);

			if (canUnlock)
			{
				// The tile is re-enabled only when playback reaches the UnlockEnable frame, not
				// when the animation starts.
				selectedChapter.AddFrameScript(kUnlockEnableFrameLabel, (mc) => ((ChapterCheckBox)mc).Disabled = false);
				selectedChapter.AddFrameScript(kUnlockEndFrameLabel, OnUnlockAnimEnd);
				selectedChapter.LevelLock.Visible = false;
				selectedChapter.GotoAndPlay(kUnlockFrameLabel);

				var animDisplay = new UserInterface.Controls.CS.CSBdaeDisplay("Templates/VFX/ui/vfx_gatcha_gear_glow02_legendary_number.tx");
				animDisplay.UniformScale = 400.0f;
				animDisplay.Loop = false;
				animDisplay.X = selectedChapter.Width / 3;
				animDisplay.Y = selectedChapter.Height / 2;
				selectedChapter.AddChild(animDisplay);
				animDisplay.Start();
			}
			else
			{
				selectedChapter.AddFrameScript(kFailUnlockEndFrameLabel, OnUnlockAnimEnd);
				selectedChapter.GotoAndPlay(kFailUnlockFrameLabel);
			}
		}

		void OnUnlockAnimEnd(MovieClip mc)
		{
			// The tile returns to its Init frame before listeners are told the animation finished.
			mc.GotoAndStop(kInitFrameLabel);
			OnUnlockAnimComplete?.Invoke();
		}

		void OnChapterChanged(SwfRadio sender, string previous, string current)
		{
			// An empty key, which UpdateButtons sets when it clears the selection, is treated as
			// slot 0.
			int prev = mStartIndex + (string.IsNullOrEmpty(previous) ? 0 : Convert.ToInt32(previous));
			int next = mStartIndex + (string.IsNullOrEmpty(current) ? 0 : Convert.ToInt32(current));
			SelectedTab = next;
			OnSelectedChapterChanged?.Invoke(prev, next);
		}

		void OnCycleLeft(object sender, EventArgs e)
		{
			// Moves back one page and clamps at 0.
			mStartIndex = GameMath.Max(mStartIndex - MaxVisible, 0);
			UpdateButtons();
		}

		void OnCycleRight(object sender, EventArgs e)
		{
			// The right arrow is shown only when another page exists, so this normally lands on a
			// multiple of MaxVisible.
			mStartIndex = GameMath.Min(mStartIndex + MaxVisible, mTotal);
			UpdateButtons();
		}

		void OnChapterButtonTap(object sender, TouchEventArgs touchEvent)
		{
			var tile = (ChapterCheckBox)touchEvent?.CurrentTarget;
			// If parsing fails, index stays at 0.
			int.TryParse(tile?.Name, out var index);
			index += mStartIndex;
			// The method continues only for tiles whose Off state is disabled, meaning locked
			// chapters.
			if (index < 0 || index >= mChapters.Count || tile.Off.Disabled == false)
			{
				return;
			}
			var lockedPopup = new LockedPopupController();

			lockedPopup.PushQueued();
			lockedPopup.SetTitle(CAMPAIGNS.CHAPTER_LOCKED);
			lockedPopup.SetButtonText(ENTRY.BUTTON_OK);

			var levelLock = mChapters[index].Locks.Find(l => l is PlayerLevelRequirement) as PlayerLevelRequirement;
			// The level message is shown only when a level requirement exists and is unmet;
			// otherwise the popup points to campaign progression.
			bool showingLevel = levelLock != null && !levelLock.CheckRequirement();

			if (showingLevel)
				lockedPopup.SetDescription(CAMPAIGNS.CHAPTER_UNLOCK_LEVEL, levelLock.RequiredPlayerLevel);
			else
				lockedPopup.SetDescription(CAMPAIGNS.CHAPTER_UNLOCK_PROGRESSION);
		}

		public void UpdateButtons()
		{
			// The selection is cleared first so a stale highlight does not stay on a tile that now
			// shows a different chapter.
			mChapterSelect.Radio.SetSelectedButton(string.Empty, false);

			var buttonList = mChapterSelect.Radio.RadioButtons.Cast<ChapterCheckBox>().ToList();

			for (int i = 0; i < GameMath.Min(mTotal, MaxVisible); i++)
			{
				var index = mStartIndex + i;

				// The number on the tile is 1 more than its index
				var checkbox = buttonList[i];
				checkbox.On.TF.SetText(index + 1);
				checkbox.Off.TF.SetText(index + 1);

				checkbox.Disabled = index >= mNumUnlocked;

				// The last page can be partial: with 12 chapters and a start of 7, slots 5 and 6
				// map to indices 12 and 13 and are hidden.
				checkbox.Visible = index < mTotal;

				// The Count check skips slots that fall past the end of the list.
				if (mChapters.Count > index && mChapters[index].HasPlayerLevelRequirement)
				{
					var levelLock = mChapters[index].Locks.Find(l => l is PlayerLevelRequirement) as PlayerLevelRequirement;
					var shouldShowLock = !levelLock.CheckRequirement();
					checkbox.LevelLock.Visible = shouldShowLock;
					checkbox.LevelLock.TitleTF.SetText(ENTRY.LEVEL_ABBR);
					checkbox.LevelLock.LevelTF.SetText(levelLock.RequiredPlayerLevel);
				}
				else
				{
					checkbox.LevelLock.Visible = false;
				}
			}

			// The selection is restored only when the selected chapter is on this page;
			// SelectedTab % MaxVisible gives its slot when pages start at multiples of MaxVisible.
			if (SelectedTab >= mStartIndex && SelectedTab < GameMath.Min(mTotal, mStartIndex + MaxVisible))
			{
				mChapterSelect.Radio.SetSelectedButton((SelectedTab % MaxVisible).ToString(), false);
			}
			mChapterSelect.LeftArrowBtn.Visible = mStartIndex > 0;
			mChapterSelect.RightArrowBtn.Visible = mStartIndex + MaxVisible < mTotal;
		}
	}
}
