using System;
using System.Collections.Generic;

namespace Game
{
	// Generic EventArgs object for passing 0 or more ActiveEffects into an EventHandler.
	public class MinifigEffectsEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor replaces this list, so a null argument leaves Effects null.
		/// </summary>
		public List<ActiveEffect> Effects = new List<ActiveEffect>();

		public MinifigEffectsEventArgs(List<ActiveEffect> effects)
		{
			Effects = effects;
		}
	}

	// Generic EventArgs object for passing 1 ActiveStatusEffect into an EventHandler
	public class MinifigStatusEffectsEventArgs : EventArgs
	{
		public ActiveStatusEffect Effect;

		public MinifigStatusEffectsEventArgs(ActiveStatusEffect effect)
		{
			Effect = effect;
		}
	}
}
