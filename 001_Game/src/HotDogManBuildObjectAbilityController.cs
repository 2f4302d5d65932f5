/*
 * Build-object ability that uses EnemyBuildObject in place of BuildObject when its minifig is on
 * the enemy team, before the base Play runs.
 */
using Ixtarex.Engine;
using lannelia;
using Ixtarex.Sequences;

namespace Game
{
    [Component("Minifig/Custom Ability/HotDogManBuildObjectAbilityController", false)]
    public class HotDogManBuildObjectAbilityController : BuildObjectAbilityController
    {
        public GameObject EnemyBuildObject { get; set; }

        public override void Play()
        {
            if (CurrentMinifig.TeamType == TeamId.Enemy)
            {
                BuildObject = EnemyBuildObject;
            }
            base.Play();
        }
    }
}
