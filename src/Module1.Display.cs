using System;
using System.Drawing;
using System.Runtime.InteropServices;

// Colour table of the display: the table (0 grey, 1 LUTRainbow, 2 LUTFire, 3 LUTCycle, in the
// order of the selector) and the grey levels Min and Max over which it is spread.
internal struct cLUT { public int Type; public int Min; public int Max; }

// Drawing data for the screen: the visible part of a slot is sampled at the view's scale and
// offsets into 8-bit planes (the F2UCPourAffichage and F3UCPourAffichage cores), normalised
// (Auto DYN), coloured (ApplyLUT) and smoothed (HQ) before it becomes a bitmap.
internal unsafe partial class Module1
{
	// la table de couleurs choisie (Form1.UpdateLUTColour)
	internal static cLUT CLUTAffichage = new cLUT { Type = 0, Min = 0, Max = 255 };
	// axes et curseur en pixels plutôt que dans les unités de la donnée (GUIBoolUnitinPixel)
	internal static bool UnitinPixel;
	// les plans de la partie visible en cours de préparation (InterpolationToShowINE())
	static F2UC* IMAffR, IMAffG, IMAffB;

	// applique la table entre Min et Max : la table grise étire chaque plan, une table de couleur
	// part de la moyenne des trois plans (le gris d'une image grise)
	internal static bool ApplyLUT(cLUT* CLUT, F2UC* IMR, F2UC* IMG, F2UC* IMB)
	{
		if (CLUT->Type == 0 && CLUT->Min <= 0 && CLUT->Max >= 255)
			return true;
		byte* tr = stackalloc byte[256];
		byte* tg = stackalloc byte[256];
		byte* tb = stackalloc byte[256];
		for (int v = 0; v < 256; v++)
		{
			int ind = v <= CLUT->Min ? 0 : (v >= CLUT->Max ? 255 : (v - CLUT->Min) * 255 / (CLUT->Max - CLUT->Min));
			if (CLUT->Type == 1) LUTRainbow(CLUT, ind, tr + v, tg + v, tb + v);
			else if (CLUT->Type == 2) LUTFire(CLUT, ind, tr + v, tg + v, tb + v);
			else if (CLUT->Type == 3) LUTCycle(CLUT, ind, tr + v, tg + v, tb + v);
			else tr[v] = tg[v] = tb[v] = (byte)ind;
		}
		long n = (long)IMR->W * IMR->H;
		byte* r = IMR->V, g = IMG->V, b = IMB->V;
		for (long i = 0; i < n; i++)
		{
			if (CLUT->Type == 0)
			{
				r[i] = tr[r[i]]; g[i] = tg[g[i]]; b[i] = tb[b[i]];
			}
			else
			{
				int v = (r[i] + g[i] + b[i]) / 3;
				r[i] = tr[v]; g[i] = tg[v]; b[i] = tb[v];
			}
		}
		return true;
	}

	// étire I dans R (qui peut être I) : les tv % les plus sombres vont à 0 et les tv2 % les plus
	// clairs à 255, les bornes étant lues sur un histogramme de 2^power classes (power de 1 à 8)
	internal static bool MinMaxNormalisation(F2UC* I, F2UC* R, int power, int tv, int tv2)
	{
		int nb = 1 << Math.Max(1, Math.Min(8, power));
		int larg = 256 / nb;
		long n = (long)I->W * I->H;
		long[] h = new long[nb];
		for (long i = 0; i < n; i++)
			h[I->V[i] / larg]++;
		int cmin = 0, cmax = nb - 1;
		long c = 0;
		while (cmin < nb - 1 && c + h[cmin] <= n * tv / 100)
			c += h[cmin++];
		c = 0;
		while (cmax > cmin && c + h[cmax] <= n * tv2 / 100)
			c += h[cmax--];
		int vmin = cmin * larg, d = Math.Max(1, (cmax + 1) * larg - 1 - vmin);
		for (long i = 0; i < n; i++)
			R->V[i] = (byte)Math.Max(0, Math.Min(255, (I->V[i] - vmin) * 255 / d));
		return true;
	}

