/*
 * Attribute holding one keep flag, set once by its constructor.
 */
using System;

namespace Ixtarex.Engine
{
	public class KeepInHeadlessModeAttribute : Attribute
	{
		public bool Keep { get; private set; }

		public KeepInHeadlessModeAttribute(bool keep)
		{
			Keep = keep;
		}
	}
}
