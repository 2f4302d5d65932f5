/*
 * Defines the battle manager base, which relays per-minifig combat events to team-specific events,
 * plus an editor tool component. Each OnMinifig method decides the player or enemy side from a
 * controller's IsPlayerTeam flag and raises the matching event with the manager itself as sender.
 * Subclasses supply the passive, assist, counter, bonus-attack, revive and kill handling through
 * the abstract members. The static Instance is looked up from the running world on every access
 * rather than stored.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;

namespace Game
{
    public abstract class BattleManager : GameComponent
    {
        /// <summary>
        /// Returns whatever active BattleManager the world reports at the moment of access, so the
        /// result can differ between battles.
        /// </summary>
        public static BattleManager Instance { get { return GameApplication.Instance.World.GetActiveComponent<BattleManager>(); } }

        public event EventHandler<MinifigAPController> OnPlayerTeamAbilityUsed;
        public event EventHandler<MinifigAPController> OnEnemyTeamAbilityUsed;

        public event EventHandler<MinifigAPController> OnPlayerTeamAttack;
        public event EventHandler<MinifigAPController> OnEnemyTeamAttack;

        public event EventHandler<MinifigAPController> OnPlayerTeamDeath;
        public event EventHandler<MinifigAPController> OnEnemyTeamDeath;

        public event EventHandler<MinifigAPController> OnPlayerTeamTakeDamage;
        public event EventHandler<MinifigAPController> OnEnemyTeamTakeDamage;

        public event EventHandler<MinifigAPController> OnPlayerCounter;
        public event EventHandler<MinifigAPController> OnEnemyCounter;

        public event EventHandler<MinifigAPController> OnPlayerAssist;
        public event EventHandler<MinifigAPController> OnEnemyAssist;

        public event EventHandler<MinifigAPController> OnPlayerBonusAttack;
        public event EventHandler<MinifigAPController> OnEnemyBonusAttack;

        public virtual MinifigAPController SelectedAlly { set; get; }
        public virtual BattleTeam PlayerTeam { set; get; }
        public virtual BattleTeam EnemyTeam { set; get; }

        /// <summary>
        /// Used as an event handler: the incoming sender is not forwarded, and subscribers receive
        /// this manager and the minifig.
        /// </summary>
        public void OnMinifigAttack(object sender, MinifigAPController minifig)
        {
            if (minifig.IsPlayerTeam)
                OnPlayerTeamAttack?.Invoke(this, minifig);
            else
                OnEnemyTeamAttack?.Invoke(this, minifig);
        }

        public void OnMinifigAbilityUsed(object sender, MinifigAPController minifig)
        {
            if (minifig.IsPlayerTeam)
                OnPlayerTeamAbilityUsed?.Invoke(this, minifig);
            else
                OnEnemyTeamAbilityUsed?.Invoke(this, minifig);
        }

        public void OnMinifigDeath(object sender, MinifigAPController minifig)
        {
            if (minifig.IsPlayerTeam)
                OnPlayerTeamDeath?.Invoke(this, minifig);
            else
                OnEnemyTeamDeath?.Invoke(this, minifig);
        }

        public void OnMinifigTakeDamage(object sender, MinifigAPController attacker)
        {
            MinifigAPController minifig;
            // Here the damaged minifig is taken from sender; if sender is not a
            // MinifigAPController, no event is raised.
            if ((minifig = sender as MinifigAPController) is object)
            {
                if (minifig.IsPlayerTeam)
                {
                    OnPlayerTeamTakeDamage?.Invoke(this, minifig);
                }
                else
                {
                    OnEnemyTeamTakeDamage?.Invoke(this, minifig);
                }
            }
        }

        /// <summary>
        /// The side is chosen by the minifig that triggered the counter, while the event carries
        /// the target, so a player-triggered counter on an enemy raises OnPlayerCounter with that
        /// enemy.
        /// </summary>
        public void OnMinifigCounter(MinifigAPController trigger, MinifigAPController target)
        {
            if (trigger.IsPlayerTeam)
                OnPlayerCounter?.Invoke(this, target);
            else
                OnEnemyCounter?.Invoke(this, target);
        }

        /// <summary>
        /// Same routing as counters: the trigger decides the side, and the target is the argument.
        /// </summary>
        public void OnMinifigAssist(MinifigAPController trigger, MinifigAPController target)
        {
            if (trigger.IsPlayerTeam)
                OnPlayerAssist?.Invoke(this, target);
            else
                OnEnemyAssist?.Invoke(this, target);
        }

        public void OnMinifigBonusAttack(MinifigAPController trigger, MinifigAPController target)
        {
            if (trigger.IsPlayerTeam)
                OnPlayerBonusAttack?.Invoke(this, target);
            else
                OnEnemyBonusAttack?.Invoke(this, target);
        }

        /// <summary>
        /// Implemented by concrete managers; triggerController is optional and defaults to null.
        /// </summary>
        public abstract void ProcPassive(MinifigAPController minifig, AbilityComponent ability, AbilityTrigger trigger, MinifigAPController triggerController = null);
        public abstract void HandleAssist(MinifigAPController controller, double damagePercent);
        public abstract void HandleRandomTargetAssist(MinifigAPController controller, double damagePercent);
        public abstract void HandleCounter(MinifigAPController controller, double damagePercent);
        public abstract void HandleAuxCounter(MinifigAPController controller, double damagePercent);
        public abstract void HandleBonusAttack(MinifigAPController controller, double damagePercent);
        public abstract void OnMinifigRevived(object sender, MinifigAPController minifig);
        public abstract void OnMinifigKilled(object sender, MinifigAPController controller);
    }

    /// <summary>
    /// Editor tool component whose Open Report Directory verb opens the save folder where
    /// BattleStatisticsManager.PrintBattleReport writes battleReport.json.
    /// </summary>
    [Component("Tools/BattleSimulatorComponent", false)]
    internal class BattleSimulatorComponent : GameComponent
    {
        public int NumSimulations { get; set; } = 1;

        [Verb("Simulate")]
        public void Simulate()
        {
        }

        [Verb("Open Report Directory")]
        public void EditorOpenSaveFileDirectory()
        {
            var path = GlfStream.SavePath;
            // Does nothing outside the editor, or when the save directory does not exist yet, so
            // no process is started for a missing path.
            if (MainLoop.IsEditor)
            {
                if (System.IO.Directory.Exists(path))
                {
                    System.Diagnostics.Process.Start(path);
                }
            }
        }
    }
}
