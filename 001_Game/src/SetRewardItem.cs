/*
 * A set reward entry: item, amount, pick weight with a default of 1, key-item flag, and points of
 * interest.
 */
using Ixtarex.Util;
using Common;

namespace Game
{
    public class SetRewardItem
    {
        public int PointsOfInterest { get; set; } = 0;
        public string Item { get; set; } = "";
        public uint Amount { get; set; } = 0;
        public float Weight { get; set; } = 1.0f;
        public bool IsKeyItem { get; set; } = false;
    }
}
