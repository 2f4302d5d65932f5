/*
 * Drives the PvP opponent selection screen, which lists ranked opponents and lets the player start
 * a battle, pay to skip cooldowns or refresh daily attempts, and open the leaderboard, store or
 * rewards views. OnSetupView builds three modules on the Menu layer, lays them out and binds the
 * opponent list, then fetches opponents from the server and fills the banner with the player's
 * rank, tier and team power. The list calls OnOpponentItemData per card, and UpdateTimers, which
 * something outside must call repeatedly, flips the fight buttons, cooldown panel and refresh
 * button whenever the relevant timer starts or ends. mPvpListData is shared by the list callback
 * and the fight handler, which finds its opponent through the index stored on each button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Game.Components.UI;
using Game.Utils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using SwfInterface;
using SwfInterface.PvpSelectionMenu;
using UserInterface;
using TRACKING_CURRENCY = Game.TRACKING_CURRENCY;
using TRACKING_SCREEN = Game.TRACKING_SCREEN;
using TRACKING_SPEND_ACTION = Game.TRACKING_SPEND_ACTION;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfPvpSelectionMenuView))]
    public class PvpSelectionMenuController : MenuController
    {
        /// <summary>
        /// The view passed to OnSetupView; SetOpponentsListData treats a non-null value as proof
        /// that the list is ready to take a new length.
        /// </summary>
        private SwfPvpSelectionMenuView mBackgroundModule;
        
        private SwfInterface.PvpSelectionMenu.TeamsModule mOpponentsModule;
        private SwfInterface.PvpSelectionMenu.BannerModule mBannerModule;
        private SwfInterface.PvpSelectionMenu.BottomLeftModule mBottomLeftModule;

        public event Action<PvpOpponentData> OnBattleSelected;
        public event Action OnLeaderboardSelected;
        public event Action OnStoreSelected;
        public event Action OnUpdateTimers;
        
        /// <summary>
        /// Reads through mOpponentsModule, so it can only be used after SetupModules has created
        /// that module.
        /// </summary>
        private PvpSelectionList OpponentsList => mOpponentsModule.OpponentsList;
        
        /// <summary>
        /// Holds opponents sorted by ascending leaderboard rank, and card indices map straight into
        /// it; it is cleared when the view is destroyed.
        /// </summary>
        private List<PvpOpponentData> mPvpListData = new List<PvpOpponentData>();
        /// <summary>
        /// Read live from the profile on every access, so each use sees the current count and not
        /// one cached when the screen opened.
        /// </summary>
        private int AttemptsRemaining => PlayerProfile.Instance.PvpProfileData.GetBattlesRemaining();
        private int PlayerRank => TorNetServerManager.Instance.MyRankForPVPFight;
        /// <summary>
        /// The daily cap from the database, shown as the denominator of the "battles left" text and
        /// used to work out how many attempts have been spent.
        /// </summary>
        private int mAttemptsMax;
        
        /// <summary>
        /// True once the timer that blocks battles has finished; while false, cards are dimmed and
        /// their fight buttons are disabled.
        /// </summary>
        private bool bReplayTimerComplete = false;
        /// <summary>
        /// Cleared in OnSetupView so the next UpdateTimers call applies the full visibility and
        /// button state even if the timer state has not changed.
        /// </summary>
        private bool bIsInit = false;
        /// <summary>
        /// Set when the view is destroyed, so work that resumes after an await can skip touching
        /// the discarded UI.
        /// </summary>
        private bool bPopped = false;
        private bool bWaitingForRefresh = false;
        private bool bWaitingForBattle = false;
        /// <summary>
        /// Kept so a new confirmation replaces any open one, and so UpdateTimers can close it once
        /// the timer it offered to skip has finished.
        /// </summary>
        private SpendConfirmationPopupController mConfirmPopup;
        private ConnectionLostPopupController mConnectionPopup = new ConnectionLostPopupController();
        
        public PvpSelectionMenuController()
        {
            // If the key is missing, TryGetValue leaves attempts at 0 and Math.Max raises it to 1,
            // so the cap shown is never zero.
            GameDatabase.Instance.DefaultNodeCaps.TryGetValue("PvPDailyCap", out var attempts);
            mAttemptsMax = Math.Max(attempts, 1);
        }

        /// <summary>
        /// Passing null keeps the current data and only pushes its count to the list again; a given
        /// list is copied, so later changes by the caller do not reach the cards.
        /// </summary>
        public void SetOpponentsListData(List<PvpOpponentData> list = null)
        {
            if (list != null)
            {
                mPvpListData = new List<PvpOpponentData>(list);
            }
            
            if (mBackgroundModule != null)
            {
                OpponentsList.DataLength = mPvpListData.GetCount();
            }
        }

        /// <summary>
        /// async void, so the view setup returns at the first await while the opponent fetch
        /// continues. SetupModules must run before layout and list setup, because those read module
        /// widths and the list.
        /// </summary>
        protected override async void OnSetupView(IUIView view)
        {
            mBackgroundModule = view as SwfPvpSelectionMenuView;
            mBackgroundModule.Pop += OnViewDestroyed;

            bIsInit = false;
            
            SetupModules();

            SetupLayout();
            InitList();

            InitTitles();
            InitButtons();

            // The banner is filled once right away from local data, then again after the fetch
            // unless the view was popped during the await.
            SetPlayerData();
            await GetOpponentsAsync();
            if (!bPopped)
            {
                SetPlayerData();
            }
        }

        /// <summary>
        /// Takes the three modules off the Menu layer, because SetupModules added them to the
        /// shared root node and not to this view.
        /// </summary>
        public void Cleanup()
        {
            var uiRootNode = UIRootNode.Instance;
            uiRootNode?.RemoveFromLayer(UILayer.Menu, mOpponentsModule);
            uiRootNode?.RemoveFromLayer(UILayer.Menu, mBannerModule);
            uiRootNode?.RemoveFromLayer(UILayer.Menu, mBottomLeftModule);
        }
        
        private async Task GetOpponentsAsync()
        {
            var opponents = await TorNetServerManager.Instance.GetOpponentsFromLeaderboard();
            // Sorting by ascending leaderboard rank puts the best-ranked opponent first, and card
            // index i then means the i-th best opponent.
            opponents = opponents.OrderBy(x => x.LeaderboardRank).ToList();
            SetOpponentsListData(opponents);
            // Clears the guard that OnRefreshButtonTapped sets, so another refresh is allowed once
            // the list has been replaced.
            bWaitingForRefresh = false;
        }

        private void OnViewDestroyed(object sender, EventArgs args)
        {
            // Closes the "finding opponent" popup in case the view goes away while a selection
            // request is still pending.
            mConnectionPopup.QueuePop(true);
            mBackgroundModule.Pop -= OnViewDestroyed;

            mPvpListData.Clear();
            DeInitList();

            // Checked by OnSetupView after its await, so the banner is not refreshed on a view
            // that no longer exists.
            bPopped = true;
        }

        private void InitList()
        {
            // The handler is attached before Init so that any cards the list creates during Init
            // are also filled.
            OpponentsList.OnItemSet += OnOpponentItemData;
            OpponentsList.Init(typeof(PvpCardMovieClip), new VerticalLayout() { VSpacing = 0.0f}, true);
            
            var outerBounds = UIRootNode.Instance.ScaledBounds;
            // Keeps X, Y and width and sets the height to the scaled screen height minus 200, for
            // example 1080 becomes 880.
            OpponentsList.OuterBounds = new Rectangle(OpponentsList.OuterBounds.X,
                OpponentsList.OuterBounds.Y,
                OpponentsList.OuterBounds.Width, outerBounds.Height - 200);
            // The mask is removed and added again after the bounds change, so the clipping follows
            // the new height.
            OpponentsList.RemoveMask();
            OpponentsList.AddMask();
        }

        protected void DeInitList()
        {
            OpponentsList.OnItemSet -= OnOpponentItemData;
        }
        
        private void InitTitles()
        {
            mOpponentsModule.DailyBattles.AttemptsRemainingTF.AntiSpillType = AntiSpillType.BOTHPASSES;
            
            mBannerModule.PayoutTitleTF.SetText(Localization.ENTRY.PAYOUT_TITLE);
            mBannerModule.PowerTitleTF.SetText(Localization.ENTRY.TEAM_POWER);
            mBannerModule.RankTitleTF.SetText(Localization.PVP.RANK_TITLE);
            
            mOpponentsModule.Cooldown.TF.SetText(Localization.ENTRY.COOLDOWN_LABEL);
            mOpponentsModule.TimerPanel.TitleTF.SetText(Localization.PVP.BATTLE_AGAIN);
        }

        private void InitButtons()
        {
            // Uppercasing is set on both button labels before their text is set.
            mBottomLeftModule.StoreBtn.TF.IsUpperCase = mBottomLeftModule.LeaderboardBtn.TF.IsUpperCase = true;
            
            mBottomLeftModule.LeaderboardBtn.TF.SetText(Localization.GUILDS.BUTTON_LEADERBOARDS);
            mBottomLeftModule.StoreBtn.TF.SetText(Localization.PVP.BUTTON_SHOP);
            mBannerModule.SeeRewardsBtn.TF.SetText(Localization.ENTRY.BUTTON_SEE_REWARDS);

            mOpponentsModule.RefreshBtn.TF.SetText(Localization.PVP.OPP_REFRESH);
            
            mBottomLeftModule.LeaderboardBtn.ButtonTap += OnLeaderboardButtonTapped;
            mBottomLeftModule.StoreBtn.ButtonTap += OnStoreButtonTapped;
            mOpponentsModule.RefreshBtn.ButtonTap += OnRefreshButtonTapped;
            mOpponentsModule.TimerPanel.Btn.ButtonTap += OnSkipButtonTapped;
            mBannerModule.SeeRewardsBtn.ButtonTap += OnSeeRewardsButtonTapped;
        }

        /// <summary>
        /// The card index is stored in the button's Data so OnGoButtonTapped can look up the
        /// opponent in mPvpListData. Cards are filled again on every refresh, so the handler is
        /// removed before being added, which leaves exactly one subscription per button.
        /// </summary>
        private void SetupFightButton(PvpCardMovieClip card, int index)
        {
            card.FightBtn.Data = index;
            card.FightBtn.ButtonTap -= OnGoButtonTapped;
            card.FightBtn.ButtonTap += OnGoButtonTapped;
            card.FightBtn.TF.SetText(Localization.ENTRY.BUTTON_BATTLE);
            // Battling needs both a finished timer and at least one attempt left.
            card.FightBtn.Disabled = !bReplayTimerComplete || AttemptsRemaining <= 0;
            
            // The names depend on the index, so SetupId gives each card's button its own
            // identifier.
            card.Name = "Opponent" + index;
            card.FightBtn.Name = "FightBtn" + index;
            card.FightBtn.SetupId();
        }

        private void SetPlayerData()
        {
            var teamPower = PlayerProfile.Instance.PvpProfileData.GetPvpTeamPower();
            
            UpdateRemainingDailyBattles();
            mBannerModule.RankTF.SetText(PlayerRank);
            mBannerModule.PowerTF.IsLocalized = false;
            mBannerModule.PowerTF.SetText(teamPower);
            
          
            // Time until the next UTC midnight by server time, for example 18:30 server time
            // leaves 5h30m until payout.
            var timeToFinish = TimeUtils.GetStartOfTomorrow(DateTimeKind.Utc) - ServerTimeManager.GetInstance().GetCurrentTime();
            mBannerModule.PayoutTimerTF.SetText(timeToFinish.ToHumanReadableString(true));

            var tierValue = PvpTierUtils.GetTierFromRank(PlayerRank);
            mBannerModule.BadgeIcon.SwapImage(PvpTierUtils.GetTierImagePath(tierValue, true), 
                                                UIUtils.MovieClipScaleMode.ConstrainAll);
            // Tiers start at 1 and frames at 0, so tier 1 shows frame 0.
            mBannerModule.RankBacker.GotoAndStop(tierValue - 1);
            mBannerModule.RankTF.TextColor = PvpTierUtils.GetTierFontColor(tierValue);
            mBannerModule.TierTF.SetText(PvpTierUtils.GetTierTitle(tierValue));
        }

        public void UpdateTimers()
        {
            // Only runs while the view is on stage, so ticks that arrive before setup or after
            // removal do nothing.
            if (mBackgroundModule?.Stage != null)
            {
                if (mBannerModule.PayoutTimerTF != null)
                {
                    var timeToFinish = TimeUtils.GetStartOfTomorrow(DateTimeKind.Utc) - ServerTimeManager.GetInstance().GetCurrentTime();
                    mBannerModule.PayoutTimerTF.SetText(timeToFinish.ToHumanReadableString(true));
                }

                var hasAttempts = AttemptsRemaining > 0;

                // While attempts remain, the short per-battle cooldown is what blocks play; once
                // they are used up, the daily limit timer is checked instead, and the cooldown
                // label is hidden.
                var cooldownTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("ArenaAttemptCooldown");
                if (hasAttempts)
                {
                    mOpponentsModule.Cooldown.Visible = cooldownTimeChecker.IsRunning();
                }
                else
                {
                    cooldownTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("ArenaAttemptsLimit");
                    mOpponentsModule.Cooldown.Visible = false;
                }
                
                var timerDone = !cooldownTimeChecker.IsRunning();
                // When the timer the confirmation offered to skip has finished on its own, the
                // popup is closed so the player cannot pay for it.
                if (timerDone && mConfirmPopup != null)
                {
                    mConfirmPopup?.QueuePop(true);
                    mConfirmPopup = null;
                }
                
                // The heavier UI update runs only on the first tick or when the timer state flips,
                // not on every tick.
                if (!bIsInit || bReplayTimerComplete != timerDone)
                {
                    bIsInit = true;
                    bReplayTimerComplete = timerDone;

                    // Once the daily limit timer has run out, the attempts text is rebuilt from
                    // the profile, and the rest of this block treats attempts as available again.
                    if (!hasAttempts && timerDone)
                    {
                        UpdateRemainingDailyBattles();
                        hasAttempts = true;
                    }
                    mOpponentsModule.Cooldown.Visible = !timerDone && hasAttempts;
                    mOpponentsModule.TimerPanel.Visible = !timerDone;
                    mOpponentsModule.RefreshBtn.Disabled = !timerDone;

                    // Re-fills the visible cards, so their alpha and fight button state pick up
                    // the new bReplayTimerComplete.
                    OpponentsList.RefreshCurrent();
                }

                if (!timerDone)
                {
                    mOpponentsModule.TimerPanel.TimerTF.SetText(cooldownTimeChecker.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()).ToHumanReadableString(true));
                }
                // Lets listeners such as an open rewards popup (see OnSeeRewardsButtonTapped) tick
                // on the same schedule.
                OnUpdateTimers?.Invoke();
            }
        }

        private void UpdateRemainingDailyBattles()
        {
            const float padding = 16;
            // Formats the integer as lowercase hex after '#', for example 0xF0C350 becomes
            // "#f0c350", with one color when attempts remain and another when none do.
            var color = "#" + (AttemptsRemaining > 0 ? 0xF0C350 : 0xFF4E00).ToString("x");
            
            var dailyBattlesLayout = mOpponentsModule.DailyBattles;
            dailyBattlesLayout.AttemptsRemainingTF.SetText(Localization.PVP.DAILY_BATTLES_LEFT, color, AttemptsRemaining, mAttemptsMax);
            // The backer is 16 wider than the rendered text and then centered on the field, for
            // example a field 200 wide and a backer 120 wide give X = 100 - 60 = 40.
            dailyBattlesLayout.Backer.ResizeWidth(dailyBattlesLayout.AttemptsRemainingTF.RawTextField.TextWidth + padding);
            dailyBattlesLayout.Backer.X = dailyBattlesLayout.AttemptsRemainingTF.Width / 2 - dailyBattlesLayout.Backer.Width / 2;
            
            // The skip button's price depends on attempts and on the day's skip or refresh count
            // (see GetSkipTimerCost), so it is refreshed together with the attempts text.
            var cost = GetSkipTimerCost();
            mOpponentsModule.TimerPanel.Btn.TF.SetText(cost);
        }
        
        private void SetupModules()
        {
            // Create the opponent module
            mOpponentsModule = new SwfInterface.PvpSelectionMenu.TeamsModule();
            // The name is set on the opponents module only.
            mOpponentsModule.Name = "OpponentsModule";
            
            // Create Banner
            mBannerModule = new BannerModule();
            
            // Create BottomLeft
            mBottomLeftModule = new BottomLeftModule();
            
            // Add to UIRootNode
            var uiRootNode = UIRootNode.Instance;
            uiRootNode.AddToLayer(UILayer.Menu, mOpponentsModule);
            uiRootNode.AddToLayer(UILayer.Menu, mBannerModule);
            uiRootNode.AddToLayer(UILayer.Menu, mBottomLeftModule);
        }

        private void SetupLayout()
        {
            // The safe-area insets are taken off the screen width before the free space is
            // centered.
            var safeAreaInsets = LayoutUtils.GetInsets();
            
            LayoutUtils.LegoAnchor(mBannerModule, HorizontalAnchor.LEFT, 0);
            LayoutUtils.LegoAnchor(mBannerModule, VerticalAnchor.TOP, 0);
            
            LayoutUtils.LegoAnchor(mBackgroundModule, HorizontalAnchor.LEFT, 0, false);
            
            var outerBounds = UIRootNode.Instance.ScaledBounds;
            // This is the width left beside the banner, and the offset centers the opponents
            // module in it, for example 1920 - 0 - 0 - 400 = 1520 and a 1000-wide module gives an
            // offset of 260.
            var contentWidth = outerBounds.Width - safeAreaInsets.Left - safeAreaInsets.Right - mBannerModule.Width;
            var offset = (contentWidth - mOpponentsModule.Width) / 2;
            
            LayoutUtils.LegoAnchor(mOpponentsModule, HorizontalAnchor.CENTER, offset);
            LayoutUtils.LegoAnchor(mOpponentsModule, VerticalAnchor.TOP, 100);

            LayoutUtils.LegoAnchor(mBottomLeftModule, HorizontalAnchor.LEFT, 0);
            LayoutUtils.LegoAnchor(mBottomLeftModule, VerticalAnchor.CENTER, 0);
            
            GenerateTileBG();
        }

        private void GenerateTileBG()
        {
            //Create tiles
            mBackgroundModule.UnderlayBG.RemoveAllChildren();

            // The first tile is scaled to the viewport height, and ScaleX is copied from ScaleY so
            // the tile keeps its proportions; every later tile reuses that scale.
            var tileZero = new UnderlayTile0();
            tileZero.Height = mBackgroundModule.LayerMgr.LocalViewport.Height;
            tileZero.ScaleX = tileZero.ScaleY;
            mBackgroundModule.UnderlayBG.AddChild(tileZero);
            
            // Tiles are placed edge to edge until they cover the width, for example a width of
            // 1920 and a tile 500 wide give ceil(3.84) = 4 tiles at X 0, 500, 1000 and 1500.
            var amntTilesWide = GameMath.CeilInt(mBackgroundModule.LayerMgr.LocalViewport.Width / tileZero.Width);
            var tileOffset = 0;
            for (var i = 1; i < amntTilesWide; ++i)
            {
                SwfMovieClip nextTile;
                // Cycles through tiles 0 to 4. For example i=5 gives 5, which hits default, places
                // tile 0 and raises tileOffset to 1, so i=6 gives 1 and the pattern starts over.
                switch (i - tileOffset * 5) // get remainder
                {
                    case 1:
                        nextTile = new UnderlayTile1();
                        break;
                    case 2:
                        nextTile = new UnderlayTile2();
                        break;
                    case 3:
                        nextTile = new UnderlayTile3();
                        break;
                    case 4:
                        nextTile = new UnderlayTile4();
                        break;
                    default:
                        tileOffset++;
                        nextTile = new UnderlayTile0();
                        break;
                }
                nextTile.ScaleX = nextTile.ScaleY = tileZero.ScaleY;
                nextTile.X = tileZero.Width * i;
                mBackgroundModule.UnderlayBG.AddChild(nextTile);
            }
        }

        private void OnOpponentItemData(MovieClip item, int index)
        {
            // The list can pass a null item, which is skipped.
            if (item == null)
            {
                return;
            }
            
            var card = item as PvpCardMovieClip;
            var opponentData = mPvpListData[index];
            
            var hasAttempts = AttemptsRemaining > 0;
            
            // Cards are drawn at half alpha whenever the player cannot battle, which matches the
            // disabled state set in SetupFightButton.
            card.Alpha = bReplayTimerComplete && hasAttempts ? 1.0f : 0.5f;
            SetupFightButton(card, index);
            
            card.PowerTitleTF.SetText(Localization.ENTRY.TEAM_POWER);
            card.RankTitleTF.SetText(Localization.PVP.RANK_TITLE);
            
            card.NameTF.SetText(opponentData.Name.GetFormattedName());
            card.RankTF.SetText(opponentData.LeaderboardRank);
            
            card.PowerTF.IsLocalized = false;
            card.PowerTF.SetText(GetTeamPower(opponentData.PvpBattleTeam));

            const float bufferPadding = 12;
            
            // Places each title to the left of its value's rendered text with a 12 gap. For
            // example, a value field at X 100 and 200 wide, with text 60 wide and a title 80 wide,
            // puts the title at 300 - 152 = 148.
            card.PowerTitleTF.X = card.PowerTF.X + card.PowerTF.Width - (card.PowerTF.RawTextField.TextWidth + card.PowerTitleTF.Width + bufferPadding);
            card.RankTitleTF.X = card.RankTF.X + card.RankTF.Width - (card.RankTF.RawTextField.TextWidth + card.RankTitleTF.Width + bufferPadding);

            // When the set is not found, the image paths become null and the star strip is hidden.
            var setItem = GameDatabase.Instance.TryGetSetItem(opponentData.SelectedSet);
            card.SetItem.GotoAndStop("set");
            card.SetItem.SetPlaceholder.SwapImage(setItem?.GetSmallCardImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
            card.SetItem.TalismanPlaceholder.SwapImage(setItem?.GetFullTalismanFlatPath(), UIUtils.MovieClipScaleMode.ConstrainAll);
            // Star frames are 0-based, so a set rank of 1 shows frame 0.
            card.SetItem.StarStrip.GotoAndStop(opponentData.SetRank - 1);     
            card.SetItem.StarStrip.Visible = setItem != null;
            
            var tierValue = PvpTierUtils.GetTierFromRank(opponentData.LeaderboardRank);
            card.BadgeIcon.SwapImage(PvpTierUtils.GetTierImagePath(tierValue, false),  
                                        UIUtils.MovieClipScaleMode.ConstrainAll);
            
            card.RankBacker.GotoAndStop(tierValue - 1);
            card.RankTF.TextColor = PvpTierUtils.GetTierFontColor(tierValue);
            
            //Setup 5 Minifigs
            if (opponentData.PvpBattleTeam == null || opponentData.PvpBattleTeam.Count == 0)
            {
                // Cards for opponents without a team are hidden instead of shown empty.
                card.Visible = false;
            }
            else
            {
                // The card has five fixed slots named Minifig0 to Minifig4. Slots past the team's
                // size have their parts hidden, so a team of 3 leaves Minifig3 and Minifig4 blank.
                for (var i = 0; i < 5; ++i)
                {
                    var minifig = card.GetChildByName<MinifigSetItemMovieClip>(string.Format("Minifig{0}", i));
                    minifig.GotoAndStop("minifig");
                    
                    var hasMinifig = opponentData.PvpBattleTeam.Count > i;
                    minifig.StarStrip.Visible = hasMinifig;
                    minifig.GearRank.Visible = hasMinifig;
                    minifig.Avatar.Visible = hasMinifig;
                    minifig.Level.Visible = hasMinifig;
                    if (!hasMinifig)
                    {
                        continue;
                    }

                    var minifigData = opponentData.PvpBattleTeam[i];
                    var minifigItem = GameDatabase.Instance?.TryGetMinifigItem(minifigData.StoreId);
                    minifig.Avatar.SwapImage(minifigItem?.GetFullBustImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
                    minifig.Level.MinifigLevelTF.SetText(minifigData.Growth.Level);
                    // Rank and gear level start at 1 while frames start at 0, hence the - 1.
                    minifig.StarStrip.GotoAndStop(minifigData.Growth.Rank - 1);
                    minifig.GearRank.GotoAndStop(minifigData.Growth.Gear.Level - 1);
                }
                card.Visible = true;
            }
        }

        private async void OnGoButtonTapped(object sender, EventArgs touchEvent)
        {
            // Ignores taps while a selection request is pending, so the server is asked about only
            // one opponent at a time.
            if (bWaitingForBattle) return;
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            
            var goButton = (SwfButtonSimple)sender;
            LogUtils.Assert(goButton != null, "Invalid ButtonTap sender.");

            // Data holds the card index set in SetupFightButton, and the list is sorted by rank,
            // so this is that card's opponent.
            var opponent = mPvpListData[(int)goButton.Data];

            bWaitingForBattle = true;

            // The popup is shown without a button, so the player waits for the server's answer.
            mConnectionPopup.PushOnTop();
            mConnectionPopup.SetTitle(Localization.PVP.FINDING_OPPONENT_TITLE);
            mConnectionPopup.SetDescription(Localization.PVP.FINDING_OPPONENT_DESC);
            mConnectionPopup.SetButtonVisibility(false);
            
            var response = await TorNetServerManager.Instance.SelectPvpOpponent(opponent.FedId);
            mConnectionPopup.QueuePop(true);
            
            if (response.IsSuccess)
            {

                // Stores the opponent's rank on the server manager before raising
                // OnBattleSelected.
                TorNetServerManager.Instance.OpponentsRankPVPFight = opponent.LeaderboardRank;

                OnBattleSelected?.Invoke(opponent);
            }
            else
            {
                var selectionErrorPopup = new NotificationPopupController(UILayer.Popup);
                selectionErrorPopup.PushQueued();
                selectionErrorPopup.SetTitle(Localization.PVP.SELECT_OPPONENT_FAILURE_TITLE);
                selectionErrorPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
                
                if (response.ResponseCode == TorNetServerManager.ResponseCodes.OpponentAlreadyLocked)
                {
                    selectionErrorPopup.SetDescription(Localization.PVP.OPPONENT_ALREADY_LOCKED);
                }
                else
                {
                    // Any failure other than an already locked opponent shows a generic message
                    // with the numeric response code.
                    selectionErrorPopup.SetDescription(Localization.PVP.FAILED_TO_LOCK_OPPONENT_GENERIC, (int)response.ResponseCode);
                }
                
                // After a failed selection, the list is fetched again so it shows the server's
                // current opponents.
                await GetOpponentsAsync();
            }

            // Reached on success and on failure, so the next tap is accepted again.
            bWaitingForBattle = false;
        }

        private void OnLeaderboardButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_popup");
            OnLeaderboardSelected?.Invoke();
        }

        private void OnStoreButtonTapped(object sender, EventArgs touchEvent)
        {
            GameSoundManager.Instance.PlaySound("play_menu_shop_enter");
            OnStoreSelected?.Invoke();
        }

        private void OnRefreshButtonTapped(object sender, EventArgs touchEvent)
        {
            // A refresh only starts when the player's rank is above 4 and no earlier refresh is
            // still running; bWaitingForRefresh is cleared at the end of GetOpponentsAsync.
            if (PlayerRank > 4 && !bWaitingForRefresh)
            {
                GameSoundManager.Instance.PlaySound("play_menu_replenish");
                bWaitingForRefresh = true;
                MoreAsync.FireAndForgetTask(GetOpponentsAsync());
            }     
        }

        private void OnSkipButtonTapped(object sender, EventArgs touchEvent)
        {
            var pp = PlayerProfile.Instance;
            var inventory = pp?.InventoryData;
            var skipCost = GetSkipTimerCost();
            
            if (inventory?.ItemCount("HardCurrency") < skipCost)
            {
                // The popup is given the shortfall, for example a cost of 50 with 30 owned asks
                // for 20 more.
                var spend = skipCost;
                var have = inventory?.ItemCount("HardCurrency");
                var remaining = spend - have.Value;
                
                var notEnoughPopup = new NotEnoughResourcesPopupController("HardCurrency", remaining);
                notEnoughPopup.PushQueued();
                return;
            }
            
            string desc;
            Action onConfirm;
            
            // With no attempts left, paying refreshes the daily attempts; otherwise it only skips
            // the cooldown between battles. Each path raises a different counter, so each has its
            // own cost table in GetSkipTimerCost.
            if (AttemptsRemaining <= 0)
            {
                desc = Localization.ENTRY.SPEND_CONFIRMATION_REFRESH_ATTEMPTS;
                onConfirm = () =>
                {
                    var remainingHC = inventory.SpendHardCurrency(skipCost);

                    var cooldownTimeChecker = pp.ProfileTimeCheckers.GetTimeChecker("ArenaAttemptCooldown");
                    cooldownTimeChecker.Stop();
                    cooldownTimeChecker.Reset();
                    // Computed before the count is reset, so tracking records how many attempts
                    // the refresh gives back.
                    var attempts = mAttemptsMax - AttemptsRemaining;
                    pp.PvpProfileData.PvpBattlesPlayed = 0;
                    // Raised before UpdateRemainingDailyBattles so the button shows the price of
                    // the next refresh.
                    pp.PvpProfileData.PvpDailyRefreshes++;
                    
                    UpdateRemainingDailyBattles();
                    MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendRefreshArenaAttempts("HardCurrency", skipCost));

                    TrackingEventHelper.CreateCurrencySpentEvent(
                        TRACKING_CURRENCY.TRACKING_CURRENCY_HARD_CURRENCY,
                        skipCost,
                        0,
                        0,
                        attempts,
                        TRACKING_SCREEN.TRACKING_SCREEN_PVP_SELECTION,
                        TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_PVP_QUOTA_REFRESH,
                        remainingHC);
                };
            }
            else
            {
                desc = Localization.ENTRY.SPEND_CONFIRMATION_SKIP_TIMER;
                onConfirm = () =>
                {
                    var cooldownTimeChecker = pp.ProfileTimeCheckers.GetTimeChecker("ArenaAttemptCooldown");
                    cooldownTimeChecker.Stop();
                    cooldownTimeChecker.Reset();

                    var remainingHC = inventory.SpendHardCurrency(skipCost);
                    TrackingEventHelper.CreateCurrencySpentEvent(
                        TRACKING_CURRENCY.TRACKING_CURRENCY_HARD_CURRENCY,
                        skipCost,
                        0,
                        0,
                        1,
                        TRACKING_SCREEN.TRACKING_SCREEN_PVP_SELECTION,
                        TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_SKIP_PVP_TIMER,
                        remainingHC);

                    // Raised before UpdateRemainingDailyBattles so the skip button shows the price
                    // of the next skip.
                    pp.PvpProfileData.PvpDailyCooldownSkips++;
                    MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendArenaAttemptCooldownSkip("HardCurrency", skipCost));
                    
                    UpdateRemainingDailyBattles();
                };
            }
            
            // Closes any earlier confirmation so at most one is open; UpdateTimers may also close
            // this one when its timer ends.
            mConfirmPopup?.QueuePop(true);
            mConfirmPopup = new SpendConfirmationPopupController(skipCost, Localization.ENTRY.REFRESH_TITLE, desc,
                mAttemptsMax - AttemptsRemaining, mAttemptsMax, StoreType.Arena, StoreCurrency.HardCurrency, Localization.ENTRY.BATTLE_REFRESHES_LEFT, AttemptsRemaining > 0);
            mConfirmPopup.OnConfirm += onConfirm;
            mConfirmPopup.PushQueued();
        }

        private void OnSeeRewardsButtonTapped(object sender, EventArgs touchEvent)
        {
            var rewardRanksPopup = new PvpRewardsPopupController();
            // Removing before adding keeps one subscription, and the OnDestroy handler removes it
            // so a closed popup stops receiving timer ticks.
            OnUpdateTimers -= rewardRanksPopup.UpdateTimer;
            OnUpdateTimers += rewardRanksPopup.UpdateTimer;
            rewardRanksPopup.OnDestroy += () => OnUpdateTimers -= rewardRanksPopup.UpdateTimer;
            
            rewardRanksPopup.PushOnTop();
        }

        /// <summary>
        /// Sums each minifig's power level from its attribute calculator. A null list gives 0, and
        /// so does an empty one.
        /// </summary>
        public int GetTeamPower(List<MinifigData> minifigs)
        {
            var teamPower = 0;
            if (minifigs == null)
            {
                return teamPower;
            }

            for (var i = 0; i < minifigs.Count; i++)
            {
                var minifigData = minifigs[i];
                
                var minifigAttributeCalc = GameDatabase.Instance?.GetMinifigAttributesCalculator(minifigData.StoreId);
                var powerLevel = minifigAttributeCalc.GetPowerLevel(minifigData.Growth);
                teamPower += powerLevel;
            }

            return teamPower;
        }

        private int GetSkipTimerCost()
        {
            var pp = PlayerProfile.Instance;
            // With attempts left, the day's cooldown-skip count indexes the skip cost table; with
            // none, the day's refresh count indexes the refresh cost table.
            var skipsDone = AttemptsRemaining > 0 ? pp.PvpProfileData.PvpDailyCooldownSkips : pp.PvpProfileData.PvpDailyRefreshes;
            
            LogUtils.Assert(AttemptsRemaining >= 0, $"PVP battle attempts remaining must be at least 0! It is currently {AttemptsRemaining}.");
            var db = GameDatabase.Instance;
            var costList = AttemptsRemaining > 0 ? db.PvpSkipCooldownCosts : db.PvpRefreshCosts;
        
            // For example a skip count of 2 returns the entry for key 2; a count with no entry
            // falls back to the value of the table's last entry in enumeration order.
            if (costList.ContainsKey(skipsDone))
            {
                return costList[skipsDone];
            }
        
            return costList.LastOrDefault().Value;
        }
    }
}
