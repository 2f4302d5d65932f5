/*
 * Looks up the single active component of a given type in the current world.
 */
using System.Linq;
using Ixtarex.Engine;

namespace Common {
    public static class WorldUtils {
        public static T TryGetActiveComponent<T>() where T : Component {
            var cameraList = GameApplication.Instance.World.EnumerateActiveComponents<T>();
            if(cameraList != null)
                LogUtils.Assert(cameraList.Count() <= 1, $"There is more than 1 copy of {typeof(T)}. Unable to determine which one is needed.");
            return cameraList?.FirstOrDefault();
        }
    }
}
