/*
 * Shows a HUD panel listing a set's possible rewards at a given screen position. Init creates the
 * panel, hooks list item rendering and hides the panel at once. ShowRewardsForSet looks up the
 * set's rewards in GameDatabase, drops duplicate store IDs, places the panel around the point and
 * fades it in. It does nothing if that set is already shown. The list fills rows through
 * OnRewardItemSet by index into mRewards. Show and hide share kTweenTag, and Cleanup removes the
 * panel.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.SetDiorama;
using Vector2 = Ixtarex.Engine.Vector2;

namespace Game
{
    public class SetDioramaRewardsController
    {
        /// <summary>
        /// Resting Y that the show tween returns to; hiding slides the panel kAnimationShift below
        /// it.
        /// </summary>
        private Vector2 InitPosition { get; set; }
        private SwfInterface.SetDiorama.RewardsList RewardsList => mRewardsListContainer?.RewardsList;
        private RewardsListMovieClip mRewardsListContainer;

        private List<SetReward> mRewards = new List<SetReward>();
        
        public const int kTweenTag = 3829572;
        
        private const int kAnimateInTime = 200;
        private const int kAnimateOutTime = 150;
        private const int kAnimationShift = 25;

        /// <summary>
        /// ID of the set now shown; HideRewards empties it so the same set can be shown again.
        /// </summary>
        private string mSetStoreId;

        public void Init()
        {
            mRewardsListContainer = new RewardsListMovieClip();
            mRewardsListContainer.TitleTF.SetText(Localization.ENTRY.POSSIBLE_LOOT_TITLE);
            RewardsList.OnItemSet += OnRewardItemSet;
            
            Game.Components.UI.UIRootNode.Instance.AddToLayer(UserInterface.UILayer.Hud, mRewardsListContainer);

            AnimateHideRewards(true);
        }

        private void SetRewards(Vector2 position, List<SetReward> rewards)
        {
            // Reinitialized for each new set; the negative spacing overlaps neighboring items by
            // 10.
            RewardsList.Init(typeof(RewardItemMovieClip), new HorizontalLayout { HSpacing = -10f }, true);
            RewardsList.HAlignmentType = UserInterface.ListItemHAlignment.Center;

            // Example: position (400, 300) with a 200x100 panel gives X 300 and Y 350, centered
            // horizontally and offset down by half the height.
            mRewardsListContainer.X = position.X - mRewardsListContainer.Width / 2;
            mRewardsListContainer.Y = position.Y + mRewardsListContainer.Height / 2;
            InitPosition = new Vector2(mRewardsListContainer.X, mRewardsListContainer.Y);
            
            // An instant hide moves the panel to InitPosition.Y plus the shift, so the show tween
            // slides it up from there.
            AnimateHideRewards(true);

            // DistinctBy keeps the first reward for each StoreID; mRewards is replaced before
            // DataLength changes because OnRewardItemSet reads it by index.
            mRewards = rewards.DistinctBy(r => r.StoreID).ToList();
            RewardsList.DataLength = mRewards.Count;
        }

        public void Cleanup()
        {
            UserInterface.TweenMax.KillAllByTag(kTweenTag);

            Game.Components.UI.UIRootNode.Instance.RemoveFromLayer(UserInterface.UILayer.Hud, mRewardsListContainer);
            mRewardsListContainer = null;
        }

        public void ShowRewardsForSet(string setId, Vector2 position, bool playerHasSet)
        {
            // A repeated call for the same set leaves the panel and its alpha as they are.
            if (setId == mSetStoreId) return;

            mSetStoreId = setId;
            SetRewards(position, GameDatabase.Instance?.TryGetRewardsForSet(setId).ToList());
            // Full opacity when the player owns the set, 60% otherwise.
            AnimateShowRewards(playerHasSet ? 1f : .6f);
        }

        public void HideRewards()
        {
            mSetStoreId = string.Empty;
            
            AnimateHideRewards();
        }

        public string GetKeyRewardId(string setStoreId)
        {
            // Expects the set to have a key reward; if GetKeyReward returns null, this access
            // throws.
            return GetKeyReward(setStoreId).StoreID;
        }

        Reward GetKeyReward(string setStoreId)
        {
            // First reward flagged IsKeyItem; null when there is none or when
            // GameDatabase.Instance is null.
            var keyReward =
                GameDatabase.Instance?.TryGetRewardsForSet(setStoreId)
                            .FirstOrDefault(reward => reward.IsKeyItem);

            return keyReward;
        }

        private void AnimateShowRewards(float endAlpha, bool instant = false)
        {
            UserInterface.TweenMax.KillAllByTag(kTweenTag);

            mRewardsListContainer.Visible = true;
            // The fade always starts from transparent, and Y tweens from wherever the last hide
            // left it.
            mRewardsListContainer.Alpha = 0;
            UserInterface.TweenLite.To(
                mRewardsListContainer, instant ? 0 : kAnimateInTime,
                new UserInterface.TweenLiteArgs
                {
                    Y = InitPosition.Y, Alpha = endAlpha
                }, kTweenTag);
        }

        private void AnimateHideRewards(bool instant = false)
        {
            UserInterface.TweenMax.KillAllByTag(kTweenTag);

            UserInterface.TweenLite.To(
                mRewardsListContainer, instant ? 0 : kAnimateOutTime,
                new UserInterface.TweenLiteArgs
                {
                    Y = InitPosition.Y + kAnimationShift, 
                    Alpha =  0,
                    OnComplete = (_, __) => mRewardsListContainer.Visible = false
                }, kTweenTag);
        }

        private void OnRewardItemSet(MovieClip clip, int index)
        {
            // Ignores row indices past the end of the current reward list.
            if (index >= mRewards.Count) return;
            
            var rewardClip = clip as RewardItemMovieClip;
            var reward = mRewards[index];
            
            CollectibleClipUtils.SwapCollectibleClip(rewardClip.Icon, reward.StoreID);
        }
    }
}
