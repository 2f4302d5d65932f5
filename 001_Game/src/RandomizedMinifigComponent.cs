/*
 * Spawns a minifig, looked up by store id in the game database, as a child of this object and sets
 * it to loop one animation clip. The clip comes from AnimFile, and MinifigAnimation names the clip
 * to play. Initialize does nothing when the owning object is destroyed or the id is unknown.
 */
using Common;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game
{
    [Component(InstanceClassName = "Town Square/Randomized Minifig Component", GenerateSampleXml = false)]
    public class RandomizedMinifigComponent : Component
    {
        [FileName("Minifig", "*.tx")]
        public GameObject MinifigObject { get; set; }

        [FileName("MinifigAnimation", "*.bdae")]
        public string AnimFile { get; set; }

        public string MinifigAnimation { get; set; }

        public void Initialize(string storeId)
        {
            LogUtils.Assert(!GameObject.Destroyed, "Something is wrong. Attempt is made to add a minifig to a destroyed GameObject.");
            if (GameObject.Destroyed)
            {
                return;
            }
            // An unknown id or absent database leaves MinifigObject as it was and creates nothing.
            MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(storeId);
            if (item != null)
            {
                // Replaces MinifigObject with the newly created child.
                MinifigObject = TemplateUtils.CreateObject(GameObject, item.Template, default(Ixtarex.Engine.CreateOptions));
                var minifigAnimBinder = MinifigObject?.GetComponent<RuntimeAnimationBinderComponent>();
                if (minifigAnimBinder != null)
                {
                    // Clearing first leaves AnimFile as the binder's only animation file.
                    minifigAnimBinder.Filenames.Clear();
                    minifigAnimBinder.AddAnimation(AnimFile);
                    minifigAnimBinder.CurrentClipName = MinifigAnimation;
                    minifigAnimBinder.Loop = true;
                }
            }
        }
    }
}
