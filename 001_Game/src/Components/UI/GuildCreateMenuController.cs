/*
 * Drives the guild creation menu: it binds a Flash-based view, fills its labels and radio groups,
 * and keeps the player's choices (name, logo indices, country code, privacy, raid rank,
 * seriousness, frequency) in private fields. OnSetupView must run first, because every other
 * method reaches the view through mView, which it assigns. Taps on the view's buttons and popups
 * update those fields and redraw the logo or labels. The create handler then packs the fields into
 * a GuildData, sends it to the server and, on success, raises OnCreateGuild. Logo choices are kept
 * as indices into the static DecalIcons and Colors tables rather than as values.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using SwfInterface.GuildCreate;
using System;
using UserInterface;
using static UserInterface.UIUtils;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfGuildCreateMenuView))]
    public class GuildCreateMenuController : MenuController
    {
        /// <summary>
        /// Set by OnSetupView through an "as" cast; every handler below dereferences it, so none of
        /// them can run before setup.
        /// </summary>
        private SwfGuildCreateMenuView mView;

        /// <summary>
        /// Icon names picked by mChosenDecalIndex: GuildIconPath turns the name into an image path
        /// for display, and the raw name is sent as IconId on creation. With 21 entries, valid
        /// indices are 0 to 20.
        /// </summary>
        public static string[] DecalIcons =
        {
            "guild_icons_castle_01",
            "guild_icons_castle_02",
            "guild_icons_castle_03",
            "guild_icons_castle_04",
            "guild_icons_city_01",
            "guild_icons_city_02",
            "guild_icons_city_03",
            "guild_icons_city_04",
            "guild_icons_ninjago_01",
            "guild_icons_ninjago_02",
            "guild_icons_ninjago_03",
            "guild_icons_ninjago_04",
            "guild_icons_pirate_01",
            "guild_icons_pirate_02",
            "guild_icons_pirate_03",
            "guild_icons_pirate_04",
            "guild_icons_space_01",
            "guild_icons_space_02",
            "guild_icons_space_03",
            "guild_icons_space_04",
            "guild_icons_space_05"
        };

        /// <summary>
        /// Packed 0xRRGGBB values shared by the backer and border choices, which both index these
        /// same 12 entries. The raw value goes to the server, while Color32FromRGB converts it for
        /// tinting.
        /// </summary>
        public static uint[] Colors =
        {
            (uint)0xF5F5F5, 
            (uint)0x141414,
            (uint)0xB40000,
            (uint)0xEC441D,
            (uint)0xFF8500,
            (uint)0xFFCF0B,
            (uint)0x58AB41,
            (uint)0x00AAA4,
            (uint)0x009ECE,
            (uint)0x1C58A7,
            (uint)0x8E5597,
            (uint)0xFF879C
        };
        /// <summary>
        /// Both popups are created once per controller and reused on every open, so event
        /// subscriptions on them outlive a single display.
        /// </summary>
        private GuildLogoCreatorPopupController mLogoCreatorPopup = new GuildLogoCreatorPopupController();
        private SelectListPopupController mLanguageSelectPopup = new SelectListPopupController();

        /// <summary>
        /// Indices into Colors and DecalIcons. They start at 0, but OnSetupView replaces them with
        /// random values right after the first draw.
        /// </summary>
        private int mChosenDecalIndex = 0;
        private int mChosenBackerColorIndex = 0;
        private int mChosenBorderColorIndex = 0;

        /// <summary>
        /// Privacy and raid rank change only in the radio group callbacks, which parse the button
        /// names assigned in SetupRadios.
        /// </summary>
        private GuildPrivacy mChosenPrivacy = GuildPrivacy.Public;
        private GuildRank mChosenRaidRank = GuildRank.Officer;
        private Languages mChosenLanguage = Languages.English;

        /// <summary>
        /// Raw integer values of GuildSeriousness and GuildFrequency. The previous/next handlers
        /// step and wrap them, and they are cast back to the enums for display and on creation.
        /// </summary>
        private int mGuildSeriousnessIndex = 0;
        private int mGuildFrequencyIndex = 0;

        /// <summary>
        /// Holds the selected country's Code. It stays empty if the database has no countries and
        /// the player picks none.
        /// </summary>
        private string mChosenCountryCode = string.Empty;

        /// <summary>
        /// Raised with the locally built GuildData, and only after the server reports success.
        /// </summary>
        public event Action<GuildData> OnCreateGuild;

        /// <summary>
        /// Order matters here. Titles, buttons and radios are set up before SetData draws the logo.
        /// The two randomize handlers run last with null arguments, which they never read, so the
        /// menu opens with a random name and logo.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfGuildCreateMenuView;

            mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.Right);

            SetupTitles();
            SetupButtons();
            SetupRadios();
            SetData();

            OnRandomizeNameButtonTapped(null, null);
            OnRandomizeLogoButtonTapped(null, null);
        }

        /// <summary>
        /// Every heading is upper-cased and localized. The raid rank heading is hidden, matching
        /// the rank radio group that SetupRadios hides.
        /// </summary>
        private void SetupTitles()
        {
            mView.NameTitleTF.IsUpperCase = true;
            mView.NameTitleTF.SetText(Localization.ENTRY.NAME_TITLE);

            mView.DecalTitleTF.IsUpperCase = true;
            mView.DecalTitleTF.SetText(Localization.GUILDS.DECAL_TITLE);

            mView.LanguageTitleTF.IsUpperCase = true;
            mView.LanguageTitleTF.SetText(Localization.GUILDS.COUNTRY_TITLE);

            mView.PrivacyTitleTF.IsUpperCase = true;
            mView.PrivacyTitleTF.SetText(Localization.GUILDS.PRIVACY_TYPE_TITLE);

            mView.RaidRankTitleTF.IsUpperCase = true;
            mView.RaidRankTitleTF.SetText(Localization.GUILDS.RAID_RANK_TITLE);
            mView.RaidRankTitleTF.Visible = false;

            mView.SeriousLevelTitleTF.IsUpperCase = true;
            mView.SeriousLevelTitleTF.SetText(Localization.GUILDS.SRS_TITLE);

            mView.RaidFrequencyTitleTF.IsUpperCase = true;
            mView.RaidFrequencyTitleTF.SetText(Localization.GUILDS.FREQ_TITLE);
        }

        /// <summary>
        /// Word lists for the random name. Each list is indexed by a value drawn below its own
        /// length, so entries can be added or removed without other changes, and a repeated word is
        /// simply drawn more often.
        /// </summary>
        private static string[] mNameAdjectives =
        {
            "Awesome", "Blue", "Sweet", "Green", "Purple", "Dreadful", "Astonishing", "Magnificent", "Stunning", "Exalted", "Grand",
            "Hairy", "Majestic", "Nervous", "Striking", "Cool", "Incredible", "Marvelous", "Stunning", "Surprising", "Wonderful", "Capital",
            "Excellent", "Champion", "Fly", "Whiz-bang", "Boss", "Bang-up", "First-rate", "Top", "Wonderful", "Stinky", "Courageous", "Fearless",
            "Heroic", "Intrepid", "Valiant", "Stout", "Bizarre", "Fantastic", "Scary", "Mysterious", "Strange", "Uncanny", "Weird", "Lofty",
            "Uplifiting", "Unearthly", "Cosmic", "Infinite", "Powerful", "Modern", "Romantic", "Masterful", "Briny", "Swell", "Marine",
            "Olive", "Neptunian", "Aquatic", "Coastal", "Nautical", "Rusty", "Gothic", "Spacey", "Prime", "Artisan", "Gallant", "Trusty", "Silly",
            "Bald", "Smelly", "Casual", "Dignified", "Honorable", "Majestic", "Splendid", "Azure", "Cobalt", "Cerulean", "Royal", "Regal", "Natural",
            "Bourgeois", "Hacknyed", "Homely", "Unusual", "Little", "Gallactic", "Funky", "Epic", "Speedy", "Daring", "Classic", "Mighty", "Brave",
            "Gritty", "Crazy", "Magic", "Stealthy", "Sassy", "Raging", "Slimy", "Lousy", "Ultimate", "Nocturnal", "Quirky", "Mean", "Digital", "Clueless",
            "Manic", "Scrawny", "Zany", "Cruelk", "Disturbed", "Grumpy", "Hysterical", "Gluten-Free", "Organic", "Elemental", "Wacky", "Fabulous", "Stupendous",
            "Giant", "Sleepy", "Lazy", "Wizend", "Funny", "Odd",
        };

        private static string[] mNameNouns =
        {
            "Space", "City", "Pirate", "Ship", "Ninjago", "Moon", "Planet", "Country", "Farm", "Arena", "Field", "Expanse", "Range", "Aura", "Mood", "Scene",
            "Spirit", "Metro", "County", "Division", "Domain", "Kingdom", "Neighborhood", "Precinct", "State", "Territory", "Township", "Turf", "Ward",
            "Dominion", "Quarter", "Sector", "Club", "Heart", "Market", "Metropolis", "Station", "Faction", "System", "Community", "Corner", "Hamlet",
            "Plant", "Village", "Compass", "District", "Latitude", "Region", "Section",
            "Aircraft", "Airship", "Jet", "Barge", "Boat", "Canoe", "Dinghy", "Schooner", "Scow", "Yacht", "Steamboat", "Clipper", "Blimp",
            "Spacecraft", "Zeppelin", "Battleship", "Island", "Archipelago", "Peninsula", "Reef", "Sea", "Ocean", "Grass", "Stonewall",
            "Imperial", "Blacktron",
            "Castle",
            "Royal", "Citadel", "Fortress", "Manor", "Palace", "Tower", "Bastion", "Stronghold", "Barricade", "Battlement", "Cabin", "Court", "Shuttle",
            "Saucer", "Bakery", "Brick", "Galaxy", "Universe"
        };

        private static string[] mNameJobs =
        {
            "Team", "Bananas", "Heroes", "Committee", "League", "Bandits", "Herd", "Cats", "Trash-Pandas", "Superstars", "Hotshots", 
            "Alliance", "Defenders", "Bricks", "Pips", "Challengers", "Protectors", "Builders", "Unicorns", "Kragles",
            "Club", "Company", "Party", "Squad", "Unit", "Band", "Bunch", "Faction", "Outfit", "Stable", "Troop", "Crew",
            "Federation", "Contingent", "Force", "Batch", "Crowd", "Flock", "Swarm", "Caboodle", "Host", "Lot", "Swarm",
            "Clique", "Community", "Congregation", "Corps", "Ensemble", "Horde", "Mob", "Order", "Retinue",
            "Circle", "Collective", "Synergy", "Campaign", "Caravan", "Fleet", "Division", "Patrol", "Squadron", "Combo", "Cell",
            "Coalition", "Guild", "Machine", "Sector", "Wing",
            "Network", "Syndicate", "Tribe", "Cooperative", "Coterie", "House", "Society", "Union", "Enterprise",
            "Astronauts", "Ninjas", "Swashbucklers", "Raiders", "Explorers", "Crooks", "Outlaws", "Foresters", "Knights", "Cavaliers",
            "Musketeers", "Wildcats", "Goons", "Rocketeers", "Adventurers", "Pathfinders", "Creators", "Makers", "Hotdogs","Rogues", "Sailors", "Navigators"
        };
        
        /// <summary>
        /// Preselects the first country through the same handler the popup uses, so the flag, label
        /// and country code stay in step; with an empty country list nothing is set. The create
        /// button starts disabled and is re-enabled through TryEnableCreateButton when the name
        /// text changes.
        /// </summary>
        private void SetupButtons()
        {
            mView.CreateBtn.TF.Text = Localization.GUILDS.BUTTON_CREATE;

            if (GameDatabase.Instance.Countries.Count > 0)
            {
                MLanguageSelectPopup_OnItemSelected(GameDatabase.Instance.Countries[0]);
            }
            
            AddButtonListeners();

            mView.CreateBtn.Disabled = true;
        }

        /// <summary>
        /// The subscriptions made here are not removed anywhere in this class, so this must run
        /// once per view.
        /// </summary>
        private void AddButtonListeners()
        {
            mView.Stage.TouchTap += OnStageTapped;
            mView.NameTF.TextChanged += OnTextChanged;

            mView.RandomizeBtn.ButtonTap += OnRandomizeNameButtonTapped;
            mView.RandomizeLogoBtn.ButtonTap += OnRandomizeLogoButtonTapped;
            mView.CreateBtn.ButtonTap += OnCreateButtonTapped;

            mView.DecalInfo.Icon.TouchTap += LaunchLogoCreator;
            // EditBtn raises a button-tap event, so a lambda adapts it to LaunchLogoCreator, which
            // takes touch arguments it never reads.
            mView.EditBtn.ButtonTap += (object obj, EventArgs args) => LaunchLogoCreator(null, null);
            mView.CountrySelector.ButtonTap += LanguageSelector_ButtonTap;
            
            mLanguageSelectPopup.OnItemSelected += MLanguageSelectPopup_OnItemSelected;

            mView.PrivacyType.OnSelectedButtonChanged += OnPrivacyRadioButtonTapped;
            mView.GuildRank.OnSelectedButtonChanged += OnRankRadioButtonTapped;
        }

        /// <summary>
        /// A null selection is ignored, leaving the previous flag, label and code in place.
        /// Otherwise the flag image is loaded from under Menus/images/countryflags/ and the code is
        /// stored for the creation request.
        /// </summary>
        private void MLanguageSelectPopup_OnItemSelected(GameDatabase.CountryCodeInfo obj)
        {
            if (obj != null)
            {
                mView.CountrySelector.Image.SwapImage("Menus/images/countryflags/" + obj.FlagPath, MovieClipScaleMode.ConstrainAll);
                mView.CountrySelector.TF.SetText(obj.Country);
                mChosenCountryCode = obj.Code;
            }
        }

        private void LanguageSelector_ButtonTap(object sender, EventArgs touchEvent)
        {
            mLanguageSelectPopup.PushOnTop();
        }

        /// <summary>
        /// Seeds the popup with the current indices so it opens on the present logo. The confirm
        /// handler is subscribed on each launch and removes itself once it runs.
        /// </summary>
        private void LaunchLogoCreator(object sender, TouchEventArgs touchEvent)
        {
            mLogoCreatorPopup.SetIconData(mChosenBackerColorIndex, mChosenBorderColorIndex, mChosenDecalIndex);
            mLogoCreatorPopup.PushOnTop();
            mLogoCreatorPopup.OnLogoConfirmed += MLogoCreatorPopup_OnLogoConfirmed;
        }

        /// <summary>
        /// The popup's indices must be valid for Colors and DecalIcons, because both redraws index
        /// those arrays directly. After redrawing, this unsubscribes itself and closes the popup
        /// only if it is still topmost.
        /// </summary>
        private void MLogoCreatorPopup_OnLogoConfirmed(int backgroundIndex, int borderIndex, int decalIndex)
        {
            mChosenBackerColorIndex = backgroundIndex;
            mChosenBorderColorIndex = borderIndex;
            mChosenDecalIndex = decalIndex;
            UpdateDecalBacker();
            UpdateDecalIcon();
            mLogoCreatorPopup.OnLogoConfirmed -= MLogoCreatorPopup_OnLogoConfirmed;
            mLogoCreatorPopup.PopIfTopmost();
        }

        /// <summary>
        /// Each radio button's Name is set to its enum's integer value as a string. The groups
        /// report the selected Name, and the tap handlers parse it back with Int32.Parse, so these
        /// names must stay numeric. UpdateButtons runs after naming and before SelectedButton is
        /// set.
        /// </summary>
        private void SetupRadios()
        {
            mView.GuildSeriousness.TF.IsUpperCase = true;
            mView.GuildSeriousness.TF.SetText(((GuildSeriousness) mGuildSeriousnessIndex).GetLoc());
            
            mView.GuildSeriousness.NextBtn.ButtonTap += NextBtn_ButtonTap;
            mView.GuildSeriousness.PreviousBtn.ButtonTap += PrevBtn_ButtonTap;

            mView.GuildFrequency.TF.IsUpperCase = true;
            mView.GuildFrequency.TF.SetText(((GuildFrequency)mGuildFrequencyIndex).GetLoc());

            mView.GuildFrequency.NextBtn.ButtonTap += NextFreqBtn_ButtonTap;
            mView.GuildFrequency.PreviousBtn.ButtonTap += PrevFreqBtn_ButtonTap;

            mView.GuildRank.CoLeader.TF.IsUpperCase = true;
            mView.GuildRank.CoLeader.TF.SetText(GuildRank.Coleader.GetLoc());
            mView.GuildRank.CoLeader.Name = ((int)GuildRank.Coleader).ToString();
                
            mView.GuildRank.Officer.TF.IsUpperCase = true;
            mView.GuildRank.Officer.TF.SetText(GuildRank.Officer.GetLoc());
            mView.GuildRank.Officer.Name = ((int)GuildRank.Officer).ToString();

            mView.GuildRank.Member.TF.IsUpperCase = true;
            mView.GuildRank.Member.TF.SetText(GuildRank.Member.GetLoc());
            mView.GuildRank.Member.Name = ((int)GuildRank.Member).ToString();

            mView.GuildRank.UpdateButtons();
            mView.GuildRank.SelectedButton = ((int)GuildRank.Coleader).ToString();

            mView.PrivacyType.Public.TF.SetText(GuildPrivacy.Public.GetLoc());
            mView.PrivacyType.Public.Name = ((int)GuildPrivacy.Public).ToString();
            
            mView.PrivacyType.InviteOnly.TF.SetText(GuildPrivacy.InviteOnly.GetLoc());
            mView.PrivacyType.InviteOnly.Name = ((int)GuildPrivacy.InviteOnly).ToString();
            
            mView.PrivacyType.Private.TF.SetText(GuildPrivacy.Private.GetLoc());
            mView.PrivacyType.Private.Name = ((int)GuildPrivacy.Private).ToString();

            mView.PrivacyType.UpdateButtons();
            mView.PrivacyType.SelectedButton = ((int)GuildPrivacy.Public).ToString();

            // Only the Public privacy option stays visible, and the whole rank group is hidden, so
            // the player cannot change these two choices from this menu.
            mView.PrivacyType.InviteOnly.Visible = mView.PrivacyType.Private.Visible = false;
            mView.GuildRank.Visible = false;
        }

        /// <summary>
        /// Cycles backwards: from 0 it wraps to Occasionally, otherwise it steps down by one, then
        /// redraws the label from the new value.
        /// </summary>
        private void PrevFreqBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            if (mGuildFrequencyIndex == 0)
            {
                mGuildFrequencyIndex = (int)GuildFrequency.Occasionally;
            }
            else
            {
                mGuildFrequencyIndex--;
            }

            mView.GuildFrequency.TF.SetText(((GuildFrequency)mGuildFrequencyIndex).GetLoc());
        }

        /// <summary>
        /// Steps forward until Occasionally, then wraps to Daily. Together with the previous
        /// handler this loops over the enum, so the values in that span must be consecutive
        /// integers for each step to land on a defined member.
        /// </summary>
        private void NextFreqBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            if (mGuildFrequencyIndex < (int)GuildFrequency.Occasionally)
            {
                mGuildFrequencyIndex++;
            }
            else
            {
                mGuildFrequencyIndex = (int)GuildFrequency.Daily;
            }

            mView.GuildFrequency.TF.SetText(((GuildFrequency)mGuildFrequencyIndex).GetLoc());
        }

        /// <summary>
        /// At Casual this jumps to PrettySerious; otherwise it decrements, relying on consecutive
        /// enum values as the frequency handlers do.
        /// </summary>
        private void PrevBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            if (mGuildSeriousnessIndex == (int)GuildSeriousness.Casual)
            {
                mGuildSeriousnessIndex = (int)GuildSeriousness.PrettySerious;
            }
            else
            {
                mGuildSeriousnessIndex--;
            }

            mView.GuildSeriousness.TF.SetText(((GuildSeriousness)mGuildSeriousnessIndex).GetLoc());
        }

        /// <summary>
        /// Increments until PrettySerious, then wraps back to Casual, so repeated taps cycle
        /// through every level.
        /// </summary>
        private void NextBtn_ButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            if (mGuildSeriousnessIndex < (int)GuildSeriousness.PrettySerious)
            {
                mGuildSeriousnessIndex++;
            }
            else
            {
                mGuildSeriousnessIndex = (int)GuildSeriousness.Casual;
            }

            mView.GuildSeriousness.TF.SetText(((GuildSeriousness)mGuildSeriousnessIndex).GetLoc());
        }

        /// <summary>
        /// Draws the logo from the current indices. It runs before the random logo is chosen, so
        /// this first draw uses index 0 for all three.
        /// </summary>
        private void SetData()
        {
            UpdateDecalIcon();
            UpdateDecalBacker();
            UpdateLanguage();
        }

        /// <summary>
        /// Indexing throws if mChosenDecalIndex falls outside DecalIcons.
        /// </summary>
        private void UpdateDecalIcon()
        {
            string iconName = DecalIcons[mChosenDecalIndex];
            mView.DecalInfo.Icon.SwapImage(UIUtils.GuildIconPath(iconName), MovieClipScaleMode.ConstrainAll);
        }

        /// <summary>
        /// Backer and border both read from Colors. For example, index 2 gives 0xB40000, which is
        /// converted to a Color32 and applied as a tint.
        /// </summary>
        private void UpdateDecalBacker()
        {
            Color32 fillColor = ColorUtils.Color32FromRGB(Colors[mChosenBackerColorIndex]);
            Color32 borderColor = ColorUtils.Color32FromRGB(Colors[mChosenBorderColorIndex]);

            UIUtils.Tint(mView.DecalInfo.BackgroundTint, fillColor);
            UIUtils.Tint(mView.DecalInfo.BorderTint, borderColor);
        }

        private void UpdateLanguage()
        {
        }

        #region Button Tapped
        /// <summary>
        /// Applies the result to the button and also returns it.
        /// </summary>
        private bool TryEnableCreateButton()
        {
            bool enabled = CanEnableCreateButton();
            mView.CreateBtn.Disabled = !enabled;
            return enabled;
        }

        /// <summary>
        /// A name counts as valid when it is neither null nor empty, so whitespace-only text
        /// passes.
        /// </summary>
        private bool CanEnableCreateButton()
        {
            return !string.IsNullOrEmpty(mView.NameTF.Text);
        }

        private void OnStageTapped(object sender, TouchEventArgs touchEvent)
        {
            DisplayObject obj = (DisplayObject)touchEvent.Target;
        }

        /// <summary>
        /// Runs on every edit, so the create button tracks whether the name is empty.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs args)
        {
            TryEnableCreateButton();
        }

        /// <summary>
        /// Blocks a second request while one is awaited. It is cleared once the response arrives,
        /// whatever the result, so after a failure the player can tap again.
        /// </summary>
        bool mAwaitingGuildCreationResponse = false;
        /// <summary>
        /// Declared async void so it can serve as an event handler. The name check is repeated here
        /// rather than relying on the button's disabled state.
        /// </summary>
        private async void OnCreateButtonTapped(object sender, EventArgs touchEvent)
        {
            if (CanEnableCreateButton() && !mAwaitingGuildCreationResponse)
            {
                GameSoundManager.Instance.PlaySound("play_menu_guilds_join");

                mAwaitingGuildCreationResponse = true;

                // Builds the request from the stored choices: raw palette values rather than
                // indices, the icon name, and the player's current level as AvgLevel.
                GuildData gd = new GuildData("someStoreId")
                {
                    GuildName = mView.NameTF.Text,
                    IconId = DecalIcons[mChosenDecalIndex],
                    IconBackerColor = Colors[mChosenBackerColorIndex],
                    IconBorderColor = Colors[mChosenBorderColorIndex],
                    GuildLanguage = mChosenLanguage,
                    CountryCode = mChosenCountryCode,
                    Privacy = mChosenPrivacy,
                    RaidRank = mChosenRaidRank,
                    RaidFrequency = (GuildFrequency) mGuildFrequencyIndex,
                    Seriousness = (GuildSeriousness) mGuildSeriousnessIndex,
                    AvgLevel = PlayerProfile.Instance.PlayerLevel
                };

                GuildServerData gsd = GuildServerData.CreateFromGuildData(gd);

                CreateGuildResponse resp = await TorNetServerManager.Instance.CreateGuild(gsd);
                // On success the server's guild data becomes the player's guild, the joined-guild
                // achievement advances by one, and listeners receive the locally built gd rather
                // than resp.GuildData. On failure only the flag below changes.
                if (resp.IsSuccess)
                {
                    TorNetServerManager.Instance.MyGuildData = resp.GuildData;
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.JoinedGuild, 1, null, true);
                    OnCreateGuild?.Invoke(gd);
                }

                mAwaitingGuildCreationResponse = false;
            }
        }

        /// <summary>
        /// Draws three indices, each from a fresh FastRandom, and joins the words with spaces. For
        /// example, indices 0, 0 and 0 give "Awesome Space Team".
        /// </summary>
        private void OnRandomizeNameButtonTapped(object sender, EventArgs touchEvent)
        {
            FastRandom rnd = new FastRandom();
            int nameAdjectiveIndex = rnd.Next(mNameAdjectives.Length);

            rnd = new FastRandom();
            int nameNounIndex = rnd.Next(mNameNouns.Length);

            rnd = new FastRandom();
            int nameJobIndex = rnd.Next(mNameJobs.Length);

            string randAdj = mNameAdjectives[nameAdjectiveIndex];
            string randNoun = mNameNouns[nameNounIndex];
            string randJob = mNameJobs[nameJobIndex];

            mView.NameTF.SetText("{0} {1} {2}", randAdj, randNoun, randJob);

            GameSoundManager.Instance.PlaySound("play_menu_random");
        }

        /// <summary>
        /// One generator picks the border, backer and decal indices, each below its table's length,
        /// so border and backer may coincide. The logo is then redrawn.
        /// </summary>
        private void OnRandomizeLogoButtonTapped(object sender, EventArgs touchEvent)
        {
            FastRandom rnd = new FastRandom();

            mChosenBorderColorIndex = rnd.Next(Colors.Length);
            mChosenBackerColorIndex = rnd.Next(Colors.Length);
            mChosenDecalIndex = rnd.Next(DecalIcons.Length);

            GameSoundManager.Instance.PlaySound("play_menu_random");

            UpdateDecalIcon();
            UpdateDecalBacker();
        }

        /// <summary>
        /// current is the Name of the newly selected button, an enum integer assigned in
        /// SetupRadios. Selecting Public yields that value as text, which is parsed and cast back
        /// to GuildPrivacy.
        /// </summary>
        private void OnPrivacyRadioButtonTapped(SwfRadio sender, string previous, string current)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            int privacyEnumVal = Int32.Parse(current);
            mChosenPrivacy = (GuildPrivacy)privacyEnumVal;
        }

        /// <summary>
        /// Works the same way as the privacy handler, mapping the parsed Name back to GuildRank.
        /// </summary>
        private void OnRankRadioButtonTapped(SwfRadio sender, string previous, string current)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            int rankEnumVal = Int32.Parse(current);
            mChosenRaidRank = (GuildRank)rankEnumVal;
        }

        #endregion
    }

}
