/*
 * Base trivia entry: required rank, title, description, and locked-text key.
 */
namespace Game
{
    public class TriviaItem
    {
        public int RequiredRank { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string LockedLoc { get; set; } = string.Empty;
    }
}
