// Stand-in for the parts of WPF's PresentationCore that the program calls; Mono has no
// PresentationCore. TIFF pages are listed from the file's own IFDs and decoded through
// System.Drawing's multi-page support (libgdiplus reads 8-bit, 16-bit grey and RGB pages); the
// clipboard goes through the Windows Forms clipboard.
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
		public override bool Equals(object o) { return o is PixelFormat && ((PixelFormat)o).Bits == Bits; }
		public override int GetHashCode() { return Bits; }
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
	public enum BitmapCreateOptions { None = 0, PreservePixelFormat = 1 }
	public enum BitmapCacheOption { Default = 0, OnDemand = 0, OnLoad = 1, None = 2 }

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
	/// 16-bit grey sample gives PixelFormats.Gray16), pixels through System.Drawing's multi-page
	/// support when a page is used. Any other file gives FileFormatException with the stream left
	/// where it was, so the caller can hand it to System.Drawing.</summary>
	public class TiffBitmapDecoder
	{
		readonly List<BitmapFrame> frames = new List<BitmapFrame>();
		System.Drawing.Image img;

		public TiffBitmapDecoder(Stream stream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
		{
			long start = stream.Position;
			byte[] head = new byte[4];
			int n = stream.Read(head, 0, 4);
			stream.Position = start;
			bool ii = n == 4 && head[0] == 0x49 && head[1] == 0x49 && head[2] == 42 && head[3] == 0;
			bool mm = n == 4 && head[0] == 0x4D && head[1] == 0x4D && head[2] == 0 && head[3] == 42;
			if (!ii && !mm)
				throw new FileFormatException("not a TIFF file");
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			stream.Position = start;
			byte[] f = ms.ToArray();
			// the chain of IFDs: one per page
			long ifd = Entier(f, 4, 4, mm);
			while (ifd != 0 && ifd + 2 <= f.Length && frames.Count < 65536)
			{
				int count = (int)Entier(f, ifd, 2, mm);
				int w = 0, h = 0, bits = 1, samples = 1, photometric = 0;
				for (int i = 0; i < count; i++)
				{
					long e = ifd + 2 + 12 * i;
					int tag = (int)Entier(f, e, 2, mm);
					int type = (int)Entier(f, e + 2, 2, mm);
					long nval = Entier(f, e + 4, 4, mm);
					// a SHORT value sits in the entry itself; several SHORTs (BitsPerSample of RGB) elsewhere
					long val = type == 3 ? Entier(f, nval > 2 ? Entier(f, e + 8, 4, mm) : e + 8, 2, mm) : Entier(f, e + 8, 4, mm);
					if (tag == 256) w = (int)val;
					if (tag == 257) h = (int)val;
					if (tag == 258) bits = (int)val;
					if (tag == 262) photometric = (int)val;
					if (tag == 277) samples = (int)val;
				}
				bool gray16 = bits == 16 && samples == 1 && photometric <= 1;
				int page = frames.Count;
				frames.Add(new BitmapFrame(() => Page(ms, page), w, h, gray16 ? System.Windows.Media.PixelFormats.Gray16 : System.Windows.Media.PixelFormats.Default));
				ifd = Entier(f, ifd + 2 + 12 * count, 4, mm);
			}
		}

		static long Entier(byte[] f, long pos, int size, bool mm)
		{
			long v = 0;
			for (int i = 0; i < size; i++)
				v |= (long)f[pos + (mm ? size - 1 - i : i)] << (8 * i);
			return v;
		}

		System.Drawing.Bitmap Page(MemoryStream ms, int page)
		{
			if (img == null)
			{
				ms.Position = 0;
				img = System.Drawing.Image.FromStream(ms);
			}
			img.SelectActiveFrame(FrameDimension.Page, page);
			return new System.Drawing.Bitmap(img);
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
	public static class Clipboard
	{
		public static bool ContainsImage() { return System.Windows.Forms.Clipboard.ContainsImage(); }

		public static System.Windows.Media.Imaging.BitmapSource GetImage()
		{
			System.Drawing.Image img = System.Windows.Forms.Clipboard.GetImage();
			if (img == null) return null;
			return new System.Windows.Media.Imaging.BitmapFrame(new System.Drawing.Bitmap(img), System.Windows.Media.PixelFormats.Default);
		}
	}
}
