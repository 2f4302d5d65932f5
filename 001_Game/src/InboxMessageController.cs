/*
 * Builds one MessageBar view and fills it for a single inbox message. The constructor adds the
 * view to the Menu layer and sets up two lists, message text and reward items, whose item
 * callbacks read mData. It then hides the view through SetData(null). SetData stores the message
 * and calls the Format method for its type, which sets visibility, list lengths and button text,
 * then sizes the message area. News-feed headers load asynchronously and are placed only if the
 * message is still current. Tapping the button raises OnRewardClaimed with the current message.
 */
using SwfInterface;
using SwfInterface.Inbox;
using Ixtarex.Engine.UI.Flash.Events;
using System.Collections.Generic;
using lannelia;
using System.Net;
using Newtonsoft.Json;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using System.Threading.Tasks;
using UserInterface;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Components.UI;
using Game.Utils;
using Common;

namespace Game
{
    class InboxMessageController
    {
        /// <summary>
        /// The message on display. It is null while hidden; list callbacks read it, and the header
        /// loader compares it to detect a newer message.
        /// </summary>
        private InboxMessageData mData;
        public event System.Action<InboxMessageData> OnRewardClaimed;
        public MessageBar View { get; private set; }
        public InboxMessageController()
        {
            View = new MessageBar();
            View.Btn.ButtonTap += OnRewardTapped;
            UIRootNode.Instance.AddToLayer(UILayer.Menu, View);
            View.MessageBounds.Init(typeof(MessageBarBodyTextField), new VerticalLayout());
            View.MessageBounds.OnItemSet += OnMessageSet;
            // The message list is told not to snap, so its single text item can be scrolled freely
            // inside the masked area.
            View.MessageBounds.List.Snap = false;
            View.ItemList.Init(typeof(RewardItem), new HorizontalLayout());
            View.ItemList.OnItemSet += OnRewardItemSet;
            // Starts with no data, so the view is hidden until SetData receives a message.
            SetData(null);
        }

        public void Clear()
        {
            mData = null;
            View.Visible = false;
        }

        public void SetData(InboxMessageData data)
        {
            if (data == null)
            {
                Clear();
                return;
            }

            mData = data;
            View.Visible = true;
            // A type without a case gets no per-type formatting; only the view is shown and the
            // resize below runs.
            switch (mData.Type)
            {
                case InboxMessageType.SecuredGift:
                    FormatTuna(mData as SecuredGiftMessageData);
                    break;
                case InboxMessageType.MercuryGift:
                    FormatMercury(mData as MercuryGiftMessageData);
                    break;
                case InboxMessageType.NewsFeed:
                    FormatNewsFeed(mData as NewsFeedMessageData);
                    break;
                case InboxMessageType.MinifigSharingReward:
                    FormatMFSharing(mData as MinifigSharingAwardMessageData);
                    break;
                case InboxMessageType.PvpReward:
                    FormatPvp(mData as PvpRewardMessageData);
                    break;
                case InboxMessageType.IAPTransaction:
                    FormatIAP(mData as IAPTransactionMessageData);
                    break;
            }

            // Later checks override earlier ones, so the item list wins over the button and the
            // button over the background. With BG height 400, button Y 350, list Y 280 and
            // MessageBounds.Y 60, the height is 280-10-60 = 210.
            float height = View.BG.Height - 10;
            if (View.Btn.Visible) height = View.Btn.Y - 10;
            if (View.ItemList.Visible) height = View.ItemList.Y - 10;
            ResizeMessageBounds(height - View.MessageBounds.Y);
        }

        /// <summary>
        /// BG is resized first because the header, button and list positions are derived from it.
        /// The button sits centred 20 above the BG bottom, and the item list 5 above the button.
        /// The message area height is not recomputed here, only its width.
        /// </summary>
        public void Resize(float width, float height)
        {
            View.BG.Resize(width, height - 10);
            View.LegoAnchor(HorizontalAnchor.CENTER, 20, true);
            View.LegoAnchor(VerticalAnchor.MIDDLE, 110, true);

            View.Header.Width = View.BG.Width - 40;
            View.Header.X = 20;

            View.MessageBounds.ResizeWidth(width);

            View.Btn.X = View.BG.X + (View.BG.Width - View.Btn.Width) / 2;
            View.Btn.Y = View.BG.Y + View.BG.Height - View.Btn.Height - 20;

            View.ItemList.Y = View.Btn.Y - View.ItemList.Height - 5;
            View.ItemList.List.Y = View.ItemList.Y;
        }

        public void Cleanup()
        {
            // Only detaches the view from the Menu layer; the event handlers stay attached to the
            // view.
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, View);
        }

