/*
 * Declares a predicate that takes one Asset and returns a bool.
 */
namespace Manhattan
{
    public delegate bool AssetSelector(Asset i_candidate);
}
