using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

// Saving what was drawn for the plugin.
internal unsafe partial class Module1
{
	/// <summary>
	/// Writes a finished drawing into dir for the plugin: the overlay with the line, horizontal or
	/// vertical line or point drawn last as MASK.png (with its alpha), the drawn area as MASK.bmp
	/// (white on black: the marks, and the inside of a circle or a box), and MASK.txt with the
	/// draw mode on the first line, then one "x y" image point per line (mode 0: the last stroke;
	/// 7: every point of the polygon; 4, 5, 6: P1; the others: P0 then P1, for a circle its centre
	/// and a point on it). False when nothing was drawn (the files are then removed) or when they
	/// cannot be written.
	/// </summary>
	internal static bool SaveOnDiskDrawOnPB(ref DrawOnPictureBox DPB, string dir)
	{
		try
		{
			// Without a drawing, the plugin finds no mask of an earlier one.
			if (DPB == null || !DPB.EnableDraw || !DPB.Final)
			{
				File.Delete(dir + "MASK.png");
				File.Delete(dir + "MASK.bmp");
				File.Delete(dir + "MASK.txt");
				return false;
			}
			if (DPB.BMPOver != null)
			{
				using (Bitmap over = new Bitmap(DPB.BMPOver))
				using (Bitmap mask = new Bitmap(DPB.BMPOver.Width, DPB.BMPOver.Height, PixelFormat.Format24bppRgb))
				{
					DPB.DrawShape(over);
					using (FileStream fs = new FileStream(dir + "MASK.png", FileMode.Create))
						over.Save(fs, ImageFormat.Png);
					using (Graphics g = Graphics.FromImage(mask))
					{
						g.Clear(Color.Black);
						// Every colour becomes white, the alpha is kept: the marks show white on black.
						ImageAttributes ia = new ImageAttributes();
						ia.SetColorMatrix(new ColorMatrix(new float[][] {
							new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 },
							new float[] { 0, 0, 0, 1, 0 }, new float[] { 1, 1, 1, 0, 1 } }));
						g.DrawImage(over, new Rectangle(0, 0, mask.Width, mask.Height), 0, 0, mask.Width, mask.Height, GraphicsUnit.Pixel, ia);
						int X = Math.Min(DPB.P0.X, DPB.P1.X);
						int Y = Math.Min(DPB.P0.Y, DPB.P1.Y);
						if (DPB.DrawMode == 3)
							g.FillRectangle(Brushes.White, X, Y, Math.Abs(DPB.P1.X - DPB.P0.X) + 1, Math.Abs(DPB.P1.Y - DPB.P0.Y) + 1);
						if (DPB.DrawMode == 2)
						{
							int r = (int)Math.Sqrt(Math.Pow(DPB.P1.X - DPB.P0.X, 2) + Math.Pow(DPB.P1.Y - DPB.P0.Y, 2));
							g.FillEllipse(Brushes.White, DPB.P0.X - r, DPB.P0.Y - r, 2 * r + 1, 2 * r + 1);
						}
					}
					using (FileStream fs = new FileStream(dir + "MASK.bmp", FileMode.Create))
						mask.Save(fs, ImageFormat.Bmp);
				}
			}
			using (StreamWriter sw = new StreamWriter(dir + "MASK.txt"))
			{
				sw.WriteLine(DPB.DrawMode);
				if (DPB.DrawMode == 0 || DPB.DrawMode == 7)
				{
					foreach (Point P in DPB.DrawMode == 0 ? DPB.TabPoint : DPB.TabPolygone)
						sw.WriteLine(P.X + " " + P.Y);
				}
				else
				{
					if (DPB.DrawMode < 4 || DPB.DrawMode > 6)
						sw.WriteLine(DPB.P0.X + " " + DPB.P0.Y);
					sw.WriteLine(DPB.P1.X + " " + DPB.P1.Y);
				}
			}
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}
}
