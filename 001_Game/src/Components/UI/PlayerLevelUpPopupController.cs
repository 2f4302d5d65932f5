/*
 * Drives the level-up popup: it lays out up to four text rows describing what the new level gives,
 * builds reward item modules, and plays everything in a fixed order. StartSequence first calls
 * CleanUp, then fills the rows and rewards, then animates. The header tweens start after 500 ms.
 * The rows pop in one after another, starting at 800 ms. The rewards are then shown one at a time
 * from a queue of actions, each module asking for the next. The first tap or back press jumps to
 * the end state. A later one closes the popup once mAnimationComplete is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Components.UI
{
    /// <summary>
    /// Shared visibility logic for animated parts: a target is shown only when both Enabled and
    /// Visible are true, and every change to either flag re-runs Update.
    /// </summary>
    internal abstract class ControllerBase
    {
        /// <summary>
        /// Starts true, so a freshly built item counts as enabled until CleanUp turns it off.
        /// </summary>
        private bool mEnabled = true;
        private bool mVisible = false;

        public abstract void AnimateIn(int delayMS, UserInterface.TweenDelegate callback = null);
        public abstract void Skip();

        public bool Enabled
        {
            get => mEnabled;
            set 
            {
                mEnabled = value;
                Update();
            }
        }

        public bool Visible
        {
            get => mVisible;
            set 
            {
                mVisible = value;
                Update();
            }
        }

        /// <summary>
        /// Clears both flags and then calls Update once, which hides the target.
        /// </summary>
        public virtual void CleanUp()
        {
            mVisible = false;
            mEnabled = false;
            Update();
        }

        protected abstract void Update();
    }

    /// <summary>
    /// One text row of the popup, bound to a view clip and to a one-shot effect drawn beside it.
    /// SetData enables the row, but the row stays hidden until its pop-in tween actually starts.
    /// </summary>
    internal class ContentItemController : ControllerBase
    {
        public enum ItemState
        {
            Unlocked,
            Minifig,
            Energy,
            Locked
        }

        /// <summary>
        /// Unlocked rows use the kGreenVFX path and every other state uses kPurpleVFX.
        /// </summary>
        private const string kPurpleVFX = "Templates/VFX/ui/vfx_medium_button_appear.tx";
        private const string kGreenVFX = "Templates/VFX/ui/vfx_rare_button_appear.tx";
        private string mText;
        private ItemState mState;
        private SwfInterface.PlayerLevelUp.ContentItem mTarget;
        private UserInterface.TweenLite mTween;
        private UserInterface.Controls.CS.CSBdaeDisplay mBdae = new UserInterface.Controls.CS.CSBdaeDisplay();

        /// <summary>
        /// The effect is added to the target's parent rather than to the target, so it does not
        /// scale with the row's pop-in tween. It is centred vertically on the row (Y plus half its
        /// Height) and stays stopped until the row appears.
        /// </summary>
        public ContentItemController(SwfInterface.PlayerLevelUp.ContentItem target)
        {
            mTarget = target;

            mTarget.Parent.AddChild(mBdae);
            mBdae.X = mTarget.X;
            mBdae.Y = mTarget.Y + mTarget.Height / 2f;
            mBdae.UniformScale = 1000f;
            mBdae.Loop = false;
            mBdae.Stop();
        }

        public void SetData(ItemState state, string text)
        {
            mState = state;
            mText = text;
            mBdae.Path = mState == ItemState.Unlocked ? kGreenVFX : kPurpleVFX;

            // Setting Enabled runs Update, which keeps the row hidden because Visible is still
            // false.
            Enabled = true;
        }

        public override void AnimateIn(int delayMS, UserInterface.TweenDelegate callback = null)
        {
            // Killing the previous tween keeps a re-run from leaving two tweens on the same clip.
            mTween?.Kill();

            this.mTarget.ScaleX = 0.1f;
            this.mTarget.ScaleY = 0.1f;
            this.mTarget.Alpha = 0f;

            // The row grows from 0.1 to full scale and fades in over 200 ms after delayMS. The
            // callback fires on completion, which is how the caller chains the next row.
            mTween = UserInterface.TweenLite.To(this.mTarget, 200, new UserInterface.TweenLiteArgs
            {
                Delay = delayMS,
                ScaleX = 1f,
                ScaleY = 1f,
                Alpha = 1f,

                OnStart = (tween, obj) => 
                {
                    // The row is revealed only here, so during the delay it stays hidden instead
                    // of showing at 0.1 scale.
                    Visible = true;
                    mBdae.Start();
                },
                
                OnComplete = callback
            });
        }

        /// <summary>
        /// Forces the row into its final state and stops the effect.
        /// </summary>
        public override void Skip()
        {
            // Rows that SetData did not enable are left hidden.
            if (!Enabled)
                return;

            mTween?.Kill();
            Visible = true;

            this.mTarget.ScaleX = 1f;
            this.mTarget.ScaleY = 1f;
            this.mTarget.Alpha = 1f;
            mBdae.Stop();
        }

        /// <summary>
        /// Returns early while mTarget is unset.
        /// </summary>
        protected override void Update()
        {
            if (mTarget == null)
                return;

            mTarget.Visible = Enabled && Visible;

            if (mTarget.Visible)
            {
                // The clip frame label is the state name in lower case, for example Energy goes to
                // "energy".
                mTarget.GotoAndStop(mState.ToString().ToLower());

                mTarget.TF.TextColor = GetTextColor(mState);
                // Locked rows show their text at half opacity.
                mTarget.TF.Alpha = mState == ItemState.Locked ? 0.5f : 1f;
                mTarget.TF.IsLocalized = false;
                mTarget.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
                mTarget.TF.SetText(mText);
            }
        }

        /// <summary>
        /// Unlocked rows get black text; Locked, Minifig and Energy get white.
        /// </summary>
        private uint GetTextColor(ItemState state)
        {
            switch (state)
            {
                case ItemState.Locked:
                    return 0xFFFFFF;
                case ItemState.Minifig:
                    return 0xFFFFFF;
                case ItemState.Unlocked:
                    return 0x000000;
                case ItemState.Energy:
                    return 0xFFFFFF;

                default:
                    Common.LogUtils.Error("State not handled: " + state.ToString());
                    return 0xFFFFFF;
            }
        }
    }

    /// <summary>
    /// Popup shown when the player reaches a new level.
    /// </summary>
    [AssociatedView(typeof(SwfInterface.PlayerLevelUp.SwfPlayerLevelUpPopupView))]
    public class PlayerLevelUpPopupController: PopupController
    {
        private bool mAnimationComplete = false;
        /// <summary>
        /// Every header tween carries this tag so that a single KillAllByTag call stops all of them
        /// at once.
        /// </summary>
        private const int kTweenTag = 384792739;
        private SwfInterface.PlayerLevelUp.SwfPlayerLevelUpPopupView mView;

        private List<ContentItemController> mItemControllers = new List<ContentItemController>();
        private List<ItemModuleHelper> mRewardControllers = new List<ItemModuleHelper>();
        private UserInterface.Controls.CS.CSBdaeDisplay mPlayerBdae = new UserInterface.Controls.CS.CSBdaeDisplay(path: "Templates/VFX/ui/vfx_icon_lvl_up.tx");

        private Queue<Action> rewardFunctions = new Queue<Action>();

        protected override void OnSetupView(UserInterface.IUIView view)
        {
            mView = view as SwfInterface.PlayerLevelUp.SwfPlayerLevelUpPopupView;
            mView.HAnchor = Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center;
            mView.VAnchor = Ixtarex.Engine.UI.Layout.VerticalAnchor.Center;
            mView.OverlayCloseable = false;

            // There are four slots, Item0 to Item3. SetContentItems fills at most one row of each
            // of four kinds, so its index never passes 3.
            for(var i = 0; i < 4; i++)
            {
                mItemControllers.Add(new ContentItemController(UserInterface.MovieClipExtensions.GetChildByName<SwfInterface.PlayerLevelUp.ContentItem>(mView, $"Item{i}")));
            }

            mView.LevelUp.TF.SetText(Game.Localization.ENTRY.LEVEL_UP);

            SetupPlayerBdae();
            StartSequence();
        }

        /// <summary>
        /// Can run again on the same view; the CleanUp call first resets rows, rewards and the tap
        /// handler.
        /// </summary>
        public void StartSequence()
        {
            // Each item starts out enabled, so this CleanUp must run before SetContentItems. Only
            // the rows that SetContentItems fills are enabled again and animated.
            CleanUp();

            mAnimationComplete = false;
            mView.Level.TF.SetText(PlayerProfile.Instance.PlayerLevel);
            SetContentItems();
            SetRewardItems();

            AnimateIn();

            GameSoundManager.Instance.PlaySound("play_menu_player_level_up");
        }

        /// <summary>
        /// Resets the header to its start pose and then tweens it in.
        /// </summary>
        private void AnimateIn()
        {
            UserInterface.TweenMax.KillAllByTag(kTweenTag);

            mView.Level.Alpha = 0;
            mView.PlayerIcon.ScaleX = 0.1f;
            mView.PlayerIcon.ScaleY = 0.1f;
            mView.PlayerIcon.Alpha = 0;
            // The level number starts five times larger, on top of the player icon. It then
            // shrinks back to its Origin with a quadratic ease-out.
            mView.Level.ScaleX = 5f;
            mView.Level.ScaleY = 5f;
            mView.Level.X = mView.PlayerIcon.X;
            mView.Level.Y = mView.PlayerIcon.Y;

            mView.LevelUp.ScaleX = 0.1f;
            mView.LevelUp.ScaleY = 0.1f;
            mView.LevelUp.Alpha = 0;

            mPlayerBdae.Start();
            UserInterface.TweenLite.To(mView.PlayerIcon, 400, new UserInterface.TweenLiteArgs
            {
                Alpha = 1f,
                ScaleX = 1f,
                ScaleY = 1f,
                Delay = 500
            }, kTweenTag);

            UserInterface.TweenLite.To(mView.LevelUp, 400, new UserInterface.TweenLiteArgs
            {
                Alpha = 1f,
                ScaleX = 1f,
                ScaleY = 1f,
                Delay = 500
            }, kTweenTag);

            UserInterface.TweenLite.To(mView.Level, 400, new UserInterface.TweenLiteArgs
            {
                ScaleX = 1f,
                ScaleY = 1f,
                Delay = 500,
                X = mView.Level.Origin.X,
                Y = mView.Level.Origin.Y,
                OnStart = (tween, obj) => {
                    mView.Level.Alpha = 1;
                    // Taps are handled only from here on, so a tap during the 500 ms delay does
                    // nothing.
                    mView.Stage.TouchTap += OnTouchEvent;
                },
                Ease = UserInterface.Easing.Quadratic.EaseOut
            }, kTweenTag);

            // ToList makes a copy, so CycleAnimationControllers can consume it without touching
            // mItemControllers. When no row is enabled, the callback runs at once and the rewards
            // start straight away.
            CycleAnimationControllers(mItemControllers.Where(c => c.Enabled).ToList<ControllerBase>(), delayMS: 800, callback:() => 
            {
                SpawnNextReward();
            });
        }

        /// <summary>
        /// Animates the first controller, removes it from the list, and recurses from its
        /// completion callback until the list is empty, then calls callback. Only the first row
        /// waits delayMS; later rows start as soon as the previous one finishes.
        /// </summary>
        private void CycleAnimationControllers(List<ControllerBase> mRemaining, int delayMS = 0, Action callback = null)
        {
            if (mRemaining.Count == 0)
            {
                callback?.Invoke();
                return;
            }

            var controller = mRemaining[0];
            mRemaining.RemoveAt(0);
            controller.AnimateIn(delayMS, (tween, obj) =>
            {
                CycleAnimationControllers(mRemaining, delayMS: 0, callback: callback);
            });
        }

        /// <summary>
        /// Fills rows in this order: content unlocked at this level, minifig cap, energy, next
        /// locked content. itemIndex moves forward only when a row is used, so the used rows are
        /// always contiguous from slot 0.
        /// </summary>
        private void SetContentItems()
        {
            var localization = Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World);

            var contentPair = GetUnlockedContent();
            var nextPair = GetNextUnlockableContent();
            var itemIndex = 0;

            var playerProfile = PlayerProfile.Instance;
            var gameDB = GameDatabase.Instance;


            // FirstOrDefault returns a pair with a null Key when nothing matches, which this check
            // catches.
            if(!string.IsNullOrEmpty(contentPair.Key))
            {
                var flaggableVal = TownSquareObjectType.None;
                // A key that parses to a TownSquareObjectType other than None uses that type's
                // GetLoc text. Otherwise only the "AutoPlay" and "Brick Finder" keys are
                // recognised, and any other key adds no row.
                Enum.TryParse(contentPair.Key, out flaggableVal);

                var contentLocValue = string.Empty;
                if (flaggableVal != TownSquareObjectType.None) 
                {
                    contentLocValue = flaggableVal.GetLoc();
                }
                else if(contentPair.Key == "AutoPlay")
                {
                    contentLocValue = Game.Localization.ENTRY.GATED_CONTENT_AUTOPLAY;
                }
                else if(contentPair.Key == "Brick Finder") 
                {
                    contentLocValue = Game.Localization.ENTRY.TITLE_BRICK_FINDER;
                }

                if (contentLocValue != string.Empty)
                {
                    var text = localization.FormatString(Game.Localization.ENTRY.GATED_CONTENT_NOW_UNLOCKED, localization.FormatString(contentLocValue));
                    mItemControllers[itemIndex].SetData(ContentItemController.ItemState.Unlocked, text);
                    itemIndex++;
                }
            }

            // The minifig row shows from level 3 upward; level 2 gives no row.
            if(playerProfile.PlayerLevel > 2)
            {
                mItemControllers[itemIndex].SetData(ContentItemController.ItemState.Minifig, localization.FormatString(Game.Localization.ENTRY.MINIFIGS_MAX_LEVEL_INCREASED));
                itemIndex++;
            }

            // The lower index is clamped to 1, so at level 1 both reads use entry 1 and no energy
            // row appears. At level 5, entry 4 is compared with entry 5.
            var previousEnergy = gameDB.EnergyTable[Ixtarex.Engine.GameMath.Max(1, playerProfile.PlayerLevel - 1)];
            var currentEnergy = gameDB.EnergyTable[playerProfile.PlayerLevel];

            if (currentEnergy > previousEnergy)
            {
                mItemControllers[itemIndex].SetData(ContentItemController.ItemState.Energy, localization.FormatString(Game.Localization.ENTRY.MAX_ENERGY_INCREASED_BY));
                itemIndex++;
            }

            if (!string.IsNullOrEmpty(nextPair.Key))
            {
                var flaggableVal = TownSquareObjectType.None;
                Enum.TryParse(nextPair.Key, out flaggableVal);

                var contentLocValue = string.Empty;
                if (flaggableVal != TownSquareObjectType.None) 
                {
                    contentLocValue = flaggableVal.GetLoc();
                }
                else if(nextPair.Key == "AutoPlay")
                {
                    contentLocValue = Game.Localization.ENTRY.GATED_CONTENT_AUTOPLAY;
                }
                else if(nextPair.Key == "Brick Finder") 
                {
                    contentLocValue = Game.Localization.ENTRY.TITLE_BRICK_FINDER;
                }

                // If the next content unlocks at 7 and the player is at 5, this is 2 and the
                // plural text gets 2. At 6 it would be 1, which picks the singular text.
                var levelDifference = nextPair.Value - PlayerProfile.Instance.PlayerLevel;
                var locValueToUse = levelDifference == 1 ? Game.Localization.ENTRY.GATED_CONTENT_UNLOCKED_IN_SINGULAR : Game.Localization.ENTRY.GATED_CONTENT_UNLOCKED_IN;
                var text = Ixtarex.Engine.LocalizationExtensions.GetLocalization(Ixtarex.Engine.GameApplication.Instance.World).FormatString(locValueToUse, localization.FormatString(contentLocValue), levelDifference);

                mItemControllers[itemIndex].SetData(ContentItemController.ItemState.Locked, text);
            }
        }

        /// <summary>
        /// Builds one module per reward of the current level, then positions them. The modules are
        /// added to the view later, when their queued action runs.
        /// </summary>
        private void SetRewardItems()
        {
            var rewards = GameDatabase.Instance.LevelInfo.GetLevelRewards(PlayerProfile.Instance.PlayerLevel);
            // A null list means this level has no rewards, and the queue stays empty.
            if(rewards == null)
            {
                return;
            }

            float totalWidth = 0f;

            Common.LogUtils.Assert(rewards.Count <= 3, "Probably have to talk to design about this. Original design was that there will be max 3 rewards per level.");

            var gameDB = GameDatabase.Instance;

            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = rewards[i];
                var gearItem = gameDB.TryGetGearItem(reward.StoreID);
                string rarityString = string.Empty;
                if (gearItem != null)
                {
                    rarityString = gearItem.RarityString;
                }

                var imagePath = GameDatabase.Instance.GetItemImage(reward.StoreID);
                var backerPath = GameDatabase.Instance.GetItemBackerImage(reward.StoreID);
                var tierPath = GameDatabase.Instance.GetItemTierImage(reward.StoreID);
                var module = new ItemModuleHelper(new SwfInterface.PlayerLevelUp.ItemModule(), reward.StoreID, (int)reward.Amount, reward.FirstTime, imagePath, rarityString, backerPath, tierPath, false);
                mRewardControllers.Add(module);
                module.OnModuleTapped += RewardTapped;
                module.InitForSequentialRewards();

                // Each action adds its module to the view and plays it. It also subscribes
                // SpawnNextReward, so the module can trigger the next queued reward.
                rewardFunctions.Enqueue(() =>
                {
                    this.mView.AddChild(module.Module);
                    module.Play();
                    module.SpawnNextReward += SpawnNextReward;
                });

                // Indexing by i matches module only because CleanUp emptied mRewardControllers
                // before this loop.
                totalWidth += mRewardControllers[i].Width + 10f;
            }

            // move rewards to their intended position
            var startingX = mView.RewardPoint.X - (totalWidth / 2f) + 5f;
            // Every slot gets the same width. With three modules 100 wide, totalWidth is 330 and
            // the slots sit 110 apart. The first slot starts 160 to the left of RewardPoint.X.
            var rewardWidth =  totalWidth / mRewardControllers.Count;

            for (int i = 0; i < mRewardControllers.Count; i++)
            {
                var reward = mRewardControllers[i];
                var rewardX = startingX + (rewardWidth * i);
                reward.X = rewardX;
                // Each module is placed its own Height above RewardPoint.Y.
                reward.Y = mView.RewardPoint.Y - reward.Height;
            }
        }

        void RewardTapped(string id)
        {
            var destination = new ItemDescriptionPopupController(id);
            destination.PushOnTop();
        }

        /// <summary>
        /// Shows the next queued reward. When the queue is empty it marks the sequence complete, so
        /// the next tap closes the popup.
        /// </summary>
        private void SpawnNextReward()
        {
            if (rewardFunctions.Count > 0)
            {
                var rewardFunction = rewardFunctions.Dequeue();
                rewardFunction();
            }
            else
            {
                mAnimationComplete = true;
            }
        }

        /// <summary>
        /// Has the same effect as a tap on the stage.
        /// </summary>
        public void OnBackKeyPressed()
        {
            OnTouchEvent(null, null);
        }

        private void OnTouchEvent(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Once the sequence has finished, a tap closes the popup, but only while it is the top
            // popup. A tap while a description popup sits on top does nothing.
            if (mAnimationComplete)
            {
                if(this.PopupManager?.TopPopup == this)
                {
                    CleanUp();
                    this.PopIfTopmost();
                }
                return;
            }

            // The first tap skips. It sets the complete flag so that the next tap closes the
            // popup.
            mAnimationComplete = true;

            UserInterface.TweenMax.KillAllByTag(kTweenTag);
            // Removing the handler before adding it leaves exactly one subscription, however many
            // were there before.
            this.mView.Stage.TouchTap -= OnTouchEvent;
            this.mView.Stage.TouchTap += OnTouchEvent;

            this.mView.Level.ScaleX = 1f;
            this.mView.Level.ScaleY = 1f;
            this.mView.Level.Alpha = 1;

            this.mView.PlayerIcon.ScaleX = 1f;
            this.mView.PlayerIcon.ScaleY = 1f;
            this.mView.PlayerIcon.Alpha = 1;

            this.mView.LevelUp.ScaleX = 1f;
            this.mView.LevelUp.ScaleY = 1f;
            this.mView.LevelUp.Alpha = 1;

            // Rows that are not enabled ignore Skip and stay hidden.
            this.mItemControllers.ForEach(c => c.Skip());

            // Every queued reward is added and played at once, emptying the queue.
            while (rewardFunctions.Count > 0)
                rewardFunctions.Dequeue()();
        }

        /// <summary>
        /// Undoes what a sequence set up, so StartSequence can run again or the popup can close.
        /// </summary>
        private void CleanUp()
        {
            this.mView.Stage.TouchTap -= OnTouchEvent;
            this.mItemControllers.ForEach(c => c.CleanUp());
            CleanUpRewards();
            rewardFunctions.Clear();
            mPlayerBdae.Stop();
        }

        private void SetupPlayerBdae()
        {
            this.mPlayerBdae.UniformScale = 1000f;
            this.mPlayerBdae.Loop = false;
            this.mPlayerBdae.X = this.mView.PlayerIcon.X;
            this.mPlayerBdae.Y = this.mView.PlayerIcon.Y;
            this.mView.AddChild(mPlayerBdae);
        }

        /// <summary>
        /// Returns the first gated entry whose level equals the player's level, in the enumeration
        /// order of LevelGatedContent.
        /// </summary>
        private KeyValuePair<string, int> GetUnlockedContent()
        {
            var gameDB = GameDatabase.Instance;
            var playerLevel = PlayerProfile.Instance.PlayerLevel;

            var pair = gameDB.LevelGatedContent
                .Where(kvp => kvp.Value == playerLevel)
                .FirstOrDefault();

            return pair;
        }

        /// <summary>
        /// Returns the entry with the lowest level above the player's level, or a default pair with
        /// a null Key when there is none.
        /// </summary>
        private KeyValuePair<string, int> GetNextUnlockableContent()
        {
            var gameDB = GameDatabase.Instance;
            var playerLevel = PlayerProfile.Instance.PlayerLevel;

            var pair = gameDB.LevelGatedContent
                .Where(kvp => kvp.Value > playerLevel)
                .OrderBy(kvp => kvp.Value)
                .FirstOrDefault();

            return pair;
        }

        /// <summary>
        /// With the player at 5 and range 2, this yields entries gated at levels 6 and 7. The query
        /// is evaluated lazily each time it is enumerated.
        /// </summary>
        private IEnumerable<KeyValuePair<string, int>> GetGatedContentWithinRange(int range = 2)
        {
            var gameDB = GameDatabase.Instance;
            var playerLevel = PlayerProfile.Instance.PlayerLevel;

            var pairs = gameDB.LevelGatedContent
                .Where(kvp => kvp.Value > playerLevel && kvp.Value - range <= playerLevel);

            return pairs;
        }
        
        private void CleanUpRewards()
        {
            foreach(var reward in mRewardControllers)
            {
                // Detaching SpawnNextReward stops a destroyed module from advancing the reward
                // queue.
                this.mView?.RemoveChild(reward.Module);
                reward.SpawnNextReward -= SpawnNextReward;
                reward.Destroy();
            }
            mRewardControllers.Clear();
        }
    }
}
