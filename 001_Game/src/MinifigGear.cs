/*
 * Serializable gear state for a minifig: a level starting at 1 and a bit mask recording which of
 * six slots hold equipped gear. Upgrading raises the level and calls Reset on the mask. The
 * calculator reads Level and IsGearEquipped to pick gear bonuses.
 */
using Common;
using Newtonsoft.Json;

namespace Game
{
    public class MinifigGear
    {
        /// <summary>
        /// Short JSON keys; the private mask is serialized through its JsonProperty attribute.
        /// </summary>
        [JsonProperty("lv")]
        public int Level { get; set; } = 1;

        [JsonProperty("sl")]
        private BitMask<Slots> mGearSlot;

        public enum Slots
        {
            One,
            Two,
            Three,
            Four,
            Five,
            Six
        }

        public enum SlotState
        {
            Empty,
            Complete,
            Equippable,
            Craftable,
            LockedCraftable,
            LockedEquippable
        }

        public void SetGearSet(Slots slot) => SetGearSet(slot, true);

        public void SetGearSet(Slots slot, bool isSet)
        {
            mGearSlot.Set(slot, isSet);
        }

        public bool IsGearEquipped(Slots slot) => mGearSlot.IsSet(slot);

        public bool IsGearSetComplete() => mGearSlot.IsComplete();

        public void Upgrade()
        {
            Level++;
            mGearSlot.Reset();
        }

        public MinifigGear Copy()
        {
            // The copy gets Level and the mask through plain assignment.
            MinifigGear copy = new MinifigGear()
            {
                Level = Level,
                mGearSlot = mGearSlot
            };

            return copy;
        }
    }
}
