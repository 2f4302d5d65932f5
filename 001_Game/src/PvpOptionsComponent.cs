/*
 * Holds a configurable list of level files and picks one at random on request. Instance looks up
 * the active component in the current world.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component(InstanceClassName = "Game/PvpOptions", GenerateSampleXml = false)]
    public class PvpOptionsComponent : Component
    {
        public static PvpOptionsComponent Instance
        {
            get
            {
                return WorldExtensions.GetActiveComponent<PvpOptionsComponent>(GameApplication.Instance.World);
            }
        }

        [FileName("PossibleLevels", "*.tx")]
        public List<string> PossibleLevels { get; set; } = new List<string>();

        public string GetRandomLevel()
        {
            var result = "";
            // An empty list returns an empty string instead of indexing into it.
            if(PossibleLevels.Count > 0)
            {
                // A new generator is created on each call.
                var random = new Ixtarex.Engine.FastRandom();
                var index = random.Next(PossibleLevels.Count);
                result = PossibleLevels[index];
            }
            return result;
        }
    }
}
