// Stand-in for the engine's localization (Ixtarex.Engine.LocalizationComponent): no language table is loaded, so a key's text is the
// key itself, with the arguments put into its {0}, {1}... places; numbers are written with thousands separators.
using System.Globalization;

namespace Ixtarex.Engine
{
	public delegate void LanguageChangedHandler(Culture? from, Culture to);

	public class LocalizationComponent
	{
		public Culture? Language { get; private set; }

		public event LanguageChangedHandler LanguageChanged;
		public event LanguageChangedHandler PostLanguageChanged;

		/// <summary>Switches the language: LanguageChanged, then PostLanguageChanged, are told.</summary>
		public void SetLanguage(Culture culture)
		{
			var from = Language;
			LanguageChanged?.Invoke(from, culture);
			Language = culture;
			PostLanguageChanged?.Invoke(from, culture);
		}

		public string FormatString(string key, params object[] args)
		{
			if (key == null || args == null || args.Length == 0)
				return key;
			return string.Format(CultureInfo.InvariantCulture, key, args);
		}

		public string FormatString(LocId id, params object[] args) => FormatString(id.Key, args);

		public string FormatNumber(double value) => value.ToString("#,0.##", CultureInfo.InvariantCulture);
		public string FormatNumber(string value) => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? FormatNumber(v) : value;
	}
}
