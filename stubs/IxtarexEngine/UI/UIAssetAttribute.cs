// Stand-in for the engine's Ixtarex.Engine.UI.UIAssetAttribute: names the layout file a UI class is built from.
using System;

namespace Ixtarex.Engine.UI
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class UIAssetAttribute : Attribute
	{
		public string Filename { get; private set; }

		public UIAssetAttribute(string filename)
		{
			Filename = filename;
		}
	}
}
