/*
 * Passes open-URL events, with the URL and source app, to the social system's Facebook handler
 * when that system exists.
 */
namespace Game
{
    using Ixtarex.Engine;
    using lannelia;
    public class CustomDeviceEventDispatcher : DeviceEventDispatcherComponent
    {
        private void OpenUrlEventHandler(string url , string sourceApp)
        {
            global::OizysManager.GetSystem<SocialSystem>()?.FacebookHandleOpenUrl(url, sourceApp);
        }
    }

}
