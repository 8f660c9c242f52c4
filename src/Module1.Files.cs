/*
 * Reads image files into pixel buffers and reads and writes a line-based annotation file, using
 * pointer arguments and one-byte bool returns. Image loaders first try the WPF TIFF decoder and
 * re-encode the chosen frame as PNG in memory so a System.Drawing.Bitmap can be built from it. If
 * the TIFF decoder rejects the file, they load it as another format from a byte copy, then hand
 * the bitmap to conversion overloads elsewhere in Module1. The .raw bytes per pixel come from the
 * file length and dimensions parsed from the file name. Annotation records are a marker line
 * (NEWTITRE, NEWLEGENDX…, NEWTEXT, NEW) followed by value lines, written to a path in append or
 * overwrite mode or to a caller-owned StreamWriter, and read back by scanning for the markers.
 */
using std;
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Xml.Schema;
using System.Windows.Ink;
using System.Windows.Threading;

	internal partial class Module1
	{
		/// <summary>
		/// Parses with three cultures in turn and returns the first success, or 0.0 when all fail,
		/// because a failed TryParse sets its out value to zero. Example: under an English current
		/// culture, "3,5" fails with NumberStyles.Float, which allows no group separator, and is
		/// then read as 3.5 by fr-FR.
		/// </summary>
		internal static double GetDoubleFromStr(string str)
		{
			bool isCorrect;
			double aDouble = 0.0;
			isCorrect = double.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out aDouble);

			if (isCorrect == false)
			{
				isCorrect = double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR"), out aDouble);

				if (isCorrect == false)
					double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"), out aDouble);
			}

			return aDouble;
		}
		internal static string GetStrFromTagAttribute(System.Xml.XmlDocument doc, string TagName, string AttributeName)
		{
			// Only the first element returned by GetTag is used, so the attribute of any later tag
			// with the same name is ignored.
			return GetAttribute(GetTag(doc, TagName)[0], AttributeName);
		}

		internal static int GetIntFromTagAttribute(System.Xml.XmlDocument doc, string TagName, string AttributeName)
		{
			return GetIntFromStr(GetAttribute(GetTag(doc, TagName)[0], AttributeName));
		}

		internal static double GetDoubleFromTagAttribute(System.Xml.XmlDocument doc, string TagName, string AttributeName)
		{
			return GetDoubleFromStr(GetAttribute(GetTag(doc, TagName)[0], AttributeName));
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool GetBoolFromTagAttribute(System.Xml.XmlDocument doc, string TagName, string AttributeName)
		{
			// Only the exact lowercase text "true" gives true; "True", "1" or any other value
			// gives false.
			return GetAttribute(GetTag(doc, TagName)[0], AttributeName) == "true" ? true : false;
		}

		// tries to determine the .raw type
		// returns the .raw type (number of byte used to encode a pixel value)
		// returns 0 if the file doesn't exist, if W, H and Z are 0
		internal static int RawType(string fnIN, int W, int H, int Z)
		{
			int type = 0;

			if (!File.Exists(fnIN))
				return 0;

			if (W <= 0 || H <= 0 || Z <= 0)
				return 0;

			BinaryReader binReader = null;

			try
			{
				binReader = new BinaryReader(File.Open(fnIN, FileMode.Open));
				// Bytes per pixel is the file length divided by the voxel count, using integer
				// division. The cast to long makes the product use 64-bit arithmetic. Example:
				// W=640, H=480, Z=3 gives 921600 voxels, so a 1843200-byte file yields 2, and a
				// 1000000-byte file yields 1 because the remainder is dropped.
				type = (int)(binReader.BaseStream.Length / ((long)W * H * Z));
			}
			catch (EndOfStreamException)
			{
				if (binReader != null)
					binReader.Close();
			}

			if (binReader != null)
				binReader.Close();

			return type;
		}

		/// <summary>
		/// Reads the dimensions from the last three '-'-separated fields of the file name, in the
		/// order W-H-Z, then delegates to the length-based overload.
		/// </summary>
		internal static int RawType(string fnIN)
		{
			int W, H, Z;

			string filename = Path.GetFileNameWithoutExtension(fnIN);
			try
			{
				// The substring starts at the '-' itself, so the parsed field keeps the minus sign
				// and can come out negative; the sign is removed below. Example: "scan-640-480-3"
				// gives Z from "-3", H from "-480" and W from "-640".
				Z = GetIntFromStr(filename.Substring(filename.LastIndexOf('-')));
				filename = filename.Substring(0, filename.LastIndexOf('-'));
				H = GetIntFromStr(filename.Substring(filename.LastIndexOf('-')));
				filename = filename.Substring(0, filename.LastIndexOf('-'));
				W = GetIntFromStr(filename.Substring(filename.LastIndexOf('-')));

				if (W < 0)
					W = -W;
				if (H < 0)
					H = -H;
				if (Z < 0)
					Z = -Z;
			}
			catch (System.ArgumentOutOfRangeException)
			{
				return 0;
			}
			return RawType(fnIN, W, H, Z);
		}

		/// <summary>
		/// Returns the number of frames (pages) in a TIFF, or 0 when the file is missing.
		/// </summary>
		internal static int TiffMPGetZ(string fn)
		{
			if (!File.Exists(fn))
				return 0;

			FileStream file = File.Open(fn, FileMode.Open, FileAccess.Read);
			TiffBitmapDecoder dec = new TiffBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
			int Z = dec.Frames.Count;

			file.Close();
			return Z;
		}
		/// <summary>
		/// Fills W and H from the first frame's Width and Height, truncated to int, and Z with the
		/// frame count; returns false only when the file is missing.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool TiffMPGetWHZ(string fn, int* W, int* H, int* Z)
		{
			if (!File.Exists(fn))
				return false;

			FileStream file = File.Open(fn, FileMode.Open, FileAccess.Read);
			TiffBitmapDecoder dec = new TiffBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
			*W = (int)dec.Frames[0].Width;
			*H = (int)dec.Frames[0].Height;
			*Z = dec.Frames.Count;

			file.Close();
			return true;
		}
		/// <summary>
		/// Loads one frame of a multi-frame TIFF into the buffers and returns the frame count. It
		/// returns 0 when the file is missing or has no frames.
		/// </summary>
		internal static unsafe int TiffMPToV2UC(string fn, int* number, V2UC* IM, V2UC *IMR, V2UC *IMG, V2UC *IMB)
		{
			if (!File.Exists(fn))
				return 0;

			FileStream file = File.Open(fn, FileMode.Open, FileAccess.Read);
			TiffBitmapDecoder dec = new TiffBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
			
			if(dec.Frames.Count < 1)
			{
				file.Close();
				return 0;
			}

			// Clamps the requested frame into [0, count-1] and writes it back through the pointer,
			// so the caller sees which frame was used. Example: with 5 frames, a request of 7
			// becomes 4 and a request of -2 becomes 0.
			if (*number >= dec.Frames.Count)
				*number = dec.Frames.Count - 1;
			if (*number < 0)
				*number = 0;
			
			BitmapSource pixsource = dec.Frames[*number];
			// Re-encoding the WPF frame to PNG in memory lets System.Drawing.Bitmap be constructed
			// from a stream it decodes itself.
			MemoryStream ms = new MemoryStream();
			BitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(pixsource));
			encoder.Save(ms);
			ms.Seek(0, SeekOrigin.Begin);
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(ms);
			file.Close();

			Module1.BmpToV2UC(bmp, IM, IMR, IMG, IMB);

			// The check runs after BmpToV2UC, so for a Gray16 frame the buffers have already been
			// filled when -10 is returned.
			if (pixsource.Format == System.Windows.Media.PixelFormats.Gray16)
				return -10; // error :)

			return dec.Frames.Count;
		}


		// http://stackoverflow.com/questions/6144242/loading-bitmap-from-file-locking-file/6153504#6153504
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool BmpToV2UC(string fnIN, V2UC* IM, V2UC *IR, V2UC* IG, V2UC* IB)
		{
			// Returns false when the file is missing, unreadable or not a decodable image;
			// otherwise returns the result of the Bitmap overload. Only the first TIFF frame is
			// used.
			FileStream file;

			System.Drawing.Bitmap bmp = null;

			if (!File.Exists(fnIN))
				return false;

			file = null;
			try
			{
				// FileShare.Read lets other readers open the file while it is held here.
				file = File.Open(fnIN, FileMode.Open, FileAccess.Read, FileShare.Read);

				try //TIFF
				{
					TiffBitmapDecoder dec = new TiffBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

					if (dec.Frames.Count < 1)
					{
						file.Close(); // otherwise we lock it
						return false;
					}

					BitmapSource pixsource = dec.Frames[0];
					MemoryStream ms = new MemoryStream();
					BitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(pixsource));
					encoder.Save(ms);
					ms.Seek(0, SeekOrigin.Begin);
					bmp = new System.Drawing.Bitmap(ms);
					file.Close(); // otherwise we lock it
				}
				catch (FileFormatException) //otherwise -> PNG BMP JPEG...
				{
					file.Close(); // otherwise we lock it
					// The Bitmap gets its own copy of the file, as it needs its stream for its whole
					// lifetime.
					bmp = new System.Drawing.Bitmap(new MemoryStream(File.ReadAllBytes(fnIN))); // PNG BMP JPEG...
				}

			}
			// 	   if the choosen file resolve in a wrong format -> ArgumentException
			catch (ArgumentException)
			{
				return false;
			}
			catch (IOException)
			{
				return false;
			}
			catch (OutOfMemoryException)
			{
				file.Close(); // otherwise we lock it
				return false;
			}
			catch (FileFormatException)
			{
				file.Close(); // otherwise we lock it
				return false;
			}

			return Module1.BmpToV2UC(bmp, IM, IR, IG, IB);
		}


		// in the case of raw data -> this function should be called AFTER the call for the certified data
		internal static unsafe int* BmpToI(string fnIN, int* W, int* H)
		{

			FileStream file;

			System.Drawing.Bitmap bmp = null;

			if (!File.Exists(fnIN))
				return (int*)0;

			file = null;
			try
			{
				
				file = File.Open(fnIN, FileMode.Open, FileAccess.Read, FileShare.Read);

				try //TIFF
				{
					TiffBitmapDecoder dec = new TiffBitmapDecoder(file, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

					if (dec.Frames.Count < 1)
					{
						file.Close(); // otherwise we lock it
						return (int*)0;
					}

					BitmapSource pixsource = dec.Frames[0];
					MemoryStream ms = new MemoryStream();
					BitmapEncoder encoder = new PngBitmapEncoder();
					encoder.Frames.Add(BitmapFrame.Create(pixsource));
					encoder.Save(ms);
					ms.Seek(0, SeekOrigin.Begin);
					bmp = new System.Drawing.Bitmap(ms);
					file.Close(); // otherwise we lock it
				}
				catch (FileFormatException) //otherwise -> PNG BMP JPEG...
				{
					file.Close(); // otherwise we lock it
					// The Bitmap gets its own copy of the file, as it needs its stream for its whole
					// lifetime.
					bmp = new System.Drawing.Bitmap(new MemoryStream(File.ReadAllBytes(fnIN))); // PNG BMP JPEG...
				}
			}
					// 	   if the choosen file resolve in a wrong format -> ArgumentException
			catch (ArgumentException)
			{
				return (int*)0;
			}
			catch (IOException)
			{
				return (int*)0;
			}
			catch (OutOfMemoryException)
			{
				file.Close(); // otherwise we lock it
				return (int*)0;
			}
			catch (FileFormatException)
			{
				file.Close(); // otherwise we lock it
				return (int*)0;
			}

			return Module1.BmpToI(bmp, W, H);
		}

		// 3 t-strucs
		internal static unsafe System.Drawing.Bitmap V2UCToBmp(V2UC *TR)
		{
			// Passes the one buffer as all three channel arguments, so each channel of the bitmap
			// is built from the same data.
			return Module1.V2UCToBmp(TR, TR, TR);
		}

		// 3 t-strucs
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool V2UCToBmp(V2UC *TR, string fnOUT)
		{
			// Same as above, with the three-argument call given the one buffer for each channel
			// before writing to fnOUT.
			return Module1.V2UCToBmp(TR, TR, TR, fnOUT);
		}


		//Lecture du titre dans un fichier .cur
		internal static string LectureTITRECUR(string fn)
		{
			FileStream fs = null;
			System.IO.StreamReader TestFileStream = null;

			fs = null;
			// Returns the line that follows the first "NEWTITRE" marker, or "" when the file is
			// missing, cannot be opened and locked, or has no marker. If the marker is the last
			// line, the following ReadLine returns null, and null is returned.
			if (File.Exists(fn))
			{
				try
				{
					// obtain a file stream
					fs = new FileStream(fn, FileMode.Open);
					// obtain a stream reader
					TestFileStream = new System.IO.StreamReader(fs);
					// Locks the whole current length of the file while it is scanned; both return
					// paths below unlock it before closing.
					fs.Lock(0, fs.Length);
				}
				catch (Exception )
				{
					if (fs != null)
						fs.Close(); // drop the opened file otherwise it gets locked
					return "";
				}

				// read a line
				string strLine;
				strLine = TestFileStream.ReadLine();

				while (strLine != null)
				{
					if (strLine == "NEWTITRE")
					{
						strLine = TestFileStream.ReadLine();
						fs.Unlock(0, fs.Length);
						TestFileStream.Close();
						return strLine;
					}

					strLine = TestFileStream.ReadLine();
				};

				fs.Unlock(0, fs.Length);
				TestFileStream.Close();
			}
			return "";
		}


		/// <summary>
		/// Unlike LectureTITRECUR, scans every line, so a marker that appears more than once leaves
		/// the value of its last occurrence. Out values whose marker never appears keep what the
		/// caller passed in. Every path returns true, including a missing or unopenable file.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static unsafe bool LectureXYLEGENDTITRECUR(string fn, ref string Titre, ref string XLegend, ref string YLegend, bool* xcenter, bool* ycenter)
		{
			System.IO.StreamReader TestFileStream = null;

			if (File.Exists(fn))
			{

				FileStream fs = null;

				try
				{
					// obtain a file stream
					fs = new FileStream(fn, FileMode.Open);
					// obtain a stream reader
					TestFileStream = new System.IO.StreamReader(fs, true);
					fs.Lock(0, fs.Length);
				}
				catch (Exception )
				{
					if (fs != null)
						fs.Close(); // drop the opened file otherwise it gets locked
					return true;
				}

				// read a line
				string strLine;
				strLine = TestFileStream.ReadLine();


				while (strLine != null)
				{
					// The ReadLine inside each branch consumes the value line, so a value that
					// happens to equal a marker is not re-read as a marker.
					if (strLine == "NEWTITRE")
						Titre = TestFileStream.ReadLine();
					// The plain and CENTER forms of a legend marker write the same string and
					// differ only in the centre flag they set, so whichever appears last decides
					// both.
					if (strLine == "NEWLEGENDX")
					{
						XLegend = TestFileStream.ReadLine();
						*xcenter = false;
					}
					if (strLine == "NEWLEGENDY")
					{
						YLegend = TestFileStream.ReadLine();
						*ycenter = false;
					}
					if (strLine == "NEWLEGENDXCENTER")
					{
						XLegend = TestFileStream.ReadLine();
						*xcenter = true;
					}
					if (strLine == "NEWLEGENDYCENTER")
					{
						YLegend = TestFileStream.ReadLine();
						*ycenter = true;
					}


					strLine = TestFileStream.ReadLine();
				};

				fs.Unlock(0, fs.Length);
				TestFileStream.Close();
			}

			return true;
		}

		internal static unsafe void SauvegardeCUR(string fn, sbyte* titre, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			// notnew is StreamWriter's append flag: true appends this record to an existing file,
			// false replaces the file's contents.
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			FileOut.WriteLine("NEWTITRE");

			// Builds the title from a null-terminated byte string.
			string strTitre = new string(titre);
			FileOut.WriteLine(strTitre);
			FileOut.Close();
		}
		/// <summary>
		/// Copies the string to unmanaged ANSI memory, writes it through the pointer overload, then
		/// frees the copy.
		/// </summary>
		internal static unsafe void SauvegardeCUR(string fn, string titre, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			IntPtr unmanagedTitre;
			sbyte* strTitre;
			unmanagedTitre = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(titre);
			strTitre = (sbyte*)unmanagedTitre.ToPointer();

			SauvegardeCUR(fn, strTitre, notnew);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedTitre);
		}

		/// <summary>
		/// Writes the same NEWTITRE record to a caller-owned writer and leaves it open, so several
		/// records can share one file.
		/// </summary>
		internal static unsafe void SauvegardeCUR(StreamWriter sw, sbyte* titre)
		{
			sw.WriteLine("NEWTITRE");

			string strTitre = new string(titre);
			sw.WriteLine(strTitre);
		}
		internal static unsafe void SauvegardeCUR(StreamWriter sw, string titre)
		{
			IntPtr unmanagedTitre;
			sbyte* strTitre;
			unmanagedTitre = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(titre);
			strTitre = (sbyte*)unmanagedTitre.ToPointer();

			SauvegardeCUR(sw, strTitre);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedTitre);
		}


		/// <summary>
		/// Writes a legend record whose marker encodes the centre flag, matching what
		/// LectureXYLEGENDTITRECUR reads back.
		/// </summary>
		internal static unsafe void SauvegardeCURXLegend(string fn, sbyte* legendx, [MarshalAs(UnmanagedType.U1)] bool notnew, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			
			if(center)
				FileOut.WriteLine("NEWLEGENDXCENTER");
			else
				FileOut.WriteLine("NEWLEGENDX");

			string strLegendx = new string(legendx);
			FileOut.WriteLine(strLegendx);
			FileOut.Close();
		}
		internal static unsafe void SauvegardeCURXLegend(StreamWriter sw, sbyte* legendx, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			if (center)
				sw.WriteLine("NEWLEGENDXCENTER");
			else
				sw.WriteLine("NEWLEGENDX");

			string strLegendx = new string(legendx);
			sw.WriteLine(strLegendx);
		}
		internal static unsafe void SauvegardeCURXLegend(string fn, string legendx, [MarshalAs(UnmanagedType.U1)] bool notnew, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			IntPtr unmanagedlegendx;
			sbyte* strlegendx;
			unmanagedlegendx = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(legendx);
			strlegendx = (sbyte*)unmanagedlegendx.ToPointer();

			Module1.SauvegardeCURXLegend(fn, strlegendx, notnew, center);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedlegendx);
		}
		internal static unsafe void SauvegardeCURXLegend(StreamWriter sw, string legendx, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			IntPtr unmanagedlegendx;
			sbyte* strlegendx;
			unmanagedlegendx = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(legendx);
			strlegendx = (sbyte*)unmanagedlegendx.ToPointer();

			Module1.SauvegardeCURXLegend(sw, strlegendx, center);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedlegendx);
		}

		internal static unsafe void SauvegardeCURYLegend(string fn, sbyte* legendy, [MarshalAs(UnmanagedType.U1)] bool notnew, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);

			if (center)
				FileOut.WriteLine("NEWLEGENDYCENTER");
			else
				FileOut.WriteLine("NEWLEGENDY");

			string strLegendy = new string(legendy);
			FileOut.WriteLine(strLegendy);
			FileOut.Close();
		}
		internal static unsafe void SauvegardeCURYLegend(StreamWriter sw, sbyte* legendy, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			if (center)
				sw.WriteLine("NEWLEGENDYCENTER");
			else
				sw.WriteLine("NEWLEGENDY");

			string strLegendy = new string(legendy);
			sw.WriteLine(strLegendy);
		}
		internal static unsafe void SauvegardeCURYLegend(string fn, string legendy, [MarshalAs(UnmanagedType.U1)] bool notnew, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			IntPtr unmanagedlegendy;
			sbyte* strlegendy;
			unmanagedlegendy = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(legendy);
			strlegendy = (sbyte*)unmanagedlegendy.ToPointer();

			Module1.SauvegardeCURYLegend(fn, strlegendy, notnew, center);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedlegendy);
		}
		internal static unsafe void SauvegardeCURYLegend(StreamWriter sw, string legendy, [MarshalAs(UnmanagedType.U1)] bool center)
		{
			IntPtr unmanagedlegendy;
			sbyte* strlegendy;
			unmanagedlegendy = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(legendy);
			strlegendy = (sbyte*)unmanagedlegendy.ToPointer();

			Module1.SauvegardeCURYLegend(sw, strlegendy, center);
			System.Runtime.InteropServices.Marshal.FreeHGlobal(unmanagedlegendy);
		}


        /// <summary>
        /// Writes a NEWTEXT record: size, then R, G, B and A on separate lines, then type, then "x
        /// y", then the text. All numbers are formatted with the current culture.
        /// </summary>
        internal static unsafe void SauvegardeCUR(string fn, sbyte* TX, double _tt, byte tR, byte tG, byte tB, byte tA, int type, double posX, double posY, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
            System.Globalization.CultureInfo CIfr = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");

			FileOut.WriteLine("NEWTEXT");
			double _t;
			_t = _tt;
			// Sizes at or below 6 are written as 6. Example: 4 becomes 6, while 12 stays 12.
			if (_tt <= 6)
				_t = 6;

			FileOut.WriteLine(_t);
            FileOut.WriteLine(tR);
            FileOut.WriteLine(tG);
            FileOut.WriteLine(tB);
            FileOut.WriteLine(tA);

			FileOut.WriteLine(type);
			double _y, _x;
			_y = posY; _x = posX;
			// The position is written as one space-separated line, so the decimal separator
			// depends on the current culture, for example "1,5 2" under fr-FR.
			FileOut.WriteLine(_x + " " + _y);
			string strTX = new string(TX);
			FileOut.WriteLine(strTX);
            FileOut.Close();
		}

		internal static unsafe void SauvegardeCUR(StreamWriter sw, sbyte* TX, double _tt, byte tR, byte tG, byte tB, byte tA, int type, double posX, double posY)
		{
			sw.WriteLine("NEWTEXT");
			double _t = _tt;
			if (_tt <= 6)
				_t = 6;

			sw.WriteLine(_t);
			sw.WriteLine(tR); 
			sw.WriteLine(tG);
			sw.WriteLine(tB);
			sw.WriteLine(tA);
			sw.WriteLine(type);
			double _y = posY; double _x = posX;
			sw.WriteLine(_x + " " + _y);
			string strTX = new string(TX);
			sw.WriteLine(strTX);
		}


		/// <summary>
		/// Same record layout as SauvegardeCUR's text overload, but the position line is formatted
		/// with the culture created from "en-EN"; the size line still uses the current culture.
		/// </summary>
		internal static unsafe void SauvegardeForceDotCUR(string fn, sbyte* TX, double _tt, byte tR, byte tG, byte tB, byte tA, int type, double posX, double posY, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			double _t;
			System.Globalization.CultureInfo CIuk = System.Globalization.CultureInfo.CreateSpecificCulture("en-EN");
			FileOut.WriteLine("NEWTEXT");
			_t = _tt;
			if (_tt <= 6)
				_t = 6;

			FileOut.WriteLine(_t);
			FileOut.WriteLine(tR);
			FileOut.WriteLine(tG);
			FileOut.WriteLine(tB);
			FileOut.WriteLine(tA);

			FileOut.WriteLine(type);
			double _y, _x;
			_y = posY; _x = posX;
			FileOut.WriteLine(_x.ToString(CIuk) + " " + _y.ToString(CIuk));
			string strTX = new string(TX);
			FileOut.WriteLine(strTX);
			FileOut.Close();
		}
		internal static unsafe void SauvegardeForceDotCUR(StreamWriter sw, sbyte* TX, double _tt, byte tR, byte tG, byte tB, byte tA, int type, double posX, double posY)
		{
			double _t;
			System.Globalization.CultureInfo CIuk = System.Globalization.CultureInfo.CreateSpecificCulture("en-EN");
			sw.WriteLine("NEWTEXT");
			_t = _tt;
			if (_tt <= 6)
				_t = 6;

			sw.WriteLine(_t);
			sw.WriteLine(tR);
			sw.WriteLine(tG);
			sw.WriteLine(tB);
			sw.WriteLine(tA);

			sw.WriteLine(type);
			double _y, _x;
			_y = posY; _x = posX;
			sw.WriteLine(_x.ToString(CIuk) + " " + _y.ToString(CIuk));
			string strTX = new string(TX);
			sw.WriteLine(strTX);
		}


		/// <summary>
		/// Writes a "NEW" cross record: thickness (0 becomes 1) and RGBA on separate lines, then
		/// five "x y" points. These are the two ends of the horizontal bar, the centre, and the
		/// upper and lower ends of the vertical bar.
		/// </summary>
		internal static void SauvegardeCUR(string fn, double crosssize, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			System.Globalization.CultureInfo CIfr = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
			FileOut.WriteLine("NEW");

			double supsurcrosssize;
			int _t = _tt == 0 ? 1 : _tt;

			FileOut.WriteLine(_t);
			FileOut.WriteLine(tR);
			FileOut.WriteLine(tG);
			FileOut.WriteLine(tB);
			FileOut.WriteLine(tA);



			// Each arm extends half the cross size from the centre. Example: crosssize 4, Minute
			// 10, Intensity 20 writes "8 20", "12 20", "10 20", "10 22", "10 18".
			supsurcrosssize = crosssize * 0.5;
			FileOut.WriteLine((Minute - supsurcrosssize) + " " + Intensity);
			FileOut.WriteLine((supsurcrosssize + Minute) + " " + Intensity);


			FileOut.WriteLine(Minute + " " + Intensity);
			FileOut.WriteLine(Minute + " " + (supsurcrosssize + Intensity));
			FileOut.WriteLine(Minute + " " + (Intensity - supsurcrosssize));

			FileOut.Close();
		}
		/// <summary>
		/// Same record as the single-size overload, but with separate half widths: crosssizeX sets
		/// the horizontal arms and crosssizeY the vertical arms.
		/// </summary>
		internal static void SauvegardeCUR(string fn, double crosssizeX, double crosssizeY, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			System.Globalization.CultureInfo CIfr = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
			FileOut.WriteLine("NEW");

			double supsurcrosssizeX, supsurcrosssizeY;
			int _t = _tt == 0 ? 1 : _tt;

			FileOut.WriteLine(_t);
			FileOut.WriteLine(tR);
			FileOut.WriteLine(tG);
			FileOut.WriteLine(tB);
			FileOut.WriteLine(tA);



			supsurcrosssizeX = crosssizeX * 0.5;
			supsurcrosssizeY = crosssizeY * 0.5;

			FileOut.WriteLine((Minute - supsurcrosssizeX) + " " + Intensity);
			FileOut.WriteLine((supsurcrosssizeX + Minute) + " " + Intensity);


			FileOut.WriteLine(Minute + " " + Intensity);
			FileOut.WriteLine(Minute + " " + (supsurcrosssizeY + Intensity));
			FileOut.WriteLine(Minute + " " + (Intensity - supsurcrosssizeY));

			FileOut.Close();
		}

		/// <summary>
		/// Writes the two-size cross record to a caller-owned writer without closing it.
		/// </summary>
		internal static void SauvegardeCUR(StreamWriter sw, double crosssizeX, double crosssizeY, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA)
		{
			sw.WriteLine("NEW");

			double supsurcrosssizeX, supsurcrosssizeY;
			int _t = _tt == 0 ? 1 : _tt;

			sw.WriteLine(_t);
			sw.WriteLine(tR);
			sw.WriteLine(tG);
			sw.WriteLine(tB);
			sw.WriteLine(tA);

			supsurcrosssizeX = crosssizeX * 0.5;
			supsurcrosssizeY = crosssizeY * 0.5;

			sw.WriteLine((Minute - supsurcrosssizeX) + " " + Intensity);
			sw.WriteLine((supsurcrosssizeX + Minute) + " " + Intensity);


			sw.WriteLine(Minute + " " + Intensity);
			sw.WriteLine(Minute + " " + (supsurcrosssizeY + Intensity));
			sw.WriteLine(Minute + " " + (Intensity - supsurcrosssizeY));
		}

		internal static void SauvegardeCUR(StreamWriter sw, double crosssize, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA)
		{
			// A square cross is the two-size form with equal widths.
			SauvegardeCUR(sw, crosssize, crosssize, Minute, Intensity, _tt, tR, tG, tB, tA);
		}

		/// <summary>
		/// Same cross record as the single-size file overload, with every coordinate formatted
		/// using the culture created from "en-EN" instead of the current culture.
		/// </summary>
		internal static void SauvegardeForceDotCUR(string fn, double crosssize, double Minute, double Intensity, int _tt, byte tR, byte tG, byte tB, byte tA, [MarshalAs(UnmanagedType.U1)] bool notnew)
		{
			StreamWriter FileOut = new StreamWriter(fn, notnew);
			System.Globalization.CultureInfo CIuk = System.Globalization.CultureInfo.CreateSpecificCulture("en-EN");
			FileOut.WriteLine("NEW");

			double supsurcrosssize;
			int _t = _tt == 0 ? 1 : _tt;

			FileOut.WriteLine(_t);
			FileOut.WriteLine(tR);
			FileOut.WriteLine(tG);
			FileOut.WriteLine(tB);
			FileOut.WriteLine(tA);



			supsurcrosssize = crosssize * 0.5;
			FileOut.WriteLine((Minute - supsurcrosssize).ToString(CIuk) + " " + Intensity.ToString(CIuk));
			FileOut.WriteLine((supsurcrosssize + Minute).ToString(CIuk) + " " + Intensity.ToString(CIuk));


			FileOut.WriteLine(Minute.ToString(CIuk) + " " + Intensity.ToString(CIuk));
			FileOut.WriteLine(Minute.ToString(CIuk) + " " + (supsurcrosssize + Intensity).ToString(CIuk));
			FileOut.WriteLine(Minute.ToString(CIuk) + " " + (Intensity - supsurcrosssize).ToString(CIuk));

			FileOut.Close();
		}
	}
