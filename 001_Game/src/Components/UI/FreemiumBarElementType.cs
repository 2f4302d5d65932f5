/*
 * Lists freemium bar entries, with Separator mixed among the currency and energy kinds;
 * SoftCurrency is 0.
 */
namespace Game.Components.UI
{
    public enum FreemiumBarElementType
    {
        SoftCurrency,
        HardCurrency,
        PvPCurrency,
        GuildCurrency,
        BinCurrency,
        Energy,
        BinEnergy,
        EventEnergy,
        Separator
    }
}
