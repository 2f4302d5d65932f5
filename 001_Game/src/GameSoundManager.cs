/*
 * World-scene component that plays sounds through the VSS global audio actor and keeps volume and
 * mute in step with the player's settings profile. OnStart finds the "Audio" child of the world
 * components, registers itself as UISoundManager.SoundManager, and plays the master-bus pause or
 * resume label to match mute. OnPostStart then loads the saved SFX, music and mute values through
 * the property setters. Each setter pushes a changed value to the audio actor, and separately
 * writes back to the profile and sends it to the server when the profile differs. The play methods
 * start an action only when its label is registered in VoxSoundSystemFramework.actionLabeltoGUID,
 * and otherwise log a warning.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using LogUtils = Common.LogUtils;
using UISoundManager = Common.UISoundManager;

namespace Game
{
	using ISoundManager = Common.ISoundManager;

	[Component("World/Scene/")]
	public class GameSoundManager : Ixtarex.Engine.Component, Common.ISoundManager
	{
		#region WorldEvents
		/// <summary>
		/// Action labels for PlaySound and PlayUISound. A label not found in actionLabeltoGUID only
		/// produces the "not yet configured" warning.
		/// </summary>
		public const string kSfx_boss_enter = "play_boss_enter";
		public const string kSfx_enemy_team_die = "play_enemy_team_die";
		public const string kSfx_enemy_die = "play_minifig_en_die";

		public const string kSfx_minifig_spawn = "play_minifig_spawn";
		public const string kSfx_minifig_die = "play_minifig_die";

		public const string kSfx_minifig_special = "play_minifig_special_ability";
		public const string kSfx_minifig_basic = "play_minifig_basic_ability";

		public const string kSfx_minifig_impact = "play_minifig_impact";

		public const string kSfx_combat_start = "play_combat_start";
		public const string kSfx_combat_critital = "play_combat_critical";
		public const string kSfx_combat_evade = "play_combat_evade";
		public const string kSfx_combat_target_single = "play_combat_target_single";
		public const string kSfx_combat_stun = "play_combat_stun";

		public const string kSfx_combat_settings = "play_combat_settings";
		public const string kSfx_combat_speed = "play_combat_speed";
		public const string kSfx_combat_auto = "play_combat_auto";

		public const string kSfx_ambiance_start = "sfx_ambiance_start";
		public const string kSfx_ambiance_stop = "sfx_ambiance_stop";

		public const string kSfx_combat_ability_hide = "play_combat_ability_flipout";
		public const string kSfx_combat_ability_show = "play_combat_ability_flipin";

		public const string kSfx_ship_ultimate = "play_ultimate";
		public const string kSfx_ultimate_ready = "play_ultimate_ready";


		/// <summary>
		/// Names of states, not actions, so they are not meant for the play methods, which only
		/// check action labels.
		/// </summary>
		public const string kStateFigureAction = "state_figure_action";
		public const string kStateAmbiances = "state_ambiances";

		public const string kCampaignInfoButton = "play_menu_campaign_info";

		public const string kUIRewardPop = "play_ui_item_pop";

		public const string kShopGachaOpen = "play_menu_shop_pack_open";

		public const string kTutorialPopup = "play_menu_tutorial_popup";

		/// <summary>
		/// Holds the same label as kMenuAchievementGet, so both constants start the same action.
		/// </summary>
		public const string kClaimAchievement = "play_menu_achievement_claim";

		public const string kMinifigLevelUp = "play_menu_minifigs_level_up";
		public const string kMinifigRankUp = "play_menu_minifigs_rank_up";
		public const string kMinifigAssembleStarAppear = "play_menu_minifigs_assemble_star_appear";
		public const string kMinifigAssembleSkillUnlocked = "play_menu_minifigs_assemble_skill_unlocked";


		public const string kActionPhaseLose = "play_ui_debrief_loss";
		public const string kActionPhaseWin = "play_ui_debrief_victory";
		public const string kActionPhaseTransition = "play_ui_debrief_transition";

		public const string kPlayerLevelUp = "play_menu_player_level_up";

		public const string kSortFilter = "play_menu_minifigs_sort_filter";

		public const string kCombatImpactMelee = "play_impact_melee";
			/// <summary>
			/// Each "kState..." name is followed by indented constants that are the values for that
			/// state, for example kStateImpactMeleeType with melee_miss, melee_normal or
			/// melee_critical.
			/// </summary>
			public const string kStateImpactMeleeType = "state_impact_melee_type";
				public const string kImpactMeleeMiss = "melee_miss";
				public const string kImpactMeleeNormal = "melee_normal";
				public const string kImpactMeleeCritical = "melee_critical";
			public const string kStateImpactMelee = "state_impact_melee_weapon";
				public const string kImpactMeleeBlunt = "melee_blunt";
				public const string kImpactMeleeFist = "melee_fist";
				public const string kImpactMeleeAxe = "melee_axe";
				public const string kImpactMeleeSword = "melee_sword";
				public const string kImpactMeleeChainsaw = "melee_chainsaw";
				public const string kImpactMeleeShovel = "melee_shovel";
				public const string kImpactMeleeStaff = "melee_staff";
				public const string kImpactMeleeLaserSword = "melee_laser_sword";
		public const string kCombatImpactRanged = "play_impact_projectile";
			public const string kStateImpactProjectileType = "state_impact_projectile_type";
				public const string kImpactProjectileMiss = "proj_miss";
				public const string kImpactProjectileNormal = "proj_normal";
				public const string kImpactProjectileCritical = "proj_critical";
			public const string kStateImpactRanged = "state_impact_projectile_weapon";
				public const string kImpactProjectileLaser = "proj_laser";
				public const string kImpactProjectileMagic = "proj_magic";
				public const string kImpactProjectileCrossbow = "proj_crossbow";
				public const string kImpactProjectileCannon = "proj_cannon";
				public const string kImpactProjectileGun = "proj_gun";

		public const string kCombatBgm = "m_bgm_combat";
		public const string kVictoryBgm = "m_mission_complete";
		public const string kDefeatBgm = "m_mission_failed";

		public const string kMenuInbox = "play_menu_inbox";

		public const string kMenuConfirm = "play_menu_confirm";
		public const string kMenuSets = "play_menu_sets";
		public const string kMenuCampaigns = "play_menu_campaigns";
		public const string kMenuSocial = "play_menu_social";
		public const string kMenuNews = "play_menu_news";
		public const string kMenuShop = "play_menu_shop";
		public const string kMenuShopEnter = "play_menu_shop_enter";
		public const string kMenuChallenges = "play_menu_challenges";
		public const string kMenuChat = "play_menu_chat";
		public const string kMenuMinifigs = "play_menu_minifigs";
		public const string kMenuTodo = "play_menu_todo";
		public const string kMenuGuild = "play_menu_guilds";
		public const string kMenuPvp = "play_menu_pvp";

		public const string kMenuSettings = "play_menu_settings";

		public const string kMenuSelect = "play_menu_select";
		public const string kMenuClose = "play_menu_close";
		public const string kMenuBack = "play_menu_back";
		public const string kMenuHome = "play_menu_home";
		public const string kMenuSkip = "play_menu_skip";
		public const string kMenuMinifigCollectionSelected = "play_menu_minifigs_select";
		public const string kMenuError = "play_menu_error";

		public const string kMenuMinifigsPrevious = "play_menu_minifigs_previous";
		public const string kMenuMinifigsNext = "play_menu_minifigs_next";
		public const string kMenuMinifigsDetailsIn = "play_menu_minifigs_details_in";
		public const string kMenuMinifigsDetailsOut = "play_menu_minifigs_details_out";

		public const string kMenuGachaPurchase = "play_menu_gacha_purchase";

		public const string kMenuShopNoEnoughCurrency = "play_menu_shop_nomoney";

		public const string kMenuStartBattle = "play_menu_lets_go";
			
		public const string kMenuGachaNextItem = "play_menu_gacha_next";
		public const string kMenuGachaLastItem = "play_menu_gacha_end";

		public const string kMenuCloudAnimationIn = "play_menu_sets_in";
		public const string kMenuCloudAnimationOut = "play_menu_sets_out";

		public const string kMenuAchievementGet = "play_menu_achievement_claim";

		public const string kMenuPopup = "play_menu_popup";

		public const string kMenuAddMinifig = "play_menu_add_minifig";
		public const string kMenuSelectMinifig = "play_menu_select_minifig";
		public const string kMenuRemoveMinifig = "play_menu_remove_minifig";
		public const string kMenuClearSelection = "play_menu_select_clear";
		public const string kMenuCampaignPlay = "play_menu_campaign_play";
		public const string kMenuSelectSet = "play_menu_select_set";

		public const string kMenuJoinGuild = "play_menu_guilds_join";
		public const string kMenuGuildsRefresh = "play_menu_guilds_replenish";
		public const string kMenuLeaveGuild = "play_menu_guilds_leave";

		public const string kMenuReplenish = "play_menu_replenish";
		public const string kMenuRandomize = "play_menu_random";
		public const string kExitMission = "play_menu_exit_mission";

		public const string kMenuTab = "play_menu_tab";

		public const string kSetSeparatorGrab = "play_menu_sets_separator_grab";
		public const string kSetSeparatorPopup = "play_menu_sets_separator_popup";
		public const string kSetSeparatorClose = "play_menu_sets_separator_close";
		public const string kSetSeparatorDrop = "play_menu_sets_separator_drop";

		public const string kShopPurchaseIGC = "play_menu_shop_purchase_igc";
		public const string kShopPurchaseIAP = "play_menu_shop_purchase_iap";

		/// <summary>
		/// OnStart plays one of these two labels to match the current mute flag when the audio
		/// actor is first found.
		/// </summary>
		public const string kGlobalPause = "pause_master_bus";
		public const string kGlobalResume = "resume_master_bus";
		public const string kIGMOn = "IGM_ON";
		public const string kIGMOff = "IGM_OFF";
		public const string kIGMOpen = "play_igm_open";


		#endregion

		#region Properties
		/// <summary>
		/// Affects only PlayUISound. It turns on the "triggered" info log and the
		/// PreviousSoundTriggers history, and PlaySound ignores it.
		/// </summary>
		public bool LogSounds { get; set; } = false;


		/// <summary>
		/// Mute writes "options_master_level" as 0 or 100 only when the flag changes. The profile
		/// sync below runs even when it does not. Example: setting true when already muted, with
		/// the profile still saying false, skips the audio call but still saves true and sends it
		/// to the server.
		/// </summary>
		bool mIsMute = false;
		public bool IsMute
		{
			get => mIsMute;
			set
			{
				if (mIsMute != value)
				{
					mIsMute = value;
					GlobalAudioActor.SetVariable("options_master_level", mIsMute ? 0f : 100f);
				}

				if(mSettingsData != null && mSettingsData.GlobalMute != mIsMute)
				{
					mSettingsData.GlobalMute = mIsMute;
					mSettingsData.SendToServer();
				}
			}
		}

		/// <summary>
		/// Stays at 80 until OnPostStart copies in the profile value. The setter drives both the
		/// sfx and vo levels from this one number.
		/// </summary>
		float mSFXVolume = 80f;
		public float SFXVolume
		{
			get => mSFXVolume;
			set
			{
				if (mSFXVolume != value)
				{
					mSFXVolume = value;
					GlobalAudioActor.SetVariable("options_sfx_level", mSFXVolume);
					GlobalAudioActor.SetVariable("options_vo_level", mSFXVolume);
				}

				if(mSettingsData != null && mSettingsData.SFXVolume != mSFXVolume)
				{
					mSettingsData.SFXVolume = mSFXVolume;
					mSettingsData.SendToServer();
				}
            }
		}
		/// <summary>
		/// Stays at 80 until OnPostStart copies in the profile value. The same change-then-sync
		/// pattern as SFXVolume applies, for "options_music_level" only.
		/// </summary>
		float mMusicVolume = 80f;
		public float MusicVolume
		{
			get => mMusicVolume;
			set
			{
				if (mMusicVolume != value)
				{
					mMusicVolume = value;
					GlobalAudioActor.SetVariable("options_music_level", mMusicVolume);
				}

				if (mSettingsData != null && mSettingsData.MusicVolume != mMusicVolume)
				{
					mSettingsData.MusicVolume = mMusicVolume;
					mSettingsData.SendToServer();
				}
            }
		}

		/// <summary>
		/// Newest first, because each label is inserted at index 0. It is filled only by
		/// PlayUISound while LogSounds is on, and includes labels that were not registered.
		/// </summary>
		public List<string> PreviousSoundTriggers { get; set; } = new List<string>();

		/// <summary>
		/// Read from PlayerProfile on every access. It is null when no profile instance exists, and
		/// the setters then skip the write-back.
		/// </summary>
		SettingsProfileData mSettingsData { get => PlayerProfile.Instance?.SettingsProfileData; }

		/// <summary>
		/// Set only in OnStart, and may stay null if the world has no "Audio" child with that
		/// component.
		/// </summary>
		public Ixtarex.VSS.AudioGlobalActorComponent GlobalAudioActor { get; private set; }
		#endregion

		#region Methods
		
		/// <summary>
		/// Looked up from the current world each time. It is null when the world is null or has no
		/// such global component.
		/// </summary>
		public static GameSoundManager Instance
		{
			get
			{
				return GameApplication.Instance.World?.GetGlobalComponent<GameSoundManager>();
			}
		}

		/// <summary>
		/// Maps a minifig id to its audio label. It is an instance field despite its k prefix,
		/// unlike kMinifigsToIgnore.
		/// </summary>
		public IReadOnlyDictionary<string, string> kMinifigIdToAudioLabel = new Dictionary<string, string>
		{
			{ "Minifig_col135_ChickenGuy", "ChickenSuitGuy" },
			{ "Minifig_cas105_CrusaderAxe", "CastleDefender" },
			{ "Minifig_col093_IntergalacticGirl", "IntergalacticGirl" },
			{ "Minifig_cty271_Paramedic", "ParamedicJudy" },

			{ "Minifig_zmb001_BlacktronZombieSword", "blacktron_sword" },
			{ "Minifig_njo186_KaiStoneArmor", "StoneArmorKai" },
			{ "Minifig_zmb002_BlacktronZombieGun", "blacktron_gun" },
			{ "Minifig_sp028_InsectoidBoss", "InsectoidBoss" },
			{ "Minifig_njo168_SenseiWu", "SenseiWu" },
			{ "Minifig_sp019_IcePlanetChief", "IcePlanetChief" },

			{ "Minifig_cas001_DragonMaster", "DragonMaster" },
			{ "Minifig_cas249_MajistoWizard", "Majisto" },
			{ "Minifig_cas332_FantasyKing", "FantasyKing" },
			{ "Minifig_cas503_GreenPrincess", "GreenPrincess" },
			{ "Minifig_chef005_Chef", "Chef" },
			{ "Minifig_cty016_ConstructionDave", "ConstructionDave" },
			{ "Minifig_pi055_CaptainRedBeard", "CaptainRedBeard" },
			{ "Minifig_njo106_ZaneStoneArmor", "ZaneStoneArmor" },
            { "Minifig_pi165_PiratePrincess", "PiratePrincess" }
		};

		/// <summary>
		/// Every value is empty, so only the keys carry information here.
		/// </summary>
		public static IReadOnlyDictionary<string, string> kMinifigsToIgnore = new Dictionary<string, string>
		{
			{ "Minifig_col135_ChickenGuy", "" },

			{ "Minifig_sp028_InsectoidBoss", "" },
			{ "Minifig_zmb001_BlacktronZombieSword", "" },
			{ "Minifig_zmb002_BlacktronZombieGun", "" },
			{ "Minifig_pi165_PiratePrincess", "" }
		};

        /// <summary>
        /// Maps a minifig id to one of the melee weapon state values above.
        /// </summary>
        public IReadOnlyDictionary<string, string> MinifigToMeleeImpactLabel = new Dictionary<string, string>
        {
			{ "Minifig_col135_ChickenGuy", kImpactMeleeFist },
            { "Minifig_cas105_CrusaderAxe", kImpactMeleeAxe },
            { "Minifig_cty271_Paramedic", kImpactMeleeBlunt },

            { "Minifig_zmb001_BlacktronZombieSword", kImpactMeleeLaserSword },
            { "Minifig_njo186_KaiStoneArmor", kImpactMeleeSword },
            { "Minifig_sp028_InsectoidBoss", kImpactMeleeFist },
            { "Minifig_njo168_SenseiWu", kImpactMeleeStaff },
            { "Minifig_sp019_IcePlanetChief", kImpactMeleeChainsaw },

            { "Minifig_cas001_DragonMaster", kImpactMeleeAxe },
            { "Minifig_cas249_MajistoWizard", kImpactMeleeSword },
            { "Minifig_cas332_FantasyKing", kImpactMeleeFist },
	        { "Minifig_chef005_Chef", kImpactMeleeBlunt },
            { "Minifig_cty016_ConstructionDave", kImpactMeleeShovel },
            { "Minifig_pi055_CaptainRedBeard", kImpactMeleeSword },
            { "Minifig_pi165_PiratePrincess", kImpactMeleeSword }
        };

		/// <summary>
		/// The pirate princess appears here only under the "_gun" and "_cannon" suffixed keys, not
		/// under the bare id used in the melee map.
		/// </summary>
		public IReadOnlyDictionary<string, string> MinifigToProjectileImpactLabel = new Dictionary<string, string>
		{
			{ "Minifig_col093_IntergalacticGirl", kImpactProjectileLaser },

			{ "Minifig_zmb002_BlacktronZombieGun", kImpactProjectileLaser },
			{ "Minifig_sp028_InsectoidBoss", kImpactProjectileLaser },

			{ "Minifig_cas249_MajistoWizard", kImpactProjectileMagic },
			{ "Minifig_cas503_GreenPrincess", kImpactProjectileCrossbow },
			{ "Minifig_pi165_PiratePrincess_gun", kImpactProjectileGun },
			{ "Minifig_pi165_PiratePrincess_cannon", kImpactProjectileCannon }
		};

		public override void OnStop()
		{
			base.OnStop();
		}

		/// <summary>
		/// Clears the UISoundManager registration that OnStart made.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
            UISoundManager.SoundManager = null;
        }

		public override void OnStart()
		{
			base.OnStart();

			// The guard keeps a second OnStart from registering again or replaying the bus label
			// once the actor is found. If the lookup fails, the block runs again on the next
			// OnStart.
			if (GlobalAudioActor == null)
			{
				GlobalAudioActor = GameObject.World.WorldComponents.GetChildByName("Audio")?.GetComponent<Ixtarex.VSS.AudioGlobalActorComponent>();

                UISoundManager.SoundManager = this;

                // This call goes through the same registration check as any other label, and does
                // nothing if the actor was not found.
                PlaySound(mIsMute ? kGlobalPause : kGlobalResume);
			}
		}

		public override void OnPostStart()
		{
			base.OnPostStart();

			// The values go through the setters, so the audio variables are updated, while the
			// write-back is skipped because the profile already holds the same values. Example:
			// profile SFX 50 against the default 80 sets the sfx and vo levels to 50 without
			// calling SendToServer.
			SettingsProfileData settingsProfileData = PlayerProfile.Instance?.SettingsProfileData;
			if (mSettingsData != null && PlayerProfile.Instance.IsInit)
			{
				SFXVolume = mSettingsData.SFXVolume;
				MusicVolume = mSettingsData.MusicVolume;
				IsMute = settingsProfileData.GlobalMute;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public void PlayUISound(string soundLabel)
        {
			// Everything from the first ".item_" onward is dropped, so "play_menu_select.item_3"
			// is played as "play_menu_select".
			if (soundLabel.Contains(".item_"))
			{
				var index = soundLabel.IndexOf(".item_");
				if (index >= 0)
				{
					soundLabel = soundLabel.Remove(index);
				}
			}

			// Only labels registered with the sound framework reach the audio actor. When
			// GlobalAudioActor is null, a registered label is silently skipped.
			if (Ixtarex.VSS.VoxSoundSystemFramework.actionLabeltoGUID.ContainsKey(soundLabel))
			{
				GlobalAudioActor?.StartAction(soundLabel);

				if (LogSounds) LogUtils.Info(soundLabel + " triggered!");
			}
			else
			{
				LogUtils.Warning("[AUDIO] " + soundLabel + " not yet configured!");
			}

			if (LogSounds) PreviousSoundTriggers.Insert(0, soundLabel);
		}

        /// <summary>
        /// Same registration check as PlayUISound, but without suffix stripping, logging or
        /// history.
        /// </summary>
        public void PlaySound(string soundLabel)
        {
			if (Ixtarex.VSS.VoxSoundSystemFramework.actionLabeltoGUID.ContainsKey(soundLabel))
			{
				GlobalAudioActor?.StartAction(soundLabel);
			}
			else
			{
				LogUtils.Warning("[AUDIO] " + soundLabel + " not yet configured!");
			}
		}
		#endregion
	}
}
