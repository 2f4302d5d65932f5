/*
 * Three scheduling placements numbered 0 to 2, with no First or Last aliases.
 */
namespace Manhattan
{
    public enum SchedulingPolicy
    {
        PushFront = 0,
        PushNext = 1,
        PushBack = 2,
    }
}
