using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

// Saving what was drawn for the plugin.
internal unsafe partial class Module1
{
	/// <summary>
	/// Writes a finished drawing into dir for the plugin: the overlay as MASK.png (with its alpha)
	/// and MASK.bmp, and MASK.txt with the draw mode on the first line, then one "x y" image point
	/// per line (mode 0: the last stroke; 4, 5, 6: P1; the others: P0 then P1). False when nothing
	/// was drawn or the files cannot be written.
	/// </summary>
	internal static bool SaveOnDiskDrawOnPB(ref DrawOnPictureBox DPB, string dir)
	{
		if (DPB == null || !DPB.EnableDraw || !DPB.Final)
			return false;
		try
		{
			if (DPB.BMPOver != null)
			{
				using (FileStream fs = new FileStream(dir + "MASK.png", FileMode.Create))
					DPB.BMPOver.Save(fs, ImageFormat.Png);
				using (FileStream fs = new FileStream(dir + "MASK.bmp", FileMode.Create))
					DPB.BMPOver.Save(fs, ImageFormat.Bmp);
			}
			using (StreamWriter sw = new StreamWriter(dir + "MASK.txt"))
			{
				sw.WriteLine(DPB.DrawMode);
				if (DPB.DrawMode == 0)
				{
					foreach (Point P in DPB.TabPoint)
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
