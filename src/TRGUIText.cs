using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Outlined text widget (filled by the widgets issue).
/// </summary>
class TRGUIText : TRGUI
{
	public bool centertext;

	public TRGUIText() { GUIType = "Text"; }
	public void SetStr(string _str) { throw new NotImplementedException(); }
	public string GetStr() { throw new NotImplementedException(); }
	public void SetFt(Font _ft) { throw new NotImplementedException(); }
	public Font GetFt() { throw new NotImplementedException(); }
	public void Setlengthmax(int val) { throw new NotImplementedException(); }
	public void SetEdit(bool val) { throw new NotImplementedException(); }
	public void SetEditNum(bool val) { throw new NotImplementedException(); }
	public bool GetClavierIsOn() { throw new NotImplementedException(); }
	public void SetAff(PictureBox pb) { throw new NotImplementedException(); }
	public void MaJAff() { throw new NotImplementedException(); }
}
