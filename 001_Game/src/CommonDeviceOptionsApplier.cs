/*
 * A registered game component whose post-start step is empty, so starting it changes nothing.
 */
using Common;
using Ixtarex.Engine;

namespace Game
{
    [Component(InstanceClassName = "Config/Game Option/CommonDeviceOptionsApplier", GenerateSampleXml = false)]
    public class CommonDeviceOptionsApplier : GameComponent
    {
        public override void OnPostStart()
        {
        }
    }
}
