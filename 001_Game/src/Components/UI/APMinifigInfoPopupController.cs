/*
 * Shows a popup with one minifig's details: its name, tags, card stats, owned abilities and the
 * status effects now on it. SetData must run first. It stores the minifig, its growth data and the
 * effects, grouping effects of the same type into one stacked entry. When the view arrives,
 * OnSetupView anchors it, hooks up closing and builds every section. Picking an ability button
 * fills the ability header and the one-item description list, and both scrolling lists share the
 * same fading scroll bar logic. Popping the view clears the stored data and raises OnDestroyed.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Common;
using SwfInterface;
using SwfInterface.APMinifigInfoPopupView;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;
using static UserInterface.TagUtils;
using Game.Localization;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfAPMinifigInfoPopupView))]
    public class APMinifigInfoPopupController : PopupController
    {
        #region Constants
        /// <summary>
        /// Tween tags for the two scroll bars, so that each list's fade-out tweens can be cancelled
        /// on their own.
        /// </summary>
        private const int kAbilityDescriptionTag = 358792;
        private const int kStatusEffectsTag = 357346;
        #endregion

        #region Fields
        private SwfAPMinifigInfoPopupView mView;
        private MinifigItem mMfItem;
        private MinifigGrowth mGrowth;
        /// <summary>
        /// Grouped effects, one entry per effect type, in the order each type first appears; list
        /// item index i reads entry i.
        /// </summary>
        private List<StackableActiveEffect> mAllStatusEffects;
        /// <summary>
        /// Pairs each owned ability with its rank; only ranks above zero are kept. Button indices,
        /// radio child indices and this list's indices all match.
        /// </summary>
        private List<KeyValuePair<MinifigAbilityItem, int>> mOwnedAbilities;
        /// <summary>
        /// Text of the ability currently selected; the description list's single item shows it.
        /// </summary>
        private string mAbilityInfoText = string.Empty;
        /// <summary>
        /// Tag clips added to the view, kept so they can be removed before the tags are rebuilt.
        /// </summary>
        private List<TagClip> mTags = new List<TagClip>();
        
        public event Action OnDestroyed;
        #endregion

        #region Properties
        public CloseButton CloseButton { get { return this.mView.CloseBtn; } }

        /// <summary>
        /// These view-backed properties return null until OnSetupView has stored the view.
        /// </summary>
        public MinifigCardMovieClip MinifigCard { get { return this.mView?.MinifigCard; } }

        public AbilityBar AbilityBar { get { return this.mView?.Abilities; } }

        public AbilityDescriptionList AbilityDescriptionList { get { return this.mView?.AbilityDescriptionList; } }

        public StatusEffectsList StatusEffectsList { get { return this.mView?.StatusEffectsList; } }
        #endregion

        #region Method
        /// <summary>
        /// Ability i is paired with AbilityRanks[i]. With abilities [A, B, C] and ranks [2, 0],
        /// only (A, 2) is kept: B has rank 0 and C has no rank entry.
        /// </summary>
        public void SetData(MinifigItem mfItem, MinifigGrowth mfGrowth, List<ActiveStatusEffect> allStatusEffects)
        {
            this.mMfItem = mfItem;
            this.mGrowth = mfGrowth;
            // A null effect list becomes an empty one, so the status list and its count code can
            // always read mAllStatusEffects.
            this.mAllStatusEffects = allStatusEffects != null ? this.GetBuffStacks(allStatusEffects) : new List<StackableActiveEffect>();

            this.mOwnedAbilities = new List<KeyValuePair<MinifigAbilityItem, int>>();
            List<MinifigAbilityItem> tmpAbilities = mfItem.Abilities.Values.ToList();
            for (int i = 0; i < tmpAbilities.Count; i++)
            {
                if (mGrowth.AbilityRanks.Count() > i && mGrowth.AbilityRanks[i] > 0)
                {
                    this.mOwnedAbilities.Add(new KeyValuePair<MinifigAbilityItem, int>(tmpAbilities[i], mGrowth.AbilityRanks[i]));
                }
            }
        }

        protected override void OnSetupView(IUIView view)
        {
            // The popup is built here rather than in SetData, because building needs the view, and
            // SetupPopup also needs SetData's values.
            this.mView = view as SwfAPMinifigInfoPopupView;
            this.mView.Anchor(HorizontalAnchor.CENTER, 0.0f);
            this.mView.Anchor(VerticalAnchor.MIDDLE, 0.0f);
            this.mView.Pop += this.OnViewPopped;
            this.mView.OverlayCloseable = true;

            this.CloseButton.ButtonTap += this.OnCloseButtonTap;
            
            SetupPopup();
        }

        private void SetupPopup()
        {
            // Returns without building if SetData has not run or the view is gone, which leaves
            // the popup unfilled.
            if (mMfItem == null || mGrowth == null || mView == null || mView.IsDisposed) return;

            mView.TitleTF.SetText(mMfItem.MinifigNameLoc);
            mView.StatusEffectsTitleTF.SetText(ACTIONPHASE.STATUS_EFFECTS);
            PopulateTags(mMfItem.Tags);
            
            SetMinifigCardData();
            // SetAbilities runs before the description list is set up. Selecting the first ability
            // can store mAbilityInfoText, which SetupAbilityDescriptionList then shows when it
            // fills its single item.
            SetAbilities();
            SetupAbilityDescriptionList();
            SetupStatusEffectsList();
        }

        private void SetupAbilityDescriptionList()
        {
            // The list holds a single text item that scrolls as a whole, so snapping to item
            // boundaries is turned off.
            AbilityDescriptionList.Init(typeof(AbilityDescriptionTextField), new VerticalLayout(), true);
            AbilityDescriptionList.List.Snap = false;
            AbilityDescriptionList.OnItemSet += this.OnAbilityDescriptionListItemSet;
            AbilityDescriptionList.OnScroll += (e) => OnListScroll(this.mView.AbilityDescriptionScrollBar, kAbilityDescriptionTag, e);
            AbilityDescriptionList.OnIdle += () => OnListIdle(this.mView.AbilityDescriptionScrollBar, kAbilityDescriptionTag);
            AbilityDescriptionList.ListPadding = new ListPadding(top: 0.0f, bottom: 6.0f, left: 0.0f, right: 0.0f);
            AbilityDescriptionList.RemoveMask();
            // Gradient stops are fractions of the list height. A 120-unit list gives 0.05, so
            // content fades over 6 units at the top and at the bottom.
            float maskSize = 6.0f / AbilityDescriptionList.Height;
            AbilityDescriptionList.AddGradientMask(new[] { 0.0f, maskSize, 1.0f - maskSize, 1.0f });
            
            UpdateAbilityDescriptionListCount();
        }

        private void SetupStatusEffectsList()
        {
            StatusEffectsList.Init(typeof(BuffItemMovieClip), new VerticalLayout(), true);
            StatusEffectsList.OnItemSet += this.OnStatusEffectsListItemSet;
            StatusEffectsList.OnScroll += (e) => OnListScroll(this.mView.StatusEffectsScrollBar, kStatusEffectsTag, e);
            StatusEffectsList.OnIdle += () => OnListIdle(this.mView.StatusEffectsScrollBar, kStatusEffectsTag);
            StatusEffectsList.ListPadding = new ListPadding(top: 6.0f, bottom: 6.0f, left: 0.0f, right: 0.0f);
            StatusEffectsList.RemoveMask();
            // Same gradient mask as the description list, but 12 units deep; a 240-unit list gives
            // stops 0, 0.05, 0.95 and 1.
            float maskSize = 12.0f / StatusEffectsList.Height;
            StatusEffectsList.AddGradientMask(new[] { 0.0f, maskSize, 1.0f - maskSize, 1.0f });

            UpdateStatusEffectsListCount(this.mAllStatusEffects.Count);
        }

        /// <summary>
        /// While scrolling, any pending fade is cancelled and the bar is shown at full opacity,
        /// tracking the scroll percent.
        /// </summary>
        private void OnListScroll(SwfMovieClip scrollBar, int tweenTag, CSScrollEventArgs obj)
        {
            TweenMax.KillAllByTag(tweenTag);
            scrollBar.Alpha = 1;
            UpdateScrollBarPosition(scrollBar, obj.Percent);
        }

        private void OnListIdle(SwfMovieClip scrollBar, int tweenTag)
        {
            TweenMax.KillAllByTag(tweenTag);
            // Once scrolling stops, the bar fades to transparent after a delay. A scroll before
            // then cancels the fade through the shared tag.
            TweenLite.To(scrollBar, 500, new TweenLiteArgs() { Delay = 500, Alpha = 0.0f }, tweenTag);
        }

        private void UpdateAbilityDescriptionListCount()
        {
            // The description list always has exactly one item; its text height sets the size of
            // the scroll bar thumb.
            AbilityDescriptionList.DataLength = 1;

            AbilityDescriptionScrollBar scrollBar = this.mView.AbilityDescriptionScrollBar;
            ScrollbarNineSlice bar = scrollBar.Bar;
            ScrollbarBG bg = scrollBar.BG;

            AbilityDescriptionTextField item = AbilityDescriptionList.GetItemAtDataIndex(0) as AbilityDescriptionTextField;
            if (item == null) return;

            float maxHeight = AbilityDescriptionList.Height - (AbilityDescriptionList.ListPadding.Top + AbilityDescriptionList.ListPadding.Bottom);
            // Visible height over text height. A 120-unit list minus 6 units of bottom padding is
            // 114, and 228 units of text gives 0.5, so the thumb is half the track.
            float ratio = GameMath.Clamp01(maxHeight / item.RawTextField.TextHeight);
            float ratio2 = AbilityDescriptionList.Height / AbilityDescriptionList.GetDisplayedItems().GetAlignmentBounds().Height;
            // The smaller of the two ratios sets the thumb size.
            bar.ResizeHeight(GameMath.Min(ratio, ratio2) * bg.Height);

            // Reads as (ratio is a number and not 1) or ratio2 < 0.98. The bar shows when the text
            // overflows or the shown content is taller than the list.
            scrollBar.Visible = !float.IsNaN(ratio) && ratio != 1.0f || ratio2 < 0.98;
            scrollBar.Alpha = 1;
            // A new count or new text resets the thumb to the top.
            UpdateScrollBarPosition(scrollBar, 0);
        }

        private void UpdateStatusEffectsListCount(int dataLength)
        {
            StatusEffectsList.DataLength = dataLength;

            StatusEffectsScrollBar scrollBar = this.mView.StatusEffectsScrollBar;
            ScrollbarNineSlice bar = scrollBar.Bar;
            ScrollbarBG bg = scrollBar.BG;

            // Shown items over total items; 3 shown of 6 gives 0.5. The NaN test covers a ratio
            // that is not a number.
            float ratio = GameMath.Clamp01((float)StatusEffectsList.GetDisplayedItems().Count() / dataLength);
            float ratio2 = StatusEffectsList.Height / StatusEffectsList.GetDisplayedItems().GetAlignmentBounds().Height;
            bar.ResizeHeight(GameMath.Min(ratio, ratio2) * bg.Height);
            scrollBar.Visible = !float.IsNaN(ratio) && ratio != 1.0f || ratio2 < 0.98;
            scrollBar.Alpha = 1;
            UpdateScrollBarPosition(scrollBar, 0);

            // The placeholder message appears only when there are no effects; otherwise it is
            // blanked.
            this.mView.NoEffectsTF.SetText(dataLength == 0 ? "No active status effects" : string.Empty);
        }

        private void UpdateScrollBarPosition(SwfMovieClip scrollBar, float percentage)
        {
            // The bar parts are looked up by child name, so this works for both scroll bar types.
            // A clip without them is left alone.
            ScrollbarNineSlice bar = scrollBar.GetChildByName("Bar") as ScrollbarNineSlice;
            ScrollbarBG bg = scrollBar.GetChildByName("BG") as ScrollbarBG;
            if (bar == null || bg == null) return;

            // The thumb moves within the track's free space. With a track at 0, 100 high, a
            // 40-high thumb and 0.5, the thumb's Y is 30.
            bar.Y = bg.Y + ((bg.Height - bar.Height) * percentage);
        }

        private void OnAbilityDescriptionListItemSet(MovieClip sender, int index)
        {
            AbilityDescriptionTextField textfield = sender as AbilityDescriptionTextField;
            // Autofit keeps long ability text inside the field's bounds.
            textfield.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
            textfield.SetText(mAbilityInfoText);
        }

        private void OnStatusEffectsListItemSet(MovieClip sender, int index)
        {
            BuffItemMovieClip buffItem = sender as BuffItemMovieClip;
            // The list index maps straight to the grouped effects list, so DataLength must match
            // its count.
            StackableActiveEffect curEffect = mAllStatusEffects[index];
            int amountStacked = curEffect.AmountStacked;
            int duration = curEffect.Duration;
            // Token effects are found by their type name containing "Token"; they get a different
            // title color.
            bool isToken = curEffect.Data.Type.ToString().Contains("Token");

            buffItem.Icon.SwapImage(curEffect.Data.UISettings.IconName, UIUtils.MovieClipScaleMode.ConstrainAll);
            buffItem.TitleTF.TextColor = isToken ? (uint)15778640 : 0xFFFFFF;
            buffItem.MessageTF.RawTextField.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;

            buffItem.TitleTF.SetText(curEffect.Data.UISettings.NameLoc);
            buffItem.MessageTF.SetText(curEffect.Data.UISettings.DescriptionLoc);
            // The stack badge shows only for two or more merged effects, and the duration badge
            // only for more than one turn.
            buffItem.Stack.Visible = amountStacked > 1;
            buffItem.Duration.Visible = duration > 1;

            // The badges follow the title text: the stack badge sits 11 units right of it, then
            // duration 11 units right of the stack, or in the stack's place if the stack is
            // hidden.
            buffItem.Stack.X = buffItem.TitleTF.X + buffItem.TitleTF.TextWidth + 11.0f;
            if (buffItem.Stack.Visible)
            {
                buffItem.Stack.MultiplierTF.IsLocalized = false;
                buffItem.Stack.AmountTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
                buffItem.Stack.MultiplierTF.SetText("x");
                buffItem.Stack.AmountTF.SetText(amountStacked);
                // Backer width is the text span plus twice the text's left inset, plus 4 units. An
                // inset of 5 and a span of 20 gives 34.
                float offsetX = (buffItem.Stack.MultiplierTF.X - buffItem.Stack.Backer.X) * 2.0f + 4.0f;
                float textWidth = buffItem.Stack.AmountTF.X + buffItem.Stack.AmountTF.TextWidth - buffItem.Stack.MultiplierTF.X;
                buffItem.Stack.Backer.ResizeWidth(textWidth + offsetX);

                buffItem.Duration.X = buffItem.Stack.X + buffItem.Stack.Width + 11.0f;
            }
            else
            {
                buffItem.Duration.X = buffItem.Stack.X;
            }

            if (buffItem.Duration.Visible)
            {
                buffItem.Duration.AmountTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;
                buffItem.Duration.TurnsTF.IsUpperCase = true;

                // Effects with an OnEffectExpired trigger get warning colors on their turn count.
                bool expiresAfterDuration = curEffect.Data.Triggers.Exists(e => e.Trigger == StatusEffectTriggerType.OnEffectExpired);
                buffItem.Duration.AmountTF.TextColor = (uint)(expiresAfterDuration ? 0xFF4E00 : 0xC8C8E1);
                buffItem.Duration.TurnsTF.TextColor = (uint)(expiresAfterDuration ? 0xFF4E00 : 0x796F90);

                buffItem.Duration.TurnsTF.SetText(ACTIONPHASE.MODIFIER_TURNS);
                buffItem.Duration.AmountTF.SetText(duration);

                float gapX = 1.35f;
                // The turns label sits just after the number's actual text width, so it does not
                // overlap numbers of any length.
                buffItem.Duration.TurnsTF.X = buffItem.Duration.AmountTF.X + buffItem.Duration.AmountTF.TextWidth + gapX;
                float offsetX = (buffItem.Duration.AmountTF.X - buffItem.Duration.Backer.X) * 2.0f + 4.0f;
                float textWidth = buffItem.Duration.TurnsTF.X + buffItem.Duration.TurnsTF.TextWidth - buffItem.Duration.AmountTF.X;
                buffItem.Duration.Backer.ResizeWidth(textWidth + offsetX);
            }
        }

        private void SetMinifigCardData()
        {
            MinifigCard.Minifig.SwapImage(mMfItem.GetFullBustImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
            MinifigCard.LevelTF.SetText(mGrowth.Level);
            // Gear levels count from 1 but frames are chosen from 0, so gear level 1 shows frame
            // 0.
            MinifigCard.GearRank.GotoAndStop(mGrowth.Gear.Level - 1);
            MinifigUIUtils.SetRankOnStarStrip(MinifigCard.Stars, mGrowth.Rank);

            IMinifigAttributesCalculator calculator = GameDatabase.Instance?.GetMinifigAttributesCalculator(mMfItem.StoreId);
            // Without a calculator the assert logs and the power text is left unset.
            LogUtils.Assert(calculator != null, "Cannot find valid attributes calculator for id " + mMfItem.StoreId);
            if (calculator != null) MinifigCard.PowerTF.SetText(calculator.GetPowerLevel(mGrowth));
        }

        private void ClearGraphicalTags()
        {
            // Removes the clips added by the previous call, so rebuilding does not stack old tags
            // under new ones.
            mTags.ForEach(tag => this.mView.RemoveChild(tag));
            mTags.Clear();
        }

        private void PopulateTags(string[] tags)
        {
            ClearGraphicalTags();
            // Tags start 7 units below the title's actual text height and flow within the width of
            // TagsTF.
            float nextY = mView.TitleTF.Y + mView.TitleTF.RawTextField.TextHeight + 7.0f;
            float maxWidth = mView.TagsTF.Width;
            float nextX = 0f;

            // Add tags one type at a time
            IEnumerable<TagData.TagTypes> tagTypes = Enum.GetValues(typeof(TagData.TagTypes)).Cast<TagData.TagTypes>();
            foreach (TagData.TagTypes tagType in tagTypes)
            {
                IEnumerable<TagData> tagWithType = UserInterface.TagUtils.GetTagWithType(tags, tagType);
                foreach (TagData tagData in tagWithType)
                {
                    if (tagData == null) continue;
                    TagClip tagClip = UserInterface.TagUtils.CreateTag(tagData);
                    // Wraps to a new row when the tag would pass maxWidth. With maxWidth 200 and
                    // 90-wide tags, x goes 0, then 97, then 194, which overflows, so the third tag
                    // wraps.
                    if (nextX + tagClip.Width > maxWidth)
                    {
                        nextX = 0.0f;
                        nextY += tagClip.Height;
                    }

                    tagClip.X = mView.TagsTF.X + nextX;
                    tagClip.Y = nextY;

                    this.mView.AddChild(tagClip);
                    mTags.Add(tagClip);
                    // Each tag advances x by its width plus a 7-unit gap.
                    nextX += tagClip.Width + 7.0f;
                }
            }
        }

        private void SetAbilities()
        {
            GameDatabase gameDB = GameDatabase.Instance;
            this.AbilityBar.AbilitiesRadio.ClearButtons();

            // Extra offset added when centering the row; it shrinks as more buttons are shown.
            float spaceBetweenButton = 12f / mOwnedAbilities.Count;
            // Old buttons are removed before new ones are added. Child index i must map to
            // mOwnedAbilities[i], because AbilityStateChanged and OnAbilitySelected rely on it.
            this.AbilityBar.AbilitiesRadio.RemoveAllChildren();
            float radioWidth = 0;
            for (int i = 0; i < mOwnedAbilities.Count; i++)
            {
                AbilityCheckBox btn = CreateAbilityCheckBox(i);
                // Buttons overlap by 56 units: each advances the row by its width minus 56.
                float btnWidth = btn.Width + -56f;
                btn.X = i == 0 ? 0f : radioWidth;
                radioWidth += btnWidth;
                this.AbilityBar.AbilitiesRadio.AddChild(btn);
            }


            // Centers the row of buttons in the bar, using the summed, overlapped width.
            this.AbilityBar.AbilitiesRadio.X = (this.AbilityBar.Bounds.Width / 2) - radioWidth / 2 + spaceBetweenButton;
            this.UpdateAbilityListBacker(radioWidth);

            this.AbilityBar.AbilitiesRadio.UpdateButtons();
            // Removing the handler before adding it keeps a rebuild from subscribing twice.
            this.AbilityBar.AbilitiesRadio.OnSelectedButtonChanged -= this.OnAbilitySelected;
            this.AbilityBar.AbilitiesRadio.OnSelectedButtonChanged += this.OnAbilitySelected;

            if (AbilityBar.AbilitiesRadio.Buttons.Count > 0)
            {
                // The first ability is selected at once, so the header and description are filled
                // when the popup opens.
                this.AbilityBar.AbilitiesRadio.SetSelectedButton(AbilityBar.AbilitiesRadio.Buttons[0], true);
            }
        }

        private AbilityCheckBox CreateAbilityCheckBox(int index)
        {
            AbilityCheckBox buttonToAdd = new AbilityCheckBox();
            buttonToAdd.Name = "Ability" + index + "CheckBox";
            // Restyles the button whenever its Off state changes, because state changes can reset
            // the background frame.
            buttonToAdd.Off.OnStateChanged += this.AbilityStateChanged;
            this.UpdateButtonStyle(buttonToAdd, index);

            MinifigAbilityItem abilityItem = mOwnedAbilities[index].Key;

            int abilityLevel = 0;
            // This check is always true here, because the Key read above already needs the index
            // in range.
            if (mOwnedAbilities.Count() > index)
            {
                abilityLevel = mOwnedAbilities[index].Value;
            }
            string abilityImagePath = $"Menus/images/abilities/{abilityItem.StoreImage}_ready.png";
            buttonToAdd.Off.Item.Placeholder.SwapImage(abilityImagePath, UIUtils.MovieClipScaleMode.ConstrainAll) ;
            buttonToAdd.On.Item.Placeholder.SwapImage(abilityImagePath, UIUtils.MovieClipScaleMode.ConstrainAll);
            // The level badge does not take input, so taps pass through to the button.
            buttonToAdd.Level.MouseEnabled = buttonToAdd.Level.MouseChildren = false;
            buttonToAdd.Level.LevelTF.SetText(abilityLevel);
            buttonToAdd.Level.Visible = abilityLevel > 0;

            // Stores the button's index on its Off state.
            buttonToAdd.Off.Data = index;
            buttonToAdd.Off.RefreshHitZone();

            return buttonToAdd;
        }

        private void UpdateAbilityListBacker(float listWidth)
        {
            float backerWidth = listWidth + 50f;
            this.AbilityBar.BG.ResizeWidth(backerWidth);
            this.AbilityBar.BG.X = (this.AbilityBar.Bounds.Width) / 2 - backerWidth / 2;
        }

        private void AbilityStateChanged(SwfButtonSimple sender, SwfButtonSimple.Labels state)
        {
            // The index comes from the button's position in the radio, not from its name.
            AbilityCheckBox radioBtn = sender.Parent as AbilityCheckBox;
            int buttonIndex = this.AbilityBar.AbilitiesRadio.GetChildIndex(radioBtn);
            UpdateButtonStyle(radioBtn, buttonIndex);
        }

        private void UpdateButtonStyle(AbilityCheckBox button, int index)
        {
            MinifigAbilityItem abilityItem = mOwnedAbilities[index].Key;

            // Uses the pressed background if the normal one is null. Both frames are picked by the
            // ability type's lower-case name.
            SwfMovieClip bg = (SwfMovieClip)button.Off.BG ?? button.Off.BG_Pressed;
            SwfMovieClip bgPressed = button.On.BG_Pressed;
            string frameLabel = abilityItem.Type.ToString().ToLower();
            bg.GotoAndStop(frameLabel);
            bgPressed.GotoAndStop(frameLabel);
        }

        private void OnAbilitySelected(SwfRadio sender, string previous, string current)
        {
            AbilityCheckBox radioBtn = sender.GetButtonByName<AbilityCheckBox>(current);
            int buttonIndex = sender.GetChildIndex(radioBtn);
            // Ignores a selection that does not map to an owned ability.
            if (buttonIndex < 0 || buttonIndex >= mOwnedAbilities.Count) return;

            MinifigAbilityItem abilityItem = mOwnedAbilities[buttonIndex].Key;
            int ranksSize = abilityItem.Ranks.Count;
            // Stored ranks are above zero, and the rank is capped at the number of defined ranks.
            // A stored rank 5 with 3 defined ranks reads Ranks[2].
            int rank = Math.Min(mOwnedAbilities[buttonIndex].Value, ranksSize);
            int coolDown = abilityItem.Ranks[rank - 1].Cooldown;

            mView.AbilityTypeTF.IsUpperCase = true;
            mView.AbilityTitleTF.SetText(abilityItem.NameLoc);
            mView.AbilityTypeTF.SetText(MinifigRarityEx.GetLoc(abilityItem.Type));
            mView.Cooldown.CountTF.SetText(coolDown);

            // The type label follows the title's text width and the cooldown follows the type
            // label, so the header packs up against variable-length text.
            mView.AbilityTypeTF.X = mView.AbilityTitleTF.X + mView.AbilityTitleTF.TextWidth + 10;
            mView.Cooldown.X = mView.AbilityTypeTF.X + mView.AbilityTypeTF.TextWidth + 20;
            // Passive abilities hide their cooldown.
            mView.Cooldown.Visible = abilityItem.Type != AbilityType.Passive;

            mAbilityInfoText = abilityItem.Ranks[rank - 1].DescriptionLoc;
            // Refreshes the single description item and resizes the scroll bar for the new text.
            UpdateAbilityDescriptionListCount();
        }

        private void OnCloseButtonTap(object sender, EventArgs e)
        {
            // Closes the popup only if it is on top of the popup stack.
            this.PopIfTopmost(true);
        }

        private void OnViewPopped(object sender, EventArgs e)
        {
            this.mMfItem = null;
            this.mGrowth = null;
            // Unsubscribes and clears the data so the popup holds no stale references, then tells
            // listeners it is gone.
            this.mView.Pop -= this.OnViewPopped;

            this.OnDestroyed?.Invoke();
        }

        /// <summary>
        /// Works on a copy, so the caller's list is not changed. Input [A, B, A], grouped by
        /// Data.Type, gives [A stacked 2, B stacked 1]. Each group keeps its first effect's data
        /// and duration.
        /// </summary>
        private List<StackableActiveEffect> GetBuffStacks(List<ActiveStatusEffect> buffTypes)
        {
            List<StackableActiveEffect> retList = new List<StackableActiveEffect>();
            buffTypes = buffTypes != null ? new List<ActiveStatusEffect>(buffTypes) : null;
            while(buffTypes != null && buffTypes.Count > 0)
            {
                var matching = buffTypes.FindAll(m => m.Data.Type == buffTypes[0].Data.Type);
                var clonedItem = new StackableActiveEffect(buffTypes[0], matching.Count);
                // Removes every member of the group from the copy, so the loop ends once each type
                // has been handled.
                buffTypes.RemoveAll(matching.Contains);
                retList.Add(clonedItem);
            }

            return retList;
        }
        #endregion

        #region Classes
        /// <summary>
        /// An effect entry with a stack count; only Data and Duration are copied from the source
        /// effect.
        /// </summary>
        private class StackableActiveEffect : ActiveStatusEffect
        {
            public int AmountStacked { get; set; }

            public StackableActiveEffect(ActiveStatusEffect cloneFrom, int amountStacked) : base()
            {
                this.Data = cloneFrom.Data;
                this.Duration = cloneFrom.Duration;
                this.AmountStacked = amountStacked;
            }
        }
        #endregion
    }
}
