using System;
using System.Collections.Generic;

// Help files (filled by the help issue).
internal unsafe partial class Module1
{
	internal static bool InitHelp(string fn, List<HELPOBJ> tabHelp, List<PARAMMODULEOBJ> tabParamModule, List<HEADERMODULEOBJ> tabHeaderModules, List<TRGUI> tabTRGUI) { throw new NotImplementedException(); }
}
