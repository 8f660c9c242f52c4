using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

// The plugin list and the parameter panel.
internal unsafe partial class Module1
{
	#region ++++++++++++++++PLUGINS LIST+++++++++++++++++++++++

	/// <summary>
	/// Reads every plugin folder of dir into the list, and those of the other folders of dir (a
	/// folder of plugins, whose name becomes the Folder of plugins that give none). A plugin
	/// folder holds "nameINI.xml" and "name.exe", as PBshow_DragDrop checks. The list is sorted by
	/// Id, then by Name. Returns false when dir does not exist.
	/// </summary>
	internal static bool InitHeaderModules(string dir, ref List<HEADERMODULEOBJ> tabHeaderModules)
	{
		tabHeaderModules.Clear();

		if (!Directory.Exists(dir)) return false;

		string[] tdir = Directory.GetDirectories(dir);
		for (int i = 0; i < tdir.Length; i++)
		{
			if (!InitHeaderModule(tdir[i], "", ref tabHeaderModules))
			{
				string[] tsubdir = Directory.GetDirectories(tdir[i]);
				for (int j = 0; j < tsubdir.Length; j++)
				{
					InitHeaderModule(tsubdir[j], Path.GetFileName(tdir[i]), ref tabHeaderModules);
				}
			}
		}

		tabHeaderModules.Sort(CompareHeaderModules);

		return true;
	}

	static int CompareHeaderModules(HEADERMODULEOBJ a, HEADERMODULEOBJ b)
	{
		int c = string.CompareOrdinal(a.Id, b.Id);
		if (c == 0) c = string.CompareOrdinal(a.Name, b.Name);
		return c;
	}

	/// <summary>
	/// Adds the plugins of one folder; folder is the group folder name, empty at the top level.
	/// Returns false when the folder holds no plugin.
	/// </summary>
	static bool InitHeaderModule(string dir, string folder, ref List<HEADERMODULEOBJ> tabHeaderModules)
	{
		bool bRetour = false;
		string path = dir + Path.DirectorySeparatorChar;
		string[] tfile = Directory.GetFiles(dir, "*INI.xml");

		for (int i = 0; i < tfile.Length; i++)
		{
			string name = Path.GetFileName(tfile[i]);
			name = name.Substring(0, name.Length - 7);

			if (!File.Exists(path + name + ".exe")) continue;

			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(tfile[i]);
			}
			catch (Exception)
			{
				continue;
			}

			HEADERMODULEOBJ head = new HEADERMODULEOBJ();
			head.Path = path;
			head.INI = tfile[i];
			head.PAR = path + name + "PAR.xml";
			head.Exe = path + name + ".exe";

			head.Name = GetStrFromTagAttribute(doc, "Name", "Value");
			head.Desc = GetStrFromTagAttribute(doc, "Desc", "Value");
			head.Id = GetStrFromTagAttribute(doc, "Id", "Value");
			head.Folder = GetStrFromTagAttribute(doc, "Folder", "Value");
			// Without a Folder of its own, a plugin inside a folder of plugins belongs to it.
			if (head.Folder == "") head.Folder = folder;
			head.TypeIN = GetStrFromTagAttribute(doc, "TypeIN", "Value");
			head.IN = TempFileName(GetStrFromTagAttribute(doc, "IN", "Value"));
			head.OUT = TempFileName(GetStrFromTagAttribute(doc, "OUT", "Value"));
			head.PREV = TempFileName(GetStrFromTagAttribute(doc, "PREV", "Value"));
			head.FileExport = TempFileName(GetStrFromTagAttribute(doc, "FileExport", "Value"));
			head.MASKTXT = TempFileName("MASK.txt");
			head.MASKFDA = TempFileName("MASK.fda");
			head.MASKPNG = TempFileName("MASK.png");
			head.MASKBMP = TempFileName("MASK.bmp");
			head.LUT = GetIntFromTagAttribute(doc, "LUT", "Value");

			head.CreateNoWindow = GetBoolFromTagAttribute(doc, "CreateNoWindow", "Value");
			head.Update3Dchange = GetBoolFromTagAttribute(doc, "Update3Dchange", "Value");
			head.UpdateLUTchange = GetBoolFromTagAttribute(doc, "UpdateLUTchange", "Value");
			head.UpdateScalechange = GetBoolFromTagAttribute(doc, "UpdateScalechange", "Value");
			head.UpdateOffsetchange = GetBoolFromTagAttribute(doc, "UpdateOffsetchange", "Value");
			head.RestartIfUpdate = GetBoolFromTagAttribute(doc, "RestartIfUpdate", "Value");
			head.RestartIfExecute = GetBoolFromTagAttribute(doc, "RestartIfExecute", "Value");
			head.RestartIfPreview = GetBoolFromTagAttribute(doc, "RestartIfPreview", "Value");
			head.StopMouseMove = GetBoolFromTagAttribute(doc, "StopMouseMove", "Value");
			head.StopMouseScale = GetBoolFromTagAttribute(doc, "StopMouseScale", "Value");
			head.AutoStart = GetBoolFromTagAttribute(doc, "AutoStart", "Value");
			head.AutoLaunchPreview = GetBoolFromTagAttribute(doc, "AutoLaunchPreview", "Value");
			head.ExitIfExecute = GetBoolFromTagAttribute(doc, "ExitIfExecute", "Value");
			head.HideShowMode = GetBoolFromTagAttribute(doc, "HideShowMode", "Value");
			head.HidePreview = GetBoolFromTagAttribute(doc, "HidePreview", "Value");
			head.FitonPreview = GetBoolFromTagAttribute(doc, "FitonPreview", "Value");
			head.OneonPreview = GetBoolFromTagAttribute(doc, "OneonPreview", "Value");
			head.FitonBack = GetBoolFromTagAttribute(doc, "FitonBack", "Value");
			head.OneonBack = GetBoolFromTagAttribute(doc, "OneonBack", "Value");
			head.FitonExecute = GetBoolFromTagAttribute(doc, "FitonExecute", "Value");
			head.OneonExecute = GetBoolFromTagAttribute(doc, "OneonExecute", "Value");
			head.AlwaysFitonPreview = GetBoolFromTagAttribute(doc, "AlwaysFitonPreview", "Value");
			head.AlwaysOneonPreview = GetBoolFromTagAttribute(doc, "AlwaysOneonPreview", "Value");
			head.AlwaysDefaultParamOnStart = GetBoolFromTagAttribute(doc, "AlwaysDefaultParamOnStart", "Value");
			head.ForceDecimalDotPAR = GetBoolFromTagAttribute(doc, "ForceDecimalDotPAR", "Value");
			head.ForceDecimalDotCUR = GetBoolFromTagAttribute(doc, "ForceDecimalDotCUR", "Value");
			head.CheckClipboardImage = GetBoolFromTagAttribute(doc, "CheckClipboardImage", "Value");
			head.FinalResultIsPreview = GetBoolFromTagAttribute(doc, "FinalResultIsPreview", "Value");
			head.Graphicmodeshow45likeimage = GetBoolFromTagAttribute(doc, "Graphicmodeshow45likeimage", "Value");

			tabHeaderModules.Add(head);
			bRetour = true;
		}

