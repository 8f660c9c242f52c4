using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Showing and hiding every widget of a list at once (HideShowAllTRGUI in Module1.View.cs).
internal unsafe partial class Module1
{
	/// <summary>
	/// Shows again the widgets that were visible when HideAllTRGUI hid them, as kept in tab, and
	/// sets *isVisible.
	/// </summary>
	internal static bool ShowAllTRGUI(List<TRGUI> tabTRGUI, F1UC* tab, bool* isVisible)
	{
		for (int i = 0; i < tabTRGUI.Count && i < tab->N; i++)
		{
			tabTRGUI[i].SetVisible(tab->V[i] != 0);
		}
		*isVisible = true;
		return true;
	}

	/// <summary>
	/// Keeps the visibility of each widget in tab, one byte per widget (tab grows to the list's
	/// size), hides them all and clears *isVisible.
	/// </summary>
	internal static bool HideAllTRGUI(List<TRGUI> tabTRGUI, F1UC* tab, bool* isVisible)
	{
		if (tab->N < tabTRGUI.Count)
		{
			if (tab->V != null) Marshal.FreeHGlobal((IntPtr)tab->V);
			tab->V = (byte*)Marshal.AllocHGlobal(tabTRGUI.Count);
			tab->N = tabTRGUI.Count;
		}
		for (int i = 0; i < tabTRGUI.Count; i++)
		{
			tab->V[i] = (byte)(tabTRGUI[i].GetVisible() ? 1 : 0);
			tabTRGUI[i].SetVisible(false);
		}
		*isVisible = false;
		return true;
	}
}
