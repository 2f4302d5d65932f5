using System.Collections.Generic;
using System.Linq;

namespace Game
{
  public static class MinifigGearUtils
  {
    /// <summary>
    /// Gets gear item of minifig's current rank
    /// </summary>
    public static GearItem GetGearItem(string minifigId, MinifigGear.Slots slot)
		{
			// Minifigs with no unlocked entry or no gear data are treated as gear level 1.
			int rank = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(minifigId)?.Growth?.Gear?.Level ?? 1;
			return GetGearItem(minifigId, slot, rank);
		}

		/// <summary>
		/// Gets gear item based on rank
		/// </summary>
		public static GearItem GetGearItem(string minifigId, MinifigGear.Slots slot, int rank)
		{
			MinifigGearTierInfo info = MinifigManagerComponent.Instance.GetMinifigGearInfo(minifigId, rank);
			// Matches by the store id in the given slot of the tier info, and returns null when
			// nothing matches.
			return GameDatabase.Instance.TryGetAllGearItems().ToList()?.Find(x => x.StoreId == info?.Gears[slot]);
		}

		/// <summary>
		/// Returns the ids of the unlocked minifigs whose current gear tier uses the provided gear in a slot not yet equipped
		/// </summary>
		public static List<string> GetMinifigsBySharedGear(string gearId)
		{
			// A minifig is included when any slot of its current tier asks for this gear and that
			// slot is still empty.
			IEnumerable<string> minifigs = MinifigManagerComponent.Instance.GetAllUnlockedMinifigs().Values.Where(data =>
			{
				MinifigGearTierInfo info = MinifigManagerComponent.Instance.GetMinifigGearInfo(data.StoreId, data.Growth.Gear.Level);
				if (info != null)
				{
					List<KeyValuePair<MinifigGear.Slots, string>> gear = info.Gears.Where(x => x.Value == gearId).ToList();
					for (int i = 0; i < gear.Count; i++)
					{
						if (!data.Growth.Gear.IsGearEquipped(gear[i].Key)) { return true; }
					}
					return false;
				}
				return false;
			}).Select(data => data.StoreId);
			return minifigs.ToList();
		}

		/// <summary>
		/// Gets the gear stats of the provided gear
		/// </summary>
		public static GearStats GetGearStats(string gearId) => GameDatabase.Instance.MinifigGearStats.FirstOrDefault(x => x.Key == gearId).Value;
    }
}
