using System;
using System.Collections.Generic;

// What makes a plugin the batch one (filled by the batch issue).
internal unsafe partial class Module1
{
	internal static bool UpdateParamSpecial(List<HEADERMODULEOBJ> tabHeaderModules, ref List<PARAMMODULEOBJ> tabParamModule) { throw new NotImplementedException(); }
}
