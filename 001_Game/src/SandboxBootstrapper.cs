/*
 * Editor-configured battle setup for a sandbox mode: CreateDefaultBattleDefinition builds a battle
 * definition object from the default teams, arena and sets, stores the player roster and set
 * abilities in the action-phase data manager, and switches sandbox mode on. The static cheat flags
 * read the active instance and report true only after that call has set mInSandboxMode and the
 * matching option is enabled.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Linq;
using Common;
using System.Collections.Generic;

namespace Game
{
	[Component("Tools/SandboxBootstrapper", false)]
	public class SandboxBootstrapper : GameComponent
	{
		/// <summary>
		/// Looked up from the world's active components on every access, so it is null when no such
		/// component is active.
		/// </summary>
		public static SandboxBootstrapper Instance => GameApplication.Instance.World.GetActiveComponent<SandboxBootstrapper>();

		private bool mInSandboxMode;

		public static bool InSandboxMode
		{
			// Becomes true only after CreateDefaultBattleDefinition has run on the active
			// instance.
			get { return Instance != null && Instance.mInSandboxMode; }
		}

		public static bool DamageDisabled
		{
			// Each cheat flag requires both sandbox mode and its own editor option.
			get { return InSandboxMode && Instance.DisableDamage; }
		}
		public static bool GuaranteeEffects
		{
			get { return InSandboxMode && Instance.GuaranteeAllEffects; }
		}

		public static bool CooldownsDisabled
		{
			get { return InSandboxMode && Instance.DisableCooldowns; }
		}
		public static bool ReviveMinifigs
		{
			get { return InSandboxMode && Instance.AutoReviveMinifigs; }
		}

		public List<MinifigBootstrapParameters> DefaultPlayerTeam { get; set; }
		public List<MinifigBootstrapParameters> DefaultEnemyTeam { get; set; }

		public bool PlayCinematics { get; set; } = false;

		[FileName("Level Template", "*.tx")]
		public string DefaultBattleArena { get; set; }

		public bool DisableDamage { get; set; } = false;
		public bool DisableCooldowns { get; set; } = false;
		public bool ControlEnemyTeam { get; set; } = false;
		public bool AutoReviveMinifigs { get; set; } = false;
		public bool GuaranteeAllEffects { get; set; } = false;

		/// <summary>
		/// An empty set name means no set is applied.
		/// </summary>
		[Choice("Sets")]
		public string PlayerSet { get; set; } = "";
		public int PlayerSetRank { get; set; } = 1;
		[Choice("Sets")]
		public string EnemySet { get; set; } = "";
		public int EnemySetRank { get; set; } = 1;

		/// <summary>
		/// Stored here but not read in this class.
		/// </summary>
		public int RandomSeed { get; set; } = 0;

		public override void OnActivate()
		{
			base.OnActivate();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public BattleDefinition CreateDefaultBattleDefinition()
		{
			// Create battle definition object
			var bdObject = GameObject.AddGameObject((TObject)null, "BattleDef");
			var bd = bdObject.AddComponent<BattleDefinition>();

			// Battle-level settings
			LogUtils.Assert(DefaultPlayerTeam.Count > 0, "No default player team has been set");
			LogUtils.Assert(DefaultEnemyTeam.Count > 0, "No default enemy team has been set");
			// Any() on a string checks it has at least one character, so an empty arena name trips
			// this assert.
			LogUtils.Assert(DefaultBattleArena.Any(), "No default Battle Arena has been set");

			MinifigManagerComponent mfmc = MinifigManagerComponent.Instance;

			// Create and compose the default wave
			var waveObject = bdObject.AddGameObject((TObject)null, "Waves");
			var wave = waveObject.AddComponent<EnemyWave>();
			// All enemy entries go into a single wave.
			foreach (MinifigBootstrapParameters info in DefaultEnemyTeam)
			{
				wave.EnemyMinifiginfos.Add(info);
			}
			bd.Waves.Add(wave);
			bd.BattleFieldTemplatePath = DefaultBattleArena;

			bd.CinematicIntro = PlayCinematics;

			// Build the player team
			var finalRoster = new List<MinifigData>();
			foreach(var bootstrapInfo in DefaultPlayerTeam)
            {
				// Entries with a null or empty StoreId are skipped, as are entries whose ToData
				// returns null.
				if (bootstrapInfo.StoreId == null || bootstrapInfo.StoreId.Any() == false)
                {
					continue;
                }
				var toConvert = bootstrapInfo.ToData();
				if (toConvert != null) finalRoster.Add(toConvert);
            }
			ActionPhaseDataManager.Instance.PlayerQuestTeam = finalRoster;

			//add set
			if (PlayerSet.Any())
            {
				string setTemplateName = GameDatabase.Instance.TryGetSetItem(PlayerSet)?.SetAbilityTemplate;

				ActionPhaseDataManager.Instance.CurrentSetSelection = PlayerSet;

				if (setTemplateName != null && setTemplateName.Any())
				{
					// The set's ability template is instantiated only to read its ability list,
					// then destroyed.
					GameObject setAbilitiesComponent = TemplateUtils.CreateObject(GameObject, setTemplateName);
					SetAbilitiesComponent setC = setAbilitiesComponent.GetComponent<SetAbilitiesComponent>();
					if (setC != null) ActionPhaseDataManager.Instance.CurrentPlayerSetAbilities = setC.AbilityTemplates;
					setAbilitiesComponent.Destroy();
				}
			}

			//add set
			if (EnemySet.Any())
			{
				string setTemplateName = GameDatabase.Instance.TryGetSetItem(EnemySet)?.SetAbilityTemplate;
				
				bd.EnemySetId = EnemySet;

				if (setTemplateName != null && setTemplateName.Any())
				{
					GameObject setAbilitiesComponent = TemplateUtils.CreateObject(GameObject, setTemplateName);
					SetAbilitiesComponent setC = setAbilitiesComponent.GetComponent<SetAbilitiesComponent>();
					if(setC != null) ActionPhaseDataManager.Instance.CurrentEnemySetAbilities = setC.AbilityTemplates;
					// The enemy set rank is applied only when the set has an ability template.
					bd.EnemySetRank = EnemySetRank;

					setAbilitiesComponent.Destroy();
				}
			}

			ActionPhaseManager.Instance.EnemyControlEnabled = ControlEnemyTeam;
			// Set last, so the static cheat flags switch on once the battle definition is built.
			mInSandboxMode = true;

			return bd;
		}
	}

	public class MinifigBootstrapParameters : MinifigInformation
	{
		public MinifigBootstrapParameters()
		{
		}
	}
}
