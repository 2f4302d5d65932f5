using System.Collections.Generic;
using System.Linq;
using Common;

namespace Game
{
    public class GameItem
    {
        public string StoreId { get; set; } = string.Empty;

        public virtual string BackerImagePath
        {
            get { return "Menus/images/common/ui_item_backer_circle_grey.png"; }
        }

        public string LocSingular { get; set; } = string.Empty;

        public string LocDescription { get; set; } = string.Empty;

        public string StoreImage { get; set; } = string.Empty;

        protected const string kSuffix = ".png";

        public virtual string GetFullImagePath()
        {
            // The full path is the folder, then StoreImage, then ".png"; the base folder is empty,
            // so the result is just StoreImage plus ".png".
            return this.kFilePath + this.StoreImage + GameItem.kSuffix;
        }

        protected virtual string kFilePath
        {
            get { return ""; }
        }

        public int InternalTrackingID { get; set; } = 0;
    }

    public class CurrencyItem : GameItem
    {
        // Returns the file path for the currency icon with the stroke option
        public string GetFullImagePathWithStroke()
        {
            // For example, a StoreImage of "coin" under the currency folder gives
            // "Menus/images/resources/currency/coin_stroke.png".
            return this.kFilePath + this.StoreImage + CurrencyItem.kStroke + GameItem.kSuffix;
        }

        protected const string kStroke = "_stroke";

        // File path for the currency icons
        protected override string kFilePath
        {
            get
            {
                // The match is case-sensitive and can be anywhere in StoreId, so any id containing
                // "TC" uses the theme currency folder.
                if (StoreId.Contains("TC")) return "Menus/images/resources/themeCurrency/";
                else return "Menus/images/resources/currency/";
            }
        }
    }

    public class SoftCurrencyPackItem : GameItem
    {
        public int SoftCurrencyAmount { get; set; } = 0;
    }

    public class SetItem : GameItem
    {
        public ThemeID Theme { get; set; } = ThemeID.None;
        public ThemeLogo ThemeLogo { get; set; } = ThemeLogo.None;

        public string YearReleased { get; set; } = "";

        public string SetNameLoc { get; set; } = string.Empty;
        public string SetDescLoc { get; set; } = string.Empty;

        /// <summary>
        /// The file path suffix of the alpha Image for a set.
        /// The alpha version is for unbuilt.
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// The file path suffix of the sets corresponding set Shard
        /// </summary>
        public string ShardImage { get; set; } = string.Empty;

        /// <summary>
        /// The file path suffix of the Image for a set's box image.
        /// </summary>
        public string BoxImage { get; set; } = string.Empty;

        /// <summary>
        /// The file path suffix of the Image for a set's Large card image.
        /// </summary>
        public string CardImage { get; set; } = string.Empty;

        /// <summary>
        /// Template representing the set
        /// </summary>
        public string SetTemplate { get; set; } = string.Empty;

        /// <summary>
        /// Template representing the set in the buildup.
        /// </summary>
        public string SetBuildUpTemplate { get; set; } = string.Empty;

        /// <summary>
        /// Template representing unbuilt.
        /// </summary>
        public string UnbuiltSetTemplate { get; set; } = string.Empty;

        /// <summary>
        /// Template representing the orbit objects in the buildup
        /// </summary>
        public string SetOrbitTemplate { get; set; } = string.Empty;

        public string IconImage { get; set; } = string.Empty;

        public string SetFluff { get; set; } = string.Empty;

        public string TalismanIcon { get; set; } = string.Empty;

        public SlotSize SlotSize { get; set; } = SlotSize.Medium;

        // All the trivia for this particular set
        public List<SetTriviaItem> Trivia { get; set; } = new List<SetTriviaItem>();

        // All the abilities for set this set
        public List<AbilityItem> Abilities = new List<AbilityItem>();

        // The node to attach to the actual set model
        public string SetAbilityNode = string.Empty;

        // Template for the ability
        public string SetAbilityTemplate = string.Empty;

        public TierRewardContainer CollectionRewards = new TierRewardContainer();

        public long Pieces { get; set; }

        // Returns the String for the set image
        public override string GetFullImagePath()
        {
            // Image is a name without an extension; "_unlocked.png" is added to it, and SetItem
            // ignores StoreImage.
            return this.kFilePath + this.Image + "_unlocked.png";
        }

        protected override string kFilePath { get; } = "Menus/images/sets/setRenders/";

        // Returns the String of the image used for the ItemIcon cell
        public string GetFullIconImagePath()
        {
            // IconImage must already include its extension, because no suffix is added here.
            return "Menus/images/sets/setIcons/" + this.IconImage;
        }

        public string GetFullAlphaIconPath()
        {
            // "_alpha" goes before the first dot in the full path, so for example
            // ".../setIcons/a.png" becomes ".../setIcons/a_alpha.png". A path with no dot makes
            // IndexOf return -1 and Insert throws.
            return GetFullIconImagePath().Insert(GetFullIconImagePath().IndexOf('.'), "_alpha");
        }

        public string GetFullTalismanFlatPath()
        {
            return "Menus/images/sets/setTalismans/" + this.TalismanIcon + "_flat" + GameItem.kSuffix;
        }

        public string GetFullShardImagePath()
        {
            // ShardImage must include its own extension.
            return "Menus/images/resources/shards/setShards/" + this.ShardImage;
        }

        // Returns the small size card image path
        public string GetSmallCardImagePath()
        {
            return "Menus/images/sets/setCard/" + this.CardImage + "_small" + GameItem.kSuffix;
        }

