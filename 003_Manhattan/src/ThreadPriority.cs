/*
 * Five priorities from Highest at 0 to Lowest at 4, bracketed by First and Last.
 */
namespace Manhattan
{
    public enum ThreadPriority
    {
        First = Highest,
        Highest = 0,
        High = 1,
        Normal = 2,
        Low = 3,
        Lowest = 4,
        Last = Lowest,
    }
}
