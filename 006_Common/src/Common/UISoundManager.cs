/*
 * Forwards UI sound labels to SoundManager, ignoring calls made before it is assigned.
 */
using System;

namespace Common
{
	public static class UISoundManager
	{
		public static ISoundManager SoundManager;

		public static void PlaySound(String soundLabel)
		{
			if(SoundManager!=null)
			{
				SoundManager.PlayUISound(soundLabel);
			}
		}		
	}
}
