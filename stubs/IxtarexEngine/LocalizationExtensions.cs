// Stand-in for the engine's access to a world's localization (Ixtarex.Engine.LocalizationExtensions): one per world.
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public static class LocalizationExtensions
	{
		static readonly ConditionalWeakTable<World, LocalizationComponent> localizations = new ConditionalWeakTable<World, LocalizationComponent>();

		public static LocalizationComponent GetLocalization(this World world) => localizations.GetValue(world, _ => new LocalizationComponent());
	}
}
