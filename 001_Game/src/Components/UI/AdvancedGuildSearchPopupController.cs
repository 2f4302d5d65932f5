/*
 * Builds the advanced guild search popup and collects the chosen filters into one GuildSearchData,
 * which goes to OnGuildSearch subscribers when Search is tapped. OnSetupView wires the name and
 * player ID fields, the country picker, the member-count checkboxes and a nested slider
 * controller. Each of their handlers writes straight into searchData. The slider's position maps
 * to an index into five awesomeness thresholds, held in TargetLevel, and that entry supplies both
 * the handle label and searchData.Awesomeness. Several sections are hidden after wiring. Tapping
 * Search raises the event once, drops every subscriber and closes the popup, so callers must
 * subscribe again for each showing.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.AdvancedGuildSearch;
using System;
using System.Collections.Generic;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfAdvancedGuildSearchPopupView))]
    public class AdvancedGuildSearchPopupController : PopupController
    {
        /// <summary>
        /// Assigned in OnSetupView; every handler below reads it, so none may run before view
        /// setup.
        /// </summary>
        private SwfAdvancedGuildSearchPopupView mView;
        private SliderWidgetController mLevelWidget;

        public event Action<GuildSearchData> OnGuildSearch;

        public List<GuildData> GuildSearchDataList;
        /// <summary>
        /// Ordered from lowest to highest threshold; a slider level is an index into this list, so
        /// MaxLevel is Count - 1.
        /// </summary>
        private List<AwesomenessEntry> mAwesomenessValues;

        /// <summary>
        /// Handlers change this one instance in place; ResetBtn_ButtonTap replaces it with a fresh
        /// instance, so it should not be cached outside.
        /// </summary>
        private GuildSearchData searchData = new GuildSearchData();

        /// <summary>
        /// Defaults are empty text filters, at least one member and no awesomeness floor; a reset
        /// restores exactly these values.
        /// </summary>
        public class GuildSearchData
        {
            public string GuildName = string.Empty;
            public string PlayerID = string.Empty;
            public string CountryCode = string.Empty;
            public uint MemberCount = 1;
            public uint Awesomeness = 0;
        }

        public class AwesomenessEntry
        {
            /// <summary>
            /// Used as literal handle text such as "1M+", not looked up.
            /// </summary>
            public string LocKey = string.Empty;
            public uint Threshold = 0;
        }

        /// <summary>
        /// Built together with the controller so the OnItemSelected subscription in OnSetupView has
        /// an instance to attach to.
        /// </summary>
        private SelectListPopupController mCountrySelectPopup = new SelectListPopupController();

        public AdvancedGuildSearchPopupController()
        {

        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfAdvancedGuildSearchPopupView;
            mView.HAnchor = HorizontalAnchor.CENTER;
            mView.VAnchor = VerticalAnchor.CENTER;
            mView.OverlayCloseable = true;

            // bg
            mView.BG.Border = new SwfNineSlice.BorderParams
            {
                Bottom = 0.3f,
                Top = 0.68f,
                Left = 0.48f,
                Right = 0.48f
            };

            // popup title
            mView.PopupTitleTF.SetText(Localization.GUILDS.ADVANCED_SEARCH_TITLE);

            // Five entries give slider levels 0 to 4, so MaxLevel becomes 4 in SetWidget.
            mAwesomenessValues = new List<AwesomenessEntry>();
            mAwesomenessValues.Add(new AwesomenessEntry() { LocKey = "10K+", Threshold = 10000 });
            mAwesomenessValues.Add(new AwesomenessEntry() { LocKey = "100K+", Threshold = 100000 });
            mAwesomenessValues.Add(new AwesomenessEntry() { LocKey = "1M+", Threshold = 1000000 });
            mAwesomenessValues.Add(new AwesomenessEntry() { LocKey = "10M+", Threshold = 10000000 });
            mAwesomenessValues.Add(new AwesomenessEntry() { LocKey = "100M+", Threshold = 100000000 });

            //name field
            mView.NameTF.TextChanged += NameTF_TextChanged;

            mView.NameTF.TextfieldType = TextfieldType.InputText;
            mView.NameTF.IsLocalized = true;
            mView.NameTF.SetText(".");
            mView.NameTF.SetText("");// Workaround for selector localization not updating otherwise
            mView.NameTitleTF.IsUpperCase = true;
            mView.NameTitleTF.SetText(Localization.GUILDS.GUILDS_TITLE);
            mView.GuildNamePlaceholderTF.SetText(Localization.GUILDS.SEARCH_NAME_PLACEHOLDER);

            // Keeps the placeholder from taking pointer input over the name field; the player ID
            // placeholder gets the same setting below.
            mView.GuildNamePlaceholderTF.MouseEnabled = false;
            //clear button
            mView.ResetBtn.ButtonTap += ResetBtn_ButtonTap;

            //player id field
            mView.PlayerIDContainer.PlayerID.TextfieldType = TextfieldType.InputText;
            mView.PlayerIDContainer.PlayerID.TextChanged += PlayerIdTF_TextChanged;
            mView.PlayerIdTF.SetText("PLAYER ID");
            mView.PlayerIDContainer.PlayerIDPlaceholderTF.SetText(Localization.GUILDS.SEARCH_ID_PLACEHOLDER);
            mView.PlayerIDContainer.PlayerIDPlaceholderTF.MouseEnabled = false;


            // countries
            mView.CountryTitleTF.SetText(Localization.GUILDS.COUNTRY_TITLE);
            // The country title and button are hidden, but the first country is still applied
            // below, so searchData.CountryCode gets a value without any user choice.
            mView.CountryTitleTF.Visible = false;
            mView.CountryBtn.ButtonTap += CountryBtn_ButtonTap;
            mView.CountryBtn.Visible = false;
            mCountrySelectPopup.OnItemSelected += MLanguageSelectPopup_OnItemSelected;
            // Guarded so an empty country list leaves CountryCode as an empty string instead of
            // indexing past the end.
            if (GameDatabase.Instance.Countries.Count > 0)
            {
                MLanguageSelectPopup_OnItemSelected(GameDatabase.Instance.Countries[0]);
            }
            // guild members
            mView.MembersTitleTF.SetText("MEMBERS");
            // Each lambda captures a fixed member count, so one handler serves all five
            // checkboxes; for example, checking Ten sets MemberCount to 10.
            mView.PrivacyType.One.OnStateChanged += (sender, state) => { One_OnStateChanged(sender, state, 1); };
            mView.PrivacyType.One.TF.SetText("1+");
            mView.PrivacyType.Five.OnStateChanged += (sender, state) => { One_OnStateChanged(sender, state, 5); };
            mView.PrivacyType.Five.TF.SetText("5+");
            mView.PrivacyType.Ten.OnStateChanged += (sender, state) => { One_OnStateChanged(sender, state, 10); };
            mView.PrivacyType.Ten.TF.SetText("10+");
            mView.PrivacyType.Twenty.OnStateChanged += (sender, state) => { One_OnStateChanged(sender, state, 20); };
            mView.PrivacyType.Twenty.TF.SetText("20+");
            mView.PrivacyType.TwentyFive.OnStateChanged += (sender, state) => { One_OnStateChanged(sender, state, 25); };
            mView.PrivacyType.TwentyFive.TF.SetText("25+");


            //awesomness bar
            mLevelWidget = new SliderWidgetController(mView.Awesomeness);
            mLevelWidget.OnDragging += OnWidgetDragging;
            mLevelWidget.OnRequestAddLevel += OnWidgetLevelAdd;
            mLevelWidget.OnRequestDropLevel += OnWidgetLevelDrop;

            // Must run after mLevelWidget exists and its events are subscribed, because it starts
            // an animated SetProgress on the widget.
            SetWidget();

            mView.AwesomenessTitleTF.SetText(Localization.GUILDS.AWESOMENESS_TITLE);
            mView.AwesomenessTitleTF.Align = TextFormatAlign.CENTER;
            // Hidden after setup, so searchData.Awesomeness keeps its default of 0 unless the
            // slider handlers run.
            mView.Awesomeness.Visible = false;
            mView.AwesomenessTitleTF.Visible = false;

            //invite only toggle        
            mView.InviteOnlyTitleTF.Align = TextFormatAlign.LEFT;
            mView.InviteOnlyTitleTF.SetText(Localization.GUILDS.SEARCH_INVITE_ONLY);
            mView.InviteOnly.On.TF.IsUpperCase = true;
            mView.InviteOnly.On.TF.SetText(Localization.ENTRY.YES);
            mView.InviteOnly.Off.TF.IsUpperCase = true;
            mView.InviteOnly.Off.TF.SetText(Localization.ENTRY.NO);
            mView.InviteOnlyTitleTF.Visible = false;
            mView.InviteOnly.Visible = false;

            //hide player ID for now --> disabled guilds
            mView.PlayerIDContainer.Visible = false;
            mView.PlayerIdTF.Visible = false;

            // search button

            mView.SearchBtn.TF.SetText(Localization.GUILDS.BUTTON_SEARCH);
            mView.SearchBtn.ButtonTap += SearchBtn_ButtonTap;
        }

        /// <summary>
        /// Ignores null selections; otherwise shows the country's flag on the button and stores its
        /// code for the search.
        /// </summary>
        private void MLanguageSelectPopup_OnItemSelected(GameDatabase.CountryCodeInfo obj)
        {
            if (obj != null)
            {
                mView.CountryBtn.Image.SwapImage("Menus/images/countryflags/" + obj.FlagPath, UIUtils.MovieClipScaleMode.ConstrainAll);
                searchData.CountryCode = obj.Code;
            }
        }

        private void CountryBtn_ButtonTap(object sender, EventArgs e)
        {
            // Opens the country list above this popup; the choice comes back through the
            // OnItemSelected handler wired in OnSetupView.
            mCountrySelectPopup.PushOnTop();
        }

        /// <summary>
        /// Sets the slider to span all five thresholds and restarts it from a clean state.
        /// </summary>
        private void SetWidget(bool reset = false)
        {
            // With five entries MaxLevel is 4, and TargetLevel ends at 0 whatever reset is.
            MaxLevel = mAwesomenessValues.Count - 1;
            TargetLevel = 0;

            TargetLevel = reset ? 0 : Ixtarex.Engine.GameMath.Min(TargetLevel, MaxLevel);
            mLevelWidget.Init();

            float level = LerpLevel(0, TargetLevel, MaxLevel);
            // MaxLevel of 4 is clamped to 1 inside SetLimit, so the whole bar is allowed; a min of
            // 0 leaves the Current strip one unit wide and hidden.
            mLevelWidget.SetLimit(0, MaxLevel);
            // Animates the handle to the middle of the bar after the delay argument of 500;
            // TargetLevel is not changed here.
            mLevelWidget.SetProgress(0.5f, true, 500);

            // Passes 0 and 4, so the increase button stays enabled.
            mLevelWidget.SetMinMaxLevels(0, mAwesomenessValues.Count - 1, mAwesomenessValues.Count - 1);
        }

        private void OnWidgetDragging(float percentage)
        {
            // Drag updates always snap, so TargetLevel follows the handle while it moves.
            UpdateLevelWidget(percentage, true);
        }


        private void ResetBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_back");

            // The new instance restores every default, including an empty CountryCode, MemberCount
            // 1 and Awesomeness 0; only the name, member, player ID and invite controls are reset
            // on screen.
            searchData = new GuildSearchData();
            // Setting a non-empty value first makes the empty value below register as a change.
            mView.NameTF.SetText(" "); // Workaround for selector localization not updating otherwise
            mView.NameTF.SetText("");
            mView.PrivacyType.SelectedButton = "One";
            mView.PlayerIDContainer.PlayerID.SetText("");
            mView.InviteOnly.SetCheckState(false, true);


        }

        /// <summary>
        /// Only a checkbox turning on updates MemberCount; turning one off keeps the last value.
        /// </summary>
        private void One_OnStateChanged(SwfCheckBox sender, bool state, uint guildAmount)
        {
            if (state == true)
            {
                searchData.MemberCount = guildAmount;
                GameSoundManager.Instance.PlaySound("play_menu_select");
            }
        }

        private void SearchBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            // The same searchData instance is handed over, so later edits in this popup would show
            // through to a subscriber that keeps it.
            OnGuildSearch?.Invoke(searchData);
            // Clearing the event means no subscriber fires twice if the button is tapped again
            // before the popup closes.
            OnGuildSearch = null;
            PopIfTopmost(true);
        }

        private void NameTF_TextChanged(object sender, EventArgs args)
        {
            // The placeholder stays visible only while the name is null or empty.
            searchData.GuildName = mView.NameTF.Text;
            mView.GuildNamePlaceholderTF.Visible = string.IsNullOrEmpty(searchData.GuildName);
        }

        private void PlayerIdTF_TextChanged(object sender, EventArgs args)
        {
            searchData.PlayerID = mView.PlayerIDContainer.PlayerID.Text;
            mView.PlayerIDContainer.PlayerIDPlaceholderTF.Visible = string.IsNullOrEmpty(searchData.PlayerID);
        }

        #region Widget Logic

        /// <summary>
        /// Index into mAwesomenessValues picked by the slider; the label and searchData.Awesomeness
        /// are read from it.
        /// </summary>
        private int TargetLevel { get; set; }
        private int MaxLevel { get; set; }

        private void OnWidgetLevelAdd()
        {
            // Steps one level up and then moves the bar to that level's exact percentage with
            // animation, since snap is false.
            TargetLevel = Ixtarex.Engine.GameMath.Min(TargetLevel + 1, mAwesomenessValues.Count);
            UpdateLevelWidget(GetPercentageOfMax(TargetLevel), false);
        }

        private void OnWidgetLevelDrop()
        {
            // Steps down but never below level 0, then animates the bar to that level.
            TargetLevel = Ixtarex.Engine.GameMath.Max(TargetLevel - 1, 0);
            UpdateLevelWidget(GetPercentageOfMax(TargetLevel), false);
        }


        /// <summary>
        /// Callers pass snap true for drags, which quantises progress to a level and derives
        /// TargetLevel from it, and snap false for button steps, where TargetLevel was already set.
        /// </summary>
        private void UpdateLevelWidget(float progress, bool snap = false, bool floor = true)
        {
            if (snap)
            {
                float snapThreshold = 1f;
                // Within 0.05 of the end the bar goes straight to 1, so a handle dragged to 0.97
                // lands on level 4, "100M+".
                if (Ixtarex.Engine.GameMath.Abs(progress - snapThreshold) < 0.05f)
                {
                    // Don't snap bar to current if it's at max
                    progress = snapThreshold;
                }
                else
                {
                    // Otherwise progress rounds to the nearest level: 0.6 gives Lerp(0,4,0.6) =
                    // 2.4, rounded to 2, which is 0.5; flooring 0.5 then gives TargetLevel 2,
                    // "1M+", threshold 1000000.
                    progress = GetClosestLevelPercentage(progress);
                }
                TargetLevel = GetClosestLevel(progress, floor);
            }

            // Snapped drag updates jump at once so the handle tracks the finger, and button steps
            // animate.
            mLevelWidget.SetProgress(progress, snap == false);
            mView.Awesomeness.Handle.Btn.TF.SetText(mAwesomenessValues[TargetLevel].LocKey);

            searchData.Awesomeness = mAwesomenessValues[TargetLevel].Threshold;

        }

        /// <summary>
        /// Maps a 0-to-1 position onto 0..MaxLevel by floor or by rounding; with MaxLevel 4, 0.74
        /// gives 2 by floor and 3 by rounding.
        /// </summary>
        private int GetClosestLevel(float percentage, bool floor)
        {
            int min = 0;
            int max = MaxLevel;
            int level = floor ? (int)Ixtarex.Engine.GameMath.Floor(Ixtarex.Engine.GameMath.Lerp(min, max, percentage)) : (int)Ixtarex.Engine.GameMath.Round(Ixtarex.Engine.GameMath.Lerp(min, max, percentage));
            return level;
        }

        private float GetClosestLevelPercentage(float percentage)
        {
            // Rounds to a level and turns it back into that level's exact position on the bar.
            return GetPercentageOfMax(GetClosestLevel(percentage, false));
        }

        private float GetPercentageOfLevel()
        {
            return Ixtarex.Engine.GameMath.Lerp(0, 1f, (float)TargetLevel / mAwesomenessValues.Count);
        }

        /// <summary>
        /// Level over Count - 1, so with five entries level 1 is 0.25 and level 4 is 1.
        /// </summary>
        private float GetPercentageOfMax(int level, long experience = 0L)
        {
            return level / (float)(mAwesomenessValues.Count - 1);
        }

        private float GetPositionOfMaxByExperience(long experience)
        {
            int level = 0;
            int maxLevel = 1;
            int experienceStart = 0;//experience total from lower level to max level displayed (current or new level)
            long acummulateExperience = experience + experienceStart;
            while (acummulateExperience > 0)
            {
                if (GetPercentageOfLevel() > 1)
                {
                    acummulateExperience -= GetRequiredExperienceByLevel(level + 1);
                    level++;
                    if (level == maxLevel)
                    {
                        return 1f;
                    }
                }
                else
                {
                    return GetPercentageOfMax(level, acummulateExperience);
                }
            }
            return 0f;
        }
        #endregion

        #region utilities

        private float LerpLevel(float low, float high, float target)
        {
            // Returns 0 when the range is empty so the division below never divides by zero;
            // SetWidget passes low 0 and high 0, so it always gets 0 here.
            if (high == low) return 0f;
            // For other inputs this is where target falls between low and high, e.g. low 0, high 4
            // and target 1 give 0.25.
            return Ixtarex.Engine.GameMath.Lerp(0f, 1f, ((target - low) / (high - low)));
        }

        /// <summary>
        /// Adds the per-level table values for levels from + 1 through to; when from is not below
        /// to the loop does not run and the result is 0.
        /// </summary>
        private long GetRequiredExperienceToReach(int from, int to)
        {
            long xp = 0;
            for (int i = from; i < to; i++)
            {
                xp += GetRequiredExperienceByLevel(i + 1);
            }
            return xp;
        }

        /// <summary>
        /// Same summing as GetRequiredExperienceToReach, over the level-up cost table.
        /// </summary>
        private long GetRequiredCurrencyToReach(int from, int to)
        {
            long xp = 0;
            for (int i = from; i < to; i++)
            {
                xp += GetRequiredCurrencyByLevel(i + 1);
            }
            return xp;
        }
        private long GetRequiredExperienceByLevel(int level)
        {
            long required;
            // The bool result is ignored, so a level missing from the table adds whatever
            // TryGetValue writes to required.
            GameDatabase.Instance.ExperienceTable.TryGetValue(level, out required);
            return required;
        }

        private long GetRequiredCurrencyByLevel(int level)
        {
            long required;
            GameDatabase.Instance.LevelUpCostTable.TryGetValue(level, out required);
            return required;
        }
        #endregion


        /// <summary>
        /// Drives a LevelingWidget bar. While idle it listens to handle presses and the two step
        /// buttons, and during a drag it listens to stage move and end. It turns drag distance into
        /// a bar percentage for its events, and its tweens are tagged so they can be cancelled as a
        /// group.
        /// </summary>
        class SliderWidgetController
        {
            public event Action<float> OnChanged;
            public event Action<float> OnDragging;
            public event Action<long> OnSetXP;
            public event Action OnHitEndOfBar;

            public event Action OnRequestAddLevel;
            public event Action OnRequestDropLevel;

            private SwfInterface.AdvancedGuildSearch.LevelingWidget mWidget;

            public float MinimumPercentage { get; private set; }
            public float MaximumPercentage { get; private set; }
            private float mStartHandleXPos;
            private float mStartStageXPos;

            /// <summary>
            /// Tags that group tweens so KillAllByTag can cancel all progress tweens, or all drag
            /// instruction tweens, at once.
            /// </summary>
            private const int kProgressTweenTag = 636573574;
            private const int kDragInstructionTweenTag = 57637955;

            /// <summary>
            /// Only Init writes this in the shown code, resetting it to false.
            /// </summary>
            public bool BarIsAtMax { get; set; }
            public bool CheckForNotEnoughXP { get; set; } = true;

            public SliderWidgetController(SwfInterface.AdvancedGuildSearch.LevelingWidget widget)
            {
                mWidget = widget;
            }

            /// <summary>
            /// Cancels running progress and instruction tweens and re-arms the idle listeners, so
            /// calling it again does not stack handlers.
            /// </summary>
            public void Init()
            {
                TweenMax.KillAllByTag(kProgressTweenTag);
                KillDragAnim();
                Enable();
                BarIsAtMax = false;
            }

            public void Enable()
            {
                // Removing before adding keeps each handler attached at most once, even when
                // Enable is called while already enabled.
                RemoveIdleListeners();
                AddIdleListeners();
                mWidget.IncreaseBtn.Disabled = mWidget.ReduceBtn.Disabled = false;
            }

            public void Disable()
            {
                RemoveIdleListeners();
                mWidget.IncreaseBtn.Disabled = mWidget.ReduceBtn.Disabled = true;
            }

            /// <summary>
            /// Limits are fractions of the bar; a max of 0 also forces min to 0 so the allowed
            /// range collapses to zero.
            /// </summary>
            public void SetLimit(float min, float max)
            {
                if (max == 0)
                {
                    min = 0;
                }
                // Limit min and max to be within 0 and 1
                MinimumPercentage = Ixtarex.Engine.GameMath.Clamp(min, 0, 1);
                // Max is clamped to at least min, so SetLimit(0.6, 0.4) yields 0.6 for both
                // bounds.
                MaximumPercentage = Ixtarex.Engine.GameMath.Clamp(max, min, 1);

                // Dividing by ScaleX recovers the unscaled width, since setting Width on a scaled
                // clip changes its scale.
                float maxWidth = mWidget.Current.Width / mWidget.Current.ScaleX;

                // Update the hitbox accordingly (0 width disables the mask)
                mWidget.Current.Width = (Ixtarex.Engine.GameMath.Max(1f, Ixtarex.Engine.GameMath.Min(maxWidth * min, maxWidth)));
                // Uses the raw min and max and caps them at the full width, so a max of 4 still
                // fills the bar; widths never drop below 1.
                mWidget.Potential.Width = (Ixtarex.Engine.GameMath.Max(1f, Ixtarex.Engine.GameMath.Min(maxWidth * max, maxWidth)));

                // A width of exactly 1 is the floor value above, so the strip is hidden rather
                // than drawn as a sliver.
                mWidget.Current.Visible = mWidget.Current.Width > 1;
                mWidget.Potential.Visible = mWidget.Potential.Width > 1;
            }

            public void SetProgress(float progress, bool animate = true, int tweenDelay = 0, TweenDelegate completeFunc = null)
            {
                // Passing -1 as old progress skips the jump to a starting position, so the bar
                // tweens from where it already is.
                SetProgress(progress, -1, animate, tweenDelay, completeFunc);
            }

            public void SetProgress(float newProgress, float oldProgress, bool animate = true, int tweenDelay = 0, TweenDelegate completeFunc = null)
            {
                // Clamp to widget
                newProgress = Ixtarex.Engine.GameMath.Clamp(newProgress, 0, 1);
                // Clamp to allowed
                newProgress = Ixtarex.Engine.GameMath.Clamp(newProgress, MinimumPercentage, MaximumPercentage);

                float maxWidth = mWidget.Requested.Width / mWidget.Requested.ScaleX;

                // A non-negative old progress snaps the bar and handle to that point at once,
                // before the tween starts from there.
                if (oldProgress >= 0)
                {
                    float setWidth = Ixtarex.Engine.GameMath.Max(1f, maxWidth * oldProgress);
                    mWidget.Requested.Width = setWidth; ;
                    mWidget.Handle.X = mWidget.Requested.X + setWidth;
                }

                float diff = Ixtarex.Engine.GameMath.Abs(newProgress - mWidget.Requested.ScaleX);
                // Tween time scales with the distance to travel: a change of 0.5 takes 350 time
                // units, and no animation means 0.
                int time = animate ? (int)(700 * diff) : 0;


                float width = Ixtarex.Engine.GameMath.Max(1f, maxWidth * newProgress);

                TweenLite.To(mWidget.Requested, time, new TweenLiteArgs(null, null, null, null, width, null, null, null, null, null, null, null, null, null, null, tweenDelay, 0, false, false, null, completeFunc, null, null, null, null, null, null, null), kProgressTweenTag);
                // The handle's target x is the bar's left edge plus its new width, so it rides the
                // end of the Requested bar; both tweens share the progress tag that Init cancels.
                TweenLite.To(mWidget.Handle, time, new TweenLiteArgs(mWidget.Requested.X + width, null, null, null, null, null, null, null, null, null, null, null, null, null, null, tweenDelay, 0, false, false, null, null, null, null, null, null, null, null, null), kProgressTweenTag);

                // Each step button is disabled once progress reaches its limit, and enabled again
                // when progress moves off it.
                mWidget.IncreaseBtn.Disabled = (newProgress >= MaximumPercentage);
                mWidget.ReduceBtn.Disabled = (newProgress <= MinimumPercentage);
            }

            /// <summary>
            /// Only ever disables the increase button when min is not below max; it never
            /// re-enables it, and hardMax is not read.
            /// </summary>
            public void SetMinMaxLevels(int min, int max, int hardMax)
            {
                // Min is the lowest level allowed on the bar
                // Max is the highest level allowed on the bar

                // If we're not disabled...
                if (!mWidget.IncreaseBtn.Disabled)
                {
                    // We can't increment when max is reached
                    mWidget.IncreaseBtn.Disabled = min >= max;
                }
            }

            #region Dragging Instruction
            public void KillDragAnim()
            {
                TweenMax.KillAllByTag(kDragInstructionTweenTag);
            }

            public void AnimateHandleWiggle()
            {
                mWidget.Handle.LoopTimeline = false;
                // Plays the handle's timeline once from frame 0, since looping is turned off
                // first.
                mWidget.Handle.GotoAndPlay(0);
            }
            #endregion

            #region Mouse Events
            /// <summary>
            /// Remembers where the touch and handle started, so later moves are measured as offsets
            /// from this point; then it swaps idle listeners for drag listeners.
            /// </summary>
            private void OnStartDrag(object sender, TouchEventArgs touchEvent)
            {
                mStartStageXPos = touchEvent.StagePos.X;
                mStartHandleXPos = mWidget.Handle.X;
                RemoveIdleListeners();
                AddDragListeners();
            }

            /// <summary>
            /// Puts the idle listeners back and sends one last reading through OnChanged instead of
            /// OnDragging.
            /// </summary>
            private void OnEndDrag(object sender, TouchEventArgs touchEvent)
            {
                RemoveDragListeners();
                AddIdleListeners();
                BroadcastProgress(touchEvent, true);
            }

            /// <summary>
            /// Drag listeners are cleared first so stage move and end events cannot keep firing
            /// once the widget is idle.
            /// </summary>
            private void AddIdleListeners()
            {
                RemoveDragListeners();
                mWidget.Handle.TouchBegin += OnStartDrag;
                mWidget.IncreaseBtn.ButtonTap += OnAddXP;
                mWidget.ReduceBtn.ButtonTap += OnReduceXP;
            }

            private void RemoveIdleListeners()
            {
                mWidget.Handle.TouchBegin -= OnStartDrag;
                mWidget.IncreaseBtn.ButtonTap -= OnAddXP;
                mWidget.ReduceBtn.ButtonTap -= OnReduceXP;
            }

            private void AddDragListeners()
            {
                // Listens on the stage rather than the handle, so the drag keeps tracking when the
                // finger leaves the handle.
                mWidget.Stage.TouchMove += OnMove;
                mWidget.Stage.TouchEnd += OnEndDrag;
            }

            private void RemoveDragListeners()
            {
                mWidget.Stage.TouchMove -= OnMove;
                mWidget.Stage.TouchEnd -= OnEndDrag;
            }

            private void OnMove(object sender, TouchEventArgs touchEvent)
            {
                KillDragAnim();
                BroadcastProgress(touchEvent);
            }

            private void OnReduceXP(object sender, EventArgs e)
            {
                KillDragAnim();
                OnRequestDropLevel ?.Invoke();
            }

            private void OnAddXP(object sender, EventArgs e)
            {
                KillDragAnim();
                OnRequestAddLevel?.Invoke();
            }
            #endregion

            #region Position Broadcaster
            private void BroadcastProgress(TouchEventArgs touchEvent, bool complete = false)
            {
                // Divides the stage offset by the root scale to get widget units, e.g. a 60-pixel
                // move at scale 2 is 30 units.
                float mouseDistAtBounds = (touchEvent.StagePos.X - mStartStageXPos) / UIRootNode.Instance.AbsoluteScale.X;
                float pos = mStartHandleXPos + mouseDistAtBounds;

                // Clamps the handle between the right edge of Current and the right edge of
                // Potential, so it can only move within the allowed strip.
                float progressPos = Ixtarex.Engine.GameMath.Min(Ixtarex.Engine.GameMath.Max(pos, mWidget.Current.X + mWidget.Current.Width), mWidget.Potential.X + mWidget.Potential.Width);
                // Converts to a fraction of Bounds: a position of 80 with Bounds at x 0 and width
                // 200 gives 0.4.
                float percent = (progressPos - mWidget.Bounds.X) / mWidget.Bounds.Width;

                if (complete)
                {
                    OnChanged?.Invoke(percent);
                }
                else
                {
                    OnDragging?.Invoke(percent);

                    // Fires whenever the finger is to the right of where the drag began, not only
                    // at the end of the bar.
                    if(mouseDistAtBounds > 0)
                    {
                        OnHitEndOfBar?.Invoke();
                    }
                }
            }
            #endregion
        }
    }
}
