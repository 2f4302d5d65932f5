/*
 * Groups one stat's index, its old, current and new values, and a percent with its increment.
 */
namespace Game.Components.UI
{
    internal struct StatTickData
    {
        public int StatIndex;
        public int OldStatValue;
        public int CurrentStatValue;
        public int NewStatValue;
        public float Percent;
        public float PercentIncrement;
    }
}
