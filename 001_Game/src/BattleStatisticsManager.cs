/*
 * Records per-minifig combat statistics for each battle and writes them all as one JSON report.
 * BattleStatisticsManager is a lazily created singleton: BeginLoggingBattle appends a BattleLog
 * and makes it current, and AddMinifig must then register each fighter before any Register call.
 * Those calls find a fighter's record by team and GameObject name through the log's indexer. Reset
 * archives any tracked controllers, writes every log kept since the instance was created to
 * battleReport.json, and clears the per-minifig collections; BattleLogs itself is only dropped
 * when Destroy releases the instance.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class BattleLog
    {
        /// <summary>
        /// Keyed by GameObject name; team 1 holds Player and Ally minifigs, and team 2 holds Enemy
        /// minifigs.
        /// </summary>
        public Dictionary<string, MinifigBattleStatistics> Team1Stats = new Dictionary<string, MinifigBattleStatistics>();
        public Dictionary<string, MinifigBattleStatistics> Team2Stats = new Dictionary<string, MinifigBattleStatistics>();

        public int RandomSeed;

        public string Team1SetId;
        public string Team2SetId;

        public string BattleId;

        private List<string> Logs;

        public BattleLog(string battleId = null)
        {
            BattleId = battleId;
        }

        /// <summary>
        /// Sums TurnsTaken across team 1 only, so ally turns are counted along with the player's.
        /// </summary>
        public int PlayerTurnsTaken
        {
            get
            {
                int launches = 0;
                foreach (var key in Team1Stats.Values)
                    launches += key.TurnsTaken;

                return launches;
            }
        }

        /// <summary>
        /// Adds the name hash codes of every registered minifig, so the result does not depend on
        /// insertion order and wraps around on overflow in the default unchecked context; two
        /// battles with the same fighter names get the same id.
        /// </summary>
        string GenerateBattleId()
        {
            int hash = 0;
            foreach (var key in Team1Stats.Keys)
                hash += key.GetHashCode();
            foreach (var key in Team2Stats.Keys)
                hash += key.GetHashCode();
            return hash.ToString();
        }

        public void AddMinifig(MinifigAPController minifig)
        {
            if (minifig.TeamType == TeamId.Player || minifig.TeamType == TeamId.Ally)
            {
                // Dictionary.Add throws on a duplicate key, so two fighters on one side must not
                // share a GameObject name; minifigs of any other team type are not recorded.
                Team1Stats.Add(minifig.GameObject.Name, new MinifigBattleStatistics(minifig));
            }
            else if (minifig.TeamType == TeamId.Enemy)
            {
                Team2Stats.Add(minifig.GameObject.Name, new MinifigBattleStatistics(minifig));
            }
        }

        public void AddSetId(TeamId teamId, string setId)
        {
            // Any team id other than Player, including Ally, sets the team 2 id.
            if (teamId == TeamId.Player)
                Team1SetId = setId;
            else
                Team2SetId = setId;
        }

        public void AddLogs(List<string> logs) => Logs = logs;

        public JObject Serialize()
        {
            var obj = new JObject();
            obj["battleId"] = GenerateBattleId();
            obj["seed"] = RandomSeed;
            JArray team1 = new JArray();
            foreach (var item in Team1Stats)
            {
                team1.Add(SerializeMinifigStats(item.Value));
            }
            obj["team1"] = team1;
            obj["team1SetId"] = Team1SetId;

            JArray team2 = new JArray();
            foreach (var item in Team2Stats)
            {
                team2.Add(SerializeMinifigStats(item.Value));
            }
            obj["team2"] = team2;
            obj["team2SetId"] = Team2SetId;

            // The Logs key is written only when a non-empty list was supplied through AddLogs.
            if (Logs != null && Logs.Any())
            {
                var logs = new JArray();
                Logs.ForEach(s => logs.Add(s));
                obj["Logs"] = logs;
            }

            return obj;
        }

        JObject SerializeMinifigStats(MinifigBattleStatistics stats)
        {
            JObject obj = new JObject();
            obj["StoreId"] = stats.StoreId;
            obj["Damage Dealt"] = stats.TotalDamageDone.ToString();
            obj["Damage Recieved"] = stats.TotalDamageRecieved.ToString();
            obj["Healing Dealt"] = stats.TotalHealingDone.ToString();
            obj["Healing Recieved"] = stats.TotalHealingRecieved.ToString();
            obj["Debuffs Applied"] = stats.TotalAppliedEffects.ToString();
            obj["Debuffs Resisted"] = stats.TotalResistedEffects.ToString();
            obj["Assists"] = stats.TotalAssists.ToString();
            obj["Counters"] = stats.TotalCounters.ToString();
            obj["Max Health"] = stats.MaxHealth.ToString();
            // Health at zero or below is written as Deceased, and every number is written as a
            // string.
            obj["Final Health"] = stats.FinalHealth > 0 ? stats.FinalHealth.ToString() : "Deceased";
            obj["Turns Taken"] = stats.TurnsTaken.ToString();
            return obj;
        }

        public MinifigBattleStatistics this[MinifigAPController minifig]
        {
            get
            {
                // Throws KeyNotFoundException if the minifig was never added to this log, and
                // returns null for team types other than Player, Ally or Enemy.
                if (minifig.TeamType == TeamId.Player || minifig.TeamType == TeamId.Ally)
                {
                    return Team1Stats[minifig.GameObject.Name];
                }
                else if (minifig.TeamType == TeamId.Enemy)
                {
                    return Team2Stats[minifig.GameObject.Name];
                }

                return null;
            }
        }
    }

    public class MinifigBattleStatistics
    {
        public string StoreId;

        public int TotalDamageDone = 0;
        public int TotalDamageRecieved = 0;

        public int TotalHealingDone = 0;
        public int TotalHealingRecieved = 0;

        public int TotalAssists = 0;
        public int TotalCounters = 0;

        public int TotalResistedEffects = 0;
        public int TotalAppliedEffects = 0;

        public int MaxHealth = 0;

        public int TurnsTaken = 0;

        public int FinalHealth = 0;

        /// <summary>
        /// FinalHealth starts at full HP, truncated to int, and is then moved by the manager's
        /// damage and healing calls.
        /// </summary>
        public MinifigBattleStatistics(MinifigAPController controller)
        {
            StoreId = controller.GameObject.Name;
            MaxHealth = (int)controller.HP;
            FinalHealth = MaxHealth;
        }

        /// <summary>
        /// Copies the identity, damage, healing, health and turn fields into a separate object, as
        /// ArchiveStatistics uses it.
        /// </summary>
        public MinifigBattleStatistics(MinifigBattleStatistics other)
        {
            this.StoreId = other.StoreId;
            this.TotalDamageDone = other.TotalDamageDone;
            this.TotalDamageRecieved = other.TotalDamageRecieved;
            this.TotalHealingDone = other.TotalHealingDone;
            this.TotalHealingRecieved = other.TotalHealingRecieved;
            this.MaxHealth = other.MaxHealth;
            this.FinalHealth = other.FinalHealth;
            this.TurnsTaken = other.TurnsTaken;
        }
    }

    public class BattleStatisticsManager
    {
        BattleLog mCurrentBattle = null;
        public List<BattleLog> BattleLogs = new List<BattleLog>();

        public Dictionary<MinifigAPController, MinifigBattleStatistics> MinifigStatistics = new Dictionary<MinifigAPController, MinifigBattleStatistics>();

        public List<MinifigBattleStatistics> ArchivedStatisticsPlayer = new List<MinifigBattleStatistics>();
        public List<MinifigBattleStatistics> ArchivedStatisticsEnemy = new List<MinifigBattleStatistics>();

        private static BattleStatisticsManager instance = null;

        public static BattleStatisticsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BattleStatisticsManager();
                }

                return instance;
            }
        }

        public void Reset()
        {
            // The keys are copied first because ArchiveStatistics removes entries from
            // MinifigStatistics while the loop runs.
            var stats = new List<MinifigAPController>(MinifigStatistics.Keys);
            foreach (var key in stats)
            {
                ArchiveStatistics(key);
            }

            // The report is written after archiving and before the collections are cleared, and
            // includes every BattleLog added since this instance was created.
            PrintBattleReport();
            MinifigStatistics.Clear();
            ArchivedStatisticsPlayer.Clear();
            ArchivedStatisticsEnemy.Clear();
        }

        public void Destroy()
        {
            // Only drops the static reference; the next Instance access builds a fresh manager
            // with empty logs.
            instance = null;
        }

        public void BeginLoggingBattle(string battleId = null)
        {
            BattleLogs.Add(new BattleLog(battleId));
            mCurrentBattle = BattleLogs.Last();
            // The seed is read from ActionPhaseDataManager at this moment, so the battle's seed
            // must be set before logging begins.
            mCurrentBattle.RandomSeed = ActionPhaseDataManager.Instance.CurrentBattleRandomSeed;
        }

        public void AddMinifig(MinifigAPController controller)
        {
            mCurrentBattle.AddMinifig(controller);
        }

        public void AddSetId(TeamId teamId, string setId)
        {
            mCurrentBattle.AddSetId(teamId, setId);
        }

        public void AddBattleLogs(List<string> logs)
        {
            mCurrentBattle.AddLogs(logs);
        }

        /// <summary>
        /// Records the controller's current HP as final health, stores a copy in the player or
        /// enemy archive, then stops tracking it; controllers not in MinifigStatistics are ignored.
        /// </summary>
        public void ArchiveStatistics(MinifigAPController controller)
        {
            if (MinifigStatistics.ContainsKey(controller))
            {
                MinifigStatistics[controller].FinalHealth = (int)controller.HP;
                if (controller.TeamType == TeamId.Player || controller.TeamType == TeamId.Ally)
                    ArchivedStatisticsPlayer.Add(new MinifigBattleStatistics(MinifigStatistics[controller]));
                else
                    ArchivedStatisticsEnemy.Add(new MinifigBattleStatistics(MinifigStatistics[controller]));
                MinifigStatistics.Remove(controller);
            }
        }

        public void RegisterDamage(MinifigAPController assailant, MinifigAPController defender, int damage)
        {
            // With a null assailant, only the defender's totals change.
            if (assailant is object)
            {
                mCurrentBattle[assailant].TotalDamageDone += damage;
            }

            mCurrentBattle[defender].TotalDamageRecieved += damage;
            // FinalHealth is not clamped at zero: 30 health taking 50 damage leaves -20, which the
            // report prints as Deceased.
            mCurrentBattle[defender].FinalHealth -= damage;
        }

        public void RegisterHealing(MinifigAPController assailant, MinifigAPController defender, int healing)
        {
            if (assailant is object)
            {
                mCurrentBattle[assailant].TotalHealingDone += healing;
            }

            mCurrentBattle[defender].TotalHealingRecieved += healing;

            // Healing raises final health up to MaxHealth only: 80 of 100 healed by 30 gives 110,
            // capped to 100, while TotalHealingRecieved still counts all 30.
            int totalHP = mCurrentBattle[defender].FinalHealth + healing;
            if (totalHP > mCurrentBattle[defender].MaxHealth)
                totalHP = mCurrentBattle[defender].MaxHealth;
            mCurrentBattle[defender].FinalHealth = totalHP;
        }

        /// <summary>
        /// These one-line counters, like RegisterTurn, need the minifig to be registered in the
        /// current battle log.
        /// </summary>
        public void RegisterAssist(MinifigAPController minifig) => mCurrentBattle[minifig].TotalAssists++;
        public void RegisterCounter(MinifigAPController minifig) => mCurrentBattle[minifig].TotalCounters++;
        public void RegisterResistedEffect(MinifigAPController minifig) => mCurrentBattle[minifig].TotalResistedEffects++;
        public void RegisterAppliedEffect(MinifigAPController minifig) => mCurrentBattle[minifig].TotalAppliedEffects++;

        public void RegisterTurn(MinifigAPController minifig)
        {
            mCurrentBattle[minifig].TurnsTaken++;
        }

        public void PrintBattleReport()
        {
            var path = GlfStream.SavePath;
            // Always written to battleReport.json under GlfStream.SavePath; nothing is written if
            // the stream reports it cannot write.
            string fullPath = path + "/battleReport.json";

            string savedJson = Serialize();

            using (AssetStream stream = AssetStream.OpenWrite(fullPath, false))
            {
                if (stream.CanWrite)
                {
                    stream.Write(savedJson);
                    stream.Close();
                }
            }
        }

        public string Serialize()
        {
            var obj = new JObject();

            JArray array = new JArray();
            foreach (var item in BattleLogs)
            {
                array.Add(item.Serialize());
            }

            obj["BattleCount"] = BattleLogs.Count;
            obj["Battles"] = array;

            // Produces indented JSON with BattleCount and a Battles array holding each log's
            // Serialize output in logging order.
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
    }
}
