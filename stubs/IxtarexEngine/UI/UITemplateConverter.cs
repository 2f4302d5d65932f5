// Stand-in for the engine's Ixtarex.Engine.UI.UITemplateConverter: turns a UI layout file's values into the
// types of the UI properties they set ("x,y,w,h" to a Rectangle, numbers and text to their types).
using System;
using System.Globalization;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Templates;

namespace Ixtarex.Engine.UI
{
	public class UITemplateConverter : ITemplateConverter
	{
		public object Convert(object value, Type targetType)
		{
			if (value == null || targetType.IsInstanceOfType(value))
				return value;
			string text = value as string;
			if (text != null && targetType == typeof(Rectangle))
			{
				string[] parts = text.Split(',');
				float[] f = new float[4];
				for (int i = 0; i < 4 && i < parts.Length; i++)
					f[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
				return new Rectangle(f[0], f[1], f[2], f[3]);
			}
			if (text != null && targetType.IsEnum)
				return Enum.Parse(targetType, text, true);
			return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.InvariantCulture);
		}
	}
}
