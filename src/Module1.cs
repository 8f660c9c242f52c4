/*
 * Static helpers for a Windows Forms style program. They fall into four groups. The first is
 * native entry points into kernel32 and the C runtime, with small pointer routines that forward to
 * them. The second draws outlined text and lines with GDI+. The third works on the raw bytes of
 * 32bpp ARGB bitmaps, blending two images or resetting alpha. The last adjusts screen coordinates,
 * clamps or wraps values, reads XML, and parses integers leniently. The drawing and bitmap helpers
 * keep no state between calls. Each bitmap routine locks, copies, edits and writes back its pixels
 * within a single call, and the static fields at the end hold process-wide values at fixed
 * addresses.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;

internal partial class Module1
{
	/// <summary>
	/// DecodePointer and EncodePointer come from kernel32. Their ReliabilityContract declares that
	/// they do not corrupt state and succeed, which lets them be called inside constrained
	/// execution regions.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public static unsafe extern void* DecodePointer(void* _Ptr);

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* EncodePointer(void* _Ptr);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void __std_reverse_trivially_swappable_8(void* p0, void* p1);

	[DllImport("msvcrt.dll", EntryPoint = "fhb", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void fhb(sbyte* p0);

	/// <summary>
	/// As in C, p1 is the item size and p2 the item count, and the return value is the number of
	/// whole items written. A return smaller than p2 means a short write.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "fwrite", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe ulong fwrite(void* p0, ulong p1, ulong p2, _iobuf* p3);

	/// <summary>
	/// Returns the number of whole items read, which is smaller than p2 at end of file or on error,
	/// just as the C function does.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "fread", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe ulong fread(void* p0, ulong p1, ulong p2, _iobuf* p3);

	[DllImport("msvcrt.dll", EntryPoint = "__std_type_info_name", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe sbyte* __std_type_info_name(__std_type_info_data* p0, __type_info_node* p1);

	[DllImport("msvcrt.dll", EntryPoint = "fclose", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int fclose(_iobuf* p0);

	[DllImport("msvcrt.dll", EntryPoint = "isdigit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int isdigit(int p0);

	/// <summary>
	/// The _iobuf pointer returned here is what fread, fwrite and fclose take. In C it is null when
	/// the open fails, so check it before passing it on.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "fopen", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe _iobuf* fopen(sbyte* p0, sbyte* p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void fhc(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* fhd(ulong p0);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxUnregisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("msvcrt.dll", EntryPoint = "__CxxDetectRethrow", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe int __CxxDetectRethrow(void* p0);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxRegisterExceptionObject", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("msvcrt.dll", EntryPoint = "__CxxExceptionFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("msvcrt.dll", EntryPoint = "_invalid_parameter_noinfo_noreturn", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* @new(ulong p0);

	[DllImport("msvcrt.dll", EntryPoint = "_CxxThrowException", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("msvcrt.dll", EntryPoint = "__ExceptionPtrCopy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "__ExceptionPtrDestroy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __ExceptionPtrDestroy(void* p0);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void fhc(void* p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void delete(void* p0, ulong p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "__std_exception_destroy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "__std_exception_copy", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "memmove", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void* memmove(void* p0, void* p1, ulong p2);

	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern unsafe void* _getFiberPtrId();

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "_cexit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	[DllImport("msvcrt.dll", EntryPoint = "Sleep", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint p0);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "abort", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	[DllImport("msvcrt.dll", EntryPoint = "__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("msvcrt.dll", EntryPoint = "__current_exception_context", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern unsafe void** __current_exception_context();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "terminate", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	[MethodImpl(MethodImplOptions.Unmanaged)]
	[DllImport("msvcrt.dll", EntryPoint = "__current_exception", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern unsafe void** __current_exception();

	/// <summary>
	/// The outlined text of the alpha overload below, opaque (alpha 255). Always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DrawOutlinedString(Graphics g, string str, Font Ft, int cx, int cy)
	{
		return DrawOutlinedString(g, str, Ft, 255, cx, cy);
	}

	/// <summary>
	/// Draws the same outline as the overload below, but each of the five copies is laid out in a W
	/// by H rectangle that moves with it. DrawString then wraps the text at width W and clips it to
	/// the box instead of drawing one unbounded line.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DrawOutlinedString(Graphics g, string str, Font Ft, int alpha, int cx, int cy, int W, int H)
	{
		SolidBrush darkBrush = new SolidBrush(Color.FromArgb(alpha, 30, 30, 30));
		float x = cx;
		float y = cy;
		// The four dark copies are drawn first, so the light copy drawn last covers their middle
		// and only a one-pixel dark rim shows around each glyph.
		g.DrawString(str, Ft, darkBrush, new RectangleF(x - 1f, y, W, H));
		g.DrawString(str, Ft, darkBrush, new RectangleF(x + 1f, y, W, H));
		g.DrawString(str, Ft, darkBrush, new RectangleF(x, y - 1f, W, H));
		g.DrawString(str, Ft, darkBrush, new RectangleF(x, y + 1f, W, H));
		SolidBrush lightBrush = new SolidBrush(Color.FromArgb(alpha, 235, 235, 235));
		g.DrawString(str, Ft, lightBrush, new RectangleF(x, y, W, H));
		// The brushes are disposed only after the last DrawString that uses them.
		darkBrush.Dispose();
		lightBrush.Dispose();
		return true;
	}

	/// <summary>
	/// Draws str at (cx, cy) in light grey over four dark copies offset by one pixel left, right,
	/// up and down, which gives a one-pixel outline; both colours use the given alpha.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DrawOutlinedString(Graphics g, string str, Font Ft, int alpha, int cx, int cy)
	{
		SolidBrush darkBrush = new SolidBrush(Color.FromArgb(alpha, 30, 30, 30));
		float x = cx;
		float y = cy;
		g.DrawString(str, Ft, darkBrush, x - 1f, y);
		g.DrawString(str, Ft, darkBrush, x + 1f, y);
		g.DrawString(str, Ft, darkBrush, x, y - 1f);
		g.DrawString(str, Ft, darkBrush, x, y + 1f);
		SolidBrush lightBrush = new SolidBrush(Color.FromArgb(alpha, 235, 235, 235));
		g.DrawString(str, Ft, lightBrush, x, y);
		darkBrush.Dispose();
		lightBrush.Dispose();
		return true;
	}

	/// <summary>
	/// Draws a light line over a dark one two pixels wider, so a one-pixel dark border shows on
	/// each side. The dark pen is fainter (alpha 150) than the light one (alpha 200). It always
	/// returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DrawOutlinedLine(Graphics g, float x1, float y1, float x2, float y2, int t)
	{
		Pen lightPen = new Pen(Color.FromArgb(200, 235, 235, 235), t);
		// Example: t = 3 gives a dark stroke 5 wide under a light stroke 3 wide, leaving 1 pixel
		// of dark on each side. The dark line must be drawn first or it would hide the light one.
		Pen darkPen = new Pen(Color.FromArgb(150, 30, 30, 30), t + 2);
		g.DrawLine(darkPen, x1, y1, x2, y2);
		g.DrawLine(lightPen, x1, y1, x2, y2);
		lightPen.Dispose();
		darkPen.Dispose();
		return true;
	}

	/// <summary>
	/// Draws a single dashed light-grey line with alpha 200 and no outline. It always returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool DrawDashedLine(Graphics g, float x1, float y1, float x2, float y2, int t)
	{
		Pen pen = new Pen(Color.FromArgb(200, 235, 235, 235), t);
		pen.DashStyle = DashStyle.Dash;
		g.DrawLine(pen, x1, y1, x2, y2);
		pen.Dispose();
		return true;
	}

	/// <summary>
	/// Blends bmp1 and bmp2 into bmpr's pixels in place, weighting bmp2 by Opacity out of 255. It
	/// returns 1 on success and 0 when any bitmap is not 32bpp ARGB, when the sizes differ, or when
	/// an exception is thrown. The ref lets a caller's variable be reassigned, but this code only
	/// writes into the existing bitmap.
	/// </summary>
	internal static int AlphaBlendingBMP32ARGB(ref Bitmap bmpr, Bitmap bmp1, Bitmap bmp2, int Opacity)
	{
		BitmapData bitmapData = null;
		BitmapData bitmapData2 = null;
		BitmapData bitmapData3 = null;
		try
		{
			if (bmpr.PixelFormat != PixelFormat.Format32bppArgb || bmp1.PixelFormat != PixelFormat.Format32bppArgb || bmp2.PixelFormat != PixelFormat.Format32bppArgb)
			{
				return 0;
			}
			// Opacity outside 0..255 is clamped rather than rejected, so -10 acts as 0 (pure bmp1)
			// and 300 acts as 255 (pure bmp2).
			if (Opacity < 0)
			{
				Opacity = 0;
			}
			if (Opacity > 0xFF)
			{
				Opacity = 0xFF;
			}
			int width = bmpr.Width;
			int height = bmpr.Height;
			if (bmp1.Width != width || bmp1.Height != height)
			{
				return 0;
			}
			if (bmp2.Width != width || bmp2.Height != height)
			{
				return 0;
			}
			Rectangle rect = new Rectangle(0, 0, width, height);
			bitmapData = bmpr.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			IntPtr scan = bitmapData.Scan0;
			// A single byte count n, stride times height, is used for all three buffers. This
			// depends on the format and size checks above making the three layouts match.
			int n = bitmapData.Stride * bitmapData.Height;
			byte[] bufr = new byte[n];
			Marshal.Copy(scan, bufr, 0, n);
			bitmapData2 = bmp1.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			IntPtr scan1 = bitmapData2.Scan0;
			byte[] buf1 = new byte[n];
			Marshal.Copy(scan1, buf1, 0, n);
			bitmapData3 = bmp2.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			IntPtr scan2 = bitmapData3.Scan0;
			byte[] buf2 = new byte[n];
			Marshal.Copy(scan2, buf2, 0, n);
			int i = 0;
			while (i < bufr.Length)
			{
				// Each colour byte is a weighted mean with integer division. For example, Opacity
				// 64 gives w1 = 191, and bytes 200 and 100 give (200*191 + 100*64) / 255 = 44600 /
				// 255 = 174.
				int w1 = 0xFF - Opacity;
				bufr[i] = (byte)((buf1[i] * w1 + buf2[i] * Opacity) / byte.MaxValue);
				i++;
				bufr[i] = (byte)((buf1[i] * w1 + buf2[i] * Opacity) / byte.MaxValue);
				i++;
				bufr[i] = (byte)((buf1[i] * w1 + buf2[i] * Opacity) / byte.MaxValue);
				i++;
				// In 32bpp ARGB memory order each pixel is B, G, R, A. This fourth increment skips
				// the alpha byte, so alpha is not blended and keeps the value read from bmpr's
				// buffer.
				i++;
			}
			// The unlocks come after the copy back, because Scan0 is valid only while the bits are
			// locked. An exception before this point unlocks what was locked, in the catch.
			Marshal.Copy(bufr, 0, scan, n);
			bmp1.UnlockBits(bitmapData2);
			bmp2.UnlockBits(bitmapData3);
			bmpr.UnlockBits(bitmapData);
			return 1;
		}
		catch (Exception)
		{
			// A non-null BitmapData shows that its LockBits succeeded. Only those bitmaps are
			// unlocked here, so a failure partway through releases exactly what was locked.
			if (bitmapData != null)
			{
				bmpr.UnlockBits(bitmapData);
			}
			if (bitmapData2 != null)
			{
				bmp1.UnlockBits(bitmapData2);
			}
			if (bitmapData3 != null)
			{
				bmp2.UnlockBits(bitmapData3);
			}
			return 0;
		}
	}

	/// <summary>
	/// Sets every pixel's alpha to Opacity, clamped to 0..255, except near-black pixels, which
	/// become fully transparent. It returns 1 on success and 0 on a wrong pixel format or an
	/// exception.
	/// </summary>
	internal static int AlphaChangeAndBlackZeroBMP32ARGB(ref Bitmap bmpr, int Opacity)
	{
		try
		{
			if (bmpr.PixelFormat != PixelFormat.Format32bppArgb)
			{
				return 0;
			}
			if (Opacity < 0)
			{
				Opacity = 0;
			}
			if (Opacity > 0xFF)
			{
				Opacity = 0xFF;
			}
			int width = bmpr.Width;
			int height = bmpr.Height;
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData bitmapData = bmpr.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			IntPtr scan = bitmapData.Scan0;
			int n = bitmapData.Stride * bitmapData.Height;
			byte[] buf = new byte[n];
			Marshal.Copy(scan, buf, 0, n);
			// The index starts at 3, the alpha byte of the first pixel. Each pixel's colour bytes
			// sit at i-3..i-1.
			int i = 3;
			while (i < buf.Length)
			{
				// A pixel counts as black when all three colour bytes are 0 or 1. For example,
				// B,G,R = 0,1,0 gets alpha 0, while 2,0,0 gets Opacity.
				if (buf[i - 3] <= 1 && buf[i - 2] <= 1 && buf[i - 1] <= 1)
				{
					buf[i] = 0;
				}
				else
				{
					buf[i] = (byte)Opacity;
				}
				i += 4;
			}
			Marshal.Copy(buf, 0, scan, n);
			bmpr.UnlockBits(bitmapData);
			return 1;
		}
		catch (Exception)
		{
			return 0;
		}
	}

	/// <summary>
	/// Rewrites *XX and *YY through the pointers, in pixels of the graphics' visible clip size.
	/// Without centring, a negative value counts back from the right or bottom edge. With centring,
	/// the value becomes an offset from the middle.
	/// </summary>
	internal static unsafe void MaJXXYY(Graphics g, [MarshalAs(UnmanagedType.U1)] bool centerscreenX, [MarshalAs(UnmanagedType.U1)] bool centerscreenY, int* XX, int* YY)
	{
		// Example: with an 800-wide clip, XX = -50 becomes 750. A non-negative XX is left
		// unchanged. The cast to int truncates any fraction.
		if (*XX < 0 && !centerscreenX)
		{
			*XX = (int)((float)*XX + (double)g.VisibleClipBounds.Size.Width);
		}
		if (*YY < 0 && !centerscreenY)
		{
			*YY = (int)((float)*YY + (double)g.VisibleClipBounds.Size.Height);
		}
		// Centring adds half the size whatever the sign. With an 800-wide clip, XX = -50 becomes
		// 350 and XX = 20 becomes 420. The negative-edge rule above is skipped because
		// centerscreenX is set.
		if (centerscreenX)
		{
			*XX = (int)(*XX + (double)g.VisibleClipBounds.Size.Width * 0.5);
		}
		if (centerscreenY)
		{
			*YY = (int)(*YY + (double)g.VisibleClipBounds.Size.Height * 0.5);
		}
	}

	/// <summary>
	/// When perio is false, Val is clamped to [ValMin, ValMax]. When it is true, Val is shifted by
	/// whole periods of ValMax - ValMin until it lies in that range.
	/// </summary>
	internal static double ClampOrWrap(double Val, double ValMin, double ValMax, [MarshalAs(UnmanagedType.U1)] bool perio)
	{
		if (!perio)
		{
			if (Val < ValMin)
			{
				Val = ValMin;
			}
			if (Val > ValMax)
			{
				Val = ValMax;
			}
		}
		else
		{
			// Example with 0..360: -30 becomes 330, and 725 becomes 365 and then 5. Both ends are
			// inclusive, so 360 stays 360 and 0 stays 0, because only values strictly outside the
			// range are shifted.
			double period = ValMax - ValMin;
			if (Val < ValMin)
			{
				do
				{
					Val = period + Val;
				}
				while (Val < ValMin);
			}
			if (Val > ValMax)
			{
				do
				{
					Val -= period;
				}
				while (Val > ValMax);
			}
		}
		return Val;
	}

	/// <summary>
	/// This is the placement form: it allocates nothing, ignores _Size and hands back _Where, so
	/// the caller builds the object in memory it already owns.
	/// </summary>
	internal static unsafe void* @new(ulong _Size, void* _Where)
	{
		return _Where;
	}

	internal static double sqrtl(double _X)
	{
		return Math.Sqrt(_X);
	}

	internal static double abs(double _Xx)
	{
		return Math.Abs(_Xx);
	}

	internal static double sqrt(double _Xx)
	{
		return Math.Sqrt(_Xx);
	}

	/// <summary>
	/// daa through dae take no input and hold no state. Each returns the fixed constant in its
	/// body.
	/// </summary>
	internal static int daa()
	{
		return int.MinValue;
	}

	internal static int dab()
	{
		return int.MaxValue;
	}

	internal static long dac()
	{
		return long.MaxValue;
	}

	internal static double dad()
	{
		return 2.2250738585072014e-308;
	}

	internal static double dae()
	{
		return double.MaxValue;
	}

	/// <summary>
	/// Releases whatever the exception pointer at _This refers to through the runtime's
	/// __ExceptionPtrDestroy.
	/// </summary>
	internal static unsafe void dap(std.exception_ptr* _This)
	{
		__ExceptionPtrDestroy((void*)_This);
	}

	[SpecialName]
	internal static unsafe std.exception_ptr* daq(std.exception_ptr* _This, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy((void*)_This, (void*)_Rhs);
		return _This;
	}

	internal static unsafe void* das(ulong _Bytes)
	{
		return @new(_Bytes);
	}

	/// <summary>
	/// Returns _Len unchanged.
	/// </summary>
	internal static ulong dau(ulong _Len)
	{
		return _Len;
	}

	/// <summary>
	/// dav, daw, dax and day have empty bodies, so calling them changes nothing. daz always returns
	/// null.
	/// </summary>
	internal static unsafe void dav(std._Container_base0* _This)
	{
	}

	internal static unsafe void daw(std._Container_base0* _This, std._Container_base0* _Other)
	{
	}

	internal static unsafe void dax(std._Container_base0* _This, std._Fake_allocator* _Alloc)
	{
	}

	internal static unsafe void day(std._Iterator_base0* _This, void* _Ptr)
	{
	}

	internal static unsafe std._Container_base0* daz(std._Iterator_base0* _This)
	{
		return null;
	}

	/// <summary>
	/// Copies the first 8 bytes at _Parent into the first 8 bytes at _This, or stores zero there
	/// when _Parent is null. Both pointers must reach at least 8 writable or readable bytes.
	/// </summary>
	internal static unsafe void dbc(std._Iterator_base12* _This, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*((long*)_This) = *((long*)_Parent);
		}
		else
		{
			*((long*)_This) = 0L;
		}
	}

	/// <summary>
	/// Returns _This untouched. _Alloc and _Container are not read, and dbe below likewise does
	/// nothing.
	/// </summary>
	internal static unsafe std._Fake_proxy_ptr_impl* dbd(std._Fake_proxy_ptr_impl* _This, std._Fake_allocator* _Alloc, std._Container_base0* _Container)
	{
		return _This;
	}

	internal static unsafe void dbe(std._Fake_proxy_ptr_impl* _Left)
	{
	}

	/// <summary>
	/// Returns every element in document order with the given tag name. It returns null only when
	/// an XmlException is thrown, so callers must handle both null and an empty list.
	/// </summary>
	internal static XmlNodeList GetTag(XmlDocument doc, string TagName)
	{
		try
		{
			return doc.GetElementsByTagName(TagName);
		}
		catch (XmlException)
		{
		}
		return null;
	}

	/// <summary>
	/// Returns the attribute's value, or an empty string when the attribute is absent. It also
	/// returns an empty string when elem or its Attributes collection is null, since
	/// XmlNode.Attributes is null for non-element nodes and the resulting NullReferenceException is
	/// caught.
	/// </summary>
	internal static string GetAttribute(XmlNode elem, string AttributeName)
	{
		string text = "";
		try
		{
			if (elem.Attributes[AttributeName] != null)
			{
				text = elem.Attributes[AttributeName].Value.ToString();
			}
		}
		catch (NullReferenceException)
		{
		}
		return text;
	}

	internal static int GetIntFromStr(string str)
	{
		int result = 0;
		// The first attempt uses the current culture with the default integer style, which allows
		// only surrounding white space and a leading sign.
		if (!int.TryParse(str, out result))
		{
			// The fallbacks use NumberStyles.Any, which also accepts parentheses, currency symbols
			// and group separators. For example, "(5)" fails the first attempt and parses here as
			// -5. If every attempt fails, TryParse leaves result at 0, so 0 is returned for text
			// that cannot be parsed as well as for "0".
			if (!int.TryParse(str, NumberStyles.Any, CultureInfo.CreateSpecificCulture("fr-FR"), out result))
			{
				int.TryParse(str, NumberStyles.Any, CultureInfo.CreateSpecificCulture("en-EN"), out result);
			}
		}
		return result;
	}

	/// <summary>
	/// FixedAddressValueType keeps each such static field at one address for the life of the
	/// application domain, so native code and pointers taken to it stay valid.
	/// </summary>
	[FixedAddressValueType]
	internal static int cwa;

	[FixedAddressValueType]
	internal static d.Progress cwc;

	[FixedAddressValueType]
	internal static d.Progress cwe;

	[FixedAddressValueType]
	internal static int cwj;

	[FixedAddressValueType]
	internal static bool cwl;

	[FixedAddressValueType]
	internal static d.Progress cwm;

	[FixedAddressValueType]
	internal static d.Progress cwo;

	/// <summary>
	/// The begin and end fields each hold a pointer to a run of function pointers that take no
	/// arguments and return nothing.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal unsafe static void* cyq;

	[FixedAddressValueType]
	internal static int cyr;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;
}
