using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using INE;
using Xunit;
using static Form1Access;

// Form1 and its widgets share Module1's static state: these tests run one after another.
[Collection("Form1")]
public class WidgetsTests
{
	[Fact]
	public void BroadcastFindsTheHoveredWidgetAndClicksIt()
	{
		Form1 f = new Form1(new string[0]);
		int clicks = 0;
		TRGUIRoundButton but = new TRGUIRoundButton();
		but.SetStr("Ok", 40);
		but.SetDesc("le bouton");
		but.ACTIONROUNDBUTTONCLICK = delegate (int o) { clicks++; };
		but.SetX(-60);
		but.SetY(10);
		TRGUIText desc = new TRGUIText();
		Set(f, "tabTRGUI", new List<TRGUI> { but, desc });
		Set(f, "tabTRGUIModule", new List<TRGUI>());
		Set(f, "tabTRGUIHeaderModules", new List<TRGUI>());
		Set(f, "GUITextDesc", desc);
		// A negative X counts from the right edge: the 40 px button spans 240 to 280 on a 300 px view.
		but.Draw(Graphics.FromImage(new Bitmap(300, 100)));
		Module1.MouseX = 260;
		Module1.MouseY = 30;
		Call(f, "TRGUI_MouseMove");
		Assert.True((bool)Call(f, "TRGUI_IsMouseIsOn"));
		Call(f, "GUI_Desc");
		Assert.Equal("le bouton", desc.GetStr());
		Call(f, "TRGUI_MouseDown", false);
		Call(f, "TRGUI_MouseUp");
		Assert.Equal(1, clicks);

		// Pressed beside it and released on it: no click; hidden: not hovered.
		Module1.MouseX = 200;
		Call(f, "TRGUI_MouseMove");
		Assert.False((bool)Call(f, "TRGUI_IsMouseIsOn"));
		Call(f, "TRGUI_MouseDown", false);
		Module1.MouseX = 260;
		Call(f, "TRGUI_MouseMove");
		Call(f, "TRGUI_MouseUp");
		but.SetVisible(false);
		Assert.False((bool)Call(f, "TRGUI_IsMouseIsOn"));
		Call(f, "TRGUI_MouseDown", false);
		Call(f, "TRGUI_MouseUp");
		Assert.Equal(1, clicks);
		f.Dispose();
	}

	[Fact]
	public void HideAllThenShowAllRestoresEachVisibility()
	{
		TRGUIText a = new TRGUIText();
		TRGUIText b = new TRGUIText();
		b.SetVisible(false);
		List<TRGUI> tab = new List<TRGUI> { a, b };
		unsafe
		{
			F1UC mem = new F1UC();
			bool visible = true;
			Module1.HideShowAllTRGUI(tab, &mem, &visible);
			Assert.False(visible);
			Assert.False(a.GetVisible());
			Module1.HideShowAllTRGUI(tab, &mem, &visible);
			Assert.True(visible);
			Assert.True(a.GetVisible());
			Assert.False(b.GetVisible());
		}
	}

	[Fact]
	public void SettingsWrittenAreReadBack()
	{
		string fn = Path.Combine(Parameters.GetDir(), "INE.ini");
		Form1 f = new Form1(new string[0]);
		Form1 f2 = null;
		Get<OpenFileDialog>(f, "ofd").InitialDirectory = "/tmp/donnees";
		Get<TRGUIBool>(f, "GUIBool2D3DAxis").SetValue(true);
		Module1.Langue = 2;
		Parameters.PlugInsDir = "/tmp/autres";
		Module1.PourcAdaptLocal = 0.25;
		try
		{
			Call(f, "SaveINIPlugIm");
			Module1.Langue = 0;
			Parameters.PlugInsDir = "";
			Module1.PourcAdaptLocal = 0.0;
			// The next start reads them back: the texts are English.
			f2 = new Form1(new string[0]);
			Assert.Equal(2, Module1.Langue);
			Assert.Equal("Open", Get<TRGUIRoundButton>(f2, "GUIButOuvrir").GetName());
			Assert.Equal("/tmp/autres", Parameters.PlugInsDir);
			Assert.Equal(0.25, Module1.PourcAdaptLocal);
			Assert.Equal("/tmp/donnees", Get<OpenFileDialog>(f2, "ofd").InitialDirectory);
			Assert.True(Get<TRGUIBool>(f2, "GUIBool2D3DAxis").GetValue());
			Assert.False(Get<TRGUIBool>(f2, "GUIBoolUnitinPixel").GetValue());
			// With an image open the axes are drawn, and their toggles show with them.
			string image = Path.Combine(Path.GetTempPath(), "inewidgets.bmp");
			using (FileStream fs = new FileStream(image, FileMode.Create))
				new Bitmap(4, 4).Save(fs, System.Drawing.Imaging.ImageFormat.Bmp);
			Call(f2, "TRGUIButStartAction", 0);
			Call(f2, "OuvrirAction", image);
			Assert.True(Module1.DoShow2D3DAxis);
			Assert.True(Get<TRGUIBool>(f2, "GUIBoolLockAR").GetVisible());
			Assert.True(Get<TRGUIBool>(f2, "GUIBoolUnitinPixel").GetVisible());
			// A hand-broken AutoDynValue line still gives a window.
			f2.Dispose();
			File.WriteAllText(fn, File.ReadAllText(fn).Replace("AutoDynValue=0.25", "AutoDynValue=abc"));
			f2 = new Form1(new string[0]);
			Assert.Equal(0.0, Module1.PourcAdaptLocal);
		}
		finally
		{
			f.Dispose();
			if (f2 != null) f2.Dispose();
			File.Delete(fn);
			Module1.Langue = 0;
			Parameters.PlugInsDir = "";
			Module1.PourcAdaptLocal = 0.0;
		}
	}

