/*
 * Plugs the engine into the sequence library: on create it installs itself as the sequence game
 * interface and as the external-assembly test, and clears the interface on destroy. Through that
 * interface it lists instance names from the current world by type name and returns the data path
 * with a trailing slash.
 */
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(ComponentAssemblies))]
    class SequenceSystem : ISystem, IGame
    {
        [Preserve]
        public SequenceSystem()
        {
        }

        void ISystem.OnCreate()
        {
            Sequence.GameInterface = this;

            AssemblyManager.IsExternalAssembly = IsExternalAssembly;
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
            Sequence.GameInterface = null;
        }

        private bool IsExternalAssembly(string dllName)
        {
            // A DLL counts as external only when its name exactly matches a game assembly's
            // DllName.
            return ComponentAssemblies.GameAssembliesInfo.Any(x => x.DllName == dllName);
        }

        IEnumerable<string> IGame.GetInstancesList(string type)
        {
            // World gives only the root's name; the GameObject type or an empty name lists every
            // descendant; any other name lists descendants that have a component whose exact full
            // type name matches, so subclasses do not count.
            if (type == typeof(World).FullName)
            {
                yield return GameApplication.Instance.World.Root.Name;
            }
            else if (type == typeof(GameObject).FullName || String.IsNullOrEmpty(type))
            {
                foreach (var x in GameApplication.Instance.World.Root.AllChildren)
                    yield return x.Name;
            }
            else
            {
                foreach (var x in GameApplication.Instance.World.Root.AllChildren.Where(
                    go => go.Components.Any(c => c.GetType().FullName == type)))
                    yield return x.Name;
            }
        }

        string IGame.GetDataPath()
        {
            return GameApplication.Instance.DataPath + "/";
        }
    }
}
