/*
 * Drives a campaign map node's visuals: a pulse on the main sprite, a transition to selected or
 * unselected, and an unlock or completion sequence. Public calls only start animators and record
 * the target state or star count. OnUpdate then polls the enabled animators and applies node state
 * changes at each animation's midpoint. When the unlock sequence ends, the unlock animators are
 * disabled. Any chained node animators are started, and OnAnimationsComplete fires directly or
 * once the first chained animator reports completion.
 */
using System.Collections.Generic;
using lannelia;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Ixtarex.Engine.Component("Campaign/CampaignMapNodeAnimator")]
    public class CampaignMapNodeAnimator : Ixtarex.Engine.Component
    {
        public GameObject MainSprite { get; set; }
        public GameObject IndicatorSprite { get; set; }
        public AnimationComponent PulseAnimator { get; set; }
        public AnimationComponent TransitionAnimator { get; set; }
        public AnimationComponent MainNodeUnlockAnimator { get; set; }
        public AnimationComponent BackgroundUnlockAnimator { get; set; }
        public AnimationComponent BackgroundCompletedUnlockAnimator { get; set; }
        public AnimationComponent ShardUnlockAnimator { get; set; }
        /// <summary>
        /// Ordered list whose first entry, MainNodeUnlockAnimator, doubles as the flag OnUpdate
        /// reads to decide whether an unlock is running.
        /// </summary>
        List<AnimationComponent> UnlockAnimators = new List<AnimationComponent>();
        List<CampaignMapNodeAnimator> ChainedAnimators { get; set; } = new List<CampaignMapNodeAnimator>();
        CampaignMapNode mCampaignMapNode;
        /// <summary>
        /// Target state recorded by AnimateTransitionToState and applied by UpdateTransition.
        /// </summary>
        NodeState mNextState;

        public event NodeAnimationEvent OnAnimationsComplete;
        /// <summary>
        /// Zero means plain unlock; a positive count means the node finishes as complete with that
        /// many stars.
        /// </summary>
        int mStarsEarned = 0;

        public override void OnPostStart()
        {
            // Built in OnPostStart, after the animator properties are assigned;
            // BackgroundCompletedUnlockAnimator is not in the list.
            UnlockAnimators = new List<AnimationComponent>() { MainNodeUnlockAnimator, BackgroundUnlockAnimator, ShardUnlockAnimator};

            mCampaignMapNode = GameObject.GetComponent<CampaignMapNode>();
        }

        public void BeginMainSpritePulse()
        {
            // Guards against restarting the pulse when it is already running.
            if (!PulseAnimator.Enabled)
            {
                PulseAnimator.Enabled = true;
                PulseAnimator.Start();
            }
        } 
        
        public void EndMainSpritePulse()
        {
            PulseAnimator.Stop();
            PulseAnimator.Enabled = false;
        } 
        
        public void AnimateTransitionToState(NodeState state)
        {
            TransitionAnimator.Enabled = true;
            TransitionAnimator.Start();

            mNextState = state;
        }

        public void AnimateNodeUnlock()
        {
            // Shard nodes show the indicator sprite and its "ShardSprite" child at once, before
            // the unlock animation plays.
            if (mCampaignMapNode.HasShardSprite)
            {
                IndicatorSprite.Enabled = true;
                IndicatorSprite.GetComponent<SpriteComponent>().Enabled = true;
                IndicatorSprite.GetChildByName("ShardSprite", false).GetComponent<SpriteComponent>().Enabled = true;
            }
            PlayUnlockAnimation();
        }

        public void AnimateToComplete(int stars)
        {
            // Stored before the unlock starts so PlayUnlockAnimation and UpdateUnlock choose the
            // completed background and SetComplete.
            mStarsEarned = stars;
            AnimateNodeUnlock();
        }

        public void AddOnCompleteUnlockAnimators(List<CampaignMapNodeAnimator> animators)
        {
            // Replaces the chained list rather than adding to it.
            ChainedAnimators = animators;
        }


        public override void OnUpdate()
        {
            if (TransitionAnimator.Enabled)
            {
                UpdateTransition();
            }
            if (UnlockAnimators.First().Enabled)
            {
                UpdateUnlock();
            }
        }
              
        void UpdateTransition()
        {
            // With the indicator hidden, the state change is applied right away instead of waiting
            // for the midpoint.
            if(!IndicatorSprite.Enabled)
            {
                if (mNextState == NodeState.Selected && !PulseAnimator.Enabled) mCampaignMapNode.Select();
                else if (mNextState == NodeState.Unselected) mCampaignMapNode.Deselect();
            }


            // Length is the X (time) of the last key on the first track's curve. Example: last key
            // at 1.0 with TimeSpeed 2 puts the midpoint of 0.5 at 0.25 seconds.
            float animationTracksLength = TransitionAnimator.Tracks.First().Curve.Keys.Last().Value.X;
            // Runs on every update from the midpoint on while the transition animator stays
            // enabled, so Select or Deselect repeats each frame.
            if (TransitionAnimator.Time.Seconds * TransitionAnimator.TimeSpeed >= animationTracksLength / 2f)
            {
                if(mNextState == NodeState.Selected && !PulseAnimator.Enabled) mCampaignMapNode.Select();
                else if(mNextState == NodeState.Unselected) mCampaignMapNode.Deselect();
            }
        }

        void UpdateUnlock()
        {
            float animationTracksLength = MainNodeUnlockAnimator.Tracks.First().Curve.Keys.Last().Value.X;
            // From the main unlock animation's midpoint on, the node is switched to unlocked or
            // complete on every update.
            if (MainNodeUnlockAnimator.Time.Seconds * MainNodeUnlockAnimator.TimeSpeed >= animationTracksLength / 2f)
            {
                if (mStarsEarned == 0) mCampaignMapNode.SetUnlocked();
                else mCampaignMapNode.SetComplete(mStarsEarned);

                if (mCampaignMapNode.HasShardSprite)
                {
                    IndicatorSprite.GetComponent<SpriteComponent>().Enabled = true;
                    IndicatorSprite.GetChildByName("ShardSprite", false).GetComponent<SpriteComponent>().Enabled = true;
                }
            }    
            
            // Only nodes without a shard finish here; shard nodes finish on their background
            // animation below.
            if(MainNodeUnlockAnimator.Time.Seconds * MainNodeUnlockAnimator.TimeSpeed >= animationTracksLength)
            {
                if (!mCampaignMapNode.HasShardSprite)
                {
                    // Disabling the first list entry stops OnUpdate from calling UpdateUnlock
                    // again.
                    UnlockAnimators.ForEach((AnimationComponent a) => a.Enabled = false);

                    if (mStarsEarned == 0)
                    {
                        // Node selection is refreshed only for plain unlocks, not for completions.
                        GSCampaignMap campaignMap = GameStateManager.Instance.CurrentGameState as GSCampaignMap;
                        campaignMap.mCampaignMapController.RefreshNodeSelection();
                    }
                    if (ChainedAnimators.Any())
                    {
                        ChainedAnimators.ForEach((CampaignMapNodeAnimator a) => a.AnimateNodeUnlock());
                        // This node's completion is reported only when the first chained animator
                        // reports its own.
                        ChainedAnimators.First().OnAnimationsComplete += () => 
                        {
                            OnAnimationsComplete?.Invoke();
                        };
                    }
                    else
                    {
                        OnAnimationsComplete?.Invoke();
                    }
                }            
            }

            if (mCampaignMapNode.HasShardSprite)
            {
                // Uses whichever background animator PlayUnlockAnimation enabled, chosen by the
                // star count.
                AnimationComponent animator = BackgroundUnlockAnimator.Enabled ? BackgroundUnlockAnimator : BackgroundCompletedUnlockAnimator;
                float backgroundAnimTracksLength = animator.Tracks.First().Curve.Keys.Last().Value.X;
                if (animator.Time.Seconds * animator.TimeSpeed >= backgroundAnimTracksLength)
                {
                    UnlockAnimators.ForEach((AnimationComponent a) => a.Enabled = false);

                    if(ChainedAnimators.Any())
                    {
                        ChainedAnimators.ForEach((CampaignMapNodeAnimator a) => a.AnimateNodeUnlock());
                        ChainedAnimators.First().OnAnimationsComplete += () =>
                        {
                            OnAnimationsComplete?.Invoke();
                        };
                    }
                    else
                    {
                        OnAnimationsComplete?.Invoke();
                    }

                    if (mStarsEarned == 0)
                    {
                        GSCampaignMap campaignMap = GameStateManager.Instance.CurrentGameState as GSCampaignMap;
                        campaignMap.mCampaignMapController.RefreshNodeSelection();
                    }
                }
            }
        }

        /// <summary>
        /// Parameterless callback raised when a node's whole unlock chain has finished.
        /// </summary>
        public delegate void NodeAnimationEvent();


        [Verb("Play Unlock Animation")]
        public void PlayUnlockAnimation()
        {
            // Stops the transition and pulse so OnUpdate no longer runs UpdateTransition during
            // the unlock.
            TransitionAnimator.Stop();
            TransitionAnimator.Enabled = false;
            
            PulseAnimator.Stop();
            PulseAnimator.Enabled = false;

            MainNodeUnlockAnimator.Enabled = true;
            
            MainNodeUnlockAnimator.Start();

            if (mStarsEarned == 0)
            {
                BackgroundUnlockAnimator.Enabled = true;
                BackgroundUnlockAnimator.Start();
            }
            else
            {
                BackgroundCompletedUnlockAnimator.Enabled = true;
                BackgroundCompletedUnlockAnimator.Start();
            }

            // The shard animator starts whether or not the node has a shard sprite.
            ShardUnlockAnimator.Enabled = true;
            ShardUnlockAnimator.Start();

        }
    }

}
