/*
 * Ties a town square object to its build animation and touch input. On post-start and on every
 * profile level change it moves the object's build state to Buildable once the player has unlocked
 * its feature, and unlocks challenge achievements when the challenges building is built. Touches
 * are hit-tested against the object's touch colliders; taps go to the town square controller and
 * touch starts make the building bounce.
 */
namespace Game
{
	using Common;
	using Game.Components;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Flash.Display;
	using System.Collections.Generic;
	using System.Linq;

	[Component("Town Square/Town Square Object")]
	public class TownSquareObjectComponent : Component
	{
		public TownSquareObjectType ObjectType { get; set; }

		public List<GameObject> LockedFeatureObjects { get; set; } = new List<GameObject>();

		public List<GameObject> UnlockedFeatureObjects { get; set; } = new List<GameObject>();

		public TownSquareObjectComponent()
		{
		}

		public override void OnPostStart()
		{
			SetupObject();
		}

		/// <summary>
		/// The profile subscription lasts from creation to destruction, so both need
		/// PlayerProfile.Instance present.
		/// </summary>
		protected override void OnCreate()
		{
			PlayerProfile.Instance.ProfileFieldChangedEvent += OnProfileDataChanged;
		}

		protected override void OnDestroy()
		{
			PlayerProfile.Instance.ProfileFieldChangedEvent -= OnProfileDataChanged;
		}

		public void SetupObject()
		{
			BuildObjectAnimationComponent buildObject = TownSquareBuildObjectManager.Instance?.GetBuildObject(ObjectType);

			if (buildObject == null)
			{
				return;
			}

			// Only an unbuilt object is moved to Buildable, so a built one is never reset; a
			// missing build object skips all setup.
			if (buildObject.CurrentState != BuildObjectAnimationComponent.BuildState.Built && PlayerProfile.Instance.HasUnlockedTownSquareFeature(ObjectType))
			{
				buildObject.SetState(BuildObjectAnimationComponent.BuildState.Buildable);
				buildObject.Setup();
			}

			if (ObjectType == TownSquareObjectType.Challenges && buildObject.CurrentState == BuildObjectAnimationComponent.BuildState.Built)
			{
				AchievementManager.Instance.UnlockAchievementCategory(AchievementUnlockCategory.Challenge);
			}
		}

		public bool CheckObjectTouched(TouchEventArgs obj)
		{
			// The screen position becomes a world line from the main camera, and the object counts
			// as touched if any of its touch colliders is hit by that line.
			Line3 line = World.MainCamera.ScreenToWorld(obj.GlobalPos);
			return GameObject.Components.OfType<ITouchCollider>().Any(collider => collider.TestLineHit(line));
		}

		public void ProcessObjectTouched(TouchEventArgs obj)
		{
			// A tap on a locked feature goes straight to the controller; a touch start on a locked
			// feature falls through to the bounce branch like an unlocked one.
			if (!PlayerProfile.Instance.HasUnlockedTownSquareFeature(ObjectType) && obj.Type == TouchEventArgs.TouchType.TAP)
			{
				TownSquareController.Instance.OnTownSquareObjectClicked(ObjectType);
			}
			else if (obj.Type == TouchEventArgs.TouchType.BEGIN)
			{
				if (!TownSquareController.Instance.TownSquareBuildings.ContainsKey(ObjectType))
				{
					return;
				}

				GameObject building = TownSquareController.Instance?.TownSquareBuildings[ObjectType];

				// An existing BounceActionComponent on the building stops a second bounce from
				// being stacked on it.
				if (building.GetComponent<BounceActionComponent>() == null)
				{
					TriggerBuildingBounce(building);
				}
			}
			else if (obj.Type == TouchEventArgs.TouchType.TAP)
			{
				TownSquareController.Instance.OnTownSquareObjectClicked(ObjectType);
			}
		}

		private void OnProfileDataChanged(ProfileFieldType type, long previous, long current)
		{
			// Only level changes rerun SetupObject, so unlock checks there follow the player's
			// level.
			if (type != ProfileFieldType.Level)
			{
				return;
			}

			SetupObject();
		}

		private void TriggerBuildingBounce(GameObject building)
		{
			BounceActionComponent bounce = building.AddComponent<BounceActionComponent>();
			bounce.Bounce(0.15f);
		}
	}
}
