// Stand-in for Java.Lang.Object, the base of every Java-side object in Xamarin's Android bindings.
namespace Java.Lang
{
	public class Object
	{
	}
}
