/*
 * Plays Jester's build ability by starting two task sequences in Play. The first animates the
 * caster in place with BuildAnimation and then runs the melee Play. The second animates
 * BuildObject through BuildObjectAnimations in order. BuildObject starts out parented to the
 * caster. Just before the last clip it moves to the caster's parent, keeping its world position,
 * and at the end it is disabled.
 */
using Common;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game
{
    /// <summary>
    /// Component for Jester's build ability, allow styling the build animation
    /// </summary>
    [Component( "Minifig/Custom Ability/JesterBuildAbilityController" )]
    internal class JesterBuildAbilityController: MeleeAbilityController
    {
        public GameObject BuildObject { get; set; }

        public List<string> BuildObjectAnimations { get; set; } = new List<string>();

        public string BuildAnimation { get; set; } = "battle_ability_1a";

        public override void Play()
        {
            List<GameTask> tasks = new List<GameTask>
            {
                new MoveToTargetAndAnimateMinifigTask(CurrentMinifig.GameObject, CurrentMinifig.GameObject.WorldPosition, BuildAnimation),
                new GenericGameTask(() => base.Play())
            };
            GameTaskUtils.RunInSequence( tasks );

            var buildTasks = new List<GameTask>();
            for ( int i = 0; i < BuildObjectAnimations.Count; i++ )
            {
                // Example with clips a, b and c: a and b play while the object is attached to the
                // caster, then the object is detached, c plays, and the object is hidden. With an
                // empty list the object is only enabled and then hidden again.
                if ( i == BuildObjectAnimations.Count - 1 )
                {
                    buildTasks.Add( new GenericGameTask( () =>
                    {
                        var pos = BuildObject.WorldPosition;
                        BuildObject.Parent = CurrentMinifig.GameObject.Parent;
                        BuildObject.WorldPosition = pos;
                    } ) );
                }
                var animName = BuildObjectAnimations[i];
                buildTasks.Add( new AnimateTask( BuildObject, animName ) );
            }
            buildTasks.Add( new GenericGameTask( () =>
            {
                BuildObject.Enabled = false;
            } ) );
            BuildObject.Parent = CurrentMinifig.GameObject;
            BuildObject.WorldPosition = CurrentMinifig.GameObject.WorldPosition;
            BuildObject.Enabled = true;

            GameTaskUtils.RunInSequence( buildTasks );
        }
    }
}
