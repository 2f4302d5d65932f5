namespace Game
{
    /// <summary>
    /// Used to populate GachaUnboxingManager tables from cms
    /// </summary>
    public class GachaTableEntry
    {
        /// <summary>
        /// Defaults of -1 mark fields that the cms data did not set.
        /// </summary>
        public string Id { get; set; } = string.Empty;
        /// <summary>
        /// Dictates the chance of an item appearing in a Shop Lootbox method. Higher weight elements will have higher percent chances
        /// of being chosen relative to the other elements in the method
        /// </summary>
        public int Weight { get; set; } = -1;
        /// <summary>
        /// Count of the item granted when this entry is picked.
        /// </summary>
        public int Quantity { get; set; } = -1;
        /// <summary>
        /// Does nothing for lego-box
        /// </summary>
        public int MultiplierMin { get; set; } = -1;
        /// <summary>
        /// Does nothing for lego-box
        /// </summary>
        public int MultiplierMax { get; set; } = -1;
        public uint VFX { get; set; } = 0;

        public GachaTableEntry() { }

        /// <summary>
        /// Copy constructor; all fields are value types or strings, so the copy shares nothing
        /// mutable with the source.
        /// </summary>
        public GachaTableEntry(GachaTableEntry entry)
        {
            Id = entry.Id;
            Weight = entry.Weight;
            Quantity = entry.Quantity;
            MultiplierMin = entry.MultiplierMin;
            MultiplierMax = entry.MultiplierMax;
            VFX = entry.VFX;
        }
    }
}
