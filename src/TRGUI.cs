using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Called by a widget when its value changes; the argument is unused by the callers (0).
/// </summary>
public delegate void ActionValueChanged(int val);
/// <summary>
/// Called by a round button when it is released over it.
/// </summary>
public delegate void ActionRoundButtonClick(int val);
/// <summary>
/// Called by a plugin or folder button of the list.
/// </summary>
public delegate void FonctionActionTimer();

/// <summary>
/// Base of the custom-drawn widgets: position, visibility, identity and the handlers that Form1
/// broadcasts. Used alone for a hidden plugin parameter, it draws nothing and takes no event.
/// </summary>
class TRGUI
{
	public int X;
	public int Y;
	public bool visible;
	public string GUIType = "";
	public bool DoACTIONVALCHANGED = true;
	public bool centerscreenX;
	public bool centerscreenY;
	string Id = "";
	string Name = "";
	string Desc = "";
	// The value of a hidden plugin parameter (InitModuleHide), read back by UpdateFromGUI.
	string StringValue = "";

	public virtual void SetX(int _X) { X = _X; }
	public virtual void SetY(int _Y) { Y = _Y; }
	public virtual int Draw(Graphics g) { return 0; }
	public virtual bool DoMouseMove(int MX, int MY) { return false; }
	public virtual bool DoMouseDown(bool isrightbutton) { return false; }
	public virtual bool DoMouseUp() { return false; }
	public virtual bool DoMouseDoubleClick() { return false; }
	public virtual bool DoKeyPress(KeyPressEventArgs e) { return false; }
	public virtual bool DoKeyUp(KeyEventArgs e) { return false; }
	public virtual bool GetIsMouseOn() { return false; }
	public virtual bool SetVisible(bool val) { visible = val; return visible; }
	public bool GetVisible() { return visible; }
	public virtual void SetStringValue(string _StringValue) { StringValue = _StringValue; }
	public virtual string GetStringValue() { return StringValue; }
	public virtual void SetAlpha(int _alpha) { }
	public virtual int GetAlpha() { return 255; }
	public virtual bool SetDoACTIONVALCHANGED(bool val) { DoACTIONVALCHANGED = val; return val; }
	public virtual bool GetBtPIsMouseIsPress() { return false; }
	public virtual bool GetBtMIsMouseIsPress() { return false; }
	public void SetId(string _Id) { Id = _Id; }
	public string GetId() { return Id; }
	public void SetName(string _Name) { Name = _Name; }
	public string GetName() { return Name; }
	public void SetDesc(string _Desc) { Desc = _Desc; }
	public string GetDesc() { return Desc; }
}
