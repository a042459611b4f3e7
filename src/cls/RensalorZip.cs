/*
 * Extracts a zip archive into a directory, and does nothing if the source file is missing.
 */
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace ContactsImport.cls
{
	public class RensalorZip
	{
		public static void UnZipFile(string SourceFile, string TargetDir)
		{
			var fz = new FastZip();
			if (!File.Exists(SourceFile))
				return;
			fz.ExtractZip(SourceFile, TargetDir,"");
		}
	}
}
