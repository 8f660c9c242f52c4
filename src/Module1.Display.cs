using System;
using System.Drawing;

// Colour table state of the display.
internal struct cLUT { public int Type; public int Min; public int Max; }

// Drawing data for the screen (filled by the display issue).
internal unsafe partial class Module1
{
	internal static bool dbs(cLUT* CLUT, ci* IMR, ci* IMG, ci* IMB) { throw new NotImplementedException(); }
	internal static bool Paint2D3DAxis(ref Graphics g, int fw, int fh) { throw new NotImplementedException(); }
	internal static string CursorInfo(int W, int H) { throw new NotImplementedException(); }
	internal static string GetInformationforFileData0() { throw new NotImplementedException(); }
	internal static bool InterpolationToShowINE() { throw new NotImplementedException(); }
	internal static bool InterpolationToShowINE(ci* IMR, ci* IMG, ci* IMB) { throw new NotImplementedException(); }
	internal static bool MinMaxNormalisation(ci* I, ci* R, int power, int tv, int tv2) { throw new NotImplementedException(); }
	internal static bool F3UCPourAffichage(cs* VOL, ci* IM, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scale, int fAcc) { throw new NotImplementedException(); }
	internal static bool F3UCPourAffichage(cs* VOL, ci* IMR, ci* IMG, ci* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scale, int fAcc) { throw new NotImplementedException(); }
	internal static bool F3UCPourAffichage(cs* VOL, ci* IM, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc, bool superqualityreduction) { throw new NotImplementedException(); }
	internal static bool F3UCPourAffichage(cs* VOL, ci* IMR, ci* IMG, ci* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc, bool superqualityreduction) { throw new NotImplementedException(); }
	internal static bool F2UCPourAffichage(ci* IR, ci* IG, ci* IB, ci* IMR, ci* IMG, ci* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double s, int fact) { throw new NotImplementedException(); }
	internal static bool F2UCPourAffichage(ci* IR, ci* IG, ci* IB, ci* IMR, ci* IMG, ci* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double sw, double sh, int fact, bool superqualityreduction) { throw new NotImplementedException(); }
}
