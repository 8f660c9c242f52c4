using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Outlined text (Module1.DrawOutlinedString) at X, Y: top-left corner, or centre of the line
/// with centertext. A negative X or Y counts from the far edge, as in the other widgets
/// (Module1.MaJXXYY). Text wider than lengthmax wraps inside that width. The hover test uses the
/// box of the last Draw. An editable text takes the keyboard after a click on it and gives it back
/// on Return or a click elsewhere; SetEditNum accepts only the characters of a number.
/// </summary>
class TRGUIText : TRGUI
{
	public bool centertext;

	string Str = "";
	Font Ft = new Font("Segoe UI Variable", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
	int alpha = 255;
	int lengthmax;
	bool Edit;
	bool EditNum;
	bool ClavierIsOn;
	bool MouseOn;
	Rectangle Zone;
	PictureBox Aff;

	public TRGUIText()
	{
		GUIType = "Text";
		visible = true;
	}

	public void SetStr(string _str) { Str = _str; }
	public string GetStr() { return Str; }
	public void SetFt(Font _ft) { Ft = _ft; }
	public Font GetFt() { return Ft; }
	public void Setlengthmax(int val) { lengthmax = val; }
	public void SetEdit(bool val) { Edit = val; }
	public void SetEditNum(bool val) { EditNum = val; }
	public bool GetClavierIsOn() { return ClavierIsOn; }
	public void SetAff(PictureBox pb) { Aff = pb; }

	// Repaints the picture box given by SetAff, so a typed character shows at once.
	public void MaJAff()
	{
		if (Aff != null) Aff.Refresh();
	}

	public override void SetAlpha(int _alpha) { alpha = _alpha; }
	public override int GetAlpha() { return alpha; }

	public override unsafe int Draw(Graphics g)
	{
		Zone = Rectangle.Empty;
		if (!visible) return 0;
		string str = Str ?? "";
		int XX = X;
		int YY = Y;
		Module1.MaJXXYY(g, centerscreenX, centerscreenY, &XX, &YY);
		SizeF si = (lengthmax > 0) ? g.MeasureString(str, Ft, lengthmax) : g.MeasureString(str, Ft);
		int W = (int)Math.Ceiling(si.Width);
		int H = (int)Math.Ceiling(si.Height);
		// An empty editable field keeps a small box, so it can still be clicked.
		if ((Edit || EditNum) && W < 20) W = 20;
		if (centertext) XX -= W / 2;
		int a = Math.Max(0, Math.Min(255, alpha));
		if (str != "")
		{
			if (lengthmax > 0) Module1.DrawOutlinedString(g, str, Ft, a, XX, YY, lengthmax, H + 2);
			else Module1.DrawOutlinedString(g, str, Ft, a, XX, YY);
		}
		// While the keyboard is on, the field is underlined.
		if (ClavierIsOn) Module1.DrawOutlinedLine(g, XX, YY + H, XX + W, YY + H, 1);
		Zone = new Rectangle(XX, YY, W, H);
		return 1;
	}

	public override bool DoMouseMove(int MX, int MY)
	{
		MouseOn = visible && Zone.Contains(MX, MY);
		return false;
	}

	public override bool DoMouseDown(bool isrightbutton)
	{
		if (!visible) return false;
		if (Edit || EditNum) ClavierIsOn = MouseOn;
		return false;
	}

	public override bool GetIsMouseOn()
	{
		return visible && MouseOn;
	}

	public override bool DoKeyPress(KeyPressEventArgs e)
	{
		if (!visible || !ClavierIsOn) return false;
		char c = e.KeyChar;
		string str = Str ?? "";
		if (c == '\b')
		{
			if (str.Length > 0) Str = str.Substring(0, str.Length - 1);
		}
		else if (EditNum)
		{
			if (char.IsDigit(c) || c == '-' || c == '+' || c == '.' || c == ',' || c == 'e' || c == 'E') Str = str + c;
		}
		else if (!char.IsControl(c))
		{
			Str = str + c;
		}
		MaJAff();
		return true;
	}

	public override bool DoKeyUp(KeyEventArgs e)
	{
		if (!visible || !ClavierIsOn) return false;
		// Return commits: the owner reads the text with GetStr, and the keyboard is given back.
		if (e.KeyCode == Keys.Return)
		{
			ClavierIsOn = false;
			MaJAff();
			return true;
		}
		return false;
	}
}
