using System;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// What the user draws on the picture for a plugin (filled by the drawing issue).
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
	public List<Point> TabPoint;
	public List<Point> TabPointScreen;

	public DrawOnPictureBox(Bitmap bmp) { BMPOver = bmp; }
	public Color ColorInUse() { throw new NotImplementedException(); }
	public void InitDrawSketch() { throw new NotImplementedException(); }
	public void InitDrawSketch(int W, int H) { throw new NotImplementedException(); }
	public void InitDrawLine() { throw new NotImplementedException(); }
	public void InitDrawPolygone() { throw new NotImplementedException(); }
	public void ClearTabPoint() { throw new NotImplementedException(); }
	public void InitP0(int x, int y, int decalX, int decalY, double scale, double scaleh) { throw new NotImplementedException(); }
	public void UpdateP1(int x, int y, int decalX, int decalY, double scale, double scaleh) { throw new NotImplementedException(); }
	public void UpdateTabPoint(int x, int y, int decalX, int decalY, double scale, double scaleh) { throw new NotImplementedException(); }
	public void DrawOnOverTabPoint() { throw new NotImplementedException(); }
	public void DrawOnOverPolygoneLine() { throw new NotImplementedException(); }
	public int XImageToScreen(int x) { throw new NotImplementedException(); }
	public int YImageToScreen(int y) { throw new NotImplementedException(); }
}
