using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

// The plugin list and the parameter panel (filled by the plugins issue).
internal unsafe partial class Module1
{
	internal static bool InitHeaderModules(string dir, ref List<HEADERMODULEOBJ> tabHeaderModules) { throw new NotImplementedException(); }
	internal static bool NoNeedDataLoadHeaderModules(List<HEADERMODULEOBJ> tabHeaderModules) { throw new NotImplementedException(); }
	internal static bool InitButtonModules(List<HEADERMODULEOBJ> tabHeaderModules, ref List<TRGUI> tabTRGUIHeaderModules, ActionRoundButtonClick ActionModule, ActionRoundButtonClick ActionFolder) { throw new NotImplementedException(); }
	internal static bool InitButtonModulesFolder(List<HEADERMODULEOBJ> tabHeaderModules, ref List<TRGUI> tabTRGUIHeaderModules, string FolderName, ActionRoundButtonClick ActionModule, ActionRoundButtonClick ActionBack) { throw new NotImplementedException(); }
	internal static bool InitFromINIXML(XmlDocument doc, ref List<PARAMMODULEOBJ> tPobj) { throw new NotImplementedException(); }
	internal static void InitModuleTRGUINUD(TRGUINumericalSelection gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY) { throw new NotImplementedException(); }
	internal static void UpdateVisibleModuleTRGUI(List<TRGUI> tabTRGUIModule, List<PARAMMODULEOBJ> tabParamModule) { throw new NotImplementedException(); }
	internal static void UpdateVisibleHeaderModulesTRGUI(List<TRGUI> tabTRGUIHeaderModules, List<HEADERMODULEOBJ> tabHeaderModules) { throw new NotImplementedException(); }
	internal static int UpdateVisiblePosModuleTRGUI(List<TRGUI> tabTRGUIModule) { throw new NotImplementedException(); }
	internal static int UpdateVisiblePosHeaderModulesTRGUI(List<TRGUI> tabTRGUIHeaderModules, List<HEADERMODULEOBJ> tabHeaderModules) { throw new NotImplementedException(); }
	internal static void MaJPosGUIModule(ref List<TRGUI> tabTRGUIModule) { throw new NotImplementedException(); }
	internal static void MaJPosGUIHeaderModules(ref List<TRGUI> tabTRGUIHeaderModules) { throw new NotImplementedException(); }
}
