// Stand-in for the engine's settings components of Ixtarex.Engine: the base of a settings component, and the
// exporter's settings files that a setting may be written to.
using System;

namespace Ixtarex.Engine
{
	public abstract class AbstractSettingsComponent : Component
	{
		protected static int bbl(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => aca(fastTokenKey, level + 1);
	}

	public class ExporterSettingsComponent : Component
	{
		public enum FileType { Json }
		public enum FileId { Glue, GlfMakeConfig, GlitchConfig, IosAssetCatalogsPath }
	}

	/// <summary>A setting also written, under the key path, to an exporter settings file.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ExportSettingsAttribute : Attribute
	{
		public ExportSettingsAttribute(ExporterSettingsComponent.FileType type, ExporterSettingsComponent.FileId file, params string[] keyPath)
		{
			Type = type; File = file; KeyPath = keyPath;
		}
		public ExporterSettingsComponent.FileType Type { get; }
		public ExporterSettingsComponent.FileId File { get; }
		public string[] KeyPath { get; }
	}
}
