/*
 * Editor component holding two file paths, each tagged with a FileName attribute and a *.tx
 * pattern.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("Minifig/MinifigDetailsComponent")]
    public class MinifigDetailsComponent : GameComponent
    {
        [FileName("DetailsFilePath", "*.tx")]
        public string DetailsFilePath { get; set; }
        [FileName("BackgroundPropsFilePath", "*.tx")]
        public string BackgroundPropsPath { get; set; }
    }

}
