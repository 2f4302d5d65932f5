/*
 * Numbers five file states from 0 to 4, with First and Last marking the ends.
 */
namespace Manhattan
{
    public enum FileType
    {
        First = PartialDownload,
        PartialDownload = 0,
        FullDownload = 1,
        Decompressed = 2,
        Installed = 3,
        MetaData = 4,
        Last = MetaData,
    }
}
