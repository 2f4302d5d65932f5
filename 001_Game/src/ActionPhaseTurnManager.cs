/*
 * Drives the action phase one turn at a time. Tick fills the shared ReadyFigs queue from the
 * controller queue only when it is empty, ordered by speed, and starts a turn for its head. The
 * turn's TurnComplete event calls back into EndCurrentTurn, which may put the same fig back at the
 * front, lets the next wave spawn and then settles the battle state through ResolveEndOfTurnState.
 * Only one turn runs at a time, held in mCurrentTurn, and it must be cleared before another can
 * begin.
 */
namespace Game
{
    using Common;
    
    using System.Linq;
    using System.Collections.Generic;
    using static Tutorial;
    using Components.UI;

    using static Game.ActionPhaseManager;

    public class ActionPhaseTurnManager
    {
        /// <summary>
        /// Alias for the instance of the action phase manager
        /// </summary>
        private ActionPhaseManager manager
        {
            get { return ActionPhaseManager.Instance; }
        }

        private ActionPhaseTurn mCurrentTurn;
        public ActionPhaseTurn CurrentTurn => mCurrentTurn;


        public ActionPhaseTurnManager()
        {

        }

        public void Tick()
        {

            // Figs are only ticked when no one is waiting, so every fig already in ReadyFigs gets
            // its turn before any fig's OnTick is called again.
            if (manager.ReadyFigs.Count == 0)
            {
                var total = manager.ControllerQueue.Count;

                var ready = new List<MinifigAPControllerFrontEnd>();

                for (var i = 0; i < total; i++)
                {
                    var fig = manager.ControllerQueue[i];
                    
                    // Every fig in the controller queue is ticked, not just those up to the first
                    // one that reports ready.
                    if (fig.OnTick())
                    {
                        ready.Add(fig);
                    }
                }

                if (ready.Count > 0)
                {
                    // OrderBy is stable, so the later sort by descending Speed decides the order
                    // and the player-team-first sort only breaks ties: at equal speed 10 a player
                    // fig goes before an enemy, but an enemy with speed 12 goes before both.
                    ready = ready.OrderBy(fig => !ActionPhaseManager.Instance.PlayerTeam.Contains(fig)).OrderByDescending(fig => fig.Attributes[MinifigAttributeId.Speed]).ToList();
                    ready.ForEach(fig => manager.ReadyFigs.Enqueue(fig));
                    StartCurrentTurn(manager.ReadyFigs.Dequeue());
                }
            }
            else
            {
                StartCurrentTurn(manager.ReadyFigs.Dequeue());
            }
        }

        private ActionPhaseTurn MakeTurn(MinifigAPController attacker)
        {
            var isPlayerTeam = attacker.IsPlayerTeam;

            var userTeam = isPlayerTeam ? manager.PlayerTeam : manager.EnemyTeam;
            var opponentTeam = isPlayerTeam ? manager.EnemyTeam : manager.PlayerTeam;

            // The team lists above were already chosen by the attacker's real team; only the flag
            // passed to the turn is forced to true.
            if (manager.EnemyControlEnabled)
            {
                isPlayerTeam = true;
            }

            ActionPhaseTurn turn = new ActionPhaseTurn(attacker, manager.ManualEnemyTarget, manager.mTargetingManager, userTeam, opponentTeam, isPlayerTeam, manager.Automate, manager.WaveManager.CurrentWave, manager.Sequencer, Components.UI.APCombatHudControllerComponent.Instance.Controller);
            turn.AbilityUsed += manager.AbilityUsed;
            return turn;
        }

        /// <summary>
        /// Begin the next turn, and pop the minifig at the front of the queue.
        /// </summary>
        private void StartCurrentTurn(MinifigAPController attacker)
        {
            // Nothing starts while a turn is running, and an attacker with HP at or below zero
            // gets no turn; in both cases the fig already dequeued from ReadyFigs is not put back.
            if (mCurrentTurn == null)
            {
                if (attacker.HP <= 0) return;
                
                mCurrentTurn = MakeTurn(attacker);

                // Completion feeds back into EndCurrentTurn, which clears mCurrentTurn so a later
                // Tick can start the next turn.
                mCurrentTurn.TurnComplete += (sender, e) =>
                {
                    EndCurrentTurn();
                };
                
                if (attacker.IsPlayerTeam)
                {
                    mCurrentTurn.HasTriggeredTutorial = TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.ActionPhase, attacker.StoreId);
                }

                mCurrentTurn.Run();
            }
        }

