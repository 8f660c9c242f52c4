/*
 * Shows an editable text field: a dimmed header label Txt and a left-aligned editable value label
 * Lab, placed below the header when the header is not empty. MajAff pushes Value into Lab and then
 * raises ACTIONVALCHANGED with optionAff. Text typed into Lab is taken back into Value on a
 * mouse-down or on Return. A 50 ms timer refreshes the label while it runs, and DoMouseUp stops
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;
using Microsoft.Win32;

class TRGUIStringSelection : TRGUI
{
    string Value;

    TRGUIText Txt; // label d'entete
    bool centerscreenX = false;
    bool centerscreenY = false;
    TRGUIText Lab; // valeur

    public int Id;
    int DirIncrTimer;
    int CountTimer;
    Timer TimeCounter;
    int lengthmax;
    public int NbPasMouseWheel;
    public FonctionActionTimer FAT;
    public ActionValueChanged ACTIONVALCHANGED;
    unsafe double* ptrValue;

    /// <summary>
    /// After the first 5 ticks, each tick refreshes with optionAff 1 unless a refresh is already
    /// running, then calls FAT if DoFAT is set.
    /// </summary>
    void OnTimeCounter(Object sender, System.EventArgs e)
    {
        CountTimer++;
        // mise a jour du label
        if (CountTimer > 5)
        {
            optionAff = 1;
            if (MaJAffIsInProgress == false) MajAff();
            if (DoFAT == true)
                try { FAT(); }  catch (Exception ) { }
        }
    }
    void DoTimer(bool doti)
    {
        optionAff = 0;
        TimeCounter.Enabled = doti;
    }

    int optionAff;
    bool MaJAffIsInProgress;
    public bool TOUCHMODE;
    public bool DoFAT;

    /// <summary>
    /// Copies Value into the label and forces a label refresh when ForceMaJAff and callbacks are
    /// both on, then notifies. Any exception is swallowed, and the in-progress flag ends cleared.
    /// </summary>
    void MajAff()
    {
        try
        {
            MaJAffIsInProgress = true;
            Lab.SetStr(Value);
            if (ForceMaJAff)
            {
                if (DoACTIONVALCHANGED) Lab.MaJAff();
            }
            if (DoACTIONVALCHANGED && (ACTIONVALCHANGED != null)) ACTIONVALCHANGED(optionAff);
        }
        catch (Exception)
        {
            MaJAffIsInProgress = false;
        }
        MaJAffIsInProgress = false;
    }

    /// <summary>
    /// Header and value share the same X and both draw left-aligned, since the constructor turns
    /// centertext off.
    /// </summary>
    public override void SetX(int _X)
    {
        X = _X;
        Lab.X = _X;
        Txt.X = _X;
        Lab.centerscreenX = centerscreenX;
        Txt.centerscreenX = centerscreenX;
    }
    public override void SetY(int _Y)
    {
        Y = _Y;
        // A non-empty header sits 10 px above Y and the value 10 px below. SetText has to come
        // before SetY for the layout to include the header.
        if (Txt.GetStr() != "") Lab.Y = Y + 10;
        else Lab.Y = Y;
        Txt.Y = Y - 10;
        Lab.centerscreenY = centerscreenY;
        Txt.centerscreenY = centerscreenY;
    }

    public TRGUIStringSelection()
    {
        GUIType = "Str";
        Txt = new TRGUIText();
        Txt.SetEditNum(false);
        Txt.centertext = false;
        Txt.SetStr("");
        Txt.SetAlpha(150);
        Lab = new TRGUIText();
        // Unlike the numeric control, the value label uses SetEdit rather than SetEditNum.
        Lab.SetEdit(true);
        Lab.centertext = false;
        SetVisible(true);
        lengthmax = 100;
        Lab.Setlengthmax(100);
        Txt.Setlengthmax(100);
  
        optionAff = 0;
        DoACTIONVALCHANGED = true;
        MaJAffIsInProgress = false;
        TimeCounter = new Timer();
        TimeCounter.Interval = 50;
        TimeCounter.Tick += new EventHandler(OnTimeCounter);
        TOUCHMODE = false;
        DoFAT = false;
        ForceMaJAff = false;
        alpha = 255;
    }
    public override int Draw(Graphics g)
    {
        // Opacities are reset at each draw: the value takes alpha and the header goes back to 150,
        // so SetAlpha affects only the value.
        Lab.SetAlpha(alpha);
        Txt.SetAlpha(150);
        Lab.Draw(g);
        Txt.Draw(g);
        return 1;
    }
    public void Setlengthmax(int val)
    {
        lengthmax = val;
        Lab.Setlengthmax(val);
        Txt.Setlengthmax(val);
    }

    public void Init(String _str)
    {
        Value = _str;
        MajAff();
    }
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

    public override bool DoMouseMove(int MX, int MY)
    {
        if (visible == false) return false;
        Lab.DoMouseMove(MX, MY);
        if (TOUCHMODE == true)
        {
            if (GetIsMouseOn() == false)
            {
                CountTimer = 0;
                DirIncrTimer = 0;
                optionAff = 0;
                TimeCounter.Enabled = false;
            }
        }
        return false;
    }

    public override bool DoMouseDown(bool isrightbutton)
    {
        if (visible == false) return false;
        Lab.DoMouseDown(isrightbutton);
        // The typed text is committed first: if it differs from Value, Value takes it and MajAff
        // refreshes and notifies.
        try
        {
            if (Value != Lab.GetStr())
            {
                Value = Lab.GetStr();
                MajAff();
            }
        }
        catch (FormatException)
        {
            Value = "...";
        }
        return false;
    }

    public override bool DoMouseUp()
    {
        if (visible == false) return false;
        Lab.DoMouseUp();

        // If a direction was recorded, the timer is stopped and reset, and one last refresh is
        // sent with optionAff 0.
        if (DirIncrTimer > 0)
        {
            optionAff = 0;
            TimeCounter.Enabled = false;
            CountTimer = 0;
            DirIncrTimer = 0;
            MajAff();
        }
        return false;
    }

    public override bool GetIsMouseOn()
    {
        if (visible == false) return false;
        bool res = false;
        if (Lab.GetIsMouseOn()) res = true;
        return res;
    }
    /// <summary>
    /// Reports no press in every case.
    /// </summary>
    public bool GetIsMouseIsPress()
    {
        return false;
    }

    public override bool DoKeyPress(KeyPressEventArgs e)
    {
        if (visible == false) return false;
        Lab.DoKeyPress(e);
        return false;
    }

    public override bool DoKeyUp(KeyEventArgs e)
    {
        if (visible == false) return false;
        // Return copies the typed text into Value, but the refresh and notification happen only
        // when Lab reports GetClavierIsOn. The key is passed to Lab afterwards.
        if (e.KeyCode == Keys.Return)
        {
            try
            {
                if (Value != Lab.GetStr())
                {
                    Value = Lab.GetStr();
                }
            }
            catch (FormatException)
            {
                Value = "...";
            }
            if (Lab.GetClavierIsOn()) MajAff();
        }

        return Lab.DoKeyUp(e);
    }

    public void SetText(string _txt)
    {
        SetName(_txt);
        Txt.SetStr(_txt);
    }
    public void SetValue(string _txt)
    {
        Value = _txt;
        MajAff();
    }
    public string GetValue() { return Value; }

    public void SetAff(PictureBox pb)
    {
        Lab.SetAff(pb);
    }

    public override bool SetVisible(bool val)
    {
        Txt.visible = val;
        Lab.visible = val;
        visible = val;
        return val;
    }
    public override void SetStringValue(string _StringValue)
    {
        try
        {
            // The string is stored without any check, and MajAff then shows it and notifies.
            Value = _StringValue;
        }
        catch (FormatException)
        {
        }
        MajAff();
    }
    public override string GetStringValue()
    {
        return Value;
    }

    public override bool SetDoACTIONVALCHANGED(bool val)
    {
        DoACTIONVALCHANGED = val; return true;
    }


    bool ForceMaJAff;
    public void SetForceMaJAff(bool val)
    { ForceMaJAff = val; }

    int alpha;
    public override void SetAlpha(int _alpha)
    {
        alpha = _alpha;
    }
    public override int GetAlpha()
    {
        return alpha;
    }



}
