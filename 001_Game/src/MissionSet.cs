/*
 * Describes reward grants. Reward holds a store ID, an amount and a first-time flag, and converts
 * to a RewardInfo. SetReward adds a weight and a key-item flag for set rewards.
 */
namespace Game
{
    public class Reward
    {
        public string StoreID { get; private set; } = string.Empty;

        public uint Amount { get; private set; } = 0;

        public bool FirstTime { get; private set; }

        public Reward(string storeID, uint amt, bool first = false)
        {
            StoreID = storeID;
            Amount = amt;
            FirstTime = first;
        }

        /// <summary>
        /// Builds a new RewardInfo each call, with StoreID becoming its Key.
        /// </summary>
        public RewardInfo ToInfo()
        {
            RewardInfo info = new RewardInfo();
            info.Key = StoreID;
            info.ActualAmount = Amount;
            info.FirstTimeReward = FirstTime;
            return info;
        }
    }

    public class SetReward : Reward
    {
        public bool IsKeyItem { get; private set; }
        public float Weight { get; private set; }

        /// <summary>
        /// Amount and first-time flag go through the base constructor. Weight and the key-item flag
        /// are kept only here.
        /// </summary>
        public SetReward(string storeID, uint amt, float weight, bool isKeyItem = false, bool first = false) : base(storeID, amt, first)
        {
            Weight = weight;
            IsKeyItem = isKeyItem;
        }
    }
}
