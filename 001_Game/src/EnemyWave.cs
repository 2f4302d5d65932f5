using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;
using System;

namespace Game
{
    [Component("Action Phase/Data/EnemyWave", false)]
    public class EnemyWave : GameComponent
    {
        public string OnWaveBeginDialogueKey { get; set; }
        /// <summary>
        /// Null means the wave has no spawn condition.
        /// </summary>
        public WaveSpawnTrigger SpawnTrigger { get; set; } = null; 

        [FileName("Template Path", "*.tx")]
        public string SequenceTemplate { get; set; } 
        public List<MinifigInformation> EnemyMinifiginfos { get; set; } 
        public MinifigInformation LeaderInfo { get; set; } 

        public EnemyWave() : base()
        {
            EnemyMinifiginfos = new List<MinifigInformation>();
        }
    }

    /// <summary>
    /// An entry point for an enemy wave that allows for alternation of multiple entries near
    /// the start of an encounter.
    /// We need these definitions that are related to gameplay behavior when the information is 
    /// specifically ordering and absolute state of the wave.
    /// </summary>
    public class WaveSpawnTrigger
    {
        public string KilledMinifigStoreId { get; set; }
        public int SpawnSlotsAvailable { get; set; }

        public bool CheckTrigger()
        {
            ActionPhaseWaveManager waveManager = ActionPhaseManager.Instance.WaveManager;
            // The wave cannot spawn unless at least SpawnSlotsAvailable nodes are free; the
            // default of 0 always passes.
            if(waveManager.SpawnNodeManager.AvailableNodeCount < SpawnSlotsAvailable)
                return false;

            // When set, the wave waits until no enemy with that store id is left among the enemy
            // controllers.
            if(!String.IsNullOrEmpty(KilledMinifigStoreId))
            {
                List<MinifigAPController> martials = ActionPhaseManager.Instance.EnemyControllers.ToList();
                // An empty or null store id skips this check.
                if(martials.Where(fig => fig.StoreId == KilledMinifigStoreId).Count() > 0)
                    return false;            
            }

            return true;
        }
    }
}
