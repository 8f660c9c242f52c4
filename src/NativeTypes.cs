using System;

// The image core's data types. Each holds its sizes and a pointer to its values in unmanaged
// memory (Marshal.AllocHGlobal), row after row, then plane after plane. The element type follows
// the format code of Module1.GetFormat: x00 8-bit, x01 int, x02 float, x03 double, x04 complex
// (real and imaginary parts side by side). Each is named F, its dimension, then its element
// type (UC 8-bit, I int, F float, D double, CX complex), as in LoadF2CX or BmpToF2UC.

// 1D data (codes 100 to 104): N values.
internal unsafe struct F1UC { public int N; public byte* V; }
internal unsafe struct F1I { public int N; public int* V; }
internal unsafe struct F1F { public int N; public float* V; }
internal unsafe struct F1D { public int N; public double* V; }
internal unsafe struct F1CX { public int N; public double* V; }

// 2D images (codes 200 to 204): W x H values.
internal unsafe struct F2UC { public int W; public int H; public byte* V; }
internal unsafe struct F2I { public int W; public int H; public int* V; }
internal unsafe struct F2F { public int W; public int H; public float* V; }
internal unsafe struct F2D { public int W; public int H; public double* V; }
internal unsafe struct F2CX { public int W; public int H; public double* V; }

// 3D volumes (codes 300 to 304): W x H x Z values.
internal unsafe struct F3UC { public int W; public int H; public int Z; public byte* V; }
internal unsafe struct F3I { public int W; public int H; public int Z; public int* V; }
internal unsafe struct F3F { public int W; public int H; public int Z; public float* V; }
internal unsafe struct F3D { public int W; public int H; public int Z; public double* V; }
internal unsafe struct F3CX { public int W; public int H; public int Z; public double* V; }

// 8-bit image of the bitmap and TIFF converters (BmpToV2UC, TiffMPToV2UC).
internal unsafe struct V2UC { public int W; public int H; public byte* V; }

// Axis units of a data set: names and units as ANSI strings in unmanaged memory, start and
// increment of each axis. Module1.SetUnitXName writes the first field.
internal unsafe struct sUNIT
{
	public sbyte* XName; public sbyte* YName; public sbyte* ZName;
	public sbyte* XUnit; public sbyte* YUnit; public sbyte* ZUnit;
	public double XStart; public double YStart; public double ZStart;
	public double XIncr; public double YIncr; public double ZIncr;
}
