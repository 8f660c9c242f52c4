using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

// Curves: reading, drawing, saving, lines bound to parameters.
internal unsafe partial class Module1
{
	// Margins of the plot frame in the bitmap at scale 1 (tick labels and legends go there).
	const int MargeG = 70, MargeD = 20, MargeH = 30, MargeB = 45;

	// Colours given to the curves of a .csv/.txt, in column order.
	static readonly Color[] CouleursCourbes = { Color.Black, Color.Red, Color.Blue, Color.Green, Color.DarkOrange, Color.Purple };

	// Line of a plot being dragged (slot 0 or 1), null when none.
	internal static Xline XlineDrag;
	internal static int XlineDragSlot;

	// Hooks of the data and display parts for curves: load a .cur/.csv/.txt into a slot (type 103),
	// save slot 0's curves to .cur/.csv, and the cursor text on a curve.
	internal static bool ChargerDataCurve(int slot, string fn)
	{
		PtS* a = PtS.Nouveau();
		bool ok;
		if (Path.GetExtension(fn).ToLower() == ".txt")
			ok = LoadCurveCSV(a, fn);
		else
			ok = LoadCurve(a, fn);
		if (!ok)
		{
			PtS.Liberer(a);
			return false;
		}
		// The slot's previous data is freed; the plot's size as an image is the view's, so that a
		// zoom of one shows it over the whole view and a fit shows it as an image would be.
		a->G.W = WPB; a->G.H = HPB;
		if (slot == 0)
		{
			if (GBP0 != null) PtS.Liberer(GBP0);
			PoserData(0, 103, WPB, HPB, 1, false, null, null, null, null);
			GBP0 = a;
		}
		else
		{
			if (GBP1 != null) PtS.Liberer(GBP1);
			PoserData(1, 103, WPB, HPB, 1, false, null, null, null, null);
			GBP1 = a;
		}
		return true;
	}

