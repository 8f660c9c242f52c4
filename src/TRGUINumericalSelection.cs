/*
 * Shows a numeric spinner: minus and plus round buttons to the left of an editable value label,
 * with an optional title row above it. Value changes through the buttons, through text typed into
 * the label, or through the setters. Most of these paths end in MajAff, which clamps or wraps
 * Value into [ValueMin, ValueMax], formats it into the label and raises ACTIONVALCHANGED. Holding
 * a button starts a 50 ms timer whose ticks step Value with growing strides; the release stops it
 * and adds one last step. Init sets the range, increment and decimal format that MajAff relies on.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using System.Security.Cryptography;

class TRGUINumericalSelection : TRGUI
{
    double Value;
    double ValueMin;
    double ValueMax;
    double Incr;
    int nbdec;
    string decformat;

    TRGUIText     Txt;
    string Txtold = "";
    bool centerscreenX = false;
    bool centerscreenY = false;
    TRGUIText     Lab;
    TRGUIRoundButton BtP;
    TRGUIRoundButton BtM;

    public int Id;
    /// <summary>
    /// DirIncrTimer is 0 when idle, 1 while plus is held and 2 while minus is held. CountTimer
    /// counts timer ticks since the hold started.
    /// </summary>
    int DirIncrTimer;
    int CountTimer;
    Timer TimeCounter;
    int lengthmax;
    public int NbPasMouseWheel;
    public FonctionActionTimer FAT;
    public ActionValueChanged ACTIONVALCHANGED;
    public bool IncrIsLinear;
    unsafe double* ptrValue;

    /// <summary>
    /// The first 5 ticks only wait. The thresholds add up, so the step per tick is Incr for ticks
    /// 6-25, 11×Incr for 26-45, 31×Incr for 46-65, 66×Incr for 66-85 and 116×Incr after that. With
    /// Incr 0.5, tick 30 adds 5.5. With IncrIsLinear the count is held at 10, so the step stays
    /// Incr. MajAff, not this method, bounds the result.
    /// </summary>
    void OnTimeCounter(Object sender, System.EventArgs e)
    {
        CountTimer++;
        if ((IncrIsLinear == true)
            && (CountTimer > 10)) CountTimer = 10;
        if (CountTimer > 5)
        {
            if (DirIncrTimer == 1) Value = Incr + Value;
            else Value = Value - Incr;
        }
        if (CountTimer > 25)
        {
            if (DirIncrTimer == 1) Value = Incr * 10 + Value;
            else Value = Value - Incr * 10;
        }
        if (CountTimer > 45)
        {
            if (DirIncrTimer == 1) Value = Incr * 20 + Value;
            else Value = Value - Incr * 20;
        }
        if (CountTimer > 65)
        {
            if (DirIncrTimer == 1) Value = Incr * 35 + Value;
            else Value = Value - Incr * 35;
        }
        if (CountTimer > 85)
        {
            if (DirIncrTimer == 1) Value = Incr * 50 + Value;
            else Value = Value - Incr * 50;
        }

        if (CountTimer > 5)
        {
            optionAff = 1;
            if (MaJAffIsInProgress == false) MajAff();
            if (DoFAT == true)
                try {FAT();} catch (Exception ) { }
        }

        // In touch mode the repeat stops once the pointer is off both buttons; otherwise it stops
        // once neither button reports a press. Both paths reset the counter, the direction and
        // optionAff to 0.
        if (TOUCHMODE)
        {
            if ((BtP.GetIsMouseOn() == false) && (BtM.GetIsMouseOn() == false))
            {
                CountTimer = 0;
                DirIncrTimer = 0;
                optionAff = 0;
                TimeCounter.Enabled = false;
            }
        }
        else
        {
            if ((BtP.GetIsMouseIsPress() == false) && (BtM.GetIsMouseIsPress() == false))
            {
                optionAff = 0;
                TimeCounter.Enabled = false;
                CountTimer = 0;
                DirIncrTimer = 0;
            }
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

    void MajAff()
    {
        try
        {
            MaJAffIsInProgress = true;
            double val = Value;
            double vmin = ValueMin;
            double vmax = ValueMax;
            // Non-periodic values are clamped, so with range 0..100 a value of 120 becomes 100.
            // Periodic values wrap by the range width: with 0..360, 370 becomes 10 and -30 becomes
            // 330, while 360 itself is kept.
            if (Periodic == false)
            {
                if (val < vmin) val = vmin;
                if (val > vmax) val = vmax;
            }
            else
            {
                double plage = vmax - vmin;
                while (val < vmin) val = plage + val;
                while (val > vmax) val = val - plage;
            }
            Value = val;
            
            // With no decimals the label shows the value truncated toward zero, so 2.7 shows "2"
            // while Value stays 2.7. Otherwise decformat rounds, and "0.00" turns 3.14159 into
            // "3.14".
            if (nbdec == 0) Lab.SetStr(((int)val).ToString() );
            else Lab.SetStr(val.ToString(decformat) );
            if (ForceMaJAff)
            {
                if (DoACTIONVALCHANGED) Lab.MaJAff();
            }
            if (DoACTIONVALCHANGED && (ACTIONVALCHANGED != null)) ACTIONVALCHANGED(optionAff);
        }
        catch (Exception)
        {
            // A failing label update or handler is swallowed, and the in-progress flag is cleared
            // on both paths, so later timer ticks still refresh.
            MaJAffIsInProgress = false;
        }
        MaJAffIsInProgress = false;
        GC.KeepAlive(this);
    }

    /// <summary>
    /// Children are placed from X - lengthmax/2. With X 200 and lengthmax 100, BtM sits at 120, BtP
    /// at 156, and the label and title at 190.
    /// </summary>
    public override void SetX(int _X)
    {
        X = _X;
        Lab.X = _X - (lengthmax / 2) + 40;
        Txt.X = _X - (lengthmax / 2) + 40;
        BtM.X = _X - (lengthmax / 2) - 30;
        BtP.X = _X - (lengthmax / 2) + 6;
        BtM.centerscreenX = centerscreenX;
        Lab.centerscreenX = centerscreenX;
        Txt.centerscreenX = centerscreenX;
        BtP.centerscreenX = centerscreenX;

    }
    public override void SetY(int _Y)
    {
        Y = _Y;
        // A non-empty title gives two rows, the title 10 px above Y and the value 10 px below.
        // This reads the title, so SetText has to come before SetY for the layout to include it.
        if (Txt.GetStr() != "") Lab.Y = Y + 10;
        else Lab.Y = Y;
        Txt.Y = Y - 10;
        int BtY = (_Y - 5);
        BtM.Y = BtY;
        BtP.Y = BtY;
        Lab.centerscreenY = centerscreenY;
        Txt.centerscreenY = centerscreenY;
        BtM.centerscreenY = centerscreenY;
        BtP.centerscreenY = centerscreenY;

    }

    public TRGUINumericalSelection()
    {
        GUIType = "Nud";
        Txt = new TRGUIText();
        Txt.SetEditNum(false);
        Txt.SetStr("");
        Lab = new TRGUIText();
        Lab.SetEditNum(true);
        BtP = new TRGUIRoundButton();
        BtP.SetStr(" ", 30);
        BtP.SetSpecialDraw("Plus");
        BtP.DoACTIONROUNDBUTTONCLICK = false;
        BtM = new TRGUIRoundButton();
        BtM.SetStr(" ", 30);
        BtM.SetSpecialDraw("Moins");
        BtM.DoACTIONROUNDBUTTONCLICK = false;
        SetVisible(true);
        lengthmax = 100;
        Lab.Setlengthmax(100);
        Txt.Setlengthmax(100);
        decformat = ""; nbdec = 0;

        optionAff = 0;
        DoACTIONVALCHANGED = true;
        MaJAffIsInProgress = false;
        TimeCounter = new Timer();
        TimeCounter.Interval = 50;
        TimeCounter.Tick += new EventHandler(OnTimeCounter);
        TOUCHMODE = false;
        DoFAT = false;
        Periodic = false;
        IncrIsLinear = false;
        unsafe
        {
            ptrValue = null;
        }
        ForceMaJAff = false;
        alpha = 255;
    }

    public void Setlengthmax(int val)
    {
        lengthmax = val;
        Lab.Setlengthmax(val);
        Txt.Setlengthmax(val);
    }

    public void Init(double _Value, double _ValueMin, double _ValueMax)
    {
        // The default step is a hundredth of the range but at least 1, with no decimals: 0..50
        // gives 1, and 0..1000 gives 10.
        double incr = Math.Abs(_ValueMin - _ValueMax) / 100;
        if (incr < 1) incr = 1;
        Init(_Value, _ValueMin, _ValueMax, 0, incr);
    }
    public void Init(double _Value, double _ValueMin, double _ValueMax, int nbDec)
    {
        // The step is a hundredth of the range with no floor, so 0..1 with 2 decimals steps by
        // 0.01.
        Init(_Value, _ValueMin, _ValueMax, nbDec, Math.Abs(_ValueMin - _ValueMax) / 100);
    }
    public void Init(double _Value, double _ValueMin, double _ValueMax, int nbDec, double _Incr)
    {
        Value = _Value;
        ValueMin = _ValueMin;
        ValueMax = _ValueMax;
        nbdec = nbDec;
        Incr = _Incr;
        if (_ValueMax < _ValueMin)
        {
            ValueMax = _ValueMin;
            ValueMin = _ValueMax;
        }
        // decformat gets nbDec zeros after the point, so 3 gives "0.000"; for 0 it is left as it
        // was.
        if (nbDec > 0)
        {
            decformat = "0.";
            for (int b = 0; b < nbDec; b++)
                decformat = decformat+ "0";
        }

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
        BtM.DoMouseMove(MX, MY);
        BtP.DoMouseMove(MX, MY);
        Lab.DoMouseMove(MX, MY);
        if (TOUCHMODE == true)
        {
            // In touch mode hovering acts as holding: resting on plus or minus starts the repeat,
            // and leaving the control stops and resets it.
            if (GetIsMouseOn() == true)
            {
                if (BtP.GetIsMouseOn() == true)
                {
                    DirIncrTimer = 1;
                    optionAff = 0;
                    TimeCounter.Enabled = true;
                }
                if (BtM.GetIsMouseOn() == true)
                {
                    DirIncrTimer = 2;
                    optionAff = 0;
                    TimeCounter.Enabled = true;
                }
            }
            else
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
        BtM.DoMouseDown(isrightbutton);
        BtP.DoMouseDown(isrightbutton);
        Lab.DoMouseDown(isrightbutton);
        try
        {
            if (Value != Convert.ToDouble(Lab.GetStr()))
            {
                Value = Convert.ToDouble(Lab.GetStr());
                MajAff();
            }
        }
        catch (FormatException)
        {
            Value = 0;
        }
        if (BtP.GetIsMouseOn())
        {
            DirIncrTimer = 1;
            optionAff = 0;
            TimeCounter.Enabled = true;
        }
        if (BtM.GetIsMouseOn())
        {
            DirIncrTimer = 2;
            optionAff = 0;
            TimeCounter.Enabled = true;
        }
        return false;
    }

    public override bool DoMouseUp()
    {
        if (visible == false) return false;
        BtM.DoMouseUp();
        BtP.DoMouseUp();
        Lab.DoMouseUp();

        // A release after a button press stops the timer and applies one single step, so a quick
        // click moves Value by exactly Incr. After a long hold the release adds one step to what
        // the ticks added.
        if (DirIncrTimer > 0)
        {
            optionAff = 0;
            TimeCounter.Enabled = false;
            CountTimer = 0;
            switch (DirIncrTimer)
            {
                case 1:
                    Value = Incr + Value;
                    break;
                case 2:
                    Value = Value - Incr;
                    break;
            }
            DirIncrTimer = 0;
            MajAff();
        }
        return false;
    }

    public override bool GetIsMouseOn()
    {
        if (visible == false) return false;
        bool res = false;
        if (BtM.GetIsMouseOn()) res = true;
        if (BtP.GetIsMouseOn()) res = true;
        if (Lab.GetIsMouseOn()) res = true;
        return res;
    }
    public bool GetIsMouseIsPress()
    {
        if (visible == false) return false;
        if ((BtP.GetIsMouseIsPress()) || (BtM.GetIsMouseIsPress()))
            return true;
        return false;
    }
    public override bool GetBtPIsMouseIsPress()
    {
        if (visible == false) return false;
        return BtP.GetIsMouseIsPress();
    }
    public override bool GetBtMIsMouseIsPress()
    {
        if (visible == false) return false;
        return BtM.GetIsMouseIsPress();
    }

    public override bool DoKeyPress(System.Windows.Forms.KeyPressEventArgs e)
    {
        if (visible == false) return false;
        Lab.DoKeyPress(e);
        return false;
    }

    public override bool DoKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
        if (visible == false) return false;
        // Return commits the typed text as a mouse-down does, but MajAff runs only when Lab
        // reports GetClavierIsOn. The key reaches Lab only after its text was read.
        if (e.KeyCode == Keys.Return)
        {
            try
            {
                if (Value != Convert.ToDouble(Lab.GetStr()))
                {
                    Value = Convert.ToDouble(Lab.GetStr());
                }
            }
            catch (FormatException)
            {
                Value = 0;
            }
            if (Lab.GetClavierIsOn()) MajAff();
        }

        return Lab.DoKeyUp(e);
    }

    public override int Draw(System.Drawing.Graphics g)
    {
        if (visible == false) return 0;
        BtM.Draw(g);
        BtP.Draw(g);
        // The control's alpha is applied to the value label at each draw; the buttons and the
        // title keep their own.
        Lab.SetAlpha(alpha);
        Lab.Draw(g);
        Txt.Draw(g);
        return 1;
    }

    public void SetValue(double val)
    {
        Value = val;
        MajAff();
    }
    public void SetText(string _txt)
    {
        SetName(_txt);
        Txt.SetStr(_txt);
    }
    public double GetValue() { return Value; }

    public unsafe void SetptrValue(double* ptr)
    {
        this.ptrValue = ptr;
    }
    public void SetAff(PictureBox pb)
    {
        Lab.SetAff(pb);
    }

    public override bool SetVisible(bool val)
    {
        Txt.visible = val;
        Lab.visible = val;
        BtM.visible = val;
        BtP.visible = val;
        visible = val;
        return val;
    }
    public override void SetStringValue(string _StringValue)
    {
        try
        {
            // Text that doesn't parse leaves Value unchanged, but MajAff still runs, so Value is
            // bounded again and handlers are notified.
            Value = Convert.ToDouble(_StringValue);
        }
        catch (FormatException)
        {
        }
        MajAff();
    }
    public override string GetStringValue()
    {
        return Value.ToString();
    }

    public override bool SetDoACTIONVALCHANGED(bool val)
    {
        DoACTIONVALCHANGED = val; return true;
    }


    public double GetValueMax() { return ValueMax; }
    public double GetValueMin() { return ValueMin; }
    public void SetValueMax(double val) { ValueMax = val; }
    public void SetValueMin(double val) { ValueMin = val; }


    /// <summary>
    /// Appends a suffix to the title and keeps the base title in Txtold while the current title
    /// contains "|". The title "Speed" with "|km/h" becomes "Speed|km/h", and a later "|mph" gives
    /// "Speed|mph" instead of stacking.
    /// </summary>
    public void AddConversion(string val)
    {
        string ca = Txt.GetStr();
        if (ca.Contains("|") == false) Txtold = ca;
        if (Txtold + val != Txt.GetStr())
        {
            string str = Txtold + val;
            SetName(str);
            Txt.SetStr(str);
        }
    }
    public bool Periodic;
    public string Conversion;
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
