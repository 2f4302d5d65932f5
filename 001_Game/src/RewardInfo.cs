/*
 * Describes a reward drop: item type and key, amount range, drop chance and a first-time flag,
 * with an ordering between rewards. KeyChoices builds the key options from RewardType and
 * RewardDropCategory. Single drops list currency keys, minifigs, abilities, sets, XP items or gear
 * from the game database. A table drop with type None lists the reward table names. CompareTo
 * orders rewards of different types by type number, and rewards of the same type by rarity,
 * trailing digit, rank or currency kind.
 */
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtarex.Util;
using System.ComponentModel;
using Ixtarex.Engine;

namespace Game
{
public class RewardInfo : IComparable<RewardInfo>
{
	public enum DropCategory
	{
		Single = 0,
		Table = 1
	}

	public DropCategory RewardDropCategory { get; set; }

	public InventoryItemType RewardType { get; set; }

	[Choice("KeyChoices")]
	public string Key { get; set; }

	public Dictionary<string, string> KeyChoices {
		get {
			Dictionary<string, string> choices = new Dictionary<string, string>();
			switch (RewardType) {
				case InventoryItemType.Currency:
					// Every item-type branch returns an empty dictionary for table drops.
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					// Each public static field of CurrencyTypeKey becomes an entry keyed by the
					// field name. Its value is the field's value as a string, or null if the field
					// is not a string.
					FieldInfo[] fields = typeof(CurrencyTypeKey).GetFields(BindingFlags.Public | BindingFlags.Static);
					fields.ForEach(prop => {
						choices.Add(prop.Name, prop.GetValue(null) as string);
					});
					break;
				case InventoryItemType.MinifigShard:
				case InventoryItemType.Minifig:
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					IEnumerable<MinifigItem> mfs = GameDatabase.Instance.TryGetAllMinifigItems();
					mfs.ForEach(item => {
						string name = GameApplication.Instance.World.GetLocalization().FormatString(item.LocSingular);
						// Keyed by localized name, so when two items share a name only the first
						// store id is kept.
						if (!choices.ContainsKey(name)) {
							choices.Add(name, item.StoreId);
						}
					});
					break;
				case InventoryItemType.MinifigAbilityItem:
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					IEnumerable<MinifigAbilityItem> skills = GameDatabase.Instance.TryGetAllMinifigAbilityItems();
					foreach (MinifigAbilityItem skill in skills) {
						choices.Add(skill.StoreId, skill.StoreId);
					}
					break;
				case InventoryItemType.SetShard:
				case InventoryItemType.LegoSet:
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					IEnumerable<SetItem> sets = GameDatabase.Instance.TryGetAllSetItems();
					sets.ForEach(set => {
						string name = GameApplication.Instance.World.GetLocalization().FormatString(set.LocSingular);
						if (!choices.ContainsKey(name)) {
							choices.Add(name, set.StoreId);
						}
					});
					break;
				case InventoryItemType.MinifigXPItem:
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					IEnumerable<MinifigXPItem> xpItems = GameDatabase.Instance?.TryGetAllMinifigXPItems();
					foreach (MinifigXPItem item in xpItems) {
						choices.Add(item.StoreId, item.StoreId);
					}
					break;
				case InventoryItemType.Gear:
					if (RewardDropCategory != DropCategory.Single) {
						break;
					}

					IEnumerable<GearItem> items = GameDatabase.Instance?.TryGetAllGearItems();
					foreach (GearItem item in items) {
						choices.Add(item.StoreId, item.StoreId);
					}
					break;
				case InventoryItemType.None:
					// Reading this getter for a table drop sets MinimumAmount and MaximumAmount to
					// 1 whenever at least one reward table exists.
					if (RewardDropCategory == DropCategory.Table) {
						foreach (var item in GameDatabase.Instance.NodeRewardTables) {
							choices.Add(item.Key, item.Key);
							MinimumAmount = 1;
							MaximumAmount = 1;
						}
					}
					break;
			}

			return choices;
		}
	}

	public long MinimumAmount { get; set; }

	public long MaximumAmount { get; set; }

	[Browsable(false)]
	public long ActualAmount {
		get { return this.actualAmount; }
		set { this.actualAmount = value; }
	}

	public float DropChance { get; set; }

	public bool FirstTimeReward { get; set; }

	long actualAmount = 0;

	public int CompareTo(RewardInfo reward) {
		if (RewardType == reward.RewardType) {
			GameDatabase gd = GameDatabase.Instance;
			if (RewardType == InventoryItemType.Gear) {
				GearStats roll = null;
				GearStats otherRoll = null;
				// A key with no gear stats sorts before one that has them, and two missing keys
				// compare equal.
				gd.MinifigGearStats.TryGetValue(Key, out roll);
				gd.MinifigGearStats.TryGetValue(reward.Key, out otherRoll);
				if (roll == null && otherRoll == null) return 0;
				if (roll == null) return -1;
				if (otherRoll == null) return 1;
				return roll.Rarity.CompareTo(otherRoll.Rarity);
			}

			if (RewardType == InventoryItemType.MinifigAbilityItem) {
				// Compares the last character of each key as a digit. For example, keys ending in
				// '3' and '1' give 3 against 1, so the first sorts after. A non-digit counts as
				// -1.
				double skill = char.GetNumericValue(Key.Last());
				double otherSkill = char.GetNumericValue(reward.Key.Last());
				return skill.CompareTo(otherSkill);
			}

			if (RewardType == InventoryItemType.MinifigXPItem) {
				MinifigXPItem xpItem = gd.TryGetMinifigXPItem(Key);
				MinifigXPItem otherxpItem = gd.TryGetMinifigXPItem(reward.Key);
				if (xpItem == null && otherxpItem == null) return 0;
				if (xpItem == null) return -1;
				if (otherxpItem == null) return 1;
				return xpItem.Rank.CompareTo(otherxpItem.Rank);
			}

			if (RewardType == InventoryItemType.Currency) {
				if (Key == reward.Key) return 0;
				// For example, HardCurrency against SoftCurrency gives 1, and SoftCurrency against
				// HardCurrency gives -1.
				return Key == "HardCurrency" ? 1 : -1;
			}
		} else {
			// A SoftCurrency key ranks as type None, so across types it sorts by None's number
			// rather than by its own type's.
			int rewardType = Key == "SoftCurrency" ? InventoryItemType.None.ToInt() : this.RewardType.ToInt();
			int otherRewardType = reward.Key == "SoftCurrency" ? InventoryItemType.None.ToInt() : reward.RewardType.ToInt();
			return rewardType.CompareTo(otherRewardType);
		}

		// Same-type rewards of any other type, such as minifigs or sets, compare equal.
		return 0;
	}
}
}
