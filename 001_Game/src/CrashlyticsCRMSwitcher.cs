/*
 * Starts crash reporting when the remote CRM config turns it on. Activation subscribes to the
 * online system's config-refreshed event, and deactivation unsubscribes. On each refresh the
 * handler fetches the "game" config, parses it as JSON and starts Crashlytics only if
 * CrashlyticsParams.Enable reads true.
 */
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using lannelia;
using System;

namespace Game
{
[Component("Config/CrashlyticsCRMSwitcher")]
public class CrashlyticsCRMSwitcher : GameComponent {
    public override void OnActivate() {
        OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers += CrmConfigRefreshed;
    }

    public override void OnDeactivate() {
        OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers -= CrmConfigRefreshed;
    }

    async void CrmConfigRefreshed(object sender, EventArgs e) {
        CRMSystem.CrmConfigResponse resp = await OizysManager.GetSystem<CRMSystem>().GetCrmConfigAsync("game");
        // A failed fetch does nothing: crash reporting is neither started nor stopped.
        if(resp.success) {
            JObject jsonCrm = JObject.Parse(resp.responseString);
            if (IsCrashlyticsEnabled(jsonCrm)) {
                Ixtarex.Engine.Crashlytics.Instance.Start();
            }
        }
    }
    bool IsCrashlyticsEnabled(JToken json) {
        try {
            // If CrashlyticsParams is absent, the indexer yields null and indexing it again throws
            // NullReferenceException. That case and InvalidCastException are the only ones mapped
            // to false; any other exception is not caught here.
            return json["CrashlyticsParams"]["Enable"].Value<bool>();
        } catch (Exception ex) when (ex is NullReferenceException || ex is InvalidCastException) {
            return false;
        }
    }
}
}
