/*
 * Runs one automated battle between two teams of figures, and does it without drawing anything.
 * Setup spawns both teams, wires their events into BattleManager and hands out set abilities. Each
 * Tick either advances every living figure's timer or starts a SimulationTurn for the next figure
 * in ReadyFigs. CompleteTurn then closes that turn, applies deferred revives, puts the attacker
 * back in line and ends the battle once a whole team is dead. Kill and revive events keep
 * ControllerQueue, ReadyFigs and the event subscriptions in step with each figure's state, and
 * CleanUp destroys everything the battle spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Common;

namespace Game
{
    public class Simulation
    {
        /// <summary>
        /// Passed to every SimulationTurn that StartNewTurn creates.
        /// </summary>
        private TargetingManager mTargetingManager;

        public BattleTeam TeamOne;

        public BattleTeam TeamTwo;

        public IReadOnlyList<MinifigAPController> TeamOneControllers => TeamOne.ActiveMinifigs;
        public IReadOnlyList<MinifigAPController> TeamTwoControllers => TeamTwo.ActiveMinifigs;

        /// <summary>
        /// Living figures that get ticked; a figure is removed on death and is re-added here on
        /// revive.
        /// </summary>
        public List<MinifigAPController> ControllerQueue = new List<MinifigAPController>();

        /// <summary>
        /// Figures whose timers have run out and that are waiting for a turn; the front of the
        /// queue acts next.
        /// </summary>
        public Queue<MinifigAPController> ReadyFigs = new Queue<MinifigAPController>();
        /// <summary>
        /// Revives held back until the current turn has completed.
        /// </summary>
        private List<MinifigAPController> ToRevive = new List<MinifigAPController>();

        public SimulationTurn mCurrentTurn { get; private set; } = null;

        public Simulation(TargetingManager targetingManager)
        {
            mTargetingManager = targetingManager;
        }

        public void Setup(List<MinifigData> teamOne, List<MinifigData> teamTwo, string teamOneSetId, string teamTwoSetId)
        {
            // Both teams need at least one figure, because the end-of-battle check counts each
            // team's dead figures against all of its figures.
            LogUtils.Assert(teamOne.Any() && teamTwo.Any(), "Trying to begin a simulation battle with an empty team");

            TeamOne = new BattleTeam(SpawnMinifigs(teamOne, TeamId.Player), null);
            TeamTwo = new BattleTeam(SpawnMinifigs(teamTwo, TeamId.Enemy), null);

            // All figures start alive, so the tick list begins as both teams' figures, team one
            // first.
            ControllerQueue = new List<MinifigAPController>(TeamOne.AllMinifigs.Concat(TeamTwo.AllMinifigs));
            // Events are wired and figures readied before set abilities are handed out.
            SetupMinifigEvents();

            SpawnSetAbilities(teamOneSetId, TeamId.Player);
            SpawnSetAbilities(teamTwoSetId, TeamId.Enemy);
        }

        private List<MinifigAPController> SpawnMinifigs(List<MinifigData> teamData, TeamId teamId)
		{
            MinifigManagerComponent minifigManager = MinifigManagerComponent.Instance;
            List<MinifigAPController> teamControllers = new List<MinifigAPController>();
            foreach (MinifigData um in teamData)
			{
                GameObject simFig = minifigManager.SpawnMinifig(CombatSimulationManager.Instance.GameObject, um);
                MinifigAPController simController = simFig.AddComponent<MinifigAPController>();
                // Each spawned figure is moved to a height of -1000.
                simFig.WorldPosition = simFig.WorldPosition.WithY(-1000f);
                simController.OnInitialize(um, teamId);
                teamControllers.Add(simController);
			}
            return teamControllers;
		}

        private void SpawnSetAbilities(string setId, TeamId teamId)
		{
            if (!string.IsNullOrWhiteSpace(setId))
            {
                // An id that is null or blank, an unknown set, or an empty template name each
                // means no set ability is given.
                string setItem = GameDatabase.Instance.TryGetSetItem(setId)?.SetAbilityTemplate;
                if (setItem != null && setItem.Any())
                {
                    // The template object is only a carrier for ability templates; it is destroyed
                    // below whether or not it held a SetAbilitiesComponent.
                    GameObject newObj = TemplateUtils.CreateObject(CombatSimulationManager.Instance.GameObject, setItem, CreateOptions.None);
                    SetAbilitiesComponent setComponent = newObj.GetComponent<SetAbilitiesComponent>();
                    if (setComponent != null)
                    {
                        IReadOnlyList<MinifigAPController> controllers = teamId == TeamId.Player ? TeamOneControllers : TeamTwoControllers;
                        foreach (MinifigAPController controller in controllers)
                        {
                            // Every currently active figure of the team gets the same templates,
                            // and the flag is true only for the enemy team.
                            controller.AbilitiesComponent.GiveSetAbility(setComponent.AbilityTemplates, setId, (teamId == TeamId.Enemy));
                        }
						BattleStatisticsManager.Instance.AddSetId(teamId, setId);
                    }
                    newObj.Destroy();
                }
            }
		}

        private void SetupMinifigEvents()
		{
            ControllerQueue.ForEach(fig =>
            {
                // Two BattleManager handlers listen on the kill event; OnMinifigKilled below
                // detaches only OnMinifigDeath, so only that one is re-added on revive.
                fig.OnMinifigKilled += BattleManager.Instance.OnMinifigDeath;
                fig.OnMinifigKilled += BattleManager.Instance.OnMinifigKilled;
                fig.OnMinifigRevived += BattleManager.Instance.OnMinifigRevived;
                fig.OnAttack += BattleManager.Instance.OnMinifigAttack;
                fig.OnTakeDamage += BattleManager.Instance.OnMinifigTakeDamage;

                fig.Ready();
            });
        }

        /// <summary>
        /// Detaches the three handlers that ResolveRevives later re-attaches, so a figure that dies
        /// and revives never ends up with duplicate subscriptions.
        /// </summary>
        public void OnMinifigKilled(object sender, MinifigAPController e)
		{
            e.OnAttack -= BattleManager.Instance.OnMinifigAttack;
            e.OnTakeDamage -= BattleManager.Instance.OnMinifigTakeDamage;
            e.OnMinifigKilled -= BattleManager.Instance.OnMinifigDeath;

            // Removing the figure from the tick list stops its timer until it is revived.
            ControllerQueue.Remove(e);
            if (ReadyFigs.Contains(e))
            {
                // A Queue cannot drop an item from its middle, so it is rebuilt without the dead
                // figure while the order of the others is kept.
                var listVersion = new List<MinifigAPController>(ReadyFigs);
                listVersion.Remove(e);
                ReadyFigs = new Queue<MinifigAPController>(listVersion);
            }

            // Figures not found in team one are assumed to belong to team two.
            if (TeamOne.Contains(e))
            {
                TeamOne.Kill(e);
            }
            else
            {
                TeamTwo.Kill(e);
            }
            CombatSimulationManager.Instance.AddLogMessage($"{e.StoreId} has died.");
        }

		public void OnMinifigRevived(object sender, MinifigAPController e)
		{
            // A figure revived twice before resolution is queued only once.
            if (!ToRevive.Contains(e))
            {
                ToRevive.Add(e);
            }

            // If an ability has already been chosen in the current turn, the revive waits for
            // CompleteTurn; otherwise it is applied immediately.
            if (!mCurrentTurn.AbilityChosen)
			{
				ResolveRevives();
			}
        }

		private void ResolveRevives()
		{
			foreach (MinifigAPController dudski in ToRevive)
			{
				// Restores the subscriptions that OnMinifigKilled removed.
				dudski.OnAttack += BattleManager.Instance.OnMinifigAttack;
				dudski.OnTakeDamage += BattleManager.Instance.OnMinifigTakeDamage;
				dudski.OnMinifigKilled += BattleManager.Instance.OnMinifigDeath;

                if (dudski.IsPlayerTeam)
                    TeamOne.Revive(dudski);
                else
                    TeamTwo.Revive(dudski);

                // The revived figure goes back into the tick list but not into ReadyFigs, so it
                // has to wait for its timer again.
                if (!ControllerQueue.Contains(dudski))
                    ControllerQueue.Add(dudski);

                CombatSimulationManager.Instance.AddLogMessage($"{dudski.StoreId} has revived.");
			}
			// Cleared only after the loop, because the list is being enumerated above.
			ToRevive.Clear();
		}

		private void StartNewTurn(MinifigAPController attacker)
        {
            // A figure with no HP left gets no turn, and mCurrentTurn keeps its previous value.
            if (attacker.HP <= 0)
			{
                return;
			}

            // general setup for this turn
            bool isAttackerPlayer = attacker.IsPlayerTeam;
            BattleTeam attackingTeam = isAttackerPlayer ? TeamOne : TeamTwo;
            BattleTeam targetTeam = isAttackerPlayer ? TeamTwo : TeamOne;

            // create turn object gets targets
            mCurrentTurn = new SimulationTurn(attacker, attackingTeam, targetTeam, mTargetingManager, this);

            CombatSimulationManager.Instance.AddLogMessage($"{attacker.StoreId} has begun a turn.");
            mCurrentTurn.BeginTurn();
        }

        public void CompleteTurn()
        {
            // When no turn is active this call does nothing, so calling it a second time is
            // harmless.
            if (mCurrentTurn != null)
			{
                // The attacker is read before mCurrentTurn is cleared, because it is still needed
                // for logging and requeueing.
                MinifigAPController attacker = mCurrentTurn.Attacker;
                mCurrentTurn.CompleteTurn();
                CombatSimulationManager.Instance.AddLogMessage($"{attacker.StoreId} has ended a turn.");
                mCurrentTurn = null;

                // resolve any queued revives
                ResolveRevives();

                // Add character back in
                if (attacker.CanAct())
                {
					Queue<MinifigAPController> tickets = new Queue<MinifigAPController>();
					tickets.Enqueue(attacker);

					// Puts the attacker at the front, so it acts again before the figures already
					// waiting; for example, A with [B, C] waiting gives [A, B, C].
					ReadyFigs = new Queue<MinifigAPController>(tickets.Concat(ReadyFigs));
				}

                // Check for game FINISH
                if (TeamOne.DeadMinifigs.Count() == TeamOne.AllMinifigs.Count() || TeamTwo.DeadMinifigs.Count() == TeamTwo.AllMinifigs.Count())
				{
                    CombatSimulationManager.Instance.EndCurrentBattle();
				}
            }
        }

        public void Tick()
		{
            // Each call does one of two things: it advances timers, or it starts exactly one turn.
            if (ReadyFigs.Count == 0)
            {
                // Tick all players characters and progress
                List<MinifigAPController> timeUp = new List<MinifigAPController>();
                foreach (MinifigAPController fig in ControllerQueue)
                {
                    if (fig.OnTick())
                    {
                        timeUp.Add(fig);
                    }
                }

                if (timeUp.Any())
                {
                    // The second sort becomes the main key, and LINQ sorts are stable, so figures
                    // of equal speed keep the team-one-first order; speeds P 10, E 10 (enemy), Q 5
                    // give P, E, Q.
                    timeUp = timeUp.OrderBy(fig => !TeamOne.Contains(fig)).OrderByDescending(fig => fig.Attributes[MinifigAttributeId.Speed]).ToList();
                    timeUp.ForEach(f => ReadyFigs.Enqueue(f));
                }
            }
            else
            {
                StartNewTurn(ReadyFigs.Dequeue());
            }
        }

        public void ProcPassive(MinifigAPController user, AbilityComponent ability, AbilityTrigger trigger, MinifigAPController triggerController = null)
        {
            // Game-start passives run outside any turn, so their effects are applied here
            // directly; every other trigger goes to the current turn.
            if (trigger == AbilityTrigger.OnGameStart)
            {
                IReadOnlyList<MinifigAPController> team = user.IsPlayerTeam ? TeamOneControllers : TeamTwoControllers;
                IReadOnlyList<MinifigAPController> opposingTeam = user.IsPlayerTeam ? TeamTwoControllers : TeamOneControllers;

                // Copies of both teams' active figures are passed to the script.
                AbilityScriptResult abilityScriptResult = ability.AbilityScript.UseAbility(user, triggerController, team.ToList(), opposingTeam.ToList(), trigger);
                AbilityReport abilityReport = abilityScriptResult.CalculateReport();

                foreach (var eff in abilityReport.Effects)
                {
                    var target = eff.Key;
                    // Each report entry maps a target figure to the effects it receives.
                    target.TakeEffects(eff.Value);
                }

                CombatSimulationManager.Instance.AddLogMessage($"{user.StoreId} has triggered a Game Start passive.");
            }
            else mCurrentTurn.ProcPassive(user, ability, trigger, triggerController);
        }

        public void CleanUp()
        {
            TeamOne.AllMinifigs.ForEach(f =>
            {
                f.AbilitiesComponent.Abilities.ForEach(a => a.GameObject.Destroy());
                f.GameObject.Destroy();
            });

            TeamTwo.AllMinifigs.ForEach(f =>
            {
                f.AbilitiesComponent.Abilities.ForEach(a => a.GameObject.Destroy());
                f.GameObject.Destroy();
            });

            // Set abilities leave passive components in the world; those with AbilityId
            // "SetPassive" are destroyed here as well.
            IEnumerable<AbilityPassiveComponent> setComponents = BattleManager.Instance.GameObject.World.EnumerateActiveComponents<AbilityPassiveComponent>().Where(s => s.AbilityId == "SetPassive");
            if (setComponents != null && setComponents.Any())
            {
                setComponents.ForEach(s => s.GameObject.Destroy());
            }

			// Emptying the queues means a later Tick has nothing to act on.
			ReadyFigs.Clear();
			ControllerQueue.Clear();
		}
    }
}
