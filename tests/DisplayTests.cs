/*
 * Drives the display of Module1 through a Form1 window. The tests fill the slot globals by hand,
 * call Show, then read the private BMPshow bitmap through Form1Access. DeuxImages puts the view in
 * a known state with two flat 4 x 4 grey images, so each pixel read tells which slot it came from.
 * Other tests call the volume slice, parallax, cursor text and normalisation functions directly on
 * images built here. The collection attribute keeps these tests from running alongside others in
 * it, since all of them write the same static globals.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using INE;
using Xunit;
using static Form1Access;

[Collection("Form1")]
public unsafe class DisplayTests
{
	// a W x H grey image whose values are given by v(x, y)
	static F2UC* Image(int W, int H, System.Func<int, int, int> v)
	{
		// The last argument is 1 here and 4 for the float image below.
		F2UC* I = Module1.NouveauF2(W, H, 1);
		for (int y = 0; y < H; y++)
			for (int x = 0; x < W; x++)
				I->V[y * W + x] = (byte)v(x, y);
		return I;
	}

	// slot 0 a flat grey 10 and slot 1 a flat grey 200, both 4 x 4, covering the whole view
	static Form1 DeuxImages()
	{
		Form1 f = new Form1(new string[0]);
		Module1.TypeData0 = 200;
		Module1.IM0 = Image(4, 4, (x, y) => 10);
		Module1.TypeData1 = 200;
		Module1.IM1 = Image(4, 4, (x, y) => 200);
		Module1.WIM0 = Module1.HIM0 = Module1.WIM1 = Module1.HIM1 = 4;
		Module1.scale = Module1.scaleh = 1000;
		Module1.decalX = Module1.decalY = 0;
		Module1.fAcc = 1;
		Module1.pos12 = 0.5;
		Module1.MixOpa = 128;
		Module1.AdaptLocal = Module1.ZoomFilter = Module1.QualityReduction = false;
		Module1.CLUTAffichage = new cLUT { Type = 0, Min = 0, Max = 255 };
		return f;
	}

	[Fact]
	public void EachModeShowsItsSlotsWhereItNamesThem()
	{
		using Form1 f = DeuxImages();
		// Expected R at the left and right of the view for modes 1 to 6. Mode 1 shows slot 0 on
		// both sides and mode 2 shows slot 1. Modes 3 and 4 put slot 0 left and slot 1 right, and
		// mode 5 reverses them. Mode 6 is the mix at MixOpa 128, about halfway between 10 and 200.
		int[,] attendu = { { 10, 10 }, { 200, 200 }, { 10, 200 }, { 10, 200 }, { 200, 10 }, { 105, 105 } };
		for (int mode = 1; mode <= 6; mode++)
		{
			Module1.modeshow = mode;
			f.Show(1);
			Bitmap bmp = Get<Bitmap>(f, "BMPshow");
			Assert.Equal(attendu[mode - 1, 0], bmp.GetPixel(10, 10).R);
			Assert.Equal(attendu[mode - 1, 1], bmp.GetPixel(bmp.Width - 10, 10).R);
		}
		// a mix whose result is also one of its sources fails, and leaves that bitmap usable
		Bitmap seul = new Bitmap(4, 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		// The same bitmap is passed as both result and first source. The call returns 0, and the
		// bitmap still reads, its pixel still transparent.
		Assert.Equal(0, Module1.AlphaBlendingBMP32ARGB(ref seul, seul, new Bitmap(4, 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb), 128));
		Assert.Equal(0, seul.GetPixel(0, 0).A);
		// fit: the 4 x 4 image is centred in the view; outside it the view keeps its colour
		Module1.modeshow = 1;
		f.Show(3);
		Bitmap fit = Get<Bitmap>(f, "BMPshow");
		// Show(3) fits the image: the centre falls inside it, while the corner at (2, 2) shows the
		// view's background, 64.
		Assert.Equal(10, fit.GetPixel(fit.Width / 2, fit.Height / 2).R);
		Assert.Equal(64, fit.GetPixel(2, 2).R);
		// while moving (fAcc 4) the picture is drawn at a quarter of the resolution
		Module1.fAcc = 4;
		f.Show(2);
		// The width is divided by 4, rounded up: a view 401 wide gives (401 + 3) / 4 = 101.
		Assert.Equal((fit.Width + 3) / 4, Get<Bitmap>(f, "BMPshow").Width);
	}

	[Fact]
	public void ParallaxMapsAQuadrilateralWithSlopedEdgesOntoTheRectangle()
	{
		// corners: top-left (0,0), top-right (100,20), bottom-left (0,100), bottom-right (100,120)
		int xf, yf;
		// The quadrilateral's top-right corner (100, 20) lands on the rectangle's top-right corner
		// (100, 0).
		Assert.True(Module1.ParalaxeXY(100, 20, &xf, &yf, 100, 100, 0, 100, 0, 100, 0, 20, 100, 120));
		Assert.Equal(100, xf);
		Assert.Equal(0, yf);
	}

	[Fact]
	public void FloatDataIsSpreadBetweenItsMinimumAndMaximum()
	{
		using Form1 f = DeuxImages();
		// Two floats, 4 bytes each. The display stretches -1000 to 0 and 3000 to 255.
		F2F* F = (F2F*)Module1.NouveauF2(2, 1, 4);
		F->V[0] = -1000f;
		F->V[1] = 3000f;
		Module1.TypeData0 = 202;
		Module1.IMF0 = F;
		Module1.modeshow = 1;
		// At scale 100, pixel 0 covers screen x 0 to 99 and pixel 1 covers 100 to 199, where the
		// two points are read.
		Module1.scale = Module1.scaleh = 100;
		f.Show(1);
		Bitmap bmp = Get<Bitmap>(f, "BMPshow");
		Assert.Equal(0, bmp.GetPixel(50, 50).R);
		Assert.Equal(255, bmp.GetPixel(150, 50).R);
		Module1.TypeData0 = 200;
	}

	[Fact]
	public void ColourTableAndLimitsRecolourTheGrey()
	{
		using Form1 f = DeuxImages();
		Module1.modeshow = 1;
		Call(f, "ShowLUT");
		TRGUIMultiStr lut = Get<TRGUIMultiStr>(f, "GUIMstrLUT");
		lut.SetPos(1);
		byte r, g, b;
		// The rainbow colour for 10, slot 0's value, is what position 1 of the LUT list must show.
		Module1.LUTRainbow(null, 10, &r, &g, &b);
		Color c = Get<Bitmap>(f, "BMPshow").GetPixel(10, 10);
		Assert.Equal(Color.FromArgb(r, g, b), Color.FromArgb(c.R, c.G, c.B));
		// the grey table between 5 and 15 spreads 10 to the middle
		lut.SetPos(0);
		Get<TRGUINumericalSelection>(f, "GUINudLUTvalmax").SetValue(15);
		Get<TRGUINumericalSelection>(f, "GUINudLUTvalmin").SetValue(5);
		// (10 - 5) * 255 / (15 - 5) = 127.5, shown as 127.
		Assert.Equal(127, Get<Bitmap>(f, "BMPshow").GetPixel(10, 10).R);
	}

	[Fact]
	public void VolumePlaneIsTheSliceAlongEachAxis()
	{
		// value x + 3y + 12z in a 3 x 4 x 5 volume
		F3UC* V = Module1.NouveauF3(3, 4, 5, 1);
		for (int i = 0; i < 60; i++)
			V->V[i] = (byte)i;
		F2UC* IM = Module1.NouveauF2(5, 5, 1);
		// Axis 0 at plane 2 is the slice z = 2, 3 wide. V[0] is 24, V[2] adds x = 2, and V[11] is
		// x = 2, y = 3.
		Module1.F3UCPourAffichage(V, IM, 3, 4, 2, 0, 0, 0, 1.0, 1);
		Assert.Equal(new[] { 24 + 0, 24 + 2, 24 + 9 + 2 }, new int[] { IM->V[0], IM->V[2], IM->V[3 * 3 + 2] });
		// Axis 1 at plane 1 is the slice y = 1, with Z as rows: V[12] is row 4, so z = 4 adds 48.
		Module1.F3UCPourAffichage(V, IM, 3, 5, 1, 1, 0, 0, 1.0, 1);
		Assert.Equal(new[] { 3, 3 + 2, 3 + 48 }, new int[] { IM->V[0], IM->V[2], IM->V[4 * 3] });
		// Axis 2 at plane 2 is the slice x = 2, Z wide and H tall. V[4] is z = 4, and V[15] is row
		// 3, y = 3.
		Module1.F3UCPourAffichage(V, IM, 5, 4, 2, 2, 0, 0, 1.0, 1);
		Assert.Equal(new[] { 2, 2 + 48, 2 + 9 }, new int[] { IM->V[0], IM->V[4], IM->V[3 * 5] });

		// through the window: the X axis shows a Z x H plane, the plane kept within W
		using Form1 f = DeuxImages();
		Module1.LibererF2(Module1.IM0);
		Module1.IM0 = null;
		Module1.TypeData0 = 300;
		Module1.VOL0 = V;
		Module1.TypeData1 = -1;
		Module1.modeshow = 1;
		Get<TRGUINumericalSelection>(f, "GUINudPlan3D").Init(4, 0, 4, 0, 1);
		// Plane 4 is past the 3-wide X axis, so choosing axis 2 brings Plan3D down to 2. Slot 0
		// then shows a 5 x 4 image, Z by H.
		Get<TRGUIMultiStr>(f, "GUIMstrAxe3D").SetPos(2);
		Assert.Equal(2, Module1.Axe3D);
		Assert.Equal(2, Module1.Plan3D);
		Assert.Equal(5, Module1.WIM0);
		Assert.Equal(4, Module1.HIM0);
	}

	[Fact]
	public void AVolumeJustOpenedTakesTheVerticalRightDragOnItsPlane()
	{
		string fn = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "inevolume.fda");
		using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(System.IO.File.Create(fn)))
		{
			// Header 300 for a 2 x 2 x 3 volume, then 12 zero voxels.
			bw.Write(300); bw.Write(2); bw.Write(2); bw.Write(3);
			bw.Write(new byte[12]);
		}
		using Form1 f = new Form1(new string[0]);
		// The start screen is left the way its own button does it, before the volume is opened.
		Call(f, "TRGUIButStartAction", 0);
		Call(f, "OuvrirAction", fn);
		// Once a volume is open, the vertical right drag is active and bound to the plane
		// selector.
		Assert.True(Get<bool>(f, "GUINumSelMouseUpDownIsActivated"));
		Assert.Same(Get<TRGUINumericalSelection>(f, "GUINudPlan3D"), Get<TRGUINumericalSelection>(f, "GUINumSelMouseUpDown"));
	}

	[Fact]
	public void CursorInfoReadsPositionUnitsAndValue()
	{
		using Form1 f = DeuxImages();
		Module1.TypeData0 = 200;
		Module1.IM0 = Image(4, 4, (x, y) => x + 10 * y);
		Module1.TypeData1 = -1;
		Module1.modeshow = 1;
		Module1.scale = Module1.scaleh = 10;
		Module1.UnitinPixel = false;
		Module1.UNIT0 = null;
		Module1.MouseX = 25;
		Module1.MouseY = 35;
		// At scale 10, mouse (25, 35) is pixel (2, 3), whose value is 2 + 10 * 3 = 32.
		Assert.Equal("X = 2   Y = 3   :   32", Module1.CursorInfo(100, 100));
		sUNIT* u = (sUNIT*)Marshal.AllocHGlobal(sizeof(sUNIT));
		*u = default(sUNIT);
		u->XName = (sbyte*)Marshal.StringToHGlobalAnsi("L");
		u->XUnit = (sbyte*)Marshal.StringToHGlobalAnsi("mm");
		u->YName = (sbyte*)Marshal.StringToHGlobalAnsi("H");
		u->YUnit = (sbyte*)Marshal.StringToHGlobalAnsi("um");
		u->XStart = 1; u->XIncr = 0.5; u->YStart = 0; u->YIncr = 2;
		Module1.UNIT0 = u;
		// With units, X = 1 + 2 * 0.5 = 2 mm and Y = 0 + 3 * 2 = 6 um.
		Assert.Equal("L = 2 mm   H = 6 um   :   32", Module1.CursorInfo(100, 100));
		Module1.UnitinPixel = true;
		// UnitinPixel shows pixel coordinates even while units are set.
		Assert.StartsWith("X = 2   Y = 3", Module1.CursorInfo(100, 100));
		Module1.MouseX = 45;
		// Mouse x 45 is pixel 4, outside the 4-wide image, so there is no text.
		Assert.Equal("", Module1.CursorInfo(100, 100));
		Assert.Equal("Image 8 bits : 4 x 4", Module1.GetInformationforFileData0());
		Module1.UNIT0 = null;
		Module1.UnitinPixel = false;
	}

	[Fact]
	public void AutoDynStretchesAndClipsItsShare()
	{
		// 100 values from 100 to 199: 10 % clipped at each end on a 256-class histogram
		F2UC* I = Image(10, 10, (x, y) => 100 + 10 * y + x);
		// With 10 % of the 100 values clipped at each end, 110 to 189 remain. So 105 falls to 0,
		// 195 goes to 255, and 150 maps to 40 * 255 / 79 = 129.
		Module1.MinMaxNormalisation(I, I, 8, 10, 10);
		Assert.Equal(0, I->V[5]);
		Assert.Equal(255, I->V[95]);
		Assert.Equal(129, I->V[50]);
		// a flat image has no range to divide by
		F2UC* J = Image(4, 4, (x, y) => 7);
		Module1.MinMaxNormalisation(J, J, 8, 0, 0);
		// With min and max equal, every value becomes 0.
		Assert.Equal(0, J->V[15]);
	}
}
