// Stand-in for the Windows Shell's COM library (Shell32), which does not exist here: only the
// members the program calls. A ZIP file opened as a folder gives its items as the file itself,
// and CopyHere unpacks them into the folder (System.IO.Compression).
using System;
using System.IO;
using System.IO.Compression;

namespace Shell32
{
	public class ShellClass
	{
		public Folder NameSpace(object vDir) { return new Folder(vDir.ToString()); }
	}

	public class Folder
	{
		readonly string path;
		public Folder(string _path) { path = _path; }

		public FolderItems Items() { return new FolderItems(path); }

		/// <summary>Unpacks the ZIP's items into this folder; the options (vOptions) are not used.</summary>
		public void CopyHere(object vItem, object vOptions)
		{
			Directory.CreateDirectory(path);
			using (ZipArchive zip = ZipFile.OpenRead(((FolderItems)vItem).Source))
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					string dest = Path.Combine(path, e.FullName.Replace('\\', '/'));
					if (e.FullName.EndsWith("/") || e.FullName.EndsWith("\\")) { Directory.CreateDirectory(dest); continue; }
					Directory.CreateDirectory(Path.GetDirectoryName(dest));
					e.ExtractToFile(dest, true);
				}
		}
	}

	public class FolderItems
	{
		internal readonly string Source;
		public FolderItems(string _source) { Source = _source; }
	}
}
