/*
 * Forwards each component update to the OizysManager fetched on activation, which pumps the online
 * systems and deferred CRM redirects.
 */
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Util;
using Game;
using lannelia;

[Component("Config/OizysUpdater", false)]
public class OizysUpdater : Component
{
    OizysManager mOizysManager;

    public override void OnActivate()
    {
        mOizysManager = OizysManager.Instance;
    }

    public override void OnUpdate()
    {
        mOizysManager.Update();
    }
}
