/*
 * Empty public class with no members or behavior.
 */
namespace Common
{
	public class CommonDll
	{

	}
}
