/*
 * Drives the drawing overlay of Module1 with mouse-down, move and up calls in screen coordinates,
 * then saves it and reads back MASK.png, MASK.bmp and MASK.txt. NewDrawing fixes the view, so each
 * screen point maps to a known image point, and it sets the pen size. The draw mode is chosen
 * before the stroke, by a Module1 call or by fields of the DrawOnPictureBox. MASK.txt holds the
 * mode code, then one "x y" line per kept point.
 */
using System.Drawing;
using System.IO;
using Xunit;

public class DrawTests
{
	// View zoomed 2x and panned by (10, 20): screen x = image x * 2 + 10.
	static DrawOnPictureBox NewDrawing()
	{
		Module1.modeshow = 1;
		Module1.decalX = 10;
		Module1.decalY = 20;
		Module1.scale = 2;
		Module1.scaleh = 2;
		DrawOnPictureBox DPB = null;
		Assert.True(Module1.InitDrawOnPB(ref DPB, 40, 30));
		// Pen size: 1 pixel here, and 3 in the tests that change it.
		DPB.tMark = 1;
		return DPB;
	}

	static void Stroke(DrawOnPictureBox DPB, int x0, int y0, int x1, int y1)
	{
		Module1.DrawOnPBMouseDown(DPB, x0, y0, true);
		// The move goes to the midpoint, which a freehand stroke keeps: (21 + 41) / 2 = 31 gives
		// image x 10.
		Module1.MouseX = (x0 + x1) / 2;
		Module1.MouseY = (y0 + y1) / 2;
		Module1.DrawOnPBMouseMove(DPB, Module1.MouseX, Module1.MouseY);
		Assert.True(Module1.DrawOnPBMouseUp(DPB, x1, y1));
	}

	static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "inedraw") + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(dir);
		return dir;
	}

	static Bitmap Load(string fn)
	{
		using (FileStream fs = new FileStream(fn, FileMode.Open))
			return new Bitmap(new Bitmap(fs));
	}

	[Fact]
	public void FreehandStrokeLandsInOverlayAndSavedMask()
	{
		DrawOnPictureBox DPB = NewDrawing();
		string dir = TempDir();
		// With nothing drawn yet, saving returns false.
		Assert.False(Module1.SaveOnDiskDrawOnPB(ref DPB, dir));
		// Screen (21, 31) to (41, 31) is image row 5, columns 5 to 15.
		Stroke(DPB, 21, 31, 41, 31);
		// The midpoint (10, 5) is drawn orange red, while row 8 and column 17 stay transparent.
		Assert.Equal(Color.OrangeRed.ToArgb(), DPB.BMPOver.GetPixel(10, 5).ToArgb());
		Assert.Equal(0, DPB.BMPOver.GetPixel(10, 8).A);
		Assert.Equal(0, DPB.BMPOver.GetPixel(17, 5).A);

		Assert.True(Module1.SaveOnDiskDrawOnPB(ref DPB, dir));
		using (Bitmap mask = Load(dir + "MASK.png"))
			Assert.Equal(Color.OrangeRed.ToArgb(), mask.GetPixel(5, 5).ToArgb());
		using (Bitmap mask = Load(dir + "MASK.bmp"))
		{
			// The BMP mask is white on the stroke and black elsewhere.
			Assert.Equal(Color.White.ToArgb(), mask.GetPixel(15, 5).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(5, 6).ToArgb());
		}
		string[] txt = File.ReadAllLines(dir + "MASK.txt");
		Assert.Equal(new[] { "0", "5 5", "10 5", "15 5" }, txt);
	}

	[Fact]
	public void BoxIsSavedInImageCoordinates()
	{
		DrawOnPictureBox DPB = NewDrawing();
		Module1.DrawOnPBInitandStartDrawBox(DPB);
		// One corner maps to (15 - 10) / 2 = 2 and (27 - 20) / 2 = 3, the other to (51 - 10) / 2 =
		// 20 and (45 - 20) / 2 = 12.
		Stroke(DPB, 15, 27, 51, 45);
		string dir = TempDir();
		Assert.True(Module1.SaveOnDiskDrawOnPB(ref DPB, dir));
		Assert.Equal(new[] { "3", "2 3", "20 12" }, File.ReadAllLines(dir + "MASK.txt"));
		// The box is not drawn on the overlay, but its inside is the saved area.
		Assert.Equal(0, DPB.BMPOver.GetPixel(10, 5).A);
		using (Bitmap mask = Load(dir + "MASK.bmp"))
		{
			Assert.Equal(Color.White.ToArgb(), mask.GetPixel(2, 3).ToArgb());
			Assert.Equal(Color.White.ToArgb(), mask.GetPixel(20, 12).ToArgb());
			// Both corners are inside the area, so column 21 and row 2 are the first outside it.
			Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(21, 12).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(2, 2).ToArgb());
		}
	}

	[Fact]
	public void AHorizontalLineReachesTheMaskWithThePenSizeAndAPolygonKeepsEveryPoint()
	{
		DrawOnPictureBox DPB = NewDrawing();
		DPB.tMark = 3;
		string dir = TempDir();
		Module1.DrawOnPBInitandStartDrawLineHor(DPB);
		Stroke(DPB, 21, 31, 41, 31);
		Assert.True(Module1.SaveOnDiskDrawOnPB(ref DPB, dir));
		// The horizontal line keeps only its end point but spans the whole mask width. At pen size
		// 3, rows 5 and 6 are white from column 0 to 39.
		Assert.Equal(new[] { "4", "15 5" }, File.ReadAllLines(dir + "MASK.txt"));
		using (Bitmap mask = Load(dir + "MASK.bmp"))
		{
			Assert.Equal(Color.White.ToArgb(), mask.GetPixel(0, 5).ToArgb());
			Assert.Equal(Color.White.ToArgb(), mask.GetPixel(39, 6).ToArgb());
			Assert.Equal(Color.Black.ToArgb(), mask.GetPixel(20, 8).ToArgb());
		}
		using (Bitmap png = Load(dir + "MASK.png"))
			Assert.Equal(Color.OrangeRed.ToArgb(), png.GetPixel(30, 5).ToArgb());

		// As the window starts mode 8: each side adds its end to the points.
		DPB.InitDrawPolygone();
		DPB.EnableDraw = true;
		Stroke(DPB, 21, 31, 41, 31);
		Stroke(DPB, 41, 31, 41, 45);
		Assert.True(Module1.SaveOnDiskDrawOnPB(ref DPB, dir));
		// (41, 45) maps to (15.5, 12.5) and is saved as 15 12.
		Assert.Equal(new[] { "7", "5 5", "15 5", "15 12" }, File.ReadAllLines(dir + "MASK.txt"));
	}

	[Fact]
	public void EraserClearsTheOverlay()
	{
		DrawOnPictureBox DPB = NewDrawing();
		DPB.tMark = 3;
		// At pen size 3 the stroke covers row 6 as well as row 5.
		Stroke(DPB, 21, 31, 41, 31);
		Assert.Equal(255, DPB.BMPOver.GetPixel(10, 6).A);
		DPB.TypeMark = 3;
		// With TypeMark 3 the stroke erases columns 5 to (31 - 10) / 2 = 10 on both rows. Column
		// 14 keeps its alpha of 255.
		Stroke(DPB, 21, 31, 31, 31);
		Assert.Equal(0, DPB.BMPOver.GetPixel(8, 5).A);
		Assert.Equal(0, DPB.BMPOver.GetPixel(8, 6).A);
		Assert.Equal(255, DPB.BMPOver.GetPixel(14, 5).A);
	}
}
