// Stand-in for the engine's default providers that a game definition holds (Ixtarex.Engine): the default material and the
// asset browser settings.
namespace Ixtarex.Engine
{
	public abstract class DefaultMaterialComponentProvider : Component { }

	public class DefaultMaterialComponent : DefaultMaterialComponentProvider { }

	public abstract class AssetBrowserSettingsComponentProvider : Component { }

	public class DefaultAssetBrowserSettings : AssetBrowserSettingsComponentProvider { }
}
