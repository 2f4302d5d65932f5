/*
 * Names two installation methods, with First and Last aliasing values 0 and 1.
 */
namespace Manhattan
{
    public enum InstallationMethod
    {
        First = Iris,
        Iris = 0,
        AppleODR = 1,
        Last = AppleODR,
    }
}
