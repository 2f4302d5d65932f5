/*
 * Configures a divider row in the shop. It shows the row's title. For the Bundles and Gems
 * categories, it also selects a frame with a suffixed name and fills a one-line disclaimer whose
 * backer is widened to fit the text.
 */
using SwfInterface;

namespace Game.Components.UI.Menus.Shop
{
    public class DividerController : ShopItemController
    {
        internal override string Frame
        {
            get
            {
                // Adds the suffix under the same category test that Setup uses to fill the
                // disclaimer, so the two tests must change together.
                if (Data.Category == StoreType.Bundles || Data.Category == StoreType.Gems)
                    return base.Frame + "_disclaimer";
                return base.Frame;
            }
        }

        public DividerController(StoreItemData data) : 
            base(data, ItemType.Divider)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        { 
            base.Setup(isCategoryPromo);

            Target.DividerTF?.SetText(Data.Title);

            if (Data.Category == StoreType.Bundles || Data.Category == StoreType.Gems)
            {
                Target.Disclaimer.TF.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
                Target.Disclaimer.TF.Multiline = false;
                Target.Disclaimer.TF.SetText(Localization.STORE.STORE_COSTS_REAL_MONEY);
                // Adds the text's left offset twice to pad both sides equally: text at X 10 and
                // 200 wide gives a 220-wide backer.
                Target.Disclaimer.BG.ResizeWidth(Target.Disclaimer.TF.Width + Target.Disclaimer.TF.X * 2);
            }
        }
    }
}