        // Returns the medium size card image path
        public string GetMedCardImagePath()
        {
            return "Menus/images/sets/setCard/" + this.CardImage + "_medium" + GameItem.kSuffix;
        }

        // Returns the box image path
        public string GetBoxImagePath()
        {
            // BoxImage must include its own extension.
            return "Menus/images/sets/setBox/" + this.BoxImage;
        }

        public string[] Tags { get; set; }
        public string[] HiddenTags { get; set; }

        public string BioLoc { get; set; }
        public string Number { get; set; }

        public List<string> GetTagsList()
        {
            // When Tags is not set, the result is null rather than an empty list.
            if (this.Tags == null)
                return null;

            return this.Tags.ToList();
        }

        /// <summary>
        /// Asserts only report problems; they do not reject the item, so callers continue with
        /// invalid data.
        /// </summary>
        public void Validate()
        {
            LogUtils.Assert(!string.IsNullOrWhiteSpace(this.StoreId), "Invalid SetItem StoreId.");
            LogUtils.Assert(this.Theme != Game.ThemeID.None, "Invalid Theme for " + this.StoreId);
            LogUtils.Assert(this.Pieces > 0, string.Format("The {0} value for {1} must be greater than 0. Current value: {2}",
                "Pieces",
                this.StoreId,
                this.Pieces));
            LogUtils.Assert(!string.IsNullOrWhiteSpace(this.Image), "Invalid Image for " + this.StoreId + ".");
        }
    }

    public class MinifigItem : GameItem
    {
        public MinifigGender Gender { get; set; } = MinifigGender.Female;

        public MinifigRarityID Rarity { get; set; } = MinifigRarityID.None;

        public string ShardImage { get; set; } = string.Empty;

        public string Template { get; set; } = string.Empty;

        public string MinifigNameLoc { get; set; } = string.Empty;
        public string MinifigNameShortLoc { get; set; } = string.Empty;

        public string MinifigDescLoc { get; set; } = string.Empty;
        public string MinifigBioLoc { get; set; } = string.Empty;

        public ThemeID Theme { get; set; } = ThemeID.None;

        public int StartingRank { get; set; } = 1;

        public Dictionary<string, MinifigAbilityItem> Abilities = new Dictionary<string, MinifigAbilityItem>();

        public List<MinifigTriviaItem> Trivia { get; set; } = new List<MinifigTriviaItem>();

        public string[] Tags { get; set; }

        public string[] HiddenTags { get; set; }

        public Dictionary<long, MinifigLevelSettings> LevelStats { get; set; } = new Dictionary<long, MinifigLevelSettings>();

        public List<MinifigGearTierInfo> GearTierInfo { get; set; }

        public MinifigLevelSettings GetSettingsForLevel(long level)
        {
            MinifigLevelSettings res = null;
            // Returns null when LevelStats is null or has no entry for level.
            this.LevelStats?.TryGetValue(level, out res);
            return res;
        }

        private const string kHeadSuffix = "_head";
        private const string kBustSuffix = "_bust";
        private const string kMinifigPrefix = "minifig_";

        protected override string kFilePath { get; } = "Menus/images/minifigs/mfRenders/";

        // Returns the String of the image used for the ItemIcon cell
        public override string GetFullImagePath()
        {
            // For example, a StoreImage of "x" gives ".../mfRenders/x_head.png", while the bust
            // path becomes ".../mfRenders/minifig_x_bust.png".
            return this.kFilePath + this.StoreImage + MinifigItem.kHeadSuffix + GameItem.kSuffix;
        }

        public string GetFullBustImagePath()
        {
            return this.kFilePath + MinifigItem.kMinifigPrefix + this.StoreImage + MinifigItem.kBustSuffix + GameItem.kSuffix;
        }

        public class MinifigLevelSettings
        {
            public Dictionary<string, long> RequiredItems { get; set; } = new Dictionary<string, long>();
        }
    }

    [System.Obsolete("Deprecated, please use CurrencyItem for minifig XP")]
    public class MinifigXPItem : GameItem
    {
        public uint XPReward { get; set; } = 0;
        public uint Rank { get; set; } = 0;

        public override string GetFullImagePath() => "Menus/images/resources/training/" + this.StoreImage + kSuffix;
    }

    public class MinifigAbilityItem : AbilityItem
    {
        protected override string kFilePath { get; } = "Menus/images/resources/abilityMaterials/";

        /// <summary>
        /// The table to use for cost lookups when upgrading.
        /// </summary>
        public string CostTable { get; set; } = "";

        /// <summary>
        /// The costs for leveling up an ability at a given rank.
        /// </summary>
        public List<AbilityCostTierRank> RankCosts = new List<AbilityCostTierRank>();

        /// <summary>
        /// Lists the short description of a given rank of an ability.
        /// </summary>
        public List<string> RankDescriptions = new List<string>();

        /// <summary>
        /// The level gear level required to upgrade this ability.
        /// 1 based indexing.
        /// </summary>
        public int RequiredGearLevel { get; set; } = 1;
    }

    public class AbilityItem : GameItem
    {
        /// <summary>
        /// The name of the key that indexes into the ability definitions.
        /// </summary>
        public string Ability { get; set; } = "";

        /// <summary>
        /// The localized string of this ability's name.
        /// </summary>
        public string NameLoc { get; set; } = "";

        /// <summary>
        /// The type of the ability.
        /// </summary>
        public AbilityType Type { get; set; } = AbilityType.Basic;

        /// <summary>
        /// The data for the ability at different ranks.
        /// </summary>
        public List<AbilityRank> Ranks = new List<AbilityRank>();
    }
}
