namespace Game
{
	using Common;
	using Ixtarex.Engine;
	using System;
	using System.Collections.Generic;

	using UserInterface;

	using Components.UI;

	//responsible for creating and tracking all waves of the battle
	public class ActionPhaseWaveManager
	{
		/// <summary>
		/// Keeps track of which wave we're on in the battle
		/// </summary>
		public int CurrentWave { get; private set; } = 0;

		/// <summary>
		/// Number of waves in this battle
		/// </summary>
		public int TotalWaves { get; private set; }

		/// <summary>
		/// Keeps track of how many enemy minifigs are left in the current battle
		/// </summary>
		public int RemainingEnemies { get; set; }

		/// <summary>
		/// Number enemies in this battle
		/// </summary>
		public int TotalEnemies { get; private set; } = 0;

		/// <summary>
		/// Minifigs yet to be displayed in the battle
		/// </summary>
		public Queue<WaveData> MinifigQueue { get; private set; }
		WaveData currentWave;

		/// <summary>
		/// Dialogue that will play at the beginning of the wave
		/// </summary>
		public string CurrentDialogueId { get; private set; }

		/// <summary>
		/// CurrentWave counts from 1 once the first wave is dequeued. 0 means no wave has spawned
		/// yet.
		/// </summary>
		public bool IsFinalWave => (CurrentWave == TotalWaves);
		public bool IsFirstWave => CurrentWave <= 1;

		public SpawnNodeManager SpawnNodeManager { get; private set; }
		
		/// <summary>
		/// Set the leader here to reset attributes at the end of each wave
		/// </summary>
		public MinifigAPControllerFrontEnd Leader { get; set; }
		/// <summary>
		/// Builds every wave up front, so all enemies exist before the first spawn.
		/// </summary>
		public void Initialize(List<EnemyWave> waveData)
		{
			MinifigManagerComponent minifigManager = MinifigManagerComponent.Instance;
			LogUtils.Assert(minifigManager != null,
				"Minifig manager unable to be found while initializing AP Wave Manager");

			// Get the components we need to spawn minifigs
			ActionPhaseManager manager = ActionPhaseManager.Instance;
			GameObject enemyContainer = manager.BattleZone.EnemyContainer;

			SpawnNodeManager = new SpawnNodeManager(enemyContainer);

			MinifigQueue = new Queue<WaveData>();
			foreach (EnemyWave wave in waveData)
			{
				TotalEnemies += wave.EnemyMinifiginfos.Count;
				MinifigQueue.Enqueue(new WaveData(wave, this));
			}

			// Counts only EnemyMinifiginfos. A wave leader is created too but is not counted here.
			RemainingEnemies = TotalEnemies;
			TotalWaves = MinifigQueue.Count;
		}

		/// <summary>
		/// Counters other than TotalEnemies and CurrentWave are left untouched.
		/// </summary>
		public void Reset()
		{
			SpawnNodeManager?.Reset();
			MinifigQueue = new Queue<WaveData>();
			TotalEnemies = 0;
			CurrentWave = 0;
		}

		/// <summary>
		/// Only waves still queued receive the abilities. Waves already spawned are not changed.
		/// </summary>
		public void ApplySetAbilities(List<string> abilities, string setId, bool isEnemy)
		{
			//Apply abilities to all current minifigs
			foreach (var waveData in MinifigQueue)
			{
				foreach (var data in waveData.MinifigData)
				{
					var minifig = data.Item1;
					minifig.AbilitiesComponent.GiveSetAbility(abilities, setId, isEnemy);
				}
			}
		}

		public List<Tuple<MinifigAPControllerFrontEnd, NodeSpawnLocation>> GetNextWave()
		{
			if (MinifigQueue.Count > 0)
			{
				currentWave = MinifigQueue.Dequeue();
				CurrentDialogueId = currentWave.DialogueKey;
				CurrentWave++;
				return currentWave.MinifigData;
			}
			else
			{
				// Returns null once all waves are spent, and the current wave stays unchanged.
				return null;
			}
		}

		public bool CurrentWaveHasDialogue() => !string.IsNullOrWhiteSpace(CurrentDialogueId);
		
		/// <summary>
		/// Null when the wave has no sequence template. It throws if called before the first
		/// GetNextWave.
		/// </summary>
		public ActionPhaseAnimationBase CurrentWaveSequence() => currentWave.Sequence;
		
		public bool CheckNextWaveTrigger()
		{
			// No queued wave means no trigger.
			if (MinifigQueue.Count == 0) { return false; }

			var spawnTrigger = MinifigQueue.Peek().SpawnTrigger;

			if (spawnTrigger != null)
			{
				return spawnTrigger.CheckTrigger();
			}
			else
			{
				// Without a trigger, the next wave arrives once the live enemies are gone.
				return ActionPhaseManager.Instance.EnemyControllers.Count == 0;
			}
		}

		// Show dialogue for the next set of minifigs
		public void DisplayDialogue(Action<string> onDialogueComplete)
		{
			GameSoundManager.Instance.GlobalAudioActor.SetState("state_battle",
				"st_battlestate_intro_dialogue");
			// Show any dialogue associated with the wave
			CharacterDialogueController characterDialogueController = new CharacterDialogueController();
				DialogueSequence dialogueData = DialogueDatabase.Instance.TryGetDialogue(CurrentDialogueId);
				characterDialogueController.PlaySequence(dialogueData);
				characterDialogueController.OnSequenceComplete += onDialogueComplete;
				// Cleared so the same dialogue does not play twice.
				CurrentDialogueId = null;
		}
	}
}
