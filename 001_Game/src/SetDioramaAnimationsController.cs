using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Common;

namespace Game
{
	[FileName("Template File", "*.tx")]
	[Component("UI/Controller/SetDioramaAnimationsController", false)]
	public class SetDioramaAnimationsController : Component
	{
		[FileName("Animation Template", "*.tx")]
		public string AnimationTemplate { get; set; }
		[FileName("Animation File", "*.bdae")]
		public string AnimationFile { get; set; }

		private GameObject AnimationObject;

		private GameObject SetsGameObject => GameObject.GetChildByName("Sets", false);
		/// <summary>
		/// Only active DLC loaders under the "Sets" child are listed; it is re-evaluated on each
		/// access, so loaders added later are not subscribed by Init.
		/// </summary>
		private IEnumerable<DLCLoaderComponent> DLCLoaders => SetsGameObject.Children.Select(go => go.GetComponent<DLCLoaderComponent>()).Where(c => c != null).Where(c => c.Active);
		public List<AnimationNodeBinder> AnimationNodeBinders { get; set; } = new List<AnimationNodeBinder>();

		private List<GameObject> AvailableUnbuiltAnimationNodes = new List<GameObject>();
		private List<MinifigItem> AvailableMinifigs = new List<MinifigItem>();

		/// <summary>
		/// Does nothing without an animation template. Handlers are attached only when the
		/// animation object was created, so OnDLCLoaded never runs with a null AnimationObject.
		/// </summary>
		public void Init()
		{
			if (string.IsNullOrWhiteSpace(AnimationTemplate)) return;
			
			//get a list of all MinifigItems that are available to the player AND have a valid template
			List<string> minifigIDs = PlayerProfile.Instance.UnlockedMinifigs.Keys.ToList();
			// Figures whose template file does not exist are dropped here, so SpawnMinifig never
			// tries to build one.
			AvailableMinifigs = minifigIDs.Select(id => GameDatabase.Instance.TryGetMinifigItem(id)).Where(item => (item != null && GlfStream.Exists(item.Template))).ToList();

			AnimationObject = TemplateUtils.CreateObject(GameObject, AnimationTemplate);

			if (AnimationObject != null)
			{
				//setup an event on each DLCLoader so that we can be informed when a new set is loaded in
				foreach(DLCLoaderComponent loader in DLCLoaders)
				{
					loader.OnDLCLoaded += OnDLCLoaded;
				}
			}
		}

		private void OnDLCLoaded(object sender, GameObject e)
		{
			//if the loaded GameObject is one of our sets...

			AnimationNodeBinder binder = AnimationNodeBinders.Find(b => GetSetNameFromPath(b.CorespondingBuildingNode) == e.Name);

			if (binder != null)
			{
				//if there's a corresponding AnimationNodeBinder, setup the anim
				SetUnbuiltAnimation(binder);
			}
		}

		private void SetUnbuiltAnimation(AnimationNodeBinder binder)
		{
			//adding a RoleComponent to the animations node works
			SpawnMinifig(AnimationObject.GetChildByName(binder.AnimationNodeName, false));

		}

		private void SpawnMinifig(GameObject animationNode)
		{
			// Each spawned figure is removed from the pool, so once every unlocked figure has been
			// placed, later sets get no figure.
			if (AvailableMinifigs.Count > 0)
			{
				FastRandom random = new FastRandom();
				int availableMinifigIndex = random.Next(AvailableMinifigs.Count);

				MinifigItem mItem = AvailableMinifigs[availableMinifigIndex];
				// The figure is only removed from the pool when creation succeeds, so a failed
				// template can be picked again on a later load.
				GameObject mComponent = TemplateUtils.CreateObject(GameObject, mItem.Template);

				if (mComponent != null)
				{	
					//remove the minifig that just spawned from the possible minifig list
					AvailableMinifigs.RemoveAt(availableMinifigIndex);

					//set the actor's role
					ActorComponent actor = mComponent.GetChildByName("root", false).GetOrAddComponent<ActorComponent>();

					RoleComponent role = animationNode.GetOrAddComponent<RoleComponent>();

					actor.Role = role;
				}
			}
		}

		private string GetSetNameFromPath(string path)
		{
			// With no '/', LastIndexOf gives -1 and the whole path is returned. For example,
			// "Root/Sets/Castle" gives "Castle".
			return path.Substring(path.LastIndexOf('/') + 1);
		}
	}
}
