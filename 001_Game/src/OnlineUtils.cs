using lannelia;

namespace Game
{
    public static class OnlineUtils
    {
        public static bool HasConnectivity()
        {
            OnlineLibsUtilsSystem.ConnectivityType status = global::OizysManager.GetSystem<OnlineLibsUtilsSystem>().GetConnectivityType();
            // Unknown-state results count as offline, as does NONE.
            return (status != OnlineLibsUtilsSystem.ConnectivityType.NONE && status != OnlineLibsUtilsSystem.ConnectivityType.FAILED_TO_RETRIVE);
        }
    }
}
