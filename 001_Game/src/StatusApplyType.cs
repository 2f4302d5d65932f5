/*
 * Three outcomes of applying a status: Failed 0, Resisted 1, Applied 2.
 */
namespace Game
{
    public enum StatusApplyType
    {
          Failed
        , Resisted
        , Applied
    }
}
