/*
 * Declares an empty class with no members beyond a constructor that does nothing.
 */
namespace LorsaRa
{
	public class TorNet_Binding_Dll
	{
		public TorNet_Binding_Dll ()
		{
		}
	}
}
