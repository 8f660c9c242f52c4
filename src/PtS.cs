using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace std
{
	// vector of double of the curve savers: a handle on the managed list of its values.
	internal struct bm
	{
		public IntPtr h;

		internal static bm Nouveau(List<double> v)
		{
			bm b;
			b.h = GCHandle.ToIntPtr(GCHandle.Alloc(v));
			return b;
		}
		internal List<double> V { get { return (List<double>)GCHandle.FromIntPtr(h).Target; } }
		internal void Liberer() { GCHandle.FromIntPtr(h).Free(); }
	}
}

// Curve plot: a handle on its managed content (Graphe), allocated in unmanaged memory so that
// the slots and the helpers pass it as PtS*.
internal unsafe struct PtS
{
	public IntPtr h;

	internal static PtS* Nouveau()
	{
		PtS* a = (PtS*)Marshal.AllocHGlobal(sizeof(PtS));
		a->h = GCHandle.ToIntPtr(GCHandle.Alloc(new Graphe()));
		return a;
	}
	internal static void Liberer(PtS* a)
	{
		GCHandle.FromIntPtr(a->h).Free();
		Marshal.FreeHGlobal((IntPtr)a);
	}
	internal Graphe G { get { return (Graphe)GCHandle.FromIntPtr(h).Target; } }
}

// One NEW record of a .cur: a polyline (a cross is a NEW record of five points: left, right,
// centre, top, bottom) with its trace type (the pen width) and colour.
internal class Courbe
{
	public List<double> X = new List<double>();
	public List<double> Y = new List<double>();
	public int type = 2;
	public Color col = Color.Black;
}

// One NEWTEXT record: size, colour, type, position in data units and the text.
internal class Texte
{
	public double t;
	public Color col;
	public int type;
	public double x, y;
	public string str;
}

// A vertical line added by AddPlotXline, bound to a plugin parameter by its Id.
internal class Xline
{
	public double x, xitv, y;
	public int tpen;
	public Color col;
	public string Id, Name;
	public int type;
	public bool lockifexpert;
}

internal class Graphe
{
	public List<Courbe> Courbes = new List<Courbe>();
	public List<Texte> Textes = new List<Texte>();
	public List<Xline> Xlines = new List<Xline>();
	public string Titre = "", XLegend = "", YLegend = "";
	public bool xcenter, ycenter;
	// Size of the plot as an image (its slot's WIM, HIM), 0 for the bitmap's size.
	public int W, H;
	// Mapping of the last DrawPlot (pixel = a * value + b) and its frame in the bitmap.
	public double ax = 1, bx, ay = 1, by;
	public RectangleF cadre;
}
