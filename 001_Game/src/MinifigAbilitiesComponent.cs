/*
 * Spawns a minifig's ability objects from templates and preloads their textures. Init clears
 * earlier abilities and spawns a template only where the minifig data gives it a rank above zero.
 * If the rank count does not match the template count, it spawns every template instead. Each
 * spawn creates the object, loads the template's existing .png/.tga dependencies and initializes
 * its AbilityComponents with the AP controller. Set abilities are spawned separately and
 * registered with ActionPhaseManager instead of the Abilities list. Loaded textures are kept until
 * OnDestroy, also across repeated Init calls.
 */
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	[Component("Minifig/Ability/AbilitiesComponent", false)]
	public class MinifigAbilitiesComponent : GameComponent
	{
		[FileName("Abilities", "*.tx")]
		public List<string> AbilityTemplates { get; set; } = new List<string>();
		public List<AbilityComponent> Abilities = new List<AbilityComponent>();
		private List<Texture> textures = new List<Texture>();

		protected override void OnDestroy()
		{
			base.OnDestroy();
			LogUtils.Info($"{Name} Disposing {textures.Count}  preloaded Textures");
			textures.ForEach(t => t.Dispose());
		} 

		public void Init(GameObject parent)
		{
			// Removes the previous spawn so calling Init again does not stack abilities; set
			// abilities are not in this list and survive.
			Abilities.ForEach(ab => ab.GameObject.Destroy());
			Abilities.Clear();

			int[] rankInSkinFormat = GetComponent<MinifigComponent>().Data.Growth.AbilityRanks;

			// Ranks are matched to templates by index: ranks [2, 0, 1] with three templates spawns
			// templates 0 and 2.
			if(rankInSkinFormat.Length== AbilityTemplates.Count)
			{
				for (int i = 0; i < AbilityTemplates.Count; i++)
				{
					if (rankInSkinFormat[i] > 0)
					{
						SpawnAbility(parent, AbilityTemplates[i]);
					}
				}
				
			}
			else
			{
				LogUtils.Error("Ability count mismatch for " + GetComponent<MinifigComponent>().Data.StoreId + ", spawning all abilities anyway, please check .xlsx and minifig template.");
				foreach(var ability in AbilityTemplates)
				{
					SpawnAbility(parent, ability);
				}
			}
		}

		private void PreloadAbilityTextures(string template)
		{
			var textureAssetIDs = AssetDependencyManager.Default.GetDependencies(template);

			foreach (var texture in textureAssetIDs)
			{
				// Plain substring tests, so any dependency path containing ".png" or ".tga"
				// anywhere qualifies, provided the file exists.
				if (texture.Contains(".png") || texture.Contains(".tga"))
					if (GlfStream.Exists(texture))
					{
						LogUtils.Info("Texture preloaded " + texture);

						var tex = Texture.FromFile(texture);	
						//GX2 Hack due to lack of support for texture for texture rotation in AO2_Roll_Brick_ground
						if(texture.Contains("brick_effects"))
						{
							tex.WrapMode = TextureWrap.Clamp;
						}
						
						textures.Add(tex);
					}
			}
		}

		private void SpawnAbility(GameObject parent, string template)
		{
			var obj = TemplateUtils.CreateObject(parent, template);
			// Textures are loaded after the object is created, for every dependency of the
			// template.
			PreloadAbilityTextures(template);
			var abilities = obj.GetComponents<AbilityComponent>();
			foreach (var ability in abilities)
			{
				// AP stats loaded from MinifigData
				ability.Initialize(GetComponent<MinifigAPController>(), false);
				Abilities.Add(ability);
			}
		}

		private void SpawnSetAbility(GameObject parent, string template, string setId, bool isEnemy)
		{
			GameObject go = TemplateUtils.CreateObject(parent, template);
			string[] delimitedForConvert = template.Split('/');
			string convertedWithoutType = delimitedForConvert[delimitedForConvert.Length - 1].Replace(".tx", "");	// Changes path to just "BandittoGloveSmash"
			SetItem setItem = GameDatabase.Instance?.TryGetSetItem(setId);
			if( setItem != null)
            {
				setItem.SetAbilityNode = convertedWithoutType;
				var abilities = go.GetComponents<AbilityComponent>();
				foreach (var ability in abilities)
				{
					ability.SetId = setId;
					ability.IsEnemy = isEnemy;
					ability.Initialize(GetComponent<MinifigAPController>(), true);	
					// Each initialized ability overwrites the manager slot, so with several
					// abilities or templates the last one wins.
					if(isEnemy)
					{
						ActionPhaseManager.Instance.EnemySetAbility = ability;
					}
					else
					{
						ActionPhaseManager.Instance.PlayerSetAbility = ability;
					}
				}
			}
			else
            {
				// The object created above stays under parent, but its abilities are neither
				// initialized nor registered.
				LogUtils.Error("Set '" + setId + "' not found");
            }
		}

		public void GiveSetAbility(List<string> abilities, string setId, bool isEnemy)
		{
			if (!string.IsNullOrWhiteSpace(setId))
			{
				foreach (var templ in abilities)
				{
					// Set abilities go under this object's parent, not under the parent passed to
					// Init; blank or whitespace set ids spawn nothing.
					SpawnSetAbility(GameObject.Parent, templ, setId, isEnemy);
				}
			}
		}
	}
}
