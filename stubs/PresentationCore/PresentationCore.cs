// Stand-in for the parts of WPF's PresentationCore that the program calls; Mono has no
// PresentationCore. TIFF pages are listed from the file's own IFDs and decoded one at a time
// through System.Drawing (libgdiplus reads 8-bit, 16-bit grey and RGB pages); the clipboard's image
// is read from the X clipboard with xclip.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;

namespace System.Windows.Media
{
	public struct PixelFormat
	{
		internal int Bits;
		internal PixelFormat(int bits) { Bits = bits; }
		public static bool operator ==(PixelFormat a, PixelFormat b) { return a.Bits == b.Bits; }
		public static bool operator !=(PixelFormat a, PixelFormat b) { return a.Bits != b.Bits; }
	}

	public static class PixelFormats
	{
		public static readonly PixelFormat Default = new PixelFormat(0);
		public static readonly PixelFormat Gray16 = new PixelFormat(-16);
	}
}

namespace System.Windows.Ink
{
	// Only here so that the namespace exists.
	internal static class InkPlaceholder { }
}

namespace System.Windows.Media.Imaging
{
	public enum BitmapCreateOptions { PreservePixelFormat = 1 }
	public enum BitmapCacheOption { Default = 0 }

	/// <summary>A picture held as a System.Drawing bitmap, decoded when first used.</summary>
	public class BitmapSource
	{
		System.Drawing.Bitmap bmp;
		readonly Func<System.Drawing.Bitmap> decode;
		readonly int width, height;
		readonly System.Windows.Media.PixelFormat fmt;
		internal BitmapSource(System.Drawing.Bitmap bmp, System.Windows.Media.PixelFormat fmt) : this(null, bmp.Width, bmp.Height, fmt) { this.bmp = bmp; }
		internal BitmapSource(Func<System.Drawing.Bitmap> decode, int width, int height, System.Windows.Media.PixelFormat fmt)
		{
			this.decode = decode; this.width = width; this.height = height; this.fmt = fmt;
		}
		internal System.Drawing.Bitmap Bmp { get { if (bmp == null) bmp = decode(); return bmp; } }
		public double Width { get { return width; } }
		public double Height { get { return height; } }
		public System.Windows.Media.PixelFormat Format { get { return fmt; } }
	}

	public class BitmapFrame : BitmapSource
	{
		internal BitmapFrame(System.Drawing.Bitmap bmp, System.Windows.Media.PixelFormat fmt) : base(bmp, fmt) { }
		internal BitmapFrame(Func<System.Drawing.Bitmap> decode, int width, int height, System.Windows.Media.PixelFormat fmt) : base(decode, width, height, fmt) { }
		public static BitmapFrame Create(BitmapSource source) { return new BitmapFrame(() => source.Bmp, (int)source.Width, (int)source.Height, source.Format); }
	}

	/// <summary>Reads every page of a TIFF: sizes and pixel format from the file's own IFDs (one
	/// 16-bit grey sample gives PixelFormats.Gray16), pixels through System.Drawing when a page is
	/// used. Any other file gives FileFormatException with the stream left where it was, so the
	/// caller can hand it to System.Drawing.</summary>
	public class TiffBitmapDecoder
	{
		readonly List<BitmapFrame> frames = new List<BitmapFrame>();
		readonly List<long> ifds = new List<long>();
		byte[] f;
		bool mm;

