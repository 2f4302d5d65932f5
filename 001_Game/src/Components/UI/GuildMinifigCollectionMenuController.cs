/*
 * Lists the player's unlocked minifigs that carry FilterRoleTag and are not hidden-tagged as
 * non-playable, and shares the tapped one with the player's guild for that role. A tap records
 * SelectedMinifigId and sends the minifig to the server. On success it stores the returned guild
 * data, raises OnMinifigSelected with the id and role tag, and counts one shared-minifig
 * achievement. SetListItem reads SelectedMinifigId to draw the chosen card at half alpha.
 */
using Game.Components.UI.Data;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.MinifigCollectionMenuView;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfMinifigCollectionMenuView))]
    public class GuildMinifigCollectionMenuController : MinifigCollectionMenuController
    {
        /// <summary>
        /// The tag a minifig must have to be listed. It is also sent to the server as the role the
        /// shared minifig fills.
        /// </summary>
        public string FilterRoleTag { get; set; } = string.Empty;
        /// <summary>
        /// Raised only after the server accepts the share, with the minifig id first and
        /// FilterRoleTag second.
        /// </summary>
        public event Action<string, string> OnMinifigSelected;
        public string SelectedMinifigId { get; set; } = string.Empty;
        /// <summary>
        /// Replaces the base list with these five tags, one of them the literal "Pirates".
        /// </summary>
        public override IReadOnlyList<string> IgnoredFilterTags
        {
            get;protected set;
        } = new List<string>() {
            MinifigTags.kMinifigsTag,
            MinifigTags.kPlaceholderTag,
            "Pirates",
            MinifigTags.kBuilderTag,
            MinifigTags.kExplorerTag
        };
        protected override void OnSetupView(IUIView view)
        {
            base.OnSetupView(view);
        }

        /// <summary>
        /// Builds one entry per unlocked minifig that passes the role and playability checks,
        /// carrying its key and Growth. A null unlocked list yields an empty result rather than an
        /// exception.
        /// </summary>
        protected override List<CollectionMinifigUIData> GetMinifigListData()
        {
            var returnList = new List<CollectionMinifigUIData>();
            var mfList = PlayerProfile.Instance.UnlockedMinifigs;
            if (mfList == null)
                return returnList;

            mfList.ForEach(mf =>
            {
                // Both tests must pass: the minifig has the role tag, and its hidden tags do not
                // include the non-playable tag.
                if (mf.Value.HasTag(FilterRoleTag) && !mf.Value.GetHiddenTags().Contains(MinifigTags.kNonPlayableTag))
                {
                    var cmufdata = new CollectionMinifigUIData(mf.Key)
                    {
                        Growth = mf.Value.Growth
                    };
                    returnList.Add(cmufdata);
                }
            });

            return returnList;
        }

        protected override void AddGenericFilters()
        {
            // Adds a single filter category with one option per AllFilterList entry; each option
            // uses the filter as both Category and Value, with its localized name as the label.
            mFilterPopup.AddFilterCategory(AllFilterList.Select(filter => new FilterSortData() { Category = filter, Value = filter, NameLoc = filter.GetLoc() }).ToList());
        }

        protected override void SetListItem(MinifigCollectionCardMovieClip item, int dataIndex)
        {
            base.SetListItem(item, dataIndex);
            // The card's parent is cast to CollectionMinifigButton, so every card shown in this
            // list must sit inside one.
            CollectionMinifigButton collectionMinifigButton = (CollectionMinifigButton)item.Parent;

            item.GotoAndStop(MinifigAssembleAnimationController.kInitFrameLabel);

            // The entry for the selected minifig is drawn at half alpha, while the minifig picture
            // inside it stays at full alpha.
            if (SelectedMinifigId == mFilteredListMfs[dataIndex].StoreId)
            {
                item.Minifig.Alpha = 1;
                item.Alpha = 0.5f;
            }

            // Hides both button states and clears the button text, so cards in this menu show no
            // button label.
            collectionMinifigButton.BtnReg.Visible = collectionMinifigButton.BtnHighlight.Visible = false;
            collectionMinifigButton.BtnTF.SetText(string.Empty);
            item.Minifig.Alpha = 1;
        }

        /// <summary>
        /// Answers true for every input event; it is passed to the hook created in OnListTap for
        /// the duration of the server call.
        /// </summary>
        protected bool InputOverride(InputEvent e)
        {
            return true;
        }

        protected override async void OnListTap(MovieClip sender, int index)
        {
            // The id comes from the filtered list at the tapped index, so it matches the card the
            // player sees.
            string newSelectedMf = mFilteredListMfs[index].StoreId;
            if (!string.IsNullOrEmpty(newSelectedMf))
            {
                // Taps on an empty id, or on an id the player has not unlocked, do nothing.
                if (PlayerProfile.Instance.UnlockedMinifigs.ContainsKey(newSelectedMf))
                {
                    // Set before the request, so the id stays selected whichever way the response
                    // goes.
                    SelectedMinifigId = newSelectedMf;
                    GameSoundManager.Instance.PlaySound("play_menu_confirm");
                    // The hook is created just before the await and disposed right after it
                    // returns.
                    InputManager.InputHook hook = new InputManager.InputHook(InputOverride, 51, GameApplication.Instance.World);

                    var resp = await TorNetServerManager.Instance.AddSharedMinifig(TorNetServerManager.Instance.MyGuildData.GroupId, FilterRoleTag, PlayerProfile.Instance.UnlockedMinifigs[newSelectedMf]);
                    hook.Dispose();
                    hook = null;
                    
                    // On failure no guild data is stored, no event is raised and no achievement is
                    // counted.
                    if (resp.IsSuccess)
                    {
                        TorNetServerManager.Instance.MyGuildData = resp.GuildData;
                        OnMinifigSelected?.Invoke(newSelectedMf, FilterRoleTag);
                        AchievementManager.Instance.UpdateAchievements(ActivitySubType.SharedMinifig, 1, null, true);
                    }
                }
            }
        }
    }
}
