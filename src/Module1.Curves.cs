using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

// Curves: reading, drawing, saving, lines bound to parameters (filled by the curves issue).
internal unsafe partial class Module1
{
	// Hooks of the data and display parts for curves: load a .cur/.csv/.txt into a slot (type 103),
	// save slot 0's curves to .cur/.csv, and the cursor text on a curve.
	internal static bool ChargerDataCurve(int slot, string fn) { throw new NotImplementedException(); }
	internal static bool SaveDataCurve(string fn) { throw new NotImplementedException(); }
	internal static string CursorInfoCurve(int slot, int W, int H) { throw new NotImplementedException(); }
	internal static bool dfo(PtS* a, string fn, bool b) { throw new NotImplementedException(); }
	internal static bool dfp(PtS* a, string fn) { throw new NotImplementedException(); }
	internal static bool dej(PtS* a, Bitmap pb) { throw new NotImplementedException(); }
	internal static bool def(PtS* a, Bitmap pb, Color col, double t, std.bm* _x, std.bm* _y) { throw new NotImplementedException(); }
	internal static bool deg(PtS* a, Bitmap pb, Color col, double t, double x) { throw new NotImplementedException(); }
	internal static bool dfg(PtS* a, double x, double xitv, double y, int tpen, Color col, string Id, string Name, int type, bool lockifexpert) { throw new NotImplementedException(); }
	internal static bool UpdateXline(PtS* GBP, PARAMMODULEOBJ POBJ) { throw new NotImplementedException(); }
	internal static bool UpdateFromXline(PARAMMODULEOBJ POBJ, PtS* GBP) { throw new NotImplementedException(); }
	internal static void SauvegardeCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A, bool notnew) { throw new NotImplementedException(); }
	internal static void SauvegardeCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A) { throw new NotImplementedException(); }
	internal static void SauvegardeForceDotCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A, bool notnew) { throw new NotImplementedException(); }
	internal static void SauvegardeForceDotCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity, int type, byte R, byte G, byte B, byte A) { throw new NotImplementedException(); }
}
