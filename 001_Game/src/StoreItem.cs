/*
 * A store entry with id, currency, cost, quantity, localization keys and image URI. These default
 * to empty or zero.
 */
namespace Game
{
    public class StoreItem
    {
        public string Id { get; set; } = string.Empty;
        public string Currency { get; set; } = string.Empty;
        public uint Cost { get; set; } = 0;
        public uint Quantity { get; set; } = 0;
        public string Loc { get; set; } = string.Empty;
        public string LocDesc { get; set; } = string.Empty;

        public string ImageURI { get; set; } = string.Empty;
    }
}
