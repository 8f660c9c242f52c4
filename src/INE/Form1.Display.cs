using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace INE
{
	// Rendering the data into BMPshow.
	public partial class Form1
	{
		/// <summary>
		/// Draws the visible part of the shown data into BMPshow at 1/fAcc of the view's resolution
		/// (PaintINE stretches it back), then repaints. Option 3 fits the data to the view, 4 shows
		/// it at 1:1, 6 and 16 (a file just opened) fit it; the others keep the view. Mode 1 shows
		/// slot 0, mode 2 slot 1, mode 3 both side by side (each half from its own left edge),
		/// modes 4 and 5 split the shared view at pos12 (slot 0 on the left, or on the right) and
		/// mode 6 mixes them with the opacity MixOpa. Outside the data the view keeps its back
		/// colour.
		/// </summary>
		public void Show(int option)
		{
			int W = this.GetW();
			int H = this.GetH();
			if (W < 1 || H < 1)
			{
				return;
			}
			Module1.WPB = W;
			Module1.HPB = H;
			if (option == 3 || option == 6 || option == 16)
			{
				Module1.ScaleToFitINE(W, H, Module1.KeepAspectRatio);
			}
			if (option == 4)
			{
				Module1.ScaleToOneINE(W, H, Module1.KeepAspectRatio);
			}
			Module1.UnitinPixel = this.GUIBoolUnitinPixel.GetValue();
			int fa = Math.Max(1, Module1.fAcc);
			Bitmap bmp = this.NewBMPshow(W, H, fa);
			int ipos = (int)(W * Module1.pos12);
			switch (Module1.modeshow)
			{
				case 2:
					this.ShowSlot(bmp, 1, 0, W, H, fa);
					break;
				case 3:
					this.ShowSlot(bmp, 0, 0, W / 2, H, fa);
					this.ShowSlot(bmp, 1, W / 2, W - W / 2, H, fa);
					break;
				case 4:
					this.ShowSlot(bmp, 0, 0, ipos, H, fa);
					this.ShowSlot(bmp, 1, ipos, W - ipos, H, fa);
					break;
				case 5:
					this.ShowSlot(bmp, 1, 0, ipos, H, fa);
					this.ShowSlot(bmp, 0, ipos, W - ipos, H, fa);
					break;
				case 6:
					Bitmap bmp0 = this.NewBMPshow(W, H, fa);
					Bitmap bmp1 = this.NewBMPshow(W, H, fa);
					this.ShowSlot(bmp0, 0, 0, W, H, fa);
					this.ShowSlot(bmp1, 1, 0, W, H, fa);
					Module1.AlphaBlendingBMP32ARGB(ref bmp, bmp0, bmp1, Module1.MixOpa);
					break;
				default:
					this.ShowSlot(bmp, 0, 0, W, H, fa);
					break;
			}
			this.BMPshow = bmp;
			this.SafeRefresh();
		}

		/// <summary>
		/// Axes and cursor values switch between the data's units and pixels.
		/// </summary>
		private void TRGUIUnitinPixelAction(int option)
		{
			this.Show(1);
		}

		/// <summary>
		/// A new view picture of W by H divided by fa, cleared.
		/// </summary>
		private Bitmap NewBMPshow(int W, int H, int fa)
		{
			Bitmap bmp = new Bitmap((W + fa - 1) / fa, (H + fa - 1) / fa, PixelFormat.Format32bppArgb);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(this.PBshow.BackColor);
			g.Dispose();
			return bmp;
		}

		/// <summary>
		/// Draws the slot into the band [x0, x0 + w) of the view. An image is placed at decalX
		/// (from the band's edge in mode 3); a curve is drawn by DrawPlot at full resolution from the
		/// edge of its band, or of the view when Graphicmodeshow45likeimage makes it cover the view
		/// in modes 4 and 5.
		/// </summary>
		private unsafe void ShowSlot(Bitmap bmp, int slot, int x0, int w, int H, int fa)
		{
			int type = Module1.TypeAffiche(slot);
			int Wp;
			int Hp;
			if (w <= 0 || type <= 0)
			{
				return;
			}
			Graphics g = Graphics.FromImage(bmp);
			if (type < 200)
			{
				PtS* a = (slot == 0) ? Module1.GBP0 : Module1.GBP1;
				bool vue = Module1.modeshow >= 4 && Module1.Graphicmodeshow45likeimage;
				int origine = vue ? 0 : x0;
				if (a != null)
				{
					Bitmap pb = new Bitmap(vue ? Module1.WPB : x0 + w - origine, H, PixelFormat.Format32bppArgb);
					Module1.DrawPlot(a, pb);
					g.DrawImage(pb, new Rectangle(x0 / fa, 0, (w + fa - 1) / fa, (H + fa - 1) / fa), new Rectangle(x0 - origine, 0, w, H), GraphicsUnit.Pixel);
				}
			}
			else if (Module1.TaillePlanSlot(slot, type, &Wp, &Hp))
			{
				// the visible part, in pixels of bmp: the screen point x is the pixel x / fa
				double gx = ((Module1.modeshow == 3) ? x0 : 0) + Math.Floor(Module1.decalX);
				double gy = Math.Floor(Module1.decalY);
				int bx0 = (int)Math.Ceiling(Math.Max(x0, gx) / fa);
				int bx1 = (int)Math.Ceiling(Math.Min(x0 + w, gx + Wp * Module1.scale) / fa);
				int by0 = (int)Math.Ceiling(Math.Max(0.0, gy) / fa);
				int by1 = (int)Math.Ceiling(Math.Min(H, gy + Hp * Module1.scaleh) / fa);
				if (bx1 > bx0 && by1 > by0)
				{
					Bitmap part = Module1.ImageSlotPourAffichage(slot, type, (bx1 - bx0) * fa, (by1 - by0) * fa, (int)gx - bx0 * fa, (int)gy - by0 * fa, fa);
					g.DrawImageUnscaled(part, bx0, by0);
				}
			}
			g.Dispose();
		}

		/// <summary>
		/// Fills the colour table selector: grey and the tables LUTRainbow, LUTFire and LUTCycle,
		/// in that order. The choice is kept, except that a plugin whose header names a table
		/// (MemHeaderModulesLUT) selects it; then the table is applied.
		/// </summary>
		private void ShowLUT()
		{
			string[] noms = (Module1.Langue == 2) ? new string[] { "Grey", "Rainbow", "Fire", "Cycle" } : new string[] { "Gris", "Arc-en-ciel", "Feu", "Cycle" };
			int pos = this.GUIMstrLUT.GetPos();
			if (Module1.POSHeaderModules >= 0 && Module1.MemHeaderModulesLUT > 0 && Module1.MemHeaderModulesLUT < noms.Length)
			{
				pos = Module1.MemHeaderModulesLUT;
			}
			this.GUIMstrLUT.SetForceNoSortOrder(true);
			this.GUIMstrLUT.InitWithoutAction(noms);
			this.GUIMstrLUT.DoACTIONVALCHANGED = false;
			this.GUIMstrLUT.SetPos(pos);
			this.GUIMstrLUT.DoACTIONVALCHANGED = true;
			this.UpdateLUTColour();
		}

		/// <summary>
		/// The chosen table between GUINudLUTvalmin and GUINudLUTvalmax becomes the display's
		/// (Module1.CLUTAffichage), and the selector shows its colours for the grey levels 0 to 255.
		/// </summary>
		private unsafe void UpdateLUTColour()
		{
			Module1.CLUTAffichage.Type = this.GUIMstrLUT.GetPos();
			Module1.CLUTAffichage.Min = (int)this.GUINudLUTvalmin.GetValue();
			Module1.CLUTAffichage.Max = (int)this.GUINudLUTvalmax.GetValue();
			byte* r = stackalloc byte[256];
			byte* g = stackalloc byte[256];
			byte* b = stackalloc byte[256];
			for (int i = 0; i < 256; i++)
			{
				r[i] = g[i] = b[i] = (byte)i;
			}
			F2UC R = new F2UC { W = 256, H = 1, V = r };
			F2UC G = new F2UC { W = 256, H = 1, V = g };
			F2UC B = new F2UC { W = 256, H = 1, V = b };
			cLUT lut = Module1.CLUTAffichage;
			Module1.ApplyLUT(&lut, &R, &G, &B);
			Color[] tab = new Color[256];
			for (int i = 0; i < 256; i++)
			{
				tab[i] = Color.FromArgb(r[i], g[i], b[i]);
			}
			this.GUIMstrLUT.UpdateLUT(tab);
		}

		/// <summary>
		/// Takes the axis (GUIMstrAxe3D: Z, Y or X) and the plane (GUINudPlan3D, kept within the
		/// depth along that axis, the smaller one when both shown slots hold volumes) of the shown
		/// volumes. WIM/HIM become the size of the plane the F3UCPourAffichage cores draw, so that
		/// fit and 1:1 place it, and the cube widget follows.
		/// </summary>
		private unsafe void PrepareNavigation3D()
		{
			int W = int.MaxValue;
			int H = int.MaxValue;
			int Z = int.MaxValue;
			bool vol = false;
			for (int slot = 0; slot < 2; slot++)
			{
				int type = Module1.TypeAffiche(slot);
				F3UC* V = (type >= 300) ? (F3UC*)Module1.PlanData(slot, type, 0) : null;
				if (V != null)
				{
					vol = true;
					W = Math.Min(W, V->W);
					H = Math.Min(H, V->H);
					Z = Math.Min(Z, V->Z);
				}
			}
			if (!vol)
			{
				return;
			}
			string axe = this.GUIMstrAxe3D.GetValue();
			Module1.Axe3D = (axe == Module1.GetGUIMstrAxe3DText(1)) ? 1 : ((axe == Module1.GetGUIMstrAxe3DText(2)) ? 2 : 0);
			int profondeur = (Module1.Axe3D == 1) ? H : ((Module1.Axe3D == 2) ? W : Z);
			Module1.Plan3D = Math.Max(0, Math.Min((int)this.GUINudPlan3D.GetValue(), profondeur - 1));
			if (this.GUINudPlan3D.GetValueMax() != profondeur - 1)
			{
				this.GUINudPlan3D.DoACTIONVALCHANGED = false;
				this.GUINudPlan3D.Init(Module1.Plan3D, 0.0, profondeur - 1, 0, 1.0);
				this.GUINudPlan3D.DoACTIONVALCHANGED = true;
			}
			int Wp;
			int Hp;
			if (Module1.TypeAffiche(0) >= 300 && Module1.TaillePlanSlot(0, Module1.TypeAffiche(0), &Wp, &Hp))
			{
				Module1.WIM0 = Wp;
				Module1.HIM0 = Hp;
			}
			if (Module1.TypeAffiche(1) >= 300 && Module1.TaillePlanSlot(1, Module1.TypeAffiche(1), &Wp, &Hp))
			{
				Module1.WIM1 = Wp;
				Module1.HIM1 = Hp;
			}
			this.GUI3Dwidget.Init(Module1.Axe3D, Module1.Plan3D, W, H, Z);
		}
	}
}
