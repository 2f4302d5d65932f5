/*
 * Builds the component's group table once, during construction, from its world and runtime type.
 */
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
    partial class Component
    {
        private void InitializeGroupTable()
        {
            GroupTable = ComponentGroupTable.FromType(World, GetType());
        }

        public ComponentGroupTable GroupTable { get; private set; }
    }
}
