/*
 * Tests Module1's curve handling: reading .cur, .csv and .txt curve files into plot slots, saving
 * them back, and drawing a plot into a bitmap. The draw tests check the point's pixel, the cursor
 * readout and a draggable line tied to a parameter. Tests set the statics they need (plot size,
 * scale, offset, mouse, expert mode), and the asserts read the graphs held in slot 0 (GBP0) and
 * slot 1 (GBP1). Trace is the shared fixture, and the worked pixel numbers below rest on its
 * geometry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

// Every part keeps its state in Module1's statics, so test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class CurvesTests
{
	/// <summary>
	/// With null contenu nothing is written, so the path is left for a saver to create.
	/// </summary>
	static string Fichier(string nom, string contenu)
	{
		string fn = Path.Combine(Path.GetTempPath(), nom);
		if (contenu != null) File.WriteAllText(fn, contenu);
		return fn;
	}

	// A plot of one red curve from (0,0) to (10,10) in slot 0, drawn into 300x200 at scale 1.
	static Bitmap Trace()
	{
		// Reloads slot 0 and resets scale, offsets and display mode each time, so a test starting
		// here does not rely on statics left by an earlier test.
		Module1.WPB = 300; Module1.HPB = 200;
		Assert.True(Module1.ChargerDataCurve(0, Fichier("inecurve.csv", "0;0\n10;10\n")));
		Module1.GBP0->G.Courbes[0].col = Color.Red;
		Module1.GBP0->G.Courbes[0].type = 3;
		Module1.modeshow = 1;
		Module1.scale = Module1.scaleh = 1.0;
		Module1.decalX = Module1.decalY = 0;
		Bitmap bmp = new Bitmap(300, 200);
		Assert.True(Module1.DrawPlot(Module1.GBP0, bmp));
		return bmp;
	}

	static bool Rouge(Bitmap bmp, int x, int y)
	{
		Color c = bmp.GetPixel(x, y);
		// Only a strong red counts, so white or dark pixels never match.
		return c.R > 200 && c.G < 100 && c.B < 100;
	}

	[Fact]
	public void CurWrittenBySaversReadsBackInBothDecimalStyles()
	{
		string fn = Fichier("inecurves.cur", null);
		CultureInfo mem = Thread.CurrentThread.CurrentCulture;
		// Saved under fr-FR, numbers get a decimal comma, as the Contains assert shows; the load
		// then runs under the invariant culture and must still accept the comma.
		Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("fr-FR");
		std.bm x = std.bm.Nouveau(new List<double> { 0, 1.5, 3 });
		std.bm y = std.bm.Nouveau(new List<double> { 2, -1.25, 4 });
		// The first save passes false as its last argument and the later ones true; the read-back
		// finds every part in the one file.
		Module1.SauvegardeCUR(fn, &x, &y, 3, 255, 0, 0, 255, false);
		Module1.SauvegardeForceDotCUR(fn, 2.5, 10.0, 5.0, 1, 0, 0, 255, 255, true);
		IntPtr tx = Marshal.StringToHGlobalAnsi("pic");
		Module1.SauvegardeCUR(fn, (sbyte*)tx, 12.5, 0, 128, 0, 255, 0, 1.5, 2.5, true);
		Module1.SauvegardeCUR(fn, "Titre", true);
		Module1.SauvegardeCURXLegend(fn, "Temps", true, true);
		Module1.SauvegardeCURYLegend(fn, "Intensite", true, false);
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			Assert.Contains("1,5 -1,25", File.ReadAllText(fn));
			Assert.True(Module1.ChargerDataCurve(0, fn));
		}
		finally { Thread.CurrentThread.CurrentCulture = mem; }
		Assert.Equal(103, Module1.TypeData0);
		Graphe G = Module1.GBP0->G;
		Assert.Equal(2, G.Courbes.Count);
		Assert.Equal(new List<double> { 0, 1.5, 3 }, G.Courbes[0].X);
		Assert.Equal(new List<double> { 2, -1.25, 4 }, G.Courbes[0].Y);
		Assert.Equal(3, G.Courbes[0].type);
		Assert.Equal(Color.FromArgb(255, 255, 0, 0), G.Courbes[0].col);
		Assert.Equal(new List<double> { 8.75, 11.25, 10, 10, 10 }, G.Courbes[1].X);
		Assert.Equal(Color.FromArgb(255, 0, 0, 255), G.Courbes[1].col);
		Assert.Equal("pic", G.Textes[0].str);
		Assert.Equal(12.5, G.Textes[0].t);
		Assert.Equal(2.5, G.Textes[0].y);
		Assert.Equal("Titre", G.Titre);
		Assert.Equal("Temps", G.XLegend);
		Assert.Equal("Intensite", G.YLegend);
		Assert.True(G.xcenter);
		Assert.False(G.ycenter);
	}

	[Fact]
	public void CsvAndTxtReadAsPairsOfColumnsHeaderSkipped()
	{
		PtS* a = PtS.Nouveau();
		// The header row is skipped and each pair of columns is one curve, so t2;v2 is a second
		// curve; its empty cells in the last row leave it the single point 7.
		Assert.True(Module1.LoadCurve(a, Fichier("inecurve2.csv", "temps;val;t2;v2\n0;1,5;0;7\n2;3,5;;\n")));
		Assert.Equal(new List<double> { 1.5, 3.5 }, a->G.Courbes[0].Y);
		Assert.Equal(new List<double> { 7 }, a->G.Courbes[1].Y);
		Assert.True(Module1.LoadCurveCSV(a, Fichier("inecurve.txt", "0 1.5\n1\t2.5\n")));
		Assert.Equal(new List<double> { 0, 1 }, a->G.Courbes[0].X);
		Assert.False(Module1.LoadCurveCSV(a, Fichier("inecurve3.txt", "a b\n")));
		PtS.Liberer(a);
	}

	[Fact]
	public void SavedCurAndCsvReopenTheSameCurves()
	{
		// Two curves and a title in slot 0; each format is saved from there and reopened into slot
		// 1.
		Assert.True(Module1.ChargerDataCurve(0, Fichier("inecurve4.cur", "NEW\n2\n0\n0\n255\n255\n0 1\n2.5 3\nNEW\n4\n255\n0\n0\n128\n1 1\nNEWTITRE\nT\n")));
		foreach (string ext in new[] { ".cur", ".csv" })
		{
			string fn = Fichier("inecurvesave" + ext, null);
			Assert.True(Module1.SaveDataCurve(fn));
			Assert.True(Module1.ChargerDataCurve(1, fn));
			Graphe G0 = Module1.GBP0->G, G1 = Module1.GBP1->G;
			Assert.Equal(2, G1.Courbes.Count);
			Assert.Equal(G0.Courbes[0].X, G1.Courbes[0].X);
			Assert.Equal(G0.Courbes[0].Y, G1.Courbes[0].Y);
			Assert.Equal(G0.Courbes[1].Y, G1.Courbes[1].Y);
			// Only the .cur pass compares colour and title; the .csv pass compares numbers only.
			if (ext == ".cur")
			{
				Assert.Equal(G0.Courbes[1].col, G1.Courbes[1].col);
				Assert.Equal("T", G1.Titre);
			}
		}
	}

	[Fact]
	public void DejDrawsPointAtItsPixelWithZoomAndCursorReadsIt()
	{
		// Frame 70..280 x 30..155: (5,5) is at (175, 92.5).
		Bitmap bmp = Trace();
		Assert.True(Rouge(bmp, 175, 92));
		Module1.MouseX = 175; Module1.MouseY = 92;
		// Row 92 lies half a pixel above the point's 92.5 and y rises upward, so y reads a little
		// over 5.
		Assert.Equal("x = 5   y = 5.044", Module1.CursorInfoCurve(0, 300, 200));
		// Zoom 2 about (100, 50): (5,5) goes to (250, 135).
		Module1.scale = Module1.scaleh = 2.0;
		Module1.decalX = -100; Module1.decalY = -50;
		Module1.DrawPlot(Module1.GBP0, bmp);
		Assert.True(Rouge(bmp, 250, 135));
		// Redrawing into the same bitmap must wipe the earlier trace.
		Assert.False(Rouge(bmp, 175, 92));
	}

	[Fact]
	public void XlineDragChangesItsParameter()
	{
		PARAMMODULEOBJ p = new PARAMMODULEOBJ { Type = "Nud", Id = "seuil", Name = "Seuil", Value = "2", NUDXline = true, NUDmax = 10, NUDinc = 0.5, NUDnbdec = 1 };
		List<PARAMMODULEOBJ> tab = new List<PARAMMODULEOBJ> { p };
		Bitmap bmp = Trace();
		Assert.True(Module1.UpdateXline(Module1.GBP0, tab));
		Module1.DrawPlot(Module1.GBP0, bmp);
		// The line at 2 is at x = 70 + 21 * 2 = 112; dragged to 223 it reads 7.29, snapped to 7.5.
		Module1.MouseX = 113; Module1.MouseY = 100;
		// Grabbed at 113, one pixel from the line at 112.
		Assert.True(Module1.XlineMouseDown());
		Module1.MouseX = 223;
		Assert.True(Module1.XlineMouseMove(tab));
		Assert.True(Module1.XlineMouseUp());
		Assert.Equal(7.5, double.Parse(p.Value));
		// A line of an expert parameter stays locked outside expert mode.
		p.ExpertOnly = true;
		// Rebuilt so the line takes up ExpertOnly; it now sits at 70 + 21 * 7.5 = 227.5, beside
		// 228, so the refusal comes from the lock, not from distance.
		Module1.GBP0->G.Xlines.Clear();
		Module1.UpdateXline(Module1.GBP0, tab);
		Module1.ModeExpert = false;
		Module1.MouseX = 228;
		Assert.False(Module1.XlineMouseDown());
	}
}
