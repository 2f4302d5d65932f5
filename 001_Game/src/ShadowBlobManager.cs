/*
 * Global component that tracks shadow-casting objects and, each frame, writes their ground
 * positions into a shared 16-entry material parameter. It switches itself off at start when device
 * options disable shadow blobs, and registers the parameter only when they are enabled.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
    [Component("Game/Shadow")]
    public class ShadowBlobManager : Component
    {
        private const int    kMaxCasters            = 16;
        private const string kMaterialParameterName = "shadowBlobPos";
        /// <summary>
        /// Marks unused slots with a position far from any real one.
        /// </summary>
        private readonly Vector2 kNullPos = new Vector2(float.MaxValue, float.MaxValue);

        public static ShadowBlobManager GetInstance() => GameApplication.Instance.World.GetGlobalComponent<ShadowBlobManager>();

        private readonly List<GameObject> mCasters = new List<GameObject>();

        /// <summary>
        /// Duplicates are rejected and return false.
        /// </summary>
        public bool AddCaster(GameObject caster)
        {
            if (mCasters.Contains(caster)) return false;
            mCasters.Add(caster);
            return true;
        }

        public bool RemoveCaster(GameObject caster)
        {
            return mCasters.Remove(caster);
        }

        public void ClearAll()
        {
            mCasters.Clear();
        }

        public override void OnStart()
        {
            if (!DeviceOptionsManager.GetInstance().ShadowBlobsEnabled)
            {
                Enabled = false;
                return;
            }

            Material.AddGlobalParameter(kMaterialParameterName, typeof(Vector2[]), kMaxCasters);
        }

        public override void OnUpdate()
        {
            IMaterialParameter param = Material.GetGlobalParameter(kMaterialParameterName);
            if (param != null)
            {
                var positions = CalculateShadowBlobPositions().ToArray();
                param.SetValue(positions);
            }
        }

        /// <summary>
        /// Always yields 16 entries. With 3 casters, slots 0 to 2 hold their X and Z and slots 3 to
        /// 15 hold kNullPos; casters past the 16th are never written.
        /// </summary>
        private IEnumerable<Vector2> CalculateShadowBlobPositions()
        {
            for (int i = 0; i < kMaxCasters; ++i)
            {
                yield return i < mCasters.Count ? To2d(GetRootPosition(mCasters[i])) : kNullPos;
            }
        }

        private static Vector2 To2d(Vector3 pos) => new Vector2(pos.X, pos.Z);

        /// <summary>
        /// Uses the child named "root" when present, otherwise the object itself.
        /// </summary>
        private static Vector3 GetRootPosition(GameObject gameObject)
        {
            GameObject rootChild = gameObject.GetChildByName("root");
            return (rootChild != null) ? rootChild.WorldPosition : gameObject.WorldPosition;
        }
    }
}
