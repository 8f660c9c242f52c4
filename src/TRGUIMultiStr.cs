/*
 * Implements a cyclic string picker: TabStr holds the values, TabStrgui holds the matching display
 * strings, and pos is the shared index into both. The two round buttons and clicks on the
 * neighbour labels move pos with wraparound. Update then refreshes the centre label, the previous
 * and next labels and the stacked list of text items, and raises ACTIONVALCHANGED. Init or
 * InitWithoutAction must run before Draw, Update or mouse handling, because those read the arrays
 * without null checks. SetX and SetY place every child relative to the control's anchor, and
 * MaJXXYY turns that anchor into pixels for the LUT gradient bar.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices; 
using System.Management;

class TRGUIMultiStr: TRGUI
{
	/// <summary>
	/// BtM steps pos down and BtP steps it up (see DoMouseUp). LabM shows the entry after pos and
	/// LabP the entry before it, so clicking a neighbour label moves to the entry it shows.
	/// </summary>
	readonly TRGUIRoundButton BtM = new TRGUIRoundButton();
	readonly TRGUIRoundButton BtP = new TRGUIRoundButton();
	readonly TRGUIText Lab = new TRGUIText();
	readonly TRGUIText LabM = new TRGUIText();
	readonly TRGUIText LabP = new TRGUIText();
	/// <summary>
	/// LabStr holds the caption set by SetStr or SetText, and LabStr2 mirrors the current display
	/// string. This pair is drawn instead of the picker labels while the mouse is off the control
	/// and the caption is non-empty.
	/// </summary>
	readonly TRGUIText LabStr = new TRGUIText();
	readonly TRGUIText LabStr2 = new TRGUIText();

	/// <summary>
	/// TabStr supplies the values returned by GetValue and GetStringValue. After Init it has the
	/// same length as TabStrgui.
	/// </summary>
	string[] TabStr;
	string[] TabStrgui;

	/// <summary>
	/// SetPos stores its argument without a range check; GetValue, GetStringValue and Update check
	/// the bounds before indexing.
	/// </summary>
	int pos;

	bool centerscreenX;
	bool centerscreenY;

	int lengthmax;

	/// <summary>
	/// These record which neighbour label was under the mouse at press time, so a label click
	/// counts only if it is pressed and released over the same label.
	/// </summary>
	bool MouseOnLabM;
	bool MouseOnLabP;

	string SpecialDraw;

	bool EnableMouseRightButton;
	bool MouseRightButton;

	/// <summary>
	/// Pixel anchor computed by MaJXXYY for the current Graphics and used only by the LUT bar.
	/// </summary>
	int XX;
	int YY;

	/// <summary>
	/// Draw indexes this from 0 to 255, so it needs at least 256 colours whenever SpecialDraw is
	/// "LUT".
	/// </summary>
	Color[] tabLUT;

	/// <summary>
	/// When true, hovering shows the whole list and double-click reset is disabled. Init turns it
	/// on for lists of more than three entries.
	/// </summary>
	bool showlistdoubleclick;

	bool ForceNolisttext;
	bool ForceNoSortOrder;

	/// <summary>
	/// All three are called with 0, and only while DoACTIONVALCHANGED is true.
	/// </summary>
	public ActionValueChanged ACTIONVALCHANGED;
	public ActionValueChanged ACTIONBTLEFTrightbutton;
	public ActionValueChanged ACTIONBTRIGHTrightbutton;

	/// <summary>
	/// Returns false when no list has been built yet, that is before the first Init.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
		bool SetVisibletabText([MarshalAs(UnmanagedType.U1)]  bool val)
		{
	
			TRGUIText[] ttab = this.tabText;
	        if(ttab==null)return false;

					for(int i=0 ; i< ttab.Length ; i++ )
					{
						ttab[i].visible=val;
					}

			return true;
		}

	TRGUIText[] tabText;

	/// <summary>
	/// Builds one hidden text item per display string, 20 pixels apart below Y, then moves them
	/// into place with UpdatePosXtabText and UpdatePosYtabText.
	/// </summary>
	void InittabText()
	{
		string[] ttab = TabStrgui;
		this.tabText   = new TRGUIText[ttab.Length];

		int rayon =20;
 			int YYY= 20;
				int XXX=-50 -this.lengthmax/2+X;
		for(int i=0 ; i< ttab.Length ; i++ )
		{
			TRGUIText t = new TRGUIText();
			t.centerscreenX = this.centerscreenX;
	 		t.centerscreenY = this.centerscreenY;
				t.X     = XXX;
				t.Y     = Y+YYY;
				t.SetStr(this.TabStrgui[i]);
				t.visible = false;
				this.tabText[i] = t;
				YYY+=rayon;
			}
		// The starting positions set above are replaced here: X by right-alignment and Y by the
		// stacking around pos.
		UpdatePosXtabText();
		UpdatePosYtabText();
	}


	/// <summary>
	/// Negative coordinates count back from the right or bottom edge of the visible clip, and the
	/// centring flags add half the width or height. Example: X=-120 in an 800-wide area gives
	/// XX=680, and with centerscreenX it gives 280.
	/// </summary>
	void MaJXXYY(Graphics g)
	{
		int X = this.X;

		this.XX = X;
		this.YY = Y;


		if(X<0 && !centerscreenX)
		{
			double w  = g.VisibleClipBounds.Size.Width;
			XX=(int)(XX+w);
		}

		if(Y<0 && !centerscreenY)
		{
			double h  = g.VisibleClipBounds.Size.Height;
			YY=(int)(YY+h);
		}

		if(centerscreenX)
		{
		 	double w  = g.VisibleClipBounds.Size.Width*0.5;
			XX=(int)(XX+w);
		}
		if(centerscreenY)
		{
		 	double h  = g.VisibleClipBounds.Size.Height*0.5;
			YY=(int)(YY+h);
		}
 	
	}

		/// <summary>
		/// Right-aligns each list item so it ends at X - lengthmax/2 - 35, measured with Lab's
		/// font. Example: X=300, lengthmax=100 and a 40-pixel-wide item give X=175.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool UpdatePosXtabText()
		{
			TRGUIText[] ttab = this.tabText;
 			if(ttab==null)return false;
			int XXX=-35 -this.lengthmax/2+X;

			for(int i=0 ; i< ttab.Length ; i++ )
			{
				ttab[i].centerscreenX = this.centerscreenX;
 				
				Size si = TextRenderer.MeasureText(TabStrgui[i], Lab.GetFt());

				int W = si.Width -0;

				tabText[i].X = XXX - W;
			}


			return true;
		}

		/// <summary>
		/// Stacks items 15 pixels apart so the selected one sits at Y, at alpha 255, while the
		/// others get alpha 100. Example: Y=40 and pos=5 put items 0 to 2 at -35, -20 and -5, so
		/// they are parked at Y=100000.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		bool UpdatePosYtabText()
		{
			TRGUIText[] ttab = this.tabText;
 			if(ttab==null)return false;
 			int Yo  =Y-pos*15;

			for(int i=0 ; i< ttab.Length ; i++ )
			{
				ttab[i].centerscreenY = this.centerscreenY;
 				tabText[i].Y          = Yo;
				tabText[i].SetAlpha(100);
 				if(i==pos)tabText[i].SetAlpha(255);
 				if(Yo<0)tabText[i].Y=100000;
				Yo+=15;
			}


			return true;
		}


	public TRGUIMultiStr()
	{
 		GUIType = "LStr";
		pos     = 0;
 		// Defaults follow: lengthmax is 100, and the neighbour labels use a 12-pixel font at alpha
 		// 150.
 		SetVisible(true);




  		this.lengthmax  = 100;
		  Lab.Setlengthmax(100);
	 	Lab.SetEdit(false);
		Lab.SetEditNum(false);
		Lab.SetStr("");


	  	this.LabStr.Setlengthmax(100);
	 	LabStr.SetEdit(false);
		LabStr.SetEditNum(false);
		LabStr.SetStr("");

        this.LabStr2.Setlengthmax(100);
        this.LabStr2.SetEdit(false);
        this.LabStr2.SetEditNum(false);
        this.LabStr2.SetStr("");

      	// The buttons get a blank 30-wide label, and their look comes from the special-draw name.
      	BtM.SetStr(" ", 30);
		BtM.SetSpecialDraw("Haut");

		 BtP.SetStr(" ", 30);
		BtP.SetSpecialDraw("Bas");


        LabM.Setlengthmax(100);
        LabM.SetEdit(false);
		LabM.SetEditNum(false);
		LabM.SetStr("");
		LabM.SetFt(new System.Drawing.Font("Segoe UI Variable" ,12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel));
		LabM.SetAlpha(150);

		LabP.Setlengthmax(100);
        LabP.SetEdit(false);
		LabP.SetEditNum(false);
		LabP.SetStr("");
		LabP.SetFt(new System.Drawing.Font("Segoe UI Variable" ,12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel));
		LabP.SetAlpha(150);

		// Defaults to true, so a plain Init raises ACTIONVALCHANGED through Update.
		this.DoACTIONVALCHANGED        = true;
		EnableMouseRightButton         = false;

 		showlistdoubleclick = false;

 		ForceNolisttext    = false;

 		ForceNoSortOrder   = false;


	}


	/// <summary>
	/// Children sit relative to the left edge X - lengthmax/2. Example: X=300 and lengthmax=100
	/// give BtP 220, BtM 256 and the labels 290. This resets positions that
	/// SetSpecialDraw("Gauche") shifted, so apply that mode after positioning.
	/// </summary>
	public override void SetX(int _X)
	{
		base.X    = _X;
		BtP.X         = _X -lengthmax/2-30;
		BtM.X         = _X -lengthmax/2	+6;
		BtM.centerscreenX = centerscreenX;
		Lab.X              = _X -lengthmax/2+40   ;
		BtP.centerscreenX = centerscreenX;
        Lab.centerscreenX = centerscreenX;
		LabM.X             = _X -lengthmax/2+40   ;
		LabM.centerscreenX = centerscreenX;
		LabP.X             = _X -lengthmax/2+40   ;
		LabP.centerscreenX = centerscreenX;

		if(this.SpecialDraw=="Centre" || this.SpecialDraw=="LUT")
		{
			Lab.X              = X+40   ;
            LabM.X             = X+40   ;
            LabP.X             = X+40   ;
		}


		LabStr.X           = _X -lengthmax/2+40   ;
		LabStr.centerscreenX = centerscreenX;
        LabStr2.X           = _X - lengthmax / 2 + 40;
        LabStr2.centerscreenX = centerscreenX;

		UpdatePosXtabText();
 	}


	/// <summary>
	/// Lab sits near Y, LabP 10 above and LabM 13 below, while LabStr and LabStr2 form a two-line
	/// stack. The "Gauche" offsets are overwritten here as well.
	/// </summary>
	public override void SetY(int _Y)
	{
		base.Y = _Y;
		Lab.Y = _Y+1;
		BtM.Y         = _Y-5;
		BtP.Y         = _Y-5;
		Lab.centerscreenY = centerscreenY;
		BtM.centerscreenY = centerscreenY;
		BtP.centerscreenY = centerscreenY;
		LabM.Y            = _Y+13;
		LabM.centerscreenY = centerscreenY;
		LabP.Y             = _Y-10;
		LabP.centerscreenY = centerscreenY;
		LabStr.Y             = _Y-7;
		LabStr.centerscreenY = centerscreenY;
        LabStr2.Y = _Y + 8;
        LabStr2.centerscreenY = centerscreenY;

		UpdatePosYtabText();
	}


	/// <summary>
	/// SetX is called again so that every child picks up the new flag.
	/// </summary>
	public void SetcenterscreenX([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		this.centerscreenX = val ;
		SetX(X);
	}

	public void SetcenterscreenY([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		this.centerscreenY = val ;
		SetY(Y);
	}


 	/// <summary>
 	/// The values double as display strings.
 	/// </summary>
 	public void Init(string[] _TabStr)
  	{
		Init(_TabStr , _TabStr);
   	}


	public void Init(string[] _TabStr ,  string[] _TabStrgui)
	{
		TabStr = _TabStr;

		// If the lengths differ, the display strings fall back to the values.
		if(_TabStrgui.Length!=_TabStr.Length)
		  TabStrgui = _TabStr;
		else
		 TabStrgui = _TabStrgui;

		  // When sorting is on, Array.Sort reorders the display strings and moves the value
		  // strings in step, so TabStr[i] stays paired with TabStrgui[i]. Both arrays are sorted
		  // in place, so the caller's arrays come back reordered too. With one argument both names
		  // point to the same array, which is sorted alone.
		  if(!this.ForceNoSortOrder)Array.Sort(TabStrgui, TabStrgui == _TabStr ? null : _TabStr) ;


         // Selects the first entry after sorting.
         pos = 0;

      Update();
	  // The list is built after Update, hidden, and then shown only on hover.
	  InittabText();
	  SetVisibletabText(false);


	  showlistdoubleclick = false;
	 // This overrides any earlier Setshowlistdoubleclick call, unless ForceNolisttext is set.
	 if(TabStr.Length>3 && !ForceNolisttext)showlistdoubleclick = true;


   	}


  	public void InitWithoutAction(string[] _TabStr)
  	{
		InitWithoutAction(_TabStr , _TabStr);
   	}


	/// <summary>
	/// Does the same as Init, except that the initial Update does not notify the listener.
	/// </summary>
	public void InitWithoutAction(string[] _TabStr , string[] _TabStrgui)
  	{
		TabStr = _TabStr;

		if(_TabStrgui.Length!=_TabStr.Length)
		  TabStrgui = _TabStr;
		else
		 TabStrgui = _TabStrgui;

		if(!this.ForceNoSortOrder)Array.Sort(TabStrgui, TabStrgui == _TabStr ? null : _TabStr) ;


        pos = 0;

		// The listener is switched off only around Update, so loading a new list does not report a
		// selection change. It is then set back to what it was.
		bool doaction = DoACTIONVALCHANGED;
		DoACTIONVALCHANGED = false;
        Update();
        DoACTIONVALCHANGED = doaction;

		InittabText();
		SetVisibletabText(false);


	  showlistdoubleclick = false;
	 if(TabStr.Length>3 && !ForceNolisttext)showlistdoubleclick = true;
   	}


	/// <summary>
	/// List items are left as they are, because DoMouseMove controls their visibility.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	 public override bool SetVisible([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		BtM.visible = val;
		BtP.visible = val;
		Lab.visible = val;
		LabM.visible = val;
		LabP.visible = val;
		visible      = val;
		LabStr.visible = val;
        LabStr2.visible = val;

		return val;
	}

	/// <summary>
	/// Positions are not recomputed here; they keep the old lengthmax until SetX runs again.
	/// </summary>
	public void Setlengthmax(int val)
	{
		lengthmax=val;
		Lab.Setlengthmax(val);
		LabP.Setlengthmax(val);
		LabM.Setlengthmax(val);
		LabStr.Setlengthmax(val);
		LabStr2.Setlengthmax(val);
	}

	/// <summary>
	/// "Gauche" applies relative shifts, so applying it twice doubles them. "LUT" and "Centre"
	/// place the labels identically; "LUT" also draws the gradient bar in Draw.
	/// </summary>
	public void SetSpecialDraw(string val)
	{
		this.SpecialDraw = val;

		if(val=="Gauche")
		{
	 		BtM.X         = BtP.X;
			BtP.Y+=25;
			BtM.Y-=25;

            LabM.centertext= false;
            LabP.centertext= false;
            Lab.centertext= false;

            LabM.X = LabStr.X;
            LabP.X = LabStr.X;
            Lab.X = LabStr.X;

            LabStr.SetFt(new System.Drawing.Font("Segoe UI Variable" ,12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel));
            LabStr.SetAlpha(150);

            LabStr2.Y -= 5;
            LabStr2.SetFt(new System.Drawing.Font("Segoe UI Variable", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel));
            
        }

		if(this.SpecialDraw=="LUT")
		{
  		   	Lab.centertext= true;
            LabM.centertext= true;
            LabP.centertext= true;
			Lab.X              = X+40   ;
            LabM.X             = X+40   ;
            LabP.X             = X+40   ;
		}

        if(this.SpecialDraw=="Centre")
		{
  		   	Lab.centertext= true;
            LabM.centertext= true;
            LabP.centertext= true;
			Lab.X              = X+40   ;
            LabM.X             = X+40   ;
            LabP.X             = X+40   ;
		}

	}


	/// <summary>
	/// Returns "" when pos is out of range, whereas GetStringValue falls back to Lab's text.
	/// </summary>
	public string GetValue()
	{
		string[] ttab=this.TabStr;

  		int m = pos;
        if(m>=0 &&  m<ttab.Length) 
		 return ttab[m];

		return "" ;
	}

	public int GetPos()
	{
 		return pos ;
	}


	public void SetPos( int _pos)
	{
		this.pos = _pos;
		this.Update();
	}


 	public void SetStr(string _str)
 	{
  		LabStr.SetStr(_str);
   	}


 	/// <summary>
 	/// The neighbours wrap around. Example with 4 entries: pos 3 gives LabM entry 0 and LabP entry
 	/// 2, and pos 0 gives LabP entry 3. With an empty list every label is left unchanged.
 	/// </summary>
 	public void Update()
  	{
		string[] ttabn=this.TabStrgui;

		int m = pos;
        if(m>=0 &&  m<ttabn.Length)
			Lab.SetStr(ttabn[m]);
 		int mP = pos+1;
		int ll = ttabn.Length;
		if(mP>=ll)mP=0;else if(mP<0) mP=ll-1;
        if(mP>=0 && mP<ll)
			LabM.SetStr(ttabn[mP]);
  		int mM = pos-1;

		string[] ttab=this.TabStrgui;

 		ll = ttab.Length;
		if(mM>=ll)mM=0;else if(mM<0) mM=ll-1;
        if(mM>=0 && mM<ll)
			LabP.SetStr(ttab[mM]);

		// Copies the centre text so the compact view shows the current choice under the caption.
		LabStr2.SetStr(Lab.GetStr());
		UpdatePosYtabText();


		// Exceptions thrown by the listener are caught and discarded, so the label refresh above
		// still stands.
		try
		{
		if(		    DoACTIONVALCHANGED		)
					{
					ActionValueChanged ACTIONVALCHANGEDp = this.ACTIONVALCHANGED;
 					if( ACTIONVALCHANGEDp!=null)ACTIONVALCHANGEDp(0);
					}
		}
		catch (Exception ) { };




	}



   	/// <summary>
   	/// Returns -1 when hidden and 1 otherwise.
   	/// </summary>
   	public override int Draw(System.Drawing.Graphics g)
	{
		if(!visible)return -1;

    	BtM.Draw(g);
		BtP.Draw(g);


		if(this.SpecialDraw=="LUT")
		{
		 	MaJXXYY(g);
			Color[] ttab = this.tabLUT;

			int deltapixeldef = lengthmax;

			// Draws one 32-pixel vertical line per column, scaling the column to a colour index
			// from 0 to 255. Example with lengthmax 100: gx=XX-8 and dx=XX+90, so column XX+41
			// uses index 127.
			int gx = -deltapixeldef/2+this.XX+42  ;
 			int dx =  deltapixeldef/2+this.XX+40 -0 ;
   			int yy =  this.YY    -6;

			 for(int x=gx      ; x<=dx    ; x++    )
			 {
				Pen p = new Pen(ttab[(int)(  (x-gx)*255.0/(dx-gx))]);
                      	    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
							p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                            p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                            p.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                            p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;


				g.DrawLine(p,x,yy,x,yy+32);
				p.Dispose();

			 }
		}



	  // Shows the compact caption view when the mouse is off the control and a caption exists, and
	  // otherwise the picker. The neighbours are drawn only when there are at least two entries.
	  if(!GetIsMouseOn() && LabStr.GetStr()!="")
	  {
        LabStr.Draw(g);
        LabStr2.Draw(g);
	  }
	  else
	  {
      if(TabStr.Length>1)
        {
			LabM.Draw(g);
			LabP.Draw(g);
		}

        Lab.Draw(g);
	  }

		// Each list item is drawn here, and its own visibility decides whether it appears.
		TRGUIText[] tt = this.tabText;
		if(tt!=null)
		for(int i=0 ; i<tt.Length; i++)
		  tt[i].Draw(g);

		return 1;
	}


	   	/// <summary>
	   	/// Forwards the mouse position so each child updates its hover state. Always returns false.
	   	/// </summary>
	   	[return: MarshalAs(UnmanagedType.U1)]
   	public override bool DoMouseMove(int MX , int MY)
	{
		if(!visible)return false;

      	BtM.DoMouseMove(MX , MY);
		BtP.DoMouseMove(MX , MY);
		Lab.DoMouseMove(MX , MY);
		LabStr.DoMouseMove(MX , MY);
        LabStr2.DoMouseMove(MX, MY);
        LabM.DoMouseMove(MX , MY);
		LabP.DoMouseMove(MX , MY);


		if( showlistdoubleclick  )
		{
		  if(!GetIsMouseOn())SetVisibletabText(false);
		  else
		  SetVisibletabText(true);
		}

		return false;
	}


  	[return: MarshalAs(UnmanagedType.U1)]
  	public override bool DoMouseDown([MarshalAs(UnmanagedType.U1)]  bool isrightbutton)
	{
		if(!visible)return false;

      	// Captured at press time and checked at release in DoMouseUp.
      	MouseOnLabM = LabM.GetIsMouseOn();
		MouseOnLabP = LabP.GetIsMouseOn();

		BtM.DoMouseDown(isrightbutton);
		BtP.DoMouseDown(isrightbutton);

			MouseRightButton=isrightbutton;


		return false;
	}


   	/// <summary>
   	/// A right-button release over a button, with EnableMouseRightButton on, fires a right-button
   	/// action instead of stepping and returns true. BtP fires ACTIONBTLEFTrightbutton and BtM fires
   	/// ACTIONBTRIGHTrightbutton.
   	/// </summary>
   	[return: MarshalAs(UnmanagedType.U1)]
   	public override bool DoMouseUp()
	{
		if(!visible)return false;

 		BtM.DoMouseUp();
		BtP.DoMouseUp();

		if(EnableMouseRightButton)
		{
		   if(BtP.GetIsMouseOn() )
		    if(MouseRightButton   )
			{
					  if(		    DoACTIONVALCHANGED		)
					   {
                        ActionValueChanged ACTIONBTLEFTrightbuttonp = this.ACTIONBTLEFTrightbutton;
 					    if( ACTIONBTLEFTrightbuttonp!=null)ACTIONBTLEFTrightbuttonp(0);
					   }
					return true;
			}
		   if(BtM.GetIsMouseOn() )
		    if(MouseRightButton   )
			{
					  if(		    DoACTIONVALCHANGED		)
					   {
                        ActionValueChanged ACTIONBTRIGHTrightbuttonp = this.ACTIONBTRIGHTrightbutton;
 					    if( ACTIONBTRIGHTrightbuttonp!=null)ACTIONBTRIGHTrightbuttonp(0);
					   }
					return true;
			}

		}

 		// Steps forward with wraparound. Example: 3 entries at pos 2 go to 0.
 		if(BtP.GetIsMouseOn() || (MouseOnLabM && LabM.GetIsMouseOn()))
		{
			int _pos = pos+1;
			pos = _pos;
			if(_pos>= TabStr.Length)pos=0;
			Update();
		}

		// Steps back with wraparound. Example: 3 entries at pos 0 go to 2.
		if(BtM.GetIsMouseOn() || (MouseOnLabP && LabP.GetIsMouseOn()))
		{
			int _pos = pos-1;
			pos = _pos;
			if(_pos< 0)pos=TabStr.Length-1;
			Update();
		}
	 	return false;
	}


				/// <summary>
				/// A double-click on the labels, not on the buttons, returns to entry 0, but only
				/// while the hover list is off. Always returns true.
				/// </summary>
				[return: MarshalAs(UnmanagedType.U1)]
 		  	public override bool DoMouseDoubleClick()
			{
		  	  if(GetIsMouseOn() &&
			   !BtM.GetIsMouseOn() &&
			   !BtP.GetIsMouseOn() &&
			   !showlistdoubleclick
			   )
				{
					pos = 0 ;
					Update();
				}

 				return true;
			}



				  /// <summary>
				  /// True when the mouse is over any child label or button; the list items are not
				  /// counted.
				  /// </summary>
				  [return: MarshalAs(UnmanagedType.U1)]
     	public override bool GetIsMouseOn()
		{
		if(!visible)return false;

		   bool b  = false;
				if(	BtM.GetIsMouseOn()
					)b = true;
				if(	BtP.GetIsMouseOn()
					)b = true;
				if(	Lab.GetIsMouseOn()
					)b = true;
				if(	LabStr.GetIsMouseOn()
					)b = true;
                if(LabStr2.GetIsMouseOn()
                    )b = true;
                if (LabM.GetIsMouseOn()
					)b = true;
				if(	LabP.GetIsMouseOn()
					)b = true;

		    return b;
		}


 			/// <summary>
 			/// True while either button is held down.
 			/// </summary>
 			[return: MarshalAs(UnmanagedType.U1)]
  			public bool GetIsMouseIsPress()
		{
		if(!visible)return false;

			if(!BtP.GetIsMouseIsPress()
					&& !BtM.GetIsMouseIsPress()
					) return false;

				return true;
		}




	/// <summary>
	/// Lab's font is also the one UpdatePosXtabText measures list items with, and it takes effect
	/// on the next SetX.
	/// </summary>
	public void SetFt(Font _ft , Font _ftMP)
		{
			Lab.SetFt(_ft);
			LabM.SetFt(_ftMP);
			LabP.SetFt(_ftMP);
			LabStr.SetFt(_ftMP);
            LabStr2.SetFt(_ftMP);
        }


	/// <summary>
	/// Matches display strings, while SetStringValueInternal matches values. With duplicates the
	/// last match wins, and Update (with the listener) runs once per match. Without a match nothing
	/// changes.
	/// </summary>
	public override  void SetStringValue(string _StringValue)
	{
 		for(int i=0 ; i<this.TabStrgui.Length ; i++)
		{
		  if(TabStrgui[i] == _StringValue)
		  {
				pos = i ;
  				Update();
		  }
		}
	}

	public void SetStringValueInternal(string _StringValue)
	{
 		for(int i=0 ; i<this.TabStr.Length ; i++)
		{
		  if(TabStr[i] == _StringValue)
		  {
				pos = i ;
  				Update();
		  }
		}
	}


		 /// <summary>
		 /// This flag also gates the right-button actions in DoMouseUp.
		 /// </summary>
		 [return: MarshalAs(UnmanagedType.U1)]
 	public override bool SetDoACTIONVALCHANGED([MarshalAs(UnmanagedType.U1)]  bool val)
	{
			DoACTIONVALCHANGED = val;
 			return true;
	}


	public override string GetStringValue()
	{
	  		int m = pos;
			string[] tabb =this.TabStr;

			if( !(m<0)  &&  !(m>=tabb.Length ))return tabb[m];
			else return this.Lab.GetStr();
	}


	public void SetMouseRightButton([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		EnableMouseRightButton    = val;
	}


	/// <summary>
	/// Stores the array as given; in LUT mode it needs 256 or more colours.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public bool UpdateLUT(Color[] _tab)
	{
		this.tabLUT = _tab;
		return true;
	}

	public void SetText(string _txt)
	{
		this.LabStr.SetStr(_txt);
	}

	/// <summary>
	/// The next Init recomputes this flag.
	/// </summary>
	public void Setshowlistdoubleclick([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		showlistdoubleclick    = val;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	  public bool Getshowlistdoubleclick()
	{
		return showlistdoubleclick ;
	}


	/// <summary>
	/// Setting false does not restore the list until the next Init.
	/// </summary>
	public void SetForceNolisttext([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		this.ForceNolisttext    = val;
		if(val)
		showlistdoubleclick     = false;
 	}

	[return: MarshalAs(UnmanagedType.U1)]
	  public bool GetForceNolisttext()
	{
		return this.ForceNolisttext ;
	}
		
	/// <summary>
	/// Affects only later Init calls.
	/// </summary>
	public void SetForceNoSortOrder([MarshalAs(UnmanagedType.U1)]  bool val)
	{
		this.ForceNoSortOrder    = val;
 	}

	[return: MarshalAs(UnmanagedType.U1)]
	  public bool GetForceNoSortOrder()
	{
		return this.ForceNoSortOrder ;
	}

	/// <summary>
	/// LabM, LabP and the list items keep their own alpha, and GetAlpha reports Lab's.
	/// </summary>
	public override void SetAlpha(int _alpha)
	{
		Lab.SetAlpha(_alpha);
		LabStr.SetAlpha(_alpha);
        LabStr2.SetAlpha(_alpha);
	}
	public override int GetAlpha()
	{
		return this.Lab.GetAlpha();
	}
}
