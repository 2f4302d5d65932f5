/*
 * Plays a caster animation and reacts to its non-flair animation event. It spawns a spell effect
 * at an attach point, sends a spirit effect from the main target to the user when the attack
 * lands, and on a kill shot places a tombstone animation at the target. Completion comes from the
 * spirit's move task finishing, or, when there is no spirit, from the main animation ending.
 * OnComplete unsubscribes the listener and removes the tombstone.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;
using System.Linq;

namespace Game
{
    [Component("Minifig/Custom Ability/WillaTombstoneAbilityController", false)]
    public class WillaTombstoneAbilityController : ActionPhaseAbilityController, IMinifigAnimationListener
    {
        private GameObject mTombstoneAnimObj;
        private GameObject mSpiritVfx;

        [FileName("TombstoneAnim", "*.tx")]
        public string TombstoneAnim { get; set; }

        [FileName("SpiritVfx", "*.tx")]
        public string SpiritVfx { get; set; }

        [FileName("HitVfx", "*.tx")]
        public string HitVfx { get; set; }

        [FileName("SpellVfx", "*.tx")]
        public string SpellVfx { get; set; }

        public override void Play()
        {
            // Subscribing routes OnAnimationEventAction here from the caster's animation manager;
            // OnComplete unsubscribes.
            var attAnimMgr = CurrentMinifig.GetComponent<ActionAnimationManagerComponent>();
            if (attAnimMgr != null)
            {
                attAnimMgr.Subscribe(this);
            }

            CurrentMinifig.PlayAnimation(MainAnimationName, false);
        }

        public void OnAnimationEventAction(string attachPoint, string nodeName, bool isFlair)
        {
            if (!isFlair)
            {
                // A missing target report counts as a hit, since both null comparisons come out
                // false.
                var missed = Report.GetTargetReport()?.HitState == HitStateType.Dodged
                             || Report.GetTargetReport()?.HitState == HitStateType.Miss;

                if (SpellVfx != null)
                {
                    GameObject targetNode = null;
                    var attachPoints = CurrentMinifig.GetComponent<AnimationPropsManagerComponent>();
                    // The attach point is looked up by name among the caster's props, and nodeName
                    // is then searched for beneath it.
                    var attachPointNode = attachPoints.GetProp(attachPoint);

                    targetNode = attachPointNode.GetChildByName(nodeName, true);

                    var vfx = TemplateUtils.CreateObject(targetNode, SpellVfx);

                    // The spell effect removes itself through VFXSelfDestroyComponent and is not
                    // tracked further.
                    vfx.GetOrAddComponent<VFXSelfDestroyComponent>();
                }

                if (SpiritVfx != null && !missed)
                {
                    mSpiritVfx = TemplateUtils.CreateObject(Report.MainTarget.GameObject, SpiritVfx);

                    // Every animator on the spirit effect runs at the current battle speed.
                    var comps = mSpiritVfx.AllComponents.OfType<EmbeddedAnimatorComponent>();
                    float totalTime = 0;

                    foreach (var animComp in comps)
                    {
                        if (animComp.CurrentClipLength > totalTime)
                        {
                            totalTime = animComp.CurrentClipLength;
                        }
                        animComp.TimeScale = ActionPhaseManager.Instance.BattleSpeed;
                    }

                    // The third argument is the spirit object's own animator clip length divided
                    // by 1000; example: a clip length of 2000 gives 2.
                    float speed = mSpiritVfx.GetComponent<EmbeddedAnimatorComponent>().CurrentClipLength / 1000f;

                    var moveToTargetTask = new MoveToTargetTask(mSpiritVfx, Report.User.GameObject.WorldPosition, speed);
                    // When this task finishes, the spirit is destroyed and the ability completes.
                    moveToTargetTask.Finished += MoveToTargetTask_Finished;
                    moveToTargetTask.Run();
                }
                if (Report.IsKillShot(Report.MainTarget))
                {
                    // Reparented so the spirit outlives the killed target's object, when
                    // SpiritVfx was created above.
                    if (mSpiritVfx != null)
                    {
                        mSpiritVfx.Parent = GameObject.Parent;
                    }

                    if (TombstoneAnim != null)
                    {
                        mTombstoneAnimObj = TemplateUtils.CreateObject(Report.MainTarget.GameObject, TombstoneAnim);
                        mTombstoneAnimObj.WorldPosition = Report.MainTarget.GameObject.WorldPosition;
                        // LocalPosition, set last, decides the final place: the origin of the
                        // target object it was created under.
                        mTombstoneAnimObj.LocalPosition = Vector3.Zero;

                        var comps = mTombstoneAnimObj.AllComponents.OfType<EmbeddedAnimatorComponent>();
                        float totalTime = 0;

                        foreach (var animComp in comps)
                        {
                            if (animComp.CurrentClipLength > totalTime)
                            {
                                totalTime = animComp.CurrentClipLength;
                            }
                            animComp.TimeScale = ActionPhaseManager.Instance.BattleSpeed;
                        }
                    }
                }

                // Effects are applied after the visuals are spawned, with HitVfx passed along.
                TakeEffects(HitVfx);

                // With no spirit to wait for, completion waits for the main animation to end
                // instead.
                if (missed || mSpiritVfx == null)
                {
                    CurrentMinifig.AnimationController.OnAnimationEnded += OnAnimationComplete;
                }
            }
        }

        private void MoveToTargetTask_Finished(object sender, GameTaskEventArgs e)
        {
            mSpiritVfx.Destroy();
            mSpiritVfx = null;
            OnComplete();
        }

        void OnAnimationComplete(object sender, string anim)
        {
            // Other animations ending are ignored; the handler unhooks itself on the first match,
            // so it completes only once.
            if (anim == MainAnimationName)
            {
                CurrentMinifig.AnimationController.OnAnimationEnded -= OnAnimationComplete;
                OnComplete();
            }
        }

        protected override void OnComplete()
        {
            base.OnComplete();

            CurrentMinifig.GetComponent<ActionAnimationManagerComponent>().Unsubscribe(this);

            // The tombstone stays up until completion and is destroyed and cleared here.
            if (mTombstoneAnimObj != null)
            {
                mTombstoneAnimObj.Destroy();
                mTombstoneAnimObj = null;
            }

            OnSequenceComplete?.Invoke(Report.User);
        }
    }
}
