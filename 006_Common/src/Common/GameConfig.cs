namespace Common {
    /// <summary>
    /// Client side copy of cap values to identify when currencies are capped
    /// </summary>
    public static class GameConfig {
        /// <summary>
        /// These copy server-side caps. If the server values change, these must be changed to
        /// match.
        /// </summary>
        public const long kMaxMotivation = 100;
        public const long kMaxImagination = 100;
    }

    public interface ISoundManager {
        /// <summary>
        /// soundLabel is expected to be a label like SoundFile.Label.
        /// </summary>
        void PlayUISound(string soundLabel);
    }
}
