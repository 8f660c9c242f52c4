using System;

// The image core's data types. Each holds its sizes and a pointer to its values in unmanaged
// memory (Marshal.AllocHGlobal), row after row, then plane after plane. The element type follows
// the format code of Module1.GetFormat: x00 8-bit, x01 int, x02 float, x03 double, x04 complex
// (real and imaginary parts side by side).

// 1D data (codes 100 to 104): N values.
internal unsafe struct cb { public int N; public byte* V; }
internal unsafe struct ce { public int N; public int* V; }
internal unsafe struct cd { public int N; public float* V; }
internal unsafe struct cc { public int N; public double* V; }
internal unsafe struct cf { public int N; public double* V; }

// 2D images (codes 200 to 204): W x H values.
internal unsafe struct ci { public int W; public int H; public byte* V; }
internal unsafe struct cj { public int W; public int H; public int* V; }
internal unsafe struct ck { public int W; public int H; public float* V; }
internal unsafe struct cl { public int W; public int H; public double* V; }
internal unsafe struct cm { public int W; public int H; public double* V; }

// 3D volumes (codes 300 to 304): W x H x Z values.
internal unsafe struct cs { public int W; public int H; public int Z; public byte* V; }
internal unsafe struct ct { public int W; public int H; public int Z; public int* V; }
internal unsafe struct cu { public int W; public int H; public int Z; public float* V; }
internal unsafe struct cv { public int W; public int H; public int Z; public double* V; }
internal unsafe struct cw { public int W; public int H; public int Z; public double* V; }

// 8-bit image of the bitmap and TIFF converters (V2UC).
internal unsafe struct bs { public int W; public int H; public byte* V; }

// Axis units of a data set: names and units as ANSI strings in unmanaged memory, start and
// increment of each axis. Module1.dcv writes the first field.
internal unsafe struct sUNIT
{
	public sbyte* XName; public sbyte* YName; public sbyte* ZName;
	public sbyte* XUnit; public sbyte* YUnit; public sbyte* ZUnit;
	public double XStart; public double YStart; public double ZStart;
	public double XIncr; public double YIncr; public double ZIncr;
}
