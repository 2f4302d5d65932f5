/*
 * Builds a filter/sort popup whose options are columns of checkboxes, and reports the chosen
 * option back to the caller. Callers fill mFilterItems through AddFilterCategory or its theme,
 * role and sorting wrappers. When OnSetupView runs, InitFilterSortButtons turns each column
 * present at that moment into title and checkbox clips inside the view's FilterRadio. Every
 * checkbox is named column id + value + "CheckBox", and FilterRadio reports that name as
 * SelectedButton. On accept, OnConfirm matches the name back to its FilterSortData, raises
 * OnCheckBoxSelected with the filter id, and pops the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using SwfInterface;
using SwfInterface.FilterSortPopup;
using UserInterface;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfFilterSortPopupView))]
	public class FilterSortPopupController : PopupController
	{
		SwfFilterSortPopupView mView;
		public event Action<string, FilterSortData> OnCheckBoxSelected;

		/// <summary>
		/// One column of options. Checkboxes sit kTitleOffset left of the column's title x: column
		/// 1 puts the title at 600 and the checkboxes at 600 - 56.55 = 543.45.
		/// </summary>
		class CheckBoxColumnData
		{
			public const float kEdgePadding = 80f;
			const  float kColumnPadding = 300f;
			const  float kCheckBoxStartY = 47.4f;
			const  float kTitleOffset = 56.55f;
			
			public string ColumnId { get; private set; } = string.Empty;
			public string ColumnTitle { get; private set; } = string.Empty;
			public List<CheckBoxItemData> CheckBoxes { get; private set; } = new List<CheckBoxItemData>();

			public CheckBoxColumnData(int index, List<FilterSortData> data, string columnId = "", string columnTitle = "")
			{
				CreateCheckBoxData(data);
				ColumnId = columnId;
				ColumnTitle = columnTitle;
			}

			void CreateCheckBoxData(List<FilterSortData> data)
			{
				int index = 0;
				foreach (FilterSortData cbData in data)
				{
					CheckBoxItemData itemData = new CheckBoxItemData(cbData, index);
					CheckBoxes.Add(itemData);
					index++;
				}
			}

			/// <summary>
			/// All checkboxes in the column get the same base position, and CreateCheckBox adds the
			/// vertical step from each item's LocalIndex.
			/// </summary>
			public void CreateCheckBoxClips(SwfMovieClip parent, int columnIndex)
			{
				float       x     = (columnIndex + 1) * kColumnPadding - kTitleOffset;
				Vector2     pos   = new Vector2(x, kCheckBoxStartY);
				for (int i = 0; i < CheckBoxes.Count; i++)
				{
					CheckBoxes[i].CreateCheckBox(parent, pos, ColumnId);
				}
			}

			public void SetTitleTF(SwfMovieClip parent, int columnIndex)
			{
				float            x  = (columnIndex+1) * kColumnPadding;
				FilterTitleTextField tf = new FilterTitleTextField();
				tf.SetText(ColumnTitle);
				tf.Y = 0;
				tf.X = x;
				parent.AddChild(tf);
			}
		}

		class CheckBoxItemData
		{
			public FilterSortData Data;
			public GenericCheckBox CheckBox { get; private set; }
			public int LocalIndex { get; private set; }

			public CheckBoxItemData(FilterSortData data, int index)
			{
				Data = data;
				LocalIndex = index;
			}

			public void OverrideText(string text)
			{
				CheckBox.On.SortTypeTF.SetText(text);
				CheckBox.Off.SortTypeTF.SetText(text);
			}

			/// <summary>
			/// Items stack downward from kCheckBoxStartY by their own height: LocalIndex 2 with
			/// height 40 gives 47.4 + 80 = 127.4. The name built here is the only link OnConfirm
			/// uses to find the selected data.
			/// </summary>
			public void CreateCheckBox(SwfMovieClip parent, Vector2 pos, string categoryName)
			{
				CheckBox = new GenericCheckBox
				{
					X = pos.X,
					Name = categoryName + Data.Value.ToString() + "CheckBox"
				};
				CheckBox.Y = pos.Y + (LocalIndex * CheckBox.Height);
				parent.AddChild(CheckBox);
				// OverrideText needs the CheckBox created above. It writes the label into both the
				// On and Off states, so the text stays the same whichever state shows.
				OverrideText(Data.NameLoc);
			}
		}

		List<CheckBoxColumnData> mFilterItems = new List<CheckBoxColumnData>();
		string mFilterId = string.Empty;
		string mSelectedButtonId = string.Empty;

		public FilterSortPopupController(string filterId, string initBtnId) : base()
		{
			mFilterId = filterId;
			// The suffix matches the names built in CreateCheckBox, so initBtnId must be the
			// column id followed by the value.
			mSelectedButtonId = initBtnId + "CheckBox";
		}

		FilterRadio FilterMinifigsRadioList => mView?.FilterRadio;

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfFilterSortPopupView;
			mView.Pop += OnViewPopped;
			mView.OverlayCloseable = false;

			InitFilterSortButtons();
			// This is set after InitFilterSortButtons has created the named checkboxes.
			FilterMinifigsRadioList.SelectedButton = mSelectedButtonId;
		}

		void InitFilterSortButtons()
		{
			mView.FilterBtn.titleTF.SetText(Game.Localization.ENTRY.BUTTON_ACCEPT);
			mView.FilterBtn.ButtonTap += OnConfirm;
			for (int i = 0; i < mFilterItems.Count; i++)
			{
				mFilterItems[i].CreateCheckBoxClips(mView.FilterRadio, i);
				mFilterItems[i].SetTitleTF(mView.FilterRadio, i);
			}
			// Right-aligns the columns with kEdgePadding to spare: a 1920-wide viewport and a
			// 900-wide radio give X = 1920 - 900 - 80 = 940.
			mView.FilterRadio.X = mView.LayerMgr.LocalViewport.Width - mView.FilterRadio.Width - CheckBoxColumnData.kEdgePadding;
			mView.FilterRadio.UpdateButtons();
		}

		private void OnViewPopped(object sender, EventArgs e)
		{
			// Keeps the last selection so a later OnSetupView on this controller preselects it
			// again. The handler then unsubscribes itself.
			mSelectedButtonId = this.FilterMinifigsRadioList.SelectedButton;
			mView.Pop -= this.OnViewPopped;
		}
		
		public void Clear()
		{
			mFilterItems = new List<CheckBoxColumnData>();
			// The column list is replaced either way, but the clips are only removed while the
			// view is on stage.
			if (mView != null && mView.Stage != null)
			{
				mView.FilterRadio.RemoveAllChildren();
			}
		}

		public void AddFilterCategory(List<FilterSortData> data, string categoryId = "", string categoryTitle = "")
		{
			var cbData = new CheckBoxColumnData(mFilterItems.Count, data, categoryId, categoryTitle);
			mFilterItems.Add(cbData);
		}

		public void AddThemeFilters(List<ThemeID> ignoredThemes)
		{
			AddFilterCategory(GetThemeFilters(ignoredThemes), BattleFilterType.Theme.ToString(), Game.Localization.ENTRY.THEME_TITLE);
		}

		public void AddRoleFilters(List<string> ignoredTags)
		{
			AddFilterCategory(GetRoleFilters(ignoredTags), BattleFilterType.Role.ToString(), Game.Localization.ENTRY.ROLE_TITLE);
		}

		public void AddMinifigSortingFilters()
		{
			AddFilterCategory(GetMinifigSortingFilters());
		}

		void OnConfirm(object sender, EventArgs e)
		{
			for (int i = 0; i < mFilterItems.Count; i++)
			{
				List<CheckBoxItemData> cbDataList = mFilterItems[i].CheckBoxes;
				for (int j = 0; j < cbDataList.Count; j++)
				{
					GenericCheckBox cb = cbDataList[j].CheckBox;
					// CheckBox stays null until CreateCheckBoxClips has run for that column, so
					// unbuilt columns never match.
					if (cb != null && cb.Name == mView.FilterRadio.SelectedButton)
					{
						OnCheckBoxSelected?.Invoke(mFilterId, cbDataList[j].Data);
					}
				}
			}
			PopIfTopmost(true);
		}

		public static List<FilterSortData> GetThemeFilters(List<ThemeID> ignoredThemes) 
		{
			var themeFilters = new List<FilterSortData>();
			var themeFilterList = Enum.GetValues(typeof(ThemeID));
			foreach (ThemeID theme in themeFilterList)
			{
				if (ignoredThemes == null || !ignoredThemes.Contains(theme))
				{ 
					themeFilters.Add(new FilterSortData { Category = BattleFilterType.Theme, Value = theme, NameLoc = ThemeIDExtensions.GetLoc(theme) });
				}
			}
			return themeFilters;
		}

		public static List<FilterSortData> GetRoleFilters(List<string> ignoredTags) 
		{
			var roleFilterList = new List<FilterSortData>();
			// Tags that parse as a ThemeID are skipped, so themes do not reappear as roles. The
			// raw tag serves as its own label.
			GameDatabase.Instance.AllMinifigTags.ForEach(tag => {
				ThemeID _;
				if (!Enum.TryParse(tag, out _) && (ignoredTags == null || !ignoredTags.Contains(tag)))
				{ 
					roleFilterList.Add(new FilterSortData { Category = BattleFilterType.Role, Value = tag , NameLoc = tag});
				}
			});
			return roleFilterList;
		}

		public static List<FilterSortData> GetMinifigSortingFilters()
		{
			var sortingFilters = new List<FilterSortData>();
			var sortingFilterList = Enum.GetValues(typeof(MinifigSortingType));
			foreach (MinifigSortingType sortingFilter in sortingFilterList)
			{
				// Category holds the sorting type itself rather than a BattleFilterType.
				sortingFilters.Add(new FilterSortData { Category = sortingFilter, Value = sortingFilter, NameLoc = sortingFilter.GetLoc()});
			}
			return sortingFilters;
		}
	}

	/// <summary>
	/// Category and Value are untyped. They hold either a BattleFilterType with a ThemeID or string
	/// tag, or the same MinifigSortingType in both fields.
	/// </summary>
	public class FilterSortData
	{
		public object Category;
		public object Value;
		public string NameLoc;
	}
}
