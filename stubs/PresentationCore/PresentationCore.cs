// Stand-in for the parts of WPF's PresentationCore that the program calls; Mono has no
// PresentationCore. TIFF frames are read through System.Drawing's multi-page support, the clipboard
// goes through the Windows Forms clipboard.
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

	/// <summary>A picture held as a System.Drawing bitmap.</summary>
	public class BitmapSource
	{
		internal System.Drawing.Bitmap Bmp;
		internal System.Windows.Media.PixelFormat Fmt;
		internal BitmapSource(System.Drawing.Bitmap bmp, System.Windows.Media.PixelFormat fmt) { Bmp = bmp; Fmt = fmt; }
		public double Width { get { return Bmp.Width; } }
		public double Height { get { return Bmp.Height; } }
		public System.Windows.Media.PixelFormat Format { get { return Fmt; } }
	}

	public class BitmapFrame : BitmapSource
	{
		internal BitmapFrame(System.Drawing.Bitmap bmp, System.Windows.Media.PixelFormat fmt) : base(bmp, fmt) { }
		public static BitmapFrame Create(BitmapSource source) { return new BitmapFrame(source.Bmp, source.Fmt); }
	}

	/// <summary>Reads every page of a TIFF; any other file gives FileFormatException with the
	/// stream left where it was, so the caller can hand it to System.Drawing.</summary>
	public class TiffBitmapDecoder
	{
		readonly List<BitmapFrame> frames = new List<BitmapFrame>();

		public TiffBitmapDecoder(Stream stream, BitmapCreateOptions createOptions, BitmapCacheOption cacheOption)
		{
			long start = stream.Position;
			byte[] head = new byte[4];
			int n = stream.Read(head, 0, 4);
			stream.Position = start;
			bool tiff = n == 4 && ((head[0] == 0x49 && head[1] == 0x49 && head[2] == 42 && head[3] == 0) || (head[0] == 0x4D && head[1] == 0x4D && head[2] == 0 && head[3] == 42));
			if (!tiff)
				throw new FileFormatException("not a TIFF file");
			MemoryStream ms = new MemoryStream();
			stream.CopyTo(ms);
			stream.Position = start;
			ms.Position = 0;
			System.Drawing.Image img = System.Drawing.Image.FromStream(ms);
			int count = img.GetFrameCount(FrameDimension.Page);
			for (int i = 0; i < count; i++)
			{
				img.SelectActiveFrame(FrameDimension.Page, i);
				frames.Add(new BitmapFrame(new System.Drawing.Bitmap(img), System.Windows.Media.PixelFormats.Default));
			}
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