        private void FormatTuna(SecuredGiftMessageData data)
        {
            View.Header.Visible = false;
            // The message list holds either one text item or none. Rewards are capped at 5 slots,
            // and beyond that the fifth slot becomes an expand button (see OnRewardItemSet).
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;
            View.ItemList.DataLength = GameMath.Clamp(data.Items.Count, 0, 5);

            // A claim is offered only while unread and with items. Already-read rewards stay
            // visible but at half alpha.
            View.Btn.Visible = data.Items.Count > 0 && data.Unread;
            View.Btn.TF.SetText(Game.Localization.ENTRY.CLAIM_REWARDS);

            View.ItemList.Visible = data.Items.Count > 0;
            View.ItemList.List.Alpha = data.Unread ? 1 : 0.5f;

            // With no header, the message area moves up to where the header would start.
            View.MessageBounds.Y = View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }
        
        private void FormatMercury(MercuryGiftMessageData data)
        {
            View.Header.Visible = false;
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;
            View.ItemList.DataLength = GameMath.Clamp(data.Items.Count, 0, 5);

            View.Btn.Visible = data.Items.Count > 0 && data.Unread;
            View.Btn.TF.SetText(Game.Localization.ENTRY.CLAIM_REWARDS);

            View.ItemList.Visible = data.Items.Count > 0;
            View.ItemList.List.Alpha = data.Unread ? 1 : 0.5f;

            View.MessageBounds.Y = View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }

        private void FormatNewsFeed(NewsFeedMessageData data)
        {
            if (!string.IsNullOrEmpty(data.Asset))
            {
                // The header loader hides the header at once and places the message area only
                // after the image is ready.
                DisplayHeaderImageAsync(data.Asset);
            }
            else
            {
                View.Header.Visible = false;
                View.MessageBounds.Y = View.Header.Y;
                View.MessageBounds.List.Y = View.MessageBounds.Y;
            }
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;

            // The button appears only for a redirect and uses the message's own label. Tapping it
            // still goes through OnRewardClaimed. The item list length is left untouched because
            // the list is hidden.
            View.Btn.Visible = ! string.IsNullOrEmpty(data.Redirect);
            View.ItemList.Visible = false;
            if (View.Btn.Visible) View.Btn.TF.SetText(data.ButtonText);
        }

        private void FormatMFSharing(MinifigSharingAwardMessageData data)
        {
            View.Header.Visible = false;
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;
            View.ItemList.DataLength = GameMath.Clamp(data.Items.Count, 0, 5);

            // Unlike gifts, the button depends only on Unread, and the item list is shown even
            // when it has no items.
            View.Btn.Visible = data.Unread;
            View.Btn.TF.SetText(Game.Localization.ENTRY.CLAIM_REWARDS);

            View.ItemList.Visible = true;
            View.ItemList.List.Alpha = data.Unread ? 1 : 0.5f;

            View.MessageBounds.Y = View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }

        private void FormatPvp(PvpRewardMessageData data)
        {
            View.Header.Visible = false;
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;
            View.ItemList.DataLength = GameMath.Clamp(data.Items.Count, 0, 5);

            View.Btn.Visible = data.Unread;
            View.Btn.TF.SetText(Game.Localization.ENTRY.CLAIM_REWARDS);

            View.ItemList.Visible = true;
            View.ItemList.List.Alpha = data.Unread ? 1 : 0.5f;

            View.MessageBounds.Y = View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }

        private void FormatIAP(IAPTransactionMessageData data)
        {
            View.Header.Visible = false;
            View.MessageBounds.DataLength = string.IsNullOrEmpty(data.Message) ? 0 : 1;
            View.ItemList.DataLength = GameMath.Clamp(data.Items.Count, 0, 5);

            // The button follows Unread alone, but the item list appears only when there are
            // items.
            View.Btn.Visible = data.Unread;
            View.Btn.TF.SetText(Game.Localization.ENTRY.CLAIM_REWARDS);

            View.ItemList.Visible = data.Items.Count > 0;
            View.ItemList.List.Alpha = data.Unread ? 1 : 0.5f;

            View.MessageBounds.Y = View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }

