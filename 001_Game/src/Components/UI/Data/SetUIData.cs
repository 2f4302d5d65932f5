using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Provides UI/UX ready data for a set.
    /// Contains no logic or updates any data state.
    /// </summary>
    public class SetUIData : CollectionUIData
    {
        // Accessors
        /// <summary>
        /// The Store id for the set
        /// </summary>
        public override string StoreId { get; protected set; } = string.Empty;
        /// <summary>
        /// The local id for the set's name
        /// </summary>
        public override string LocNameId { get; protected set; }
        /// <summary>
        /// Tied to the SetItem. Used as a lookup for that more static data.
        /// </summary>
        public override string ImageId { get; protected set; }
        /// <summary>
        /// Rank of the set in the player's collection
        /// </summary>
        public override int Rank { get; set; }
        /// <summary>
        /// Lore for the set
        /// </summary>
        public string Lore { get; private set; }
        /// <summary>
        /// Talisman image for the set
        /// </summary>
        public string TalismanImageId { get; protected set; }
        /// <summary>
        /// Short combat description for the set
        /// </summary>
        public string ShortDesc { get; protected set; }
        /// <summary>
        /// Ability name loc id for the set
        /// </summary>
        public string AbilityName { get; private set; }
        /// <summary>
        /// Ability description loc id for the set
        /// </summary>
        public string AbilityDesc { get; private set; }
        /// <summary>
        /// Ability type rarity for the set
        /// </summary>
        public string AbilityType { get; private set; }

        /// <summary>
        /// Status effects for the ability at the set's current rank.
        /// </summary>
        public List<StatusEffectType> EffectTypes = null;

        /// <summary>
        /// RefreshData runs from the constructor, so the set item and the player's set data must
        /// already exist.
        /// </summary>
        public SetUIData(string storeId)
        {
            StoreId = storeId;
            RefreshData();
        }

        /// <summary>
        /// Refresh all of the specific data managed by this UI class
        /// </summary>
        public override void RefreshData()
        {
            GameDatabase gameDatabase = GameDatabase.Instance;
            PlayerProfile playerProfile = PlayerProfile.Instance;

            SetItem setItem = gameDatabase.TryGetSetItem(StoreId);
            LegoSetData plrSetData = playerProfile.LegoSetsProfileData.GetLegoSetData(StoreId);

            LocNameId = setItem.SetNameLoc;
            Lore = setItem.SetDescLoc;

            ImageId = setItem.GetMedCardImagePath();
            Rank = plrSetData.Rank;
            TalismanImageId = setItem.GetFullTalismanFlatPath();
            ShortDesc = setItem.LocDescription;
            // Rank 1 maps to index 0; the index is clamped into the ability's rank table, so rank
            // 0 or a rank past the end uses the nearest entry.
            int index = GameMath.Clamp(plrSetData.Rank - 1, 0, setItem.Abilities[0].Ranks.Count - 1);
            AbilityName = setItem.Abilities[0].NameLoc;
            AbilityDesc = setItem.Abilities[0].Ranks[index].DescriptionLoc;
            EffectTypes = setItem.Abilities[0].Ranks[index].StatusEffectTypes;
            this.AbilityType = setItem.Abilities[0].Type.GetLoc();
        }
    }
}
