/*
 * Declares five achievement unlock categories, numbered implicitly from Tutorial = 0 to Challenge
 * = 4.
 */
namespace Game
{
    public enum AchievementUnlockCategory
    {
        Tutorial,
        Main,
        Dailies,
        Guild,
        Challenge,
    }
}
