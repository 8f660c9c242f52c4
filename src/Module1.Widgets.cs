using System;
using System.Collections.Generic;

// Showing and hiding every widget (filled by the widgets issue).
internal unsafe partial class Module1
{
	internal static bool ShowAllTRGUI(List<TRGUI> tabTRGUI, cb* tab, bool* isVisible) { throw new NotImplementedException(); }
	internal static bool HideAllTRGUI(List<TRGUI> tabTRGUI, cb* tab, bool* isVisible) { throw new NotImplementedException(); }
}
