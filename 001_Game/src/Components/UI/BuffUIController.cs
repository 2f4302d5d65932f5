/*
 * Wraps one status-effect icon clip. The constructor styles the stack text and swaps in the
 * effect's icon image, and the Amount and Duration setters update the stack label and the turn
 * counter. The stats HUD keeps one of these per effect type and adds Icon to its view.
 */
using SwfInterface;
using SwfInterface.APCharacterStats;
using static UserInterface.UIUtils;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Filters;

namespace Game.Components.UI {
    public class BuffUIController {

        public StatusEffectType Type { get; private set; }
        public Modifiers Icon { get; private set; } = new Modifiers();

        private const string kImagePath = "Menus/images/actionphase/";

        /// <summary>
        /// Starts at 1, so setting 1 on a new controller leaves the label as created.
        /// </summary>
        private int mAmount = 1;
        public int Amount {
            get {
                return mAmount;
            }
            set {
                if(mAmount != value) {
                    mAmount = value;
                    // Stack text shows only above 1. Example: 3 formats MULTIPLIER_AMOUNT with 3,
                    // and 1 clears the text.
                    Icon.TF.SetText(mAmount > 1 ? Localization.ENTRY.MULTIPLIER_AMOUNT : string.Empty, mAmount);
                }
            }
        }

        private int mDuration;
        public int Duration {
            get {
                return mDuration;
            }
            set {
                if(mDuration != value) {
                    mDuration = value;
                    Icon.CounterTF.SetText(mDuration > 1 ? mDuration.ToString() : string.Empty);
                    // The counter text and its background show only for durations above 1.
                    Icon.CounterBG.Visible = mDuration > 1;

                    // CounterBG and then CounterTF are moved to the top, which leaves the text
                    // above its background and both above the icon.
                    Icon.SetChildIndex(Icon.CounterBG, Icon.NumChildren - 1);
                    Icon.SetChildIndex(Icon.CounterTF, Icon.NumChildren - 1);
                }
            }
        }

        /// <summary>
        /// data must not be null, because Type is read from it first. The image is swapped only
        /// when an icon name is set.
        /// </summary>
        public BuffUIController(StatusEffectComponent data) {
            Type = data.Type;
            Icon.TF.UpdateFilter(new DropShadowFilter(0, 0, 3f, false));
            string uiIconName = data?.UISettings?.IconName;
            if (!string.IsNullOrEmpty( uiIconName)) {
                Icon.Placeholder.SwapImage(uiIconName, MovieClipScaleMode.ConstrainAll);
            }
        }

        public BuffUIController(ActiveStatusEffect effect) : this(effect.Data) {
            // Duration starts at 0, so a zero duration here leaves the counter untouched.
            Duration = effect.Duration;
        }
    }
}
