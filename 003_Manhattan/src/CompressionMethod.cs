/*
 * Names two compression methods, with First and Last bracketing the range 0 to 1.
 */
namespace Manhattan
{
    public enum CompressionMethod
    {
        First = None,
        None = 0,
        Lzma = 1,
        Last = Lzma,
    }
}
