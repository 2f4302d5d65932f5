/*
 * Collects, as compile-time string constants, the relative paths of the PNG images used for set
 * artwork in the menus; it has no logic or state of its own. Each value starts with
 * "Menus/images/sets/" and then names one of five subfolders: setBox, setBuild, setCard, setIcons
 * or setTalismans. The constants are grouped by subfolder in that order. Callers read a constant
 * and pass the string to whatever loads the image, and nothing here checks that the file exists,
 * so a wrong path only shows up where it is resolved. Because the values are const, C# copies them
 * into each assembly that refers to them at build time, so changing a string means rebuilding
 * those callers too.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// A static class cannot be instantiated, so the paths are reached only as Sets.kName. Adding
	/// an image means adding one more const whose string matches the file's folder and name letter
	/// for letter, including case, because on a case-sensitive file system "City" and "city" name
	/// different files.
	/// </summary>
	public static class Sets
	{
		/// <summary>
		/// Box images: each file name here is a theme word followed by two underscore-separated
		/// numbers. The constant name is the same parts run together after a k prefix, so
		/// Castle_1984_6080.png becomes kCastle19846080. Because the separators are dropped, the
		/// name alone can't show where one number ends and the next begins, so read the string, not
		/// the name, when mapping a constant back to its file.
		/// </summary>
		public const string kCastle19846080 = "Menus/images/sets/setBox/Castle_1984_6080.png";
		public const string kCastle19866067 = "Menus/images/sets/setBox/Castle_1986_6067.png";
		public const string kCastle19881584 = "Menus/images/sets/setBox/Castle_1988_1584.png";
		public const string kCastle19941906 = "Menus/images/sets/setBox/Castle_1994_1906.png";
		public const string kCastle19976047 = "Menus/images/sets/setBox/Castle_1997_6047.png";
		public const string kCastle201570413 = "Menus/images/sets/setBox/Castle_2015_70413.png";
		/// <summary>
		/// The number segments vary in digit count (374 here, 6397 two lines down, 60190 after
		/// that), so the constant names vary in length and can't be split by position either.
		/// </summary>
		public const string kCity1978374 = "Menus/images/sets/setBox/City_1978_374.png";
		public const string kCity19926397 = "Menus/images/sets/setBox/City_1992_6397.png";
		public const string kCity19966598 = "Menus/images/sets/setBox/City_1996_6598.png";
		public const string kCity201860190 = "Menus/images/sets/setBox/City_2018_60190.png";
		public const string kCreator201631051 = "Menus/images/sets/setBox/Creator_2016_31051.png";
		public const string kNinjago201470728 = "Menus/images/sets/setBox/Ninjago_2014_70728.png";
		/// <summary>
		/// These two paths differ only in the final _INTER or _NA segment. The class keeps both and
		/// has no rule for choosing between them, so any choice is made by the caller.
		/// </summary>
		public const string kNinjago201570732INTER = "Menus/images/sets/setBox/Ninjago_2015_70732_INTER.png";
		public const string kNinjago201570732NA = "Menus/images/sets/setBox/Ninjago_2015_70732_NA.png";
		public const string kNinjago201770612 = "Menus/images/sets/setBox/Ninjago_2017_70612.png";
		public const string kNinjago201870656 = "Menus/images/sets/setBox/Ninjago_2018_70656.png";
		public const string kPirates19896270 = "Menus/images/sets/setBox/Pirates_1989_6270.png";
		public const string kPirates19896274 = "Menus/images/sets/setBox/Pirates_1989_6274.png";
		public const string kPirates19896276 = "Menus/images/sets/setBox/Pirates_1989_6276.png";
		public const string kPirates19926261 = "Menus/images/sets/setBox/Pirates_1992_6261.png";
		/// <summary>
		/// The placeholder sits among the box images because it lives in the same setBox folder,
		/// but its file name is lower case with underscores, unlike the theme-and-number names
		/// around it. It is an ordinary constant, and nothing in this class puts it in place of a
		/// missing image, so any fallback to it has to be written where images are loaded.
		/// </summary>
		public const string kSetBoxImagePlaceholder = "Menus/images/sets/setBox/set_box_image_placeholder.png";
		/// <summary>
		/// Like the earlier pair, these two end in _NA and _INTER, but their number segments also
		/// differ. They are therefore not one name with two suffixes, and each must be referred to
		/// by its own constant.
		/// </summary>
		public const string kSpace1979497NA = "Menus/images/sets/setBox/Space_1979_497_NA.png";
		public const string kSpace1979928INTER = "Menus/images/sets/setBox/Space_1979_928_INTER.png";
		public const string kSpace19896895 = "Menus/images/sets/setBox/Space_1989_6895.png";
		public const string kSpace19916988 = "Menus/images/sets/setBox/Space_1991_6988.png";
		public const string kSpace19936983 = "Menus/images/sets/setBox/Space_1993_6983.png";
		public const string kSpace19976975 = "Menus/images/sets/setBox/Space_1997_6975.png";

		/// <summary>
		/// Logo images from the setBuild folder: the file names are lower case with underscores,
		/// and each constant name is the PascalCase form of the same words after a k prefix.
		/// </summary>
		public const string kLegoLogo = "Menus/images/sets/setBuild/lego_logo.png";
		public const string kLegoLogoBlacktron = "Menus/images/sets/setBuild/lego_logo_blacktron.png";
		public const string kLegoLogoCity = "Menus/images/sets/setBuild/lego_logo_city.png";
		public const string kLegoLogoCreator = "Menus/images/sets/setBuild/lego_logo_creator.png";
		public const string kLegoLogoLegoland = "Menus/images/sets/setBuild/lego_logo_legoland.png";
		public const string kLegoLogoNinjagoMovie = "Menus/images/sets/setBuild/lego_logo_ninjago_movie.png";
		/// <summary>
		/// These two paths differ only in the _blk or _wht ending, and both are kept as separate
		/// constants.
		/// </summary>
		public const string kLegoLogoNinjagoSpinjitzuBlk = "Menus/images/sets/setBuild/lego_logo_ninjago_spinjitzu_blk.png";
		public const string kLegoLogoNinjagoSpinjitzuWht = "Menus/images/sets/setBuild/lego_logo_ninjago_spinjitzu_wht.png";
		public const string kLegoLogoPirate = "Menus/images/sets/setBuild/lego_logo_pirate.png";
		public const string kLegoLogoSystem = "Menus/images/sets/setBuild/lego_logo_system.png";

		/// <summary>
		/// Card images: every card comes as a Large, Medium and Small constant whose paths differ
		/// only in the _large, _medium or _small ending. The group holds 20 such triples, 60
		/// constants in all, so choosing another size means choosing another constant in the same
		/// triple. File-name casing is not uniform here: some cards use lower-case words with
		/// underscores (arctic_ice_glider) and others keep PascalCase (AlphaCentauriOutpost), so a
		/// path can't be rebuilt from the constant name by a single rule.
		/// </summary>
		public const string kSetcardAlphaCentauriOutpostLarge = "Menus/images/sets/setCard/setcard_AlphaCentauriOutpost_large.png";
		public const string kSetcardAlphaCentauriOutpostMedium = "Menus/images/sets/setCard/setcard_AlphaCentauriOutpost_medium.png";
		public const string kSetcardAlphaCentauriOutpostSmall = "Menus/images/sets/setCard/setcard_AlphaCentauriOutpost_small.png";
		public const string kSetcardArcticIceGliderLarge = "Menus/images/sets/setCard/setcard_arctic_ice_glider_large.png";
		public const string kSetcardArcticIceGliderMedium = "Menus/images/sets/setCard/setcard_arctic_ice_glider_medium.png";
		public const string kSetcardArcticIceGliderSmall = "Menus/images/sets/setCard/setcard_arctic_ice_glider_small.png";
		public const string kSetcardBattleForNinjagoCityLarge = "Menus/images/sets/setCard/setcard_battle_for_ninjago_city_large.png";
		public const string kSetcardBattleForNinjagoCityMedium = "Menus/images/sets/setCard/setcard_battle_for_ninjago_city_medium.png";
		public const string kSetcardBattleForNinjagoCitySmall = "Menus/images/sets/setCard/setcard_battle_for_ninjago_city_small.png";
		public const string kSetcardBrickBountyLarge = "Menus/images/sets/setCard/setcard_brick_bounty_large.png";
		public const string kSetcardBrickBountyMedium = "Menus/images/sets/setCard/setcard_brick_bounty_medium.png";
		public const string kSetcardBrickBountySmall = "Menus/images/sets/setCard/setcard_brick_bounty_small.png";
		public const string kSetcardCityOfStiixLarge = "Menus/images/sets/setCard/setcard_CityOfStiix_large.png";
		public const string kSetcardCityOfStiixMedium = "Menus/images/sets/setCard/setcard_CityOfStiix_medium.png";
		public const string kSetcardCityOfStiixSmall = "Menus/images/sets/setCard/setcard_CityOfStiix_small.png";
		public const string kSetcardEldoradoFortressLarge = "Menus/images/sets/setCard/setcard_eldorado_fortress_large.png";
		public const string kSetcardEldoradoFortressMedium = "Menus/images/sets/setCard/setcard_eldorado_fortress_medium.png";
		public const string kSetcardEldoradoFortressSmall = "Menus/images/sets/setCard/setcard_eldorado_fortress_small.png";
		public const string kSetcardFireStationLarge = "Menus/images/sets/setCard/setcard_fire_station_large.png";
		public const string kSetcardFireStationMedium = "Menus/images/sets/setCard/setcard_fire_station_medium.png";
		public const string kSetcardFireStationSmall = "Menus/images/sets/setCard/setcard_fire_station_small.png";
		public const string kSetcardForbiddenIslandLarge = "Menus/images/sets/setCard/setcard_forbidden_island_large.png";
		public const string kSetcardForbiddenIslandMedium = "Menus/images/sets/setCard/setcard_forbidden_island_medium.png";
		public const string kSetcardForbiddenIslandSmall = "Menus/images/sets/setCard/setcard_forbidden_island_small.png";
		public const string kSetcardGalaxyExplorerLarge = "Menus/images/sets/setCard/setcard_galaxy_explorer_large.png";
		public const string kSetcardGalaxyExplorerMedium = "Menus/images/sets/setCard/setcard_galaxy_explorer_medium.png";
		public const string kSetcardGalaxyExplorerSmall = "Menus/images/sets/setCard/setcard_galaxy_explorer_small.png";
		public const string kSetcardGreenNinjaMechDragonLarge = "Menus/images/sets/setCard/setcard_GreenNinjaMechDragon_large.png";
		public const string kSetcardGreenNinjaMechDragonMedium = "Menus/images/sets/setCard/setcard_GreenNinjaMechDragon_medium.png";
		public const string kSetcardGreenNinjaMechDragonSmall = "Menus/images/sets/setCard/setcard_GreenNinjaMechDragon_small.png";
		public const string kSetcardGuardedInnLarge = "Menus/images/sets/setCard/setcard_guarded_inn_large.png";
		public const string kSetcardGuardedInnMedium = "Menus/images/sets/setCard/setcard_guarded_inn_medium.png";
		public const string kSetcardGuardedInnSmall = "Menus/images/sets/setCard/setcard_guarded_inn_small.png";
		public const string kSetcardIceStationOdysseyLarge = "Menus/images/sets/setCard/setcard_IceStationOdyssey_large.png";
		public const string kSetcardIceStationOdysseyMedium = "Menus/images/sets/setCard/setcard_IceStationOdyssey_medium.png";
		public const string kSetcardIceStationOdysseySmall = "Menus/images/sets/setCard/setcard_IceStationOdyssey_small.png";
		public const string kSetcardKingsCastleLarge = "Menus/images/sets/setCard/setcard_kings_castle_large.png";
		public const string kSetcardKingsCastleMedium = "Menus/images/sets/setCard/setcard_kings_castle_medium.png";
		public const string kSetcardKingsCastleSmall = "Menus/images/sets/setCard/setcard_kings_castle_small.png";
		public const string kSetcardLighthousePointLarge = "Menus/images/sets/setCard/setcard_lighthouse_point_large.png";
		public const string kSetcardLighthousePointMedium = "Menus/images/sets/setCard/setcard_lighthouse_point_medium.png";
		public const string kSetcardLighthousePointSmall = "Menus/images/sets/setCard/setcard_lighthouse_point_small.png";
		/// <summary>
		/// The card files spell this set majisto_tower, while the icon and talisman files below use
		/// MajistosTower. A card path therefore can't be derived from the matching icon path just
		/// by changing case and separators.
		/// </summary>
		public const string kSetcardMajistoTowerLarge = "Menus/images/sets/setCard/setcard_majisto_tower_large.png";
		public const string kSetcardMajistoTowerMedium = "Menus/images/sets/setCard/setcard_majisto_tower_medium.png";
		public const string kSetcardMajistoTowerSmall = "Menus/images/sets/setCard/setcard_majisto_tower_small.png";
		public const string kSetcardMetroPdStationLarge = "Menus/images/sets/setCard/setcard_metro_pd_station_large.png";
		public const string kSetcardMetroPdStationMedium = "Menus/images/sets/setCard/setcard_metro_pd_station_medium.png";
		public const string kSetcardMetroPdStationSmall = "Menus/images/sets/setCard/setcard_metro_pd_station_small.png";
		public const string kSetcardRaftRaidersLarge = "Menus/images/sets/setCard/setcard_raft_raiders_large.png";
		public const string kSetcardRaftRaidersMedium = "Menus/images/sets/setCard/setcard_raft_raiders_medium.png";
		public const string kSetcardRaftRaidersSmall = "Menus/images/sets/setCard/setcard_raft_raiders_small.png";
		/// <summary>
		/// The trailing digit is part of both the file name and the constant name. The icon and
		/// talisman files write the same word as SpyTrak1.
		/// </summary>
		public const string kSetcardSpytrak1Large = "Menus/images/sets/setCard/setcard_spytrak1_large.png";
		public const string kSetcardSpytrak1Medium = "Menus/images/sets/setCard/setcard_spytrak1_medium.png";
		public const string kSetcardSpytrak1Small = "Menus/images/sets/setCard/setcard_spytrak1_small.png";
		public const string kSetcardTraitorTransportLarge = "Menus/images/sets/setCard/setcard_traitor_transport_large.png";
		public const string kSetcardTraitorTransportMedium = "Menus/images/sets/setCard/setcard_traitor_transport_medium.png";
		public const string kSetcardTraitorTransportSmall = "Menus/images/sets/setCard/setcard_traitor_transport_small.png";
		/// <summary>
		/// These three file names have two underscores after setcard, unlike the rest of the card
		/// group, and the strings keep both so that they match those names.
		/// </summary>
		public const string kSetcardGarmadonGarmadonGarmadonLarge = "Menus/images/sets/setCard/setcard__GarmadonGarmadonGarmadon_large.png";
		public const string kSetcardGarmadonGarmadonGarmadonMedium = "Menus/images/sets/setCard/setcard__GarmadonGarmadonGarmadon_medium.png";
		public const string kSetcardGarmadonGarmadonGarmadonSmall = "Menus/images/sets/setCard/setcard__GarmadonGarmadonGarmadon_small.png";

		/// <summary>
		/// Icon images: one file per set, named set_, then a PascalCase name, then _icon.png. This
		/// group has 22 entries, two more than the card group, because the KnightChallenge and
		/// VolcanoExplorationTruck icons have no card constants in this class.
		/// </summary>
		public const string kSetAlphaCentauriOutpostIcon = "Menus/images/sets/setIcons/set_AlphaCentauriOutpost_icon.png";
		public const string kSetArcticIceGliderIcon = "Menus/images/sets/setIcons/set_ArcticIceGlider_icon.png";
		public const string kSetBattleForNinjagoCItyIcon = "Menus/images/sets/setIcons/set_BattleForNinjagoCIty_icon.png";
		public const string kSetBrickBountyIcon = "Menus/images/sets/setIcons/set_BrickBounty_icon.png";
		public const string kSetCityOfStiixIcon = "Menus/images/sets/setIcons/set_CityOfStiix_icon.png";
		public const string kSetEldoradoFortressIcon = "Menus/images/sets/setIcons/set_EldoradoFortress_icon.png";
		public const string kSetFireStationIcon = "Menus/images/sets/setIcons/set_FireStation_icon.png";
		public const string kSetForbiddenIslandIcon = "Menus/images/sets/setIcons/set_ForbiddenIsland_icon.png";
		public const string kSetGalaxyExplorerIcon = "Menus/images/sets/setIcons/set_GalaxyExplorer_icon.png";
		public const string kSetGarmadonGarmadonGarmadonIcon = "Menus/images/sets/setIcons/set_GarmadonGarmadonGarmadon_icon.png";
		public const string kSetGreenNinjaMechDragonIcon = "Menus/images/sets/setIcons/set_GreenNinjaMechDragon_icon.png";
		public const string kSetGuardedInnIcon = "Menus/images/sets/setIcons/set_GuardedInn_icon.png";
		public const string kSetIceStationOdysseyIcon = "Menus/images/sets/setIcons/set_IceStationOdyssey_icon.png";
		public const string kSetKingsCastleIcon = "Menus/images/sets/setIcons/set_KingsCastle_icon.png";
		public const string kSetKnightChallengeIcon = "Menus/images/sets/setIcons/set_KnightChallenge_icon.png";
		public const string kSetLighthousePointIcon = "Menus/images/sets/setIcons/set_LighthousePoint_icon.png";
		public const string kSetMajistosTowerIcon = "Menus/images/sets/setIcons/set_MajistosTower_icon.png";
		public const string kSetMetroPDStationIcon = "Menus/images/sets/setIcons/set_MetroPDStation_icon.png";
		public const string kSetRaftRaidersIcon = "Menus/images/sets/setIcons/set_RaftRaiders_icon.png";
		public const string kSetSpyTrak1Icon = "Menus/images/sets/setIcons/set_SpyTrak1_icon.png";
		public const string kSetTraitorTransportIcon = "Menus/images/sets/setIcons/set_TraitorTransport_icon.png";
		public const string kSetVolcanoExplorationTruckIcon = "Menus/images/sets/setIcons/set_VolcanoExplorationTruck_icon.png";

		/// <summary>
		/// Talisman images: each of the 18 sets here has a _talisman_flat file. Thirteen of them
		/// also have a plain _talisman file, and the other five have only the flat one, so a caller
		/// wanting the plain variant for those five has no constant to use. Four of the sets that
		/// have cards and icons have no talisman entries at all.
		/// </summary>
		public const string kSetAlphaCentauriOutpostTalismanFlat = "Menus/images/sets/setTalismans/set_AlphaCentauriOutpost_talisman_flat.png";
		public const string kSetArcticIceGliderTalismanFlat = "Menus/images/sets/setTalismans/set_ArcticIceGlider_talisman_flat.png";
		/// <summary>
		/// Where both variants exist, the plain constant comes first and the _flat one directly
		/// after it, as with kSetBrickBountyTalisman and kSetBrickBountyTalismanFlat.
		/// </summary>
		public const string kSetBrickBountyTalisman = "Menus/images/sets/setTalismans/set_BrickBounty_talisman.png";
		public const string kSetBrickBountyTalismanFlat = "Menus/images/sets/setTalismans/set_BrickBounty_talisman_flat.png";
		public const string kSetEldoradoFortressTalisman = "Menus/images/sets/setTalismans/set_EldoradoFortress_talisman.png";
		public const string kSetEldoradoFortressTalismanFlat = "Menus/images/sets/setTalismans/set_EldoradoFortress_talisman_flat.png";
		public const string kSetFireStationTalisman = "Menus/images/sets/setTalismans/set_FireStation_talisman.png";
		public const string kSetFireStationTalismanFlat = "Menus/images/sets/setTalismans/set_FireStation_talisman_flat.png";
		public const string kSetForbiddenIslandTalisman = "Menus/images/sets/setTalismans/set_ForbiddenIsland_talisman.png";
		public const string kSetForbiddenIslandTalismanFlat = "Menus/images/sets/setTalismans/set_ForbiddenIsland_talisman_flat.png";
		public const string kSetGalaxyExplorerTalismanFlat = "Menus/images/sets/setTalismans/set_GalaxyExplorer_talisman_flat.png";
		public const string kSetGuardedInnTalisman = "Menus/images/sets/setTalismans/set_GuardedInn_talisman.png";
		public const string kSetGuardedInnTalismanFlat = "Menus/images/sets/setTalismans/set_GuardedInn_talisman_flat.png";
		public const string kSetIceStationOdysseyTalismanFlat = "Menus/images/sets/setTalismans/set_IceStationOdyssey_talisman_flat.png";
		public const string kSetKingsCastleTalisman = "Menus/images/sets/setTalismans/set_KingsCastle_talisman.png";
		public const string kSetKingsCastleTalismanFlat = "Menus/images/sets/setTalismans/set_KingsCastle_talisman_flat.png";
		public const string kSetKnightChallengeTalisman = "Menus/images/sets/setTalismans/set_KnightChallenge_talisman.png";
		public const string kSetKnightChallengeTalismanFlat = "Menus/images/sets/setTalismans/set_KnightChallenge_talisman_flat.png";
		public const string kSetLighthousePointTalisman = "Menus/images/sets/setTalismans/set_LighthousePoint_talisman.png";
		public const string kSetLighthousePointTalismanFlat = "Menus/images/sets/setTalismans/set_LighthousePoint_talisman_flat.png";
		public const string kSetMajistosTowerTalisman = "Menus/images/sets/setTalismans/set_MajistosTower_talisman.png";
		public const string kSetMajistosTowerTalismanFlat = "Menus/images/sets/setTalismans/set_MajistosTower_talisman_flat.png";
		public const string kSetMetroPDStationTalisman = "Menus/images/sets/setTalismans/set_MetroPDStation_talisman.png";
		public const string kSetMetroPDStationTalismanFlat = "Menus/images/sets/setTalismans/set_MetroPDStation_talisman_flat.png";
		public const string kSetRaftRaidersTalisman = "Menus/images/sets/setTalismans/set_RaftRaiders_talisman.png";
		public const string kSetRaftRaidersTalismanFlat = "Menus/images/sets/setTalismans/set_RaftRaiders_talisman_flat.png";
		public const string kSetSpyTrak1TalismanFlat = "Menus/images/sets/setTalismans/set_SpyTrak1_talisman_flat.png";
		public const string kSetTraitorTransportTalisman = "Menus/images/sets/setTalismans/set_TraitorTransport_talisman.png";
		public const string kSetTraitorTransportTalismanFlat = "Menus/images/sets/setTalismans/set_TraitorTransport_talisman_flat.png";
		public const string kSetVolcanoExplorationTruckTalisman = "Menus/images/sets/setTalismans/set_VolcanoExplorationTruck_talisman.png";
		public const string kSetVolcanoExplorationTruckTalismanFlat = "Menus/images/sets/setTalismans/set_VolcanoExplorationTruck_talisman_flat.png";
	}
}
