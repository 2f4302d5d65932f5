/*
 * Builds a collectible's display clip from the icon, backer and tier images the game database
 * gives for a store id. The images are laid out at the large size inside IconContainer, which is
 * then scaled down to the chosen ClipSize. An optional amount label, a nine-slice backer under a
 * single-line text field, can be added, replaced or removed later and uses the same scale. The
 * fixed Name lets placeholder helpers find and remove the clip.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface;

namespace Game
{
    public class CollectibleClip : DisplayObjectContainer
    {
        /// <summary>
        /// Placeholder utilities look children up by this name to find and remove a clip swapped in
        /// earlier.
        /// </summary>
        public const string kClipName = "Collectible";
        public enum ClipSize
        {
            Small,
            Medium,
            Large
        }
        
        public CSBitmap Icon { get; private set; }
        public CSBitmap Backer { get; private set; }
        public CSBitmap Tier { get; private set; }
        public SwfInterface.SwfMovieClip IconContainer { get; private set; } = new SwfInterface.SwfMovieClip();

        public ClipSize SizeId { get; private set; }

        public const float kSmallBackerSize = 80.0f;
        public const float kMedBackerSize = 89.0f;
        public const float kLargeBackerSize = 120.0f;
        
        public const float kLargeIconSize = 110.0f;
        
        public const float kBaseIconYOffset = -12.0f;
        public const float kBaseTierYOffset = 62.0f;
        public const float kBaseAmountBackerOffset = 98.0f;

        private const string kAmountBackerIconURI = "Menus/images/common/ui_text_backer_dark.png";
        private const string kAmountBackerHighlightIconURI = "Menus/images/common/ui_text_backer_green.png";
        
        public const float kAmountBackerMinWidth = 70.0f;
        public const float kTextYOffset = -4.0f;

        /// <summary>
        /// Scale for the whole layout, which is built at the large size: Small gives 80/120 ≈
        /// 0.667, Medium 89/120 ≈ 0.742 and Large 1.
        /// </summary>
        protected float SizePercentage => GetBackerSize() / kLargeBackerSize;

        public CSNineSlice AmountBacker { get; private set; }
        public CSTextfield AmountTF { get; private set; }

        public CollectibleClip(string storeId, ClipSize sizeId)
        {
            var dbase = GameDatabase.Instance;
            SetupClip(dbase.GetItemImage(storeId), dbase.GetItemBackerImage(storeId), dbase.GetItemTierImage(storeId), sizeId);
            Name = kClipName;
        }

        private void SetupClip(string iconPath, string backerPath, string tierPath, ClipSize sizeId)
        {
            // SizeId must be set before SizePercentage is read at the end of this method, because
            // that scale is derived from it.
            this.SizeId = sizeId;
            Icon = new CSBitmap(iconPath);
            Backer = new CSBitmap(backerPath);
            Tier = new CSBitmap(tierPath);

            // Only the widths are set; copying ScaleX into ScaleY keeps each image's aspect ratio.
            Backer.Width = kLargeBackerSize;
            Icon.Width = kLargeIconSize;
            Icon.ScaleY = Icon.ScaleX;
            Backer.ScaleY = Backer.ScaleX;

            // Icon and tier are centred on the backer; the icon's bottom sits 12 units above the
            // large backer height, and the tier sits at a fixed height.
            Icon.X = (Backer.Width / 2) - (Icon.Width / 2);
            Icon.Y = kBaseIconYOffset + ((kLargeBackerSize - Icon.Height));
            Tier.X = (Backer.Width / 2) - (Tier.Width / 2);
            Tier.Y = kBaseTierYOffset;
            
            IconContainer.AddChild(Backer);
            IconContainer.AddChild(Icon);
            IconContainer.AddChild(Tier);
            IconContainer.ScaleX = IconContainer.ScaleY = (SizePercentage);

            AddChild(IconContainer);
        }
        
        public void AddAmount(int amount, bool highlight = false)
        {
            AddAmount(amount, 0, highlight);
        }

        /// <summary>
        /// With a positive total the text becomes an "amount / total" markup string whose amount is
        /// coloured one way once it reaches total and another way below it, so 3 of 5 gets the
        /// second colour. A total of zero or less shows only the formatted amount.
        /// </summary>
        public void AddAmount(int amount, int total = 0, bool highlight = false)
        {
            string stringAmount = GameApplication.Instance.World.GetLocalization().FormatNumber(amount);
            string finalTF = stringAmount;
            if (total > 0)
            {
                string stringTotal = GameApplication.Instance.World.GetLocalization().FormatNumber(total);
                finalTF = string.Format("<font color='#{0:X6}'>{1}</font> / {2}", amount >= total ? 0x13FF7D : 0xFF4B00, stringAmount, stringTotal);
            }
            AddAmount(finalTF, highlight);
        }
        
        public void AddAmount(string amountText, bool highlight = false)
        {
            // Removing the earlier label first means repeated calls replace the amount instead of
            // stacking labels.
            RemoveAmount();
            AmountBacker = new CSNineSlice(highlight ? kAmountBackerHighlightIconURI : kAmountBackerIconURI);
            AmountTF = new CSTextfield(18, "Montserrat-SemiBold", highlight ? (uint)0x13FF7D : (uint)0xFFFFFF)
            {
                Width = 200,
                VAlign = TextFormatVAlign.Middle,
                MaxLines = 1,
                IsLocalized = false,
                Alpha = highlight ? 0.5f : 1,
            };
            AmountTF.SetText(amountText);
            
            // Field and backer grow with the measured text but never below 70: text 40 wide gives
            // 70 for both, and text 80 wide gives 90 for the field and 92 for the backer.
            AmountTF.Width = GameMath.Max(kAmountBackerMinWidth, AmountTF.TextWidth + 10);
            AmountBacker.Resize(GameMath.Max(kAmountBackerMinWidth, AmountTF.TextWidth + 12), AmountBacker.Height);
            
            // The offset scales with the clip, so a Medium clip puts the backer at 98 × 0.742 ≈
            // 72.7; both pieces are centred on IconContainer's width.
            AmountBacker.Y = kBaseAmountBackerOffset * SizePercentage;
            AmountBacker.X = IconContainer.Width / 2 - AmountBacker.Width / 2;
            
            AmountTF.Y = AmountBacker.Y - (AmountTF.Height - AmountBacker.Height) / 2 + kTextYOffset;
            AmountTF.X = IconContainer.Width / 2 - AmountTF.Width / 2;

            AddChild(AmountBacker);
            AddChild(AmountTF);
        }

        public void RemoveAmount()
        {
            RemoveChild(AmountBacker);
            RemoveChild(AmountTF);
            AmountBacker?.Dispose();
            AmountTF?.Dispose();
        }

        private float GetBackerSize()
        {
            switch (SizeId)
            {
                case ClipSize.Small:
                    return kSmallBackerSize;
                case ClipSize.Medium:
                    return kMedBackerSize;
                case ClipSize.Large:
                    return kLargeBackerSize;
            }
            // Any value outside the three cases falls back to the small size.
            return kSmallBackerSize;
        }
    }
}