        private async void DisplayHeaderImageAsync(string assetId)
        {
            // Uses the cached file when present and downloads it otherwise. Download errors are
            // logged and not rethrown, and the result of DownloadHeaderImageAsync is not used; the
            // file's existence decides.
            View.Header.Visible = false;
            if (string.IsNullOrEmpty(assetId)) return;

            InboxMessageData requested = mData;
            string localPath = GetAssetPath(assetId);
            try
            {
                if (!File.Exists(localPath)) await DownloadHeaderImageAsync(assetId);
            }
            catch (System.Exception e)
            {
                LogUtils.Error("Error " + e.Message + " while downloading image " + assetId);
            }
            // SetData or Clear may have run during the await. Stopping here keeps a late image off
            // a different message.
            if (mData != requested) return;
            if (File.Exists(localPath))
            {
                View.Header.Visible = true;
                View.Header.SwapImage(GetAssetPath(assetId), UIUtils.MovieClipScaleMode.ConstrainAll);
            }
            else
            {
                LogUtils.Error("Unable to display header image for " + assetId + ".");
            }

            // Header Y 20 and height 100 put the message area at 125. Without a header it starts
            // at the header's Y.
            View.MessageBounds.Y = View.Header.Visible ? View.Header.Y + View.Header.Height + 5 : View.Header.Y;
            View.MessageBounds.List.Y = View.MessageBounds.Y;
        }

        private string GetAssetPath(string assetId)
        {
            // The cache file name depends only on the asset id, so each asset is downloaded at
            // most once while its file exists.
            return GlfStream.CachePath + @"\Splash_" + assetId + ".jpg";
        }

        private async Task<bool> DownloadHeaderImageAsync(string assetId)
        {
            // Asks GaiaSystem for the asset URL, then fetches it with a blocking GetResponse and
            // reads the body as a zip archive. Any non-success response code returns false.
            GaiaRequest resp = await OizysManager.GetSystem<GaiaSystem>().GetAssetURLAsync(assetId);
            if (resp.ResponseCode == GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL)
            {
                string url = resp.GetResponseStr();
                WebRequest req = WebRequest.Create(url);
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {
                    using (ZipArchive archive = new ZipArchive(stream))
                    {
                        // Takes the first entry whose full path contains "splashscreen"; the other
                        // entries are ignored.
                        ZipArchiveEntry entry = archive.Entries.FirstOrDefault(e => e.FullName.Contains("splashscreen"));
                        string localPath = GetAssetPath(assetId);
                        // The file is checked again because ExtractToFile without overwrite throws
                        // if the file exists. true is returned whenever an entry was found, even
                        // if extraction failed and was only logged.
                        if (entry != null && !File.Exists(localPath))
                        {
                            try { entry.ExtractToFile(localPath); }
                            catch (System.Exception e) { LogUtils.Error("Error " + e.Message + " while extracting image " + assetId);  }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void ResizeMessageBounds(float height)
        {
            // The mask is removed before the bounds change and added back afterwards, so it
            // matches the new rectangle. The width is the BG width less the same 40 used for the
            // header.
            View.MessageBounds.RemoveMask();
            View.MessageBounds.OuterBounds = new Rectangle(0, 0, View.BG.Width - 40, height);
            View.MessageBounds.List.InnerBounds = View.MessageBounds.OuterBounds;
            View.MessageBounds.AddMask();
            View.MessageBounds.RefreshCurrent();
        }

        private void OnMessageSet(MovieClip sender, int index)
        {
            if (mData == null) return;
            var tf = sender as MessageBarBodyTextField;
            // Autofit makes the whole message text fit the single field.
            tf.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            tf.SetText(mData.Message);
        }

        private void OnRewardItemSet(MovieClip sender, int index)
        {
            var item = sender as RewardItem;
            // With more than 5 items, the last slot (index 4) becomes the expand button. With 7
            // items, slots 0–3 show items 0–3 and slot 4 expands. With exactly 5 items, slot 4
            // shows the fifth item.
            if (index == 4 && mData.Items.Count > 5)
            {
                item.ExpandBtn.Visible = true;
                item.Placeholder.Visible = false;
                // Removing the handler before adding it keeps a reused item clip from stacking
                // duplicate handlers.
                item.ExpandBtn.ButtonTap -= OnExpandRewards;
                item.ExpandBtn.ButtonTap += OnExpandRewards;
            }
            else
            {
                item.ExpandBtn.Visible = false;
                item.Placeholder.Visible = true;
                var reward = mData.Items.ElementAt(index);
                // Item1 names the collectible and Item2 gives the amount drawn on it.
                CollectibleClipUtils.SwapCollectibleClipWithAmount(item.Placeholder, reward.Item1, reward.Item2);
            }

        }

        private void OnExpandRewards(object sender, System.EventArgs e)
        {
            // The popup lists every reward, including those already shown. Amounts are cast to
            // uint and each Reward gets false as its third argument.
            var rewards = new List<Reward>();
            mData.Items.ForEach(tuple =>
            {
                var r = new Reward(tuple.Item1, (uint)tuple.Item2, false);
                rewards.Add(r);
            });
            new ItemListPopupController(rewards).PushQueued();
        }

        private void OnRewardTapped(object sender, System.EventArgs e)
        {
            if (mData != null) OnRewardClaimed?.Invoke(mData);
        }
    }
}
