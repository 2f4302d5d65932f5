/*
 * Drives the look of one battle node on the campaign map from its state (locked, unlocked or
 * completed), plus an optional shard reward sprite. OnPostStart prepares the completion textures
 * and the reticle background. Callers then assign a battle, set replayability, and move the node
 * between states with SetUnlocked, SetLocked and SetComplete. SetRewardObject dims the reward to
 * half alpha while the node is not yet unlocked, and SetUnlocked or SetComplete restore full
 * alpha. Select and Deselect swap the reticle background texture and start or stop a pulse when a
 * CampaignMapNodeAnimator is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UserInterface;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.Components.UI;
using Common;

namespace Game
{
    [Component("Campaign/CampaignMapNode")]
    internal class CampaignMapNode : Component
    {
        public List<CampaignMapNode> UnlocksNodes { get; set; }

        [FileName("Image Path", "*.*")]
        public string UnlockedBattleIcon { get; set; }
        [FileName("Image Path", "*.*")]
        public string LockedBattleIcon { get; set; }
        [FileName("Image Path", "*.*")]
        public string BronzeCompleteImage { get; set; }
        [FileName("Image Path", "*.*")]
        public string SilverCompleteImage { get; set; }
        [FileName("Image Path", "*.*")]
        public string GoldCompleteImage { get; set; }
        [FileName("Image Path", "*.*")]
        public string CheckMarkImage { get; set; }
        [FileName("Image Path", "*.*")]
        public string SelectedShardBackgroundImage { get; set; }
        [FileName("Image Path", "*.*")]
        public string UnselectedShardBackgroundImage { get; set; }

        /// <summary>
        /// Indexed by star rating minus one: bronze, silver, gold. It is filled in OnPostStart, so
        /// SetComplete must not run before that.
        /// </summary>
        private List<string> CompletionImages;

        public float ShardImageOffset { get; set; }
        public float ShardImageScale { get; set; }
        public float SelectedShardImageOffset { get; set; }
        public float SelectedShardImageScale { get; set; }
        public float SelectedReticleImageScale { get; set; }
        public float SelectedReticleImageOffset { get; set; }

        public SpriteComponent NodeSprite { get; set; }
        public SpriteComponent CheckSprite { get; set; }
        public SpriteComponent SelectedShardBackground { get; set; }

        public BattleDefinition Battle { get; private set; }
        public bool mIsReplayable { get; private set; }

        private GameObject mShardRewardSprite = null;
        private bool mIsUnlocked = false;
        private bool mIsCompleted = false;

        public bool HasShardSprite { get => mShardRewardSprite != null; }
        /// <summary>
        /// A completed node counts as unlocked even if SetUnlocked was never called.
        /// </summary>
        public bool IsUnlocked { get => mIsUnlocked || mIsCompleted; }
        public bool IsCompleted { get => mIsCompleted; }

        public override void OnPostStart()
        {
            CompletionImages = new List<string>() { BronzeCompleteImage, SilverCompleteImage, GoldCompleteImage };
            NodeSprite.GameObject.Enabled = true;

            CheckSprite.TextureName = CheckMarkImage;
            CheckSprite.Enabled = false;

            SelectedShardBackground.TextureName = UnselectedShardBackgroundImage;
            // The reticle background is square, sized by SelectedReticleImageScale on both axes
            // and raised by SelectedReticleImageOffset.
            SelectedShardBackground.Size = new Vector2(SelectedReticleImageScale, SelectedReticleImageScale);
            SelectedShardBackground.GameObject.LocalPosition = new Vector3(0, SelectedReticleImageOffset, -0.001f);
        }

        public void AssignBattle(BattleDefinition def)
        {
            this.Battle = def;
        }

        public void SetReplayable(bool isReplayable) => mIsReplayable = isReplayable;

        public void SetComplete(int starRating)
        {
            mIsCompleted = true;

            LogUtils.Assert(starRating > 0, $"Trying to set a campaign node to complete with {starRating} stars");
            starRating = Math.Max(1, starRating); // Never go below 1
            // With the upper clamp the rating stays in 1..3, keeping the list index in 0..2. For
            // example, 5 stars gives index 2 (gold), and 0 stars passes the assert message and
            // becomes 1 (bronze).
            starRating = Math.Min(3, starRating);
            NodeSprite.TextureName = CompletionImages[starRating-1];

            SetRewardTransparancy(1.0f);

            // A completed node that cannot be replayed shows the unlocked icon instead of its star
            // image. SetLocked also hides its reticle, the sprite is drawn at half alpha, and the
            // check mark is shown.
            if (!mIsReplayable)
            {
                SetLocked();
                NodeSprite.TextureName = UnlockedBattleIcon;
                Color darken = NodeSprite.Color.ToColor().WithA(0.5f);
                NodeSprite.Color = darken.ToColor32();
                CheckSprite.Enabled = true;
            }
        }

        public void SetUnlocked()
        {
            mIsUnlocked = true;

            SetRewardTransparancy(1.0f);
            NodeSprite.TextureName = UnlockedBattleIcon;
        }

        public void SetLocked()
        {
            // Only visuals change here; mIsUnlocked and mIsCompleted keep their values, so
            // IsUnlocked is unaffected.
            SelectedShardBackground.GameObject.Enabled = false;
            NodeSprite.TextureName = LockedBattleIcon;
        }

        public void EnableIfHasShardSprite()
        {
            if(HasShardSprite)
            {
                SelectedShardBackground.GameObject.Enabled = true;
            }
        }

        private void SetRewardTransparancy(float alpha)
        {
            Color selectedCol = SelectedShardBackground.Color.ToColor().WithA(alpha);
            SelectedShardBackground.Color = selectedCol.ToColor32();

            // With no reward object the null-conditional skips the shard tint. Otherwise a sprite
            // component is added if the object lacks one.
            var shardSprite = mShardRewardSprite?.GetOrAddComponent<SpriteComponent>();
            if (shardSprite != null)
                shardSprite.Color = selectedCol.ToColor32();
        }

        public void SetRewardObject(string shardImagePath)
        {
            // Any() on a string checks for at least one character, so an empty path leaves the
            // node without a reward sprite.
            if(!shardImagePath.Any())
            {
                return;
            }
           SpriteComponent shardComponent = null;

            // Check if child already exists
            mShardRewardSprite = GameObject.GetChildByName("ShardSprite");
            // Looks for a ShardSprite child on the node first, and only creates one under the
            // SelectedReticle child when that lookup finds nothing.
            if (mShardRewardSprite == null)
            {
                mShardRewardSprite = GameObject.GetChildByName("SelectedReticle").AddGameObject(null, "ShardSprite");
            }

            shardComponent = mShardRewardSprite.GetOrAddComponent<SpriteComponent>();
            shardComponent.UseSRGB = false;
            shardComponent.Enabled = true;
            shardComponent.TextureName = shardImagePath;
            shardComponent.Size = new Vector2(ShardImageScale, ShardImageScale);

            // Enables the sprite's parent (the SelectedReticle object when the sprite was just
            // created) so the reward can be seen.
            mShardRewardSprite.Parent.Enabled = true;

            if (!IsUnlocked)
            {
                SetRewardTransparancy(0.5f);
            }

            // Keeps the existing X while setting Z to 0.01 and Y to ShardImageOffset.
            mShardRewardSprite.LocalPosition = mShardRewardSprite.LocalPosition.WithZ(0.01f).WithY(ShardImageOffset);
        }

        public void Select()
        {
            // The animator is optional; without it, selection only swaps the background texture.
            GameObject.GetComponent<CampaignMapNodeAnimator>()?.BeginMainSpritePulse();
            SelectedShardBackground.TextureName = SelectedShardBackgroundImage;
        }

        public void Deselect()
        {
            GameObject.GetComponent<CampaignMapNodeAnimator>()?.EndMainSpritePulse();
            SelectedShardBackground.TextureName = UnselectedShardBackgroundImage;
        }
    };
}
