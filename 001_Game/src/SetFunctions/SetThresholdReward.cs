/*
 * Describes a reward granted at a threshold. For the Item type, GiveReward adds RewardAmount of
 * RewardId to the player's inventory, while Buff and None grant nothing. GetImage looks up the
 * item's image and falls back to a placeholder path.
 */
namespace Game.SetFunctions {
    public class SetThresholdReward {
        public enum SetRewardType {
            None = 0,
            Item = 1,
            Buff = 2,
        }

        public uint Threshold { get; set; }
        /// <summary>
        /// new SetRewardType() is the zero value, None, so a reward whose type was never set grants
        /// nothing.
        /// </summary>
        public SetRewardType Type { get; set; } = new SetRewardType();
        public string RewardId { get; set; } = "";
        public int RewardAmount { get; set; }

        public SetThresholdReward() { }

        public void GiveReward() {
            OnGiveReward();
        }

        protected void OnGiveReward() {
            // A Buff falls through with no effect, and None has no case at all.
            switch (Type) {
                case SetRewardType.Item:
                    PlayerProfile.Instance.InventoryData.AddItem(RewardId, RewardAmount);
                    break;
                case SetRewardType.Buff:
                    break;
            }
        }

        public string GetImage() {
            // Yields null when no GameDatabase instance exists, which also leads to the
            // placeholder.
            string img = GameDatabase.Instance?.GetItemImage(RewardId);
            if (string.IsNullOrEmpty(img)) {
                img = "Menus/images/common/TempPlaceholder.png";
            }
            return img;
        }
    }
}
