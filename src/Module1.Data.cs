using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

// Loading and saving data in the two slots (filled by the data issue).
internal unsafe partial class Module1
{
	internal static bool ChargerData0(string fn) { throw new NotImplementedException(); }
	internal static bool ChargerData1(string fn) { throw new NotImplementedException(); }
	internal static bool ChargerData1IfNew(BitmapSource img) { throw new NotImplementedException(); }
	internal static bool LoadBitmapData0INE(Bitmap bmp) { throw new NotImplementedException(); }
	internal static bool SaveData(string fn) { throw new NotImplementedException(); }
	internal static bool SaveData(string fn, string TypeIN) { throw new NotImplementedException(); }
	internal static bool LoadF2CX_2(string fn, cm* I) { throw new NotImplementedException(); }
	internal static bool LoadRGBF2UC_2(string fn, ci* IR, ci* IG, ci* IB, ci* I) { throw new NotImplementedException(); }
	internal static bool SaveRGBF2UC_2(ci* IR, ci* IG, ci* IB, string fn) { throw new NotImplementedException(); }
	internal static bool BmpToF2UC(Bitmap bmp, ci* IM, ci* IR, ci* IG, ci* IB) { throw new NotImplementedException(); }
	internal static bool BmpToV2UC(Bitmap bmp, bs* IM, bs* IR, bs* IG, bs* IB) { throw new NotImplementedException(); }
	internal static int* BmpToI(Bitmap bmp, int* W, int* H) { throw new NotImplementedException(); }
	internal static Bitmap V2UCToBmp(bs* TR, bs* TG, bs* TB) { throw new NotImplementedException(); }
	internal static bool V2UCToBmp(bs* TR, bs* TG, bs* TB, string fnOUT) { throw new NotImplementedException(); }
	internal static Bitmap F2UCToBmp(ci* TR, ci* TG, ci* TB) { throw new NotImplementedException(); }
	internal static Bitmap F2UCToBmp(ci* TR) { throw new NotImplementedException(); }
}
