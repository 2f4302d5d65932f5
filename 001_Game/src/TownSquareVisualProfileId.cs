/*
 * NONE is last at 8, so an unset value reads as BLEAK, not NONE.
 */
namespace Game
{
    public enum TownSquareVisualProfileId
    {
        BLEAK,
        BLEAK_NO_TREE1,
        BLEAK_NO_TREE2,
        DAWN,
        DAWN_NO_ROCK,
        DAWN_NO_ROCK2,
        SUNNY,
        FINAL,
        NONE,
    }
}
