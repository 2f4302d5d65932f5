/*
 * Exposes the SWF component's root display container through a public read-only property.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Common
{
    [Component("UI/Lego SWF Component Base", true)]
    public class LegoSWFComponentBase : SWFComponent
    {
        public DisplayObjectContainer Root => root;
    }
}
