/*
 * Runs simulated battles back to back between the first and last team data under a TeamsData
 * child, outside the action phase. Init loads the teams, resets the statistics and starts a
 * battle. OnUpdate ticks the running Simulation each frame. When it is done, the Simulation calls
 * EndCurrentBattle, which saves, stops or chains the next battle. Each battle gets a fresh random
 * generator and a new statistics log. Log lines collected through AddLogMessage are attached on
 * save when EnableCombatLogs is set. Save writes the serialized statistics to OutSaveFile or to a
 * default file.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Common;
using BattleTeam = Game.BattleTeam;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Manages logic for running combat simulations where teams of minifigs battle eachother. 
    /// </summary>
    public class CombatSimulationManager : BattleManager
    {
        public static CombatSimulationManager Instance { get => GameApplication.Instance.World.GetActiveComponent<CombatSimulationManager>(); }

        #region SERIALIZABLE MEMBERS

        [FileName("Save File", "*.json")]
        public string OutSaveFile { get; set; }
        public int AmountToSimulate { get; set; }
        public int SaveInterval { get; set; }
        public bool EnableCombatLogs { get; set; }

        #endregion
        
        #region NON_SERIALIZABLE MEMBERS

        /// <summary>
        /// The getter reads TeamOne of the running battle, not the value the setter stores in the
        /// base, and returns null between battles.
        /// </summary>
        public override BattleTeam PlayerTeam
        {
            get
            {
                return CurrentBattle?.TeamOne;
            }

            set
            {
                base.PlayerTeam = value;
            }
        }

        public override BattleTeam EnemyTeam
        {
            get
            {
                return CurrentBattle?.TeamTwo;
            }

            set
            {
                base.EnemyTeam = value;
            }
        }

        public int CurrentTeamOneSetRank { get; private set; }

        public int CurrentTeamTwoSetRank { get; private set; }

        public Simulation CurrentBattle { get; private set; } = null;

        /// <summary>
        /// Looked up on the GameObject at each access.
        /// </summary>
        private SimulationDisplayController mDisplayController { get => GameObject.GetComponent<SimulationDisplayController>(); }

        public TargetingManager TargetingManager;

        private List<SimulationTeamData> Teams;

        /// <summary>
        /// Incremented in BeginBattle and reset to zero only in the unbounded mode of
        /// CheckStatusAndSave.
        /// </summary>
        private int BattleCount = 0;
        private string CurrentTeamOneSetId;
        private string CurrentTeamTwoSetId;

        /// <summary>
        /// Held until the next Save, which clears them whether or not anything was written.
        /// </summary>
        private List<string> LogMessages = new List<string>();

        #endregion

        private List<MinifigData> CurrentTeamOne = new List<MinifigData>();
        private List<MinifigData> CurrentTeamTwo = new List<MinifigData>();

        public CombatSimulationManager() : base()
        {
            // One targeting manager is shared by every Simulation this manager creates.
            TargetingManager = new TargetingManager(null);
        }

        public override void OnPostStart()
        {
            Init();
        }

        public override void OnUpdate()
        {
            /// We tick the battle for now here because we aren't in the ActionPhaseState
            if(CurrentBattle != null)
            {
                CurrentBattle.Tick();
            }
        }

        public void Init()
        {
            mDisplayController.StartDisplay();

            // Needs a child named TeamsData holding at least one SimulationTeamData, since
            // ResolveNextTeams calls First and Last on this list.
            Teams = GameObject.GetChildByName("TeamsData", false).GetComponents<SimulationTeamData>().ToList();
            BattleStatisticsManager.Instance.Reset();
            SetupNextBattle();
        }

        private void SetupNextBattle()
        {
            // Holds because ResetSimulation nulls CurrentBattle before each call after the first.
            LogUtils.Assert(CurrentBattle == null, "Trying to sim a new battle while the last has yet to finish");

            // Generate new seed in order to keep decouple battles
            ActionPhaseDataManager.Instance.GenerateNewRandom();
            
            BattleStatisticsManager.Instance.BeginLoggingBattle(null);

            // Teams are resolved first because BeginBattle passes them to Simulation.Setup.
            ResolveNextTeams();
            BeginBattle();

            // Runs after BattleCount was incremented, so the first battle shows as 1.
            mDisplayController.UpdateText(BattleCount, AmountToSimulate);
        }

        private void BeginBattle()
        {
            BattleCount++;
            CurrentBattle = new Simulation(TargetingManager);
            CurrentBattle.Setup(CurrentTeamOne, CurrentTeamTwo, CurrentTeamOneSetId, CurrentTeamTwoSetId);
        }

        /// <summary>
        /// Called from the simulation class after it has finished running. Checks whether the
        /// simulation run is complete and saves the battle statistics.
        /// </summary>
        public void EndCurrentBattle()
        {
            CheckStatusAndSave();
        }

        private void ResetSimulation()
        {
            CurrentBattle.CleanUp();
            CurrentBattle = null;
        }

        /// <summary>
        /// We run this a new each iteration but we could swap between long form saves with large amounts of data
        /// and short form saves with tiny amount of data as we approached a large amount of simulation runs.
        /// </summary>
        private void CheckStatusAndSave()
        {
            // With a positive target, AmountToSimulate 10 and SaveInterval 3 save after battles 3,
            // 6 and 9 and continue, then save after battle 10 and stop.
            if(AmountToSimulate > 0)
            {
                // Battles that neither reach the target nor fall on an interval are reset and
                // followed by a new battle without saving.
                if(BattleCount >= AmountToSimulate)
                {
                    // save to file
                    Save();

                    // show finish screen
                    mDisplayController.GoToCompleteState();

                    // No next battle is set up here, so CurrentBattle stays null and OnUpdate
                    // stops ticking.
                    ResetSimulation();
                }
                else if(SaveInterval > 0 && BattleCount % SaveInterval == 0)
                {
                    // save to file
                    Save();
                    ResetSimulation();
                    SetupNextBattle();
                }
                else
                {
                    ResetSimulation();
                    SetupNextBattle();
                }

            }
            else
            {
                // Unbounded mode saves once the count exceeds SaveInterval and then restarts the
                // count. SaveInterval 5 therefore saves after every 6 battles, and SaveInterval 0
                // saves after every battle.
                if(BattleCount > SaveInterval)
                {
                    // save to file
                    Save();
                    BattleCount = 0;
                }
                ResetSimulation();
                SetupNextBattle();
            }
        }

        private void Save()
        {
            if (EnableCombatLogs)
                BattleStatisticsManager.Instance?.AddBattleLogs(LogMessages);
            // When no statistics instance exists this is null and nothing is written.
            string savedData = BattleStatisticsManager.Instance?.Serialize();

            if(!string.IsNullOrWhiteSpace(savedData))
            {
                string fileName = this.OutSaveFile;

                // File hasn't been setup just store it locally
                if (!GlfStream.Exists(OutSaveFile))
                {
                    string basePath = GlfStream.SavePath;
                    string battleReportDir = basePath + "/battleReport.json";
                    fileName = battleReportDir;
                    LogUtils.Warning($"No out save file was provided. BattleLogs are being written to: {battleReportDir}");
                }

                                
                using (AssetStream stream = AssetStream.OpenWrite(fileName))
                {
                    if (stream.CanWrite)
                    {
                        stream.Write(savedData);
                        stream.Close();
                    }
                }
            }

            LogMessages.Clear();
        }

        public void AddLogMessage(string msg)
        {
            LogMessages.Add(msg);
        }

        /// <summary>
        /// Only the first and last entries are used, so with a single entry both sides get the same
        /// team.
        /// </summary>
        private void ResolveNextTeams()
        {
            CurrentTeamOne.Clear();
            CurrentTeamTwo.Clear();

            CurrentTeamOne = Teams.First().GetDatas();
            CurrentTeamOneSetId = Teams.First().SetId;
            CurrentTeamOneSetRank = Teams.First().SetRank;

            CurrentTeamTwo = Teams.Last().GetDatas();
            CurrentTeamTwoSetId = Teams.Last().SetId;
            CurrentTeamTwoSetRank = Teams.Last().SetRank;
        }   

        #region Battle Manager Interface

        public override void ProcPassive(MinifigAPController user, AbilityComponent ability, AbilityTrigger trigger, MinifigAPController triggerController = null)
        {
            LogUtils.Assert(CurrentBattle != null, "Passive ability trying to trigger while no battle is running");
            CurrentBattle.ProcPassive(user, ability, trigger, triggerController);
        }

        public override void HandleAssist(MinifigAPController user, Double damagePercent)
        {
            // Ignored when no battle or turn is running.
            CurrentBattle?.mCurrentTurn?.HandleAssist(user, damagePercent);
        }

        /// <summary>
        /// Random-target assists and aux counters do nothing in simulations.
        /// </summary>
        public override void HandleRandomTargetAssist(MinifigAPController user, Double damagePercent)
        {

        }

        public override void HandleBonusAttack(MinifigAPController user, Double damagePercent)
        {
            // damagePercent is not passed on for bonus attacks or counters.
            CurrentBattle?.mCurrentTurn?.HandleBonusAttack(user);
        }

        public override void HandleCounter(MinifigAPController user, Double damagePercent)
        {
            CurrentBattle?.mCurrentTurn?.HandleCounter(user);
        }

        public override void HandleAuxCounter(MinifigAPController controller, Double damagePercent)
        {
            
        }

        public override void OnMinifigRevived(object sender, MinifigAPController minifig)
        {
            CurrentBattle?.OnMinifigRevived(sender, minifig);
        }

        public override void OnMinifigKilled(object sender, MinifigAPController controller)
        {
            CurrentBattle?.OnMinifigKilled(sender, controller);
        }
        #endregion
    }
}
