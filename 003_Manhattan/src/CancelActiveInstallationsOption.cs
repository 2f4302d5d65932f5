/*
 * Two cancel options, with First and Last aliasing the lowest and highest values.
 */
namespace Manhattan
{
    public enum CancelActiveInstallationsOption
    {
        First = DoNotCancel,
        DoNotCancel = 0,
        Cancel = 1,
        Last = Cancel,
    }
}
