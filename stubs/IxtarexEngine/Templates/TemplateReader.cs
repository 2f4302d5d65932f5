// Stand-in for the engine's Ixtarex.Templates.TemplateReader: a source of templates (a file kind).
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Templates
{
	public abstract class TemplateReader : System.IDisposable
	{
		/// <summary>A reader of a template file (the JSON form of TObject).</summary>
		public static TemplateReader FromFile(string fileName) => new FileTemplateReader(fileName);

		public static bool FileExists(string fileName) => Ixtarex.Engine.GlfStream.Exists(fileName);

		class FileTemplateReader : TemplateReader
		{
			readonly string fileName;
			public FileTemplateReader(string fileName) { this.fileName = fileName; }
			public override TObject ReadDefaultTemplate() => TObject.Load(fileName);
		}

		public virtual void Dispose() { }

		public abstract TObject ReadDefaultTemplate();
		public virtual IEnumerable<string> GetLayerNames() => Enumerable.Empty<string>();
	}
}