	// le plan Plan3D (ramené dans le volume) le long de Axe3D (0 Z, 1 Y, 2 X) : sa taille, son
	// début et le pas de ses deux axes dans les valeurs du volume
	internal static void PlanVolume(int W, int H, int Z, int Plan3D, int Axe3D, int* Wp, int* Hp, long* b, long* su, long* sv)
	{
		long WH = (long)W * H;
		int p = Math.Max(0, Math.Min(Plan3D, (Axe3D == 1 ? H : (Axe3D == 2 ? W : Z)) - 1));
		if (Axe3D == 1)
		{
			*Wp = W; *Hp = Z; *b = p * (long)W; *su = 1; *sv = WH;
		}
		else if (Axe3D == 2)
		{
			*Wp = Z; *Hp = H; *b = p; *su = WH; *sv = W;
		}
		else
		{
			*Wp = W; *Hp = H; *b = p * WH; *su = 1; *sv = W;
		}
	}

	// échantillonne le plan src[b + u*su + v*sv] (Wp x Hp) dans IM, dont le pixel (i, j) est le
	// point (i*fact, j*fact) de l'écran WB x HB ; 0 hors du plan. Avec superqualityreduction, un
	// pixel qui couvre plusieurs valeurs prend leur moyenne.
	static void EchantillonnerPlan(byte* src, long b, long su, long sv, int Wp, int Hp, F2UC* IM, int WB, int HB, int decalX, int decalY, double sw, double sh, int fact, bool superqualityreduction)
	{
		if (fact < 1) fact = 1;
		IM->W = (WB + fact - 1) / fact;
		IM->H = (HB + fact - 1) / fact;
		int[] u0 = new int[IM->W + 1];
		int[] v0 = new int[IM->H + 1];
		for (int i = 0; i <= IM->W; i++)
			u0[i] = (int)Math.Floor((i * fact - decalX) / sw);
		for (int j = 0; j <= IM->H; j++)
			v0[j] = (int)Math.Floor((j * fact - decalY) / sh);
		byte* p = IM->V;
		for (int j = 0; j < IM->H; j++)
		{
			int v = v0[j];
			for (int i = 0; i < IM->W; i++, p++)
			{
				int u = u0[i];
				if (u < 0 || u >= Wp || v < 0 || v >= Hp)
				{
					*p = 0;
					continue;
				}
				int u1 = Math.Min(Wp, u0[i + 1]), v1 = Math.Min(Hp, v0[j + 1]);
				if (!superqualityreduction || (u1 <= u + 1 && v1 <= v + 1))
				{
					*p = src[b + u * su + v * sv];
					continue;
				}
				long s = 0;
				for (int y = v; y < Math.Max(v1, v + 1); y++)
					for (int x = u; x < Math.Max(u1, u + 1); x++)
						s += src[b + x * su + y * sv];
				*p = (byte)(s / ((long)(Math.Max(u1, u + 1) - u) * (Math.Max(v1, v + 1) - v)));
			}
		}
	}

	internal static bool F3UCPourAffichage(F3UC* VOL, F2UC* IM, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scale, int fAcc)
	{
		return F3UCPourAffichage(VOL, IM, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scale, fAcc, false);
	}

	internal static bool F3UCPourAffichage(F3UC* VOL, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scale, int fAcc)
	{
		return F3UCPourAffichage(VOL, IMR, IMG, IMB, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scale, fAcc, false);
	}