	internal static bool SaveDataCurve(string fn)
	{
		if (GBP0 == null) return false;
		Graphe G = GBP0->G;
		bool dot = MemHeaderModulesForceDecimalDotCUR;
		try
		{
			StreamWriter sw = new StreamWriter(fn, false);
			if (Path.GetExtension(fn).ToLower() == ".csv")
			{
				// Curves side by side, one x;y pair of columns each; shorter curves leave empty cells.
				CultureInfo ci = dot ? CultureInfo.CreateSpecificCulture("en-EN") : CultureInfo.CurrentCulture;
				int n = 0;
				foreach (Courbe c in G.Courbes) n = Math.Max(n, c.X.Count);
				for (int i = 0; i < n; i++)
				{
					string str = "";
					for (int k = 0; k < G.Courbes.Count; k++)
					{
						Courbe c = G.Courbes[k];
						if (k > 0) str += ";";
						if (i < c.X.Count) str += c.X[i].ToString(ci) + ";" + c.Y[i].ToString(ci);
						else str += ";";
					}
					sw.WriteLine(str);
				}
				sw.Close();
				return true;
			}
			foreach (Courbe c in G.Courbes)
			{
				std.bm x = std.bm.Nouveau(c.X);
				std.bm y = std.bm.Nouveau(c.Y);
				if (dot) SauvegardeForceDotCUR(sw, &x, &y, c.type, c.col.R, c.col.G, c.col.B, c.col.A);
				else SauvegardeCUR(sw, &x, &y, c.type, c.col.R, c.col.G, c.col.B, c.col.A);
				x.Liberer(); y.Liberer();
			}
			foreach (Texte t in G.Textes)
			{
				IntPtr tx = Marshal.StringToHGlobalAnsi(t.str);
				if (dot) SauvegardeForceDotCUR(sw, (sbyte*)tx, t.t, t.col.R, t.col.G, t.col.B, t.col.A, t.type, t.x, t.y);
				else SauvegardeCUR(sw, (sbyte*)tx, t.t, t.col.R, t.col.G, t.col.B, t.col.A, t.type, t.x, t.y);
				Marshal.FreeHGlobal(tx);
			}
			if (G.Titre != "") SauvegardeCUR(sw, G.Titre);
			if (G.XLegend != "") SauvegardeCURXLegend(sw, G.XLegend, G.xcenter);
			if (G.YLegend != "") SauvegardeCURYLegend(sw, G.YLegend, G.ycenter);
			sw.Close();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	// x and y under the mouse on the plot of the slot, in the units of its legends.
	internal static string CursorInfoCurve(int slot, int W, int H)
	{
		PtS* a = slot == 0 ? GBP0 : GBP1;
		if (a == null) return "";
		Graphe G = a->G;
		double x = (GraphicCorrectMouseX(slot + 1) - G.bx) / G.ax;
		double y = (MouseY - G.by) / G.ay;
		string xn = G.XLegend != "" ? G.XLegend : "x";
		string yn = G.YLegend != "" ? G.YLegend : "y";
		return xn + " = " + x.ToString("G5") + "   " + yn + " = " + y.ToString("G5");
	}

	/// <summary>
	/// Reads the records of a .cur: NEW (type, R, G, B, A, then "x y" points up to the next
	/// marker), NEWTEXT (size, R, G, B, A, type, "x y", text), and the title and legends through
	/// LectureXYLEGENDTITRECUR. Numbers are read in both decimal styles. b adds the file to the
	/// plot; false empties the plot first. False when the file cannot be read or holds no curve.
	/// </summary>
	internal static bool LoadCurve(PtS* a, string fn, bool b)
	{
		string[] l;
		try
		{
			l = File.ReadAllLines(fn);
		}
		catch (Exception)
		{
			return false;
		}
		Graphe G = a->G;
		if (!b)
		{
			G.Courbes.Clear();
			G.Textes.Clear();
			G.Titre = G.XLegend = G.YLegend = "";
		}
		int i = 0;
		while (i < l.Length)
		{
			if (l[i] == "NEW" && i + 5 < l.Length)
			{
				Courbe c = new Courbe();
				c.type = GetIntFromStr(l[i + 1]);
				c.col = Color.FromArgb(GetIntFromStr(l[i + 5]), GetIntFromStr(l[i + 2]), GetIntFromStr(l[i + 3]), GetIntFromStr(l[i + 4]));
				i += 6;
				while (i < l.Length && !l[i].StartsWith("NEW"))
				{
					string[] s = l[i].Split(' ');
					if (s.Length == 2)
					{
						c.X.Add(GetDoubleFromStr(s[0]));
						c.Y.Add(GetDoubleFromStr(s[1]));
					}
					i++;
				}
				G.Courbes.Add(c);
				continue;
			}
			if (l[i] == "NEWTEXT" && i + 8 < l.Length)
			{
				Texte t = new Texte();
				t.t = GetDoubleFromStr(l[i + 1]);
				t.col = Color.FromArgb(GetIntFromStr(l[i + 5]), GetIntFromStr(l[i + 2]), GetIntFromStr(l[i + 3]), GetIntFromStr(l[i + 4]));
				t.type = GetIntFromStr(l[i + 6]);
				string[] s = l[i + 7].Split(' ');
				t.x = GetDoubleFromStr(s[0]);
				if (s.Length > 1) t.y = GetDoubleFromStr(s[1]);
				t.str = l[i + 8];
				G.Textes.Add(t);
				i += 9;
				continue;
			}
			i++;
		}
		bool xc = G.xcenter, yc = G.ycenter;
		LectureXYLEGENDTITRECUR(fn, ref G.Titre, ref G.XLegend, ref G.YLegend, &xc, &yc);
		G.xcenter = xc; G.ycenter = yc;
		return G.Courbes.Count > 0;
	}

	/// <summary>
	/// Reads a .csv or a curve .txt: pairs of columns x, y, one curve a pair, separated by ';', a
	/// tab, spaces or ',' (in that order of preference). Cells that are not numbers (a header) are
	/// skipped; both decimal styles are read.
	/// </summary>
	internal static bool LoadCurveCSV(PtS* a, string fn)
	{
		string[] l;
		try
		{
			l = File.ReadAllLines(fn);
		}
		catch (Exception)
		{
			return false;
		}
		Graphe G = a->G;
		G.Courbes.Clear();
		G.Textes.Clear();
		foreach (string line in l)
		{
			string[] s;
			if (line.Contains(";")) s = line.Split(';');
			else if (line.Contains("\t")) s = line.Split('\t');
			else if (line.Trim().Contains(" ")) s = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			else s = line.Split(',');
			for (int k = 0; k + 1 < s.Length; k += 2)
			{
				double x, y;
				if (!double.TryParse(s[k].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out x)) continue;
				if (!double.TryParse(s[k + 1].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out y)) continue;
				while (G.Courbes.Count <= k / 2)
				{
					Courbe c = new Courbe();
					c.col = CouleursCourbes[G.Courbes.Count % CouleursCourbes.Length];
					G.Courbes.Add(c);
				}
				G.Courbes[k / 2].X.Add(x);
				G.Courbes[k / 2].Y.Add(y);
			}
		}
		return G.Courbes.Count > 0;
	}

	// Step of the graduations: 1, 2 or 5 times a power of ten, about n steps over the range.
	static double PasGraduation(double range, double n)
	{
		double p = range / Math.Max(n, 1.0);
		double m = Math.Pow(10.0, Math.Floor(Math.Log10(p)));
		if (p / m > 5) return 10 * m;
		if (p / m > 2) return 5 * m;
		if (p / m > 1) return 2 * m;
		return m;
	}

	/// <summary>
	/// Draws the plot into the bitmap: the data fill the frame (the plot's size as an image, less
	/// its margins) at scale 1, and the frame is placed by scale, scaleh, decalX and decalY as an image is, so zoom
	/// and pan act on it. The axes, graduated for the part in view, stay at the edges of the
	/// visible frame, with the title above and the legends beside them.
	/// </summary>
	internal static bool DrawPlot(PtS* a, Bitmap pb)
	{
		if (!ClearPlot(a, pb)) return false;
		Graphe G = a->G;
		int W = pb.Width, H = pb.Height;
		double xmin = double.MaxValue, xmax = double.MinValue, ymin = double.MaxValue, ymax = double.MinValue;
		foreach (Courbe c in G.Courbes)
		{
			for (int i = 0; i < c.X.Count; i++)
			{
				xmin = Math.Min(xmin, c.X[i]); xmax = Math.Max(xmax, c.X[i]);
				ymin = Math.Min(ymin, c.Y[i]); ymax = Math.Max(ymax, c.Y[i]);
			}
		}
		if (xmin > xmax) { xmin = 0; xmax = 1; ymin = 0; ymax = 1; }
		if (xmax == xmin) { xmin -= 1; xmax += 1; }
		if (ymax == ymin) { ymin -= 1; ymax += 1; }
		double dy = (ymax - ymin) * 0.05;
		ymin -= dy; ymax += dy;
		// The plot as an image has its slot's size (the bitmap's when none).
		double fw = (G.W > 0 ? G.W : W) - MargeG - MargeD, fh = (G.H > 0 ? G.H : H) - MargeH - MargeB;
		if (fw < 10 || fh < 10) return true;
		G.ax = fw / (xmax - xmin) * scale;
		G.bx = (MargeG - xmin * fw / (xmax - xmin)) * scale + decalX;
		G.ay = -fh / (ymax - ymin) * scaleh;
		G.by = (MargeH + fh + ymin * fh / (ymax - ymin)) * scaleh + decalY;
		float l = (float)Math.Max(MargeG, MargeG * scale + decalX);
		float r = (float)Math.Min(W - MargeD, (MargeG + fw) * scale + decalX);
		float t = (float)Math.Max(MargeH, MargeH * scaleh + decalY);
		float bo = (float)Math.Min(H - MargeB, (MargeH + fh) * scaleh + decalY);
		if (r - l < 2 || bo - t < 2) return true;
		G.cadre = new RectangleF(l, t, r - l, bo - t);

		Graphics g = Graphics.FromImage(pb);
		g.SmoothingMode = SmoothingMode.AntiAlias;
		Font ft = new Font(FontFamily.GenericSansSerif, 8);
		Pen pgrid = new Pen(Color.FromArgb(225, 225, 225), 1);
		StringFormat sfc = new StringFormat();
		sfc.Alignment = StringAlignment.Center;
		StringFormat sfr = new StringFormat();
		sfr.Alignment = StringAlignment.Far;
		sfr.LineAlignment = StringAlignment.Center;

		// Graduations of the part in view, with a light grid.
		double xa = (l - G.bx) / G.ax, xb = (r - G.bx) / G.ax;
		double pas = PasGraduation(xb - xa, (r - l) / 80.0);
		for (double v = Math.Ceiling(xa / pas - 1e-3) * pas; v <= xb + pas * 1e-3; v += pas)
		{
			float px = (float)(G.ax * v + G.bx);
			g.DrawLine(pgrid, px, t, px, bo);
			g.DrawLine(Pens.Black, px, bo, px, bo + 4);
			g.DrawString((Math.Abs(v) < pas * 1e-9 ? 0 : v).ToString("G6"), ft, Brushes.Black, px, bo + 5, sfc);
		}
		double ya = (bo - G.by) / G.ay, yb = (t - G.by) / G.ay;
		pas = PasGraduation(yb - ya, (bo - t) / 40.0);
		for (double v = Math.Ceiling(ya / pas - 1e-3) * pas; v <= yb + pas * 1e-3; v += pas)
		{
			float py = (float)(G.ay * v + G.by);
			g.DrawLine(pgrid, l, py, r, py);
			g.DrawLine(Pens.Black, l - 4, py, l, py);
			g.DrawString((Math.Abs(v) < pas * 1e-9 ? 0 : v).ToString("G6"), ft, Brushes.Black, l - 5, py, sfr);
		}

		foreach (Courbe c in G.Courbes)
		{
			std.bm x = std.bm.Nouveau(c.X);
			std.bm y = std.bm.Nouveau(c.Y);
			DrawPlotCurve(a, pb, c.col, c.type, &x, &y);
			x.Liberer(); y.Liberer();
		}
		g.SetClip(G.cadre);
		foreach (Texte tx in G.Textes)
		{
			Font ftx = new Font(FontFamily.GenericSansSerif, (float)tx.t);
			g.DrawString(tx.str, ftx, new SolidBrush(tx.col), (float)(G.ax * tx.x + G.bx), (float)(G.ay * tx.y + G.by));
		}
		foreach (Xline xl in G.Xlines)
		{
			DrawPlotXline(a, pb, xl.col, xl.type == 0 ? xl.tpen : -xl.tpen, xl.x);
			float ly = xl.y >= 0 ? (float)(G.ay * xl.y + G.by) : t + 2;
			g.DrawString(xl.Name, ft, new SolidBrush(xl.col), (float)(G.ax * xl.x + G.bx) + 3, ly);
		}
		g.ResetClip();
		g.DrawRectangle(Pens.Black, l, t, r - l, bo - t);

		Font ftt = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
		g.DrawString(G.Titre, ftt, Brushes.Black, (l + r) / 2, Math.Max(2, t - 22), sfc);
		if (G.xcenter)
			g.DrawString(G.XLegend, ft, Brushes.Black, (l + r) / 2, bo + 22, sfc);
		else
			g.DrawString(G.XLegend, ft, Brushes.Black, r, bo + 22, new StringFormat { Alignment = StringAlignment.Far });
		if (G.ycenter)
		{
			g.TranslateTransform(Math.Max(2, l - MargeG + 2), (t + bo) / 2);
			g.RotateTransform(-90);
			g.DrawString(G.YLegend, ft, Brushes.Black, 0, 0, sfc);
			g.ResetTransform();
		}
		else
			g.DrawString(G.YLegend, ft, Brushes.Black, Math.Max(2, l - MargeG + 2), Math.Max(2, t - 16));
		g.Dispose();
		return true;
	}

	/// <summary>
	/// Draws one curve with the mapping of the last DrawPlot, clipped to its frame: a polyline of
	/// pen width t (at least 1).
	/// </summary>
	internal static bool DrawPlotCurve(PtS* a, Bitmap pb, Color col, double t, std.bm* _x, std.bm* _y)
	{
		Graphe G = a->G;
		List<double> X = _x->V, Y = _y->V;
		int n = Math.Min(X.Count, Y.Count);
		if (n == 0) return false;
		PointF[] pts = new PointF[n];
		for (int i = 0; i < n; i++)
			pts[i] = new PointF((float)(G.ax * X[i] + G.bx), (float)(G.ay * Y[i] + G.by));
		Graphics g = Graphics.FromImage(pb);
		g.SmoothingMode = SmoothingMode.AntiAlias;
		g.SetClip(G.cadre);
		Pen p = new Pen(col, (float)Math.Max(1.0, Math.Abs(t)));
		if (n == 1)
			g.FillRectangle(new SolidBrush(col), pts[0].X - p.Width / 2, pts[0].Y - p.Width / 2, p.Width, p.Width);
		else
			g.DrawLines(p, pts);
		g.Dispose();
		return true;
	}

	/// <summary>
	/// Draws a vertical mark at x over the height of the frame; a negative width draws it dashed.
	/// </summary>
	internal static bool DrawPlotXline(PtS* a, Bitmap pb, Color col, double t, double x)
	{
		Graphe G = a->G;
		float px = (float)(G.ax * x + G.bx);
		Graphics g = Graphics.FromImage(pb);
		g.SetClip(G.cadre);
		Pen p = new Pen(col, (float)Math.Max(1.0, Math.Abs(t)));
		if (t < 0) p.DashStyle = DashStyle.Dash;
		g.DrawLine(p, px, G.cadre.Top, px, G.cadre.Bottom);
		g.Dispose();
		return true;
	}

	/// <summary>
	/// Adds a vertical line to the plot, or replaces the line of the same Id: x its position,
	/// xitv the step its drag snaps to (none when not positive), y the height of its name (top of
	/// the frame when negative), type 0 solid or else dashed. A line with lockifexpert is not
	/// dragged outside expert mode.
	/// </summary>
	internal static bool AddPlotXline(PtS* a, double x, double xitv, double y, int tpen, Color col, string Id, string Name, int type, bool lockifexpert)
	{
		Graphe G = a->G;
		G.Xlines.RemoveAll(l => l.Id == Id);
		Xline xl = new Xline();
		xl.x = x; xl.xitv = xitv; xl.y = y; xl.tpen = tpen; xl.col = col;
		xl.Id = Id; xl.Name = Name; xl.type = type; xl.lockifexpert = lockifexpert;
		G.Xlines.Add(xl);
		return true;
	}

	// Shows a parameter flagged NUDXline as a line at its value; true when the line moved.
	internal static bool UpdateXline(PtS* GBP, PARAMMODULEOBJ POBJ)
	{
		if (GBP == null || !POBJ.NUDXline) return false;
		double x = ConvertToDouble(POBJ.Value);
		Xline xl = GBP->G.Xlines.Find(l => l.Id == POBJ.Id);
		if (xl != null && xl.x == x) return false;
		return AddPlotXline(GBP, x, POBJ.NUDinc, -1.0, 2, Color.OrangeRed, POBJ.Id, POBJ.Name, 0, POBJ.ExpertOnly);
	}

	// Puts the position of the parameter's line into its value, within its bounds and decimals;
	// true when the value changed.
	internal static bool UpdateFromXline(PARAMMODULEOBJ POBJ, PtS* GBP)
	{
		if (GBP == null || !POBJ.NUDXline) return false;
		Xline xl = GBP->G.Xlines.Find(l => l.Id == POBJ.Id);
		if (xl == null) return false;
		xl.x = Math.Round(Math.Min(Math.Max(xl.x, POBJ.NUDmin), POBJ.NUDmax), POBJ.NUDnbdec);
		string v = xl.x.ToString();
		if (v == POBJ.Value) return false;
		POBJ.Value = v;
		return true;
	}

	// Starts the drag of a line of the plot under the mouse (within 5 pixels); true when one is
	// taken.
	internal static bool XlineMouseDown()
	{
		for (int slot = 0; slot < 2; slot++)
		{
			PtS* a = slot == 0 ? GBP0 : GBP1;
			if (a == null || !MouseIsOnGraphic(slot + 1) || (slot == 0 ? TypeData0 : TypeData1) != 103) continue;
			Graphe G = a->G;
			int mx = GraphicCorrectMouseX(slot + 1);
			foreach (Xline xl in G.Xlines)
			{
				if (xl.lockifexpert && !ModeExpert) continue;
				if (Math.Abs(G.ax * xl.x + G.bx - mx) <= 5 && MouseY >= G.cadre.Top && MouseY <= G.cadre.Bottom)
				{
					XlineDrag = xl;
					XlineDragSlot = slot;
					return true;
				}
			}
		}
		return false;
	}

	// Moves the dragged line to the mouse and its value into the parameters; true while dragging.
	internal static bool XlineMouseMove(List<PARAMMODULEOBJ> tabPOBJ)
	{
		if (XlineDrag == null) return false;
		PtS* a = XlineDragSlot == 0 ? GBP0 : GBP1;
		Graphe G = a->G;
		double x = (GraphicCorrectMouseX(XlineDragSlot + 1) - G.bx) / G.ax;
		if (XlineDrag.xitv > 0) x = Math.Round(x / XlineDrag.xitv) * XlineDrag.xitv;
		XlineDrag.x = x;
		UpdateFromXline(tabPOBJ, a);
		return true;
	}

	// Ends the drag of a line; true when one was dragged.
	internal static bool XlineMouseUp()
	{
		bool b = XlineDrag != null;
		XlineDrag = null;
		return b;
	}

	/// <summary>
	/// Curve record as the cross savers write it: NEW, the trace type (0 written as 1), R, G, B,
	/// A, then one "x y" line a point in the current culture. notnew appends.
	/// </summary>
	internal static void SauvegardeCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A, bool notnew)
	{
		StreamWriter FileOut = new StreamWriter(fn, notnew);
		SauvegardeCUR(FileOut, tabMinute, tabIntensity, type, R, G, B, A);
		FileOut.Close();
	}

	internal static void SauvegardeCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A)
	{
		SauvegardeCUR(sw, tabMinute, tabIntensity, type, R, G, B, A, CultureInfo.CurrentCulture);
	}

	// The same record with the points in the en-EN culture (decimal dot).
	internal static void SauvegardeForceDotCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A, bool notnew)
	{
		StreamWriter FileOut = new StreamWriter(fn, notnew);
		SauvegardeForceDotCUR(FileOut, tabMinute, tabIntensity, type, R, G, B, A);
		FileOut.Close();
	}

	internal static void SauvegardeForceDotCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A)
	{
		SauvegardeCUR(sw, tabMinute, tabIntensity, type, R, G, B, A, CultureInfo.CreateSpecificCulture("en-EN"));
	}

	static void SauvegardeCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A, CultureInfo ci)
	{
		sw.WriteLine("NEW");
		int _t = type == 0 ? 1 : type;
		sw.WriteLine(_t);
		sw.WriteLine(R);
		sw.WriteLine(G);
		sw.WriteLine(B);
		sw.WriteLine(A);
		List<double> X = tabMinute->V, Y = tabIntensity->V;
		for (int i = 0; i < X.Count && i < Y.Count; i++)
			sw.WriteLine(X[i].ToString(ci) + " " + Y[i].ToString(ci));
	}
}
