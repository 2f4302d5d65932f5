/*
 * Two GameItem types that differ only in the image folder set by kFilePath. The pack item also
 * carries ChildId.
 */
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    public class StoreIAPItem : GameItem
    {
        protected override string kFilePath { get => "Menus/images/resources/currency/"; }

    }

    public class StorePackItem : GameItem
    {
        protected override string kFilePath { get => "Menus/images/hud/gachaMenu/"; }

        public string ChildId { get; set; }
    }
}
