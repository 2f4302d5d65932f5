/*
 * Exception the CRM override parsers throw for malformed field-changer names and for cells lacking
 * a string or int value.
 */
using System;

namespace Ixtarex.Engine
{
	public class GameParameterSelectorNotFoundException : Exception
	{
		public GameParameterSelectorNotFoundException()
		{
		}

		public GameParameterSelectorNotFoundException(string message) : base(message)
		{
		}

		public GameParameterSelectorNotFoundException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