        /// <summary>
        /// Ends the current turn, and begins the next one if battle is not over.
        /// </summary>
        public void ForceEndTurn()
        {
            mCurrentTurn?.ForceEndTurn();

            // EndCurrentTurn runs even when no turn is active, so wave spawning and end-of-battle
            // checks still happen.
            EndCurrentTurn();
        }

        /// <summary>
        /// Ends the current turn, and begins the next one if battle is not over.
        /// </summary>
        public void EndCurrentTurn()
        {
            if (mCurrentTurn != null)
            {
                var minifig = mCurrentTurn.Attacker;

                mCurrentTurn?.EndCurrentTurn();

                manager.Sequencer.ClearCurrentAbilityReportList();

                mCurrentTurn = null;

                // A fig that can still act goes to the front of ReadyFigs ahead of those waiting:
                // with B and C queued, attacker A gives A, B, C, so A takes the next turn.
                if (minifig.CanAct())
                {
                    var newQueue = new Queue<MinifigAPController>();
                    newQueue.Enqueue(minifig);

                    foreach (var fig in manager.ReadyFigs)
                        newQueue.Enqueue(fig);

                    manager.ReadyFigs.Clear();
                    manager.ReadyFigs = newQueue;

                    if (manager.WaveManager.RemainingEnemies == 0 || manager.PlayerControllers.Count == 0)
                    {
						((MinifigAPControllerFrontEnd)minifig).ResetTransform();
                    }
                }
            }

            // A new wave is only checked for while no enemy revive is pending.
            if (!manager.EnemyTeam.HasQueuedRevives())
            {
                var wavebegan = manager.CheckNextWaveTriggerAndSpawn();
            }
            
            ResolveEndOfTurnState();

        }

        /// <summary>
        /// Checks, in order, victory (no enemies left, players alive, state Ticking or
        /// AnimatingAbility, no enemy revive pending), defeat (no players and no player revive
        /// pending) and an all-allies-dead ProtectYourAllies loss; sandbox mode skips all three.
        /// The fallback Ticking state is never set over SpawningWave or AnimatingMinifigDeath.
        /// </summary>
        public void ResolveEndOfTurnState()
        {
            if (manager.WaveManager.RemainingEnemies == 0 && !SandboxBootstrapper.InSandboxMode && manager.PlayerControllers.Count > 0)
            {
                if ((manager.State == ActionPhaseManager.ActionPhaseState.Ticking ||
                     manager.State == ActionPhaseManager.ActionPhaseState.AnimatingAbility) && !manager.EnemyTeam.HasQueuedRevives())
                {
                    if(ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp) SetPvpTimersOnBattleEnd();
                    
                    manager.OnBattleVictory();
                }
                else
                {
                    if (manager.State != ActionPhaseManager.ActionPhaseState.SpawningWave &&
                        manager.State != ActionPhaseManager.ActionPhaseState.AnimatingMinifigDeath)
                        manager.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Ticking);
                }
            }
            else if (manager.PlayerControllers.Count == 0 && !SandboxBootstrapper.InSandboxMode)
            {
                if(!manager.PlayerTeam.HasQueuedRevives())
                {
                    if(ActionPhaseDataManager.Instance.CurrentType == ActionPhaseModeComponent.CampaignEventType.Pvp) SetPvpTimersOnBattleEnd();
                
                    manager.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Ending);
                }
            }
            else if (ActionPhaseDataManager.Instance.CurrentBattle.VictoryCondition == VictoryCondition.ProtectYourAllies && (manager.PlayerTeam.DeadAllies.Count() == manager.PlayerTeam.AllyMinifigs.Count()) && !SandboxBootstrapper.InSandboxMode)
            {
                // With no allies at all, dead and total counts are both zero and match, so this
                // case switches the battle to DefeatAllEnemies instead of ending it.
                if (manager.PlayerTeam.AllyMinifigs.Count() > 0)
                {
                    manager.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Ending);
                }
                else
                {
                    LogUtils.Warning("CurrentBattle victory condition is to protect allies, but no allies are present in the battle.");
                    ActionPhaseDataManager.Instance.CurrentBattle.VictoryCondition = VictoryCondition.DefeatAllEnemies;
                    if (manager.State != ActionPhaseManager.ActionPhaseState.SpawningWave) manager.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Ticking);

                }
            }

            else
            {
                if (manager.State != ActionPhaseManager.ActionPhaseState.SpawningWave &&
                    manager.State != ActionPhaseManager.ActionPhaseState.AnimatingMinifigDeath)
                    manager.SetActionPhaseState(ActionPhaseManager.ActionPhaseState.Ticking);
            }
        }

        private void SetPvpTimersOnBattleEnd() => ActionPhaseManager.Instance.PvpTimer.Stop();
    }
}
