using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Round button widget (filled by the widgets issue).
/// </summary>
class TRGUIRoundButton : TRGUI
{
	public ActionRoundButtonClick ACTIONROUNDBUTTONCLICK;
	public bool DoACTIONROUNDBUTTONCLICK = true;

	public TRGUIRoundButton() { GUIType = "RoundButton"; }
	public void SetStr(string _str, int _size) { throw new NotImplementedException(); }
	public void SetStr(string _str) { throw new NotImplementedException(); }
	public string GetStr() { throw new NotImplementedException(); }
	public void SetFt(Font _ft) { throw new NotImplementedException(); }
	public void SetColor(Color _col) { throw new NotImplementedException(); }
	public void SetAlphaStr(int _alpha) { throw new NotImplementedException(); }
	public void SetSpecialDraw(string _sd) { throw new NotImplementedException(); }
	public bool GetIsMouseIsPress() { throw new NotImplementedException(); }
}
