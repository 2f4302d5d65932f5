/*
 * Answers whether the device is online by asking the online utilities system, fetched from a
 * global manager on every call, for its current connectivity type.
 */
using lannelia;

namespace Game
{
    public static class OnlineUtils
    {
        public static bool HasConnectivity()
        {
            OnlineLibsUtilsSystem.ConnectivityType status = global::OizysManager.GetSystem<OnlineLibsUtilsSystem>().GetConnectivityType();
            // Unknown-state results count as offline, as does NO_CONNECTIVITY.
            return (status != OnlineLibsUtilsSystem.ConnectivityType.NO_CONNECTIVITY && status != OnlineLibsUtilsSystem.ConnectivityType.UNKNOWN_CONNECTIVITY);
        }
    }
}
