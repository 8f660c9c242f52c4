using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

// The plugin list, the parameters of the INI file and the PAR file (issue 7).
public class PluginsTests
{
	static string NewDir(string name)
	{
		string dir = Path.Combine(Path.GetTempPath(), "inetest_" + name);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		return dir;
	}

	// A plugin folder: nameINI.xml with the given header tags and parameters, and name.exe.
	static void WritePlugin(string dir, string name, string body)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + "INI.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root>" + body + "</Root>");
		File.WriteAllText(Path.Combine(dir, name + ".exe"), "");
	}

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

		Assert.Equal(new[] { "A1", "B1", "F2" }, tab.ConvertAll(h => h.Id).ToArray());
		Assert.Equal(new[] { "Groupe", "Mes outils", "" }, tab.ConvertAll(h => h.Folder).ToArray());
		HEADERMODULEOBJ flou = tab[2];
		string plugdir = Path.Combine(dir, "Flou") + Path.DirectorySeparatorChar;
		Assert.Equal(plugdir, flou.Path);
		Assert.Equal(plugdir + "Flou.exe", flou.Exe);
		Assert.Equal(plugdir + "FlouPAR.xml", flou.PAR);
		Assert.Equal(Parameters.GetTempDir() + "IN.bmp", flou.IN);
		Assert.Equal("", flou.OUT);
		Assert.Equal("bmp", flou.TypeIN);
		Assert.Equal(3, flou.LUT);
		Assert.True(flou.RestartIfUpdate);
		Assert.False(flou.AutoStart);

		// Without data only the plugins that need none can be listed.
		Module1.TypeData0 = 0;
		Assert.True(Module1.NoNeedDataLoadHeaderModules(tab));
		Assert.False(Module1.NoNeedDataLoadHeaderModules(tab.GetRange(2, 1)));
	}

	[Fact]
	public void ParametersGoFromINIToPARAndBack()
	{
		XmlDocument ini = new XmlDocument();
		ini.LoadXml("<Root>" + ParamsINI + "</Root>");
		List<PARAMMODULEOBJ> tab = new List<PARAMMODULEOBJ>();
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
		Module1.MemHeaderModulesForceDecimalDotPAR = true;
		Assert.True(Module1.SaveToPARXML(tab, new HEADERMODULEOBJ(), fn));
		XmlDocument par = new XmlDocument();
		par.Load(fn);
		Assert.Equal("7.5", Module1.GetStrFromTagAttribute(par, "seuil", "Value"));

		// Reading back: the PAR values replace the INI ones, a Hide parameter keeps its own.
		File.WriteAllText(fn, File.ReadAllText(fn).Replace("\"abc\"", "\"xyz\"").Replace("\";\"", "\",\""));
		List<PARAMMODULEOBJ> tab2 = new List<PARAMMODULEOBJ>();
		Module1.InitFromINIXML(ini, ref tab2);
		Assert.True(Module1.UpdateFromPARXML(ref tab2, fn));
		Assert.Equal(new[] { "7.5", "xyz", "true", "b", "/tmp/x.bmp", ";" }, tab2.ConvertAll(p => p.Value).ToArray());
	}
}
