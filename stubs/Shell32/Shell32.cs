// Stand-in for the Windows Shell's COM library (Shell32), which does not exist here: only the
// members the program calls. A ZIP file opened as a folder lists its entries, and CopyHere
// unpacks them (System.IO.Compression); a plain folder lists and copies its files and folders.
using System;
using System.Collections.Generic;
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

		/// <summary>Copies the items into this folder; the options (vOptions) are not used.</summary>
		public void CopyHere(object vItem, object vOptions)
		{
			FolderItems items = vItem as FolderItems;
			string src = items != null ? items.Source : vItem.ToString();
			Directory.CreateDirectory(path);
			if (File.Exists(src) && Path.GetExtension(src).ToLower() == ".zip")
			{
				using (ZipArchive zip = ZipFile.OpenRead(src))
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						string dest = Path.Combine(path, e.FullName.Replace('\\', '/'));
						if (e.FullName.EndsWith("/") || e.FullName.EndsWith("\\")) { Directory.CreateDirectory(dest); continue; }
						Directory.CreateDirectory(Path.GetDirectoryName(dest));
						e.ExtractToFile(dest, true);
					}
			}
			else if (Directory.Exists(src))
				CopyDir(src, path);
			else if (File.Exists(src))
				File.Copy(src, Path.Combine(path, Path.GetFileName(src)), true);
		}

		static void CopyDir(string src, string dest)
		{
			Directory.CreateDirectory(dest);
			foreach (string f in Directory.GetFiles(src))
				File.Copy(f, Path.Combine(dest, Path.GetFileName(f)), true);
			foreach (string d in Directory.GetDirectories(src))
				CopyDir(d, Path.Combine(dest, Path.GetFileName(d)));
		}
	}

	public class FolderItems
	{
		internal readonly string Source;
		public FolderItems(string _source) { Source = _source; }
	}
}