	internal static bool F3UCPourAffichage(F3UC* VOL, F2UC* IM, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc, bool superqualityreduction)
	{
		int Wp, Hp;
		long b, su, sv;
		PlanVolume(VOL->W, VOL->H, VOL->Z, Plan3D, Axe3D, &Wp, &Hp, &b, &su, &sv);
		EchantillonnerPlan(VOL->V, b, su, sv, Wp, Hp, IM, WB, HB, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
		return true;
	}

	// un volume gris dans les trois plans
	internal static bool F3UCPourAffichage(F3UC* VOL, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, int Plan3D, int Axe3D, int decalX, int decalY, double scalew, double scaleh, int fAcc, bool superqualityreduction)
	{
		F3UCPourAffichage(VOL, IMR, WB, HB, Plan3D, Axe3D, decalX, decalY, scalew, scaleh, fAcc, superqualityreduction);
		CopierPlan(IMR, IMG);
		CopierPlan(IMR, IMB);
		return true;
	}

	static void CopierPlan(F2UC* A, F2UC* B)
	{
		B->W = A->W;
		B->H = A->H;
		Buffer.MemoryCopy(A->V, B->V, (long)A->W * A->H, (long)A->W * A->H);
	}

	internal static bool F2UCPourAffichage(F2UC* IR, F2UC* IG, F2UC* IB, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double s, int fact)
	{
		return F2UCPourAffichage(IR, IG, IB, IMR, IMG, IMB, WB, HB, CLUT, decalX, decalY, s, s, fact, false);
	}

	// une image (trois fois le même plan si elle est grise) ; la table CLUT quand elle est donnée
	internal static bool F2UCPourAffichage(F2UC* IR, F2UC* IG, F2UC* IB, F2UC* IMR, F2UC* IMG, F2UC* IMB, int WB, int HB, cLUT* CLUT, int decalX, int decalY, double sw, double sh, int fact, bool superqualityreduction)
	{
		EchantillonnerPlan(IR->V, 0, 1, IR->W, IR->W, IR->H, IMR, WB, HB, decalX, decalY, sw, sh, fact, superqualityreduction);
		if (IG == IR)
			CopierPlan(IMR, IMG);
		else
			EchantillonnerPlan(IG->V, 0, 1, IG->W, IG->W, IG->H, IMG, WB, HB, decalX, decalY, sw, sh, fact, superqualityreduction);
		if (IB == IR)
			CopierPlan(IMR, IMB);
		else
			EchantillonnerPlan(IB->V, 0, 1, IB->W, IB->W, IB->H, IMB, WB, HB, decalX, decalY, sw, sh, fact, superqualityreduction);
		if (CLUT != null)
			ApplyLUT(CLUT, IMR, IMG, IMB);
		return true;
	}

	// lisse les plans en cours d'affichage (ImageSlotPourAffichage)
	internal static bool InterpolationToShowINE()
	{
		return InterpolationToShowINE(IMAffR, IMAffG, IMAffB);
	}

	// moyenne glissante sur la taille d'un pixel de l'image à l'écran (scale / fAcc) : une passe
	// rend linéaire l'agrandissement au plus proche voisin, deux passes l'adoucissent encore
	internal static bool InterpolationToShowINE(F2UC* IMR, F2UC* IMG, F2UC* IMB)
	{
		int fa = Math.Max(1, fAcc);
		int kx = (int)Math.Round(scale / fa), ky = (int)Math.Round(scaleh / fa);
		if (kx <= 1 && ky <= 1)
			return false;
		Lisser(IMR, kx, ky);
		Lisser(IMG, kx, ky);
		Lisser(IMB, kx, ky);
		return true;
	}

	static void Lisser(F2UC* I, int kx, int ky)
	{
		int W = I->W, H = I->H;
		long[] s = new long[Math.Max(W, H) + 1];
		if (kx > 1)
			for (int y = 0; y < H; y++)
				LisserLigne(I->V + (long)y * W, 1, W, kx, s);
		if (ky > 1)
			for (int x = 0; x < W; x++)
				LisserLigne(I->V + x, W, H, ky, s);
	}

	// n valeurs de pas p remplacées par la moyenne des k qui les entourent (dans la ligne)
	static void LisserLigne(byte* l, long p, int n, int k, long[] s)
	{
		for (int i = 0; i < n; i++)
			s[i + 1] = s[i] + l[i * p];
		for (int i = 0; i < n; i++)
		{
			int a = Math.Max(0, i - k / 2), b = Math.Min(n, i - k / 2 + k);
			l[i * p] = (byte)((s[b] - s[a]) / (b - a));
		}
	}

	// valeur i d'une donnée (x00 8 bits, x01 int, x02 float, x03 double, x04 module du complexe)
	static double ValeurData(int type, void* V, long i)
	{
		switch (type % 100)
		{
			case 1: return ((int*)V)[i];
			case 2: return ((float*)V)[i];
			case 3: return ((double*)V)[i];
			case 4: return Math.Sqrt(((double*)V)[2 * i] * ((double*)V)[2 * i] + ((double*)V)[2 * i + 1] * ((double*)V)[2 * i + 1]);
		}
		return ((byte*)V)[i];
	}

	// les n valeurs d'une donnée non 8 bits ramenées sur 0-255 entre leur minimum et leur maximum
	// (une valeur non finie donne 0)
	static byte* ValeursUC(int type, void* V, long n)
	{
		double min = double.MaxValue, max = double.MinValue;
		for (long i = 0; i < n; i++)
		{
			double v = ValeurData(type, V, i);
			if (double.IsNaN(v) || double.IsInfinity(v))
				continue;
			min = Math.Min(min, v);
			max = Math.Max(max, v);
		}
		double k = max > min ? 255.0 / (max - min) : 0.0;
		byte* R = (byte*)Marshal.AllocHGlobal((IntPtr)Math.Max(1L, n));
		for (long i = 0; i < n; i++)
		{
			double v = ValeurData(type, V, i);
			R[i] = (double.IsNaN(v) || double.IsInfinity(v)) ? (byte)0 : (byte)((v - min) * k + 0.5);
		}
		return R;
	}

	// le type montré par un slot : celui de sa donnée, ou l'image d'accueil (LoadBitmapData0INE
	// avec TypeData0 remis à 0)
	internal static int TypeAffiche(int slot)
	{
		if (slot == 1)
			return TypeData1;
		if (TypeData0 == 0 && IM0 != null)
			return 200;
		if (TypeData0 == 0 && IM0R != null)
			return 210;
		return TypeData0;
	}

	// la taille de ce que montre un slot d'image : l'image, ou le plan courant du volume
	internal static bool TaillePlanSlot(int slot, int type, int* Wp, int* Hp)
	{
		void* d = PlanData(slot, type, 0);
		if (d == null)
			return false;
		if (type < 300)
		{
			*Wp = ((F2UC*)d)->W;
			*Hp = ((F2UC*)d)->H;
			return true;
		}
		long b, su, sv;
		PlanVolume(((F3UC*)d)->W, ((F3UC*)d)->H, ((F3UC*)d)->Z, Plan3D, Axe3D, Wp, Hp, &b, &su, &sv);
		return true;
	}

	/// <summary>
	/// The visible part of an image slot as a 32-bit bitmap of WB/fa x HB/fa pixels: the point
	/// (x, y) of the view is the image point ((x - decalX) / scale, (y - decalY) / scaleh). Data
	/// other than 8-bit is first mapped to 0-255 between its minimum and maximum. Then come Auto
	/// DYN (MinMaxNormalisation with PourcAdaptLocal), the colour table and, above 1:1, the HQ
	/// smoothing (ZoomFilter); QualityReduction averages the values under a reduced pixel.
	/// </summary>
	internal static Bitmap ImageSlotPourAffichage(int slot, int type, int WB, int HB, int decalX, int decalY, int fa)
	{
		void* d = PlanData(slot, type, 0);
		F2UC* R = NouveauF2((WB + fa - 1) / fa, (HB + fa - 1) / fa, 1);
		F2UC* G = NouveauF2(R->W, R->H, 1);
		F2UC* B = NouveauF2(R->W, R->H, 1);
		byte* conv = null;
		if (type < 300)
		{
			F2UC I = *(F2UC*)d;
			if (type != 200 && type != 210)
				I.V = conv = ValeursUC(type, I.V, (long)I.W * I.H);
			F2UC* IR = &I, IG = &I, IB = &I;
			if (type == 210)
			{
				IG = slot == 0 ? IM0G : IM1G;
				IB = slot == 0 ? IM0B : IM1B;
			}
			F2UCPourAffichage(IR, IG, IB, R, G, B, WB, HB, null, decalX, decalY, scale, scaleh, fa, QualityReduction);
		}
		else
		{
			F3UC V = *(F3UC*)d;
			if (type != 300 && type != 310)
				V.V = conv = ValeursUC(type, V.V, (long)V.W * V.H * V.Z);
			if (type == 310)
			{
				F3UCPourAffichage(&V, R, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scaleh, fa, QualityReduction);
				F3UCPourAffichage(slot == 0 ? VOL0G : VOL1G, G, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scaleh, fa, QualityReduction);
				F3UCPourAffichage(slot == 0 ? VOL0B : VOL1B, B, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scaleh, fa, QualityReduction);
			}
			else
				F3UCPourAffichage(&V, R, G, B, WB, HB, Plan3D, Axe3D, decalX, decalY, scale, scaleh, fa, QualityReduction);
		}
		if (conv != null)
			Marshal.FreeHGlobal((IntPtr)conv);
		if (AdaptLocal)
		{
			int tv = (int)Math.Round(PourcAdaptLocal * 100);
			MinMaxNormalisation(R, R, tv);
			MinMaxNormalisation(G, G, tv);
			MinMaxNormalisation(B, B, tv);
		}
		cLUT lut = CLUTAffichage;
		ApplyLUT(&lut, R, G, B);
		if (ZoomFilter)
		{
			IMAffR = R; IMAffG = G; IMAffB = B;
			InterpolationCubicToShowINE();
			IMAffR = IMAffG = IMAffB = null;
		}
		Bitmap bmp = F2UCToBmp(R, G, B);
		LibererF2(R);
		LibererF2(G);
		LibererF2(B);
		return bmp;
	}
	// le point de l'image que montre le pixel ecran de la vue (ImageSlotPourAffichage)
	static int PositionImage(int ecran, double decal, double s)
	{
		return (int)Math.Floor((ecran - Math.Floor(decal)) / s);
	}

	// la valeur de l'index i sur un axe (0 X, 1 Y, 2 Z) dans l'unité de la donnée, avec son nom et
	// son unité ; en pixels avec UnitinPixel ou sans unités
	static double ValeurAxe(sUNIT* U, int axe, double i, out string nom, out string unite)
	{
		if (UnitinPixel || U == null)
		{
			nom = axe == 0 ? "X" : (axe == 1 ? "Y" : "Z");
			unite = "pixel";
			return i;
		}
		nom = new string(axe == 0 ? U->XName : (axe == 1 ? U->YName : U->ZName));
		unite = new string(axe == 0 ? U->XUnit : (axe == 1 ? U->YUnit : U->ZUnit));
		return (axe == 0 ? U->XStart : (axe == 1 ? U->YStart : U->ZStart)) + i * (axe == 0 ? U->XIncr : (axe == 1 ? U->YIncr : U->ZIncr));
	}

	static string Coordonnee(sUNIT* U, int axe, int i)
	{
		string nom, unite;
		double v = ValeurAxe(U, axe, i, out nom, out unite);
		if (UnitinPixel || U == null)
			return nom + " = " + i;
		return nom + " = " + v.ToString("G6") + " " + unite;
	}

	/// <summary>
	/// Position and value under the mouse for each slot shown there (both in mode 6), joined by
	/// " | ": x, y (and z for a volume, the plane's point in the volume) in the data's units, or in
	/// pixels, then the value, R G B for colour data. Empty off the data; a curve gives
	/// CursorInfoCurve.
	/// </summary>
	internal static string CursorInfo(int W, int H)
	{
		string s = "";
		for (int slot = 0; slot < 2; slot++)
		{
			if (!MouseIsOnGraphic(slot + 1))
				continue;
			string t = CursorInfoSlot(slot, W, H);
			if (t != "")
				s = s == "" ? t : s + "   |   " + t;
		}
		return s;
	}

	static string CursorInfoSlot(int slot, int W, int H)
	{
		int type = TypeAffiche(slot), Wp, Hp;
		if (type > 0 && type < 200)
			return CursorInfoCurve(slot, W, H);
		if (!TaillePlanSlot(slot, type, &Wp, &Hp))
			return "";
		int u = PositionImage(MouseX - (modeshow == 3 && slot == 1 ? WPB / 2 : 0), decalX, scale);
		int v = PositionImage(MouseY, decalY, scaleh);
		if (u < 0 || v < 0 || u >= Wp || v >= Hp)
			return "";
		sUNIT* U = slot == 0 ? UNIT0 : UNIT1;
		void* d = PlanData(slot, type, 0);
		long i = (long)v * Wp + u;
		string s = Coordonnee(U, 0, u) + "   " + Coordonnee(U, 1, v);
		if (type >= 300)
		{
			F3UC* V = (F3UC*)d;
			long b, su, sv;
			PlanVolume(V->W, V->H, V->Z, Plan3D, Axe3D, &Wp, &Hp, &b, &su, &sv);
			i = b + u * su + v * sv;
			s = Coordonnee(U, 0, (int)(i % V->W)) + "   " + Coordonnee(U, 1, (int)(i / V->W % V->H)) + "   " + Coordonnee(U, 2, (int)(i / ((long)V->W * V->H)));
		}
		void* val = Valeurs(d, type);
		if (type == 210 || type == 310)
		{
			void* g = Valeurs(PlanData(slot, type, 1), type);
			void* b = Valeurs(PlanData(slot, type, 2), type);
			return s + "   :   R G B = " + ((byte*)val)[i] + " " + ((byte*)g)[i] + " " + ((byte*)b)[i];
		}
		if (type % 100 == 4)
			return s + "   :   " + ((double*)val)[2 * i].ToString("G6") + " + " + ((double*)val)[2 * i + 1].ToString("G6") + " i";
		return s + "   :   " + ValeurData(type, val, i).ToString("G6");
	}

	/// <summary>
	/// Axes along the bottom and left edges of the visible part of the shown image (each half in
	/// mode 3; slot 0's, or slot 1's when slot 0 is no image, in the modes that share the view),
	/// graduated every 100 pixels or so in the data's units (in pixels with UnitinPixel), the axis
	/// names and units at their ends and, for a volume, the plane's position.
	/// </summary>
	internal static bool Paint2D3DAxis(ref Graphics g, int fw, int fh)
	{
		if (!DoShow2D3DAxis)
			return false;
		if (modeshow == 3)
		{
			AxesSlot(g, 0, 0, fw / 2, fh);
			AxesSlot(g, 1, fw / 2, fw - fw / 2, fh);
		}
		else if (modeshow == 2 || (modeshow >= 4 && TypeAffiche(0) < 200))
			AxesSlot(g, 1, 0, fw, fh);
		else
			AxesSlot(g, 0, 0, fw, fh);
		return true;
	}

	static void AxesSlot(Graphics g, int slot, int x0, int w, int fh)
	{
		int type = TypeAffiche(slot), Wp, Hp;
		if (type < 200 || !TaillePlanSlot(slot, type, &Wp, &Hp))
			return;
		double L = (modeshow == 3 ? x0 : 0) + Math.Floor(decalX), T = Math.Floor(decalY);
		float l = (float)Math.Max(L, x0 + 60), r = (float)Math.Min(L + Wp * scale, x0 + w - 10);
		float t = (float)Math.Max(T, 60), b = (float)Math.Min(T + Hp * scaleh, fh - 60);
		if (r - l < 20 || b - t < 20)
			return;
		sUNIT* U = slot == 0 ? UNIT0 : UNIT1;
		bool vol = type >= 300;
		Font ft = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Regular, GraphicsUnit.Pixel);
		DrawOutlinedLine(g, l, b, r, b, 1);
		DrawOutlinedLine(g, l, t, l, b, 1);
		Graduer(g, U, vol && Axe3D == 2 ? 2 : 0, L, scale, l, r, b, true, ft);
		Graduer(g, U, vol && Axe3D == 1 ? 2 : 1, T, scaleh, t, b, l, false, ft);
		if (vol)
		{
			F3UC* V = (F3UC*)PlanData(slot, type, 0);
			int axe = Axe3D == 1 ? 1 : (Axe3D == 2 ? 0 : 2);
			int p = Math.Max(0, Math.Min(Plan3D, (axe == 1 ? V->H : (axe == 0 ? V->W : V->Z)) - 1));
			DrawOutlinedString(g, Coordonnee(U, axe, p), ft, 255, (int)l + 8, (int)t + 4);
		}
	}