		return bRetour;
	}

	/// <summary>
	/// A file name of the INI placed in the work folder; an empty name stays empty (no file).
	/// </summary>
	static string TempFileName(string fn)
	{
		if (fn == "") return "";
		return Parameters.GetTempDir() + fn;
	}

	/// <summary>
	/// True when at least one plugin accepts the data as it is now (Data0Compatible), so that the
	/// list can be shown without loading a file first.
	/// </summary>
	internal static bool NoNeedDataLoadHeaderModules(List<HEADERMODULEOBJ> tabHeaderModules)
	{
		for (int i = 0; i < tabHeaderModules.Count; i++)
		{
			if (Data0Compatible(tabHeaderModules[i].TypeIN)) return true;
		}
		return false;
	}

	/// <summary>
	/// The round button shows the first two characters of Name and the rest beside it; Desc is
	/// the text shown when the mouse is over it.
	/// </summary>
	static TRGUIRoundButtonFonction InitButtonModule(string Id, string Name, string Desc, Color C, ActionRoundButtonClick Action)
	{
		TRGUIRoundButtonFonction gui = new TRGUIRoundButtonFonction();
		gui.Init(Name, "", Desc, C);
		gui.SetId(Id);
		gui.SetACTIONROUNDBUTTONCLICK(Action);
		return gui;
	}

	/// <summary>
	/// One button per plugin without folder and one per folder, in the list order. A folder
	/// button carries the Id of the folder's first plugin, so that Form1.UpdatePOSHeaderModules
	/// selects a plugin of that folder, from which TRGUIShowFolderAction reads the folder name;
	/// its Name is the folder and its GUIType "Folder".
	/// </summary>
	internal static bool InitButtonModules(List<HEADERMODULEOBJ> tabHeaderModules, ref List<TRGUI> tabTRGUIHeaderModules, ActionRoundButtonClick ActionModule, ActionRoundButtonClick ActionFolder)
	{
		tabTRGUIHeaderModules.Clear();
		List<string> tFolder = new List<string>();

		for (int i = 0; i < tabHeaderModules.Count; i++)
		{
			HEADERMODULEOBJ head = tabHeaderModules[i];

			if (head.Folder == "")
			{
				tabTRGUIHeaderModules.Add(InitButtonModule(head.Id, head.Id + head.Name, head.Desc, Color.FromArgb(150, 100, 100, 100), ActionModule));
			}
			else if (!tFolder.Contains(head.Folder))
			{
				tFolder.Add(head.Folder);
				TRGUI gui = InitButtonModule(head.Id, "\\\\" + head.Folder, (Langue == 2) ? "Open this folder of plugins." : "Ouvrir ce dossier de modules.", Color.FromArgb(150, 60, 90, 140), ActionFolder);
				gui.SetName(head.Folder);
				gui.GUIType = "Folder";
				tabTRGUIHeaderModules.Add(gui);
			}
		}
		return true;
	}

	/// <summary>
	/// The list of one folder: a back button first (empty Id), then the folder's plugins.
	/// </summary>
	internal static bool InitButtonModulesFolder(List<HEADERMODULEOBJ> tabHeaderModules, ref List<TRGUI> tabTRGUIHeaderModules, string FolderName, ActionRoundButtonClick ActionModule, ActionRoundButtonClick ActionBack)
	{
		tabTRGUIHeaderModules.Clear();

		tabTRGUIHeaderModules.Add(InitButtonModule("", (Langue == 2) ? "..Back" : "..Retour", (Langue == 2) ? "Back to the plugins list." : "Retour a la liste des modules.", Color.FromArgb(150, 100, 100, 100), ActionBack));

		for (int i = 0; i < tabHeaderModules.Count; i++)
		{
			HEADERMODULEOBJ head = tabHeaderModules[i];
			if (head.Folder == FolderName)
			{
				tabTRGUIHeaderModules.Add(InitButtonModule(head.Id, head.Id + head.Name, head.Desc, Color.FromArgb(150, 100, 100, 100), ActionModule));
			}
		}
		return true;
	}

	#endregion

	#region ++++++++++++++++INI PARAMETRES+++++++++++++++++++++++

	/// <summary>
	/// One parameter per "Param" element, its attributes named as the PARAMMODULEOBJ fields (a
	/// missing one gives "", 0 or false). An expert-only parameter lets the Expert toggle show;
	/// the INI's drawing mode tags set the drawing mode of the plugin.
	/// </summary>
	internal static bool InitFromINIXML(XmlDocument doc, ref List<PARAMMODULEOBJ> tPobj)
	{
		tPobj.Clear();

		XmlNodeList tl = GetTag(doc, "Param");
		if (tl == null) return false;

		for (int i = 0; i < tl.Count; i++)
		{
			XmlNode n = tl[i];
			PARAMMODULEOBJ POBJ = new PARAMMODULEOBJ();

			POBJ.Type = GetAttribute(n, "Type");
			POBJ.Id = GetAttribute(n, "Id");
			POBJ.Name = GetAttribute(n, "Name");
			POBJ.Desc = GetAttribute(n, "Desc");
			POBJ.Value = GetAttribute(n, "Value");
			POBJ.NUDmin = GetDoubleFromStr(GetAttribute(n, "NUDmin"));
			POBJ.NUDmax = GetDoubleFromStr(GetAttribute(n, "NUDmax"));
			POBJ.NUDinc = GetDoubleFromStr(GetAttribute(n, "NUDinc"));
			POBJ.NUDnbdec = GetIntFromStr(GetAttribute(n, "NUDnbdec"));
			POBJ.NUDXpos = GetAttribute(n, "NUDXpos") == "true";
			POBJ.NUDmouseupdown = GetAttribute(n, "NUDmouseupdown") == "true";
			POBJ.NUDmouserightleft = GetAttribute(n, "NUDmouserightleft") == "true";
			POBJ.NUDXline = GetAttribute(n, "NUDXline") == "true";
			POBJ.MSTRliste = GetAttribute(n, "MSTRliste");
			POBJ.MSTRlistegui = GetAttribute(n, "MSTRlistegui");
			POBJ.MSTRForceNoSortOrder = GetAttribute(n, "MSTRForceNoSortOrder") == "true";
			POBJ.SELECTdialog = GetAttribute(n, "SELECTdialog");
			POBJ.SELECTfilter = GetAttribute(n, "SELECTfilter");
			POBJ.ExpertOnly = GetAttribute(n, "ExpertOnly") == "true";

			if (POBJ.ExpertOnly) HideExpertMode = false;

			tPobj.Add(POBJ);
		}

		OnPictureDrawMode = GetIntFromTagAttribute(doc, "OnPictureDrawMode", "Value");
		OnPictureDrawNbMark = GetIntFromTagAttribute(doc, "OnPictureDrawNbMark", "Value");
		OnPictureDrawTMark = GetIntFromTagAttribute(doc, "OnPictureDrawTMark", "Value");

		return true;
	}

	#endregion

	#region ++++++++++++++++++ GUI  INSTANCIATION

	/// <summary>
	/// Same steps as InitModuleTRGUISTR; the value is read in any decimal style and shown with
	/// NUDnbdec decimals between NUDmin and NUDmax, NUDinc a step.
	/// </summary>
	internal static void InitModuleTRGUINUD(TRGUINumericalSelection gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY)
	{
		gui.SetText(POBJ.Name);
		gui.Setlengthmax(180);
		gui.SetX(posX);
		gui.SetY(posY);
		gui.SetcenterscreenX(centerX);
		gui.SetcenterscreenY(centerY);
		gui.SetDesc(POBJ.Desc);
		gui.SetId(POBJ.Id);

		if (POBJ.NUDXpos == false) gui.SetForceMaJAff(true);

		gui.TOUCHMODE = false;
		gui.SetAff(PB);

		gui.DoACTIONVALCHANGED = false;
		gui.Init(ConvertToDouble(POBJ.Value), POBJ.NUDmin, POBJ.NUDmax, POBJ.NUDnbdec, POBJ.NUDinc);
		gui.DoACTIONVALCHANGED = true;
	}

	/// <summary>
	/// Hide parameters never show; expert-only ones show in expert mode only. The widgets are in
	/// the order of the parameters (InitModuleTRGUI).
	/// </summary>
	internal static void UpdateVisibleModuleTRGUI(List<TRGUI> tabTRGUIModule, List<PARAMMODULEOBJ> tabParamModule)
	{
		for (int i = 0; i < tabTRGUIModule.Count && i < tabParamModule.Count; i++)
		{
			if (tabTRGUIModule[i] == null) continue;

			PARAMMODULEOBJ POBJ = tabParamModule[i];
			tabTRGUIModule[i].SetVisible(POBJ.Type != "Hide" && (!POBJ.ExpertOnly || ModeExpert));
		}
	}

	/// <summary>
	/// A plugin button shows when its plugin accepts data 0 (Data0Compatible), a folder button
	/// when one of its plugins does; the back button always shows.
	/// </summary>
	internal static void UpdateVisibleHeaderModulesTRGUI(List<TRGUI> tabTRGUIHeaderModules, List<HEADERMODULEOBJ> tabHeaderModules)
	{
		for (int i = 0; i < tabTRGUIHeaderModules.Count; i++)
		{
			TRGUI gui = tabTRGUIHeaderModules[i];
			bool vis = gui.GetId() == "";

			for (int j = 0; j < tabHeaderModules.Count; j++)
			{
				HEADERMODULEOBJ head = tabHeaderModules[j];
				bool isof = (gui.GUIType == "Folder") ? head.Folder == gui.GetName() : head.Id == gui.GetId();
				if (isof && Data0Compatible(head.TypeIN)) vis = true;
			}
			gui.SetVisible(vis);
		}
	}

	/// <summary>
	/// Hides the shown widgets lying above top or below bottom - step. Returns 1 when some are
	/// hidden above, 2 when some are hidden below, 3 for both, 0 otherwise.
	/// </summary>
	static int UpdateVisiblePosTRGUI(List<TRGUI> tgui, int top, int bottom, int step)
	{
		int code = 0;

		for (int i = 0; i < tgui.Count; i++)
		{
			if (tgui[i] == null || !tgui[i].visible) continue;

			if (tgui[i].Y < top)
			{
				tgui[i].SetVisible(false);
				code = code | 1;
			}
			else if (tgui[i].Y > bottom - step)
			{
				tgui[i].SetVisible(false);
				code = code | 2;
			}
		}
		return code;
	}

	internal static int UpdateVisiblePosModuleTRGUI(List<TRGUI> tabTRGUIModule)
	{
		return UpdateVisiblePosTRGUI(tabTRGUIModule, GUIModulePosY0, HPB - 180, 38);
	}

	internal static int UpdateVisiblePosHeaderModulesTRGUI(List<TRGUI> tabTRGUIHeaderModules, List<HEADERMODULEOBJ> tabHeaderModules)
	{
		return UpdateVisiblePosTRGUI(tabTRGUIHeaderModules, GUIHeaderModulesPosY0, HPB - 180, 48);
	}

	internal static void MaJPosGUIModule(ref List<TRGUI> tabTRGUIModule)
	{
		UpdatePosModuleTRGUI(ref tabTRGUIModule);
	}

	internal static void MaJPosGUIHeaderModules(ref List<TRGUI> tabTRGUIHeaderModules)
	{
		UpdatePosHeaderModulesTRGUI(ref tabTRGUIHeaderModules);
	}

	#endregion
}
