/*
 * Collects the TownSquareVisualProfile components on the children of this object's "Profiles" node
 * into a map by ProfileId at start, and returns them by id. TownSquareVisualsController reads this
 * map directly when it switches profiles.
 */
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public class TownSquareVisualProfileManager : GameComponent
    {
        public static TownSquareVisualProfileManager Instance
        {
            get => GameApplication.Instance.World.GetActiveComponent<TownSquareVisualProfileManager>();
        }

        public Dictionary<TownSquareVisualProfileId, TownSquareVisualProfile> Profiles = new Dictionary<TownSquareVisualProfileId, TownSquareVisualProfile>();

        #region Public Methods
        public override void OnStart()
        {
            // A non-empty map means the profiles were already gathered, so a second OnStart adds
            // nothing.
            if (Profiles.Count != 0)
                return;

            foreach (GameObject subGameObject in GameObject.GetChildByName("Profiles").Children)
            {
                TownSquareVisualProfile profile = subGameObject.GetComponent<TownSquareVisualProfile>();

                if (profile != null)
                {
                    // When two children share a ProfileId, the first one found wins.
                    if (!Profiles.ContainsKey(profile.ProfileId))
                        Profiles.Add(profile.ProfileId, profile);
                }
            }
        }

        public TownSquareVisualProfile GetProfile(TownSquareVisualProfileId id)
        {
            // An unknown id yields null.
            return Profiles.ContainsKey(id) ? Profiles[id] : null;
        }
        #endregion
    }
}
