/*
 * Drives one category of a gacha odds list. Rewards are split into rows of seven, and each row is
 * drawn and tapped through a GachaRewardsRowController. The category keeps at most one selected
 * reward across all its rows. Positions are tracked three ways: a category-wide reward index (row
 * * 7 + column), a local row index, and a global row index equal to RowStartIndex + local row + 1.
 * A tap updates the row's LocalSelectedIndex and calls SelectNewReward, which deselects the
 * previous reward, raises OnCloseBubble, then raises OnOpenBubble. A row must receive its
 * container through SetData before it can be tapped or deselected.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using SwfInterface.GachaOddsInfoPopup;
using System;
using System.Collections.Generic;

namespace Game.Components.UI
{
	public class GachaOddsInfoCategoryController
	{
		public Action<int, int> OnOpenBubble;
		public Action<int> OnCloseBubble;

		public const int kNumRewardsPerRow = 7;

		public int CategoryIndex { get; private set; } 
		public List<GachaRewardsRowController> RewardRows { get; private set; } = new List<GachaRewardsRowController>();
		/// <summary>
		/// The extra row is the global row at RowStartIndex itself, before the reward rows. For
		/// example, RowStartIndex 4 with 10 rewards gives 2 reward rows at global 5 and 6, and 3 in
		/// total.
		/// </summary>
		public int TotalRowCount => RewardRows.Count + 1;

		public int RowStartIndex { get; private set; }

		/// <summary>
		/// -1 means nothing is selected; otherwise the value is row * kNumRewardsPerRow + column.
		/// </summary>
		public int SelectedRewardIndex { get; private set; } = -1;

		public GachaOddsInfoCategoryController(int categoryIndex, int rowStartIndex, GachaRewardCategory category)
		{
			CategoryIndex = categoryIndex;
			RowStartIndex = rowStartIndex;
			GenerateRewardRowControllers(category);
		}

		void GenerateRewardRowControllers(GachaRewardCategory category)
		{
			List<List<GachaRewardRange>> rewardRanges = SplitListIntoRows(category.Rewards);
			for (int i = 0; i < rewardRanges.Count; i++)
			{
				List<GachaRewardRange> rangeList = rewardRanges[i];
				RewardRows.Add(new GachaRewardsRowController(rangeList, i, SelectNewReward));
			}
		}

		public void ClearSelectedReward()
		{
			DeselectOldReward();
		}

		void SelectNewReward(int newRewardIndex, int newRowIndex)
		{
			DeselectOldReward(newRewardIndex, newRowIndex);
			// When the tap cleared the selection, SelectedRewardIndex is -1 here and OnOpenBubble
			// still fires with -1 as the reward index.
			OnOpenBubble?.Invoke(SelectedRewardIndex, RowStartIndex + newRowIndex + 1);
		}

		void DeselectOldReward(int newRewardIndex = -1, int rowIndex = -1)
		{
			// Row 1, column 3 gives 1 * 7 + 3 = 10. A negative column stays -1 whatever the row.
			int selectedIndex = newRewardIndex < 0 ? newRewardIndex : (rowIndex * kNumRewardsPerRow) + newRewardIndex;
			if (SelectedRewardIndex >= 0)
			{
				// The old index is decoded before being overwritten: 10 gives row 1, column 3.
				// This hides the old highlight even when the new tap lands in another row.
				int selectedRowIndex = GetLocalSelectedRowIndex();
				int selectedColumnIndex = GetLocalSelectedRewardIndex();
				if (selectedRowIndex >= 0 && RewardRows.Count > selectedRowIndex)
					RewardRows[selectedRowIndex].DeselectReward(selectedColumnIndex);
				OnCloseBubble?.Invoke(RowStartIndex + selectedRowIndex + 1);
			}
			SelectedRewardIndex = selectedIndex;
		}

		List<List<GachaRewardRange>> SplitListIntoRows(List<GachaRewardRange> locations)
		{
			List<List<GachaRewardRange>> rewardRangeList = new List<List<GachaRewardRange>>();
			// 16 rewards give rows of 7, 7 and 2; an empty list gives no rows.
			for (int i = 0; i < locations.Count; i += kNumRewardsPerRow)
			{
				rewardRangeList.Add(locations.GetRange(i, Math.Min(kNumRewardsPerRow, locations.Count - i)));
			}
			return rewardRangeList;
		}

		public void SetData(RewardListContainer container, int rowIndex)
		{
			if (rowIndex >= 0 && RewardRows.Count > rowIndex)
				RewardRows[rowIndex].OnRewardItemData(container);
		}

		public int GetGlobalSelectedRowIndex()
		{
			return RowStartIndex + GetLocalSelectedRowIndex() + 1;
		}

		int GetLocalSelectedRowIndex()
		{
			return SelectedRewardIndex / kNumRewardsPerRow;
		}

		int GetLocalSelectedRewardIndex()
		{
			int rowIndex = GetLocalSelectedRowIndex();
			return SelectedRewardIndex - (rowIndex * kNumRewardsPerRow);
		}

		public bool GetIsShowingBubble(int rowIndex)
		{
			// This reads the row's own LocalSelectedIndex, not the category-wide selection.
			return rowIndex >= 0 && RewardRows.Count > rowIndex ? RewardRows[rowIndex].LocalSelectedIndex >= 0 : false;
		}

		public bool GetIsRowInThisCategory(int globalRowIndex)
		{
			return globalRowIndex >= RowStartIndex && globalRowIndex < RowStartIndex + TotalRowCount;
		}

		public bool GetIsGlobalSelectedRewardIndexWithinThreshold(int minIndex, int maxIndex)
		{
			int globalRowIndex = GetGlobalSelectedRowIndex();
			return globalRowIndex >= minIndex && globalRowIndex < maxIndex;
		}

		public float GetSelectedRewardCenterX()
		{
			int row = GetLocalSelectedRowIndex();
			// -1 / 7 truncates to 0 in C#, so with no selection this asks row 0, which answers
			// from its own LocalSelectedIndex.
			return row >= 0 && row < RewardRows.Count ? RewardRows[row].GetSelectedRewardCenterX() : 0f;
		}

		public Dictionary<int, float> GetSelectedRewardDropChance()
		{
			int row = GetLocalSelectedRowIndex();
			// Yields an empty dictionary when the row is out of range or has no selected reward.
			return row >= 0 && row < RewardRows.Count ? RewardRows[row].GetSelectedReward()?.DropChance ?? new Dictionary<int, float>() : new Dictionary<int, float>();
		}
	}

	public class GachaRewardsRowController
	{
		public List<GachaRewardRange> Rewards { get; private set; }
		public int RowIndex { get; private set; }
		public int LocalSelectedIndex { get; private set; } = -1;

		public Action<int, int> OnSelectNewReward;

		/// <summary>
		/// Set by OnRewardItemData; the tap, deselect and center lookups all read it.
		/// </summary>
		RewardListContainer Container;

		public GachaRewardsRowController(List<GachaRewardRange> rewards, int rowIndex, Action<int, int> onSelectNewRewardCallback)
		{
			Rewards = rewards;
			RowIndex = rowIndex;
			OnSelectNewReward = onSelectNewRewardCallback;
		}

		public void OnRewardItemData(RewardListContainer container)
		{
			Container = container;
			// The row is rebuilt from scratch, and each redraw restores the highlight from
			// LocalSelectedIndex.
			container.RewardList.RemoveAllChildren();
			for (int i = 0; i < Rewards.Count; i++)
			{
				GachaRewardRange range = Rewards[i];
				RewardItem item = new RewardItem();

				LocalizationComponent localization = GameApplication.Instance.World.GetLocalization();
				// Min 2 and Max 5 give "2-5"; equal bounds show only "2".
				string rangeText = localization.FormatString((LocId)(range.Max > range.Min ? "{0}-{1}" : "{0}"), range.Min, range.Max);
				bool selected = LocalSelectedIndex == i;

				CollectibleClipUtils.SwapCollectibleClipWithAmount(item.Icon, range.Id, rangeText, false);
				item.Selected.Visible = selected;
				// Items are spaced by their width minus 36, so neighbours overlap by 36 units.
				item.X = i * (item.Width - 36);

				item.TouchTap += OnRewardItemTap;
				container.RewardList.AddChild(item);
			}
		}

		public void OnRewardItemTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			RewardItem currItem = touchEvent.CurrentTarget as RewardItem;
			// Children are added in Rewards order after clearing, so the child index equals the
			// reward's index.
			int currIndex = Container.RewardList.GetChildIndex(currItem);
			// Tapping the selected item again clears the selection. Its highlight is hidden
			// afterwards when the category's DeselectOldReward calls DeselectReward.
			if (currIndex == -1 || LocalSelectedIndex == currIndex)
			{
				LocalSelectedIndex = -1;
			}
			else
			{
				LocalSelectedIndex = currIndex;
				currItem.Selected.Visible = true;
			}

			OnSelectNewReward?.Invoke(LocalSelectedIndex, RowIndex);
		}

		public void DeselectReward(int index)
		{
			if (LocalSelectedIndex == index)
				LocalSelectedIndex = -1;
			RewardItem item = Container.RewardList.GetChildAt(index) as RewardItem;
			if (item != null)
				item.Selected.Visible = false;
		}

		public float GetSelectedRewardCenterX()
		{
			if (LocalSelectedIndex < 0 || LocalSelectedIndex > Container.RewardList.NumChildren)
				return 0f;

			DisplayObject child = Container.RewardList.GetChildAt(LocalSelectedIndex);
			if (child == null)
				return 0f;
			// Returns the item's center measured from the container's parent x.
			return child.X + child.Width / 2f - Container.Parent.X;
		}

		public GachaRewardRange GetSelectedReward()
		{
			return LocalSelectedIndex < 0 || LocalSelectedIndex >= Rewards.Count ? null : Rewards[LocalSelectedIndex];
		}
	}
}
