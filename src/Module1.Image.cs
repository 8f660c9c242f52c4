/*
 * Writes curve and cross-marker records as text, returns numeric format codes for the array types,
 * converts colours to and from a level-plus-factors form, does 0–255 tone arithmetic, builds three
 * colour lookup tables, and moves images between files, Bitmaps and channel arrays. The text
 * writers come in two forms: overloads taking a file name open and close their own StreamWriter,
 * while StreamWriter overloads leave the writer open so the caller can chain several records into
 * one stream. Load and save wrappers turn any exception into a false result. The display routines
 * fill three channel images from a volume or plane, then pass them to ApplyLUT.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

internal partial class Module1
{
	/// <summary>
	/// Writes a cross marker as "NEW", the trace type, four colour bytes, then five "x y" lines:
	/// left, right, centre, top and bottom around (Minute, Intensity). Example: crosssizeX 2,
	/// crosssizeY 4, Minute 10, Intensity 5 gives 9 5, 11 5, 10 5, 10 7, 10 3. Numbers use the
	/// culture created here rather than the thread's current culture.
	/// </summary>
	internal static void SauvegardeForceDotCUR(string fn, double crosssizeX, double crosssizeY, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA, [MarshalAs(UnmanagedType.U1)] bool notnew)
	{
		// notnew true appends to an existing file; false creates it or replaces its contents.
		StreamWriter streamWriter = new StreamWriter(fn, notnew);
		CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-EN");
		streamWriter.WriteLine("NEW");
		int traceType = _tt;
		int defaultedType;
		// A trace type of 0 is written as 1; any other value passes through unchanged.
		if (_tt != 0)
		{
			defaultedType = traceType;
		}
		else
		{
			defaultedType = 1;
		}
		traceType = defaultedType;
		int data = traceType;
		streamWriter.WriteLine(data.ToString());
		byte red = tR;
		streamWriter.WriteLine(red.ToString());
		byte green = tG;
		streamWriter.WriteLine(green.ToString());
		byte blue = tB;
		streamWriter.WriteLine(blue.ToString());
		byte alpha = tA;
		streamWriter.WriteLine(alpha.ToString());
		// Half sizes make each arm reach equally far on both sides of the centre, so the full
		// width is crosssizeX.
		double halfX = crosssizeX * 0.5;
		double halfY = crosssizeY * 0.5;
		double leftIntensity = Intensity;
		// Left and right points keep the intensity and move along the minute axis; top and bottom
		// do the reverse.
		double leftMinute = Minute - halfX;
		streamWriter.WriteLine(leftMinute.ToString(cultureInfo) + " " + leftIntensity.ToString(cultureInfo));
		double rightIntensity = Intensity;
		double rightMinute = halfX + Minute;
		streamWriter.WriteLine(rightMinute.ToString(cultureInfo) + " " + rightIntensity.ToString(cultureInfo));
		double centerIntensity = Intensity;
		double centerMinute = Minute;
		streamWriter.WriteLine(centerMinute.ToString(cultureInfo) + " " + centerIntensity.ToString(cultureInfo));
		double topIntensity = halfY + Intensity;
		double topMinute = Minute;
		streamWriter.WriteLine(topMinute.ToString(cultureInfo) + " " + topIntensity.ToString(cultureInfo));
		double bottomIntensity = Intensity - halfY;
		double bottomMinute = Minute;
		streamWriter.WriteLine(bottomMinute.ToString(cultureInfo) + " " + bottomIntensity.ToString(cultureInfo));
		// Closing flushes the buffered lines; without it the record may never reach the file.
		streamWriter.Close();
	}

	/// <summary>
	/// Same record as the file overload, but the caller's writer is neither flushed nor closed, so
	/// several records can follow one another in the same stream.
	/// </summary>
	internal static void SauvegardeForceDotCUR(StreamWriter sw, double crosssizeX, double crosssizeY, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA)
	{
		CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-EN");
		sw.WriteLine("NEW");
		int traceType = _tt;
		int defaultedType;
		if (_tt != 0)
		{
			defaultedType = traceType;
		}
		else
		{
			defaultedType = 1;
		}
		traceType = defaultedType;
		int data = traceType;
		sw.WriteLine(data.ToString());
		byte red = tR;
		sw.WriteLine(red.ToString());
		byte green = tG;
		sw.WriteLine(green.ToString());
		byte blue = tB;
		sw.WriteLine(blue.ToString());
		byte alpha = tA;
		sw.WriteLine(alpha.ToString());
		double halfX = crosssizeX * 0.5;
		double halfY = crosssizeY * 0.5;
		double leftIntensity = Intensity;
		double leftMinute = Minute - halfX;
		sw.WriteLine(leftMinute.ToString(cultureInfo) + " " + leftIntensity.ToString(cultureInfo));
		double rightIntensity = Intensity;
		double rightMinute = halfX + Minute;
		sw.WriteLine(rightMinute.ToString(cultureInfo) + " " + rightIntensity.ToString(cultureInfo));
		double centerIntensity = Intensity;
		double centerMinute = Minute;
		sw.WriteLine(centerMinute.ToString(cultureInfo) + " " + centerIntensity.ToString(cultureInfo));
		double topIntensity = halfY + Intensity;
		double topMinute = Minute;
		sw.WriteLine(topMinute.ToString(cultureInfo) + " " + topIntensity.ToString(cultureInfo));
		double bottomIntensity = Intensity - halfY;
		double bottomMinute = Minute;
		sw.WriteLine(bottomMinute.ToString(cultureInfo) + " " + bottomIntensity.ToString(cultureInfo));
	}

	/// <summary>
	/// Square cross: the single size is used for both the horizontal and the vertical arm.
	/// </summary>
	internal static void SauvegardeForceDotCUR(StreamWriter sw, double crosssize, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA)
	{
		Module1.SauvegardeForceDotCUR(sw, crosssize, crosssize, Minute, Intensity, _tt, tR, tG, tB, tA);
	}

	/// <summary>
	/// Supplies the fixed values 2, 0, 0, 0 and 255 for the trailing arguments of the fuller
	/// overload.
	/// </summary>
	internal unsafe static void SauvegardeCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, [MarshalAs(UnmanagedType.U1)] bool notnew)
	{
		Module1.SauvegardeCUR(fn, tabMinute, tabIntensity, 2, 0, 0, 0, byte.MaxValue, notnew);
	}

	internal unsafe static void SauvegardeCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity)
	{
		Module1.SauvegardeCUR(sw, tabMinute, tabIntensity, 2, 0, 0, 0, byte.MaxValue);
	}

	internal unsafe static void SauvegardeForceDotCUR(string fn, std.bm* tabMinute, std.bm* tabIntensity, [MarshalAs(UnmanagedType.U1)] bool notnew)
	{
		Module1.SauvegardeForceDotCUR(fn, tabMinute, tabIntensity, 2, 0, 0, 0, byte.MaxValue, notnew);
	}

	internal unsafe static void SauvegardeForceDotCUR(StreamWriter sw, std.bm* tabMinute, std.bm* tabIntensity)
	{
		Module1.SauvegardeForceDotCUR(sw, tabMinute, tabIntensity, 2, 0, 0, 0, byte.MaxValue);
	}

	/// <summary>
	/// The value is written with plain ToString(), so its decimal separator follows the current
	/// thread culture.
	/// </summary>
	internal static void SauvegardeCUR(string fn, double val, [MarshalAs(UnmanagedType.U1)] bool notnew)
	{
		StreamWriter streamWriter = new StreamWriter(fn, notnew);
		CultureInfo.CreateSpecificCulture("fr-FR");
		streamWriter.WriteLine(val.ToString());
		streamWriter.Close();
	}

	internal static void SauvegardeCUR(StreamWriter sw, double val)
	{
		sw.WriteLine(val.ToString());
	}

	/// <summary>
	/// Single value written with the culture created here, unlike the SauvegardeCUR variant above.
	/// </summary>
	internal static void SauvegardeForceDotCUR(string fn, double val, [MarshalAs(UnmanagedType.U1)] bool notnew)
	{
		StreamWriter streamWriter = new StreamWriter(fn, notnew);
		CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-EN");
		streamWriter.WriteLine(val.ToString(cultureInfo));
		streamWriter.Close();
	}

	internal static void SauvegardeForceDotCUR(StreamWriter sw, double val)
	{
		CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("en-EN");
		sw.WriteLine(val.ToString(cultureInfo));
	}

	/// <summary>
	/// Each GetFormat overload returns a constant chosen purely by the pointer's static type; the
	/// pointer is never dereferenced, so null works. The hundreds digit matches the digit in the
	/// type name and the last digit runs UC 0, I 1, F 2, D 3, CX 4.
	/// </summary>
	internal unsafe static int GetFormat(F1I* A)
	{
		return 101;
	}

	internal unsafe static int GetFormat(F1UC* A)
	{
		return 100;
	}

	internal unsafe static int GetFormat(F1D* A)
	{
		return 103;
	}

	internal unsafe static int GetFormat(F1F* A)
	{
		return 102;
	}

	internal unsafe static int GetFormat(F1CX* A)
	{
		return 104;
	}

	/// <summary>
	/// Narrows to float, but a value beyond float range (for example 1e39) becomes float.MaxValue
	/// or float.MinValue instead of infinity; infinite inputs are clamped the same way.
	/// </summary>
	internal static float DoubletoFloat(double dValue)
	{
		if (float.IsPositiveInfinity((float)dValue))
		{
			return float.MaxValue;
		}
		if (float.IsNegativeInfinity((float)dValue))
		{
			return float.MinValue;
		}
		return (float)dValue;
	}

	internal unsafe static int GetFormat(F2UC* A)
	{
		return 200;
	}

	internal unsafe static int GetFormat(F2I* A)
	{
		return 201;
	}

	internal unsafe static int GetFormat(F2F* A)
	{
		return 202;
	}

	internal unsafe static int GetFormat(F2D* A)
	{
		return 203;
	}

	internal unsafe static int GetFormat(F2CX* A)
	{
		return 204;
	}

	/// <summary>
	/// Splits a packed long: bits from 28 upward go to *pos, and *u receives _u ANDed with
	/// superF3DTmodulus. Example: _u = (3L &lt;&lt; 28) | 5 gives *pos = 3. Always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool returnpossuperF3DT(long _u, int* pos, long* u)
	{
		*pos = (int)(_u >> 28);
		*u = (long)superF3DTmodulus & _u;
		return true;
	}

	internal unsafe static int GetFormat(F3UC* A)
	{
		return 300;
	}

	internal unsafe static int GetFormat(F3I* A)
	{
		return 301;
	}

	internal unsafe static int GetFormat(F3F* A)
	{
		return 302;
	}

	internal unsafe static int GetFormat(F3D* A)
	{
		return 303;
	}

	internal unsafe static int GetFormat(F3CX* A)
	{
		return 304;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MinMaxNormalisation(F2UC* I, F2UC* R, int power, int tv)
	{
		// Passes tv for both of the final two arguments of the fuller overload.
		return Module1.MinMaxNormalisation(I, R, power, tv, tv);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool MinMaxNormalisation(F2UC* I, F2UC* R, int tv)
	{
		// Uses 6 as the power and tv for both final arguments.
		return Module1.MinMaxNormalisation(I, R, 6, tv, tv);
	}

	/// <summary>
	/// Maps (x, y) in a W by H frame through a quadrilateral. Left and right edges at row y are
	/// interpolated between x0→x2 and x1→x3; top and bottom at column x between y0→y1 and y2→y3.
	/// The point's place between the edges is then rescaled to 0..W and 0..H with integer division.
	/// Example: W = H = 100, x0 = x2 = 10, x1 = x3 = 90, x = 50 gives left 10, right 90, xf =
	/// 40*100/80 = 50.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ParalaxeXY(int x, int y, int* xf, int* yf, int W, int H, int x0, int x1, int x2, int x3, int y0, int y1, int y2, int y3)
	{
		int top;
		int left = (x2 - x0) * y / H + x0;
		int bottom;
		int right = (x3 - x1) * y / H + x1;
		top = (y1 - y0) * x / W + y0;
		bottom = (y3 - y2) * x / W + y2;
		// When both edges coincide, the edge itself is returned to avoid dividing by zero; W and H
		// must still be nonzero.
		if (right != left)
		{
			*xf = (x - left) * W / (right - left);
		}
		else
		{
			*xf = left;
		}
		if (bottom != top)
		{
			*yf = (y - top) * H / (bottom - top);
		}
		else
		{
			*yf = top;
		}
		return true;
	}

	/// <summary>
	/// Unclamped: x = 0 gives a0, x = 1 gives a1, and x = 0.25 with a0 10, a1 20 gives 12.5; x
	/// outside 0..1 extrapolates.
	/// </summary>
	internal static double LinearInterpolation(double a0, double a1, double x)
	{
		return (a1 - a0) * x + a0;
	}

	/// <summary>
	/// Encodes a colour as level L (truncated channel mean) and per-channel factors F that
	/// NVGRGBConvert reverses through c = L*F - (F-1)*L²/256, solved here as F = (c*256 -
	/// L²)/(L*256 - L²). Example: 200,100,0 gives mean 100, denominator 15600, FR = 41200/15600 ≈
	/// 2.64, FG = 1, and FB negative, clamped to 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RGBNVGConvert(byte IR, byte IG, byte IB, byte* L, double* FR, double* FG, double* FB)
	{
		double mean = ((double)IR + (double)IG + (double)IB) / 3.0;
		// Pure black and pure white are handled first because the denominator mean*(256 - mean)
		// would be zero for black.
		if (mean == 0.0)
		{
			*L = 0;
			*FR = 1.0;
			*FG = 1.0;
			*FB = 1.0;
			return true;
		}
		if (mean == 255.0)
		{
			*L = 255;
			*FR = 1.0;
			*FG = 1.0;
			*FB = 1.0;
			return true;
		}
		*L = unchecked((byte)(int)mean);
		double meanSquared = mean * mean;
		double denominator = mean * 256.0 - meanSquared;
		double factorRed = ((double)IR * 256.0 - meanSquared) / denominator;
		*FR = factorRed;
		if (factorRed < 0.0)
		{
			*FR = 0.0;
		}
		double factorGreen = ((double)IG * 256.0 - meanSquared) / denominator;
		*FG = factorGreen;
		if (factorGreen < 0.0)
		{
			*FG = 0.0;
		}
		double factorBlue = ((double)IB * 256.0 - meanSquared) / denominator;
		*FB = factorBlue;
		if (factorBlue < 0.0)
		{
			*FB = 0.0;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds each channel as level*F - (F-1)*level²/256; 0.00390625 is 1/256. F = 1 returns the
	/// level itself. Results above 255 are clamped to 255.
	/// </summary>
	internal unsafe static void NVGRGBConvert(byte L, double FR, double FG, double FB, byte* IR, byte* IG, byte* IB)
	{
		double level = (double)L;
		double levelSquared = level * level * 0.00390625;
		int red = unchecked((int)(level * FR - (FR - 1.0) * levelSquared));
		int clampedRed;
		if (red <= 255)
		{
			clampedRed = red;
		}
		else
		{
			clampedRed = 255;
		}
		red = clampedRed;
		*IR = unchecked((byte)red);
		int green = unchecked((int)(level * FG - (FG - 1.0) * levelSquared));
		int clampedGreen;
		if (green <= 255)
		{
			clampedGreen = green;
		}
		else
		{
			clampedGreen = 255;
		}
		green = clampedGreen;
		*IG = unchecked((byte)green);
		int blue = unchecked((int)(level * FB - (FB - 1.0) * levelSquared));
		int clampedBlue;
		if (blue <= 255)
		{
			clampedBlue = blue;
		}
		else
		{
			clampedBlue = 255;
		}
		blue = clampedBlue;
		*IB = unchecked((byte)blue);
	}

	/// <summary>
	/// Computes 255 - 255*(1 - val/255)^L through exp and log. Example: val 127.5, L 2 gives 255 -
	/// 255*0.25 = 191.25. An input of 255 is moved to 254.9 so the logarithm's argument stays above
	/// zero; 0 is likewise moved to 0.1.
	/// </summary>
	internal static double LIPScale(double val, double L)
	{
		if (val == 0.0)
		{
			val = 0.1;
		}
		else if (val == 255.0)
		{
			val = 254.9;
		}
		return 255.0 - Math.Exp(Math.Log(1.0 - val / 255.0) * L) * 255.0;
	}

	/// <summary>
	/// Combines as a + b - a*b/255: 0 leaves the other value unchanged and 255 with any b stays
	/// 255. Example: 100 and 100 give about 160.8.
	/// </summary>
	internal static double LIPAdd(double val, double val2)
	{
		return val + val2 - val * val2 / 255.0;
	}

	/// <summary>
	/// Reverses LIPAdd: for c = LIPAdd(a, b), (c - b)*255/(255 - b) gives back a. A subtrahend
	/// larger than val yields 0 rather than a negative result.
	/// </summary>
	internal static double LIPSub(double val, double val2)
	{
		if (val2 > val)
		{
			return 0.0;
		}
		return (val - val2) * 255.0 / (255.0 - val2);
	}

	/// <summary>
	/// Reverses the index so ind 255 is position 0 and ind 0 is position 1, then walks five bands:
	/// blue brightening, green rising, red rising as blue fades, green falling, red falling.
	/// Example: ind 255 gives 0,0,153; ind 0 gives red 127 with green and blue 0. The lut argument
	/// is not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LUTRainbow(cLUT* lut, int ind, byte* icr, byte* icg, byte* icb)
	{
		double position = (double)(255 - ind) / 255.0;
		double blueLevel = 0.0;
		double greenLevel = 0.0;
		double redLevel = 0.0;
		if (position <= 0.1)
		{
			redLevel = 0.0;
			greenLevel = 0.0;
			blueLevel = position * 4.0 + 0.6;
		}
		else if (position <= 0.4)
		{
			redLevel = 0.0;
			greenLevel = (position - 0.1) / 0.3;
			blueLevel = 1.0;
		}
		else if (position <= 0.6)
		{
			double ramp = (position - 0.4) / 0.2;
			redLevel = ramp;
			greenLevel = 1.0;
			blueLevel = 1.0 - ramp;
		}
		else if (position <= 0.9)
		{
			redLevel = 1.0;
			greenLevel = 1.0 - (position - 0.6) / 0.3;
			blueLevel = 0.0;
		}
		else if (position <= 1.0)
		{
			redLevel = 1.0 - (position - 0.9) * 5.0;
			greenLevel = 0.0;
			blueLevel = 0.0;
		}
		// Each level in 0..1 is scaled to 0..255 and truncated toward zero when stored.
		byte red = unchecked((byte)(int)(redLevel * 255.0));
		*icr = red;
		byte* redTarget = icr;
		int clampedRed;
		if ((int)red <= 255)
		{
			clampedRed = (int)(*icr);
		}
		else
		{
			clampedRed = 255;
		}
		*redTarget = unchecked((byte)clampedRed);
		byte blue = unchecked((byte)(int)(blueLevel * 255.0));
		*icb = blue;
		byte* blueTarget = icb;
		int clampedBlue;
		if ((int)blue <= 255)
		{
			clampedBlue = (int)(*icb);
		}
		else
		{
			clampedBlue = 255;
		}
		*blueTarget = unchecked((byte)clampedBlue);
		byte green = unchecked((byte)(int)(greenLevel * 255.0));
		*icg = green;
		byte* greenTarget = icg;
		int clampedGreen;
		if ((int)green <= 255)
		{
			clampedGreen = (int)(*icg);
		}
		else
		{
			clampedGreen = 255;
		}
		*greenTarget = unchecked((byte)clampedGreen);
		return true;
	}

	/// <summary>
	/// Three bands: below 50, red climbs toward 225 with green at a third of red; from 50 to 149,
	/// red holds at 225 while green rises; from 150, red and green climb together from 225 and blue
	/// from 75, reaching 255 at ind 255. Example: ind 100 gives 225,150,50.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LUTFire(cLUT* lut, int ind, byte* icr, byte* icg, byte* icb)
	{
		if (ind < 50)
		{
			int scaled = ind * 225;
			*icr = unchecked((byte)(scaled / 50));
			*icg = unchecked((byte)(scaled / 150));
			*icb = unchecked((byte)(ind / 2));
			return true;
		}
		if (ind < 150)
		{
			*icr = 225;
			*icg = unchecked((byte)(ind * 225 / 150));
			*icb = unchecked((byte)(ind / 2));
			return true;
		}
		int offset = ind - 150;
		byte level = unchecked((byte)(offset * 30 / 105 + 225));
		*icr = level;
		*icg = level;
		*icb = unchecked((byte)(offset * 180 / 105 + 75));
		return true;
	}

	/// <summary>
	/// Four ramps of 64 steps: black to magenta, magenta to cyan, cyan to yellow, yellow to black.
	/// Example: ind 96 gives red 128, green 127, blue 255. For ind above 256 no branch matches and
	/// the outputs are left unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LUTCycle(cLUT* lut, int ind, byte* icr, byte* icg, byte* icb)
	{
		if (ind <= 64)
		{
			byte level = unchecked((byte)(ind * 255 / 64));
			*icb = level;
			*icr = level;
			*icg = 0;
		}
		else if (ind <= 128)
		{
			byte level = unchecked((byte)((ind - 64) * 255 / 64));
			*icg = level;
			*icr = unchecked((byte)(255 - level));
			*icb = 255;
		}
		else if (ind <= 192)
		{
			byte level = unchecked((byte)((ind - 128) * 255 / 64));
			*icr = level;
			*icb = unchecked((byte)(255 - level));
			*icg = 255;
		}
		else if (ind <= 256)
		{
			// (192 - ind) is negative here, so the level falls from 255 at ind 192 to 0 at ind
			// 256.
			byte level = unchecked((byte)((192 - ind) * 255 / 64 + 255));
			*icr = level;
			*icg = level;
			*icb = 0;
		}
		return true;
	}

	/// <summary>
	/// Returns true only if the file can be opened for reading with FileShare.None at this moment;
	/// a missing file, a handle held elsewhere or missing permission all give false. The handle is
	/// released at once.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool FileIsAccessible(string fn)
	{
		FileStream fileStream = null;
		FileInfo fileInfo = new FileInfo(fn);
		try
		{
			fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read, FileShare.None);
		}
		catch (Exception)
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			return false;
		}
		fileStream.Close();
		return true;
	}

	/// <summary>
	/// Returns a boxed DateTime: the file's last write time, or the current time if reading it
	/// throws.
	/// </summary>
	internal static ValueType GetFileDate(string fn)
	{
		ValueType result;
		FileInfo fileInfo = new FileInfo(fn);
		try
		{
			result = fileInfo.LastWriteTime;
			return result;
		}
		catch (Exception)
		{
		}
		result = DateTime.Now;
		return result;
	}

	/// <summary>
	/// This wrapper and the next two turn any exception from their _2 method into false, so callers
	/// see only a boolean.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadF2CX(string fn, F2CX* I)
	{
		bool result;
		try
		{
			result = Module1.LoadF2CX_2(fn, I);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool LoadRGBF2UC(string fn, F2UC* IR, F2UC* IG, F2UC* IB, F2UC* I)
	{
		bool result;
		try
		{
			result = Module1.LoadRGBF2UC_2(fn, IR, IG, IB, I);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SaveRGBF2UC(F2UC* IR, F2UC* IG, F2UC* IB, string fn)
	{
		bool result;
		try
		{
			result = Module1.SaveRGBF2UC_2(IR, IG, IB, fn);
		}
		catch (Exception)
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Reads the first TIFF frame, re-encodes it as PNG in memory and builds a GDI+ Bitmap from
	/// that; a file the TIFF decoder rejects is instead loaded from its raw bytes. Returns null for
	/// a missing file, a TIFF with no frames, or a caught argument, IO or memory error.
	/// </summary>
	internal static Bitmap GetBitmap(string fnIN)
	{
		Bitmap result = null;
		if (!File.Exists(fnIN))
		{
			return result;
		}
		FileStream fileStream = null;
		try
		{
			fileStream = File.Open(fnIN, FileMode.Open, FileAccess.Read, FileShare.Read);
			try
			{
				// The file is closed only after the PNG encode, because with
				// BitmapCacheOption.Default the decoder may read pixel data on demand.
				TiffBitmapDecoder tiffBitmapDecoder = new TiffBitmapDecoder(fileStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
				if (tiffBitmapDecoder.Frames.Count < 1)
				{
					fileStream.Close();
					return result;
				}
				BitmapSource source = tiffBitmapDecoder.Frames[0];
				// The memory stream stays open, as the Bitmap built from it goes on reading it.
				MemoryStream memoryStream = new MemoryStream();
				PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
				pngBitmapEncoder.Frames.Add(BitmapFrame.Create(source));
				pngBitmapEncoder.Save(memoryStream);
				memoryStream.Seek(0L, SeekOrigin.Begin);
				result = new Bitmap(memoryStream);
				fileStream.Close();
			}
			catch (FileFormatException)
			{
				fileStream.Close();
				// The Bitmap gets its own copy of the file, as it needs its stream for its whole
				// lifetime.
				result = new Bitmap(new MemoryStream(File.ReadAllBytes(fnIN)));
			}
		}
		catch (ArgumentException)
		{
		}
		catch (IOException)
		{
		}
		catch (OutOfMemoryException)
		{
			fileStream.Close();
		}
		catch (FileFormatException)
		{
			fileStream.Close();
		}
		return result;
	}

	/// <summary>
	/// Returns false only for a missing file; failures while opening or decoding propagate.
	/// FileShare.ReadWrite lets files held open elsewhere still be read, and the Bitmap is disposed
	/// before its source stream is closed.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BmpToF2UC(string fnIN, F2UC* IM, F2UC* IR, F2UC* IG, F2UC* IB)
	{
		if (!File.Exists(fnIN))
		{
			return false;
		}
		FileStream fileStream = File.Open(fnIN, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		Bitmap bitmap = new Bitmap(fileStream);
		bool result = Module1.BmpToF2UC(bitmap, IM, IR, IG, IB);
		bitmap.Dispose();
		fileStream.Close();
		return result;
	}

	/// <summary>
	/// Fills entries 0..255 with opaque greys equal to their index, in place, and returns the same
	/// palette. pal must have at least 256 entries; the palette only takes effect once assigned
	/// back to an image.
	/// </summary>
	internal static ColorPalette GetBmpGrayScalePalette(ColorPalette pal)
	{
		int index = 0;
		do
		{
			pal.Entries[index] = Color.FromArgb(255, index, index, index);
			index++;
		}
		while (index < 256);
		return pal;
	}

	/// <summary>
	/// Builds the image with the in-memory overload and saves it as BMP; FileMode.Create replaces
	/// any existing file. Any failure closes the stream and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCToBmp(F2UC* TR, F2UC* TG, F2UC* TB, string fn)
	{
		bool result;
		FileStream fileStream = null;
		try
		{
			Bitmap image = Module1.F2UCToBmp(TR, TG, TB);
			fileStream = new FileStream(fn, FileMode.Create);
			image.Save(fileStream, ImageFormat.Bmp);
			fileStream.Close();
			image.Dispose();
			result = true;
		}
		catch (Exception)
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Same as the BMP writer, saved as PNG.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCToPng(F2UC* TR, F2UC* TG, F2UC* TB, string fn)
	{
		bool result;
		FileStream fileStream = null;
		try
		{
			Bitmap image = Module1.F2UCToBmp(TR, TG, TB);
			fileStream = new FileStream(fn, FileMode.Create);
			image.Save(fileStream, ImageFormat.Png);
			fileStream.Close();
			image.Dispose();
			result = true;
		}
		catch (Exception)
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Same as the BMP writer, saved as TIFF.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCToTif(F2UC* TR, F2UC* TG, F2UC* TB, string fn)
	{
		bool result;
		FileStream fileStream = null;
		try
		{
			Bitmap image = Module1.F2UCToBmp(TR, TG, TB);
			fileStream = new FileStream(fn, FileMode.Create);
			image.Save(fileStream, ImageFormat.Tiff);
			fileStream.Close();
			image.Dispose();
			result = true;
		}
		catch (Exception)
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Single-channel version, built with the one-argument F2UCToBmp.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCToBmp(F2UC* TR, string fn)
	{
		bool result;
		FileStream fileStream = null;
		try
		{
			Bitmap image = Module1.F2UCToBmp(TR);
			fileStream = new FileStream(fn, FileMode.Create);
			image.Save(fileStream, ImageFormat.Bmp);
			fileStream.Close();
			image.Dispose();
			result = true;
		}
		catch (Exception)
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Type 310 draws each of the three colour volumes into its own channel image; any other type
	/// draws VOL into all three images through the four-image overload. ApplyLUT then runs on the
	/// three images. Always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F3UCPourAffichage(int Type, cLUT* CLUT, F3UC* VOL, F3UC* VOLR, F3UC* VOLG, F3UC* VOLB, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scale, int fAcc)
	{
		if (Type == 310)
		{
			Module1.F3UCPourAffichage(VOLR, IMR, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, fAcc);
			Module1.F3UCPourAffichage(VOLG, IMG, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, fAcc);
			Module1.F3UCPourAffichage(VOLB, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, fAcc);
			Module1.ApplyLUT(CLUT, IMR, IMG, IMB);
			return true;
		}
		Module1.F3UCPourAffichage(VOL, IMR, IMG, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, fAcc);
		Module1.ApplyLUT(CLUT, IMR, IMG, IMB);
		return true;
	}

	/// <summary>
	/// Same dispatch with separate width and height scales, and superqualityreduction passed on to
	/// every call.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F3UCPourAffichage(int Type, cLUT* CLUT, F3UC* VOL, F3UC* VOLR, F3UC* VOLG, F3UC* VOLB, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc, [MarshalAs(UnmanagedType.U1)] bool superqualityreduction)
	{
		if (Type == 310)
		{
			Module1.F3UCPourAffichage(VOLR, IMR, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
			Module1.F3UCPourAffichage(VOLG, IMG, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
			Module1.F3UCPourAffichage(VOLB, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
			Module1.ApplyLUT(CLUT, IMR, IMG, IMB);
			return true;
		}
		Module1.F3UCPourAffichage(VOL, IMR, IMG, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
		Module1.ApplyLUT(CLUT, IMR, IMG, IMB);
		return true;
	}

	/// <summary>
	/// Same dispatch without ApplyLUT, always passing false for the final flag.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F3UCPourAffichage(int Type, F3UC* VOL, F3UC* VOLR, F3UC* VOLG, F3UC* VOLB, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc)
	{
		if (Type == 310)
		{
			Module1.F3UCPourAffichage(VOLR, IMR, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, false);
			Module1.F3UCPourAffichage(VOLG, IMG, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, false);
			Module1.F3UCPourAffichage(VOLB, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, false);
			return true;
		}
		Module1.F3UCPourAffichage(VOL, IMR, IMG, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, false);
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCPourAffichage(F2UC* IM, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double s, int fact)
	{
		// Passes IM as all three input planes, so a single grey image goes through the colour
		// path.
		return Module1.F2UCPourAffichage(IM, IM, IM, IMR, IMG, IMB, WB, HB, CLUT, decalX, decalY, s, fact);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool F2UCPourAffichage(F2UC* IM, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double sw, double sh, int fact)
	{
		// Same as above with separate width and height scales and false for the final flag.
		return Module1.F2UCPourAffichage(IM, IM, IM, IMR, IMG, IMB, WB, HB, CLUT, decalX, decalY, sw, sh, fact, false);
	}

	/// <summary>
	/// Copies val into unmanaged ANSI memory and writes that pointer into the first eight bytes of
	/// *unit. An empty string returns false and leaves unit untouched. A pointer already in that
	/// slot is overwritten without being freed, so the new block must later be released with
	/// Marshal.FreeHGlobal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SetUnitXName(sUNIT* unit, string val)
	{
		if (val == "")
		{
			return false;
		}
		IntPtr text = Marshal.StringToHGlobalAnsi(val);
		*(long*)unit = (long)text;
		return true;
	}

	/// <summary>
	/// Keeps fn's directory and base name and swaps the extension for ".fdi". Example:
	/// C:\data\scan.tif gives C:\data\scan.fdi. A name without a backslash makes Substring throw
	/// ArgumentOutOfRangeException. unit is not read.
	/// </summary>
	internal unsafe static string GetFdiFileName(sUNIT* unit, string fn)
	{
		string directory = fn.Substring(0, fn.LastIndexOf('\\'));
		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fn);
		return directory + "\\" + fileNameWithoutExtension + ".fdi";
	}
}
