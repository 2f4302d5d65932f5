/*
 * Side panel that shows the player's statistics as a scrolling list of section headers and
 * labelled values. RefreshData rebuilds a flat list of label/value pairs, where a value of -1
 * marks a header. The list view asks OnItemSet to fill each row by index from that list. Show
 * refreshes the data and slides the panel in to the right edge of the viewport. Hide moves it just
 * past that edge, fades it and disables input. The Collections, Logins and Social sections appear
 * only under Personal visibility.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using System;
using System.Collections.Generic;
using SwfInterface;
using SwfInterface.PlayerProfile;
using UserInterface;

namespace Game.Components.UI.PlayerProfileUI
{
    public class StatPanel : SidePanelBase
    {
        public override PanelType Type { get { return PanelType.Stats; } }
        
        private PlayerProfile PlayerProfile { get { return Game.PlayerProfile.Instance; } }
        private MinifigManagerComponent MinifigManager { get { return MinifigManagerComponent.Instance; } }
        private GameDatabase GameDatabase { get { return Game.GameDatabase.Instance; } }
        
        /// <summary>
        /// Panel size used to place it. The width sets how far it slides in, and the height is used
        /// to centre it vertically.
        /// </summary>
        private static readonly Rectangle kBoundsDimensions = new Rectangle(0,0,500,640);
        
        private readonly StatsPanel mView = new StatsPanel();

        /// <summary>
        /// Display order of all rows. A pair whose value is -1 renders as a section header, so a
        /// real stat equal to -1 would render as one too.
        /// </summary>
        private List<KeyValuePair<string, int>> mListData = new List<KeyValuePair<string, int>>();
        private PlayerProfileController.ProfileVisibility mShowPrivateInfo = PlayerProfileController.ProfileVisibility.Personal;

        public StatPanel()
        {
            mView.TitleTF.SetText("Player Stats");
            mView.CloseBtn.ButtonTap += OnButtonTap;

            // Wires the list's row callback before any data exists. Rows appear once RefreshData
            // sets the list length.
            SetupList();
        }

        public override void SetInfoVisibility(PlayerProfileController.ProfileVisibility visibility)
        {
            mShowPrivateInfo = visibility;

            // Rebuilds immediately so private sections are added or dropped as soon as visibility
            // changes.
            RefreshData();
        }

        public override void Init(DisplayObjectContainer parent)
        {
            parent.AddChild(mView);

            // Starts the panel hidden, off-screen and transparent, without animating.
            Hide(false);
        }

        public override void Hide(bool animate)
        {
            Rectangle viewPort = UIRootNode.Instance.LocalViewport;
            float buttonHeight = 0;
            if (FreemiumBarController.Instance != null)
            {
                buttonHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                // The freemium bar's button height is removed from the usable height and then
                // added back to Y. This centres the panel in the space below the bar.
                viewPort.Height = viewPort.Height - buttonHeight;
            }

            Vector2 hidePos = new Vector2();
            hidePos.X = viewPort.Width;
            // For a 1024x768 viewport with a 68-high button: the height becomes 700, Y = 350 - 320
            // + 68 = 98, and X = 1024, which is the right edge.
            hidePos.Y = viewPort.Height/2f - kBoundsDimensions.Height/2f + buttonHeight;

            if (animate)
            {
                TweenLite.To(mView, 250, new TweenLiteArgs(hidePos.X, hidePos.Y, null, null, null, null, null, null, null, 0f));
            }
            else
            {
                mView.X = hidePos.X;
                mView.Y = hidePos.Y;
                mView.Alpha = 0;
            }

            mView.MouseEnabled = false;
            mView.MouseChildren = false;

            IsVisible = false;
        }

        public override void Show(bool animate)
        {
            // Refreshes first so the list is current before the panel becomes visible.
            RefreshData();

            Rectangle viewPort = UIRootNode.Instance.LocalViewport;
            float buttonHeight = 0;
            if (FreemiumBarController.Instance != null)
            {
                buttonHeight = FreemiumBarController.Instance.ViewButtonDimensions.Height;
                viewPort.Height = viewPort.Height - buttonHeight;
            }

            Vector2 showPos = new Vector2();
            // Right-aligns the panel. The same 1024-wide viewport gives X = 1024 - 500 = 524.
            showPos.X = viewPort.Width - kBoundsDimensions.Width;
            showPos.Y = viewPort.Height/2f - kBoundsDimensions.Height/2f + buttonHeight;

            if (animate)
            {
                // Snaps to the hidden position first so the animated show always starts from the
                // right edge. This also briefly clears IsVisible and input, and both are set again
                // below.
                Hide(false);

                TweenLite.To(mView, 250, new TweenLiteArgs(showPos.X, showPos.Y, null, null, null, null, null, null, null, 1f));
            }
            else
            {
                mView.X = showPos.X;
                mView.Y = showPos.Y;
                mView.Alpha = 1;
            }

            mView.MouseEnabled = true;
            mView.MouseChildren = true;

            IsVisible = true;
        }

        public void RefreshData()
        {
            mListData.Clear();

            mListData.Add(new KeyValuePair<string, int>("Combat", -1));
            mListData.AddRange(GetCombatStats());
            mListData.Add(new KeyValuePair<string, int>("Arena", -1));
            mListData.AddRange(GetArenaStats());
            mListData.Add(new KeyValuePair<string, int>("Raids", -1));
            mListData.AddRange(GetRaidStats());
            mListData.Add(new KeyValuePair<string, int>("Missions", -1));
            mListData.AddRange(GetMissionStats());

            // Personal visibility is the default, so private sections show until SetInfoVisibility
            // changes it.
            if (mShowPrivateInfo == PlayerProfileController.ProfileVisibility.Personal)
            {
                mListData.Add(new KeyValuePair<string, int>("Collections", -1));
                mListData.AddRange(GetCollectionStats());
                mListData.Add(new KeyValuePair<string, int>("Logins", -1));
                mListData.AddRange(GetLoginStats());
                mListData.Add(new KeyValuePair<string, int>("Social", -1));
                mListData.AddRange(GetSocialStats());
            }

            // The list's length follows mListData, and each row reads its entry back by index in
            // OnItemSet.
            mView.List.DataLength = mListData.Count;
        }

        private void SetupList()
        {
            var layout = new VerticalLayout();
            mView.List.Init(typeof(StatsListItem), layout, true);
            mView.List.OnItemSet += OnItemSet;
        }

        /// <summary>
        /// The -1 sentinel picks the "header" frame with only a title. Other values pick the
        /// "stats" frame with a title and an amount. Senders that are not StatsListItem are
        /// ignored.
        /// </summary>
        private void OnItemSet(MovieClip sender, int index)
        {
            var itemSender = sender as StatsListItem;
            var itemData = mListData[index];

            if (itemSender != null)
            {
                if (itemData.Value == -1)
                {
                    itemSender.GotoAndStop("header");
                    itemSender.TF.SetText(itemData.Key);
                }
                else
                {
                    itemSender.GotoAndStop("stats");
                    itemSender.TitleTF.SetText(itemData.Key);
                    itemSender.AmountTF.SetText(itemData.Value);
                }
            }
        }

        private void OnButtonTap(object sender, EventArgs e)
        {
            RequestClose();
        }

        /// <summary>
        /// Each stats method returns a new list. Its order is the row order within its section.
        /// </summary>
        private List<KeyValuePair<string, int>> GetCombatStats()
        {
            var stats = Game.PlayerProfile.Instance.ProfileStatistics;
            var combatList = new List<KeyValuePair<string, int>>();
            
            
            int totalPowerLevel = 0;
            foreach (var minifigData in MinifigManager.GetAllUnlockedMinifigs().Values)
            {
                totalPowerLevel += GameDatabase.GetMinifigAttributesCalculator(minifigData.StoreId).GetPowerLevel(minifigData.Growth);
            }

            combatList.Add(new KeyValuePair<string, int>("Total Minifig Awesomeness", stats.TotalCombinedMFPower));
            combatList.Add(new KeyValuePair<string, int>("Total Battles Won", stats.TotalBattlesWon));
            combatList.Add(new KeyValuePair<string, int>("Leader Used By Friends", 0));

            return combatList;
        }

        private List<KeyValuePair<string, int>> GetCollectionStats()
        {
            var stats = Game.PlayerProfile.Instance.ProfileStatistics;
            var collectionsList = new List<KeyValuePair<string, int>>();

            collectionsList.Add(new KeyValuePair<string, int>("Awesomest Team Power", 0));
            // This count comes from MinifigManager's unlocked minifigs, not from
            // ProfileStatistics.
            collectionsList.Add(new KeyValuePair<string, int>("Characters Recorded", MinifigManager.GetAllUnlockedMinifigs().Count));
            collectionsList.Add(new KeyValuePair<string, int>("Total Awesomes Used", stats.TotalAwesomeAbilitiesUsed));
            collectionsList.Add(new KeyValuePair<string, int>("Blind Bags Opened", stats.TotalBlindBagsOpened));
            collectionsList.Add(new KeyValuePair<string, int>("Total Minifig Tiles Collected", stats.TotalMinifigTilesCollected));
            collectionsList.Add(new KeyValuePair<string, int>("Total Set Tiles Collected", stats.TotalSetTilesCollected));

            return collectionsList;
        }

        private List<KeyValuePair<string, int>> GetArenaStats()
        {
            var stats = Game.PlayerProfile.Instance.ProfileStatistics;
            var arenaStats = new List<KeyValuePair<string, int>>();
            
            // The first two arena rows are "Highest Rank Ever" and "Current Rank". Only the first
            // is read from ProfileStatistics; the second always shows 0.
            arenaStats.Add(new KeyValuePair<string, int>("Highest Rank Ever", stats.HighestArenaRankAchieved));
            arenaStats.Add(new KeyValuePair<string, int>("Current Rank", 0));
            arenaStats.Add(new KeyValuePair<string, int>("Total Wins", stats.ArenaWins));
            arenaStats.Add(new KeyValuePair<string, int>("Total Flawless Wins", stats.FlawlessArenaWins));

            return arenaStats;
        }

        private List<KeyValuePair<string, int>> GetRaidStats()
        {
            var raidStats = new List<KeyValuePair<string, int>>();
            
            // Every raid row has the literal value 0.
            raidStats.Add(new KeyValuePair<string, int>("Most Damage Dealt In A Single Attempt", 0));
            raidStats.Add(new KeyValuePair<string, int>("Highest Contribution In A Single Raid", 0));
            raidStats.Add(new KeyValuePair<string, int>("Total Raids", 0));

            return raidStats;
        }

        private List<KeyValuePair<string, int>> GetLoginStats()
        {
            var stats = Game.PlayerProfile.Instance.ProfileStatistics;
            var loginStats = new List<KeyValuePair<string, int>>();

            // Login rows appear only under Personal visibility, because RefreshData adds this
            // section only in that case.
            loginStats.Add(new KeyValuePair<string, int>("Days Logged In", stats.TotalDaysLoggedIn));
            loginStats.Add(new KeyValuePair<string, int>("Longest Consecutive LogIn Streak", stats.LongestLoginStreak));

            return loginStats;
        }

        private List<KeyValuePair<string, int>> GetMissionStats()
        {
            var stats = Game.PlayerProfile.Instance.ProfileStatistics;
            var missionsStats = new List<KeyValuePair<string, int>>();

            missionsStats.Add(new KeyValuePair<string, int>("Total Missions Completed", stats.TotalNormalMissionsCompleted));

            return missionsStats;
        }

        private List<KeyValuePair<string, int>> GetSocialStats()
        {
            var socialStats = new List<KeyValuePair<string, int>>();

            // The friends count is the literal value 0.
            socialStats.Add(new KeyValuePair<string, int>("Friends Added", 0));

            return socialStats;  
        }
    }
}
