using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// What the user draws on the picture for a plugin. BMPOver is the overlay at image size; P0, P1
/// and TabPoint are in image pixels, taken from screen positions with the view's offset and zoom.
/// Draw modes: 0 freehand, 1 line, 2 circle, 3 box, 4 horizontal line, 5 vertical line, 6 point,
/// 7 polygon. TypeMark 1 and 2 draw in cMark1 and cMark2, 3 ("E") erases the overlay.
/// </summary>
class DrawOnPictureBox
{
	public Bitmap BMPOver;
	public Color cMark1;
	public Color cMark2;
	public Color cMark3;
	public int TypeMark;
	public int tMark;
	public bool EnableDraw;
	public int DrawMode;
	public bool DoSketch;
	public bool Final;
	public bool hidesketch;
	public bool OnlyOverlay;
	public Point P0;
	public Point P1;
	public List<Point> TabPoint = new List<Point>();
	public List<Point> TabPointScreen = new List<Point>();
	// Every point of the polygon drawn, side after side.
	public List<Point> TabPolygone = new List<Point>();

	// The view of the last mouse position, used to map image points back to the screen.
	int decalX;
	int decalY;
	double scale = 1.0;
	double scaleh = 1.0;

	public DrawOnPictureBox(Bitmap bmp) { BMPOver = bmp; }

	public Color ColorInUse()
	{
		if (TypeMark == 1)
			return cMark1;
		if (TypeMark == 2)
			return cMark2;
		return cMark3;
	}

	public void InitDrawSketch()
	{
		DrawMode = 0;
		DoSketch = false;
	}

	// New empty overlay at the image size; no overlay when there is no image.
	public void InitDrawSketch(int W, int H)
	{
		BMPOver = null;
		if (W > 0 && H > 0)
		{
			BMPOver = new Bitmap(W, H, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		}
		Final = false;
		ClearTabPoint();
		TabPolygone.Clear();
		InitDrawSketch();
	}

	public void InitDrawLine()
	{
		DrawMode = 1;
		DoSketch = false;
	}

	public void InitDrawPolygone()
	{
		DrawMode = 7;
		DoSketch = false;
	}

	public void ClearTabPoint()
	{
		TabPoint.Clear();
		TabPointScreen.Clear();
	}

	Point ScreenToImage(int x, int y, int _decalX, int _decalY, double _scale, double _scaleh)
	{
		decalX = _decalX;
		decalY = _decalY;
		scale = _scale;
		scaleh = _scaleh;
		return new Point((int)Math.Floor((x - decalX - 0.5) / scale), (int)Math.Floor((y - decalY - 0.5) / scaleh));
	}

	public void InitP0(int x, int y, int decalX, int decalY, double scale, double scaleh)
	{
		P0 = ScreenToImage(x, y, decalX, decalY, scale, scaleh);
		P1 = P0;
		if (DrawMode == 0)
			UpdateTabPoint(x, y, decalX, decalY, scale, scaleh);
	}

	public void UpdateP1(int x, int y, int decalX, int decalY, double scale, double scaleh)
	{
		P1 = ScreenToImage(x, y, decalX, decalY, scale, scaleh);
		if (DrawMode == 0)
			UpdateTabPoint(x, y, decalX, decalY, scale, scaleh);
	}

	public void UpdateTabPoint(int x, int y, int decalX, int decalY, double scale, double scaleh)
	{
		TabPoint.Add(ScreenToImage(x, y, decalX, decalY, scale, scaleh));
		TabPointScreen.Add(new Point(x, y));
	}

	// Pen of the mark in use, tMark image pixels wide; the eraser writes transparent pixels.
	Graphics GraphicsOver(Bitmap bmp, out Pen pen, out Brush brush)
	{
		Graphics g = Graphics.FromImage(bmp);
		Color C = ColorInUse();
		if (TypeMark == 3)
		{
			g.CompositingMode = CompositingMode.SourceCopy;
			C = Color.Transparent;
		}
		int taille = tMark;
		if (taille < 1)
			taille = 1;
		pen = new Pen(C, taille);
		pen.StartCap = LineCap.Round;
		pen.EndCap = LineCap.Round;
		pen.LineJoin = LineJoin.Round;
		brush = new SolidBrush(C);
		return g;
	}

	void DrawOnOver(Bitmap bmp, Point[] tp)
	{
		if (bmp == null || tp.Length == 0)
			return;
		Pen pen;
		Brush brush;
		using (Graphics g = GraphicsOver(bmp, out pen, out brush))
		{
			if (tp.Length > 1)
			{
				g.DrawLines(pen, tp);
			}
			else
			{
				// A single point is a dot of the pen size.
				int t = (int)pen.Width;
				if (t > 1)
					g.FillEllipse(brush, tp[0].X - t / 2, tp[0].Y - t / 2, t, t);
				else
					g.FillRectangle(brush, tp[0].X, tp[0].Y, 1, 1);
			}
		}
	}

	public void DrawOnOverTabPoint()
	{
		DrawOnOver(BMPOver, TabPoint.ToArray());
	}

	// One side of the polygon: from P0 where the mouse was pressed to P1 where it was released.
	// Its ends join the polygon's points; a side that starts where the last one ended adds P1.
	public void DrawOnOverPolygoneLine()
	{
		if (TabPolygone.Count == 0 || TabPolygone[TabPolygone.Count - 1] != P0)
			TabPolygone.Add(P0);
		TabPolygone.Add(P1);
		DrawOnOver(BMPOver, new Point[] { P0, P1 });
	}

	// The shapes shown from P0 and P1 alone (line, horizontal and vertical line across the
	// image, point), drawn with the pen into bmp.
	public void DrawShape(Bitmap bmp)
	{
		if (DrawMode == 1)
			DrawOnOver(bmp, new Point[] { P0, P1 });
		if (DrawMode == 4)
			DrawOnOver(bmp, new Point[] { new Point(0, P1.Y), new Point(bmp.Width - 1, P1.Y) });
		if (DrawMode == 5)
			DrawOnOver(bmp, new Point[] { new Point(P1.X, 0), new Point(P1.X, bmp.Height - 1) });
		if (DrawMode == 6)
			DrawOnOver(bmp, new Point[] { P1 });
	}

	// Screen position of the centre of an image pixel.
	public int XImageToScreen(int x)
	{
		return (int)(x * scale + decalX + 0.5 + scale * 0.5);
	}

	public int YImageToScreen(int y)
	{
		return (int)(y * scaleh + decalY + 0.5 + scaleh * 0.5);
	}
}
