/*
 * Lists the import URLs of a SWF file, each joined to the folder holding that file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ixtarex.Engine;

namespace UserInterface
{
	public static class SWFFileExt
	{
		public static IEnumerable<string> GetImportPaths(this SWFFile file)
		{
			// A single buffer of capacity 255 is reused and overwritten for every import URL.
			StringBuilder importUrl = new StringBuilder(255);
			int importCount = file.getImportURLCount ();
			for (int i = 0; i < importCount; i++) {
				file.getImportURL (i, importUrl, importUrl.Capacity);
				// Uses "/" as the separator regardless of the platform's directory separator.
				yield return Path.GetDirectoryName (file.filename) + "/" + importUrl.ToString ();
			}
		}
	}
}
