/*
 * Checks how plugins are found on disk, how their INI parameters become widgets and travel to a
 * PAR file and back, and which widgets show. Each plugin is a folder holding nameINI.xml and
 * name.exe. The INI's header tags fill a HEADERMODULEOBJ, and its Param tags fill a PARAMMODULEOBJ
 * list. That list drives InitModuleTRGUI. UpdateFromGUI, SaveToPARXML and UpdateFromPARXML then
 * carry values between widgets, list and file. Module1 statics such as TypeData0, ModeExpert and
 * the GUI positions are set by the tests and read by the calls that follow.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Threading;
using INE;
using System.Xml;
using Xunit;
using static Form1Access;

// The plugin list, the parameters of the INI file and the PAR file.
[Collection("Form1")]
public class PluginsTests
{
	static string NewDir(string name)
	{
		string dir = Path.Combine(Path.GetTempPath(), "inetest_" + name);
		// The folder is removed first, so files from an earlier run do not add plugins.
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A plugin folder: nameINI.xml with the given header tags and parameters, and name.exe.
	static void WritePlugin(string dir, string name, string body)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + "INI.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root>" + body + "</Root>");
		// The executable is an empty file; only its presence counts.
		File.WriteAllText(Path.Combine(dir, name + ".exe"), "");
	}

	/// <summary>
	/// Six parameters, one of each type, in this order. sep is Hide and ExpertOnly, and
	/// OnPictureDrawMode sets the draw mode to 2.
	/// </summary>
	const string ParamsINI =
		"<Param Type=\"Nud\" Id=\"seuil\" Name=\"Seuil\" Desc=\"d\" Value=\"12.5\" NUDmin=\"0\" NUDmax=\"100\" NUDinc=\"0.5\" NUDnbdec=\"1\" NUDmouseupdown=\"true\" />" +
		"<Param Type=\"Str\" Id=\"nom\" Name=\"Nom\" Value=\"abc\" />" +
		"<Param Type=\"Bool\" Id=\"inv\" Name=\"Inv\" Value=\"true\" />" +
		"<Param Type=\"LStr\" Id=\"mode\" Name=\"Mode\" Value=\"b\" MSTRliste=\"a|b|c\" MSTRlistegui=\"A|B|C\" MSTRForceNoSortOrder=\"true\" />" +
		"<Param Type=\"DFSelect\" Id=\"fic\" Name=\"Fic\" Value=\"/tmp/x.bmp\" SELECTdialog=\"OpenFile\" SELECTfilter=\"BMP|*.bmp\" />" +
		"<Param Type=\"Hide\" Id=\"sep\" Name=\"Sep\" Value=\";\" ExpertOnly=\"true\" />" +
		"<OnPictureDrawMode Value=\"2\" />";

	[Fact]
	public void InitHeaderModulesReadsPluginFoldersAndFoldersOfPlugins()
	{
		string dir = NewDir("plugins");
		WritePlugin(Path.Combine(dir, "Flou"), "Flou", "<Name Value=\"Flou\" /><Id Value=\"F2\" /><TypeIN Value=\"bmp\" /><IN Value=\"IN.bmp\" /><OUT Value=\"\" /><RestartIfUpdate Value=\"true\" /><LUT Value=\"3\" />");
		WritePlugin(Path.Combine(dir, "Groupe", "Net"), "Net", "<Name Value=\"Net\" /><Id Value=\"A1\" />");
		WritePlugin(Path.Combine(dir, "Autre"), "Autre", "<Name Value=\"Autre\" /><Id Value=\"B1\" /><Folder Value=\"Mes outils\" />");
		// An INI without its executable is no plugin.
		File.WriteAllText(Path.Combine(dir, "Groupe", "SeulINI.xml"), "<Root />");
		List<HEADERMODULEOBJ> tab = new List<HEADERMODULEOBJ>();

		Assert.True(Module1.InitHeaderModules(dir + Path.DirectorySeparatorChar, ref tab));

		// Plugins are listed sorted by Id. The Folder comes from a Folder tag, else from the
		// folder holding the plugin folder, and is empty at the top.
		Assert.Equal(new[] { "A1", "B1", "F2" }, tab.ConvertAll(h => h.Id).ToArray());
		Assert.Equal(new[] { "Groupe", "Mes outils", "" }, tab.ConvertAll(h => h.Folder).ToArray());
		HEADERMODULEOBJ flou = tab[2];
		string plugdir = Path.Combine(dir, "Flou") + Path.DirectorySeparatorChar;
		Assert.Equal(plugdir, flou.Path);
		Assert.Equal(plugdir + "Flou.exe", flou.Exe);
		Assert.Equal(plugdir + "FlouPAR.xml", flou.PAR);
		// IN becomes a name in the program's temp folder, while an empty OUT stays empty.
		Assert.Equal(Parameters.GetTempDir() + "IN.bmp", flou.IN);
		Assert.Equal("", flou.OUT);
		Assert.Equal("bmp", flou.TypeIN);
		Assert.Equal(3, flou.LUT);
		Assert.True(flou.RestartIfUpdate);
		Assert.False(flou.AutoStart);

		// Without data only the plugins that need none can be listed.
		Module1.TypeData0 = 0;
		// Only Flou, with TypeIN bmp, needs data. The whole list holds plugins that do not, but
		// Flou alone holds none.
		Assert.True(Module1.NoNeedDataLoadHeaderModules(tab));
		Assert.False(Module1.NoNeedDataLoadHeaderModules(tab.GetRange(2, 1)));
	}

	[Fact]
	public void ParametersGoFromINIToPARAndBack()
	{
		XmlDocument ini = new XmlDocument();
		ini.LoadXml("<Root>" + ParamsINI + "</Root>");
		List<PARAMMODULEOBJ> tab = new List<PARAMMODULEOBJ>();
		// The flag is set true before reading, and reading this INI leaves it false.
		Module1.HideExpertMode = true;

		Assert.True(Module1.InitFromINIXML(ini, ref tab));

		Assert.Equal(new[] { "Nud", "Str", "Bool", "LStr", "DFSelect", "Hide" }, tab.ConvertAll(p => p.Type).ToArray());
		Assert.Equal(0.5, tab[0].NUDinc);
		Assert.True(tab[0].NUDmouseupdown);
		Assert.Equal("a|b|c", tab[3].MSTRliste);
		Assert.Equal("OpenFile", tab[4].SELECTdialog);
		Assert.False(Module1.HideExpertMode);
		Assert.Equal(2, Module1.OnPictureDrawMode);

		string fn = Path.Combine(NewDir("par"), "PAR.xml");
		tab[0].Value = "7,5";
		// With the dot forced, the comma in "7,5" is written as "7.5".
		Module1.MemHeaderModulesForceDecimalDotPAR = true;
		Assert.True(Module1.SaveToPARXML(tab, new HEADERMODULEOBJ(), fn));
		XmlDocument par = new XmlDocument();
		par.Load(fn);
		Assert.Equal("7.5", Module1.GetStrFromTagAttribute(par, "seuil", "Value"));
	}

	[Fact]
	public void WidgetsShowTheINIValuesAndTheirChangesComeBackFromPAR()
	{
		XmlDocument ini = new XmlDocument();
		ini.LoadXml("<Root>" + ParamsINI + "</Root>");
		List<PARAMMODULEOBJ> tab = new List<PARAMMODULEOBJ>();
		Module1.InitFromINIXML(ini, ref tab);
		List<TRGUI> tgui = new List<TRGUI>();
		PictureBox PB = new PictureBox();
		Module1.InitModuleTRGUI(ref tgui, tab, PB, v => { }, 0, 0, false, false);
		// Each widget's string value is its INI value, in list order, with the Bool shown as
		// "true".
		Assert.Equal(new[] { "12.5", "abc", "true", "b", "/tmp/x.bmp", ";" }, tgui.ConvertAll(g => g.GetStringValue()).ToArray());

		((TRGUINumericalSelection)tgui[0]).SetValue(20);
		tgui[1].SetStringValue("def");
		((TRGUIBool)tgui[2]).SetValue(false);
		((TRGUIMultiStr)tgui[3]).SetPos(0);
		tgui[4].SetStringValue("/tmp/y.bmp");
		// The widget changes go into the list here, and SaveToPARXML then writes the list.
		Assert.True(Module1.UpdateFromGUI(tab, tgui));
		string fn = Path.Combine(NewDir("parwidgets"), "PAR.xml");
		Module1.SaveToPARXML(tab, new HEADERMODULEOBJ(), fn);
		XmlDocument par = new XmlDocument();
		par.Load(fn);
		Assert.Equal(";", Module1.GetStrFromTagAttribute(par, "sep", "Value"));

		// Reopened: INI defaults, then the PAR values, the Hide one kept from the INI.
		File.WriteAllText(fn, File.ReadAllText(fn).Replace("\";\"", "\",\""));
		List<PARAMMODULEOBJ> tab2 = new List<PARAMMODULEOBJ>();
		Module1.InitFromINIXML(ini, ref tab2);
		// INI defaults come first, then the PAR values over them. The Hide parameter keeps its INI
		// ";".
		Assert.True(Module1.UpdateFromPARXML(ref tab2, fn));
		Module1.InitModuleTRGUI(ref tgui, tab2, PB, v => { }, 0, 0, false, false);
		Assert.Equal(new[] { "20", "def", "false", "c", "/tmp/y.bmp", ";" }, tgui.ConvertAll(g => g.GetStringValue()).ToArray());

		// A value saved with a decimal comma reads the same here.
		tab2[0].Value = "7,5";
		Module1.InitModuleTRGUI(ref tgui, tab2, PB, v => { }, 0, 0, false, false);
		// "7,5" put straight into the list shows as 7.5 in the widget.
		Assert.Equal("7.5", tgui[0].GetStringValue());
		// The toggle's box stays 10 px right of the X it was placed at, however often it is placed.
		TRGUIBool inv = (TRGUIBool)tgui[2];
		inv.SetY(100);
		inv.SetcenterscreenX(false);
		inv.Draw(Graphics.FromImage(new Bitmap(300, 200)));
		// Point (12, 110) is 10 below the Y of 100 and inside the box.
		inv.DoMouseMove(12, 110);
		Assert.True(inv.GetIsMouseOn());
	}

	[Fact]
	public void ExpertAndHideParametersAndTheScrollLimitsDecideWhatShows()
	{
		XmlDocument ini = new XmlDocument();
		// Hide is renamed to Str, so sep becomes an expert-only text widget. A true Hide
		// parameter, h, is added as a seventh.
		ini.LoadXml("<Root>" + ParamsINI.Replace("Type=\"Hide\"", "Type=\"Str\"") + "<Param Type=\"Hide\" Id=\"h\" /></Root>");
		List<PARAMMODULEOBJ> tab = new List<PARAMMODULEOBJ>();
		Module1.InitFromINIXML(ini, ref tab);
		List<TRGUI> tgui = new List<TRGUI>();
		Module1.InitModuleTRGUI(ref tgui, tab, new PictureBox(), v => { }, 0, 0, false, false);

		Module1.ModeExpert = false;
		Module1.UpdateVisibleModuleTRGUI(tgui, tab);
		// Without expert mode, sep and h are hidden. With it, sep shows and h stays hidden.
		Assert.Equal(new[] { true, true, true, true, true, false, false }, tgui.ConvertAll(g => g.visible).ToArray());
		Module1.ModeExpert = true;
		Module1.UpdateVisibleModuleTRGUI(tgui, tab);
		Assert.True(tgui[5].visible);

		// 6 shown widgets 38 apart from the top: room for 4, the rest below.
		Module1.GUIModulePosY0 = 100;
		Module1.GUIModulePosY = 100;
		// HPB leaves 180 pixels plus 4 rows of 38 below the start at 100.
		Module1.HPB = 100 + 180 + 4 * 38;
		Module1.MaJPosGUIModule(ref tgui);
		// The fifth and sixth shown widgets fall below the room and hide, and the call returns 2.
		Assert.Equal(2, Module1.UpdateVisiblePosModuleTRGUI(tgui));
		Assert.Equal(new[] { true, true, true, true, false, false, false }, tgui.ConvertAll(g => g.visible).ToArray());
		// Scrolled up by two rows: the first two go above and hide, the next four show, and h
		// stays hidden.
		Module1.GUIModulePosY = 100 - 2 * 38;
		Module1.UpdateVisibleModuleTRGUI(tgui, tab);
		Module1.MaJPosGUIModule(ref tgui);
		Assert.Equal(1, Module1.UpdateVisiblePosModuleTRGUI(tgui));
		Assert.Equal(new[] { false, false, true, true, true, true, false }, tgui.ConvertAll(g => g.visible).ToArray());
	}

	[Fact]
	public void AZIPAndAFolderDroppedOnThePictureAreInstalledAndListed()
	{
		string dir = NewDir("install");
		string src = NewDir("zipsrc");
		WritePlugin(Path.Combine(src, "Net"), "Net", "<Name Value=\"Net\" /><Id Value=\"N1\" /><Folder Value=\"Outils\" /><TypeIN Value=\"bmp\" />");
		string zip = Path.Combine(NewDir("zip"), "Net.zip");
		ZipFile.CreateFromDirectory(src, zip);
		string folder = Path.Combine(NewDir("foldersrc"), "Flou");
		WritePlugin(folder, "Flou", "<Name Value=\"Flou\" /><Id Value=\"F1\" /><Folder Value=\"Outils\" /><TypeIN Value=\"bmp\" />");
		using (Form1 f = new Form1(new string[0]))
		{
			Parameters.PlugInsDir = dir;
			// The drop holds the ZIP and the folder, both installed under PlugInsDir, which is
			// then reset to empty.
			Call(f, "PBshow_DragDrop", null, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { zip, folder }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			Parameters.PlugInsDir = "";
		}
		// The folder's copy (xcopy) is not waited for by the program.
		Stopwatch sw = Stopwatch.StartNew();
		// Waits up to 10 seconds, polling every 50 ms, for the copied executable to appear.
		while (!File.Exists(Path.Combine(dir, "Flou", "Flou.exe")) && sw.ElapsedMilliseconds < 10000)
			Thread.Sleep(50);

		List<HEADERMODULEOBJ> tab = new List<HEADERMODULEOBJ>();
		Module1.InitHeaderModules(dir, ref tab);
		List<TRGUI> tgui = new List<TRGUI>();
		Module1.InitButtonModules(tab, ref tgui, v => { }, v => { });
		// Both plugins are in the folder Outils, so the top level shows one Folder button,
		// carrying the Id F1.
		Assert.Single(tgui);
		Assert.Equal("Folder", tgui[0].GUIType);
		Assert.Equal("F1", tgui[0].GetId());
		Module1.InitButtonModulesFolder(tab, ref tgui, "Outils", v => { }, v => { });
		// Inside the folder comes a back button with an empty Id, then the plugins by Id.
		Assert.Equal(new[] { "", "F1", "N1" }, tgui.ConvertAll(g => g.GetId()).ToArray());

		// A plugin of bmp images shows once an image is loaded; the back button always.
		Module1.TypeData0 = 0;
		Module1.UpdateVisibleHeaderModulesTRGUI(tgui, tab);
		// With no data the bmp plugins hide, while the back button still shows.
		Assert.Equal(new[] { true, false, false }, tgui.ConvertAll(g => g.visible).ToArray());
		Module1.TypeData0 = 200;
		Module1.UpdateVisibleHeaderModulesTRGUI(tgui, tab);
		Assert.True(tgui[2].visible);
		// Reset so the later tests start without data.
		Module1.TypeData0 = 0;
	}
}
