/*
 * Clears room for a build object by moving teammates away from it. MoveMinifigs takes a point
 * ForwardOffset ahead of the caster and gathers every teammate other than the caster that stands
 * closer than Radius to that point. It then gives each of them the nearest free safe-zone slot of
 * the caster's team that lies outside that circle. Each chosen minifig is flagged as out of
 * position and gets its own task sequence, which walks it to the slot and turns it toward the
 * build point.
 */
using Common;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Moves the minifigs around when placing the "Defensuit" special attack
    /// </summary>
    [Component( "Minifig/Animation/BuildObjectAreaComponent" )]
    internal class BuildObjectAreaComponent: GameComponent
    {
        [Description( "The size of the build object")]
        public float Radius { get; set; } = 0.5f;

        [Description( "The distance forward from the pivot of the build object (Pivot is usually at the minifig)")]
        public float ForwardOffset { get; set; } = 0.5f;

        /// <summary>
        /// Replaced on each MoveMinifigs call, so it only holds the minifigs picked by the latest
        /// call.
        /// </summary>
        List<MinifigAPController> MinifigsToMove = new List<MinifigAPController>();

        public void MoveMinifigs( IReadOnlyList<MinifigAPController> teammates, MinifigAPController caster )
        {
            var actionPhaseManager = ActionPhaseManager.Instance;
            var buildPos = GameObject.WorldPosition + caster.GameObject.Front * ForwardOffset;
            MinifigsToMove = new List<MinifigAPController>();

            // Determine who the minifigs are that need to move
            foreach ( var mf in teammates )
            {
                if ( mf == caster )
                    continue;

                var dist = Vector3.Distance( buildPos, mf.GameObject.WorldPosition );
                // The test is strict: with Radius 0.5, a teammate 0.3 away is moved and one
                // exactly 0.5 away stays.
                if ( dist < Radius )
                {
                    MinifigsToMove.Add( mf );
                }
            }

            // Copied, so taking slots out below leaves the container's own child list unchanged.
            var containerChildren = new List<GameObject>( caster.TeamType == TeamId.Player ? actionPhaseManager.BattleZone.PlayerSafeZoneContainer.Children
                : actionPhaseManager.BattleZone.EnemySafeZoneContainer.Children );

            // Determine closest safezone for each minifig to move
            foreach ( var minifig in MinifigsToMove )
            {
                // When the slots run out, the whole method returns, so the remaining minifigs in
                // the list stay where they are.
                if ( containerChildren.Count == 0 )
                    return;

                GameObject closest = null;
                float closestDist = 999f;
                foreach ( var child in containerChildren )
                {
                    var dist = Vector3.Distance( buildPos, child.WorldPosition );
                    // Slots inside or on the circle are skipped, so a minifig is not sent back
                    // into the space being cleared.
                    if ( dist <= Radius )
                        continue;

                    var d2 = Vector3.Distance( minifig.GameObject.WorldPosition, child.WorldPosition );
                    if ( d2 < closestDist)
                    {
                        closest = child;
                        closestDist = d2;
                    }
                }   

                if ( closest is null )
                    continue;

                // Removing the slot means each slot is handed out at most once.
                containerChildren.Remove( closest );
                List<GameTask> tasks = new List<GameTask>
                {
                    new MoveToTargetTask( minifig.GameObject, closest.WorldPosition, 0.2f ),
                    new GenericGameTask( () => minifig.GameObject.LookAt( buildPos ) )
                };

                ( minifig as MinifigAPControllerFrontEnd ).OutOfPosition = true;
                GameTaskUtils.RunInSequence( tasks );
                
            }
        }
    }
}
