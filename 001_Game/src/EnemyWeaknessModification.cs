/*
 * Enemy weakness tiers Normal, Minion and Weak, numbered 0 to 2.
 */
namespace Game
{
    public enum EnemyWeaknessModification
    {
        Normal,
        Minion,
        Weak
    }
}
