/*
 * Holds string constants for the campaign screens' image files, each a relative .png path under
 * Menus/images/campaigns/. They fall into event art, map node states, reward backers, campaign
 * selection art and a few markers. Like the other asset holders, the values are compiled into
 * calling assemblies, so a changed path needs those callers rebuilt.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Constants only; no state and nothing to construct or initialise.
    /// </summary>
    public static class Campaigns
    {
		/// <summary>
		/// Event art for campaign events, one file per event as the file names show.
		/// </summary>
		public const string kCampaignEventBasicBuilderCodex = "Menus/images/campaigns/campaign_event_basic_builder_codex.png";
		public const string kCampaignEventBatLord = "Menus/images/campaigns/campaign_event_bat_lord.png";
		public const string kCampaignEventChef = "Menus/images/campaigns/campaign_event_chef.png";
		public const string kCampaignEventGuardedInn = "Menus/images/campaigns/campaign_event_guarded_inn.png";
		public const string kCampaignEventLighthousePoint = "Menus/images/campaigns/campaign_event_lighthouse_point.png";
		public const string kCampaignEventPrincessVerda = "Menus/images/campaigns/campaign_event_princess_verda.png";
		public const string kCampaignEventRaftRaiders = "Menus/images/campaigns/campaign_event_raft_raiders.png";
		public const string kCampaignEventSpyTrak1 = "Menus/images/campaigns/campaign_event_spy_trak1.png";
		public const string kCampaignEventXpScrolls = "Menus/images/campaigns/campaign_event_xp_scrolls.png";
		/// <summary>
		/// Map node images for bronze, gold and silver, plus check, locked and unlocked states,
		/// each in its own file.
		/// </summary>
		public const string kCampaignMapNodeBronze = "Menus/images/campaigns/campaign_map_node_bronze.png";
		public const string kCampaignMapNodeCheck = "Menus/images/campaigns/campaign_map_node_check.png";
		public const string kCampaignMapNodeGold = "Menus/images/campaigns/campaign_map_node_gold.png";
		public const string kCampaignMapNodeLocked = "Menus/images/campaigns/campaign_map_node_locked.png";
		public const string kCampaignMapNodeSilver = "Menus/images/campaigns/campaign_map_node_silver.png";
		public const string kCampaignMapNodeUnlocked = "Menus/images/campaigns/campaign_map_node_unlocked.png";
		/// <summary>
		/// Reward backers in three forms: locked, navy and yellow.
		/// </summary>
		public const string kCampaignMapRewardBackerLocked = "Menus/images/campaigns/campaign_map_reward_backer_locked.png";
		public const string kCampaignMapRewardBackerNavy = "Menus/images/campaigns/campaign_map_reward_backer_navy.png";
		public const string kCampaignMapRewardBackerYellow = "Menus/images/campaigns/campaign_map_reward_backer_yellow.png";
		/// <summary>
		/// Selection art, one image per campaign choice.
		/// </summary>
		public const string kCampaignSelectExplorers = "Menus/images/campaigns/campaign_select_explorers.png";
		public const string kCampaignSelectLegobin = "Menus/images/campaigns/campaign_select_legobin.png";
		public const string kCampaignSelectSettlers = "Menus/images/campaigns/campaign_select_settlers.png";
		/// <summary>
		/// A grey banner for a locked chapter and a win condition marker icon close the list.
		/// </summary>
		public const string kChapterLockedBannerGrey = "Menus/images/campaigns/chapter_locked_banner_grey.png";
		public const string kIconWinConditionExclamation = "Menus/images/campaigns/icon_win_condition_exclamation.png";
    }
}
