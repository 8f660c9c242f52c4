using System;
using System.Collections.Generic;
using System.IO;

// What makes a plugin the batch one.
internal unsafe partial class Module1
{
	/// <summary>
	/// The batch definition is the plugin whose parameters hold a "batchmode" entry. For it the
	/// chain lists proc1 to procN offer the names of the other plugins, and the header of the
	/// selected plugin gets the input folder ("dir") and file ("file") that the launch reads from
	/// FileDir, FileName and FileNameFull; in "Single file" mode FileDir is the folder of that
	/// file. Any other plugin gives false and is left unchanged.
	/// </summary>
	internal static bool UpdateParamSpecial(List<HEADERMODULEOBJ> tabHeaderModules, ref List<PARAMMODULEOBJ> tabParamModule)
	{
		string mode = null;
		string dir = "";
		string file = "";
		for (int i = 0; i < tabParamModule.Count; i++)
		{
			if (tabParamModule[i].Id == "batchmode") mode = tabParamModule[i].Value;
			if (tabParamModule[i].Id == "dir") dir = tabParamModule[i].Value;
			if (tabParamModule[i].Id == "file") file = tabParamModule[i].Value;
		}
		if (mode == null)
		{
			return false;
		}

		List<string> noms = new List<string>();
		for (int i = 0; i < tabHeaderModules.Count; i++)
		{
			if (i != POSHeaderModules) noms.Add(tabHeaderModules[i].Name);
		}
		string liste = string.Join("|", noms);
		for (int i = 0; i < tabParamModule.Count; i++)
		{
			if (tabParamModule[i].Id.StartsWith("proc"))
			{
				tabParamModule[i].MSTRliste = liste;
				tabParamModule[i].MSTRlistegui = liste;
			}
		}

		HEADERMODULEOBJ head = tabHeaderModules[POSHeaderModules];
		head.FileDir = dir;
		if (mode == "Single file" && File.Exists(file))
		{
			head.FileDir = Path.GetDirectoryName(file);
		}
		head.FileName = Path.GetFileNameWithoutExtension(file);
		head.FileNameFull = Path.GetFileName(file);
		return true;
	}
}
