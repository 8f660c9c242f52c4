/*
 * Draws a checkbox made of a round button, which shows the box, and a text label to its right. The
 * bool Value sets whether the box draws its "Rond" mark and whether the label is at full (255) or
 * dimmed (100) opacity. UpdateBtBool applies that look after each change of Value and then raises
 * ACTIONVALCHANGED while DoACTIONVALCHANGED is set. Mouse moves go to both children, and a
 * mouse-up over either of them toggles Value and then runs the click action stored on the box
 * button.
 */
using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;


class TRGUIBool : TRGUI
{
    TRGUIRoundButton BtBool;
    TRGUIText Txt;

    string Str;
    Font Ft;

    bool Value;

    public ActionValueChanged ACTIONVALCHANGED;

    /// <summary>
    /// Callbacks are off during the first UpdateBtBool, so building the control sets its unchecked
    /// look without invoking ACTIONVALCHANGED.
    /// </summary>
    public TRGUIBool()
    {
        GUIType = "Bool";
        BtBool = new TRGUIRoundButton();
        BtBool.SetStr(" ", 30);
        Txt = new TRGUIText();
        SetVisible(true);
        DoACTIONVALCHANGED = false;
        Value = false;
        UpdateBtBool();
        DoACTIONVALCHANGED = true;
    }

    public override void SetX(int _X)
    {
        // The box is drawn 10 px right of the requested X, which X keeps, so SetcenterscreenX
        // places it again at the same spot; the label sits 35 px right of the box.
        int bx = _X + 10;
        X = _X;
        BtBool.X = bx;
        BtBool.centerscreenX = centerscreenX;
        Txt.X = bx + 35;
        Txt.centerscreenX = centerscreenX;
    }

    public override void SetY(int _Y)
    {
        Y = _Y;
        // The box is drawn 5 px above the label's Y.
        BtBool.Y = _Y - 5;
        BtBool.centerscreenY = centerscreenY;
        Txt.Y = _Y;
        Txt.centerscreenY = centerscreenY;
    }

    public void SetStr(string _str)
    {
        Str = _str;
        Txt.SetStr(_str);
        // The font is built only on the first call and is reused for later labels.
        if (Ft == null) Ft = new System.Drawing.Font("Segoe UI Variable", 14.0F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        Txt.SetFt(Ft);
    }
    public void Init(bool val)
    {
        Value = val;
        UpdateBtBool();
    }
    /// <summary>
    /// Init, SetValue, SetStringValue and DoMouseUp all end here, so the box mark, label opacity
    /// and change notification follow each change of Value.
    /// </summary>
    public void UpdateBtBool()
    {
        if (Value == true)
        {
            BtBool.SetSpecialDraw("Rond");
            Txt.SetAlpha(255);
        }
        else
        {
            BtBool.SetSpecialDraw("rien");
            Txt.SetAlpha(100);
        }
        // Any exception from the handler, including the one raised when no handler is assigned, is
        // swallowed; the look above is already applied by then.
        try
        {
            if (DoACTIONVALCHANGED)
                    ACTIONVALCHANGED(0);
        }
        catch (Exception) { };
    }


    public override int Draw(Graphics g)
    {
        if (visible == false) return 0;
        BtBool.Draw(g);
        Txt.Draw(g);
        return 1;
    }
    public bool GetValue() { return Value; }
    public void SetValue(bool val) 
    {
        Value = val;
        UpdateBtBool();
    }

    public override bool DoMouseMove(int MX, int MY)
    {
        BtBool.DoMouseMove(MX, MY);
        Txt.DoMouseMove(MX, MY);
        // Hovering over the box or the label brings the label to full opacity. Leaving dims it
        // back to 100 only when unchecked, so a checked label stays at 255.
        if ((BtBool.GetIsMouseOn() == false)
            && (Txt.GetIsMouseOn() == false))
        {// si a l'exterieur
            if (Value == false)
                Txt.SetAlpha(100);
        }
        else
        {
            Txt.SetAlpha(255);
        }
        return false;
    }
    public override bool DoMouseDown(bool isrightbutton)
    {
        // Only the box button sees the press; the label takes part only on mouse-up.
        return BtBool.DoMouseDown(isrightbutton);
    }
    public override bool DoMouseUp()
    {
        // A release over the box or the label flips Value: false gives nval 1 and so true, and
        // true gives nval 0 and so false. UpdateBtBool restyles and notifies before the box's
        // click action runs.
        if ((BtBool.GetIsMouseOn() == true)
            || (Txt.GetIsMouseOn() == true))
        {
            // mise a jour de la coche checkbox
            int nval = (Value == false) ? 1 : 0;
            Value = (nval == 1);
            UpdateBtBool();
            // mise a jour coche ext
            if (BtBool.ACTIONROUNDBUTTONCLICK != null)
                try { BtBool.ACTIONROUNDBUTTONCLICK(0); }
                catch (Exception) { };
        }
        return true;
    }
    public override bool GetIsMouseOn()
    {
        // Only the box counts as under the mouse here, although a release over the label also
        // toggles.
        if (BtBool.GetIsMouseOn()) return true;
        return false;
    }
    public bool GetIsMouseIsPress()
    {
        if (BtBool.GetIsMouseIsPress()) return true;
        return false;
    }

    unsafe bool* ptrValue;
    public unsafe void SetptrValue(bool* ptr)
    {
        this.ptrValue = ptr;
    }

    public override bool SetVisible(bool val)
    {
        BtBool.visible = val;
        visible = val;
        return val;
    }

    public void SetActionMouseUp(ActionRoundButtonClick act)
    {
        BtBool.ACTIONROUNDBUTTONCLICK = act;
    }
    /// <summary>
    /// These flags start false. The setters below store them and rerun SetX or SetY with the
    /// current coordinate so the children pick them up.
    /// </summary>
    bool centerscreenX = false;
    bool centerscreenY = false;
    public void SetcenterscreenX(bool val)
    {
        centerscreenX = val;
        SetX(X);
    }
    public void SetcenterscreenY(bool val)
    {
        centerscreenY = val;
        SetY(Y);
    }


    public override void SetStringValue(string _StringValue)
    {
        // Only the exact lowercase string "true" checks the box; "True" or any other text unchecks
        // it.
        if (_StringValue == "true")
        {
            Value = true;
            UpdateBtBool();

        }
        else
        {
            Value = false;
            UpdateBtBool();
        }
    }
    public override string GetStringValue()
    {
        if (Value == true) return "true";
        else return "false";
    }
    public string GetStr()
    {
        return Txt.GetStr();
    }

    public void SetAlphaStr(int _alpha)
    {
        Txt.SetAlpha(_alpha);
    }
    public int GetAlphaStr()
    {
        return Txt.GetAlpha();
    }


    public override void SetAlpha(int _alpha)
    {
        // Only the label's opacity is set, and the next UpdateBtBool or mouse move can overwrite
        // it.
        Txt.SetAlpha(_alpha);
    }
    public override int GetAlpha()
    {
        return Txt.GetAlpha();
    }
}
