/*
 * Static entry points that forward event flushing and scheduler updates to AssetManager.
 */
namespace Manhattan {
    public static class JAsync {
        public static void FlushEvents()
        {
            AssetManager.jasync_FlushEvents();
        }
        public static class Scheduler {
            public static void UpdateAllSchedulers()
            {
                AssetManager.jasync_Scheduler_UpdateAllSchedulers();
            }
        }
    }
}
