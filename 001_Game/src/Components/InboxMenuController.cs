using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Localization;
using Ixtarex.Engine.UI.Controls;
using SwfInterface;
using SwfInterface.Inbox;
using Common;
using Game.Components.UI;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface;
using Game.Components.Notifications;
using Ixtarex.Engine.UI.Flash.Display;
using System.Text.RegularExpressions;
using Ixtarex.Util;
using Game.Utils;

namespace Game.Components
{
    /// <summary>
    /// Controller for the inbox screen: owns every loaded message, the list of those currently
    /// shown (read or unread) and one item controller per message id that draws its row.
    /// </summary>
    [AssociatedView(typeof(SwfInboxMenuView))]
    public class InboxMenuController : MenuController
    {
        public event Action<InboxMessageData> OnMessageRead;
        public event Action OnAllMessagesRead;

        private SwfInboxMenuView mView;
        private NoMessagesBubble mNoMessagesBubble;
        private DisplayedMessageType mCurrentlyDisplayedType;

        List<InboxMessageData> mAllMessages = new List<InboxMessageData>();
        List<InboxMessageData> mDisplayedMessages;

        private InboxBottomBarController mBottomBarController;
        private InboxMessageController mMessageBarController;

        private Dictionary<string, InboxMessageItemController> mItemControllers = new Dictionary<string, InboxMessageItemController>();

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfInboxMenuView;
            mView.LegoAnchor(HorizontalAnchor.Left, 20);
            mView.LegoAnchor(VerticalAnchor.Top, 100);

            SetupMessageBubble();
            InitList();
            InitBottomBar();
            InitMessageBar();
            ResizeAllElements();
        }

        float mTimeKeeper = 0f;

        /// <summary>
        /// Starts on the unread tab and loads messages without waiting; the list fills in when the
        /// server call returns, so callers must not expect messages right after this returns.
        /// </summary>
        public void Init()
        {
            mCurrentlyDisplayedType = DisplayedMessageType.Unread;
            MoreAsync.FireAndForgetTask(AsyncGetMessages());
        }

        /// <summary>
        /// Expiry labels are refreshed at most about twice a second rather than every frame, since
        /// each refresh formats a time string per row.
        /// </summary>
        public void Update()
        {
            mTimeKeeper += GameApplication.Instance.World.DeltaTime.Seconds;
            if (mTimeKeeper > 0.5f)
            {
                mTimeKeeper = 0f;
                mItemControllers.Values.ForEach(c => c.TryUpdate());
            }
        }

