/*
 * Three composite widgets built on TRGUI, each keeping its own X and Y. The function button and
 * the file/directory selector own child TRGUIRoundButton and TRGUIText widgets. SetX and SetY
 * place those children at fixed offsets around X and Y and copy the centering flags onto them.
 * Visibility, drawing and mouse events are forwarded to the children. The selector turns its
 * stored path into a name, directory and format description, and opens Windows Forms dialogs when
 * its button is released. The cube widget draws straight onto the Graphics, resolving negative or
 * centered coordinates against the visible clip area on every Draw call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// A round button shows the first two characters of a function name, a label beside it shows the
/// rest, and a dimmer second label sits below that label.
/// </summary>
class TRGUIRoundButtonFonction : TRGUI
{
    /// <summary>
    /// Only this child takes mouse down and mouse up and holds the click action, so its results are
    /// what DoMouseDown, DoMouseUp and GetIsMouseIsPress report.
    /// </summary>
    private readonly TRGUIRoundButton BtF;

    private readonly TRGUIText LabStr;

    private readonly TRGUIText LabStr2;

    /// <summary>
    /// Full name passed to Init, returned whole by GetStringValue even though it is split across
    /// the button and LabStr for display.
    /// </summary>
    private string FunctionName;

    private int pos;

    private bool centerscreenX;

    private bool centerscreenY;

    /// <summary>
    /// Width used by SetX to place the children around X; defaults to 100.
    /// </summary>
    private int lengthmax;

    private string SpecialDraw;

    private int XX;

    private int YY;

    /// <summary>
    /// Colour stored by Init; SetColor changes only the button and leaves this value as Init set
    /// it.
    /// </summary>
    private Color ColorButton;

    public ActionRoundButtonClick ACTIONROUNDBUTTONCLICK;

    public bool DoACTIONROUNDBUTTONCLICK;

    private void MaJXXYY(Graphics g)
    {
        XX = this.X;
        YY = this.Y;
        if (XX < 0 && !this.centerscreenX)
        {
            XX = (int)((float)XX + g.VisibleClipBounds.Size.Width);
        }
        if (YY < 0 && !this.centerscreenY)
        {
            YY = (int)((float)YY + (double)g.VisibleClipBounds.Size.Height);
        }
        if (this.centerscreenX)
        {
            XX = (int)(XX + (double)g.VisibleClipBounds.Size.Width * 0.5);
        }
        if (this.centerscreenY)
        {
            YY = (int)(YY + (double)g.VisibleClipBounds.Size.Height * 0.5);
        }
    }

    /// <summary>
    /// Children get fonts, limits and empty text here, but no positions; they are placed only when
    /// SetX and SetY run. LabStr2 is the secondary line, drawn at alpha 150 in a 12 px font.
    /// </summary>
    public TRGUIRoundButtonFonction()
    {
        this.BtF = new TRGUIRoundButton();
        this.LabStr = new TRGUIText();
        this.LabStr2 = new TRGUIText();
        this.pos = 0;
        this.SetVisible(val: true);
        this.lengthmax = 100;
        this.LabStr.Setlengthmax(220);
        this.LabStr.SetEdit(val: false);
        this.LabStr.SetEditNum(val: false);
        this.LabStr.SetStr("");
        this.LabStr2.SetAlpha(150);
        this.LabStr2.Setlengthmax(220);
        this.LabStr2.SetEdit(val: false);
        this.LabStr2.SetEditNum(val: false);
        this.LabStr2.SetStr("");
        this.LabStr2.SetFt(new Font("Segoe UI Variable", 12f, FontStyle.Regular, GraphicsUnit.Pixel));
        this.BtF.SetSpecialDraw("Fonction");
        // A single space gives the button some text before Init supplies the real two characters.
        this.BtF.SetStr(" ", 40);
        this.BtF.SetFt(new Font("Segoe UI Variable", 16f, FontStyle.Regular, GraphicsUnit.Pixel));
        this.ColorButton = Color.FromArgb(150, 100, 100, 100);
        this.DoACTIONROUNDBUTTONCLICK = true;
    }

    /// <summary>
    /// With lengthmax 100 and X 300, the button goes to 300 - 50 - 40 = 210 and both labels to 300
    /// - 50 + 2 = 252, so the labels start 42 px right of the button's X.
    /// </summary>
    public override void SetX(int _X)
    {
        this.X = _X;
        this.BtF.X = _X - this.lengthmax / 2 - 40;
        this.BtF.centerscreenX = this.centerscreenX;
        this.LabStr.X = _X - this.lengthmax / 2 + 2;
        this.LabStr.centerscreenX = this.centerscreenX;
        this.LabStr2.X = _X - this.lengthmax / 2 + 2;
        this.LabStr2.centerscreenX = this.centerscreenX;
    }

    /// <summary>
    /// The button shares Y, and the two labels stack below it at +12 and +25 so the second line
    /// sits under the first.
    /// </summary>
    public override void SetY(int _Y)
    {
        this.Y = _Y;
        this.BtF.Y = _Y;
        this.BtF.centerscreenY = this.centerscreenY;
        this.LabStr.Y = _Y + 12;
        this.LabStr.centerscreenY = this.centerscreenY;
        this.LabStr2.Y = _Y + 25;
        this.LabStr2.centerscreenY = this.centerscreenY;
    }

    /// <summary>
    /// Children copy the centering flag only inside SetX, so SetX is run again to pass the new flag
    /// down.
    /// </summary>
    public void SetcenterscreenX([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenX = val;
        this.SetX(this.X);
    }

    public void SetcenterscreenY([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenY = val;
        this.SetY(this.Y);
    }

    /// <summary>
    /// For "F1Save" the button shows "F1" and LabStr shows "Save". Plus goes to the dimmer second
    /// line, and Desc goes through SetDesc. Name must not be null because its Length is read.
    /// </summary>
    public void Init(string Name, string Plus, string Desc, Color C)
    {
        this.FunctionName = Name;
        this.LabStr2.SetStr(Plus);
        this.ColorButton = C;
        this.BtF.SetColor(this.ColorButton);
        this.SetDesc(Desc);
        string boutonfonction;
        string str;
        boutonfonction = this.FunctionName;
        str = "";
        // A name of zero or one character stays whole on the button, and LabStr is set empty.
        if (this.FunctionName.Length >= 2)
        {
            boutonfonction = this.FunctionName.Substring(0, 2);
            str = this.FunctionName.Substring(2);
        }
        this.LabStr.SetStr(str);
        this.BtF.SetStr(boutonfonction, 40);
    }

    public void SetColor(Color C)
    {
        this.BtF.SetColor(C);
    }

    /// <summary>
    /// Sets this widget and all three children to the same state, so the children hide and show
    /// together.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool SetVisible([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.visible = val;
        this.BtF.visible = val;
        this.LabStr.visible = val;
        this.LabStr2.visible = val;
        return val;
    }

    /// <summary>
    /// Passes the width to both labels but does not move anything; call SetX afterwards so the new
    /// width changes the offsets.
    /// </summary>
    public void Setlengthmax(int val)
    {
        this.lengthmax = val;
        this.LabStr.Setlengthmax(val);
        this.LabStr2.Setlengthmax(val);
    }

    /// <summary>
    /// Overwrites the text that Init put in LabStr.
    /// </summary>
    public void SetStr(string _str)
    {
        this.LabStr.SetStr(_str);
    }

    /// <summary>
    /// Button first, then the labels, so the labels paint over the button where they overlap.
    /// Always returns 1.
    /// </summary>
    public override int Draw(Graphics g)
    {
        this.BtF.Draw(g);
        this.LabStr.Draw(g);
        this.LabStr2.Draw(g);
        return 1;
    }

    /// <summary>
    /// Every child gets the move so each can track hover, but the method reports false whether
    /// visible or not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseMove(int MX, int MY)
    {
        if (!this.visible)
        {
            return false;
        }
        this.BtF.DoMouseMove(MX, MY);
        this.LabStr.DoMouseMove(MX, MY);
        this.LabStr2.DoMouseMove(MX, MY);
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseDown([MarshalAs(UnmanagedType.U1)] bool isrightbutton)
    {
        if (!this.visible)
        {
            return false;
        }
        return this.BtF.DoMouseDown(isrightbutton);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseUp()
    {
        if (!this.visible)
        {
            return false;
        }
        return this.BtF.DoMouseUp();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetIsMouseOn()
    {
        if (!this.visible)
        {
            return false;
        }
        bool res;
        res = this.BtF.GetIsMouseOn();
        res = this.LabStr.GetIsMouseOn() || res;
        return this.LabStr2.GetIsMouseOn() || res;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool SetACTIONROUNDBUTTONCLICK(ActionRoundButtonClick ACT)
    {
        this.BtF.ACTIONROUNDBUTTONCLICK = ACT;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetIsMouseIsPress()
    {
        if (!this.visible)
        {
            return false;
        }
        return this.BtF.GetIsMouseIsPress();
    }

    public void SetFt(Font _ft)
    {
        this.BtF.SetFt(_ft);
        this.LabStr.SetFt(_ft);
        this.LabStr2.SetFt(_ft);
    }

    public override string GetStringValue()
    {
        return this.FunctionName;
    }

    /// <summary>
    /// Applies to the button and the first label only. GetAlpha reads the button's value.
    /// </summary>
    public override void SetAlpha(int _alpha)
    {
        this.BtF.SetAlpha(_alpha);
        this.LabStr.SetAlpha(_alpha);
    }

    public override int GetAlpha()
    {
        return this.BtF.GetAlpha();
    }
}
/// <summary>
/// A "..." button opens an open-file, open-directory or save-file dialog, and labels show the
/// chosen path as name, directory and format description.
/// </summary>
class TRGUIDirFileSelect : TRGUI
{
    private readonly TRGUIRoundButton BtC;

    private readonly TRGUIText Lab;

    private readonly TRGUIText LabC;

    private readonly TRGUIText LabM;

    private readonly TRGUIText LabP;

    private readonly TRGUIText LabStr;

    private readonly TRGUIText LabStr2;

    /// <summary>
    /// Current file or directory path. Directory paths chosen through the dialogs end with a
    /// backslash.
    /// </summary>
    private string NameFileDir;

    /// <summary>
    /// Windows Forms filter string passed to the open and save dialogs; an empty string leaves the
    /// dialog's own filter.
    /// </summary>
    private string filter;

    private bool centerscreenX;

    private bool centerscreenY;

    private int lengthmax;

    /// <summary>
    /// "OpenFile", "OpenDir" or "SaveFile". Update and DoMouseUp act only on these three values.
    /// </summary>
    private string FileDialogType;

    /// <summary>
    /// When true, OpenDir uses FolderBrowserDialog instead of an OpenFileDialog set up to pick
    /// folders.
    /// </summary>
    private bool olddirdialog;

    /// <summary>
    /// Set false before a file dialog opens and true by ofd_FileOk, so only a confirmed choice
    /// replaces NameFileDir.
    /// </summary>
    private bool ofdvalid;

    /// <summary>
    /// Description captured the first time Update runs; later descriptions are this text plus the
    /// current path, so repeated updates never pile up paths.
    /// </summary>
    private string DescIni;

    private bool descinionce;

    public ActionValueChanged ACTIONVALCHANGED;

    /// <summary>
    /// Defaults to open-file mode with empty path and filter. Children are placed only once SetX
    /// and SetY are called.
    /// </summary>
    public TRGUIDirFileSelect()
    {
        this.BtC = new TRGUIRoundButton();
        this.Lab = new TRGUIText();
        this.LabC = new TRGUIText();
        this.LabM = new TRGUIText();
        this.LabP = new TRGUIText();
        this.LabStr = new TRGUIText();
        this.LabStr2 = new TRGUIText();
        this.GUIType = "DSelect";
        this.SetVisible(val: true);
        this.FileDialogType = "OpenFile";
        this.NameFileDir = "";
        this.filter = "";
        this.lengthmax = 100;
        this.Lab.Setlengthmax(100);
        this.Lab.SetEdit(val: false);
        this.Lab.SetEditNum(val: false);
        this.Lab.SetStr("");
        this.BtC.SetStr("...", 30);
        this.LabM.Setlengthmax(100);
        this.LabM.SetEdit(val: false);
        this.LabM.SetEditNum(val: false);
        this.LabM.SetStr("");
        this.LabM.SetFt(new Font("Segoe UI Variable", 12f, FontStyle.Regular, GraphicsUnit.Pixel));
        this.LabM.SetAlpha(150);
        this.LabP.Setlengthmax(100);
        this.LabP.SetEdit(val: false);
        this.LabP.SetEditNum(val: false);
        this.LabP.SetStr("");
        this.LabP.SetFt(new Font("Segoe UI Variable", 12f, FontStyle.Regular, GraphicsUnit.Pixel));
        this.LabP.SetAlpha(150);
        this.LabStr.Setlengthmax(100);
        this.LabStr.SetEdit(val: false);
        this.LabStr.SetEditNum(val: false);
        this.LabStr.SetStr("");
        this.LabStr2.Setlengthmax(100);
        this.LabStr2.SetEdit(val: false);
        this.LabStr2.SetEditNum(val: false);
        this.LabStr2.SetStr("");
        this.DoACTIONVALCHANGED = true;
        this.DescIni = "";
        this.descinionce = true;
        this.olddirdialog = false;
    }

    /// <summary>
    /// The button sits 30 px left of the left edge (X - lengthmax / 2), and every label starts 5 px
    /// right of it.
    /// </summary>
    public override void SetX(int _X)
    {
        this.X = _X;
        this.Lab.X = _X - this.lengthmax / 2 + 5;
        this.BtC.X = _X - this.lengthmax / 2 - 30;
        this.BtC.centerscreenX = this.centerscreenX;
        this.Lab.centerscreenX = this.centerscreenX;
        this.LabM.X = _X - this.lengthmax / 2 + 5;
        this.LabM.centerscreenX = this.centerscreenX;
        this.LabP.X = _X - this.lengthmax / 2 + 5;
        this.LabP.centerscreenX = this.centerscreenX;
        this.LabStr.X = _X - this.lengthmax / 2 + 5;
        this.LabStr.centerscreenX = this.centerscreenX;
        this.LabStr2.X = _X - this.lengthmax / 2 + 5;
        this.LabStr2.centerscreenX = this.centerscreenX;
    }

    /// <summary>
    /// Both label sets are placed even though they overlap vertically, because Draw shows only one
    /// set at a time: Lab, LabM and LabP when hovered, LabStr and LabStr2 otherwise.
    /// </summary>
    public override void SetY(int _Y)
    {
        this.Y = _Y;
        this.Lab.Y = _Y + 2;
        this.BtC.Y = _Y - 5;
        this.Lab.centerscreenY = this.centerscreenY;
        this.BtC.centerscreenY = this.centerscreenY;
        this.LabM.Y = _Y + 15;
        this.LabM.centerscreenY = this.centerscreenY;
        this.LabP.Y = _Y - 8;
        this.LabP.centerscreenY = this.centerscreenY;
        this.LabStr.Y = _Y - 7;
        this.LabStr.centerscreenY = this.centerscreenY;
        this.LabStr2.Y = _Y + 8;
        this.LabStr2.centerscreenY = this.centerscreenY;
    }

    public void SetcenterscreenX([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenX = val;
        this.SetX(this.X);
    }

    public void SetcenterscreenY([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenY = val;
        this.SetY(this.Y);
    }

    /// <summary>
    /// Update reads FileDialogType, so SetFileDialogType must run before Init for the labels to
    /// match the mode.
    /// </summary>
    public void Init(string FN)
    {
        this.NameFileDir = FN;
        this.Update();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool SetVisible([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.BtC.visible = val;
        this.Lab.visible = val;
        this.LabM.visible = val;
        this.LabP.visible = val;
        this.LabStr.visible = val;
        this.LabStr2.visible = val;
        this.visible = val;
        return val;
    }

    public void SetDirTypeDialog([MarshalAs(UnmanagedType.U1)] bool _olddirdialog)
    {
        this.olddirdialog = _olddirdialog;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetDirTypeDialog()
    {
        return this.olddirdialog;
    }

    public void Setlengthmax(int val)
    {
        this.lengthmax = val;
        this.Lab.Setlengthmax(val);
        this.LabP.Setlengthmax(val);
        this.LabM.Setlengthmax(val);
        this.LabStr.Setlengthmax(val);
        this.LabStr2.Setlengthmax(val);
    }

    public string GetValue()
    {
        return this.NameFileDir;
    }

    /// <summary>
    /// Splits NameFileDir into a name, directory and extension, turns the extension into a readable
    /// format label, fills the labels and description, then raises ACTIONVALCHANGED.
    /// </summary>
    public void Update()
    {
        string directoryName;
        string text;
        string name;
        // All three start empty, so a path that does not exist in open modes falls through with
        // empty strings and shows a placeholder.
        name = (text = (directoryName = ""));
        if (this.FileDialogType == "OpenDir" && Directory.Exists(this.NameFileDir))
        {
            directoryName = Path.GetDirectoryName(this.NameFileDir);
        }
        if (this.FileDialogType == "OpenFile" && File.Exists(this.NameFileDir))
        {
            directoryName = Path.GetDirectoryName(this.NameFileDir);
            text = Path.GetExtension(this.NameFileDir);
            name = Path.GetFileNameWithoutExtension(this.NameFileDir);
        }
        // No existence check in save mode, since the file may not exist yet. An exception from the
        // Path calls leaves whatever had been set before it.
        if (this.FileDialogType == "SaveFile")
        {
            try
            {
                directoryName = Path.GetDirectoryName(this.NameFileDir);
                text = Path.GetExtension(this.NameFileDir);
                name = Path.GetFileNameWithoutExtension(this.NameFileDir);
            }
            catch (Exception)
            {
            }
        }
        // Path.GetDirectoryName returns null for a root such as "C:\", so a root directory only
        // sets the placeholder text in LabM.
        if (directoryName != null)
        {
            if (this.FileDialogType == "OpenDir" && directoryName != "")
            {
                string[] parts;
                // For an OpenDir path "C:\data\maps\", GetDirectoryName gives "C:\data\maps" and
                // the last part, "maps", becomes the name. Split always returns at least one
                // element, so the check always passes.
                parts = directoryName.Split(new char[] { '\\' });
                if (parts.Length - 1 >= 0)
                {
                    name = parts[parts.Length - 1];
                }
            }
            // Extensions are matched only in all-lowercase or all-uppercase. For example, ".Png"
            // stays as the raw extension text.
            if (name != "")
            {
                if (text == ".fda" || text == ".FDA")
                {
                    text = "Format FDA";
                }
                if (text == ".bmp" || text == ".BMP")
                {
                    text = "Format Image Bitmap BMP";
                }
                if (text == ".png" || text == ".PNG")
                {
                    text = "Format Image PNG";
                }
                if (text == ".jpg" || text == ".JPG")
                {
                    text = "Format Image JPEG";
                }
                if (text == ".cur" || text == ".CUR")
                {
                    text = "Format CUR";
                }
                if (text == ".tif" || text == ".TIF" || text == ".tiff" || text == ".TIFF")
                {
                    text = "Format TIFF";
                }
                if (text == ".txt" || text == ".TXT")
                {
                    text = "Format TEXT";
                }
                // A name with no extension, including every OpenDir name, is labelled "Directory".
                if (text == "")
                {
                    text = "Directory";
                }
            }
            else if (text == "")
            {
                // Reached when no name was found, for example an open-mode path that does not
                // exist; LabM then shows the mode's prompt.
                if (this.FileDialogType == "OpenDir")
                {
                    text = "Directory selection";
                }
                if (this.FileDialogType == "OpenFile")
                {
                    text = "File selection";
                }
                if (this.FileDialogType == "SaveFile")
                {
                    text = "Save file";
                }
            }
            // For "C:\img\photo.png" in OpenFile mode, Lab and LabStr2 show "photo", LabP shows
            // "C:\img" and LabM shows "Format Image PNG".
            this.Lab.SetStr(name);
            this.LabStr2.SetStr(name);
            this.LabP.SetStr(directoryName);
            this.LabM.SetStr(text);
            if (this.descinionce)
            {
                this.descinionce = false;
                this.DescIni = this.GetDesc();
            }
            this.SetDesc(this.DescIni + " " + this.NameFileDir);
        }
        else
        {
            if (this.FileDialogType == "OpenDir")
            {
                this.LabM.SetStr("Directory selection");
            }
            if (this.FileDialogType == "OpenFile")
            {
                this.LabM.SetStr("File selection");
            }
            if (this.FileDialogType == "SaveFile")
            {
                this.LabM.SetStr("Save file");
            }
        }
        // Raised on every Update, even when the path did not change. If no handler is set, the
        // invocation throws and the catch swallows it.
        try
        {
            if (this.DoACTIONVALCHANGED)
            {
                this.ACTIONVALCHANGED(0);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The button is always drawn. Hovering swaps the caption and name labels for the detailed
    /// name, format and directory labels.
    /// </summary>
    public override int Draw(Graphics g)
    {
        this.BtC.Draw(g);
        if (this.GetIsMouseOn())
        {
            this.Lab.Draw(g);
            this.LabM.Draw(g);
            this.LabP.Draw(g);
        }
        else
        {
            this.LabStr.Draw(g);
            this.LabStr2.Draw(g);
        }
        return 1;
    }

    /// <summary>
    /// Only the button and Lab track the pointer, matching the two children that GetIsMouseOn
    /// checks.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseMove(int MX, int MY)
    {
        if (!this.visible)
        {
            return false;
        }
        this.BtC.DoMouseMove(MX, MY);
        this.Lab.DoMouseMove(MX, MY);
        return false;
    }

    /// <summary>
    /// The press is forwarded to the button, but false is always returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseDown([MarshalAs(UnmanagedType.U1)] bool isrightbutton)
    {
        if (!this.visible)
        {
            return false;
        }
        this.BtC.DoMouseDown(isrightbutton);
        return false;
    }

    /// <summary>
    /// Opens the dialog only if the release happens while the pointer is still over the button.
    /// ShowDialog is modal, so the path is updated before this method returns.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool DoMouseUp()
    {
        if (!this.visible)
        {
            return false;
        }
        this.BtC.DoMouseUp();
        if (this.BtC.GetIsMouseOn())
        {
            if (this.FileDialogType == "OpenFile")
            {
                OpenFileDialog openFileDialog;
                openFileDialog = new OpenFileDialog();
                // Registering FileOk and clearing ofdvalid before ShowDialog lets a cancelled
                // dialog leave NameFileDir unchanged.
                openFileDialog.FileOk += new CancelEventHandler(this.ofd_FileOk);
                this.ofdvalid = false;
                openFileDialog.Title = "Open file";
                if (this.filter != "")
                {
                    openFileDialog.Filter = this.filter;
                }
                // Preselects the current file and its folder only when the file exists.
                if (File.Exists(this.NameFileDir))
                {
                    openFileDialog.FileName = Path.GetFileName(this.NameFileDir);
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(this.NameFileDir);
                }
                openFileDialog.ShowDialog();
                string fileName;
                fileName = openFileDialog.FileName;
                if (this.ofdvalid)
                {
                    this.NameFileDir = fileName;
                    this.Update();
                }
                openFileDialog.Dispose();
            }
            if (this.FileDialogType == "OpenDir")
            {
                // Stored directory paths end with a backslash, so GetDirectoryName returns the
                // folder itself; for "C:\a\b\" the browser opens at "C:\a\b".
                if (this.olddirdialog)
                {
                    FolderBrowserDialog folderBrowserDialog;
                    folderBrowserDialog = new FolderBrowserDialog();
                    folderBrowserDialog.Description = "Directory selection";
                    if (Directory.Exists(this.NameFileDir))
                    {
                        folderBrowserDialog.SelectedPath = Path.GetDirectoryName(this.NameFileDir);
                    }
                    DialogResult dialogResult;
                    dialogResult = folderBrowserDialog.ShowDialog();
                    string selectedPath;
                    // Appending a backslash keeps the stored form Update expects, so its
                    // GetDirectoryName yields the chosen folder rather than its parent.
                    selectedPath = folderBrowserDialog.SelectedPath + "\\";
                    if (dialogResult == DialogResult.OK)
                    {
                        this.NameFileDir = selectedPath;
                        this.Update();
                    }
                    folderBrowserDialog.Dispose();
                }
                else
                {
                    // Turning off name and existence checks and giving a dummy file name lets the
                    // user confirm while inside a folder. The "*." filter lists only names without
                    // an extension.
                    OpenFileDialog openFileDialog;
                    openFileDialog = new OpenFileDialog();
                    openFileDialog.ValidateNames = false;
                    openFileDialog.CheckFileExists = false;
                    openFileDialog.CheckPathExists = true;
                    openFileDialog.Title = "Directory selection";
                    openFileDialog.FileName = "Directory Selection";
                    openFileDialog.Filter = "Directory|*.";
                    if (Directory.Exists(this.NameFileDir))
                    {
                        openFileDialog.InitialDirectory = Path.GetDirectoryName(this.NameFileDir);
                    }
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The folder part of the dummy file name is the folder the user was in,
                        // and a backslash is added as in the browser branch.
                        this.NameFileDir = Path.GetDirectoryName(openFileDialog.FileName) + "\\";
                        this.Update();
                    }
                    openFileDialog.Dispose();
                }
            }
            if (this.FileDialogType == "SaveFile")
            {
                SaveFileDialog saveFileDialog;
                saveFileDialog = new SaveFileDialog();
                if (this.filter != "")
                {
                    saveFileDialog.Filter = this.filter;
                }
                if (File.Exists(this.NameFileDir))
                {
                    saveFileDialog.FileName = Path.GetFileName(this.NameFileDir);
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(this.NameFileDir);
                }
                // Same confirm check as the open-file branch. The dialog's own overwrite handling
                // is left at its defaults.
                saveFileDialog.FileOk += new CancelEventHandler(this.ofd_FileOk);
                this.ofdvalid = false;
                saveFileDialog.ShowDialog();
                string fileName;
                fileName = saveFileDialog.FileName;
                if (this.ofdvalid)
                {
                    this.NameFileDir = fileName;
                    this.Update();
                }
                saveFileDialog.Dispose();
            }
        }
        return false;
    }

    /// <summary>
    /// The button or Lab being hovered counts. Draw uses this to choose which labels to show.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override bool GetIsMouseOn()
    {
        if (!this.visible)
        {
            return false;
        }
        bool res;
        res = this.BtC.GetIsMouseOn();
        return this.Lab.GetIsMouseOn() || res;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool GetIsMouseIsPress()
    {
        if (!this.visible)
        {
            return false;
        }
        return this.BtC.GetIsMouseIsPress();
    }

    /// <summary>
    /// Lab gets the main font and the other labels get the second one; the button's font is not
    /// changed.
    /// </summary>
    public void SetFt(Font _ft, Font _ftMP)
    {
        this.Lab.SetFt(_ft);
        this.LabM.SetFt(_ftMP);
        this.LabP.SetFt(_ftMP);
        this.LabStr.SetFt(_ftMP);
        this.LabStr2.SetFt(_ftMP);
    }

    public override string GetStringValue()
    {
        return this.NameFileDir;
    }

    public void Setfilter(string _filter)
    {
        this.filter = _filter;
    }

    public string Getfilter()
    {
        return this.filter;
    }

    /// <summary>
    /// "OpenDirOld" is stored as "OpenDir" with the folder-browser flag set. Setting "OpenDir"
    /// later leaves that flag as it was; SetDirTypeDialog changes it.
    /// </summary>
    public void SetFileDialogType(string _FileDialogType)
    {
        this.FileDialogType = _FileDialogType;
        if (_FileDialogType == "OpenDirOld")
        {
            this.FileDialogType = "OpenDir";
            this.olddirdialog = true;
        }
    }

    public string GetFileDialogType()
    {
        return this.FileDialogType;
    }

    public void SetStr(string _str)
    {
        this.LabStr.SetStr(_str);
    }

    public string GeStr()
    {
        return this.LabStr.GetStr();
    }

    /// <summary>
    /// Same effect as Init: the new path is parsed and ACTIONVALCHANGED is raised.
    /// </summary>
    public override void SetStringValue(string _StringValue)
    {
        this.NameFileDir = _StringValue;
        this.Update();
    }

    public void SetText(string _txt)
    {
        this.LabStr.SetStr(_txt);
    }

    /// <summary>
    /// Attached to both the open and save dialogs; FileOk fires only when the user confirms.
    /// </summary>
    public void ofd_FileOk(object sender, CancelEventArgs e)
    {
        this.ofdvalid = true;
    }
}
/// <summary>
/// Draws a small oblique wireframe cube and fills a translucent plane inside it, placed along one
/// axis in proportion to z.
/// </summary>
class TRGUI3DCubeWidget : TRGUI
{
    /// <summary>
    /// W, H and Z are the ranges that z is scaled against, for axes 2, 1 and 0 respectively. Each
    /// must be non-zero when its axis is drawn.
    /// </summary>
    public int W;

    public int H;

    public int Z;

    /// <summary>
    /// Position of the plane along the chosen axis. Init clamps it at 0, and Draw caps the drawn
    /// offset at the cube size.
    /// </summary>
    public int z;

    /// <summary>
    /// 0 draws a horizontal plane, 1 a plane parallel to the front face and 2 a vertical side
    /// plane.
    /// </summary>
    public int axe;

    public bool centerscreenX;

    public bool centerscreenY;

    private int XX;

    private int YY;

    /// <summary>
    /// L is the front face's edge in pixels (40). L2 is the pixel shift (15) of the back face to
    /// the right and upward.
    /// </summary>
    private int L;

    private int L2;

    /// <summary>
    /// A negative coordinate counts back from the right or bottom edge; with width 800 and X -60,
    /// XX is 740. Centering puts the whole drawing's midpoint at mid-screen plus X; with width 800
    /// and X 10, XX is 400 - 27 + 10 = 383.
    /// </summary>
    private void MaJXXYY(Graphics g)
    {
        XX = this.X;
        YY = this.Y;
        if (XX < 0 && !this.centerscreenX)
        {
            XX = (int)((float)XX + g.VisibleClipBounds.Size.Width);
        }
        if (YY < 0 && !this.centerscreenY)
        {
            YY = (int)((float)YY + (double)g.VisibleClipBounds.Size.Height);
        }
        if (this.centerscreenX)
        {
            XX = (int)((double)g.VisibleClipBounds.Size.Width * 0.5 - (this.L2 + this.L) / 2 + XX);
        }
        if (this.centerscreenY)
        {
            YY = (int)((double)g.VisibleClipBounds.Size.Height * 0.5 - (this.L2 + this.L) / 2 + YY);
        }
    }

    public TRGUI3DCubeWidget()
    {
        this.SetVisible(val: true);
        this.W = 100;
        this.H = 100;
        this.Z = 100;
        this.z = 0;
        this.axe = 0;
        this.centerscreenX = false;
        this.centerscreenY = false;
        this.L = 40;
        this.L2 = 15;
    }

    /// <summary>
    /// Only a negative z is corrected here. Values above the range are capped when Draw converts
    /// them to pixels.
    /// </summary>
    public void Init(int _axe, int _z, int _W, int _H, int _Z)
    {
        this.axe = _axe;
        this.W = _W;
        this.H = _H;
        this.Z = _Z;
        this.z = _z;
        if (_z < 0)
        {
            this.z = 0;
        }
    }

    /// <summary>
    /// Recomputes the on-screen corner, draws the hidden edges dashed, the visible edges solid,
    /// then the plane. Returns -1 when hidden, 1 after drawing.
    /// </summary>
    public override int Draw(Graphics g)
    {
        if (!this.visible)
        {
            return -1;
        }
        this.MaJXXYY(g);
        int offset;
        // offset is the depth offset of the back face. The back face is drawn offset pixels right
        // of and offset pixels above the front face.
        offset = this.L2;
        Pen pen;
        // The three dashed lines are the back edges that meet at the hidden lower-left back
        // corner.
        pen = new Pen(Color.FromArgb(200, 235, 235, 235), 2f);
        pen.DashStyle = DashStyle.Dash;
        g.DrawLine(pen, (float)(this.XX + offset), (float)(this.YY - offset), (float)(this.XX + offset), (float)(this.YY - offset + this.L));
        pen.Dispose();
        pen = new Pen(Color.FromArgb(200, 235, 235, 235), 2f);
        pen.DashStyle = DashStyle.Dash;
        g.DrawLine(pen, (float)this.XX, (float)(this.YY + this.L), (float)(this.XX + offset), (float)(this.YY + this.L - offset));
        pen.Dispose();
        pen = new Pen(Color.FromArgb(200, 235, 235, 235), 2f);
        pen.DashStyle = DashStyle.Dash;
        g.DrawLine(pen, (float)(this.XX + offset), (float)(this.YY + this.L - offset), (float)(this.XX + this.L + offset), (float)(this.YY + this.L - offset));
        pen.Dispose();
        float x1;
        float y1;
        float x2;
        float y2;
        x1 = this.XX;
        y1 = this.YY;
        x2 = this.XX + this.L;
        y2 = this.YY + this.L;
        // Nine solid edges: the front square, the two top diagonals, the back top edge, the lower
        // right diagonal and the back right edge.
        Module1.DrawOutlinedLine(g, x1, y1, x2, y1, 2);
        Module1.DrawOutlinedLine(g, x1, y1, x1, y2, 2);
        Module1.DrawOutlinedLine(g, x2, y1, x2, y2, 2);
        Module1.DrawOutlinedLine(g, x1, y2, x2, y2, 2);
        Module1.DrawOutlinedLine(g, this.XX, this.YY, this.XX + offset, this.YY - offset, 2);
        Module1.DrawOutlinedLine(g, this.XX + this.L, this.YY, this.XX + this.L + offset, this.YY - offset, 2);
        Module1.DrawOutlinedLine(g, x1 + offset, y1 - offset, x2 + offset, y1 - offset, 2);
        Module1.DrawOutlinedLine(g, this.XX + this.L, this.YY + this.L, this.XX + this.L + offset, this.YY + this.L - offset, 2);
        Module1.DrawOutlinedLine(g, x2 + offset, y2 - offset, x2 + offset, y1 - offset, 2);
        // With L 40, Z 100 and z 50, depth is 50 * 40 / 100 = 20, so the plane lies 20 px below
        // the top face. z at or above Z gives the bottom face.
        if (this.axe == 0)
        {
            int depth;
            depth = this.z * this.L / this.Z;
            depth = ((depth <= this.L) ? depth : this.L);
            Point[] plane;
            plane = new Point[4];
            plane[0] = new Point(this.XX, this.YY + depth);
            plane[1] = new Point(this.XX + this.L, this.YY + depth);
            plane[2] = new Point(this.XX + this.L + offset, this.YY + (depth - offset));
            plane[3] = new Point(this.XX + offset, this.YY + (depth - offset));
            SolidBrush brush = new SolidBrush(Color.FromArgb(150, 235, 235, 235));
            g.FillPolygon(brush, plane);
            brush.Dispose();
        }
        // With L2 15, H 100 and z 50, the shift is 50 * 15 / 100 = 7 and depth is 15 - 7 = 8. z =
        // 0 puts the plane on the back face and z = H on the front face.
        if (this.axe == 1)
        {
            int depth;
            depth = this.z * offset / this.H;
            depth = ((depth <= offset) ? depth : offset);
            depth = offset - depth;
            Point[] plane;
            plane = new Point[4];
            plane[0] = new Point(this.XX + depth, this.YY - depth);
            plane[1] = new Point(this.XX + this.L + depth, this.YY - depth);
            plane[2] = new Point(this.XX + this.L + depth, this.YY + (this.L - depth));
            plane[3] = new Point(this.XX + depth, this.YY - depth + this.L);
            SolidBrush brush = new SolidBrush(Color.FromArgb(150, 235, 235, 235));
            g.FillPolygon(brush, plane);
            brush.Dispose();
        }
        // The plane moves right by z * L / W, from the left face at z = 0 to the right face at z =
        // W.
        if (this.axe == 2)
        {
            int depth;
            depth = this.z * this.L / this.W;
            depth = ((depth <= this.L) ? depth : this.L);
            Point[] plane;
            plane = new Point[4];
            plane[0] = new Point(this.XX + depth, this.YY);
            plane[1] = new Point(this.XX + offset + depth, this.YY - offset);
            plane[2] = new Point(this.XX + offset + depth, this.YY - offset + this.L);
            plane[3] = new Point(this.XX + depth, this.L + this.YY);
            SolidBrush brush = new SolidBrush(Color.FromArgb(150, 235, 235, 235));
            g.FillPolygon(brush, plane);
            brush.Dispose();
        }
        return 1;
    }

    /// <summary>
    /// X itself is kept as it is. MaJXXYY applies the flag on the next Draw.
    /// </summary>
    public void SetcenterscreenX([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenX = val;
        this.SetX(this.X);
    }

    public void SetcenterscreenY([MarshalAs(UnmanagedType.U1)] bool val)
    {
        this.centerscreenY = val;
        this.SetY(this.Y);
    }
}
