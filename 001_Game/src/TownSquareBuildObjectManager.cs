/*
 * Keeps a map from TownSquareObjectType to the BuildObjectAnimationComponent found under this
 * object's "BuildObjects" child. The map is filled once in OnStart and then read by GetState,
 * SetState and GetBuildObject. Registering a build object calls its Setup and passes its type name
 * to AchievementManager for dailies and achievements. The static Instance resolves the active
 * component in the world, and the "Trigger Test" verb forces a chosen state on one building.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Summary description for TownSquareBuildObjectManager.
    /// </summary>
    [Component("Game/Town Square/TownSquareBuildObjectManager")]
    public class TownSquareBuildObjectManager : GameComponent
    {
        #region Members
        /// <summary>
        /// Keyed by BuildingType, and only the first child found for each type is kept.
        /// </summary>
        private Dictionary<TownSquareObjectType, BuildObjectAnimationComponent> BuildObjects = new Dictionary<TownSquareObjectType, BuildObjectAnimationComponent>();
        #endregion

        #region Properties
        public static TownSquareBuildObjectManager Instance
        {
            get
            {
                return GameApplication.Instance.World.GetActiveComponent<TownSquareBuildObjectManager>();
            }
        }
        
        public TownSquareObjectType TestBuilding { get; set; }
        public BuildObjectAnimationComponent.BuildState TestState { get; set; }
       
        #endregion

        #region Verbs

        /// <summary>
        /// Indexing throws KeyNotFoundException when TestBuilding was never registered in OnStart.
        /// </summary>
        [Verb("Trigger Test")]
        public void TestAnimation()
        {
            BuildObjects[TestBuilding].ForceState(TestState);
            BuildObjects[TestBuilding].Setup();
        }
        #endregion

        #region Public Methods

        public override void OnStart( )
        {
            // If the map already holds entries, this block is skipped, so a repeated OnStart
            // registers nothing and does not repeat Setup or the achievement calls.
            if (BuildObjects.Count == 0)
            {
                BuildObjects = new Dictionary<TownSquareObjectType, BuildObjectAnimationComponent>();
                foreach (GameObject subGameObject in GameObject.GetChildByName("BuildObjects").Children)
                {
                    BuildObjectAnimationComponent currentbuildObject = subGameObject.GetComponent<BuildObjectAnimationComponent>();

                    if (currentbuildObject != null)
                    {

                        // A later child with a duplicate BuildingType is ignored: it gets no Setup
                        // and triggers no unlock calls.
                        if ( !BuildObjects.ContainsKey( currentbuildObject.BuildingType ) )
                        {
                            currentbuildObject.Setup();
                            BuildObjects.Add(currentbuildObject.BuildingType, currentbuildObject);
                            AchievementManager.Instance.UnlockDailies(currentbuildObject.BuildingType.ToString());
                            AchievementManager.Instance.UnlockAchievements(currentbuildObject.BuildingType.ToString());
                        }
                    }
                }
            }
        }

        public GameObject GetCorelatingBuildingNode( string name )
        {

            // The name is lowercased before the lookup under the controller's "Buildings" node, so
            // "House" and "house" resolve to the same child.
            return TownSquareController.Instance.GameObject.GetChildByName("Buildings").GetChildByName(name.ToLower());
        }

        public BuildObjectAnimationComponent.BuildState GetState(TownSquareObjectType type)
        {
            if (BuildObjects.ContainsKey(type))
            {
                return BuildObjects[type].CurrentState;
            }

            // A type with no registered build object reports Locked rather than failing.
            return BuildObjectAnimationComponent.BuildState.Locked;
        }
        public void SetState(TownSquareObjectType type, BuildObjectAnimationComponent.BuildState newState)
        {
            // An unknown type is logged as an error and nothing is changed.
            if (BuildObjects.ContainsKey(type))
            {
                BuildObjects[type].SetState(newState);
            }

            else
                LogUtils.Error(string.Format("Trying to set state of null BuildObjectAnimationComponent type: {0}", type));
        }

        public BuildObjectAnimationComponent GetBuildObject(TownSquareObjectType type)
        {
            // Returns null instead of throwing for an unregistered type.
            return BuildObjects.ContainsKey(type) ? BuildObjects[type] : null;
        }
        #endregion
    }
}
