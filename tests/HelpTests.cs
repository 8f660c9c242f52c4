/*
 * Checks the step-by-step help: the steps Module1.InitHelp reads from an XML file, the program's
 * own help shown when no plugin and no data are open, and its example file loaded through the
 * help. Each step names a widget by GUIId. The name and description shown come from the matching
 * TRGUI or plugin parameter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using INE;
using Xunit;
using static Form1Access;

public class HelpTests
{
	[Fact]
	public void HelpOfTheProgramWithoutDataNamesAndFlashesTheOpenButton()
	{
		using (Form1 f = new Form1(new string[0]))
		{
			// -1 selects no plugin and type 0 means no data, so the help shown is the program's
			// own.
			Module1.POSHeaderModules = -1;
			Module1.TypeData0 = 0;
			Get<TRGUIBool>(f, "GUIBoolHelp").SetValue(true);
			// The program's help has 3 steps. The first names the open button and flashes it.
			Assert.Equal(3, Get<List<HELPOBJ>>(f, "tabHelp").Count);
			Assert.Equal(Get<TRGUI>(f, "GUIButOuvrir").GetName(), Get<TRGUIText>(f, "GUITextHelpLine1").GetStr());
			Assert.Equal("GUIButOuvrir", Get<string>(f, "FlashGUIId"));
		}
	}

	[Fact]
	public void ExampleOfTheProgramsOwnHelpLoadsWithoutAPlugin()
	{
		// The example has to be in the program's _Help/000 folder. It is a 4 x 4 bitmap, which
		// loads as grey type 200.
		string fn = Path.Combine(Parameters.GetDir(), "_Help", "000", "ineexemple.bmp");
		using (FileStream fs = new FileStream(fn, FileMode.Create))
			new Bitmap(4, 4).Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
		try
		{
			using (Form1 f = new Form1(new string[0]))
			{
				Call(f, "TRGUIButStartAction", 0);
				Module1.POSHeaderModules = -1;
				Module1.TypeData0 = 0;
				Get<List<HELPOBJ>>(f, "tabHelp").Clear();
				Get<List<HELPOBJ>>(f, "tabHelp").Add(new HELPOBJ { LoadDefault = "ineexemple.bmp" });
				Module1.HelpStep = 0;
				Call(f, "UpdateHelpShow");
				// The load-default action reads the step's LoadDefault file into slot 0.
				Call(f, "TRGUIRbtFHelpLoadDefaultAction", 0);
				Assert.Equal(200, Module1.TypeData0);
				// The plugins list stays, for the data just loaded.
				Assert.NotEmpty(Get<List<TRGUI>>(f, "tabTRGUIHeaderModules"));
			}
		}
		finally
		{
			File.Delete(fn);
		}
	}

	[Fact]
	public void HelpStepsAreReadWithNameAndDescOfTheirWidget()
	{
		string fn = Path.Combine(Path.GetTempPath(), "inehelp1.xml");
		File.WriteAllText(fn, "<Help>" +
			"<Step><Title>Open</Title><Line1>Name</Line1><Line2>Desc</Line2><Line3>l3</Line3><GUIId>ouvrir</GUIId><FlashGUIId>true</FlashGUIId><Image>a.png</Image></Step>" +
			"<Step><Title>Seuil</Title><Line1>Name</Line1><GUIId>seuil</GUIId><LoadDefault>ex.bmp</LoadDefault></Step>" +
			"</Help>");
		TRGUI w = new TRGUI();
		w.SetId("ouvrir"); w.SetName("Open"); w.SetDesc("Open a file.");
		PARAMMODULEOBJ p = new PARAMMODULEOBJ();
		p.Id = "seuil"; p.Name = "Threshold"; p.Desc = "Grey level.";
		List<HELPOBJ> tabHelp = new List<HELPOBJ>();

		// GUIId "ouvrir" finds the widget and "seuil" finds the parameter, and each supplies its
		// own name and description.
		Assert.True(Module1.InitHelp(fn, tabHelp, new List<PARAMMODULEOBJ> { p }, new List<HEADERMODULEOBJ>(), new List<TRGUI> { w }));
		Assert.Equal(2, tabHelp.Count);
		Assert.Equal("Open", tabHelp[0].Title);
		Assert.Equal("Open a file.", tabHelp[0].GUIDesc);
		Assert.Equal("l3", tabHelp[0].Line3);
		Assert.True(tabHelp[0].FlashGUIId);
		Assert.Equal("a.png", tabHelp[0].Image);
		Assert.Equal("Threshold", tabHelp[1].GUIName);
		// An absent FlashGUIId reads as false.
		Assert.False(tabHelp[1].FlashGUIId);
		Assert.Equal("ex.bmp", tabHelp[1].LoadDefault);
	}

	[Fact]
	public void MissingOrEmptyHelpFileGivesNoStep()
	{
		List<HELPOBJ> tabHelp = new List<HELPOBJ> { new HELPOBJ() };
		// A missing file returns false and empties the list, removing the step put in beforehand.
		Assert.False(Module1.InitHelp(Path.Combine(Path.GetTempPath(), "inenohelp.xml"), tabHelp, new List<PARAMMODULEOBJ>(), new List<HEADERMODULEOBJ>(), new List<TRGUI>()));
		Assert.Empty(tabHelp);
		string fn = Path.Combine(Path.GetTempPath(), "inehelp0.xml");
		File.WriteAllText(fn, "<Help></Help>");
		// A Help root with no Step also returns false.
		Assert.False(Module1.InitHelp(fn, tabHelp, new List<PARAMMODULEOBJ>(), new List<HEADERMODULEOBJ>(), new List<TRGUI>()));
	}
}
