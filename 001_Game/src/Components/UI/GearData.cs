/*
 * Value-type pair of a gear item and an int held in Required.
 */
using Ixtarex.Templates;

namespace Game.Components.UI
{
    internal struct GearData
    {
        public GearItem Item;
        public int  Required;
    }
}
