/*
 * Plays a full-screen ultimate-ability cutscene. Play spawns an animation template, pushes its
 * camera and hides level meshes and UI, then maps the attacker team and the enemy team onto named
 * role nodes in the animation, parking any member without a node and remembering its position.
 * Animation events named node.event are routed back to the minifig holding that node, and
 * battle-speed changes rescale the animators. OnComplete, reached when the animation ends or the
 * battle is exited, undoes each step: positions, UI, camera, paused animators and culling
 * overrides, then destroys the spawned object.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Util;
using Common;

namespace Game
{
    [Component("Minifig/Ability/UltimateAbilityController", false)]
    public class UltimateAbilityController : ActionPhaseAbilityController
    {
        /// <summary>
        /// Node name marking the caster's role; its parent is taken as the animation root, and it
        /// maps to index 0 of the caster team.
        /// </summary>
        protected string kMainCharacter = "root_main";
        protected CameraComponent mCamera;
        protected GameObject mAnimationObject;
        private EmbeddedAnimatorComponent Animator { 
            get {return mAnimationObject.GetComponent<EmbeddedAnimatorComponent>();}
        }
        /// <summary>
        /// Animators on the minifigs that were enabled when Play began; only these are switched off
        /// and later back on, so ones already disabled stay disabled.
        /// </summary>
        private List<BaseAnimatorComponent> enabledAnimators = new List<BaseAnimatorComponent>();

        [FileName("Template", "*.tx")]
        public string AnimationTemplate { get; set; }
        [FileName("Template", "*.tx")]
        public string EnemyAnimationTemplate { get; set; }
        [FileName("Template", "*.tx")]
        public string BackgroundEnvironmentTemplate { get; set; }

        // manages minifigs that did not get assigned a role in animation
        private Dictionary<ActorComponent, Vector3> Unassigned = new Dictionary<ActorComponent, Vector3>();

        /// <summary>
        /// Set in Play, in the same order roles are assigned, so an index into these lists matches
        /// a role node index.
        /// </summary>
        private IEnumerable<MinifigAPController> mTeam;
        private IEnumerable<MinifigAPController> mEnemies;

        protected void Spawn()
        {
            var template = AnimationTemplate;
            // Enemy casters use the enemy template when one is set, otherwise the shared template.
            if (!CurrentMinifig.IsPlayerTeam && EnemyAnimationTemplate != null) template = EnemyAnimationTemplate;
            mAnimationObject = TemplateUtils.CreateObject(GameObject.Parent, template);
            if (mAnimationObject == null)
                return;

            if (!string.IsNullOrWhiteSpace(BackgroundEnvironmentTemplate))
            {
                TemplateUtils.CreateObject(mAnimationObject, BackgroundEnvironmentTemplate);
            }

            mCamera = FindCamera(mAnimationObject);

            // The camera is pushed only when one was found, and OnComplete pops only under the
            // same check, keeping the director stack balanced.
            if (mCamera != null)
                CameraDirector.PushCamera(mCamera);
            
            ActionPhaseMgr.EnableLevelMeshes(false);
            ActionPhaseMgr.SetMinifigStatsBarsVisible(false);
            ActionPhaseMgr.TargetVisibilty(true);
            ActionPhaseMgr.HidePreUltimateUI();
        }

        public override void Play()
        {
            Spawn();

            // Held true for the length of the cutscene; OnComplete sets it back to false.
            ActionPhaseManager.Instance.mAnimateAbility = true;

            GameObject animationRoot = FindUltimateAnimation(mAnimationObject);
            if (animationRoot != null)
            {
                // First we gather existing Minifigs
                mTeam = GetAttackerTeam();
                mEnemies = GetEnemyTeam();

                enabledAnimators.Clear();
                (mTeam.Concat(mEnemies)).ForEach(o =>
                enabledAnimators.AddRange(
                    o.GameObject.AllComponents
                    .OfType<BaseAnimatorComponent>()
                    .Where(a => a.Enabled))
                );

                // Switched off for the cutscene; OnComplete re-enables exactly this list.
                foreach (var i in enabledAnimators)
                {
                    i.Enabled = false;
                }

                ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;

                var animators = animationRoot.GetComponents<EmbeddedAnimatorComponent>();
                foreach (var animator in animators)
                {
                    // Animators start at the current battle speed; later changes arrive through
                    // OnBattleSpeedChanged.
                    animator.TimeScale = ActionPhaseManager.Instance.BattleSpeed;
                    animator.EventHandlers += OnAnimationEvent;
                }

                // Caster roles run root_main, root_user_a, root_user_b and on; enemy roles start
                // at root_target_a, so the main target takes root_target_a.
                TakeRoles(mTeam, animationRoot, true);
                TakeRoles(mEnemies, animationRoot, false);

                mTeam.ForEach(mf => {
                    var props = mf.GameObject.GetComponent<AnimationPropsManagerComponent>();
                    props?.DisableAllTempProps();
                });

                // Move the rest of the team minifigs somewhere as
                // they will be repositioned automatically
                // if not, some may be spawned on top of another existing minifig
                Unassigned.Keys.ForEach(mf => mf.GameObject.LocalPosition = new Vector3(0, -10, 0));

                // Completion normally follows the end of the animation; OnBattleExited gives a
                // second route to OnComplete.
                GameTaskUtils.Run(new ListenToAnimationEndEventTask(animationRoot), OnComplete);
                ActionPhaseManager.Instance.OnBattleExited += OnBattleExited;
            }
            else if (mAnimationObject != null)
            {
                // Completed on the context, after the turn has begun animating this ability.
                World.Context.Post(x => OnComplete(), null);
            }
        }

        private void OnBattleSpeedChanged(object sender, float speed)
        {
            var animationRoot = FindUltimateAnimation(mAnimationObject);
            // Every animator on the root, as Play set them up, and the first on each object below it.
            foreach (var rootAnimator in animationRoot.GetComponents<EmbeddedAnimatorComponent>())
                rootAnimator.TimeScale = speed;
            var animators = animationRoot.AllChildren.Select(g => g.GetComponent<EmbeddedAnimatorComponent>()).Where(c => c != null); ;
            animators.ForEach(animator => animator.TimeScale = speed);
        }

        private void OnAnimationEvent(object sender, AnimatorEventArgs e)
        {
            string clipName = e.Name;
            string nodeName = string.Empty;
            // Events without a dot carry no node name and are dropped without being forwarded.
            int index = clipName.IndexOf('.');
            if (index == -1)
                return;

            // first we split the full ("root_target_c.FX_A") event name and use it like this:
            // * "root_target_c" (nodeName) : for identifying the target character
            // * "FX_A" is the event name : standard business
            nodeName = clipName.Substring(0, clipName.IndexOf('.'));
            // The event args are rewritten in place, so listeners only see the part after the
            // first dot.
            e.Name = clipName.Substring(clipName.IndexOf('.') + 1);
            
            // Nodes without target in their name, such as root_main or root_user_b, belong to the
            // caster team. Example: root_target_c.FX_A gives index 2, the third enemy, which
            // TakeRoles paired with root_target_c.
            bool isFlair = !nodeName.Contains("target");
            index = GetCharacterIndexByNodeName(nodeName, isFlair);
            var team = isFlair ? mTeam : mEnemies;
            // Index -1 from an unparsable name, or one past the team size, is ignored.
            if (index < 0 || index >= team.Count()) return;
            
            var eventListeners = team.ElementAt(index).GameObject.GetComponents<AnimationEventListenerComponent>();
            foreach (var evt in eventListeners)
            {
                evt.OnAnimationEvent(sender, e);
            }
        }

        protected override void OnComplete() 
        {
            // Parked minifigs return to the positions recorded in TakeRoles, skipping any that
            // were destroyed meanwhile.
            foreach (var kvp in Unassigned)
            {
                if (!kvp.Key.GameObject.Destroyed)
                    kvp.Key.GameObject.LocalPosition = kvp.Value;
            }
            Unassigned.Clear();        
            ActionPhaseMgr.EnableLevelMeshes(true);
            ActionPhaseMgr.SetMinifigStatsBarsVisible(true);
            ActionPhaseMgr.TargetVisibilty(false);
            ActionPhaseMgr.ShowPostUltimateUI();
            ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
            ActionPhaseManager.Instance.OnBattleExited -= OnBattleExited;

            // Removes the culling override that AssignRole added, for each attacker still alive.
            foreach (var mf in GetAttackerTeam())
            {
                if (mf.Destroyed) continue; // can happen if we do a revive ultimate

                var tagCulling = mf.GetComponent<TagCullingType>();
                if (tagCulling != null)
                {
                    mf.GameObject.RemoveComponent<TagCullingType>();
                }
            }
            
			mTeam?.ForEach(mf => {
                var props = mf.GameObject.GetComponent<AnimationPropsManagerComponent>();
                props?.EnableAllTempProps();
            });

            if (mCamera != null)
                CameraDirector.PopCamera();

            foreach (var i in enabledAnimators)
            {
                i.Enabled = true;
            }
            // The spawned object, with the animation, background and camera under it, is destroyed
            // only after the camera has been popped.
            mAnimationObject.Destroy();
            TakeEffects("");
            ActionPhaseManager.Instance.mAnimateAbility = false;
            base.OnComplete();

            OnSequenceComplete(Report.User);
        }

        #region Animation_Roles

        /// <summary>
        /// Returns the first CameraComponent found anywhere under parent, or null if there is none.
        /// </summary>
        protected static CameraComponent FindCamera(GameObject parent)
        {
            var camera = parent.EnumerateRecursively(g => true).Select(g => g.GetComponent<CameraComponent>()).Where(c => c != null);
            return camera?.FirstOrDefault();
        }
        protected GameObject FindUltimateAnimation(GameObject parent)
        {
            // Search for our marked Character.
            var marked = parent.GetChildByName(kMainCharacter, true);
            return marked?.Parent;
        }
        protected string GetCharacterNodeNameByIndex(int idx, bool isCasterTeam)
        {
            if (isCasterTeam && idx == 0)
            {
                return kMainCharacter;
            }
            else if (idx > 0)
            {
                // Example: caster idx 2 gives root_user_b and enemy idx 1 gives root_target_a;
                // enemy idx 0 or any negative idx yields null.
                return "root_" + (isCasterTeam ? "user_" : "target_") + (char)('a' + idx - 1);
            }
            return null;
        }
        protected int GetCharacterIndexByNodeName(string nodeName, bool isCasterTeam)
        {
            if (isCasterTeam && nodeName == kMainCharacter) {
                return 0;
            }
            else {
                var nameParts = nodeName.Split('_');// root_target_c or root_user_b
                if (nameParts.Length > 2 && nameParts[2].Length > 0)
                {
                    // Inverse of GetCharacterNodeNameByIndex: the first letter of the third part
                    // counts from a, plus one on the caster side. Example: root_user_b gives 2 and
                    // root_target_c gives 2; names with fewer than three parts give -1.
                    return nameParts[2][0] - 'a' + (isCasterTeam ? 1 : 0);
                }
            }
            return -1; 
        }
        protected GameObject GetCharacterNodeByIndex(GameObject animationRoot, bool isCasterTeam, int idx)
        {
            var nodeName = GetCharacterNodeNameByIndex(idx, isCasterTeam);
            return animationRoot.GetChildByName(nodeName, false);
        }

        protected IEnumerable<MinifigAPController> GetAttackerTeam() // first is CurrentMinifig
        {
            // Caster first, then its teammates in manager order, so index 0 pairs with root_main.
            return Enumerable.Repeat(CurrentMinifig, 1).Concat(
                ActionPhaseMgr.GetTeammates(CurrentMinifig.TeamType)
                .Where(m => m != CurrentMinifig));
        }

        protected IEnumerable<MinifigAPController> GetEnemyTeam() // first is MainTarget
        {
            // Main target first, so it receives the first enemy role, root_target_a.
            return Enumerable.Repeat(MainTarget, 1).Concat(
                ActionPhaseMgr.GetEnemies(CurrentMinifig.TeamType)
                .Where(m => m != MainTarget));
        }

        protected static ActorComponent GetActor(MinifigAPController minifig)
        {
            // The actor lives on the child named root; the result is null when the minifig has no
            // such child.
            var root = minifig.GameObject.GetChildByName("root", false);
            var actor = root?.GetOrAddComponent<ActorComponent>();
            if (actor != null)
            {
                actor.AnimateChildPosition = true;
                actor.AnimateChildRotation = true;
            }
            return actor;
        }

        protected IEnumerable<RoleComponent> GetRoles(GameObject animationRoot, bool isCasterTeam)
        {
            // Enemy index 0 has no node name, so enemy roles start at 1; the loop stops at the
            // first missing node, so role names must use consecutive letters.
            var idx = isCasterTeam? 0 : 1; 
            GameObject obj;
            do
            {
                obj = GetCharacterNodeByIndex(animationRoot, isCasterTeam, idx++);
                if (obj != null)
                    yield return obj.GetOrAddComponent<RoleComponent>();
            } while (obj != null);
        }

        protected void TakeRoles(IEnumerable<MinifigAPController> team, GameObject animationRoot, bool isCasterTeam)
        {
            var actors = team.Select(m => GetActor(m)).ToArray();
            var roles = GetRoles(animationRoot, isCasterTeam).ToArray();

            // Pairs actors and roles in order. Example: four attackers and two caster nodes fill
            // the first two roles, and the other two actors go into Unassigned with their current
            // local positions.
            var assignableCount = Math.Min(actors.Length, roles.Length);
            var leftOutActors = new List<ActorComponent>(actors);

            for (int i = 0; i < assignableCount; i++)
            {
                AssignRole(actors[i], roles[i]);
                leftOutActors.Remove(actors[i]);
            }

            leftOutActors.ForEach(mf => Unassigned.Add(mf, mf.GameObject.LocalPosition));
        }

        protected static void AssignRole(ActorComponent actor, RoleComponent role)
        {
            actor.Role = role;

            // When Renders on a slice, some components get separated but their parents are actually on the same layer.
            // We want to override the culling type for the whole minifig 
            var cullingType = actor.GameObject.Parent.GetOrAddComponent<TagCullingType>();
            cullingType.CullingType = glitch.scene.E_CULLING_TYPE.NONE;
        }

        #endregion

        public void OnBattleExited() {
            // OnComplete unsubscribes again; removing a handler that is not attached has no
            // effect.
            ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
            ActionPhaseManager.Instance.OnBattleExited -= OnBattleExited;
            OnComplete();
        }
    }
}
