using Common;
namespace Game
{
    /// <summary>
    /// Stores power's stat and its multiplier
    /// </summary>
    public class AttributePowerWeight
    {
        /// <summary>
        /// Which minifig attribute this weight applies to when power is computed.
        /// </summary>
        public MinifigAttributeId Stat { get; set; }
        /// <summary>
        /// Multiplier applied to the attribute named by Stat.
        /// </summary>
        public float Mod { get; set; }
    }
}
