/*
 * Tutorial action that replaces the Bundles store contents with one tutorial item built from
 * ItemStoreId, CurrencyType and Cost, then ends at once. Create builds a single-price offline item
 * with an amount of 1 and the "tutorial" category, and passes it to StoreManagerComponent as the
 * only entry, in slot 0.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using UserInterface;
using Game.Components;
using Game.Components.UI;
using Common;
using lannelia;
using Newtonsoft.Json;
using Ixtarex;
using LorsaRa;

namespace Game
{
    [Component("Tutorial/Action/TutorialShopOverrideAction")]
    public class TutorialShopOverrideAction : TutorialAction
    {
        public string ItemStoreId { get; set; }

        public StoreCurrency CurrencyType { get; set; }

        public int Cost { get; set; }

        protected override void Create()
        {
            //Setup the offline item
            OfflineItemsSystem.OfflineItem item = new OfflineItemsSystem.OfflineItem();
            item.name = ItemStoreId;
            item.prices = new OfflineItemsSystem.OfflinePrice[] { new OfflineItemsSystem.OfflinePrice() };
            item.prices[0].price = Cost;
            // The currency enum's member name is stored as the price's currency string.
            item.prices[0].currency = CurrencyType.ToString();
            item.amount = 1;
            item.categories = new string[] { "tutorial" };

            // Override the store item
            StoreManagerComponent sm = StoreManagerComponent.Instance;
            // The dictionary is built once and captured by the deferred handler, so each ready
            // event passes the same slot-0 list.
            Dictionary<int, List<OfflineItemsSystem.OfflineItem>> temp = new Dictionary<int, List<OfflineItemsSystem.OfflineItem>>() { { 0, new List<OfflineItemsSystem.OfflineItem> { item } } };
            // If the store is not ready, the override is deferred to OnStoreInitialized. The handler is
            // never unsubscribed, so every ready event repeats it.
            if (sm.IsStoreInitialized)
            {
                sm.OverrideOfflineStoreItems(StoreType.Bundles, temp);
            }
            else
            {
                sm.OnStoreInitialized += () =>
                {
                    sm.OverrideOfflineStoreItems(StoreType.Bundles, temp);
                };
            }

            // EndAction runs right away, whether the override has happened or is still waiting for
            // the store.
            EndAction();
        }

        public override void Destroy()
        {

        }
    }
}
