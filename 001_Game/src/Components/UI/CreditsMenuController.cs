/*
 * Shows an auto-scrolling credits list built from Json/Credits.json. OnSetupView calls
 * SetupCreditsList, which captures the player alias, the DLC bundle version and the client
 * version, then loads and parses the JSON into CreditGroup entries. It then configures a vertical
 * list whose length is the number of groups. OnItemSet fills each reused list item from its group:
 * names are stacked as subtitles, and a group with an idType shows its title beside the matching
 * runtime value instead of its info text. OnFocusIn sets the freemium bar title before the base
 * focus handling runs.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Newtonsoft.Json.Linq;
using SwfInterface;
using SwfInterface.Credits;
using UserInterface;
using lannelia;
using System.Text;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfCreditsMenuView))]
    public class CreditsMenuController : MenuController
    {
        private SwfCreditsMenuView mView;
        private List<CreditGroup> mCreditItems;

        private const string kUserID = "userID";
        private const string kClientID = "clientID";
        private const string kDLCVersion = "version";
        
        private string mAlias;
        private string mClientVersion;
        private uint mVersion;
        /// <summary>
        /// One entry per JSON object. ID holds the idType key read by GetIdFromType, and ParseJson
        /// always creates People, even when there are no names.
        /// </summary>
        public struct CreditGroup
        {
            public string Title;
            public string Info;
            public string ID;
            public List<string> People;
        }
        private CreditsList CreditsList => mView?.CreditsList;

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfCreditsMenuView;
            mCreditItems = new List<CreditGroup>();

            SetupCreditsList();

            // Anchoring.
            mView.Anchor(HorizontalAnchor.LEFT, 0);
            mView.Anchor(VerticalAnchor.TOP, 0);

            var uiRoot = UIRootNode.Instance.ScaledBounds;
            // Stretches the backer to the full scaled UI root.
            mView.Backer.Size = new Vector2(uiRoot.Width, uiRoot.Height);
        }

        protected override void OnFocusIn()
        {
            SetupFreemiumBar();
            base.OnFocusIn();
        }

        protected override void OnFocusOut()
        {
            base.OnFocusOut();
        }

        private void SetupFreemiumBar()
        {
            FreemiumBarController fbc = FreemiumBarController.Instance;
            if (fbc != null)
            {
                fbc.TransitionTo(Localization.ENTRY.TITLE_CREDITS, FreemiumBarVisualState.Standard);
            }
        }

        private void SetupCreditsList()
        {
            var gameConfig = OizysManager.Instance.CreationSettings.GetGameConfig();
            mAlias = PlayerProfile.Instance.Alias;
            mVersion = DLCManager.Instance.BundleVersion;
            mClientVersion = gameConfig.Version;
            
            // Parsing has to come before DataLength is set below, because the list length is the
            // parsed group count.
            LoadAndParseJson();

            CreditsList.Init(typeof(SwfInterface.Credits.CreditsListItem), new VerticalLayout() { VSpacing = 0f });
            CreditsList.OnItemSet += OnItemSet;
            CreditsList.AutoScroll = true;
            // The list scrolls itself backward in 10 px moves without snapping to items.
            CreditsList.ScrollDirection = ListScrollingDirection.Backward;
            CreditsList.MoveDistancePx = 10;
            CreditsList.List.Snap = false;
            CreditsList.DataLength = mCreditItems.Count;

            // Size and anchoring.
            var uiRoot = UIRootNode.Instance.ScaledBounds;
            // Fills the height from the list's top edge to the bottom of the scaled root.
            CreditsList.ResizeHeight(uiRoot.Height - CreditsList.Y, true);
            Game.Utils.LayoutUtils.LegoAnchor(CreditsList.List, HorizontalAnchor.CENTER, 0, true);
        }

        private void OnItemSet(Ixtarex.Engine.UI.Flash.Display.MovieClip clip, int index)
        {
            var item = clip as CreditsListItem;

            // Items are reused, so their subtitles are cleared and rebuilt. Each name sits 25 px
            // below the previous one; three names land at Y 0, 25 and 50.
            item.SubTitles.RemoveAllChildren();
            var subTitleEntryY = 0f;
            if (mCreditItems[index].People != null)
            {
                foreach (var person in mCreditItems[index].People)
                {
                    var subTitle = new CreditsListItemSubTitleTextField();
                    subTitle.Text = person.ToString(); // Not localized.
                    subTitle.Y = subTitleEntryY;
                    item.SubTitles.AddChild(subTitle);
                    subTitleEntryY += 25f;
                }
            }

            var hasId = !string.IsNullOrEmpty(mCreditItems[index].ID);
            // Info counts as shown only when there is no ID, because an ID group's description
            // shows the ID line instead.
            var hasInfo = !hasId && !string.IsNullOrEmpty(mCreditItems[index].Info);
            var hasTitle = !string.IsNullOrEmpty(mCreditItems[index].Title);
            var hasPpl = mCreditItems[index].People?.Count > 0;

            // Workaround - clipping described description is required, otherwise it will squish the title in ActionScript.
            (item.TitleTF.RawTextField as Textfield).AntiSpillType = AntiSpillType.None;
            (item.DescriptionTF.RawTextField as Textfield).AntiSpillType = AntiSpillType.None;

            string strId = string.Empty;

            if (hasId)
            {
                strId = GetIdFromType(mCreditItems[index].ID); //Not Localized
                item.TitleTF.SetText(string.Empty);
                // The title and the resolved value are both written into the description field,
                // and the title field is left empty.
                item.DescriptionTF.SetText("<font size='26' color='#8BF3EF'>{0}</font>  {1}", mCreditItems[index].Title, strId);
            }
            else
            {
                item.TitleTF.SetText(mCreditItems[index].Title);
                item.DescriptionTF.SetText(mCreditItems[index].Info);
            }            

            // The title is narrowed to 350 px when names are listed beside it, and is 684 px
            // otherwise.
            item.TitleTF.RawTextField.Width = (hasPpl ? 350 : 684);
            // The description drops 10 px below the lower of the title and the subtitles only when
            // info appears with a title or names; otherwise it starts at the title's Y. Example:
            // title at Y 0 with height 40 and subtitles at Y 50 with height 75 give 135.
            var resultY = (hasInfo && (hasTitle || hasPpl)) ? GameMath.Max(item.TitleTF.Y + item.TitleTF.Height, item.SubTitles.Y + item.SubTitles.Height) + 10 : item.TitleTF.Y;
            item.DescriptionTF.Y = resultY;
        }

        /// <summary>
        /// Maps an idType key to a value captured in SetupCreditsList; unknown keys give an empty
        /// string.
        /// </summary>
        private string GetIdFromType(string idType)
        {
            switch (idType)
            {
                case kUserID:
                    return mAlias;
                case kClientID:
                    return mClientVersion;
                case kDLCVersion:
                    return mVersion.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A missing file or an unreadable or empty stream only logs an error and leaves
        /// mCreditItems empty, so the list gets zero items. Otherwise the whole stream is read into
        /// memory and decoded as UTF-8 before parsing.
        /// </summary>
        private void LoadAndParseJson()
        {         
            JArray root = new JArray();

            var filename = "Json/Credits.json";
            if (GlfStream.Exists(filename))
            {
                using (var stream = AssetStream.OpenRead(filename))
                {
                    if (stream.CanRead && stream.Length > 0)
                    {
                        var bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        string utf8Json = Encoding.UTF8.GetString(bytes);

                        root = Ixtarex.Util.Json.LoadArray(utf8Json);

                        stream.Close();

                        ParseJson(root);
                    }
                    else
                    {
                        LogUtils.Error("FAILED TO LOAD CREDITS JSON");
                    }
                }
            }
            else
            {
                LogUtils.Error("CREDITS JSON DOESN'T EXIST!");
            }
        }

        /// <summary>
        /// Each array element is cast to JObject. Missing title, info or idType keys leave those
        /// fields null, and every entry in names is stored as a string.
        /// </summary>
        private void ParseJson(JArray json)
        {
            foreach (JObject jsonContent in json) 
            {
                CreditGroup currentSection = new CreditGroup();

                currentSection.Title = jsonContent["title"]?.ToString();
                currentSection.Info = jsonContent["info"]?.ToString();
                currentSection.People = new List<string>();
                currentSection.ID = jsonContent["idType"]?.ToString();

                JArray jsonNames = jsonContent["names"] as JArray;
                if (jsonNames != null)
                {
                    jsonNames.ForEach(person => currentSection.People.Add(person.ToString()));
                }
                
                mCreditItems.Add(currentSection);
            }
        }
    }
}
