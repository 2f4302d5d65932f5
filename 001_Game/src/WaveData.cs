/*
 * Builds the enemies of one wave ahead of time from an EnemyWave definition. The constructor keeps
 * the wave's dialogue key and spawn trigger, creates an optional intro sequence from a template,
 * and lists each enemy, leader first, with its spawn location. CreateEnemy makes each one through
 * CreateMinifig and leaves it disabled.
 */
using System;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;

namespace Game
{
 public class WaveData
    {
        public List<Tuple<MinifigAPControllerFrontEnd, NodeSpawnLocation>> MinifigData;
        public string DialogueKey;
        public WaveSpawnTrigger SpawnTrigger;
        public ActionPhaseAnimationBase Sequence = null;
        public WaveData(EnemyWave wave, ActionPhaseWaveManager waveManager)
        {
            DialogueKey = wave.OnWaveBeginDialogueKey;
            SpawnTrigger = wave.SpawnTrigger;

            // A blank or whitespace-only SequenceTemplate leaves Sequence null.
            if (!string.IsNullOrWhiteSpace(wave.SequenceTemplate))
            {
                Sequence = TemplateUtils.CreateObject(ActionPhaseManager.Instance.GameObject,
                    wave.SequenceTemplate).GetComponent<ActionPhaseAnimationBase>();
            }

            this.MinifigData = new List<Tuple<MinifigAPControllerFrontEnd, NodeSpawnLocation>>();
            MinifigManagerComponent minifigManagerComponent = MinifigManagerComponent.Instance;
            if (wave.LeaderInfo != null)
            {
                MinifigAPControllerFrontEnd enemy = CreateEnemy(wave.LeaderInfo, wave, minifigManagerComponent);
                // Each wave with a leader overwrites waveManager.Leader, and
                // ActionPhaseWaveManager.Initialize builds every wave in one loop, so afterwards
                // it holds the leader of the last such wave.
                waveManager.Leader = enemy;
                MinifigData.Add(Tuple.Create(enemy, wave.LeaderInfo.SpawnLocation));
            }

            foreach (MinifigInformation info in wave.EnemyMinifiginfos)
            {
                MinifigAPControllerFrontEnd enemy = CreateEnemy(info, wave, minifigManagerComponent);
                MinifigData.Add(Tuple.Create(enemy, info.SpawnLocation));
            }
        }

        private MinifigAPControllerFrontEnd CreateEnemy(MinifigInformation info, EnemyWave wave,
            MinifigManagerComponent mmc)
        {
            MinifigItem minifigItem = GameDatabase.Instance.TryGetMinifigItem(info.StoreId);
            GameObject gameObject = CreateMinifig(minifigItem);
            MinifigAPControllerFrontEnd enemy = gameObject.AddComponent<MinifigAPControllerFrontEnd>();
            gameObject.AddComponent<TweenTransformAction>();
            // CreateMinifig added a MinifigComponent holding only store-id data; it is swapped for
            // one built from info.ToData(), and that component's Data initializes the controller
            // on the enemy team.
            gameObject.RemoveComponent<MinifigComponent>();
            MinifigComponent minifigComponent =
                gameObject.AddComponent<MinifigComponent>(info.ToData());
            enemy.OnInitialize(minifigComponent.Data, TeamId.Enemy);
            // The enemy starts disabled and stays hidden until something enables it.
            enemy.GameObject.Enabled = false;
            return enemy;
        }

        private GameObject CreateMinifig(MinifigItem item)
        {
            MinifigData data = new MinifigData(item.StoreId);
            GameObject enemy =
                TemplateUtils.CreateObject(ActionPhaseManager.Instance.BattleZone.EnemyContainer, item.Template);
            enemy.AddComponent<MinifigComponent>(data);
            return enemy;
        }
    }
}
