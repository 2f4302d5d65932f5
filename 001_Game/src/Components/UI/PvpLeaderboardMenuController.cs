/*
 * Shows a PvP rank leaderboard. On view setup it lays out the list, starts a spinner and fetches
 * entries from the server on a background task. Fetched entries are sorted by rank on the
 * application context and the list's DataLength is set. The list then calls OnPlayerItemData for
 * each row, which fills the row from mPvpListData by index and stops the spinner. The jump button
 * scrolls to the row holding the player's own rank. When the view pops, the pending fetch is
 * cancelled, the data cleared and the list handlers removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using static Ixtarex.Engine.GameMath;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using UserInterface;
using static UserInterface.UIUtils;
using SwfInterface;
using SwfInterface.PvpLeaderboardMenu;
using Game.Utils;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfPvpLeaderboardMenuView))]
	public class PvpLeaderboardMenuController: MenuController
	{
		/// <summary>
		/// Vertical space left below the backer; ResizeAllElements subtracts it together with the
		/// freemium bar height.
		/// </summary>
		private const float kBottomPadding = 40;
		protected SwfPvpLeaderboardMenuView mView;
		/// <summary>
		/// This is null until a view is bound, and the methods below dereference it directly, so
		/// they require OnSetupView to have run.
		/// </summary>
		private PvpLeaderboardList LeaderboardList { 
			get { return mView?.LeaderboardList; } 
		}
		
		private List<PvpOpponentData> mPvpListData = new List<PvpOpponentData>();
		private Spinner mSpinner;
		/// <summary>
		/// Index of the first row the jump button scrolls into view.
		/// </summary>
		private int mTopDisplayIndex = 0;
		/// <summary>
		/// Passed to the fetch task and cancelled in OnViewDestroyed.
		/// </summary>
		private CancellationTokenSource mPlayerSeekToken = new CancellationTokenSource();

		public PvpLeaderboardMenuController()
		{
		}

		/// <summary>
		/// Sets the leaderboard list data.
		/// </summary>
		public void SetLeaderboardListData(List<PvpOpponentData> list = null)
		{
			// The update is posted to the application's context rather than run on the calling
			// Task.Run thread. If there is no application or context, nothing happens.
			GameApplication.Instance?.Context?.Post((_) =>
			{
				// A null list keeps the current data, so a call with no argument only re-applies
				// DataLength to the view.
				if(list != null)
				{
					// Sorting by rank makes row index order match rank order, which both the row
					// indexing and the jump button's FindIndex rely on.
					mPvpListData = list.OrderBy(p => p.LeaderboardRank).ToList();
				}
				if (mView != null)
				{
					LeaderboardList.DataLength = mPvpListData.GetCount();
				}
			}, null);
		}

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfPvpLeaderboardMenuView;
			mView.Pop += OnViewDestroyed;
			mView.JumpBtn.ButtonTap += OnJumpButtonTapped;
			mView.Anchor(HorizontalAnchor.Center, 0);

			// The spinner starts at the view's centre; ResizeAllElements later moves it to the
			// middle of the backer.
			var centre = new Vector2(mView.X + (mView.Width / 2), mView.Y + (mView.Height / 2));
			mSpinner = new Spinner("Menus/images/loadscreens/rocket_spinner.png", centre, 0.5f, UILayer.Load);
			mSpinner.Start();

			InitList();
			ResizeAllElements();
			// The token only stops the task if it is cancelled before the task starts. Once the
			// task is running, the disposed-view check keeps results from a popped view out of the
			// list.
			Task.Run(async () =>
			{
				List<PvpOpponentData> data = await CreatePlayers();
				if (mView != null && !mView.IsDisposed) SetLeaderboardListData(data);
			}, mPlayerSeekToken.Token);
		}

		/// <summary>
		/// Must be run once all components have been added to the stage,
		/// as the Flash SwfX's layout functions won't have enough info to
		/// do their job otherwise.
		/// </summary>
		private void ResizeAllElements()
		{
			LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
			
			Rectangle stageBounds = UIRootNode.Instance.ScaledBounds;
			float width = stageBounds.Width - insets.Left - insets.Right;
			float height = stageBounds.Height;
			float freemiumHeight = FreemiumBarController.Instance?.ViewDimensions.Height ?? 0;
			// Example: a stage height of 768 and a freemium bar of 100 give a backer of 768 - 100
			// - 40 = 628 and an outer list height of 618.
			float backerHeigth = height - freemiumHeight - kBottomPadding;

			mView.LeaderboardBacker.ResizeHeight(backerHeigth);
			// The mask is taken off while the outer and inner bounds are replaced and put back
			// afterwards. The visible rows are then refreshed.
			LeaderboardList.RemoveMask();
			LeaderboardList.OuterBounds = new Rectangle(0, 0, width, backerHeigth - 10);
			LeaderboardList.InnerBounds = LeaderboardList.OuterBounds;
			LeaderboardList.AddMask();
			LeaderboardList.RefreshCurrent();

			// Bottom-aligns the jump button with the backer's bottom edge.
			mView.JumpBtn.Y = mView.LeaderboardBacker.Y + backerHeigth - mView.JumpBtn.Height;
			if(mSpinner != null) mSpinner.Position = new Vector2(width / 2, mView.LeaderboardBacker.Y + (backerHeigth / 2));
		}

		private void OnViewDestroyed(object sender, EventArgs args)
		{
			// Cancelling first keeps a fetch that has not yet started from running.
			mPlayerSeekToken?.Cancel();
			mView.Pop -= OnViewDestroyed;
			mSpinner?.Stop();
			mPvpListData.Clear();
			DeInitList();
		}

		///<summary> Initializes the list. </summary>
		private void InitList()
		{
			LeaderboardList.OnItemSet += OnPlayerItemData;
			LeaderboardList.OnItemTapped += OnPlayerItemTapped;
			// Rows are LeaderboardItemMovieClip instances in a vertical layout. The negative
			// spacing overlaps neighbouring rows by 10 units.
			LeaderboardList.Init(typeof(LeaderboardItemMovieClip), new VerticalLayout() { VSpacing = -10  },true);
		}

		///<summary> Resets the list. </summary>
		protected void DeInitList()
		{
			LeaderboardList.OnItemSet -= OnPlayerItemData;
			LeaderboardList.OnItemTapped -= OnPlayerItemTapped;
		}

		private async Task<List<PvpOpponentData>> CreatePlayers()
		{
			// A failed response yields an empty list, which still replaces the current data and
			// sets zero rows.
			GetRankLeaderboardResponse resp = await TorNetServerManager.Instance.GetRankLeaderboard();
			if (resp.IsSuccess)
			{
				return resp.LeaderboardEntries;
			}
			return new List<PvpOpponentData>();
		}

		/// <summary>
		/// Builds local rank data: the player's own entry plus generated entries for ranks 1 to
		/// 100, all sharing one test team, sorted by rank.
		/// </summary>
		private List<PvpOpponentData> DebugCreatePlayers()
		{
			List<PvpOpponentData> allPvpOpponentData = new List<PvpOpponentData>();
			List<MinifigData> testTeam = new List<MinifigData>();
			testTeam.Add(new MinifigData("Minifig_cas022_Batlord"));
			testTeam.Add(new MinifigData("Minifig_chef005_Chef"));
			testTeam.Add(new MinifigData("Minifig_cas001_DragonMaster"));
			testTeam.Add(new MinifigData("Minifig_col135_ChickenGuy"));
			testTeam.Add(new MinifigData("Minifig_sp028_InsectoidBoss"));
			GuildData fakeGuild = new GuildData("testGuild")
			{
				GuildName = "Spoopy Bois 4 Lyfe",
				Power = 36000,
				RaidPoints = 916,
				AvgLevel = 6,
				NumMembers = 1,
				IconId = "icon_currency_city_02",
				Privacy = GuildPrivacy.Public
			};
			allPvpOpponentData.Add(PlayerProfile.Instance.PvpProfileData.GenericPvPData());
			for (int i = 0; i < 100; i++)
			{
				// If the player holds rank 5, then i = 4 is skipped, so each rank from 1 to 100
				// appears once.
				if (allPvpOpponentData[0].LeaderboardRank == i + 1)
					continue;
				PvpOpponentData playerData = new PvpOpponentData()
				{
					PvpBattleTeam = testTeam,
					Name = new PlayerNameData()
					{
						PrefixId = GameDatabase.Instance.PlayerNamePrefixes.FirstOrDefault(),
						RootId = GameDatabase.Instance.PlayerNameRoot.FirstOrDefault(),
						SuffixId = GameDatabase.Instance.PlayerNameSuffixes.FirstOrDefault(),
					},
					SelectedSet = "Set_BrickBounty",
					LeaderboardRank = i + 1,
					GuildName = "Spoopiest Bois",
					GuildIconBackerColour = 0x1E5AA8,
				    GuildIconId = "icon_currency_pirate_01" 
				};
				allPvpOpponentData.Add(playerData);
			}

			return allPvpOpponentData.OrderBy(p => p.LeaderboardRank).ToList();
		}

		///<summary> Sets data for each leaderboard item. </summary>
		private void OnPlayerItemData(MovieClip item, int index)
		{
			if (item == null)
				return;

			LeaderboardItemMovieClip listItem = item as LeaderboardItemMovieClip;
			// The list's index addresses the rank-sorted data directly.
			PvpOpponentData pvpData = mPvpListData[index];

			// The row whose rank equals the player's own rank shows the highlight and gets a
			// different name colour.
			bool highlight = TorNetServerManager.Instance.MyRankForPVPFight == pvpData.LeaderboardRank;
			listItem.Highlight.Visible = highlight;

			// The tier derived from the rank sets the rank colour, the badge image and the backer
			// frame. The frame index is the tier minus one, so tier 1 shows frame 0.
			int tier = PvpTierUtils.GetTierFromRank(pvpData.LeaderboardRank);
			listItem.RankTF.TextColor = PvpTierUtils.GetTierFontColor(tier);
			listItem.NameTF.TextColor = highlight ? 0xF0C350u : 0xFFFFFFu;

			listItem.PowerTF.IsLocalized = false;
			listItem.RankTF.IsLocalized = false;
			listItem.RankTF.VAlign = TextFormatVAlign.MIDDLE;
			listItem.NameTF.SetText(pvpData.Name.GetFormattedName());
			listItem.RankTF.SetText(pvpData.LeaderboardRank);
			listItem.GuildNameTF.SetText(pvpData.GuildName);
			listItem.PowerTF.SetText(MinifigUIUtils.GetMinifigTeamPower(pvpData.PvpBattleTeam));

			var setItem = GameDatabase.Instance.TryGetSetItem(pvpData.SelectedSet);

			listItem.SetItem.GotoAndStop("set");
			listItem.SetItem.SetPlaceholder.SwapImage(setItem?.GetSmallCardImagePath(), MovieClipScaleMode.ConstrainAll);
			listItem.SetItem.TalismanPlaceholder.SwapImage(setItem?.GetFullTalismanFlatPath(), MovieClipScaleMode.ConstrainAll);
			// The star frame is likewise the set rank minus one.
			listItem.SetItem.StarStrip.GotoAndStop(pvpData.SetRank - 1);
			listItem.SetItem.StarStrip.Visible = setItem != null;

			listItem.BadgeIcon.SwapImage(PvpTierUtils.GetTierImagePath(tier, true), MovieClipScaleMode.ConstrainAll);
			listItem.RankBacker.GotoAndStop(tier - 1);

			// The guild icon and the guild name are shown or hidden together, depending on whether
			// a guild name is present.
			bool haveGuild = !string.IsNullOrEmpty(pvpData?.GuildName);
			listItem.GuildIcon.Visible = listItem.GuildNameTF.Visible = haveGuild;

			if (haveGuild)
			{
				listItem.GuildNameTF.SetText(pvpData.GuildName);
				listItem.GuildIcon.Icon.SwapImage(pvpData.FullGuildIconPath, MovieClipScaleMode.ConstrainAll);

				// The backer colour is an RGB integer made opaque with alpha 255 before tinting.
				Color32 newColor = ColorUtils.Color32FromRGB(pvpData.GuildIconBackerColour, 255);
				Tint(listItem.GuildIcon.DecalBacker, newColor, 100);
			}

			// There are five fixed slots named Minifig0 to Minifig4. With a team of three, slots 3
			// and 4 hide their star strip, gear, avatar and level.
			for (int i = 0; i < 5; i++)
			{
				MinifigSetItemMovieClip minifigItem = listItem.GetChildByName<MinifigSetItemMovieClip>(string.Format("Minifig{0}", i));
				minifigItem.GotoAndStop("minifig");
				bool active = pvpData.PvpBattleTeam.Count > i;

				minifigItem.StarStrip.Visible = active;
				minifigItem.GearRank.Visible = active;
				minifigItem.Avatar.Visible = active;
				minifigItem.Level.Visible = active;

				if (!active)
				{
					continue;
				}

				MinifigData minifigData = pvpData.PvpBattleTeam[i];

				MinifigItem unitItem = GameDatabase.Instance?.TryGetMinifigItem(minifigData.StoreId);
				minifigItem.Avatar.SwapImage(unitItem.GetFullBustImagePath(), MovieClipScaleMode.ConstrainAll);

				minifigItem.Level.MinifigLevelTF.SetText(minifigData.Growth.Level);

				minifigItem.StarStrip.GotoAndStop(minifigData.Growth.Rank - 1);
				minifigItem.GearRank.GotoAndStop(minifigData.Growth.Gear.Level - 1);
			}
			// The spinner stops as soon as any row has been filled.
			mSpinner?.Stop();
		}
		
		///<summary> Logic to handle when an item is tapped. </summary>
		private void OnPlayerItemTapped(MovieClip item, int index)
		{
			PvpOpponentData data = mPvpListData[index];
		}

		private void OnJumpButtonTapped(object sender, EventArgs touchEvent)
		{
			// FindIndex gives -1 when the player's rank is absent, and Max then clamps the target
			// to the top row. For a player at index 10, the list scrolls to index 7, leaving three
			// rows above the player.
			int myRankIndex = mPvpListData.FindIndex((p) => p.LeaderboardRank == TorNetServerManager.Instance.MyRankForPVPFight);
			mTopDisplayIndex = Max(0, (myRankIndex) + (-3));
			LeaderboardList.List.ScrollTo(mTopDisplayIndex, float.NaN);

			GameSoundManager.Instance.PlaySound("play_menu_select");
			GameSoundManager.Instance.PlaySound("play_menu_select");
		}
	}
}
