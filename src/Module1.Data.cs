/*
 * Loads 2D images and 3D volumes into two data slots (0 and 1) from .fda, TIFF, other bitmap files
 * or a clipboard image, and saves a slot back to disk converted to a target type code. A type
 * code's hundreds digit gives the dimension (2xx image, 3xx volume), its last digit the element
 * size, and x10 marks three colour planes. Every plane and unit record lives in memory from
 * AllocHGlobal. Loaders build the whole new data first and only then hand it to PoserData, which
 * frees the slot's previous planes and units and takes ownership. Saving picks the writer from the
 * file extension; any planes made by Convertir are temporary and are freed after writing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

// Loading and saving data in the two slots.
// .fda: int32 format code, int32 W, int32 H (and int32 Z for codes 3xx), then the values row after
// row, plane after plane (R, G then B for 210 and 310), little-endian. The axis units are in the
// sibling .fdi named by GetFdiFileName: twelve text lines, XName YName ZName XUnit YUnit ZUnit,
// then XStart YStart ZStart XIncr YIncr ZIncr with a dot as decimal separator.
internal unsafe partial class Module1
{
	// units of data without an .fdi
	static readonly string[] UniteDefaut = { "X", "Y", "Z", "pixel", "pixel", "pixel", "0", "0", "0", "1", "1", "1" };
	// the last clipboard image loaded by ChargerData1IfNew, as PNG
	static byte[] MemClipboardImage;

	/// <summary>
	/// Loads into slot 0; on false the slot keeps what it had, because PoserData is reached only
	/// after a successful read.
	/// </summary>
	internal static bool ChargerData0(string fn)
	{
		return ChargerData(0, fn);
	}

	internal static bool ChargerData1(string fn)
	{
		return ChargerData(1, fn);
	}

	// charge un fichier dans le slot : la donnée précédente n'est remplacée qu'en cas de succès
	static bool ChargerData(int slot, string fn)
	{
		// The extension is lowercased, so ".TIF" matches too; curve files are handled outside the
		// try below, so exceptions from ChargerDataCurve are not caught here.
		string ext = Path.GetExtension(fn).ToLower();
		if (ext == ".cur" || ext == ".csv" || ext == ".txt")
			return ChargerDataCurve(slot, fn);
		try
		{
			if (ext == ".fda")
				return ChargerFDA(slot, fn);
			if (ext == ".tif" || ext == ".tiff")
			{
				int W, H, Z;
				// Only a TIFF with more than one page becomes a volume; a single-page TIFF falls
				// through to GetBitmap and loads as a 2D image.
				TiffMPGetWHZ(fn, &W, &H, &Z);
				if (Z > 1)
					return ChargerTIFF3D(slot, fn, W, H, Z);
			}
			Bitmap bmp = GetBitmap(fn);
			if (bmp == null)
				return false;
			return ChargerBitmap(slot, bmp);
		}
		catch (Exception)
		{
			// Any exception from a bad header, short file or unreadable image is reported as
			// false, before PoserData has touched the slot.
			return false;
		}
	}

	/// <summary>
	/// Loads a bitmap already in memory into slot 0 as 200 or 210.
	/// </summary>
	internal static bool LoadBitmapData0INE(Bitmap bmp)
	{
		return ChargerBitmap(0, bmp);
	}

	internal static bool ChargerData1IfNew(BitmapSource img)
	{
		// The image is encoded as PNG so that successive clipboard images can be compared byte for
		// byte; a repeat returns false and leaves slot 1 unchanged.
		MemoryStream ms = new MemoryStream();
		BitmapEncoder encoder = new PngBitmapEncoder();
		encoder.Frames.Add(BitmapFrame.Create(img));
		encoder.Save(ms);
		byte[] png = ms.ToArray();
		if (MemClipboardImage != null && System.Linq.Enumerable.SequenceEqual(png, MemClipboardImage))
			return false;
		MemClipboardImage = png;
		// The stream is rewound so that Bitmap reads the PNG from its first byte.
		ms.Seek(0, SeekOrigin.Begin);
		return ChargerBitmap(1, new Bitmap(ms));
	}

	// image 2D grise (200) ou couleur (210)
	static bool ChargerBitmap(int slot, Bitmap bmp)
	{
		// Allocated with t 0, so only the structures exist here; BmpToF2UC allocates their values.
		// Both the gray plane and the RGB planes are built, and one set is freed once EstGris has
		// decided.
		F2UC* IM = NouveauF2(0, 0, 0), R = NouveauF2(0, 0, 0), G = NouveauF2(0, 0, 0), B = NouveauF2(0, 0, 0);
		BmpToF2UC(bmp, IM, R, G, B);
		// For example, a pixel of (10,10,10) everywhere gives 200, but a single (10,11,10) pixel
		// gives 210.
		if (EstGris(R->V, G->V, B->V, (long)IM->W * IM->H))
		{
			LibererF2(R); LibererF2(G); LibererF2(B);
			PoserData(slot, 200, IM->W, IM->H, 1, false, IM, null, null, NouvelleUnite(UniteDefaut));
		}
		else
		{
			LibererF2(IM);
			PoserData(slot, 210, R->W, R->H, 1, false, R, G, B, NouvelleUnite(UniteDefaut));
		}
		return true;
	}

	// TIFF multi-pages : une série d'images devient un volume (300 ou 310)
	static bool ChargerTIFF3D(int slot, string fn, int W, int H, int Z)
	{
		// One byte per value. Pages smaller than W x H are padded with zeros and larger pages are
		// cropped by the dedans test below.
		F3UC* R = NouveauF3(W, H, Z, 1), G = NouveauF3(W, H, Z, 1), B = NouveauF3(W, H, Z, 1);
		for (int z = 0; z < Z; z++)
		{
			V2UC IM, PR, PG, PB;
			// The page index is passed through a pointer, so a copy is used and the loop counter z
			// stays untouched.
			int n = z;
			// a 16-bit page gives -10, with its values already in the buffers
			if (TiffMPToV2UC(fn, &n, &IM, &PR, &PG, &PB) == 0)
			{
				// All three volumes are freed on failure, so nothing leaks and the slot stays as
				// it was.
				LibererF3(R); LibererF3(G); LibererF3(B);
				return false;
			}
			// p is the offset of plane z; with W=4, H=3 and z=2, it starts at 24 and advances once
			// per pixel.
			long p = (long)z * W * H;
			for (int y = 0; y < H; y++)
				for (int x = 0; x < W; x++, p++)
				{
					// For example, a 3x3 page read into W=4 gives 0 at x=3.
					bool dedans = x < PR.W && y < PR.H;
					R->V[p] = dedans ? PR.V[y * PR.W + x] : (byte)0;
					G->V[p] = dedans ? PG.V[y * PG.W + x] : (byte)0;
					B->V[p] = dedans ? PB.V[y * PB.W + x] : (byte)0;
				}
			// The four page buffers filled by TiffMPToV2UC are freed after every page.
			Marshal.FreeHGlobal((IntPtr)IM.V); Marshal.FreeHGlobal((IntPtr)PR.V); Marshal.FreeHGlobal((IntPtr)PG.V); Marshal.FreeHGlobal((IntPtr)PB.V);
		}
		// Only R is kept for a gray volume, which becomes code 300.
		if (EstGris(R->V, G->V, B->V, (long)W * H * Z))
		{
			LibererF3(G); LibererF3(B);
			PoserData(slot, 300, W, H, Z, false, R, null, null, NouvelleUnite(UniteDefaut));
		}
		else
			PoserData(slot, 310, W, H, Z, false, R, G, B, NouvelleUnite(UniteDefaut));
		return true;
	}

	static bool ChargerFDA(int slot, string fn)
	{
		int type, W, H, Z;
		// The header is read only for validation before anything is allocated, so the reader is
		// closed at once; the 204 and 210 paths reopen the file through their own loaders.
		BinaryReader br = EnteteFDA(fn, &type, &W, &H, &Z);
		br.Close();
		// For example, code 205 or a width of 0 is rejected before any allocation.
		if (!CodeFDA(type) || W <= 0 || H <= 0 || Z <= 0)
			return false;
		// Up to three planes; the null starts let the cleanup loop free all three slots of d
		// whatever was allocated, since the Liberer functions ignore null.
		void** d = stackalloc void*[3];
		d[0] = null; d[1] = null; d[2] = null;
		bool ok = true;
		if (type == 204)
		{
			d[0] = NouveauF2(0, 0, 0);
			ok = LoadF2CX(fn, (F2CX*)d[0]);
		}
		else if (type == 210)
		{
			F2UC* I = NouveauF2(0, 0, 0);
			d[0] = NouveauF2(0, 0, 0); d[1] = NouveauF2(0, 0, 0); d[2] = NouveauF2(0, 0, 0);
			ok = LoadRGBF2UC(fn, (F2UC*)d[0], (F2UC*)d[1], (F2UC*)d[2], I);
			LibererF2(I);
		}
		else
		{
			// The file is reopened so that the reader sits on the first value, 12 bytes in for 2xx
			// codes and 16 for 3xx codes.
			br = EnteteFDA(fn, &type, &W, &H, &Z);
			try
			{
				for (int c = 0; c < NombrePlans(type); c++)
				{
					d[c] = NouvelleData(type, W, H, Z);
					// Planes are read one after another in file order. For 302 with W=10, H=5 and
					// Z=2, that is 400 bytes; a short file throws EndOfStreamException, which sets
					// ok to false.
					LireValeurs(br, Valeurs(d[c], type), (long)W * H * Z * TailleElement(type));
				}
			}
			catch (Exception)
			{
				ok = false;
			}
			br.Close();
		}
		if (!ok)
		{
			// LibererData picks the 2D or 3D release from type, and null entries are skipped.
			for (int c = 0; c < 3; c++)
				LibererData(d[c], type);
			return false;
		}
		sUNIT* u = NouvelleUnite(UniteDefaut);
		// Slashes become backslashes before the .fdi name is built. When that file exists, its
		// units replace the defaults.
		string fdi = GetFdiFileName(u, fn.Replace('/', '\\'));
		if (File.Exists(fdi))
		{
			LibererUnite(u);
			u = NouvelleUnite(File.ReadAllLines(fdi));
		}
		// The planes and units are now owned by the slot.
		PoserData(slot, type, W, H, Z, false, d[0], d[1], d[2], u);
		return true;
	}

	internal static bool SaveData(string fn)
	{
		// modeshow 2 selects slot 1 and any other mode slot 0. The target is the slot's own type,
		// so the extension alone decides whether a conversion happens.
		int slot = modeshow == 2 ? 1 : 0;
		try
		{
			return SauverData(slot, fn, slot == 0 ? TypeData0 : TypeData1);
		}
		catch (Exception)
		{
			return false;
		}
	}

	// TypeIN : le type d'entrée du module (noms de Data0Compatible) décide de la conversion de la donnée 0
	internal static bool SaveData(string fn, string TypeIN)
	{
		// A TypeIN starting with a dot copies the file named by MemFileNameFullData0 unchanged,
		// overwriting fn.
		if (TypeIN.StartsWith("."))
		{
			File.Copy(new string(MemFileNameFullData0), fn, true);
			return true;
		}
		int cible = TypeData0;
		int b = TypeData0 >= 300 ? 300 : 200;
		// For example, "fda3DF" lowercases to "fda3df" and becomes "f" once the tokens are
		// removed; on a 2D slot 0 this gives target 202. An unrecognised rest keeps TypeData0.
		string s = TypeIN.ToLower().Replace("fda", "").Replace("tif", "").Replace("bmp", "").Replace("3d", "");
		if (s == "8") cible = b;
		if (s == "rgb" || s == "32") cible = b + 10;
		if (s == "i" || s == "16") cible = b + 1;
		if (s == "f") cible = b + 2;
		if (s == "d") cible = b + 3;
		return SauverData(0, fn, cible);
	}

	// sauve le slot converti au type cible, au format de l'extension du fichier
	static bool SauverData(int slot, string fn, int cible)
	{
		// Curves, .png view captures and mode-6 .bmp mixes ignore both slot and target.
		string ext = Path.GetExtension(fn).ToLower();
		if (ext == ".cur" || ext == ".csv")
			return SaveDataCurve(fn);
		if (ext == ".png")
			return CaptureVue(fn);
		if (modeshow == 6 && ext == ".bmp")
			return CaptureMix(fn);
		int type = slot == 0 ? TypeData0 : TypeData1;
		// Codes below 200 are not saved by the image writers here.
		if (type < 200)
			return false;
		int b = type >= 300 ? 300 : 200;
		if (ext == ".bmp")
		{
			if (type >= 300)
				return false;
			// A .bmp holds only 2D data: any x10 target becomes 210 and every other target 200, so
			// 202 is saved as 200.
			cible = cible % 100 == 10 ? 210 : 200;
		}
		// TIFF keeps x10 and x01 targets; every other target drops to the 8-bit gray base, so 303
		// becomes 300.
		if (ext == ".tif" && cible % 100 != 10 && cible % 100 != 1)
			cible = b;
		void** d = stackalloc void*[3];
		// PlanData gives null for the planes a type does not use.
		for (int c = 0; c < 3; c++)
			d[c] = PlanData(slot, type, c);
		bool converti = cible != type;
		// Convertir writes its new planes into the same array it reads from. From here on, d holds
		// temporary planes owned by this method, while the slot keeps its originals.
		if (converti)
			Convertir(type, d, cible, d);
		// Z is read only for 3D data; 2D data counts as a single plane.
		int W = ((F2UC*)d[0])->W, H = ((F2UC*)d[0])->H, Z = type >= 300 ? ((F3UC*)d[0])->Z : 1;
		bool ok = false;
		if (ext == ".fda")
		{
			// A 210 .fda goes through SaveRGBF2UC; every other code goes through EcrireFDA.
			if (cible == 210)
				ok = SaveRGBF2UC((F2UC*)d[0], (F2UC*)d[1], (F2UC*)d[2], fn);
			else
				ok = EcrireFDA(fn, cible, W, H, Z, d);
			// The .fdi units file is written beside the data only when the data write succeeded.
			if (ok)
				EcrireFDI(fn, slot == 0 ? UNIT0 : UNIT1);
		}
		if (ext == ".bmp")
			ok = cible == 200 ? F2UCToBmp((F2UC*)d[0], fn) : F2UCToBmp((F2UC*)d[0], (F2UC*)d[1], (F2UC*)d[2], fn);
		// A gray TIFF passes the same plane as red, green and blue.
		if (ext == ".tif" && cible == 200)
			ok = F2UCToTif((F2UC*)d[0], (F2UC*)d[0], (F2UC*)d[0], fn);
		else if (ext == ".tif" && cible == 210)
			ok = F2UCToTif((F2UC*)d[0], (F2UC*)d[1], (F2UC*)d[2], fn);
		else if (ext == ".tif")
			ok = EcrireTIFF(fn, cible, W, H, Z, d);
		// Only planes made by Convertir are freed; the slot's own planes are never freed here.
		if (converti)
			for (int c = 0; c < 3; c++)
				LibererData(d[c], cible);
		return ok;
	}

	// capture de la vue : l'image affichée par la fenêtre (Form1.BMPshow)
	static bool CaptureVue(string fn)
	{
		// The first open Form1 found handles the capture; with none open, the result is false.
		foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
			if (f is INE.Form1)
				return ((INE.Form1)f).CaptureVue(fn);
		return false;
	}

	// mode 6 : mélange des deux données en pleine résolution (images 2D de même taille)
	static bool CaptureMix(string fn)
	{
		// Both slots must hold 2D data.
		if (TypeData0 < 200 || TypeData0 >= 300 || TypeData1 < 200 || TypeData1 >= 300)
			return false;
		Bitmap[] bmp = new Bitmap[2];
		for (int slot = 0; slot < 2; slot++)
		{
			int type = slot == 0 ? TypeData0 : TypeData1;
			void** d = stackalloc void*[3];
			for (int c = 0; c < 3; c++)
				d[c] = PlanData(slot, type, c);
			// Each slot is turned into three 8-bit planes for the bitmap; planes made by the
			// conversion are freed right after the bitmap is built.
			if (type != 210)
				Convertir(type, d, 210, d);
			bmp[slot] = F2UCToBmp((F2UC*)d[0], (F2UC*)d[1], (F2UC*)d[2]);
			if (type != 210)
				for (int c = 0; c < 3; c++)
					LibererData(d[c], 210);
		}
		// The result takes its size from slot 0. AlphaBlendingBMP32ARGB blends the two bitmaps
		// with MixOpa, and a return of 0 counts as failure.
		Bitmap mix = new Bitmap(bmp[0].Width, bmp[0].Height, PixelFormat.Format32bppArgb);
		if (AlphaBlendingBMP32ARGB(ref mix, bmp[0], bmp[1], MixOpa) == 0)
			return false;
		FileStream fs = new FileStream(fn, FileMode.Create);
		mix.Save(fs, ImageFormat.Bmp);
		fs.Close();
		return true;
	}

	/// <summary>
	/// Reads a 204 .fda into the caller's structure: W x H values of 16 bytes, each value a pair of
	/// doubles. The caller owns V.
	/// </summary>
	internal static bool LoadF2CX_2(string fn, F2CX* I)
	{
		int type, W, H, Z;
		BinaryReader br = EnteteFDA(fn, &type, &W, &H, &Z);
		if (type != 204 || W <= 0 || H <= 0)
		{
			br.Close();
			return false;
		}
		I->W = W; I->H = H;
		I->V = (double*)Marshal.AllocHGlobal((IntPtr)((long)W * H * 16));
		LireValeurs(br, (byte*)I->V, (long)W * H * 16);
		br.Close();
		return true;
	}

	// .fda 210 dans IR, IG, IB ; I reçoit le gris (moyenne des trois)
	internal static bool LoadRGBF2UC_2(string fn, F2UC* IR, F2UC* IG, F2UC* IB, F2UC* I)
	{
		int type, W, H, Z;
		BinaryReader br = EnteteFDA(fn, &type, &W, &H, &Z);
		if (type != 210 || W <= 0 || H <= 0)
		{
			br.Close();
			return false;
		}
		long n = (long)W * H;
		F2UC** T = stackalloc F2UC*[4];
		T[0] = IR; T[1] = IG; T[2] = IB; T[3] = I;
		for (int c = 0; c < 4; c++)
		{
			T[c]->W = W; T[c]->H = H;
			T[c]->V = (byte*)Marshal.AllocHGlobal((IntPtr)n);
			if (c < 3)
				LireValeurs(br, T[c]->V, n);
		}
		br.Close();
		for (long i = 0; i < n; i++)
			I->V[i] = (byte)((IR->V[i] + IG->V[i] + IB->V[i]) / 3);
		return true;
	}

	/// <summary>
	/// Writes a 210 .fda whose dimensions are taken from IR.
	/// </summary>
	internal static bool SaveRGBF2UC_2(F2UC* IR, F2UC* IG, F2UC* IB, string fn)
	{
		void** d = stackalloc void*[3];
		d[0] = IR; d[1] = IG; d[2] = IB;
		return EcrireFDA(fn, 210, IR->W, IR->H, 1, d);
	}

	// lit l'image dans IM (gris, moyenne des canaux) et IR, IG, IB ; les valeurs sont allouées ici
	internal static bool BmpToF2UC(Bitmap bmp, F2UC* IM, F2UC* IR, F2UC* IG, F2UC* IB)
	{
		int W = bmp.Width, H = bmp.Height;
		// Drawing into 32bpp ARGB turns every source format, paletted or 24-bit alike, into the
		// 4-byte B, G, R, A pixels read below.
		Bitmap b32 = new Bitmap(W, H, PixelFormat.Format32bppArgb);
		Graphics g = Graphics.FromImage(b32);
		g.DrawImage(bmp, 0, 0, W, H);
		g.Dispose();
		BitmapData data = b32.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
		F2UC** T = stackalloc F2UC*[4];
		T[0] = IM; T[1] = IR; T[2] = IG; T[3] = IB;
		// Null targets are skipped, so callers request only the planes they need, as BmpToI does
		// with IM alone.
		for (int c = 0; c < 4; c++)
			if (T[c] != null)
			{
				T[c]->W = W; T[c]->H = H;
				T[c]->V = (byte*)Marshal.AllocHGlobal((IntPtr)((long)W * H));
			}
		for (int y = 0; y < H; y++)
		{
			// Each row starts at Scan0 plus y times Stride, and pixels follow 4 bytes apart.
			byte* p = (byte*)data.Scan0 + (long)y * data.Stride;
			for (int x = 0; x < W; x++, p += 4)
			{
				long i = (long)y * W + x;
				// The gray value truncates the average of B, G and R; alpha is ignored.
				if (IM != null) IM->V[i] = (byte)((p[0] + p[1] + p[2]) / 3);
				if (IR != null) IR->V[i] = p[2];
				if (IG != null) IG->V[i] = p[1];
				if (IB != null) IB->V[i] = p[0];
			}
		}
		b32.UnlockBits(data);
		return true;
	}

	internal static bool BmpToV2UC(Bitmap bmp, V2UC* IM, V2UC* IR, V2UC* IG, V2UC* IB)
	{
		return BmpToF2UC(bmp, (F2UC*)IM, (F2UC*)IR, (F2UC*)IG, (F2UC*)IB);
	}

	// valeurs entières (gris) de l'image, allouées ici
	internal static int* BmpToI(Bitmap bmp, int* W, int* H)
	{
		// The gray bytes are widened into a new int buffer that the caller must free with
		// FreeHGlobal; the byte plane is freed here.
		F2UC IM;
		BmpToF2UC(bmp, &IM, null, null, null);
		long n = (long)IM.W * IM.H;
		int* V = (int*)Marshal.AllocHGlobal((IntPtr)(n * 4));
		for (long i = 0; i < n; i++)
			V[i] = IM.V[i];
		Marshal.FreeHGlobal((IntPtr)IM.V);
		*W = IM.W; *H = IM.H;
		return V;
	}

	internal static Bitmap V2UCToBmp(V2UC* TR, V2UC* TG, V2UC* TB)
	{
		return F2UCToBmp((F2UC*)TR, (F2UC*)TG, (F2UC*)TB);
	}

	internal static bool V2UCToBmp(V2UC* TR, V2UC* TG, V2UC* TB, string fnOUT)
	{
		return F2UCToBmp((F2UC*)TR, (F2UC*)TG, (F2UC*)TB, fnOUT);
	}

	internal static Bitmap F2UCToBmp(F2UC* TR, F2UC* TG, F2UC* TB)
	{
		int W = TR->W, H = TR->H;
		// TG and TB are indexed with TR's W and H; alpha is set to 255, fully opaque.
		Bitmap bmp = new Bitmap(W, H, PixelFormat.Format32bppArgb);
		BitmapData data = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		for (int y = 0; y < H; y++)
		{
			byte* p = (byte*)data.Scan0 + (long)y * data.Stride;
			for (int x = 0; x < W; x++, p += 4)
			{
				long i = (long)y * W + x;
				p[0] = TB->V[i]; p[1] = TG->V[i]; p[2] = TR->V[i]; p[3] = 255;
			}
		}
		bmp.UnlockBits(data);
		return bmp;
	}

	// image 8 bits en niveaux de gris (palette de GetBmpGrayScalePalette)
	internal static Bitmap F2UCToBmp(F2UC* TR)
	{
		int W = TR->W, H = TR->H;
		// With a gray palette, each stored byte is both a palette index and its gray level. The
		// palette is assigned before LockBits.
		Bitmap bmp = new Bitmap(W, H, PixelFormat.Format8bppIndexed);
		bmp.Palette = GetBmpGrayScalePalette(bmp.Palette);
		BitmapData data = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
		for (int y = 0; y < H; y++)
		{
			byte* p = (byte*)data.Scan0 + (long)y * data.Stride;
			for (int x = 0; x < W; x++)
				p[x] = TR->V[(long)y * W + x];
		}
		bmp.UnlockBits(data);
		return bmp;
	}

	// ---- the slots

	// pose une donnée dans le slot, après avoir libéré la précédente
	static void PoserData(int slot, int type, int W, int H, int Z, bool serie, void* a, void* b, void* c, sUNIT* u)
	{
		// Every pointer of the slot is freed whatever the old type, since unused ones are null.
		// Afterwards only the pointer matching type is set, and the others, along with GBP0,
		// become null.
		if (slot == 0)
		{
			LibererF2(IM0); LibererF2(IM0R); LibererF2(IM0G); LibererF2(IM0B);
			LibererF2((F2UC*)IMI0); LibererF2((F2UC*)IMF0); LibererF2((F2UC*)IMD0); LibererF2((F2UC*)IMCX0);
			LibererF3(VOL0); LibererF3(VOL0R); LibererF3(VOL0G); LibererF3(VOL0B);
			LibererF3((F3UC*)VOLI0); LibererF3((F3UC*)VOLF0); LibererF3((F3UC*)VOLD0); LibererF3((F3UC*)VOLCX0);
			LibererUnite(UNIT0);
			IM0 = type == 200 ? (F2UC*)a : null;
			IM0R = type == 210 ? (F2UC*)a : null; IM0G = type == 210 ? (F2UC*)b : null; IM0B = type == 210 ? (F2UC*)c : null;
			IMI0 = type == 201 ? (F2I*)a : null; IMF0 = type == 202 ? (F2F*)a : null; IMD0 = type == 203 ? (F2D*)a : null; IMCX0 = type == 204 ? (F2CX*)a : null;
			VOL0 = type == 300 ? (F3UC*)a : null;
			VOL0R = type == 310 ? (F3UC*)a : null; VOL0G = type == 310 ? (F3UC*)b : null; VOL0B = type == 310 ? (F3UC*)c : null;
			VOLI0 = type == 301 ? (F3I*)a : null; VOLF0 = type == 302 ? (F3F*)a : null; VOLD0 = type == 303 ? (F3D*)a : null; VOLCX0 = type == 304 ? (F3CX*)a : null;
			GBP0 = null;
			UNIT0 = u;
			TypeData0 = type; WIM0 = W; HIM0 = H; ZVOL0 = Z; serie3D0 = serie;
			Plan3D = 0;
			Axe3D = 0;
		}
		else
		{
			LibererF2(IM1); LibererF2(IM1R); LibererF2(IM1G); LibererF2(IM1B);
			LibererF2((F2UC*)IMI1); LibererF2((F2UC*)IMF1); LibererF2((F2UC*)IMD1); LibererF2((F2UC*)IMCX1);
			LibererF3(VOL1); LibererF3(VOL1R); LibererF3(VOL1G); LibererF3(VOL1B);
			LibererF3((F3UC*)VOLI1); LibererF3((F3UC*)VOLF1); LibererF3((F3UC*)VOLD1); LibererF3((F3UC*)VOLCX1);
			LibererUnite(UNIT1);
			IM1 = type == 200 ? (F2UC*)a : null;
			IM1R = type == 210 ? (F2UC*)a : null; IM1G = type == 210 ? (F2UC*)b : null; IM1B = type == 210 ? (F2UC*)c : null;
			IMI1 = type == 201 ? (F2I*)a : null; IMF1 = type == 202 ? (F2F*)a : null; IMD1 = type == 203 ? (F2D*)a : null; IMCX1 = type == 204 ? (F2CX*)a : null;
			VOL1 = type == 300 ? (F3UC*)a : null;
			VOL1R = type == 310 ? (F3UC*)a : null; VOL1G = type == 310 ? (F3UC*)b : null; VOL1B = type == 310 ? (F3UC*)c : null;
			VOLI1 = type == 301 ? (F3I*)a : null; VOLF1 = type == 302 ? (F3F*)a : null; VOLD1 = type == 303 ? (F3D*)a : null; VOLCX1 = type == 304 ? (F3CX*)a : null;
			GBP1 = null;
			UNIT1 = u;
			TypeData1 = type; WIM1 = W; HIM1 = H; ZVOL1 = Z; serie3D1 = serie;
			// le plan courant reste s'il existe dans le nouveau volume
			if (type >= 300 && Plan3D >= Z)
				Plan3D = 0;
		}
	}

	// le plan c (0, ou 0 à 2 pour 210 et 310) de la donnée du slot
	internal static void* PlanData(int slot, int type, int c)
	{
		// Unknown codes give null; for 210 and 310, any c other than 0 or 1 gives the blue plane.
		switch (type)
		{
			case 200: return c == 0 ? (slot == 0 ? IM0 : IM1) : null;
			case 201: return c == 0 ? (slot == 0 ? IMI0 : IMI1) : null;
			case 202: return c == 0 ? (slot == 0 ? IMF0 : IMF1) : null;
			case 203: return c == 0 ? (slot == 0 ? IMD0 : IMD1) : null;
			case 204: return c == 0 ? (slot == 0 ? IMCX0 : IMCX1) : null;
			case 210: return c == 0 ? (slot == 0 ? IM0R : IM1R) : c == 1 ? (slot == 0 ? IM0G : IM1G) : (slot == 0 ? IM0B : IM1B);
			case 300: return c == 0 ? (slot == 0 ? VOL0 : VOL1) : null;
			case 301: return c == 0 ? (slot == 0 ? VOLI0 : VOLI1) : null;
			case 302: return c == 0 ? (slot == 0 ? VOLF0 : VOLF1) : null;
			case 303: return c == 0 ? (slot == 0 ? VOLD0 : VOLD1) : null;
			case 304: return c == 0 ? (slot == 0 ? VOLCX0 : VOLCX1) : null;
			case 310: return c == 0 ? (slot == 0 ? VOL0R : VOL1R) : c == 1 ? (slot == 0 ? VOL0G : VOL1G) : (slot == 0 ? VOL0B : VOL1B);
		}
		return null;
	}

	// convertit les plans d (type) en nouveaux plans r (cible, même dimension) : gris = moyenne de R, G, B, 8 bits bornés à 0..255
	static void Convertir(int type, void** d, int cible, void** r)
	{
		// n is the number of values in one plane.
		long n = type >= 300 ? (long)((F3UC*)d[0])->W * ((F3UC*)d[0])->H * ((F3UC*)d[0])->Z : (long)((F2UC*)d[0])->W * ((F2UC*)d[0])->H;
		// The source pointers are copied first because r may be the same array as d, as in
		// SauverData, where writing r[c] would lose the source.
		void** s = stackalloc void*[3];
		for (int c = 0; c < 3; c++)
			s[c] = d[c];
		for (int c = 0; c < 3; c++)
		{
			r[c] = null;
			// New planes have the dimensions of source plane 0 and elements of the target's size.
			if (c < NombrePlans(cible))
				r[c] = type >= 300 ? (void*)NouveauF3(((F3UC*)s[0])->W, ((F3UC*)s[0])->H, ((F3UC*)s[0])->Z, TailleElement(cible)) : NouveauF2(((F2UC*)s[0])->W, ((F2UC*)s[0])->H, TailleElement(cible));
		}
		for (int c = 0; c < NombrePlans(cible); c++)
		{
			byte* V = Valeurs(r[c], cible);
			for (long i = 0; i < n; i++)
			{
				double v;
				// Colour to colour copies plane by plane; colour to one plane averages R, G and B;
				// a one-plane source is read by its element kind, and the same value goes into
				// every target plane.
				if (type % 100 == 10 && cible % 100 == 10)
					v = Valeurs(s[c], type)[i];
				else if (type % 100 == 10)
					v = (Valeurs(s[0], type)[i] + Valeurs(s[1], type)[i] + Valeurs(s[2], type)[i]) / 3;
				else
					v = LireValeur(Valeurs(s[0], type), type % 10, i);
				EcrireValeur(V, cible % 10, i, v);
			}
		}
	}

	static double LireValeur(byte* V, int e, long i)
	{
		switch (e)
		{
			case 1: return ((int*)V)[i];
			case 2: return ((float*)V)[i];
			case 3: return ((double*)V)[i];
			// For a complex value, only the first double of each 16-byte pair is read.
			case 4: return ((double*)V)[2 * i];
		}
		return V[i];
	}

	static void EcrireValeur(byte* V, int e, long i, double v)
	{
		switch (e)
		{
			// The value is rounded, then clamped to the int range, so 3e10 becomes int.MaxValue.
			case 1: ((int*)V)[i] = (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, Math.Round(v))); return;
			case 2: ((float*)V)[i] = DoubletoFloat(v); return;
			case 3: ((double*)V)[i] = v; return;
		}
		// The value is rounded half to even, then clamped: 254.5 gives 254 and -4.2 gives 0.
		V[i] = (byte)Math.Max(0, Math.Min(255, Math.Round(v)));
	}

	// ---- native memory of the data

	// W x H valeurs de t octets (t 0 : la structure seule, les valeurs sont allouées par le convertisseur)
	internal static F2UC* NouveauF2(int W, int H, int t)
	{
		F2UC* I = (F2UC*)Marshal.AllocHGlobal(sizeof(F2UC));
		I->W = W; I->H = H;
		// With t 0, V stays null so that a loader can allocate it later; NouveauF3 always
		// allocates its values.
		I->V = t == 0 ? null : (byte*)Marshal.AllocHGlobal((IntPtr)((long)W * H * t));
		return I;
	}

	internal static F3UC* NouveauF3(int W, int H, int Z, int t)
	{
		F3UC* V = (F3UC*)Marshal.AllocHGlobal(sizeof(F3UC));
		V->W = W; V->H = H; V->Z = Z;
		V->V = (byte*)Marshal.AllocHGlobal((IntPtr)((long)W * H * Z * t));
		return V;
	}

	static void* NouvelleData(int type, int W, int H, int Z)
	{
		return type >= 300 ? (void*)NouveauF3(W, H, Z, TailleElement(type)) : NouveauF2(W, H, TailleElement(type));
	}

	internal static void LibererF2(F2UC* I)
	{
		if (I == null)
			return;
		// Values are freed before the structure; FreeHGlobal does nothing on a null V.
		Marshal.FreeHGlobal((IntPtr)I->V);
		Marshal.FreeHGlobal((IntPtr)I);
	}

	internal static void LibererF3(F3UC* V)
	{
		if (V == null)
			return;
		Marshal.FreeHGlobal((IntPtr)V->V);
		Marshal.FreeHGlobal((IntPtr)V);
	}

	static void LibererData(void* p, int type)
	{
		if (type >= 300)
			LibererF3((F3UC*)p);
		else
			LibererF2((F2UC*)p);
	}

	static byte* Valeurs(void* p, int type)
	{
		// Returns a byte pointer whatever the element type, so callers must scale indexes by the
		// element size.
		return type >= 300 ? ((F3UC*)p)->V : ((F2UC*)p)->V;
	}

	// octets d'une valeur selon le code : x00 et x10 8 bits, x01 int, x02 float, x03 double, x04 complexe
	static int TailleElement(int type)
	{
		// Only the last digit counts, so 210 and 310 give 1 byte.
		switch (type % 10)
		{
			case 1: return 4;
			case 2: return 4;
			case 3: return 8;
			case 4: return 16;
		}
		return 1;
	}

	static int NombrePlans(int type)
	{
		// For example, 310 gives 3 planes and 304 gives 1.
		return type % 100 == 10 ? 3 : 1;
	}

	static bool EstGris(byte* R, byte* G, byte* B, long n)
	{
		// The scan stops at the first pixel whose channels differ.
		for (long i = 0; i < n; i++)
			if (R[i] != G[i] || G[i] != B[i])
				return false;
		return true;
	}

	// ---- units

	// unités à partir des douze lignes d'un .fdi
	static sUNIT* NouvelleUnite(string[] l)
	{
		// l must hold at least twelve lines, and any further lines are ignored. A number that does
		// not parse throws FormatException, and the native ANSI strings are freed by LibererUnite.
		sUNIT* u = (sUNIT*)Marshal.AllocHGlobal(sizeof(sUNIT));
		u->XName = (sbyte*)Marshal.StringToHGlobalAnsi(l[0]);
		u->YName = (sbyte*)Marshal.StringToHGlobalAnsi(l[1]);
		u->ZName = (sbyte*)Marshal.StringToHGlobalAnsi(l[2]);
		u->XUnit = (sbyte*)Marshal.StringToHGlobalAnsi(l[3]);
		u->YUnit = (sbyte*)Marshal.StringToHGlobalAnsi(l[4]);
		u->ZUnit = (sbyte*)Marshal.StringToHGlobalAnsi(l[5]);
		u->XStart = double.Parse(l[6], CultureInfo.InvariantCulture);
		u->YStart = double.Parse(l[7], CultureInfo.InvariantCulture);
		u->ZStart = double.Parse(l[8], CultureInfo.InvariantCulture);
		u->XIncr = double.Parse(l[9], CultureInfo.InvariantCulture);
		u->YIncr = double.Parse(l[10], CultureInfo.InvariantCulture);
		u->ZIncr = double.Parse(l[11], CultureInfo.InvariantCulture);
		return u;
	}

	static void LibererUnite(sUNIT* u)
	{
		if (u == null)
			return;
		Marshal.FreeHGlobal((IntPtr)u->XName); Marshal.FreeHGlobal((IntPtr)u->YName); Marshal.FreeHGlobal((IntPtr)u->ZName);
		Marshal.FreeHGlobal((IntPtr)u->XUnit); Marshal.FreeHGlobal((IntPtr)u->YUnit); Marshal.FreeHGlobal((IntPtr)u->ZUnit);
		Marshal.FreeHGlobal((IntPtr)u);
	}

	static void EcrireFDI(string fn, sUNIT* u)
	{
		if (u == null)
			return;
		CultureInfo ci = CultureInfo.InvariantCulture;
		// The "R" format in the invariant culture writes doubles that NouvelleUnite parses back to
		// the same values.
		File.WriteAllLines(GetFdiFileName(u, fn.Replace('/', '\\')), new string[] {
			new string(u->XName), new string(u->YName), new string(u->ZName),
			new string(u->XUnit), new string(u->YUnit), new string(u->ZUnit),
			u->XStart.ToString("R", ci), u->YStart.ToString("R", ci), u->ZStart.ToString("R", ci),
			u->XIncr.ToString("R", ci), u->YIncr.ToString("R", ci), u->ZIncr.ToString("R", ci) });
	}

	// ---- .fda and TIFF files

	static bool CodeFDA(int type)
	{
		// The accepted codes are 200 to 204, 210, 300 to 304 and 310.
		return (type >= 200 && type <= 204) || type == 210 || (type >= 300 && type <= 304) || type == 310;
	}

	// en-tête d'un .fda : le lecteur reste placé sur les valeurs
	static BinaryReader EnteteFDA(string fn, int* type, int* W, int* H, int* Z)
	{
		// Other readers may open the file at the same time. The caller must close the returned
		// reader.
		BinaryReader br = new BinaryReader(File.Open(fn, FileMode.Open, FileAccess.Read, FileShare.Read));
		*type = br.ReadInt32();
		*W = br.ReadInt32();
		*H = br.ReadInt32();
		*Z = *type >= 300 ? br.ReadInt32() : 1;
		return br;
	}

	static void LireValeurs(BinaryReader br, byte* V, long n)
	{
		// A short read throws EndOfStreamException, which ChargerFDA catches.
		byte[] buf = br.ReadBytes((int)n);
		if (buf.Length != n)
			throw new EndOfStreamException();
		Marshal.Copy(buf, 0, (IntPtr)V, (int)n);
	}

	static bool EcrireFDA(string fn, int type, int W, int H, int Z, void** d)
	{
		BinaryWriter bw = new BinaryWriter(new FileStream(fn, FileMode.Create));
		bw.Write(type);
		bw.Write(W);
		bw.Write(H);
		if (type >= 300)
			bw.Write(Z);
		long n = (long)W * H * Z * TailleElement(type);
		// One buffer of n bytes is reused for each plane, and the planes are written one after
		// another.
		byte[] buf = new byte[n];
		for (int c = 0; c < NombrePlans(type); c++)
		{
			Marshal.Copy((IntPtr)Valeurs(d[c], type), buf, 0, (int)n);
			bw.Write(buf);
		}
		bw.Close();
		return true;
	}

	// TIFF non compressé, une page par plan : 8 bits gris (x00), RVB (x10) ou 16 bits gris (x01)
	static bool EcrireTIFF(string fn, int type, int W, int H, int Z, void** d)
	{
		int np = NombrePlans(type);
		// x01 data is written as 16-bit values clamped to 0..65535; every other code is written as
		// 8 bits.
		int bits = type % 10 == 1 ? 16 : 8;
		BinaryWriter bw = new BinaryWriter(new FileStream(fn, FileMode.Create));
		bw.Write((byte)'I'); bw.Write((byte)'I'); bw.Write((short)42);
		// The position of the next-IFD pointer to patch: first the header's pointer at offset 4,
		// later the last 4 bytes of each IFD.
		long suivant = bw.BaseStream.Position;
		bw.Write(0);
		for (int z = 0; z < Z; z++)
		{
			long debut = bw.BaseStream.Position;
			// Colour pixels are interleaved as R, G, B for each pixel.
			for (long i = (long)z * W * H; i < (long)(z + 1) * W * H; i++)
				for (int c = 0; c < np; c++)
					if (bits == 16)
						bw.Write((ushort)Math.Max(0, Math.Min(65535, ((int*)Valeurs(d[c], type))[i])));
					else
						bw.Write(Valeurs(d[c], type)[i]);
			// A pad byte keeps the following data and IFD on an even offset, as TIFF needs.
			if (bw.BaseStream.Position % 2 == 1)
				bw.Write((byte)0);
			// The three BitsPerSample shorts (plus a pad short) are stored outside the IFD,
			// because three values do not fit in an entry's 4-byte field; tag 258 points here when
			// np is 3.
			long bps = bw.BaseStream.Position;
			bw.Write((short)bits); bw.Write((short)bits); bw.Write((short)bits); bw.Write((short)0);
			long ifd = bw.BaseStream.Position;
			// The previous pointer is patched to this IFD, then writing goes back to the end of
			// the file.
			bw.Seek((int)suivant, SeekOrigin.Begin);
			bw.Write((int)ifd);
			bw.Seek(0, SeekOrigin.End);
			// Ten entries follow, in the ascending tag order TIFF requires.
			bw.Write((short)10);
			EntreeTIFF(bw, 256, 4, 1, W);
			EntreeTIFF(bw, 257, 4, 1, H);
			EntreeTIFF(bw, 258, 3, np, np == 1 ? bits : (int)bps);
			EntreeTIFF(bw, 259, 3, 1, 1);
			EntreeTIFF(bw, 262, 3, 1, np == 3 ? 2 : 1);
			EntreeTIFF(bw, 273, 4, 1, (int)debut);
			EntreeTIFF(bw, 277, 3, 1, np);
			EntreeTIFF(bw, 278, 4, 1, H);
			EntreeTIFF(bw, 279, 4, 1, W * H * np * bits / 8);
			EntreeTIFF(bw, 284, 3, 1, 1);
			// The next pointer is written as 0 and patched only if another page follows, so the
			// last page ends the chain.
			suivant = bw.BaseStream.Position;
			bw.Write(0);
		}
		bw.Close();
		return true;
	}

	// une entrée d'IFD : étiquette, type (3 SHORT, 4 LONG), nombre, valeur ou position
	static void EntreeTIFF(BinaryWriter bw, int tag, int type, int count, int val)
	{
		bw.Write((short)tag);
		bw.Write((short)type);
		bw.Write(count);
		// A single SHORT value sits at the start of the 4-byte value field, followed by padding.
		if (type == 3 && count == 1)
		{
			bw.Write((short)val);
			bw.Write((short)0);
		}
		else
			bw.Write(val);
	}
}