	// les graduations d'un axe de la vue sur [a, e] : l'index i de l'image y est à o + i*s ;
	// horizontal, l'axe est à la hauteur pos, sinon à l'abscisse pos
	static void Graduer(Graphics g, sUNIT* U, int axe, double o, double s, float a, float e, float pos, bool horizontal, Font ft)
	{
		string nom, unite;
		double v0 = ValeurAxe(U, axe, (a - o) / s, out nom, out unite), v1 = ValeurAxe(U, axe, (e - o) / s, out nom, out unite);
		double i0 = (a - o) / s, d = (v1 - v0) / ((e - a) / s);
		if (v0 == v1)
			return;
		double pas = PasGraduation(Math.Abs(v1 - v0), (e - a) / 100.0);
		for (long k = (long)Math.Ceiling(Math.Min(v0, v1) / pas); k * pas <= Math.Max(v0, v1); k++)
		{
			float p = (float)(o + (i0 + (k * pas - v0) / d) * s);
			string txt = (k * pas).ToString("G6");
			if (horizontal)
			{
				DrawOutlinedLine(g, p, pos, p, pos + 6, 1);
				DrawOutlinedString(g, txt, ft, 255, (int)p - 3 * txt.Length, (int)pos + 8);
			}
			else
			{
				DrawOutlinedLine(g, pos - 6, p, pos, p, 1);
				DrawOutlinedString(g, txt, ft, 255, (int)pos - 10 - 7 * txt.Length, (int)p - 7);
			}
		}
		if (horizontal)
			DrawOutlinedString(g, nom + " (" + unite + ")", ft, 255, (int)e - 70, (int)pos + 24);
		else
			DrawOutlinedString(g, nom + " (" + unite + ")", ft, 255, (int)pos - 40, (int)a - 22);
	}

	// le type et la taille de la donnée 0, pour le texte de version ("" sans donnée)
	internal static string GetInformationforFileData0()
	{
		if (TypeData0 <= 0)
			return "";
		if (TypeData0 < 200)
			return (Langue == 2) ? "Curve" : "Courbe";
		void* d = PlanData(0, TypeData0, 0);
		if (d == null)
			return "";
		string[] nom = { "8 bits", "int", "float", "double", (Langue == 2) ? "complex" : "complexe" };
		string s = (TypeData0 % 100 == 10) ? "RGB" : nom[TypeData0 % 100];
		if (TypeData0 < 300)
			return "Image " + s + " : " + ((F2UC*)d)->W + " x " + ((F2UC*)d)->H;
		return "Volume " + s + " : " + ((F3UC*)d)->W + " x " + ((F3UC*)d)->H + " x " + ((F3UC*)d)->Z;
	}
}
