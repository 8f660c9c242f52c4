using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Round button of diameter size whose top-left corner is X, Y (negative counts from the far
/// edge, as in the other widgets), with a short centred text and the mark named by SetSpecialDraw:
/// "Rond" a dot (checked box), "rien" nothing, "Plus"/"Moins" the numeric steps, "Haut"/"Bas" the
/// list steps and scroll arrows, "Gauche"/"Droite" the side arrows, "Fonction" the coloured plugin
/// button. Hover brightens it, a press lights it; a release over it after a press on it calls
/// ACTIONROUNDBUTTONCLICK(1) when DoACTIONROUNDBUTTONCLICK. The hover test uses the place of the
/// last Draw.
/// </summary>
class TRGUIRoundButton : TRGUI
{
	public ActionRoundButtonClick ACTIONROUNDBUTTONCLICK;
	public bool DoACTIONROUNDBUTTONCLICK = true;

	string Str = "";
	int size = 30;
	Font Ft = new Font("Segoe UI Variable", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
	Color ColorButton = Color.FromArgb(150, 100, 100, 100);
	int alpha = 255;
	int alphastr = 255;
	string SpecialDraw = "";
	bool MouseOn;
	bool MouseIsPress;
	float Cx;
	float Cy;
	float R;

	public TRGUIRoundButton()
	{
		GUIType = "RoundButton";
		visible = true;
	}

	public void SetStr(string _str, int _size)
	{
		Str = _str;
		size = _size;
	}
	public void SetStr(string _str) { Str = _str; }
	public string GetStr() { return Str; }
	public void SetFt(Font _ft) { Ft = _ft; }
	public void SetColor(Color _col) { ColorButton = _col; }
	public void SetAlphaStr(int _alpha) { alphastr = _alpha; }
	public void SetSpecialDraw(string _sd) { SpecialDraw = _sd; }
	public bool GetIsMouseIsPress() { return visible && MouseIsPress; }

	public override void SetAlpha(int _alpha) { alpha = _alpha; }
	public override int GetAlpha() { return alpha; }

	static int Clip(int a) { return Math.Max(0, Math.Min(255, a)); }

	public override unsafe int Draw(Graphics g)
	{
		if (!visible) return 0;
		int XX = X;
		int YY = Y;
		Module1.MaJXXYY(g, centerscreenX, centerscreenY, &XX, &YY);
		R = size * 0.5f;
		Cx = XX + R;
		Cy = YY + R;
		int a = Clip(alpha);
		int fill = ColorButton.A;
		if (MouseOn) fill += 60;
		if (MouseIsPress && MouseOn) fill += 60;
		g.FillEllipse(new SolidBrush(Color.FromArgb(Clip(fill) * a / 255, ColorButton.R, ColorButton.G, ColorButton.B)), XX, YY, size, size);
		g.DrawEllipse(new Pen(Color.FromArgb(150 * a / 255, 30, 30, 30), 4f), XX, YY, size, size);
		g.DrawEllipse(new Pen(Color.FromArgb(200 * a / 255, 235, 235, 235), MouseOn ? 3f : 2f), XX, YY, size, size);
		float d = R * 0.45f;
		if (SpecialDraw == "Rond")
		{
			g.FillEllipse(new SolidBrush(Color.FromArgb(220 * a / 255, 235, 235, 235)), Cx - d, Cy - d, 2 * d, 2 * d);
		}
		if (SpecialDraw == "Plus" || SpecialDraw == "Moins")
		{
			Module1.DrawOutlinedLine(g, Cx - d, Cy, Cx + d, Cy, 2);
		}
		if (SpecialDraw == "Plus")
		{
			Module1.DrawOutlinedLine(g, Cx, Cy - d, Cx, Cy + d, 2);
		}
		if (SpecialDraw == "Haut")
		{
			Module1.DrawOutlinedLine(g, Cx - d, Cy + d * 0.5f, Cx, Cy - d * 0.5f, 2);
			Module1.DrawOutlinedLine(g, Cx, Cy - d * 0.5f, Cx + d, Cy + d * 0.5f, 2);
		}
		if (SpecialDraw == "Bas")
		{
			Module1.DrawOutlinedLine(g, Cx - d, Cy - d * 0.5f, Cx, Cy + d * 0.5f, 2);
			Module1.DrawOutlinedLine(g, Cx, Cy + d * 0.5f, Cx + d, Cy - d * 0.5f, 2);
		}
		if (SpecialDraw == "Gauche")
		{
			Module1.DrawOutlinedLine(g, Cx + d * 0.5f, Cy - d, Cx - d * 0.5f, Cy, 2);
			Module1.DrawOutlinedLine(g, Cx - d * 0.5f, Cy, Cx + d * 0.5f, Cy + d, 2);
		}
		if (SpecialDraw == "Droite")
		{
			Module1.DrawOutlinedLine(g, Cx - d * 0.5f, Cy - d, Cx + d * 0.5f, Cy, 2);
			Module1.DrawOutlinedLine(g, Cx + d * 0.5f, Cy, Cx - d * 0.5f, Cy + d, 2);
		}
		if (Str != null && Str.Trim() != "")
		{
			SizeF si = g.MeasureString(Str, Ft);
			Module1.DrawOutlinedString(g, Str, Ft, Clip(alphastr) * a / 255, (int)(Cx - si.Width * 0.5f), (int)(Cy - si.Height * 0.5f));
		}
		return 1;
	}

	public override bool DoMouseMove(int MX, int MY)
	{
		float dx = MX - Cx;
		float dy = MY - Cy;
		MouseOn = visible && dx * dx + dy * dy <= R * R;
		return false;
	}

	public override bool DoMouseDown(bool isrightbutton)
	{
		if (!visible) return false;
		MouseIsPress = MouseOn;
		return MouseIsPress;
	}

	public override bool DoMouseUp()
	{
		bool click = visible && MouseIsPress && MouseOn;
		MouseIsPress = false;
		if (click && DoACTIONROUNDBUTTONCLICK && ACTIONROUNDBUTTONCLICK != null) ACTIONROUNDBUTTONCLICK(1);
		return click;
	}

	public override bool GetIsMouseOn()
	{
		return visible && MouseOn;
	}
}
