using System;
using System.Collections.Generic;
using System.IO;

// Plugin results and the history.
internal unsafe partial class Module1
{
	/// <summary>
	/// The creation date as text, with the fraction of a second, so a file written again within
	/// the same second still reads as new.
	/// </summary>
	internal static string FileGetCreationDate(string fn)
	{
		return File.GetCreationTime(fn).ToString("o");
	}

	/// <summary>
	/// Adds a plugin result as the step after posHistorique; the steps after it are dropped first.
	/// The result is copied into the temp folder under its step number, so the plugin's next run
	/// does not overwrite it. Example: "OUT.fda" as step 2 is kept as "HIST00002.fda".
	/// </summary>
	internal static void CreateNewItemHistorique(ref List<string> Historique, ref List<string> HistoriqueDesc, int posHistorique, HEADERMODULEOBJ head, string fn)
	{
		Historique.RemoveRange(posHistorique + 1, Historique.Count - posHistorique - 1);
		HistoriqueDesc.RemoveRange(posHistorique + 1, HistoriqueDesc.Count - posHistorique - 1);
		int step = Historique.Count;
		string text = Parameters.GetTempDir() + "HIST" + step.ToString("00000") + Path.GetExtension(fn);
		File.Copy(fn, text, true);
		Historique.Add(text);
		HistoriqueDesc.Add(head.Name + " (step " + step.ToString() + ").");
	}
}
