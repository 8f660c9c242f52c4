// Stand-in plugin for the program's plugin mechanism (its own plugins are not available here): a
// threshold on the image IN. It reads its parameters and the program's header in "namePAR.xml"
// beside itself (name = its own file name, so a copy under another name reads its own PAR),
// reads IN (a BMP), writes the result to PREV when procExecute is false and to OUT when true
// (or in a batch run), with an export .csv, and prints its progress on stdout.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

static class Program
{
	static int Main()
	{
		try
		{
			string exe = Assembly.GetEntryAssembly().Location;
			string name = Path.GetFileNameWithoutExtension(exe);
			XmlDocument doc = new XmlDocument();
			doc.Load(Path.Combine(Path.GetDirectoryName(exe), name + "PAR.xml"));

			// A batch run (BatchMode) wants the final result too.
			bool execute = Get(doc, "procExecute") == "true" || Get(doc, "BatchMode") == "true";
			string fnOUT = execute ? Get(doc, "OUT") : Get(doc, "OUTPREV");
			double seuil = ToDouble(Get(doc, "seuil"), 128);
			int niveau = (int)ToDouble(Get(doc, "niveau"), 255);
			bool inverse = Get(doc, "inverse") == "true";
			bool garder = Get(doc, "mode") == "garder";
			string sep = Get(doc, "separateur") == "" ? ";" : Get(doc, "separateur");

			Console.WriteLine(name + ": reading " + Path.GetFileName(Get(doc, "IN")));
			byte[] lum = Luminance(Get(doc, "IN"), out int W, out int H);
			// Dark pixels of the mask (a BMP of the same size, otherwise ignored) stay off. In the
			// drawing mode (parameter dessin) the mask is what was drawn on the picture (MaskBMP).
			string fnMasque = Get(doc, "dessin") == "true" ? Get(doc, "MaskBMP") : Get(doc, "masque");
			byte[] masque = null;
			if (File.Exists(fnMasque))
			{
				masque = Luminance(fnMasque, out int WM, out int HM);
				if (WM != W || HM != H) masque = null;
			}

			Bitmap res = new Bitmap(W, H, PixelFormat.Format8bppIndexed);
			ColorPalette pal = res.Palette;
			for (int i = 0; i < 256; i++) pal.Entries[i] = Color.FromArgb(i, i, i);
			res.Palette = pal;
			BitmapData bd = res.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
			byte[] row = new byte[bd.Stride];
			long nb = 0;
			for (int y = 0; y < H; y++)
			{
				for (int x = 0; x < W; x++)
				{
					byte v = lum[y * W + x];
					bool on = (v >= seuil) != inverse && (masque == null || masque[y * W + x] >= 128);
					row[x] = on ? (garder ? v : (byte)niveau) : (byte)0;
					if (on) nb++;
				}
				System.Runtime.InteropServices.Marshal.Copy(row, 0, bd.Scan0 + y * bd.Stride, bd.Stride);
				if ((y + 1) % Math.Max(1, H / 4) == 0) Console.WriteLine(name + ": " + (100 * (y + 1) / H) + " %");
			}
			res.UnlockBits(bd);

			if (execute && Get(doc, "Export") != "")
			{
				File.WriteAllText(Get(doc, "Export"), "Name" + sep + "Threshold" + sep + "Pixels" + sep + "Total" + sep + "Fraction\r\n"
					+ Get(doc, "nom") + sep + seuil.ToString(CultureInfo.InvariantCulture) + sep + nb + sep + ((long)W * H) + sep
					+ ((double)nb / ((long)W * H)).ToString("0.0000", CultureInfo.InvariantCulture) + "\r\n");
				Console.WriteLine(name + ": export " + Path.GetFileName(Get(doc, "Export")));
			}

			// Written under another name, then renamed, so the program never reads half a file.
			using (FileStream fs = new FileStream(fnOUT + ".tmp", FileMode.Create))
				res.Save(fs, ImageFormat.Bmp);
			if (File.Exists(fnOUT)) File.Delete(fnOUT);
			File.Move(fnOUT + ".tmp", fnOUT);
			// A batch run keeps the preview of each step too.
			if (Get(doc, "BatchMode") == "true") File.Copy(fnOUT, Get(doc, "OUTPREV"), true);
			Console.WriteLine(name + ": " + nb + " pixels over the threshold, written to " + Path.GetFileName(fnOUT));
			return 0;
		}
		catch (Exception e)
		{
			Console.WriteLine("Error: " + e.Message);
			return 1;
		}
	}

	// The Value of the first element of that name: a header field or a parameter Id.
	static string Get(XmlDocument doc, string tag)
	{
		XmlNodeList tl = doc.GetElementsByTagName(tag);
		if (tl.Count == 0 || tl[0].Attributes["Value"] == null) return "";
		return tl[0].Attributes["Value"].Value;
	}

	static double ToDouble(string s, double def)
	{
		double d;
		if (double.TryParse(s.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
		return def;
	}

	// Grey levels (mean of R, G and B) of a BMP read through a FileStream.
	static byte[] Luminance(string fn, out int W, out int H)
	{
		using (FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read))
		using (Bitmap src = new Bitmap(fs))
		{
			W = src.Width;
			H = src.Height;
			Bitmap b24 = new Bitmap(W, H, PixelFormat.Format24bppRgb);
			using (Graphics g = Graphics.FromImage(b24))
				g.DrawImage(src, new Rectangle(0, 0, W, H));
			BitmapData bd = b24.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			byte[] data = new byte[bd.Stride * H];
			System.Runtime.InteropServices.Marshal.Copy(bd.Scan0, data, 0, data.Length);
			b24.UnlockBits(bd);
			byte[] lum = new byte[W * H];
			for (int y = 0; y < H; y++)
				for (int x = 0; x < W; x++)
				{
					int p = y * bd.Stride + 3 * x;
					lum[y * W + x] = (byte)((data[p] + data[p + 1] + data[p + 2]) / 3);
				}
			return lum;
		}
	}
}
