/*
 * On create, registers every non-abstract type in the game assemblies that implements ISystem and
 * then creates all pending systems in one step.
 */
using Ixtarex.Util;
using System.Linq;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(ComponentAssemblies))]
    class SystemLoader : ISystem
    {
        [Preserve]
        public SystemLoader()
        {
        }

        void ISystem.OnCreate()
        {
            foreach (var type in ComponentAssemblies.GameAssemblies.SelectMany(X => X.GetTypes()).Where(X => !MoreReflection.IsAbstract(X) && MoreReflection.ImplementsInterface(X, typeof(ISystem))))
            {
                GameApplication.Instance.AddSystem(type);
            }
            GameApplication.Instance.CreatePendingSystems();
        }

        void ISystem.OnDestroy()
        {
        }

        void ISystem.OnUpdate(double dt)
        {
        }
    }
}
