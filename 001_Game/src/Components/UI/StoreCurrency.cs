/*
 * Names store currencies; None is 0, so it is the default.
 */
using Ixtarex.Collections;

namespace Game.Components.UI
{
    public enum StoreCurrency
    {
        None,
        SoftCurrency,
		PvPCurrency,
        GuildCurrency,
		BinCurrency,
		HardCurrency,
        Cash
    }
}
