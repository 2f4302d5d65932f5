/*
 * Declares a comparison callback that takes two Asset values and returns a bool.
 */
namespace Manhattan
{
    public delegate bool AssetSorter(Asset i_first, Asset i_second);
}
