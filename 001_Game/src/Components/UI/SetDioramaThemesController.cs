/*
 * Controls a paged row of theme radio buttons in the set diorama HUD. Init binds the view events,
 * then Setup creates up to MaxVisible buttons once, sizes the background and arrows, subscribes to
 * notifications, and fills the first page. The arrows move mStartIndex one page at a time.
 * UpdateButtons redraws the page's images, rank-up counts, selection and arrow visibility. A radio
 * change is mapped back to ThemeIDs and raised as OnSelectedThemeChanged. Each Setup call adds a
 * NotificationManager subscription, which only Cleanup removes.
 */
using Game.Components.Notifications;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using SwfInterface.SetDiorama;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game.Components.UI
{
    public class SetDioramaThemesController
    {
		/// <summary>
		/// Added to the view width when the background is resized in Setup.
		/// </summary>
		public float Padding { get; set; } = 50;
        /// <summary>
        /// The page size: Setup creates Min(MaxVisible, theme count) buttons and the arrows move by
        /// this amount.
        /// </summary>
        public int MaxVisible { get; set; } = 5;

		public event Action<ThemeID, ThemeID> OnSelectedThemeChanged;
		private List<ItemIdNotificationData> SetRankUpNotifications { get; set; }
		public SwfSetDioramaHudView View { get; private set; }
        public ThemeID SelectedTab { get; private set; }
        /// <summary>
        /// Recomputed from the list on each read; it is -1 when the selected theme is not in the
        /// list.
        /// </summary>
        private int SelectedTabIndex { get { return GetIndexByThemeId(SelectedTab); } }

        /// <summary>
        /// Index in mThemes of the theme shown on the first button of the current page.
        /// </summary>
        private int mStartIndex;
        private List<ThemeID> mThemes;

        /// <summary>
        /// Connects this controller to its associated swf and binds required events.
        /// </summary>
        public void Init(SwfSetDioramaHudView view)
        {
            // Must run before Setup, which reads View throughout.
            View = view;

            View.Radio.OnSelectedButtonChanged += OnThemeChanged;
            View.LeftArrowBtn.ButtonTap += OnCycleLeft;
            View.RightArrowBtn.ButtonTap += OnCycleRight;
        }

        public void Setup(params ThemeID[] themes)
        {
            Setup(themes.ToList());
        }

        public void Setup(List<ThemeID> themes)
        {
            // clear view
            View.Radio.ClearButtons();
            // The row is collapsed before the new buttons are added, so the later View.Width
            // measures the fresh buttons.
            View.RightArrowBtn.X = View.LeftArrowBtn.X;
            View.BG.ResizeWidth(View.LeftArrowBtn.X);

            mStartIndex = 0;
            mThemes = themes;

            // initialize buttons
            for (int i = 0; i < Math.Min(MaxVisible, mThemes.Count); ++i)
            {
                var radio = new ThemeCheckBox();
                // Buttons overlap by 10: with a width of 100 they sit at X 0, 90 and 180.
                radio.X = i * (radio.Width - 10);
                // The button name is the theme's enum name, which OnThemeChanged parses back into
                // a ThemeID.
                radio.Name = mThemes[i].ToString();
                View.Radio.AddChild(radio);
            }

            View.BG.ResizeWidth(View.Width + Padding);
            // The right arrow mirrors the left: a 600-wide background with the left arrow at 20
            // puts it at 580.
            View.RightArrowBtn.X = View.BG.Width - View.LeftArrowBtn.X;
            SetupNotifications();
            View.Radio.UpdateButtons();

            UpdateButtons();
        }

        public void Cleanup()
        {
            NotificationManager.Instance.NotificationChanged -= OnNotificationChangedEvent;
        }

        /// <summary>
        /// Sets the selected tab.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void SetSelectedTab(ThemeID id)
        {
            SelectedTab = id;

            int index = GetIndexByThemeId(id);
            // The page start is rounded down to a page boundary: with 5 visible and index 7, it
            // becomes 5. An index of -1 gives -1 - (-1 % 5) = 0.
            if (mStartIndex != (index - (index % Math.Min(MaxVisible, mThemes.Count))))
            {
                mStartIndex = index - (index % Math.Min(MaxVisible, mThemes.Count));
                UpdateButtons();
            }

            // When the theme is not in the list, the button is looked up by the theme's own name
            // instead.
            View.Radio.SetSelectedButton(index >= 0 ? mThemes[index % MaxVisible].ToString() : SelectedTab.ToString(), false);
        }

        /// <summary>
        /// Updates the selected tab.
        /// </summary>
        /// <param name="sender">View.</param>
        /// <param name="previous">Previous.</param>
        /// <param name="current">Current.</param>
        private void OnThemeChanged(SwfRadio sender, string previous, string current)
        {
            // An empty name maps to ThemeID.None, so the event can report no previous or no
            // current theme.
            ThemeID oldTheme = string.IsNullOrEmpty(previous) ? ThemeID.None : mThemes[mStartIndex + GetIndexByThemeId((ThemeID)Enum.Parse(typeof(ThemeID), previous))];
            ThemeID newTheme = string.IsNullOrEmpty(current) ? ThemeID.None : mThemes[mStartIndex + GetIndexByThemeId((ThemeID)Enum.Parse(typeof(ThemeID), current))];

            SelectedTab = newTheme;
            OnSelectedThemeChanged?.Invoke(oldTheme, newTheme);
        }


        private void OnCycleLeft(object sender, EventArgs e)
        {
            // Clamped at 0, so pressing left on the first page leaves it unchanged.
            mStartIndex = Math.Max(mStartIndex - MaxVisible, 0);
            UpdateButtons();
        }

        private void OnCycleRight(object sender, EventArgs e)
        {
            mStartIndex = Math.Min(mStartIndex + MaxVisible, mThemes.Count);
            UpdateButtons();
        }

        /// <summary>
        /// Updates the visible buttons from the index
        /// </summary>
        private void UpdateButtons()
        {
            // The selection is cleared first and set again below only if the selected theme is on
            // this page.
            View.Radio.SetSelectedButton(string.Empty, false);
            var radioButtons = View.Radio.RadioButtons.Cast<ThemeCheckBox>();

            // update buttons and images
            for (int i = 0; i < Math.Min(mThemes.Count, MaxVisible); ++i)
            {
                int id = mStartIndex + i;
                var rb = radioButtons.ElementAt(i);
                // On the last page, buttons past the end are hidden: with 12 themes and a start of
                // 10, buttons 0 and 1 show and 2 to 4 are hidden.
                rb.Visible = id < mThemes.Count;
                if (id < mThemes.Count)
                {
                    var loadedThemeId = mThemes[id];
                    rb.On.Placeholder.SwapImage(loadedThemeId.GetImage(), UIUtils.MovieClipScaleMode.None);
                    rb.Off.Placeholder.SwapImage(loadedThemeId.GetImage(), UIUtils.MovieClipScaleMode.None);
                    SetNotificationState(rb, loadedThemeId);
                }
            }

            if (SelectedTabIndex >= mStartIndex && SelectedTabIndex < Math.Min(mThemes.Count, mStartIndex + MaxVisible))
            {
                View.Radio.SetSelectedButton(mThemes[SelectedTabIndex % MaxVisible].ToString(), false);
            }

            View.LeftArrowBtn.Visible = mStartIndex > 0;
            // The right arrow hides once the page reaches the end of the list.
            View.RightArrowBtn.Visible = mStartIndex + MaxVisible < mThemes.Count;
        }

        /// <summary>
        /// Gets the index by theme identifier.
        /// </summary>
        /// <returns>The index by theme identifier.</returns>
        /// <param name="theme">Theme.</param>
        private int GetIndexByThemeId(ThemeID theme)
        {
            // Returns -1 before Setup has given a list, and when the theme is absent.
            return mThemes?.IndexOf(theme) ?? -1;
        }

		private void SetupNotifications()
		{
			NotificationManager notificationManager = NotificationManager.Instance;
			notificationManager.NotificationChanged += OnNotificationChangedEvent;
			// A snapshot of the rank-up notifications, replaced whenever
			// OnNotificationChangedEvent reports that type.
			SetRankUpNotifications = notificationManager.GetListByType(NotificationType.SetRankUpReady);
		}

		private void SetNotificationState(ThemeCheckBox target, ThemeID theme)
		{
			// The count is the number of rank-up notifications whose ID is the store ID of a set
			// in this theme, shown on the button's Off state.
			List<string> sets = GameDatabase.Instance.TryGetAllSetItems()
			                                        .Where(set => set.Theme == theme)
			                                        .Select(id => id.StoreId)
			                                        .ToList();

			int notificationsCount = SetRankUpNotifications.Where(n => sets.Contains(n.ID)).Count();
			target.Off.Notification.SetNotificationCount(notificationsCount);
		}

		private void OnNotificationChangedEvent(object sender, NotificationChangedEventArgs e)
		{
			if (e.Type == NotificationType.SetRankUpReady)
			{
				// Only set rank-up changes refresh the list and the current page; other
				// notification types are ignored.
				SetRankUpNotifications = e.Get<CloneableList<ItemIdNotificationData>>().ToList();
				UpdateButtons();
			}
		}
	}
}