	[Fact]
	public void AListOfMoreThan16NamesIsSortedWithEachNameOnce()
	{
		string[] noms = new string[20];
		for (int i = 0; i < 20; i++)
			noms[i] = "f" + (239 + 7 * i % 20) + ".bmp";
		string[] tries = (string[])noms.Clone();
		Array.Sort(tries, StringComparer.Ordinal);
		TRGUIMultiStr mstr = new TRGUIMultiStr();
		mstr.Init(noms);
		string[] lus = new string[20];
		for (int i = 0; i < 20; i++)
		{
			mstr.SetPos(i);
			lus[i] = mstr.GetStringValue();
		}
		Assert.Equal(tries, lus);
	}

	[Fact]
	public void HoverListStacksOnTheSelectedEntry()
	{
		TRGUIMultiStr mstr = new TRGUIMultiStr();
		mstr.Setlengthmax(100);
		mstr.SetX(300);
		mstr.SetY(200);
		mstr.Init(new[] { "a", "b", "c", "d", "e" });
		TRGUIText[] rows = (TRGUIText[])typeof(TRGUIMultiStr).GetField("tabText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mstr);
		// The selected entry's row sits on the control's Y, fully opaque, the others faded.
		Assert.Equal(200, rows[0].Y);
		Assert.Equal(255, rows[0].GetAlpha());
		Assert.Equal(100, rows[1].GetAlpha());
		// The down arrow (30 px, 80 px left of X) steps to the next entry: the list follows.
		mstr.Draw(Graphics.FromImage(new Bitmap(400, 300)));
		mstr.DoMouseMove(235, 210);
		mstr.DoMouseDown(false);
		mstr.DoMouseUp();
		Assert.Equal("b", mstr.GetStringValue());
		Assert.Equal(185, rows[0].Y);
		Assert.Equal(200, rows[1].Y);
		Assert.Equal(255, rows[1].GetAlpha());
		Assert.Equal(100, rows[0].GetAlpha());
	}

	[Fact]
	public void TypedValueIsCommittedOnReturn()
	{
		TRGUINumericalSelection nud = new TRGUINumericalSelection();
		int changes = 0;
		nud.ACTIONVALCHANGED = delegate (int o) { changes++; };
		nud.Setlengthmax(100);
		nud.SetX(100);
		nud.SetY(50);
		nud.Init(5.0, 0.0, 100.0, 0, 1.0);
		changes = 0;
		Bitmap bmp = new Bitmap(400, 200);
		nud.Draw(Graphics.FromImage(bmp));
		// The value label starts 40 px right of the left edge (X - lengthmax / 2).
		nud.DoMouseMove(95, 58);
		nud.DoMouseDown(false);
		nud.DoMouseUp();
		foreach (char c in "\b4x2")
		{
			nud.DoKeyPress(new KeyPressEventArgs(c));
		}
		Assert.Equal(0, changes);
		nud.DoKeyUp(new KeyEventArgs(Keys.Return));
		Assert.Equal(42.0, nud.GetValue());
		Assert.Equal(1, changes);
		// The keyboard is given back: later keys change nothing.
		nud.DoKeyPress(new KeyPressEventArgs('7'));
		nud.DoKeyUp(new KeyEventArgs(Keys.Return));
		Assert.Equal(42.0, nud.GetValue());
	}
}
