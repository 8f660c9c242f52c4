using System;
using System.Collections.Generic;

// Plugin results and the history (filled by the running-plugins issue).
internal unsafe partial class Module1
{
	internal static string FileGetCreationDate(string fn) { throw new NotImplementedException(); }
	internal static void CreateNewItemHistorique(ref List<string> Historique, ref List<string> HistoriqueDesc, int posHistorique, HEADERMODULEOBJ head, string fn) { throw new NotImplementedException(); }
}
