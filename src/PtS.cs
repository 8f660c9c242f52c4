using System;

namespace std
{
	// vector of double of the curve savers (filled by the curves issue).
	internal struct bm { public IntPtr h; }
}

// Curve plot (filled by the curves issue).
internal struct PtS { public IntPtr h; }
