// Stand-in for the audio framework's Ixtarex.VSS.NativeVSSFrameworkDll, the class the launcher
// looks up to initialize the native sound library (there is none here).
namespace Ixtarex.VSS
{
	public class NativeVSSFrameworkDll
	{
	}
}
