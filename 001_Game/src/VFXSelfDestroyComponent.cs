/*
 * Removes a VFX object after its longest embedded animation finishes, optionally letting a looping
 * clip repeat LoopCount extra times first. It also keeps all of the object's animators in step
 * with the battle speed while the action-phase manager exists.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public class VFXSelfDestroyComponent : GameComponent
	{
		public int LoopCount { get; set; } = 0;

		private EmbeddedAnimatorComponent LongestAnimation;
		private int currentCount;

		private List<EmbeddedAnimatorComponent> Animators = new List<EmbeddedAnimatorComponent>();

		public VFXSelfDestroyComponent()
		{
			// Runs in the constructor, so it only sees animators already on the object at that
			// point.
			IEnumerable<EmbeddedAnimatorComponent> embedded = GameObject.AllComponents.OfType<EmbeddedAnimatorComponent>();

			float longestTime = 0;
			foreach (EmbeddedAnimatorComponent comp in embedded)
			{
				// Only a strictly longer clip replaces the current choice, so on a tie the first
				// animator found is kept.
				if (comp.CurrentClipLength > longestTime)
				{
					longestTime = comp.CurrentClipLength;
					LongestAnimation = comp;
				}

				Animators.Add(comp);
			}

			if (LongestAnimation != null)
			{
				LongestAnimation.EventHandlers += OnClipEnd;
			}
			else
			{
				// An object with no animator with a clip length above zero is destroyed
				// immediately.
				GameObject.Destroy();
			}

			var apManager = ActionPhaseManager.Instance;
			if (apManager != null)
			{
				apManager.OnBattleSpeedChanged += OnBattleSpeedChanged;
			}

			currentCount = 0;
		}

		private void OnClipEnd(object sender, AnimatorEventArgs e)
		{
			// Other animator events are ignored.
			if (e.Name == "clipEnd")
			{
				// With Loop on and LoopCount 2, the first two clip ends raise currentCount to 1
				// and 2, and the third destroys the object; a non-looping clip is destroyed on its
				// first end.
				if (LongestAnimation.Loop && currentCount < LoopCount)
				{
					currentCount++;

				}
				else
				{
					// Unhooks both handlers before destroying so neither fires for a removed
					// object.
					LongestAnimation.EventHandlers -= OnClipEnd;
					LongestAnimation = null;

					var apManager = ActionPhaseManager.Instance;
					if (apManager != null)
					{
						apManager.OnBattleSpeedChanged -= OnBattleSpeedChanged;
					}

					GameObject.Destroy();
				}
				
				
				
			}
		}

		private void OnBattleSpeedChanged(object sender, float battleSpeed)
		{
			foreach (EmbeddedAnimatorComponent comp in Animators)
			{
				// Animators whose objects are already destroyed are skipped.
				if (!comp.GameObject.Destroyed)
					comp.TimeScale = battleSpeed;
			}
		}

	}
}