		public TiffBitmapDecoder(Stream stream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
		{
			long start = stream.Position;
			byte[] head = new byte[4];
			int n = stream.Read(head, 0, 4);
			stream.Position = start;
			bool ii = n == 4 && head[0] == 0x49 && head[1] == 0x49 && head[2] == 42 && head[3] == 0;
			mm = n == 4 && head[0] == 0x4D && head[1] == 0x4D && head[2] == 0 && head[3] == 42;
			if (!ii && !mm)
				throw new FileFormatException("not a TIFF file");
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			stream.Position = start;
			f = ms.ToArray();
			// the chain of IFDs: one per page
			long ifd = Entier(4, 4);
			while (ifd != 0 && ifd + 2 <= f.Length && !ifds.Contains(ifd))
			{
				int count = (int)Entier(ifd, 2);
				int w = 0, h = 0, bits = 1, samples = 1, photometric = 0;
				for (int i = 0; i < count; i++)
				{
					long e = ifd + 2 + 12 * i;
					int tag = (int)Entier(e, 2);
					int type = (int)Entier(e + 2, 2);
					long nval = Entier(e + 4, 4);
					// a SHORT value sits in the entry itself; several SHORTs (BitsPerSample of RGB) elsewhere
					long val = type == 3 ? Entier(nval > 2 ? Entier(e + 8, 4) : e + 8, 2) : Entier(e + 8, 4);
					if (tag == 256) w = (int)val;
					if (tag == 257) h = (int)val;
					if (tag == 258) bits = (int)val;
					if (tag == 262) photometric = (int)val;
					if (tag == 277) samples = (int)val;
				}
				bool gray16 = bits == 16 && samples == 1 && photometric <= 1;
				int page = frames.Count;
				ifds.Add(ifd);
				frames.Add(new BitmapFrame(() => Page(page), w, h, gray16 ? System.Windows.Media.PixelFormats.Gray16 : System.Windows.Media.PixelFormats.Default));
				ifd = Entier(ifd + 2 + 12 * count, 4);
			}
		}

		long Entier(long pos, int size)
		{
			long v = 0;
			for (int i = 0; i < size; i++)
				v |= (long)f[pos + (mm ? size - 1 - i : i)] << (8 * i);
			return v;
		}

		void Poser(long pos, long v)
		{
			for (int i = 0; i < 4; i++)
				f[pos + (mm ? 3 - i : i)] = (byte)(v >> (8 * i));
		}

		// System.Drawing decodes every page of a file it opens: the file is shown to it as a
		// one-page TIFF (first IFD pointer on this page, its next pointer 0), then restored.
		System.Drawing.Bitmap Page(int page)
		{
			long ifd = ifds[page];
			long next = ifd + 2 + 12 * Entier(ifd, 2);
			long first = Entier(4, 4), after = Entier(next, 4);
			Poser(4, ifd);
			Poser(next, 0);
			System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(System.Drawing.Image.FromStream(new MemoryStream(f)));
			Poser(4, first);
			Poser(next, after);
			return bmp;
		}

		public IList<BitmapFrame> Frames { get { return frames; } }
	}

	public abstract class BitmapEncoder
	{
		readonly List<BitmapFrame> frames = new List<BitmapFrame>();
		public IList<BitmapFrame> Frames { get { return frames; } }
		internal abstract ImageFormat Format { get; }
		public void Save(Stream stream) { frames[0].Bmp.Save(stream, Format); }
	}

	public class PngBitmapEncoder : BitmapEncoder
	{
		internal override ImageFormat Format { get { return ImageFormat.Png; } }
	}
}

namespace System.Windows
{
	/// <summary>
	/// The clipboard's image. Mono's Windows Forms clipboard gives no images, so the X clipboard is
	/// read with xclip (its PNG form).
	/// </summary>
	public static class Clipboard
	{
		public static bool ContainsImage()
		{
			return System.Text.Encoding.ASCII.GetString(Xclip("TARGETS")).Contains("image/png");
		}

		public static System.Windows.Media.Imaging.BitmapSource GetImage()
		{
			byte[] png = Xclip("image/png");
			if (png.Length == 0) return null;
			return new System.Windows.Media.Imaging.BitmapFrame(new System.Drawing.Bitmap(new MemoryStream(png)), System.Windows.Media.PixelFormats.Default);
		}

		static byte[] Xclip(string target)
		{
			try
			{
				System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo("xclip", "-selection clipboard -t " + target + " -o");
				psi.UseShellExecute = false;
				psi.RedirectStandardOutput = true;
				psi.RedirectStandardError = true;
				using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(psi))
				{
					MemoryStream ms = new MemoryStream();
					p.StandardOutput.BaseStream.CopyTo(ms);
					p.WaitForExit();
					return p.ExitCode == 0 ? ms.ToArray() : new byte[0];
				}
			}
			catch (Exception)
			{
				return new byte[0];
			}
		}
	}
}
