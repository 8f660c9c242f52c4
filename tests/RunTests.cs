using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using INE;
using Xunit;
using static Form1Access;

// Running the stand-in plugin Seuillage from the window: execute, history, preview, export.
public unsafe class RunTests
{
	// A grey 8 x 4 BMP whose pixel i has the level 8 * i.
	static string MakeImage()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inetest_run");
		Directory.CreateDirectory(dir);
		string fn = Path.Combine(dir, "gris.bmp");
		Bitmap bmp = new Bitmap(8, 4, PixelFormat.Format24bppRgb);
		for (int i = 0; i < 32; i++)
			bmp.SetPixel(i % 8, i / 8, Color.FromArgb(8 * i, 8 * i, 8 * i));
		using (FileStream fs = new FileStream(fn, FileMode.Create))
			bmp.Save(fs, ImageFormat.Bmp);
		return fn;
	}

	// The window with the image open and Seuillage chosen at the given threshold, as a user gets
	// it; the parameters saved by an earlier test are dropped first.
	static Form1 OpenWithSeuillage(double seuil)
	{
		Form1 f = new Form1(new string[0]);
		// The window's handle, which the plugin's output lines are sent to.
		IntPtr h = f.Handle;
		Call(f, "TRGUIButStartAction", 0);
		Call(f, "OuvrirAction", MakeImage());
		File.Delete(Path.Combine(Parameters.GetPlugInsDir(), "Seuillage", "SeuillagePAR.xml"));
		Choose(f);
		SetSeuil(f, seuil);
		return f;
	}

	static void Choose(Form1 f, string name = "Seuillage")
	{
		List<HEADERMODULEOBJ> tab = Get<List<HEADERMODULEOBJ>>(f, "tabHeaderModules");
		Call(f, "UpdatePOSHeaderModules", tab.FindIndex(hd => hd.Name == name));
		Call(f, "TRGUIShowModuleParamAction", 0);
	}

	static void SetSeuil(Form1 f, double seuil)
	{
		TRGUI gui = Get<List<TRGUI>>(f, "tabTRGUIModule").Find(g => g.GetId() == "seuil");
		((TRGUINumericalSelection)gui).SetValue(seuil);
	}

	// Lets the window's timer poll the plugin until done says so.
	static void Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(sw.ElapsedMilliseconds < 30000, "the plugin gave no result");
			Application.DoEvents();
			Thread.Sleep(50);
		}
		Application.DoEvents();
	}

	static void Execute(Form1 f)
	{
		f.TRGUIButExecuteAction(0);
		Until(() => !Module1.procExecute);
		// Its last output lines reach the window before the window goes.
		Get<Process>(f, "proc").WaitForExit();
	}

	static byte[] Values(F2UC* IM)
	{
		byte[] v = new byte[IM->W * IM->H];
		for (int i = 0; i < v.Length; i++)
			v[i] = IM->V[i];
		return v;
	}

	static byte[] Seuil(int seuil)
	{
		byte[] v = new byte[32];
		for (int i = 0; i < 32; i++)
			v[i] = (byte)(8 * i >= seuil ? 255 : 0);
		return v;
	}

	[Fact]
	public void ExecuteReplacesData0ByTheResultAddsAStepAndOffersItsExport()
	{
		using Form1 f = OpenWithSeuillage(100);

		Execute(f);

		Assert.Equal(Seuil(100), Values(Module1.IM0));
		Assert.Equal(2, Get<List<string>>(f, "Historique").Count);
		Assert.Equal("Seuillage (step 1).", Get<List<string>>(f, "HistoriqueDesc")[1]);
		Assert.Equal(1, Get<int>(f, "posHistorique"));
		Assert.True(Get<TRGUIRoundButton>(f, "GUIButExport").GetVisible());
		string fn = Path.Combine(Path.GetTempPath(), "inetest_run", "export.csv");
		Assert.True(f.ExporterData(fn));
		Assert.Contains("objet;100;19;32;", File.ReadAllText(fn));
	}

	[Fact]
	public void UndoAndRedoWalkTheStepsAndARunAfterUndoDropsTheLaterOnes()
	{
		using Form1 f = OpenWithSeuillage(100);
		Execute(f);
		// The second run works on the first one's result.
		Choose(f);
		((TRGUIBool)Get<List<TRGUI>>(f, "tabTRGUIModule").Find(g => g.GetId() == "inverse")).SetValue(true);
		Execute(f);
		Assert.Equal(Array.ConvertAll(Seuil(100), v => (byte)(255 - v)), Values(Module1.IM0));

		// Each result is kept under its own name: step 1 still holds the first run's result.
		Call(f, "TRGUIButUndoAction", 0);
		Assert.Equal(Seuil(100), Values(Module1.IM0));
		Call(f, "TRGUIButUndoAction", 0);
		Assert.Equal(72, Module1.IM0->V[9]);
		Assert.False(Get<TRGUIRoundButton>(f, "GUIButUndo").GetVisible());
		Call(f, "TRGUIButRedoAction", 0);
		Assert.Equal(Seuil(100), Values(Module1.IM0));
		Assert.True(Get<TRGUIRoundButton>(f, "GUIButRedo").GetVisible());

		Choose(f);
		Execute(f);
		Assert.Equal(3, Get<List<string>>(f, "Historique").Count);
		Assert.False(Get<TRGUIRoundButton>(f, "GUIButRedo").GetVisible());
	}

	[Fact]
	public void PreviewLoadsPREVIntoSlot1BesideTheImageFollowsAParameterAndShowsThePluginOutput()
	{
		using Form1 f = OpenWithSeuillage(100);

		Get<TRGUIBool>(f, "GUIBoolPreview").SetValue(true);
		Until(() => Module1.TypeData1 != -1);

		Assert.Equal(Seuil(100), Values(Module1.IM1));
		Assert.Equal(3, Module1.modeshow);
		Assert.Equal(72, Module1.IM0->V[9]);
		IntPtr prev = (IntPtr)Module1.IM1;
		SetSeuil(f, 150);
		Until(() => (IntPtr)Module1.IM1 != prev);
		Assert.Equal(Seuil(150), Values(Module1.IM1));
		Get<Process>(f, "proc").WaitForExit();
		Until(() => Get<TRGUIText>(f, "GUITextOutModule").GetStr() == "[Seuillage output]  Seuillage: 13 pixels over the threshold, written to PREV.bmp");
		Get<TRGUIBool>(f, "GUIBoolPreview").SetValue(false);
	}

	[Fact]
	public void BackToThePluginListTheDrawingEnds()
	{
		using Form1 f = OpenWithSeuillage(100);
		Choose(f, "Seuillage dessin");
		// It starts with the pen "M", the first of its marks.
		Assert.True(Get<DrawOnPictureBox>(f, "DrawOnPB").EnableDraw);
		Assert.Equal(1, Get<DrawOnPictureBox>(f, "DrawOnPB").TypeMark);

		Call(f, "TRGUIShowFonctionAction", 0);

		Assert.Equal(0, Module1.OnPictureDrawMode);
		Assert.False(Get<DrawOnPictureBox>(f, "DrawOnPB").EnableDraw);
		Assert.False(Get<TRGUIRoundButtonFonction>(f, "GUIRbtFDrawOnPBSketch").GetVisible());
	}
}
