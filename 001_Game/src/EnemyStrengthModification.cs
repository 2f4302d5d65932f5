/*
 * Enemy strength tiers Normal, Elite and Boss, numbered 0 to 2.
 */
namespace Game
{
    public enum EnemyStrengthModification
    {
        Normal,
        Elite,
        Boss
    }
}
