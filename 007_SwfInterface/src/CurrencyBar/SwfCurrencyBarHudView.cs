/*
 * Declares the currency bar view in Flash/CurrencyBar.swf. Its fields are four StatTextField
 * fields, a hard currency text field, a buy button and a nine-slice background, all typed with the
 * bare subclasses below. Only the view class carries SwfAsset.
 */
using Common;
using UserInterface;

namespace SwfInterface.CurrencyBar
{
    [SwfAsset("Flash/CurrencyBar.swf")]
    public class SwfCurrencyBarHudView : HudView
    {
        public StatTextField Stat1TF;
        public StatTextField Stat4TF;
        public StatTextField Stat2TF;
        public StatTextField Stat3TF;
        public HardCurrencyTextField HardCurrencyTF;
        public BuyCurrencyButton HardCurrencyButton;
        public BackgroundNineSlice Background;
    }

    public class BackgroundNineSlice : SwfNineSlice { }

    public class BuyCurrencyButton : SwfButtonSimple { }

    public class StatTextField : SwfTextfield { }

    public class HardCurrencyTextField : SwfTextfield { }
}
