/*
 * An editor-only static batching tag component, whose constructor turns on the inherited Ignore
 * flag for each new instance.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Batching/Tag Static Batching Ignore", false)]
    [KeepInHeadlessMode(false)]
    [EditorOnly]
    public class TagStaticBatchingIgnoreComponent : TagStaticBatchingComponent, IFastAccess
    {
        public TagStaticBatchingIgnoreComponent()
        {
            this.Ignore = true;
        }
    }
}
