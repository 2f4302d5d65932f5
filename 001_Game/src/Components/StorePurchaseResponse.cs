/*
 * Result codes for a store purchase attempt, with fixed integer values.
 */
namespace Game.Components
{
    public enum StorePurchaseResponse
    {
        Success = 0,
        InsufficientCurrency = 1,
        AlreadyPurchased = 2,
        NotFound = 3,
    }
}
