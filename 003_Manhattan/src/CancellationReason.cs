/*
 * Numbers four cancellation reasons, with First and Last aliasing values 0 and 3.
 */
namespace Manhattan
{
    public enum CancellationReason
    {
        First = None,
        None = 0,
        Explicit = 1,
        TOCUpdate = 2,
        Terminating = 3,
        Last = Terminating,
    }
}
