/*
 * Three slot sizes, valued Small 0, Medium 1 and Large 2 by declaration order.
 */
namespace Game
{
    public enum SlotSize
    {
          Small
        , Medium
        , Large
        
    }
}
