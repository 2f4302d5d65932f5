/*
 * Maps named fields to relative image paths under Menus/images/resources, with one subfolder per
 * region: ability materials, currency, gear, shards and training. Each value is a const string, so
 * the compiler copies it into every call site, and a changed path reaches other assemblies only
 * after they are rebuilt. No code runs here and nothing checks that a file exists at a path, so a
 * misspelled value surfaces only when some caller loads it. Field names mirror the file names,
 * using capitals where the file name has underscores or word breaks.
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// Because the class is static it cannot be instantiated and holds no state. Its members are
    /// const rather than static readonly, so they can also serve as switch case labels and
    /// attribute arguments.
    /// </summary>
    public static class Resources
    {
        #region Ability Material

        /// <summary>
        /// The five ability materials are numbered 1 to 5 with no zero padding, so material 3 is
        /// ability_material3.png and not ability_material03.png. Any code that formats a number
        /// into this name must therefore not pad it.
        /// </summary>
        public const string kAbilityMaterial1 = "Menus/images/resources/abilityMaterials/ability_material1.png";
        public const string kAbilityMaterial2 = "Menus/images/resources/abilityMaterials/ability_material2.png";
        public const string kAbilityMaterial3 = "Menus/images/resources/abilityMaterials/ability_material3.png";
        public const string kAbilityMaterial4 = "Menus/images/resources/abilityMaterials/ability_material4.png";
        public const string kAbilityMaterial5 = "Menus/images/resources/abilityMaterials/ability_material5.png";

        #endregion

        #region Currency

        /// <summary>
        /// The gem pack number is the text after the last underscore in the file name, so kGemPack3
        /// resolves to gem_pack_3.png. The plain packs run from 0 to 6.
        /// </summary>
        public const string kGemPack0 = "Menus/images/resources/currency/gem_pack_0.png";
        public const string kGemPack1 = "Menus/images/resources/currency/gem_pack_1.png";
        public const string kGemPack2 = "Menus/images/resources/currency/gem_pack_2.png";
        public const string kGemPack3 = "Menus/images/resources/currency/gem_pack_3.png";
        public const string kGemPack4 = "Menus/images/resources/currency/gem_pack_4.png";
        /// <summary>
        /// kGemPack42 is not a forty-second pack. Its value is gem_pack_4_2.png, and the field name
        /// only drops the underscore between the two digits. That is why it sits between packs 4
        /// and 5 instead of after pack 6.
        /// </summary>
        public const string kGemPack42 = "Menus/images/resources/currency/gem_pack_4_2.png";
        public const string kGemPack5 = "Menus/images/resources/currency/gem_pack_5.png";
        public const string kGemPack6 = "Menus/images/resources/currency/gem_pack_6.png";

        /// <summary>
        /// Most currency icons come in pairs: a plain file and a file with the _stroke suffix,
        /// whose field name ends in Stroke. The two are separate images, so callers have to pick
        /// the field for the look they need.
        /// </summary>
        public const string kIconBinCurrency = "Menus/images/resources/currency/icon_bin_currency.png";
        public const string kIconBinCurrencyStroke = "Menus/images/resources/currency/icon_bin_currency_stroke.png";

        /// <summary>
        /// kIconEnergy and kIconEnergyStroke are not adjacent because the entries follow
        /// case-insensitive alphabetical order of the field names. Energy, EnergyBin,
        /// EnergyBinStroke, EnergyEvent, EnergyEventStroke and EnergyStroke sort in exactly that
        /// sequence.
        /// </summary>
        public const string kIconEnergy = "Menus/images/resources/currency/icon_energy.png";

        /// <summary>
        /// The bin and event energy icons are separate files from the plain energy icon, each with
        /// its own stroke variant. Showing one of them needs its own field, not a suffix added to
        /// kIconEnergy.
        /// </summary>
        public const string kIconEnergyBin = "Menus/images/resources/currency/icon_energy_bin.png";
        public const string kIconEnergyBinStroke = "Menus/images/resources/currency/icon_energy_bin_stroke.png";

        public const string kIconEnergyEvent = "Menus/images/resources/currency/icon_energy_event.png";
        public const string kIconEnergyEventStroke = "Menus/images/resources/currency/icon_energy_event_stroke.png";

        public const string kIconEnergyStroke = "Menus/images/resources/currency/icon_energy_stroke.png";

        /// <summary>
        /// Guild currency follows the same plain and stroke pairing as the other currency icons in
        /// this folder.
        /// </summary>
        public const string kIconGuildCurrency = "Menus/images/resources/currency/icon_guild_currency.png";
        public const string kIconGuildCurrencyStroke = "Menus/images/resources/currency/icon_guild_currency_stroke.png";

        public const string kIconHardCurrency = "Menus/images/resources/currency/icon_hard_currency.png";
        public const string kIconHardCurrencyStroke = "Menus/images/resources/currency/icon_hard_currency_stroke.png";

        /// <summary>
        /// The minifig XP icon has no stroke field in this class, and neither has the profile XP
        /// icon below. Code that expects a Stroke partner for every currency icon has no value to
        /// use for these two.
        /// </summary>
        public const string kIconMinifigXP = "Menus/images/resources/currency/icon_minifigXP.png";

        /// <summary>
        /// The two guild placeholder icons exist here only in stroke form. Each value is wrapped
        /// onto a second line only for width and remains one string literal.
        /// </summary>
        public const string kIconPlaceholderGuildEventStroke =
            "Menus/images/resources/currency/icon_placeholder_guild_event_stroke.png";

        public const string kIconPlaceholderGuildRaidStroke =
            "Menus/images/resources/currency/icon_placeholder_guild_raid_stroke.png";

        /// <summary>
        /// The file name embeds camel-case "profileXP" inside an otherwise underscored name, and
        /// the constant keeps that exact case. On a case-sensitive file system or asset store, a
        /// lowercased icon_profilexp.png would not match.
        /// </summary>
        public const string kIconProfileXP = "Menus/images/resources/currency/icon_profileXP.png";

        /// <summary>
        /// The pvp currency icon also comes as a plain file and a stroke file, and the field names
        /// capitalise only the first letter of the lowercase word pvp.
        /// </summary>
        public const string kIconPvpCurrency = "Menus/images/resources/currency/icon_pvp_currency.png";
        public const string kIconPvpCurrencyStroke = "Menus/images/resources/currency/icon_pvp_currency_stroke.png";

        public const string kIconSoftCurrency = "Menus/images/resources/currency/icon_soft_currency.png";
        public const string kIconSoftCurrencyStroke = "Menus/images/resources/currency/icon_soft_currency_stroke.png";

        /// <summary>
        /// The tool icon pair is the last icon pair in the currency folder. The entries after it
        /// are shards and shop packs that share the folder.
        /// </summary>
        public const string kIconTool = "Menus/images/resources/currency/icon_tool.png";
        public const string kIconToolStroke = "Menus/images/resources/currency/icon_tool_stroke.png";

        /// <summary>
        /// The generic builder and explorer shards sit in the currency folder, not under
        /// shards/mfShards with the named minifig shards below. A path built on the pattern
        /// shards/mfShards/minifig_&lt;code&gt;_shard.png does not reach these two.
        /// </summary>
        public const string kMinifigGenericBuilderShard =
            "Menus/images/resources/currency/minifig_generic_builder_shard.png";

        public const string kMinifigGenericExplorerShard =
            "Menus/images/resources/currency/minifig_generic_explorer_shard.png";

        /// <summary>
        /// Shop pack file names start with a capital and mix underscores with camel case, as in
        /// ShopPack_MinifigXP_1.png. The field drops the underscores and keeps the capitals.
        /// </summary>
        public const string kShopPackMinifigXP1 = "Menus/images/resources/currency/ShopPack_MinifigXP_1.png";

        /// <summary>
        /// The soft currency shop packs are numbered 1 to 3, while minifig XP has a single pack
        /// numbered 1. There is no pack 0 here, unlike the gem packs.
        /// </summary>
        public const string kShopPackSoftCurrency1 = "Menus/images/resources/currency/ShopPack_SoftCurrency_1.png";
        public const string kShopPackSoftCurrency2 = "Menus/images/resources/currency/ShopPack_SoftCurrency_2.png";
        public const string kShopPackSoftCurrency3 = "Menus/images/resources/currency/ShopPack_SoftCurrency_3.png";

        #endregion

        #region Gear

        /// <summary>
        /// Every gear item in this region except the temp entries has three files in the same gear
        /// folder: gear_&lt;item&gt;, gear_&lt;item&gt;_material1 and gear_&lt;item&gt;_material2.
        /// The fields add Material1 and Material2 to the item field name.
        /// </summary>
        public const string kGearAirtanks = "Menus/images/resources/gear/gear_airtanks.png";
        public const string kGearAirtanksMaterial1 = "Menus/images/resources/gear/gear_airtanks_material1.png";
        public const string kGearAirtanksMaterial2 = "Menus/images/resources/gear/gear_airtanks_material2.png";

        public const string kGearApple = "Menus/images/resources/gear/gear_apple.png";
        public const string kGearAppleMaterial1 = "Menus/images/resources/gear/gear_apple_material1.png";
        public const string kGearAppleMaterial2 = "Menus/images/resources/gear/gear_apple_material2.png";

        /// <summary>
        /// Armor follows the standard trio, so kGearArmorMaterial2 resolves to
        /// gear_armor_material2.png.
        /// </summary>
        public const string kGearArmor = "Menus/images/resources/gear/gear_armor.png";
        public const string kGearArmorMaterial1 = "Menus/images/resources/gear/gear_armor_material1.png";
        public const string kGearArmorMaterial2 = "Menus/images/resources/gear/gear_armor_material2.png";

        public const string kGearBackpack = "Menus/images/resources/gear/gear_backpack.png";
        public const string kGearBackpackMaterial1 = "Menus/images/resources/gear/gear_backpack_material1.png";
        public const string kGearBackpackMaterial2 = "Menus/images/resources/gear/gear_backpack_material2.png";

        public const string kGearBanana = "Menus/images/resources/gear/gear_banana.png";
        public const string kGearBananaMaterial1 = "Menus/images/resources/gear/gear_banana_material1.png";
        public const string kGearBananaMaterial2 = "Menus/images/resources/gear/gear_banana_material2.png";

        public const string kGearBinoculars = "Menus/images/resources/gear/gear_binoculars.png";
        public const string kGearBinocularsMaterial1 = "Menus/images/resources/gear/gear_binoculars_material1.png";
        public const string kGearBinocularsMaterial2 = "Menus/images/resources/gear/gear_binoculars_material2.png";

        public const string kGearBoombox = "Menus/images/resources/gear/gear_boombox.png";
        public const string kGearBoomboxMaterial1 = "Menus/images/resources/gear/gear_boombox_material1.png";
        public const string kGearBoomboxMaterial2 = "Menus/images/resources/gear/gear_boombox_material2.png";

        /// <summary>
        /// The bow's two material fields are not next to it. Under case-insensitive ordering
        /// "Bowler" sorts before "BowMaterial", so the bowler trio sits between them. Look further
        /// down before assuming the bow lacks materials.
        /// </summary>
        public const string kGearBow = "Menus/images/resources/gear/gear_bow.png";

        public const string kGearBowler = "Menus/images/resources/gear/gear_bowler.png";
        public const string kGearBowlerMaterial1 = "Menus/images/resources/gear/gear_bowler_material1.png";
        public const string kGearBowlerMaterial2 = "Menus/images/resources/gear/gear_bowler_material2.png";

        /// <summary>
        /// These are the bow's material images, separated from kGearBow only by the sort order of
        /// the field names.
        /// </summary>
        public const string kGearBowMaterial1 = "Menus/images/resources/gear/gear_bow_material1.png";
        public const string kGearBowMaterial2 = "Menus/images/resources/gear/gear_bow_material2.png";

        public const string kGearCherry = "Menus/images/resources/gear/gear_cherry.png";
        public const string kGearCherryMaterial1 = "Menus/images/resources/gear/gear_cherry_material1.png";
        public const string kGearCherryMaterial2 = "Menus/images/resources/gear/gear_cherry_material2.png";

        /// <summary>
        /// Compound item names are single lowercase words in the files, such as coffeecup, and the
        /// field capitalises only the first letter. The field is therefore kGearCoffeecup, not
        /// kGearCoffeeCup.
        /// </summary>
        public const string kGearCoffeecup = "Menus/images/resources/gear/gear_coffeecup.png";
        public const string kGearCoffeecupMaterial1 = "Menus/images/resources/gear/gear_coffeecup_material1.png";
        public const string kGearCoffeecupMaterial2 = "Menus/images/resources/gear/gear_coffeecup_material2.png";

        public const string kGearCrab = "Menus/images/resources/gear/gear_crab.png";
        public const string kGearCrabMaterial1 = "Menus/images/resources/gear/gear_crab_material1.png";
        public const string kGearCrabMaterial2 = "Menus/images/resources/gear/gear_crab_material2.png";

        public const string kGearCroissant = "Menus/images/resources/gear/gear_croissant.png";
        public const string kGearCroissantMaterial1 = "Menus/images/resources/gear/gear_croissant_material1.png";
        public const string kGearCroissantMaterial2 = "Menus/images/resources/gear/gear_croissant_material2.png";

        public const string kGearDynamite = "Menus/images/resources/gear/gear_dynamite.png";
        public const string kGearDynamiteMaterial1 = "Menus/images/resources/gear/gear_dynamite_material1.png";
        public const string kGearDynamiteMaterial2 = "Menus/images/resources/gear/gear_dynamite_material2.png";

        public const string kGearFish = "Menus/images/resources/gear/gear_fish.png";
        public const string kGearFishMaterial1 = "Menus/images/resources/gear/gear_fish_material1.png";
        public const string kGearFishMaterial2 = "Menus/images/resources/gear/gear_fish_material2.png";

        public const string kGearFlintlock = "Menus/images/resources/gear/gear_flintlock.png";
        public const string kGearFlintlockMaterial1 = "Menus/images/resources/gear/gear_flintlock_material1.png";
        public const string kGearFlintlockMaterial2 = "Menus/images/resources/gear/gear_flintlock_material2.png";

        /// <summary>
        /// Footballhelmet follows the same single-word rule, as do knighthelmet and lifejacket
        /// below. Typing a capital inside these field names fails to compile instead of silently
        /// resolving a wrong path.
        /// </summary>
        public const string kGearFootballhelmet = "Menus/images/resources/gear/gear_footballhelmet.png";
        public const string kGearFootballhelmetMaterial1 = "Menus/images/resources/gear/gear_footballhelmet_material1.png";
        public const string kGearFootballhelmetMaterial2 = "Menus/images/resources/gear/gear_footballhelmet_material2.png";

        public const string kGearHammer = "Menus/images/resources/gear/gear_hammer.png";
        public const string kGearHammerMaterial1 = "Menus/images/resources/gear/gear_hammer_material1.png";
        public const string kGearHammerMaterial2 = "Menus/images/resources/gear/gear_hammer_material2.png";

        public const string kGearHardhat = "Menus/images/resources/gear/gear_hardhat.png";
        public const string kGearHardhatMaterial1 = "Menus/images/resources/gear/gear_hardhat_material1.png";
        public const string kGearHardhatMaterial2 = "Menus/images/resources/gear/gear_hardhat_material2.png";

        public const string kGearKnighthelmet = "Menus/images/resources/gear/gear_knighthelmet.png";
        public const string kGearKnighthelmetMaterial1 = "Menus/images/resources/gear/gear_knighthelmet_material1.png";
        public const string kGearKnighthelmetMaterial2 = "Menus/images/resources/gear/gear_knighthelmet_material2.png";

        public const string kGearLifejacket = "Menus/images/resources/gear/gear_lifejacket.png";
        public const string kGearLifejacketMaterial1 = "Menus/images/resources/gear/gear_lifejacket_material1.png";
        public const string kGearLifejacketMaterial2 = "Menus/images/resources/gear/gear_lifejacket_material2.png";

        public const string kGearMegaphone = "Menus/images/resources/gear/gear_megaphone.png";
        public const string kGearMegaphoneMaterial1 = "Menus/images/resources/gear/gear_megaphone_material1.png";
        public const string kGearMegaphoneMaterial2 = "Menus/images/resources/gear/gear_megaphone_material2.png";

        public const string kGearPizza = "Menus/images/resources/gear/gear_pizza.png";
        public const string kGearPizzaMaterial1 = "Menus/images/resources/gear/gear_pizza_material1.png";
        public const string kGearPizzaMaterial2 = "Menus/images/resources/gear/gear_pizza_material2.png";

        public const string kGearPopsicle = "Menus/images/resources/gear/gear_popsicle.png";
        public const string kGearPopsicleMaterial1 = "Menus/images/resources/gear/gear_popsicle_material1.png";
        public const string kGearPopsicleMaterial2 = "Menus/images/resources/gear/gear_popsicle_material2.png";

        public const string kGearPorkchop = "Menus/images/resources/gear/gear_porkchop.png";
        public const string kGearPorkchopMaterial1 = "Menus/images/resources/gear/gear_porkchop_material1.png";
        public const string kGearPorkchopMaterial2 = "Menus/images/resources/gear/gear_porkchop_material2.png";

        public const string kGearPretzel = "Menus/images/resources/gear/gear_pretzel.png";
        public const string kGearPretzelMaterial1 = "Menus/images/resources/gear/gear_pretzel_material1.png";
        public const string kGearPretzelMaterial2 = "Menus/images/resources/gear/gear_pretzel_material2.png";

        public const string kGearQuiver = "Menus/images/resources/gear/gear_quiver.png";
        public const string kGearQuiverMaterial1 = "Menus/images/resources/gear/gear_quiver_material1.png";
        public const string kGearQuiverMaterial2 = "Menus/images/resources/gear/gear_quiver_material2.png";

        public const string kGearScarf = "Menus/images/resources/gear/gear_scarf.png";
        public const string kGearScarfMaterial1 = "Menus/images/resources/gear/gear_scarf_material1.png";
        public const string kGearScarfMaterial2 = "Menus/images/resources/gear/gear_scarf_material2.png";

        public const string kGearShield = "Menus/images/resources/gear/gear_shield.png";
        public const string kGearShieldMaterial1 = "Menus/images/resources/gear/gear_shield_material1.png";
        public const string kGearShieldMaterial2 = "Menus/images/resources/gear/gear_shield_material2.png";

        /// <summary>
        /// Skateboard is the last full gear trio in this region; every entry after it is a temp
        /// image.
        /// </summary>
        public const string kGearSkateboard = "Menus/images/resources/gear/gear_skateboard.png";
        public const string kGearSkateboardMaterial1 = "Menus/images/resources/gear/gear_skateboard_material1.png";
        public const string kGearSkateboardMaterial2 = "Menus/images/resources/gear/gear_skateboard_material2.png";

        // Temp

        public const string kGearTemp01 = "Menus/images/resources/gear/gear_temp01.png";
        /// <summary>
        /// Together with kGearTemp01 above, these are ten temp images numbered with two digits, 01
        /// to 10, unlike the unpadded numbers used elsewhere in this class. None of them has
        /// material variants, so appending _material1 to one of these names gives a path with no
        /// field here.
        /// </summary>
        public const string kGearTemp02 = "Menus/images/resources/gear/gear_temp02.png";
        public const string kGearTemp03 = "Menus/images/resources/gear/gear_temp03.png";
        public const string kGearTemp04 = "Menus/images/resources/gear/gear_temp04.png";
        public const string kGearTemp05 = "Menus/images/resources/gear/gear_temp05.png";
        public const string kGearTemp06 = "Menus/images/resources/gear/gear_temp06.png";
        public const string kGearTemp07 = "Menus/images/resources/gear/gear_temp07.png";
        public const string kGearTemp08 = "Menus/images/resources/gear/gear_temp08.png";
        public const string kGearTemp09 = "Menus/images/resources/gear/gear_temp09.png";
        public const string kGearTemp10 = "Menus/images/resources/gear/gear_temp10.png";

        #endregion

        #region Shards

        /// <summary>
        /// Minifig shards live in shards/mfShards and follow the pattern
        /// minifig_&lt;code&gt;_shard.png. The field is kMinifig, then the code with its first
        /// letter capitalised, then Shard; for example cas001 gives kMinifigCas001Shard.
        /// </summary>
        public const string kMinifigAc013Shard = "Menus/images/resources/shards/mfShards/minifig_ac013_shard.png";
        public const string kMinifigCas001Shard = "Menus/images/resources/shards/mfShards/minifig_cas001_shard.png";
        public const string kMinifigCas022Shard = "Menus/images/resources/shards/mfShards/minifig_cas022_shard.png";
        public const string kMinifigCas032Shard = "Menus/images/resources/shards/mfShards/minifig_cas032_shard.png";
        public const string kMinifigCas034Shard = "Menus/images/resources/shards/mfShards/minifig_cas034_shard.png";
        public const string kMinifigCas105Shard = "Menus/images/resources/shards/mfShards/minifig_cas105_shard.png";
        public const string kMinifigCas249Shard = "Menus/images/resources/shards/mfShards/minifig_cas249_shard.png";
        public const string kMinifigCas332Shard = "Menus/images/resources/shards/mfShards/minifig_cas332_shard.png";
        public const string kMinifigCas403Shard = "Menus/images/resources/shards/mfShards/minifig_cas403_shard.png";
        public const string kMinifigCas503Shard = "Menus/images/resources/shards/mfShards/minifig_cas503_shard.png";
        public const string kMinifigChef005Shard = "Menus/images/resources/shards/mfShards/minifig_chef005_shard.png";
        public const string kMinifigCol005Shard = "Menus/images/resources/shards/mfShards/minifig_col005_shard.png";
        public const string kMinifigCol008Shard = "Menus/images/resources/shards/mfShards/minifig_col008_shard.png";
        public const string kMinifigCol074Shard = "Menus/images/resources/shards/mfShards/minifig_col074_shard.png";
        public const string kMinifigCol087Shard = "Menus/images/resources/shards/mfShards/minifig_col087_shard.png";
        public const string kMinifigCol135Shard = "Menus/images/resources/shards/mfShards/minifig_col135_shard.png";
        public const string kMinifigCol170Shard = "Menus/images/resources/shards/mfShards/minifig_col170_shard.png";
        public const string kMinifigCol194Shard = "Menus/images/resources/shards/mfShards/minifig_col194_shard.png";
        public const string kMinifigCol208Shard = "Menus/images/resources/shards/mfShards/minifig_col208_shard.png";
        public const string kMinifigCol249Shard = "Menus/images/resources/shards/mfShards/minifig_col249_shard.png";
        public const string kMinifigCol297Shard = "Menus/images/resources/shards/mfShards/minifig_col297_shard.png";
        public const string kMinifigCol301Shard = "Menus/images/resources/shards/mfShards/minifig_col301_shard.png";
        public const string kMinifigCol322Shard = "Menus/images/resources/shards/mfShards/minifig_col322_shard.png";
        /// <summary>
        /// A trailing letter in the code is kept in both the file and the field: cop014s gives
        /// kMinifigCop014sShard, and pi149a further down gives kMinifigPi149aShard.
        /// </summary>
        public const string kMinifigCop014sShard = "Menus/images/resources/shards/mfShards/minifig_cop014s_shard.png";
        public const string kMinifigCty016Shard = "Menus/images/resources/shards/mfShards/minifig_cty016_shard.png";
        public const string kMinifigCty271Shard = "Menus/images/resources/shards/mfShards/minifig_cty271_shard.png";
        public const string kMinifigCty554Shard = "Menus/images/resources/shards/mfShards/minifig_cty554_shard.png";
        public const string kMinifigCty612Shard = "Menus/images/resources/shards/mfShards/minifig_cty612_shard.png";
        public const string kMinifigCty638Shard = "Menus/images/resources/shards/mfShards/minifig_cty638_shard.png";
        public const string kMinifigCty690Shard = "Menus/images/resources/shards/mfShards/minifig_cty690_shard.png";
        public const string kMinifigCty876Shard = "Menus/images/resources/shards/mfShards/minifig_cty876_shard.png";
        public const string kMinifigGen047Shard = "Menus/images/resources/shards/mfShards/minifig_gen047_shard.png";
        public const string kMinifigNjo106Shard = "Menus/images/resources/shards/mfShards/minifig_njo106_shard.png";
        public const string kMinifigNjo165Shard = "Menus/images/resources/shards/mfShards/minifig_njo165_shard.png";
        public const string kMinifigNjo167Shard = "Menus/images/resources/shards/mfShards/minifig_njo167_shard.png";
        public const string kMinifigNjo168Shard = "Menus/images/resources/shards/mfShards/minifig_njo168_shard.png";
        public const string kMinifigNjo186Shard = "Menus/images/resources/shards/mfShards/minifig_njo186_shard.png";
        public const string kMinifigNjo309Shard = "Menus/images/resources/shards/mfShards/minifig_njo309_shard.png";
        /// <summary>
        /// Code prefixes vary from two letters (pi, sp, ac) to four (chef), but the numeric part is
        /// three digits in every entry here. Leading zeros such as the 0 in 015 are therefore part
        /// of the name.
        /// </summary>
        public const string kMinifigPi015Shard = "Menus/images/resources/shards/mfShards/minifig_pi015_shard.png";
        public const string kMinifigPi041Shard = "Menus/images/resources/shards/mfShards/minifig_pi041_shard.png";
        public const string kMinifigPi055Shard = "Menus/images/resources/shards/mfShards/minifig_pi055_shard.png";
        public const string kMinifigPi061Shard = "Menus/images/resources/shards/mfShards/minifig_pi061_shard.png";
        public const string kMinifigPi149aShard = "Menus/images/resources/shards/mfShards/minifig_pi149a_shard.png";
        public const string kMinifigPi164Shard = "Menus/images/resources/shards/mfShards/minifig_pi164_shard.png";
        public const string kMinifigPi165Shard = "Menus/images/resources/shards/mfShards/minifig_pi165_shard.png";
        public const string kMinifigSp001Shard = "Menus/images/resources/shards/mfShards/minifig_sp001_shard.png";
        public const string kMinifigSp003Shard = "Menus/images/resources/shards/mfShards/minifig_sp003_shard.png";
        public const string kMinifigSp005Shard = "Menus/images/resources/shards/mfShards/minifig_sp005_shard.png";
        public const string kMinifigSp017Shard = "Menus/images/resources/shards/mfShards/minifig_sp017_shard.png";
        public const string kMinifigSp019Shard = "Menus/images/resources/shards/mfShards/minifig_sp019_shard.png";
        public const string kMinifigSp028Shard = "Menus/images/resources/shards/mfShards/minifig_sp028_shard.png";
        public const string kMinifigSp041Shard = "Menus/images/resources/shards/mfShards/minifig_sp041_shard.png";
        public const string kMinifigSp051Shard = "Menus/images/resources/shards/mfShards/minifig_sp051_shard.png";
        public const string kMinifigTlm125Shard = "Menus/images/resources/shards/mfShards/minifig_tlm125_shard.png";
        public const string kMinifigTlm129Shard = "Menus/images/resources/shards/mfShards/minifig_tlm129_shard.png";
        public const string kMinifigTlm175Shard = "Menus/images/resources/shards/mfShards/minifig_tlm175_shard.png";
        public const string kMinifigTrn142Shard = "Menus/images/resources/shards/mfShards/minifig_trn142_shard.png";

        /// <summary>
        /// Set shards live in shards/setShards and keep the set name in Pascal case between set_
        /// and _shard. The field is kSet plus that name plus Shard. Values that would exceed the
        /// line width are wrapped, but each is still a single literal.
        /// </summary>
        public const string kSetAlphaCentauriOutpostShard =
            "Menus/images/resources/shards/setShards/set_AlphaCentauriOutpost_shard.png";

        public const string kSetArcticIceGliderShard =
            "Menus/images/resources/shards/setShards/set_ArcticIceGlider_shard.png";

        /// <summary>
        /// BrickBounty fits on one line, and the file name still keeps the set name's inner
        /// capital.
        /// </summary>
        public const string kSetBrickBountyShard = "Menus/images/resources/shards/setShards/set_BrickBounty_shard.png";

        public const string kSetEldoradoFortressShard =
            "Menus/images/resources/shards/setShards/set_EldoradoFortress_shard.png";

        public const string kSetFireStationShard = "Menus/images/resources/shards/setShards/set_FireStation_shard.png";

        public const string kSetForbiddenIslandShard =
            "Menus/images/resources/shards/setShards/set_ForbiddenIsland_shard.png";

        public const string kSetGalaxyExplorerShard =
            "Menus/images/resources/shards/setShards/set_GalaxyExplorer_shard.png";

        public const string kSetGuardedInnShard = "Menus/images/resources/shards/setShards/set_GuardedInn_shard.png";

        public const string kSetIceStationOdysseyShard =
            "Menus/images/resources/shards/setShards/set_IceStationOdyssey_shard.png";

        /// <summary>
        /// KingsCastle has no apostrophe in either the file or the field, because both are built
        /// from letters only.
        /// </summary>
        public const string kSetKingsCastleShard = "Menus/images/resources/shards/setShards/set_KingsCastle_shard.png";

        public const string kSetLighthousePointShard =
            "Menus/images/resources/shards/setShards/set_LighthousePoint_shard.png";

        public const string kSetMajistosTowerShard =
            "Menus/images/resources/shards/setShards/set_MajistosTower_shard.png";

        /// <summary>
        /// The acronym keeps its capitals in both the file and the field, as in MetroPDStation.
        /// Code that derives these paths from a set name has to preserve that case exactly.
        /// </summary>
        public const string kSetMetroPDStationShard =
            "Menus/images/resources/shards/setShards/set_MetroPDStation_shard.png";

        public const string kSetRaftRaidersShard = "Menus/images/resources/shards/setShards/set_RaftRaiders_shard.png";
        /// <summary>
        /// SpyTrak1 carries a digit inside the set name, and the field copies it unchanged instead
        /// of treating it as a variant number.
        /// </summary>
        public const string kSetSpyTrak1Shard = "Menus/images/resources/shards/setShards/set_SpyTrak1_shard.png";

        public const string kSetTraitorTransportShard =
            "Menus/images/resources/shards/setShards/set_TraitorTransport_shard.png";

        #endregion

        #region Training

        /// <summary>
        /// The training folder has a single entry in this class, tier 4 of XP, and its file name
        /// starts with capitals as XP_tier4.png. No other tier has a field here.
        /// </summary>
        public const string kXPTier4 = "Menus/images/resources/training/XP_tier4.png";

        #endregion
    }
}