        public void Cleanup()
        {
            mBottomBarController?.Cleanup();
            mBottomBarController = null;

            mMessageBarController?.Cleanup();
            mMessageBarController = null;

            mItemControllers.Clear();
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mNoMessagesBubble);
            mNoMessagesBubble = null;
        }

        public void Refresh() => DisplayMessagesOfType(mCurrentlyDisplayedType, false);

        /// <summary>
        /// Looks the message up by id, so a copy with a matching id also works; an unknown id only
        /// asserts and does nothing. Callbacks fire before the flag is cleared, so listeners still
        /// see the message as unread.
        /// </summary>
        public void MarkAsRead(InboxMessageData data, bool triggerCallbacks = false)
        {
            var messageData = mAllMessages.FirstOrDefault(m => m.Id == data.Id);
            LogUtils.Assert(messageData != null, $"Unable to message message with id -> { data?.Id }");
            if (messageData != null)
            {
                if (triggerCallbacks)
                {
                    OnMessageRead?.Invoke(messageData);
                }
                messageData.Unread = false;
                DisplayItem(messageData);
            }
        }

        /// <summary>
        /// With force set, every message is returned whether read or readable.
        /// </summary>
        public List<InboxMessageData> GetAllUnread(bool force = false)
        {
            return mAllMessages.Where(m => (m.Unread && m.CanRead()) || force).ToList();
        }

        /// <summary>
        /// Publishes one "new" notification entry per unread message; an empty inbox publishes an
        /// empty list, which clears the badge.
        /// </summary>
        public void UpdateNotifications()
        {
            var data = new CloneableList<ItemIdNotificationData>();
            foreach(var message in mAllMessages)
            {
                if(message.Unread)
                {
                    var itemData = new ItemIdNotificationData
                    {
                        ID = message.Id,
                        State = NotificationState.New,
                    };
                    data.Add(itemData);
                }
            }
            NotificationManager.Instance?.Set(NotificationType.NewsUpdated, data);
        }

        void SetupMessageBubble()
        {
            mNoMessagesBubble = new NoMessagesBubble();
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mNoMessagesBubble);
            mNoMessagesBubble.LegoAnchor(VerticalAnchor.Bottom, 0);
            mNoMessagesBubble.LegoAnchor(HorizontalAnchor.Right, 0);
            mNoMessagesBubble.TF.VAlign = TextFormatVAlign.Top;
            mNoMessagesBubble.Visible = false;
        }

        /// <summary>
        /// Negative spacing makes rows overlap by 15 units; only one row can be selected at a time.
        /// </summary>
        void InitList()
        {
            var verticalLayout = new VerticalLayout
            {
                VSpacing = -15
            };

            mView.List.Init(typeof(ListItem), verticalLayout);
            mView.List.List.MaxSelectableItems = 1;
            mView.List.OnItemDeselected += OnMailDeselected;
            mView.List.OnItemSelected += OnMailSelected;
            mView.List.OnItemSet += OnListItemData;
        }

        void InitBottomBar()
        {
            mBottomBarController = new InboxBottomBarController();
            mBottomBarController.OnTypeChanged += OnDisplayedMailTypeChanged;
            mBottomBarController.OnAllRead += OnAllReadButtonPressed;
        }

        void InitMessageBar()
        {
            mMessageBarController = new InboxMessageController();
            mMessageBarController.OnRewardClaimed += OnMessageButtonPressed;
        }

        /// <summary>
        /// The list takes 58% of the screen width less a 20-unit margin and the safe-area insets;
        /// the message panel gets the rest. List height runs from 100 units below the top down to
        /// the bottom bar's top edge. Example: a 1000x600 screen with no insets and the bar at
        /// y=520 gives a 560 wide, 420 high list.
        /// </summary>
        void ResizeAllElements()
        {
            var insets = LayoutUtils.GetInsets();

            var screenBounds = UIRootNode.Instance.ScaledBounds;
            float width = screenBounds.Width * 0.58f - 20 - insets.Left - insets.Right;
            mBottomBarController.Resize(width);

            // The mask is removed before resizing and added back after, so it is rebuilt at the
            // new bounds.
            mView.List.RemoveMask();
            mView.List.OuterBounds = new Rectangle(0, 0, width, screenBounds.Height - 100 - (screenBounds.Height - mBottomBarController.View.Y));
            mView.List.List.InnerBounds = mView.List.OuterBounds;
            mView.List.AddMask();
            mView.List.RefreshCurrent();
            mMessageBarController.Resize(screenBounds.Width - screenBounds.Width * 0.58f - 20, mView.List.OuterBounds.Height);
        }

        void DisplayMessagesOfType(DisplayedMessageType type, bool triggerBottomBar = true)
        {
            switch (type)
            {
                case DisplayedMessageType.Read:
                    DisplayReadMessages();
                    break;
                case DisplayedMessageType.Unread:
                    DisplayUnreadMessages();
                    break;
                default:
                    LogUtils.Warning($"{type} not supported.");
                    break;
            }
            if (triggerBottomBar)
                mBottomBarController.SetRadio(type.ToString());
        }

        void OnDisplayedMailTypeChanged(string type)
        {
            if (Enum.TryParse<DisplayedMessageType>(type, out var inboxType))
            {
                mCurrentlyDisplayedType = inboxType;
                DisplayMessagesOfType(inboxType, false);
            }
        }

        void OnAllReadButtonPressed()
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            OnAllMessagesRead?.Invoke();
        }

        /// <summary>
        /// Claim handler: plays the claim sound only for unread messages, a redirect overrides it
        /// with the confirm sound, and purchase items are granted here only when the server has not
        /// already granted them.
        /// </summary>
        void OnMessageButtonPressed(InboxMessageData data)
        {
            var sound = "play_menu_select";
            if (data.Unread)
            {
                sound = "play_menu_achievement_claim";
                OnMessageRead?.Invoke(data);
                // Redraws the row as selected and updates the panel; the unread flag itself is
                // cleared by whoever handles the read event.
                UpdateItem(data, true);
                DisplayItem(data);
            }
            if (data is NewsFeedMessageData && !string.IsNullOrEmpty((data as NewsFeedMessageData).Redirect))
            {
                LogUtils.Info("Attempting Redirect to -> " + (data as NewsFeedMessageData).Redirect);
                global::OizysManager.Instance.ProcessRedirect((data as NewsFeedMessageData).Redirect);
                sound = "play_menu_confirm";
            }
            if(data is IAPTransactionMessageData && !(data as IAPTransactionMessageData).ClaimedServerSide)
            {
                var transactionData = data as IAPTransactionMessageData;
                var profile = PlayerProfile.Instance;
                if(profile != null)
                {
                    // Each item tuple is an item id and an amount; with no player profile nothing
                    // is granted.
                    foreach (var item in transactionData.Items)
                    {
                        profile.InventoryData.AddItem(item.Item1, item.Item2);
                    }
                }
            }
            GameSoundManager.Instance.PlaySound(sound);
        }

        #region List

        void OnListItemData(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            var listItem = sender as ListItem;
            var datum = mDisplayedMessages.ElementAt(index);
            UpdateItem(listItem, datum, mView.List.List.SelectedIndex == index);
        }

        /// <summary>
        /// Selecting reports a read only for messages that are unread and readable, then redraws
        /// the row and shows the message in the panel.
        /// </summary>
        void OnMailSelected(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            var item = mView.List.GetItemAtDataIndex(index) as ListItem;
            var data = mDisplayedMessages[index];
            if (data.Unread && data.CanRead())
            {
                OnMessageRead?.Invoke(data);
            }
            UpdateItem(item, data, true);
            DisplayItem(data);
        }

        void OnMailDeselected(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            var item = sender as ListItem;
            var data = mDisplayedMessages[index];
            UpdateItem(item, data, false);
        }

        /// <summary>
        /// A message not in the displayed list gives index -1; the list then returns no row and
        /// nothing is redrawn.
        /// </summary>
        void UpdateItem(InboxMessageData data, bool selected)
        {
            var index = mDisplayedMessages.IndexOf(data);
            var item = mView.List.GetItemAtDataIndex(index) as ListItem;
            UpdateItem(item, data, selected);
        }

        /// <summary>
        /// Rows whose message has no controller, or with no row, are skipped silently.
        /// </summary>
        void UpdateItem(ListItem item, InboxMessageData data, bool selected)
        {
            if (item != null && mItemControllers.TryGetValue(data.Id, out var controller))
                controller.Apply(item, selected);
        }

        void DisplayItem(InboxMessageData data)
        {
            mMessageBarController.SetData(data);
        }

        /// <summary>
        /// Draws one message into a list row and keeps that row so the expiry label can be
        /// refreshed later; rows are recycled, so Apply must be called again whenever a row is
        /// reused.
        /// </summary>
        class InboxMessageItemController
        {
            InboxMessageData mData;
            ListItem mTarget;
            SwfScrollableList mListParent;

            Ixtarex.Engine.LocalizationComponent mLocComponent;

            public InboxMessageItemController(SwfScrollableList listParent, InboxMessageData data)
            {
                mListParent = listParent;
                mData = data;
                mLocComponent = GameApplication.Instance.World.GetLocalization();
            }

            public void Apply(ListItem target, bool selected)
            {
                Clean(target);
                mTarget = target;
                if (mTarget != null && !mTarget.IsDisposed)
                {
                    float listWidth = mListParent.OuterBounds.Width;
                    mTarget.BG.ResizeWidth(listWidth);
                    mTarget.BGSelected.ResizeWidth(listWidth);
                    // The right bar sits 28 units in from the list's right edge; the title may run
                    // 50 units past the bar's left edge, the description stops 20 units short of
                    // it.
                    mTarget.RightBar.X = listWidth - target.RightBar.Width - 28;

                    mTarget.TitleTF.Width = mTarget.RightBar.X - mTarget.TitleTF.X + 50;
                    mTarget.DescTF.Width = mTarget.RightBar.X - mTarget.DescTF.X - 20;

                    mTarget.BG.Visible = !selected;
                    mTarget.BGSelected.Visible = selected;

                    // Messages with items show the item icon while unread instead of the plain
                    // unread marker; read messages show the read marker either way.
                    if (mData.Items.Count > 0)
                    {
                        mTarget.Read.Visible = !mData.Unread;
                        mTarget.Items.Visible = mData.Unread;
                        mTarget.Unread.Visible = false;
                    }
                    else
                    {
                        mTarget.Read.Visible = !mData.Unread;
                        mTarget.Items.Visible = false;
                        mTarget.Unread.Visible = mData.Unread;
                    }

                    mTarget.TitleTF.SetText(mData.Title);
                    TruncateText(mTarget.DescTF, GameApplication.Instance.World.GetLocalization().FormatString(mData.Message));

                    mTarget.TitleTF.Alpha = mData.Unread ? 1 : 0.5f;
                    mTarget.DescTF.Alpha = mData.Unread ? 1 : 0.5f;

                    var creationDate = DateTimeUtil.FromEpoch(mData.Created);
                    mTarget.RightBar.CreationDateTF.IsLocalized = false;
                    mTarget.RightBar.CreationDateTF.SetText(creationDate.ToString("MM/dd/yyyy"));
                }
            }

            /// <summary>
            /// Messages with no expiry (zero or less) get an empty label; otherwise the text is
            /// only reset when it changes, to avoid relayout every tick.
            /// </summary>
            public void TryUpdate()
            {
                if (mTarget != null && !mTarget.IsDisposed)
                {
                    if (mData.Expiration > 0)
                    {
                        var expireDate = Ixtarex.Util.DateTimeUtil.FromEpoch(mData.Expiration);
                        var newString = mLocComponent?.FormatString(ENTRY.EXPIRES, (expireDate - ServerTimeManager.GetInstance().GetCurrentTime()).ToHumanReadableString(true));
                        if (mTarget.RightBar.ExpiresInTF.Text != newString)
                        {
                            mTarget.RightBar.ExpiresInTF.IsLocalized = false;
                            mTarget.RightBar.ExpiresInTF.SetText(newString);
                        }
                    }
                    else
                    {
                        mTarget.RightBar.ExpiresInTF.SetText(string.Empty);
                    }
                }
            }

            private void Clean(ListItem target)
            {
            }

            /// <summary>
            /// Measuring line count needs the text field on the executing thread, so calls from
            /// elsewhere are posted back to it.
            /// </summary>
            void TruncateText(SwfTextfield target, string text)
            {
                if (GameApplication.Instance.Context.IsOnExecutingThread)
                {
                    target.IsLocalized = false;
                    target.AntiSpillType = AntiSpillType.None;
                    target.SetText(text);
                    var numberOfLines = target.RawTextField.NumLines;
                    if (numberOfLines > 1)
                    {
                        // Markup tags are removed before cutting, so a cut never lands inside a
                        // tag. Keeps the first line's length minus 5 characters to leave room for
                        // the ellipsis; a first line of 5 characters or fewer keeps up to 25 more
                        // instead. Example: a 40-character first line keeps 35 characters plus
                        // "...".
                        var charCount = target.RawTextField.LineMetrics[0].CharCount;
                        var striped = Regex.Replace(text, "<.*?>", string.Empty);
                        string newText;
                        if (charCount > 5)
                            newText = striped.Substring(0, Math.Min(charCount - 5, striped.Length));
                        else
                            newText = striped.Substring(0, Math.Min(charCount + 25, striped.Length));
                        target.SetText(newText + "...");
                    }
                }
                else
                {
                    GameApplication.Instance.Context.Post((x) => TruncateText(target, text), null);
                }
            }

        }

        #endregion

        #region Filtering data

        IEnumerable<InboxMessageData> GetUnreadMessages() => mAllMessages.Where(msg => msg.Unread);

        IEnumerable<InboxMessageData> GetReadMessages() => mAllMessages.Where(msg => !msg.Unread);

        #endregion


        #region Server
        /// <summary>
        /// Newest first; with any messages the first row is selected, which shows it in the panel.
        /// An empty list clears the panel and shows the empty-tab bubble.
        /// </summary>
        void DisplayReadMessages()
        {
            mDisplayedMessages = GetReadMessages().OrderByDescending(msg => msg.Created).ToList();
            mView.List.DataLength = mDisplayedMessages.Count();
            if (mView.List.DataLength > 0)
            {
                mView.List.List.SelectedIndex = 0;
                mNoMessagesBubble.Visible = false;
            }
            else
            {
                mMessageBarController.Clear();
                mNoMessagesBubble.Visible = true;
                mNoMessagesBubble.TF.SetText(ENTRY.INBOX_NO_READ_MESSAGES);
            }
        }

        void DisplayUnreadMessages()
        {
            mDisplayedMessages = GetUnreadMessages().OrderByDescending(msg => msg.Created).ToList();
            mView.List.DataLength = mDisplayedMessages.Count();
            if (mView.List.DataLength > 0)
            {
                mView.List.List.SelectedIndex = 0;
                mNoMessagesBubble.Visible = false;
            }
            else
            {
                mMessageBarController.Clear();
                mNoMessagesBubble.Visible = true;
                mNoMessagesBubble.TF.SetText(ENTRY.INBOX_NO_UNREAD_MESSAGES);
            }
        }

        /// <summary>
        /// Replaces the whole message set and always switches back to the unread tab, updating the
        /// bottom bar radio to match.
        /// </summary>
        void UpdateMessages(List<InboxMessageData> messages)
        {
            mAllMessages = messages;
            DisplayMessagesOfType(DisplayedMessageType.Unread, true);
        }

        async System.Threading.Tasks.Task AsyncGetMessages()
        {
            List<InboxMessageData> messages = new List<InboxMessageData>();
            var response = await TorNetServerManager.Instance.RefreshInboxMessages();
            if (response.ResponseCode == TorNetServerManager.ResponseCodes.Success)
            {
                // The screen may have closed while the request was pending; the result is then
                // dropped.
                if (mView == null || mView.IsDisposed) return;
                mItemControllers.Clear();
                foreach (JObject obj in response.messages)
                {
                    try
                    {
                        if (obj.TryGetValue("message_type", out var messageTypeJson))
                        {
                            // The numeric message type picks the concrete class; unknown types
                            // yield null and are dropped.
                            var messageType = (InboxMessageType)(int)messageTypeJson;
                            InboxMessageData message = null;

                            switch (messageType)
                            {
                                case InboxMessageType.SecuredGift:
                                    message = obj.ToObject<SecuredGiftMessageData>();
                                    // Gifts holding any item whose id starts with "reset_" have
                                    // those items stripped before display.
                                    if (message.Items.Exists(tuple => tuple.Item1.StartsWith("reset_")))
                                    {
                                        (message as SecuredGiftMessageData).ClearResetItems();
                                    }
                                    break;
                                case InboxMessageType.NewsFeed:
                                    message = obj.ToObject<NewsFeedMessageData>();
                                    break;
                                case InboxMessageType.MinifigSharingReward:
                                    message = obj.ToObject<MinifigSharingAwardMessageData>();
                                    break;
                                case InboxMessageType.PvpReward:
                                    message = obj.ToObject<PvpRewardMessageData>();
                                    break;
                                case InboxMessageType.MercuryGift:
                                    message = obj.ToObject<MercuryGiftMessageData>();
                                    break;
                                case InboxMessageType.IAPTransaction:
                                    message = obj.ToObject<IAPTransactionMessageData>();
                                    break;
                            }

                            // A duplicate id throws from Add, which the catch below logs, so only
                            // the first message with a given id is kept.
                            if (message != null && message.IsValid())
                            {
                                mItemControllers.Add(message.Id, new InboxMessageItemController(mView.List, message));
                                messages.Add(message);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogUtils.Error("Unable to parse JSON Object. " + e.Message);
                    }
                }
                UpdateMessages(messages);
            }
        }
        #endregion

    }
}
