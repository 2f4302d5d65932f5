/*
 * Holds one MinifigProfileComponent per profile type, gathered from this object's direct children
 * at post-start. When two children share a type, the first one found is kept. SetProfile looks up
 * the profile for a type and applies it to a controller, and does nothing if no profile has that
 * type.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
    // Manages the Minifig profile datasets
    [Component("Action Phase/MinifigProfileManager")]
    class MinifigProfileManager : GameComponent
    {
        public static MinifigProfileManager Instance
        {
            // Looked up from the active world on each access; null when there is no world.
            get { return GameApplication.Instance.World?.GetActiveComponent<MinifigProfileManager>(); }
        }

        // Profiles managed by this component
        public Dictionary<MinifigProfileType, MinifigProfileComponent> Profiles { get; set; } = new Dictionary<MinifigProfileType, MinifigProfileComponent>();

        public override void OnPostStart()
        {
            // Collect all of the MinifigProfileComponents created by the world builder as children of this controller
            foreach(GameObject child in GameObject.Children)
            {
                MinifigProfileComponent profile = child.GetComponent<MinifigProfileComponent>();
                if(profile != null)
                {
                    if (!Profiles.ContainsKey(profile.ProfileType))
                    {
                        Profiles.Add(profile.ProfileType, profile);
                    }
                }
            }
        }

        public void SetProfile(MinifigAPController controller, MinifigProfileType type)
        {
            MinifigProfileComponent profile = null;
            if(Profiles.TryGetValue(type, out profile))
            {
                profile.SetProfile(controller);
            }
        }

    }
}
