/*
 * Checks how Module1 loads pictures and .fda files into data slot 0 or 1, saves the current slot
 * back to disk, and what the slot globals hold afterwards. The inputs are made on the fly under
 * the temp folder: small bitmaps saved through System.Drawing, or .fda files written header first
 * by a BinaryWriter. Each load replaces the slot's type, size and pixel pointers, so the asserts
 * read those globals right after the call that fills them. A failed load must leave them as they
 * were.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

public unsafe class DataTests
{
	static string Fichier(string name)
	{
		// All inputs and copies share this one folder, so a later write of the same name
		// overwrites the earlier file.
		string dir = Path.Combine(Path.GetTempPath(), "inedata");
		Directory.CreateDirectory(dir);
		return Path.Combine(dir, name);
	}

	// a 3x2 picture saved by System.Drawing: grey levels, or one red pixel
	static string Image(string name, ImageFormat format, bool rouge)
	{
		Bitmap bmp = new Bitmap(3, 2, PixelFormat.Format32bppArgb);
		// The grey value is 40 times the pixel index. Index 5 is (2, 1) and gets 200, and index 1
		// gets 40. With rouge, pixel 5 becomes (250, 10, 20), which is what the colour asserts
		// read.
		for (int y = 0; y < 2; y++)
			for (int x = 0; x < 3; x++)
				bmp.SetPixel(x, y, Color.FromArgb(40 * (y * 3 + x), 40 * (y * 3 + x), 40 * (y * 3 + x)));
		if (rouge)
			bmp.SetPixel(2, 1, Color.FromArgb(250, 10, 20));
		string fn = Fichier(name);
		using (FileStream fs = new FileStream(fn, FileMode.Create))
			bmp.Save(fs, format);
		return fn;
	}

	// an .fda written by hand: code, W, H (Z for volumes), then the values
	static string Fda(string name, int code, int W, int H, int Z, Action<BinaryWriter> valeurs)
	{
		string fn = Fichier(name);
		using (BinaryWriter bw = new BinaryWriter(new FileStream(fn, FileMode.Create)))
		{
			bw.Write(code); bw.Write(W); bw.Write(H);
			// Only volume codes, 300 and above, carry a depth. For images Z is not written, so the
			// values start right after H.
			if (code >= 300)
				bw.Write(Z);
			valeurs(bw);
		}
		return fn;
	}

	[Fact]
	public void ImagesLoadWithTypeSizeAndPixels()
	{
		Assert.True(Module1.ChargerData0(Image("g.png", ImageFormat.Png, false)));
		Assert.Equal(200, Module1.TypeData0);
		Assert.Equal(3, Module1.WIM0);
		Assert.Equal(2, Module1.HIM0);
		// V[5] is pixel (2, 1), and 40 * 5 = 200.
		Assert.Equal(200, Module1.IM0->V[5]);

		// Channels that differ make a colour picture, type 210, split into separate R, G and B
		// planes.
		Assert.True(Module1.ChargerData0(Image("c.bmp", ImageFormat.Bmp, true)));
		Assert.Equal(210, Module1.TypeData0);
		Assert.Equal(250, Module1.IM0R->V[5]);
		Assert.Equal(20, Module1.IM0B->V[5]);
		Assert.Equal(40, Module1.IM0G->V[1]);

		Assert.True(Module1.ChargerData1(Image("c.tif", ImageFormat.Tiff, true)));
		Assert.Equal(210, Module1.TypeData1);
		Assert.Equal(10, Module1.IM1G->V[5]);

		Assert.True(Module1.ChargerData1(Image("g.jpg", ImageFormat.Jpeg, false)));
		Assert.Equal(200, Module1.TypeData1);
		Assert.Equal(3, Module1.WIM1);
		// JPEG is lossy, so only a range around 200 is asserted.
		Assert.InRange(Module1.IM1->V[5], 180, 220);
	}

	[Fact]
	public void FdaLoadsAndSavesBackUnchangedWithUnits()
	{
		// Three headers: 202 holds floats, 210 holds three bytes per pixel (6 bytes for 1 x 2),
		// and 301 holds 32-bit ints with Z = 3, one of them above the 16-bit range.
		string f = Fda("f.fda", 202, 2, 1, 1, bw => { bw.Write(1.5f); bw.Write(-2f); });
		// The .fdi beside the .fda gives the units, read back below as XUnit "mm" and YIncr 0.5.
		File.WriteAllLines(Path.ChangeExtension(f, ".fdi"), new[] { "x", "y", "z", "mm", "mm", "s", "0", "0", "0", "0.25", "0.5", "2" });
		string c = Fda("c.fda", 210, 1, 2, 1, bw => bw.Write(new byte[] { 1, 2, 3, 4, 5, 6 }));
		string v = Fda("v.fda", 301, 1, 1, 3, bw => { bw.Write(7); bw.Write(-8); bw.Write(70000); });
		foreach (string fn in new[] { f, c, v })
		{
			// copie.fdi is deleted before each save, so any units file found after a save is the
			// one that save wrote.
			File.Delete(Fichier("copie.fdi"));
			Assert.True(Module1.ChargerData0(fn));
			Module1.modeshow = 1;
			Assert.True(Module1.SaveData(Fichier("copie.fda")));
			// The saved file must match the hand-written one byte for byte, header included.
			Assert.Equal(File.ReadAllBytes(fn), File.ReadAllBytes(Fichier("copie.fda")));
		}
		// A folder that does not exist: nothing written, false.
		Assert.False(Module1.SaveData(Fichier(Path.Combine("absent", "copie.fda"))));
		// The failed save left slot 0 holding the last file loaded in the loop, the 301 volume.
		Assert.Equal(301, Module1.TypeData0);
		Assert.Equal(3, Module1.ZVOL0);
		Assert.Equal(70000, Module1.VOLI0->V[2]);
		Assert.False(Module1.serie3D0);

		// Reloading f also reads its .fdi, and saving it writes copie.fdi with the same twelve
		// lines.
		Assert.True(Module1.ChargerData0(f));
		Assert.Equal(-2f, Module1.IMF0->V[1]);
		Assert.Equal("mm", new string(Module1.UNIT0->XUnit));
		Assert.Equal(0.5, Module1.UNIT0->YIncr);
		Module1.SaveData(Fichier("copie.fda"));
		Assert.Equal(File.ReadAllLines(Path.ChangeExtension(f, ".fdi")), File.ReadAllLines(Fichier("copie.fdi")));
	}

	[Fact]
	public void VolumeSavesAsMultiPageTiffThatLoadsBack()
	{
		Module1.modeshow = 1;
		// Six bytes for 2 x 1 x 3 voxels. The last voxel, 250, is read back as V[5] after the
		// round trip through a multi-page TIFF.
		Assert.True(Module1.ChargerData0(Fda("v8.fda", 300, 2, 1, 3, bw => bw.Write(new byte[] { 0, 10, 20, 30, 40, 250 }))));
		Assert.True(Module1.SaveData(Fichier("v8.tif")));
		Assert.True(Module1.ChargerData1(Fichier("v8.tif")));
		Assert.Equal(300, Module1.TypeData1);
		Assert.Equal(3, Module1.ZVOL1);
		Assert.False(Module1.serie3D1);
		Assert.Equal(250, Module1.VOL1->V[5]);

		// 16-bit grey pages, as a plugin asking for tif3D16 gets them, load reduced to 8 bits
		Assert.True(Module1.ChargerData0(Fda("v16.fda", 301, 1, 1, 2, bw => { bw.Write(0x1234); bw.Write(0xFF00); })));
		// Both values fit in 16 bits, and "tif3D16" writes them as 16-bit pages.
		Assert.True(Module1.SaveData(Fichier("v16.tif"), "tif3D16"));
		int n = 1;
		V2UC IM, R, G, B;
		// The 8-bit multi-page reader returns -10 on these pages. ChargerData1 still loads them as
		// type 300, keeping the high byte: 0x1234 gives 0x12 and 0xFF00 gives 0xFF.
		Assert.Equal(-10, Module1.TiffMPToV2UC(Fichier("v16.tif"), &n, &IM, &R, &G, &B));
		Assert.True(Module1.ChargerData1(Fichier("v16.tif")));
		Assert.Equal(300, Module1.TypeData1);
		Assert.Equal(0x12, Module1.VOL1->V[0]);
		Assert.Equal(0xFF, Module1.VOL1->V[1]);
	}

	[Fact]
	public void SavedImagesLoadBackAndPluginInputIsConverted()
	{
		Module1.modeshow = 1;
		Assert.True(Module1.ChargerData0(Image("s.png", ImageFormat.Png, true)));
		// Each format must keep the colour: R of pixel 5 stays 250, and B of pixel 4 stays its
		// grey 160.
		foreach (string ext in new[] { ".bmp", ".tif", ".fda" })
		{
			Assert.True(Module1.SaveData(Fichier("s" + ext)));
			Assert.True(Module1.ChargerData1(Fichier("s" + ext)));
			Assert.Equal(210, Module1.TypeData1);
			Assert.Equal(250, Module1.IM1R->V[5]);
			Assert.Equal(160, Module1.IM1B->V[4]);
		}

		// "fda8" turns the colour picture into grey. Pixel 5 becomes 93, the integer mean of 250,
		// 10 and 20.
		Assert.True(Module1.SaveData(Fichier("in.fda"), "fda8"));
		Assert.True(Module1.ChargerData1(Fichier("in.fda")));
		Assert.Equal(200, Module1.TypeData1);
		Assert.Equal(93, Module1.IM1->V[5]);

		Module1.ChargerData0(Image("g2.png", ImageFormat.Png, false));
		Assert.True(Module1.SaveData(Fichier("in.bmp"), "bmp8"));
		Assert.True(Module1.ChargerData1(Fichier("in.bmp")));
		Assert.Equal(200, Module1.TypeData1);
		// A picture that is already grey keeps its values: pixel 3 is 40 * 3 = 120.
		Assert.Equal(120, Module1.IM1->V[3]);
	}

	[Fact]
	public void ClipboardImageLoadsIntoSlot1OnlyWhenNew()
	{
		Bitmap bmp = new Bitmap(2, 2);
		bmp.SetPixel(1, 1, Color.White);
		string fn = Fichier("presse.png");
		using (FileStream fs = new FileStream(fn, FileMode.Create))
			bmp.Save(fs, ImageFormat.Png);
		// On the X clipboard, read as the preview reads it (Form1, CheckClipboardImage).
		// xclip stays to serve the clipboard: without the test's output, which it would hold open.
		System.Diagnostics.Process.Start("sh", "-c \"xclip -selection clipboard -t image/png -i " + fn + " </dev/null >/dev/null 2>&1\"").WaitForExit();
		Assert.True(System.Windows.Clipboard.ContainsImage());
		// Pixel (1, 1) is index 3 in a 2 x 2 picture and is white, 255. A second call with the
		// same clipboard image returns false.
		Assert.True(Module1.ChargerData1IfNew(System.Windows.Clipboard.GetImage()));
		Assert.Equal(200, Module1.TypeData1);
		Assert.Equal(255, Module1.IM1->V[3]);
		Assert.False(Module1.ChargerData1IfNew(System.Windows.Clipboard.GetImage()));
	}

	[Fact]
	public void RawVolumeOver2GBGivesItsBytesPerVoxel()
	{
		string fn = Fichier("grand.raw");
		using (FileStream fs = new FileStream(fn, FileMode.Create))
			fs.SetLength(2L * 1024 * 1024 * 1024);
		try
		{
			// The file holds 2^31 bytes, one past int.MaxValue. Spread over 1024^3 = 2^30 voxels,
			// that gives 2 bytes per voxel.
			Assert.Equal(2, Module1.RawType(fn, 1024, 1024, 1024));
		}
		finally
		{
			// The 2 GiB file is removed even when the assert fails.
			File.Delete(fn);
		}
	}

	[Fact]
	public void UnreadableFileReturnsFalseAndKeepsTheSlot()
	{
		Assert.True(Module1.ChargerData0(Image("k.png", ImageFormat.Png, false)));
		// The pointer is kept to show that the failed loads below do not reallocate slot 0.
		F2UC* avant = Module1.IM0;
		File.WriteAllText(Fichier("texte.png"), "not an image");
		Assert.False(Module1.ChargerData0(Fichier("texte.png")));
		// A 4 x 4 type 200 header needs 16 bytes of values but is given only one.
		Assert.False(Module1.ChargerData0(Fda("court.fda", 200, 4, 4, 1, bw => bw.Write((byte)1))));
		// Code 205 is rejected by the loader, like the text file above.
		Assert.False(Module1.ChargerData0(Fda("code.fda", 205, 1, 1, 1, bw => bw.Write(0))));
		Assert.Equal(200, Module1.TypeData0);
		Assert.True(avant == Module1.IM0);
		Assert.Equal(40, Module1.IM0->V[1]);
	}
}
