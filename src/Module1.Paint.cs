/*
 * Paints the main image, a help panel, a text cursor and the user's drawing overlay and previews,
 * and turns mouse events into drawing actions, all as static members of Module1 that share its
 * view fields. Image and screen coordinates are linked through the shared offsets decalX/decalY
 * and the scale factors scale/scaleh: the painters map image to screen as x*scale+decalX, and
 * GetXYPosition2D3D maps back. The layout comes from modeshow, the panel width WPB and the margins
 * X0C, X1C, Y0C, Y1C. In modeshow 3 the width is split into two halves, and DoCorrectMouseX, set
 * on mouse down, moves later right-half x values into left-half coordinates. A session runs one
 * DrawOnPBInitandStart method, then mouse down, moves and up, with PaintDrawOnPB drawing the
 * preview on each paint, until DrawOnPBStop.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class Module1
{
    /// <summary>
    /// True when the mouse is over either of the two panes whose type code is 103. Pane 0
    /// (TypeData0) is checked with index 1 and pane 1 (TypeData1) with index 2. A pane with any
    /// other type code counts as not under the mouse.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GraphicDataMouseOn()
    {
        bool GMON0 = false;
        bool GMON1 = false;

        GMON1 = false;
        if (TypeData0 == 103)
        {
            GMON0 = MouseIsOnGraphic(1);
        }

        if (TypeData1 == 103)
        {
            GMON1 = MouseIsOnGraphic(2);
        }

        if (!GMON0 && !GMON1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tests only pane 0. It is false at once unless TypeData0 is 103, and otherwise returns
    /// XIsOnGraphic for index 1.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GraphicData0XOn(int posX)
    {
        bool GMON0 = false;

        if (TypeData0 == 103)
        {
            GMON0 = XIsOnGraphic(posX, 1);
        }
        else
        {
            return false;
        }

        return GMON0;
    }

    /// <summary>
    /// Same as GraphicData0XOn, but for pane 1 (TypeData1, index 2).
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GraphicData1XOn(int posX)
    {
        bool GMON1 = false;

        if (TypeData1 == 103)
        {
            GMON1 = XIsOnGraphic(posX, 2);
        }
        else
        {
            return false;
        }

        return GMON1;
    }

    /// <summary>
    /// Combines both panes for a horizontal position: true if posX falls on either pane whose type
    /// code is 103. PaintDrawOnPB uses it to skip the vertical-line and cross markers over such
    /// panes.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool GraphicDataXOn(int posX)
    {
        bool GMON0 = false;
        bool GMON1 = false;

        GMON1 = false;
        if (TypeData0 == 103)
        {
            GMON0 = XIsOnGraphic(posX, 1);
        }

        if (TypeData1 == 103)
        {
            GMON1 = XIsOnGraphic(posX, 2);
        }

        if (!GMON0 && !GMON1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives a pixelated look by shrinking the bitmap to 1/16 of its size and stretching it back
    /// over FW by FH. Integer division truncates, so a 100x50 image becomes a 6x3 intermediate. The
    /// temporary bitmap is disposed once it has been drawn.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool PaintMosaicINE(Bitmap bmp, int FW, int FH, ref System.Drawing.Graphics g)
    {
        Bitmap mosaicImage = new Bitmap(bmp, bmp.Width / 16, bmp.Height / 16);
        Rectangle destRect = new Rectangle(0, 0, FW, FH);
        g.DrawImage(mosaicImage, destRect); // destination rectangle 
        mosaicImage.Dispose();

        return true;
    }

    /// <summary>
    /// Draws the visible part of the image inside the margins. X1C, the right margin, is worked out
    /// first and kept in the shared field, so PaintDrawOnPB sees the same value later.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool PaintINE(Bitmap bmp, int FW, int FH, ref System.Drawing.Graphics g)
    {
        X1C = 0;

        // When a module panel is shown, the view sits under the panel, and the mouse is right of
        // GUIModuleLimitX0+WPB, the right margin becomes negative. This widens the destination by
        // GUIModuleLimitX0.
        if (TRGUIMODisVisible || TRGUIHEAMODisVisible)
        {
            if (MouseX > GUIModuleLimitX0 + WPB && VisualizationUnderGUI)
            {
                X1C = -GUIModuleLimitX0;
            }
        }

        // These checks run in order and the last assignment wins. Without the GUI, before start,
        // or in batch mode the margin goes back to 0, and mosaic batch mode then overrides
        // everything with FW.
        if (!TRGUIisVisible || !IsStart || BatchMode)
        {
            X1C = 0;
        }

        if (BaMBatchModeMosaic)
        {
            X1C = FW;
        }

        // fAcc is a source-to-screen divisor clamped to at least 1, which avoids a division by
        // zero in the source rectangle.
        int accu = fAcc;

        if (accu < 1)
        {
            accu = 1;
        }

        Rectangle destRect;

        // Example: FW=800, FH=600, X0C=10, X1C=0, Y0C=Y1C=0, accu=2 gives a 790x600 destination
        // taken from a 395x300 source starting at (5,0). Each source pixel then covers 2 screen
        // pixels.
        destRect = new Rectangle(X0C, Y0C, FW - X0C - X1C, FH - Y1C - Y0C);

        g.DrawImage(bmp, destRect,
            X0C / accu, Y0C / accu, (FW - X0C - X1C) / accu, (FH - Y1C - Y0C) / accu, GraphicsUnit.Pixel);
    
        return true;
    }

    /// <summary>
    /// Places the cursor text 4 pixels left of and 15 pixels above the shared mouse position, then
    /// draws it. The TRGUIText object keeps the new position after the call.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool PaintCursor(TRGUIText TMC, ref Graphics g)
    {
        TMC.SetX(MouseX - 4);
        TMC.SetY(MouseY - 15);

        TMC.Draw(g);

        return true;
    }

    /// <summary>
    /// Draws the help panel only when sh is true, and the return value just echoes sh. Sizes and
    /// positions are fixed in screen pixels.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool PaintHelp([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool sh, Bitmap im, ref System.Drawing.Graphics g)
    {
        if (sh)
        {
            int TW = 775;
            int TH = 400;
            double w = 1;
            double h = 1;

            // A dark fill with alpha 180 of 255, so the view underneath stays partly visible.
            SolidBrush brush = new SolidBrush(Color.FromArgb(180, 30, 30, 30));
            g.FillRectangle(brush, 50, 135, 775, 235);
            brush.Dispose();

            if (HelpImageOK)
            {
                // w and h are the factors by which the image is larger than the 775x400 box.
                // Dividing both sides by the larger one keeps the aspect ratio. Example: 1550x400
                // gives w=2, h=1, so it is drawn at 775x200. A 300x200 image has both factors
                // below 1 and keeps its size.
                w = im.Width / 775d;
                h = im.Height / 400d;

                // When w equals h, the second branch takes it: an image larger than the box fills
                // the whole 775x400 box, which has the same proportions, and a smaller one keeps
                // its size.
                if (w < h)
                {
                    if (h > 1)
                    {
                        TW = (int)(im.Width / h);
                        TH = (int)(im.Height / h);
                    }
                    else
                    {
                        TW = im.Width;
                        TH = im.Height;
                    }
                }
                if (w >= h)
                {
                    if (w > 1)
                    {
                        TW = (int)(im.Width / w);
                        TH = (int)(im.Height / w);
                    }
                    else
                    {
                        TW = im.Width;
                        TH = im.Height;
                    }
                }

                // Bicubic interpolation is used only for this scaled draw. The Graphics is left in
                // NearestNeighbor mode afterward, whatever mode it had before the call.
                g.InterpolationMode =
               System.Drawing.Drawing2D.InterpolationMode.Bicubic;
                Rectangle srcRect = new Rectangle(0, 0, im.Width, im.Height);
                // Centres the image horizontally in the 775-wide area that starts at x=50, with
                // its top at y=385. With TW=775 it starts at 50, and with TW=300 at 287.
                Rectangle destRect = new
            Rectangle((775 - TW) / 2 + 50, 385, TW, TH);
                g.DrawImage(im, destRect, srcRect, GraphicsUnit.Pixel);

                g.InterpolationMode =
               System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Copies the hide flag and the mark size from the GUI controls into DrawOnPB, then picks the
    /// mark type and colour from the selected string.
    /// </summary>
    internal static void InitGUIRbtFDrawOnPBSketch(DrawOnPictureBox DrawOnPB, TRGUIRoundButtonFonction GUIRbtFDrawOnPBSketch, TRGUINumericalSelection GUINudDrawOnPBSketchSize, TRGUIMultiStr GUIMstrDrawOnPBSketch, TRGUIBool GUIBooDrawOnPBSketchHide)
    {
        Color C = Color.Black;
        DrawOnPB.hidesketch = GUIBooDrawOnPBSketchHide.GetValue();
        DrawOnPB.tMark = (int)GUINudDrawOnPBSketchSize.GetValue();

        // Type 3 in black is the default for any selection other than "M" and "M'". "M" gives type
        // 1 in OrangeRed, and "M'" gives type 2 in Indigo.
        DrawOnPB.TypeMark = 3;

        C = Color.Black;
        if (GUIMstrDrawOnPBSketch.GetValue() == "M")
        {
            C = Color.OrangeRed;
            DrawOnPB.TypeMark = 1;
        }

        if (GUIMstrDrawOnPBSketch.GetValue() == "M'")
        {
            C = Color.Indigo;
            DrawOnPB.TypeMark = 2;
        }

        // Only the alpha changes: the button colour is the chosen colour at alpha 150 of 255, with
        // the same RGB.
        C = Color.FromArgb(150, C.R, C.G, C.B);

        int TM = DrawOnPB.tMark;
        // The button caption is the mark size in text form, for example "5".
        GUIRbtFDrawOnPBSketch.Init(TM.ToString(), "Pen", "Draw on image.", C);
    }

    /// <summary>
    /// Starts freehand mode: it resets DrawOnPB, refreshes and shows the pen button from the
    /// current control values, and turns on EnableDraw last.
    /// </summary>
    internal static void DrawOnPBInitandStartDrawSketch(DrawOnPictureBox DrawOnPB, TRGUIRoundButtonFonction GUIRbtFDrawOnPBSketch, TRGUINumericalSelection GUINudDrawOnPBSketchSize, TRGUIMultiStr GUIMstrDrawOnPBSketch, TRGUIBool GUIBooDrawOnPBSketchHide)
    {
        DrawOnPB.InitDrawSketch();

        InitGUIRbtFDrawOnPBSketch(DrawOnPB,
        GUIRbtFDrawOnPBSketch, GUINudDrawOnPBSketchSize, GUIMstrDrawOnPBSketch,
        GUIBooDrawOnPBSketchHide);
        GUIRbtFDrawOnPBSketch.SetVisible(true);

        DrawOnPB.EnableDraw = true;
    }

    /// <summary>
    /// The shape starters set DrawMode to the code that PaintDrawOnPB checks: 2 circle, 3 box, 4
    /// horizontal line, 5 vertical line, 6 point. Clearing DoSketch makes sure no drag is seen as
    /// in progress until the next mouse down.
    /// </summary>
    internal static void DrawOnPBInitandStartDrawCircle(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.DoSketch = false;
        DrawOnPB.DrawMode = 2;
        DrawOnPB.EnableDraw = true;
    }

    internal static void DrawOnPBInitandStartDrawBox(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.DoSketch = false;
        DrawOnPB.DrawMode = 3;
        DrawOnPB.EnableDraw = true;
    }

    internal static void DrawOnPBInitandStartDrawLine(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.InitDrawLine();
        DrawOnPB.EnableDraw = true;
    }

    internal static void DrawOnPBInitandStartDrawLineHor(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.DoSketch = false;
        DrawOnPB.DrawMode = 4;
        DrawOnPB.EnableDraw = true;
    }

    internal static void DrawOnPBInitandStartDrawLineVer(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.DoSketch = false;
        DrawOnPB.DrawMode = 5;
        DrawOnPB.EnableDraw = true;
    }

    internal static void DrawOnPBInitandStartDrawPoint(DrawOnPictureBox DrawOnPB)
    {
        DrawOnPB.DoSketch = false;
        DrawOnPB.DrawMode = 6;
        DrawOnPB.EnableDraw = true;
    }

    /// <summary>
    /// Same sequence as the sketch starter, but with InitDrawPolygone, whose previews PaintDrawOnPB
    /// draws under DrawMode 7.
    /// </summary>
    internal static void DrawOnPBInitandStartDrawPolygone(DrawOnPictureBox DrawOnPB, TRGUIRoundButtonFonction GUIRbtFDrawOnPBSketch, TRGUINumericalSelection GUINudDrawOnPBSketchSize, TRGUIMultiStr GUIMstrDrawOnPBSketch, TRGUIBool GUIBooDrawOnPBSketchHide)
    {
        DrawOnPB.InitDrawPolygone();

        InitGUIRbtFDrawOnPBSketch(DrawOnPB,
        GUIRbtFDrawOnPBSketch, GUINudDrawOnPBSketchSize, GUIMstrDrawOnPBSketch,
        GUIBooDrawOnPBSketchHide);
        GUIRbtFDrawOnPBSketch.SetVisible(true);

        DrawOnPB.EnableDraw = true;
    }

    /// <summary>
    /// Hides the four drawing controls and clears OnlyOverlay and EnableDraw. With both flags
    /// false, every block in PaintDrawOnPB is skipped, so nothing more of the drawing is painted.
    /// </summary>
    internal static void DrawOnPBStop(DrawOnPictureBox DrawOnPB, TRGUIRoundButtonFonction GUIRbtFDrawOnPBSketch, TRGUINumericalSelection GUINudDrawOnPBSketchSize, TRGUIMultiStr GUIMstrDrawOnPBSketch, TRGUIBool GUIBooDrawOnPBSketchHide)
    {
        GUIRbtFDrawOnPBSketch.SetVisible(false);
        GUINudDrawOnPBSketchSize.SetVisible(false);
        GUIMstrDrawOnPBSketch.SetVisible(false);
        GUIBooDrawOnPBSketchHide.SetVisible(false);

        DrawOnPB.OnlyOverlay = false;
        DrawOnPB.EnableDraw = false;
    }

    /// <summary>
    /// Paints the drawing layer in blocks, one per DrawMode. Each block has its own try/catch, so
    /// an exception in one preview is swallowed and the later blocks still run. A return false
    /// inside a block ends the whole paint, so nothing after it is drawn.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool PaintDrawOnPB(DrawOnPictureBox DrawOnPB, int FW, int FH, ref System.Drawing.Graphics g)
    {
        // && binds tighter than ||: the overlay is drawn when it is enabled and not hidden, or
        // whenever OnlyOverlay is set.
        if (DrawOnPB.hidesketch == false && DrawOnPB.EnableDraw || DrawOnPB.OnlyOverlay)
        {
            try
            {
                // When the only pane on show has type code 103, the method returns at once. The
                // trace and shape previews are then skipped as well.
                if (modeshow == 2)
                {
                    if (TypeData1 == 103)
                        return false;
                }
                else
                {
                    if (modeshow == 1)
                    {
                        if (TypeData0 == 103)
                            return false;
                    }
                }

                int Xr = 0;

                int W = 0;

                // By default the destination covers the area inside the margins: width W and
                // height Xr.
                int X = X0C;
                int Y = Y0C;
                W = FW - X1C - X0C;
                Xr = FH - Y1C - Y0C;
                // modeshow 3 uses the left half of WPB, modeshow 4 the part left of the split
                // ratio pos12, and modeshow 5 the part right of it, starting at x=WPB*pos12.
                if (modeshow == 3)
                {
                    W = WPB / 2;
                }
                else
                    if (modeshow == 4)
                {
                    W = (int)(WPB * pos12);
                }
                else
                        if (modeshow == 5)
                {
                    int WF = (int)(WPB * pos12);
                    X = WF;
                    W = WPB - WF;
                }
                // The source rectangle maps screen to image as (screen-offset)/scale. Example:
                // X0C=0, decalX=-100, scale=2 gives p1=50, so image column 50 lands on the left
                // edge, and a 400-wide destination shows 200 image columns.
                double SX = (X0C - decalX);
                float p1 = (float)(SX / scale);
                float p2 = (float)((Y0C - decalY) / scaleh);
                float p3 = (float)(W / scale);
                float p4 = (float)(Xr / scaleh);

                // In modeshow 5 the source x is moved by the split position, so the right part
                // shows the image columns that line up with its screen position.
                if (modeshow == 5)
                {
                    p1 = (float)(((int)(WPB * pos12) + SX) / scale);
                }
                // The left or main copy is skipped only in split view when pane 0 has type code
                // 103.
                if ((modeshow == 3 && TypeData0 == 103) == false)
                {
                    if (DrawOnPB.BMPOver != null)
                    {
                        Rectangle destRect = new Rectangle(X, Y, W, Xr);
                        g.DrawImage((Bitmap)(DrawOnPB.BMPOver), destRect, p1, p2, p3, p4, GraphicsUnit.Pixel);
                    }
                }

                // In split view the same source area is drawn again into the right half, unless
                // pane 1 has type code 103, so the overlay appears over both halves.
                if (modeshow == 3)
                {
                    if (TypeData1 != 103)
                    {
                        if (DrawOnPB.BMPOver != null)
                        {
                            Rectangle destRect = new Rectangle(WPB / 2, Y, W, Xr);
                            g.DrawImage((Bitmap)(DrawOnPB.BMPOver), destRect, p1, p2, p3, p4, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        try
        {
            // Live freehand stroke: drawn only while DrawMode is 0 and the stroke is not Final.
            // DrawOnPBMouseUp sets Final, which stops this preview.
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 0 && DrawOnPB.TabPoint != null && DrawOnPB.Final == false && DrawOnPB.TabPointScreen != null)
            {
                Pen pen = null;

                // The pen width scales with zoom and is at least 1. Example: tMark 3 at scale 0.25
                // gives 0.75, which truncates to 0 and is clamped to 1.
                int taille = (int)(DrawOnPB.tMark * scale);
                if (taille < 1)
                {
                    taille = 1;
                }

                pen = new Pen(DrawOnPB.ColorInUse(), taille);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                Point[] tPointScreen = DrawOnPB.TabPoint.ToArray();

                // Image-to-screen mapping that lands on the centre of the image pixel:
                // x*scale+decalX+0.5+scale/2, truncated. Example: x=10, scale=2, decalX=5 gives
                // 26.5, so 26.
                for (int i = 0; i <= tPointScreen.Length - 1; i++)
                {
                    double tsp = tPointScreen[i].X * scale + decalX + 0.5;
                    tPointScreen[i].X = (int)(scale * 0.5 + tsp);
                    tsp = tPointScreen[i].Y * scaleh + decalY + 0.5;
                    tPointScreen[i].Y = (int)(scaleh * 0.5 + tsp);
                }

                // The stroke is drawn unless the split view has a type-103 pane on the left.
                if (modeshow != 3 || TypeData0 != 103)
                {
                    int len = tPointScreen.Length;
                    if (len > 1)
                    {
                        g.DrawLines(
                            pen, tPointScreen
                        );
                    }
                    else
                    {
                        // One point has no line segment, so it is shown as a filled dot of
                        // diameter taille, or as a single pixel when taille is 1.
                        if (len == 1)
                        {
                            SolidBrush SBRUSH = new SolidBrush(DrawOnPB.ColorInUse());

                            if (taille > 1)
                            {
                                int taille2 = taille / 2;
                                g.FillEllipse(SBRUSH, tPointScreen[0].X - taille2, tPointScreen[0].Y - taille2, taille, taille);
                            }
                            else
                            {
                                g.FillRectangle(SBRUSH, tPointScreen[0].X, tPointScreen[0].Y, 1, 1);
                            }
                            SBRUSH.Dispose();
                        }
                    }
                }
                // In split view the stroke is copied into the other half: shifted right by WPB/2
                // if its first point is in the left half, and left otherwise. The copy is skipped
                // when pane 1 has type code 103.
                if (modeshow == 3)
                {
                    if (tPointScreen.Length > 0)
                    {
                        if (TypeData1 != 103)
                        {
                            if (tPointScreen[0].X < (WPB / 2))
                            {
                                for (int i = 0; i <= tPointScreen.Length - 1; i++)
                                {
                                    tPointScreen[i].X = tPointScreen[i].X + (WPB / 2);
                                }
                            }
                            else
                            {
                                for (int i = 0; i <= tPointScreen.Length - 1; i++)
                                {
                                    tPointScreen[i].X = tPointScreen[i].X - (WPB / 2);
                                }
                            }
                            g.DrawLines(
                                pen, tPointScreen
                            );
                        }
                    }
                }
                pen.Dispose();
            }
        }
        catch (Exception ex)
        {
        }

        try
        {
            // Line preview between the start point P0, converted to screen, and the mouse, with a
            // 20-pixel circle at each end.
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 1 && DrawOnPB.DoSketch)
            {

                Pen pen = null;
                pen = new Pen(Color.White, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                // Each shape is stroked first with a 3-pixel dark gray pen and then with a 1-pixel
                // white pen on top, so the white line has a dark border.
                Pen darkPen = new Pen(Color.DarkGray, 3);
                darkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                darkPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                darkPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                int xc = DrawOnPB.XImageToScreen(DrawOnPB.P0.X);
                int yc = DrawOnPB.YImageToScreen(DrawOnPB.P0.Y);
                int xc2 = MouseX;
                int yc2 = MouseY;

                Point PXY = new Point(xc, yc);
                Point PXY2 = new Point(xc2, yc2);

                g.DrawLine(darkPen, PXY, PXY2);
                int yc22 = yc - 10;
                int xc22 = xc - 10;
                g.DrawEllipse(darkPen, xc22, yc22, 20, 20);
                int yc222 = yc2 - 10;
                int xc222 = xc2 - 10;
                g.DrawEllipse(darkPen, xc222, yc222, 20, 20);

                g.DrawLine(pen, PXY, PXY2);
                g.DrawEllipse(pen, xc22, yc22, 20, 20);
                g.DrawEllipse(pen, xc222, yc222, 20, 20);
                pen.Dispose();
                darkPen.Dispose();

            }
        }
        catch (Exception ex)
        {
        }

        try
        {
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 2 && DrawOnPB.DoSketch)
            {
                Pen pen = null;
                pen = new Pen(Color.White, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                Pen darkPen = new Pen(Color.DarkGray, 3);
                darkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                darkPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                darkPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                int xc = DrawOnPB.XImageToScreen(DrawOnPB.P0.X);
                int yc = DrawOnPB.YImageToScreen(DrawOnPB.P0.Y);
                int xc2 = MouseX;
                int yc2 = MouseY;

                Point PXY = new Point(xc, yc);
                Point PXY2 = new Point(xc2, yc2);

                // The radius is the straight distance from P0 to the mouse, with the circle
                // centred on P0. Example: dx=30, dy=40 gives radius 50, so a 100x100 bounding box
                // at (xc-50, yc-50).
                double dist = (Math.Abs((double)(yc2 - yc)));
                double distc = Math.Sqrt(Math.Pow((xc2 - xc), 2) + Math.Pow(dist, 2));
                int rad = (int)(distc);
                int diam = rad * 2;
                int yc22 = yc - rad;
                int xc22 = xc - rad;
                g.DrawEllipse(darkPen, xc22, yc22, diam, diam);
                g.DrawEllipse(pen, xc22, yc22, diam, diam);
                pen.Dispose();
                darkPen.Dispose();
            }
        }
        catch (Exception ex)
        {
        }

        try
        {
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 3 && DrawOnPB.DoSketch)
            {
                Pen pen = null;
                pen = new Pen(Color.White, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                Pen darkPen = new Pen(Color.DarkGray, 3);
                darkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                darkPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                darkPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                int xc = DrawOnPB.XImageToScreen(DrawOnPB.P0.X);
                int yc = DrawOnPB.YImageToScreen(DrawOnPB.P0.Y);
                int xc2 = MouseX;
                int yc2 = MouseY;

                // Uses the smaller corner and absolute sizes, so dragging up or left gives the
                // same box as dragging down or right. Example: P0 at (100,100) and mouse at
                // (60,130) give x=60, y=100, 40x30.
                int Xr = xc;
                int Yr = yc;
                if (xc2 < xc)
                {
                    Xr = xc2;
                }

                if (yc2 < yc)
                {
                    Yr = yc2;
                }

                int W = Math.Abs(xc2 - xc);
                int HH = Math.Abs(yc2 - yc);

                g.DrawRectangle(darkPen, Xr, Yr, W, HH);
                g.DrawRectangle(pen, Xr, Yr, W, HH);
                pen.Dispose();
                darkPen.Dispose();

            }
        }
        catch (Exception ex)
        {
        }

        try
        {
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 4)
            {
                // The screen y comes from P1.Y with the same rounding as the painters, or from the
                // mouse while dragging.
                int yc = DrawOnPB.P1.Y;
                int yc2 = (int)(yc * scaleh + decalY + 0.5);

                if (DrawOnPB.DoSketch)
                {
                    yc2 = MouseY;
                }

                // t sets how far the line reaches: 0 when both panes have type code 103, so
                // nothing is drawn; WPB when neither does; otherwise the XLimitOnGraphic result
                // for the single type-103 pane.
                int t = 0;

                if (TypeData0 == 103)
                {
                    if (TypeData1 == 103)
                    {
                        t = 0;
                    }
                    else
                    {
                        t = XLimitOnGraphic1();
                    }
                }
                else if (TypeData1 == 103)
                {
                    t = XLimitOnGraphic2();
                }
                else
                {
                    t = WPB;
                }

                if (t > 0)
                {
                    // The style depends on whether a drag is in progress: DrawDashedLine is used
                    // while dragging and DrawOutlinedLine once the line is fixed.
                    if (DrawOnPB.DoSketch)
                    {
                        float yyc = yc2;
                        DrawDashedLine(g, 0, yyc, t, yyc, 1);
                    }
                    else
                    {
                        float yyc = yc2;
                        DrawOutlinedLine(g, 0, yyc, t, yyc, 1);
                    }
                }

                // A negative limit means the line runs on the other side instead, from -t to the
                // full width FW.
                if (t < 0)
                {
                    if (DrawOnPB.DoSketch)
                    {
                        float yyc = yc2;
                        DrawDashedLine(g, -t, yyc, FW, yyc, 1);
                    }
                    else
                    {
                        float yyc = yc2;
                        DrawOutlinedLine(g, -t, yyc, FW, yyc, 1);
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }

        try
        {
            // Vertical marker at P1.X mapped to screen, or at the mouse x while dragging. The
            // variables are named yc but hold x values.
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 5)
            {
                int yc = DrawOnPB.P1.X;
                int yc2 = (int)(yc * scale + decalX + 0.5);
                if (DrawOnPB.DoSketch)
                {
                    yc2 = MouseX;
                }

                // Over a type-103 pane the method returns false, which also skips the cross and
                // polygon blocks below.
                if (GraphicDataXOn(yc2))
                    return false;
                if (DrawOnPB.DoSketch)
                {
                    float xc = yc2;
                    DrawDashedLine(g, xc, 0, xc, FH, 1);
                }
                else
                {
                    float xc = yc2;
                    DrawOutlinedLine(g, xc, 0, xc, FH, 1);
                }
            }
        }
        catch (Exception ex)
        {
        }

        //Pointeur souris
        try
        {
            // Cross marker: two 20-pixel strokes centred on P1 mapped to screen, or on the mouse
            // while dragging. A dashed line is used while dragging and an outlined line otherwise.
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 6)
            {
                int xc = DrawOnPB.P1.X;
                int xc2 = (int)(xc * scale + decalX + 0.5);
                int yc = DrawOnPB.P1.Y;
                int yc2 = (int)(yc * scaleh + decalY + 0.5);

                if (DrawOnPB.DoSketch)
                {
                    xc2 = MouseX;
                    yc2 = MouseY;
                }

                if (GraphicDataXOn(xc2))
                    return false;

                if (DrawOnPB.DoSketch)
                {
                    float yyc = yc2;
                    DrawDashedLine(g, xc2 - 10, yyc, xc2 + 10, yyc, 1);
                    {
                        float xxc = xc2;
                        DrawDashedLine(g, xxc, yc2 - 10, xxc, yc2 + 10, 1);
                    }
                }
                else
                {
                    float yyc = yc2;
                    DrawOutlinedLine(g, xc2 - 10, yyc, xc2 + 10, yyc, 1);
                    {
                        float xxc = xc2;
                        DrawOutlinedLine(g, xxc, yc2 - 10, xxc, yc2 + 10, 1);
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }

        //Draw Polygone (Only preview)
        try
        {
            // Same two-pen preview as DrawMode 1, here for the current polygon edge from P0 to the
            // mouse.
            if (DrawOnPB.EnableDraw && DrawOnPB.DrawMode == 7 && DrawOnPB.DoSketch)
            {

                Pen pen = null;
                pen = new Pen(Color.White, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                pen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                Pen darkPen = new Pen(Color.DarkGray, 3);
                darkPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                darkPen.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                darkPen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                darkPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;

                int xc = DrawOnPB.XImageToScreen(DrawOnPB.P0.X);
                int yc = DrawOnPB.YImageToScreen(DrawOnPB.P0.Y);
                int xc2 = MouseX;
                int yc2 = MouseY;

                Point PXY = new Point(xc, yc);
                Point PXY2 = new Point(xc2, yc2);

                g.DrawLine(darkPen, PXY, PXY2);
                int yc22 = yc - 10;
                int xc22 = xc - 10;
                g.DrawEllipse(darkPen, xc22, yc22, 20, 20);
                int yc222 = yc2 - 10;
                int xc222 = xc2 - 10;
                g.DrawEllipse(darkPen, xc222, yc222, 20, 20);

                g.DrawLine(pen, PXY, PXY2);
                g.DrawEllipse(pen, xc22, yc22, 20, 20);
                g.DrawEllipse(pen, xc222, yc222, 20, 20);
                pen.Dispose();
                darkPen.Dispose();

            }
        }
        catch (Exception ex)
        {
        }


        return true;
    }

    /// <summary>
    /// Sets the shared DoCorrectMouseX flag: it is on only for freehand mode in split view when MX
    /// is right of the centre. CorrectMouseX then reads it.
    /// </summary>
    internal static void InitCorrectMouseX(DrawOnPictureBox DPB, int MX)
    {
        DoCorrectMouseX = false;
        if (DPB.DrawMode == 0)
        {
            if (modeshow == 3)
            {
                if (MX > WPB / 2)
                {
                    DoCorrectMouseX = true;
                }
            }
        }
    }

    /// <summary>
    /// Example: WPB=1000 and MX=700 with the flag set give 200, the same x within the left half.
    /// </summary>
    internal static int CorrectMouseX(int MX)
    {
        if (DoCorrectMouseX)
        {
            return MX - WPB / 2;
        }
        else
        {
            return MX;
        }

    }

    /// <summary>
    /// Returns false only when drawing is disabled or an exception occurs. With update false it
    /// just ends any drag and returns true.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DrawOnPBMouseDown(DrawOnPictureBox DrawOnPB, int MX, int MY, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool update)
    {
        if (DrawOnPB.EnableDraw == false)
            return false;
        try
        {
            {
                DrawOnPB.DoSketch = false;
                if (update)
                {
                    // A new drag: DoSketch on, the stroke not final, and the earlier points
                    // cleared before the start point is recorded.
                    DrawOnPB.DoSketch = true;
                    DrawOnPB.Final = false;
                    DrawOnPB.ClearTabPoint();

                    DoCorrectMouseX = false;

                    // Decides the split-view correction once, at press time. MouseMove and MouseUp
                    // reuse the flag, so a stroke that crosses the centre stays in one half's
                    // coordinates.
                    int x = MX;
                    if (DrawOnPB.DrawMode == 0)
                    {
                        if (modeshow == 3)
                        {
                            int WW = WPB / 2;
                            if (MX > WW)
                            {
                                DoCorrectMouseX = true;
                                x = MX - WW;
                            }
                        }
                    }
                    // decalX and decalY are cast to int here, so fractional offsets are truncated
                    // for the start point.
                    DrawOnPB.InitP0(x, MY, (int)decalX, (int)decalY, scale,
                        scaleh);
                }
            }
        }
        catch (Exception ex)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finishes a drag begun by DrawOnPBMouseDown. If no drag is in progress, it returns false and
    /// changes nothing.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DrawOnPBMouseUp(DrawOnPictureBox DrawOnPB, int MX, int MY)
    {
        if (DrawOnPB.EnableDraw && DrawOnPB.DoSketch)
        {
            try
            {
                {
                    DrawOnPB.DoSketch = false;
                    DrawOnPB.Final = true;
                    int x;
                    // Uses the correction chosen at mouse down, not the current position, so the
                    // end point matches the start point's half.
                    if (DoCorrectMouseX)
                    {
                        x = MX - WPB / 2;
                    }
                    else
                    {
                        x = MX;
                    }
                    DrawOnPB.UpdateP1(x, MY, (int)decalX, (int)decalY,
                        scale, scaleh);

                    // Only freehand mode (0) and polygon mode (7) commit their points to the
                    // overlay at release.
                    if (DrawOnPB.DrawMode == 0)
                    {
                        DrawOnPB.DrawOnOverTabPoint();
                    }
                    if (DrawOnPB.DrawMode == 7)
                    {
                        DrawOnPB.DrawOnOverPolygoneLine();
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// While a freehand drag is active, adds the current point to the stroke. The point comes from
    /// the shared MouseX and MouseY fields. Returns false on every path.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool DrawOnPBMouseMove(DrawOnPictureBox DrawOnPB, int MX, int MY)
    {
        if (DrawOnPB.EnableDraw == false)
            return false;
        try
        {
            if (DrawOnPB.DoSketch && DrawOnPB.DrawMode == 0)
            {
                {
                    int x;
                    if (DoCorrectMouseX)
                    {
                        x = MouseX - WPB / 2;
                    }
                    else
                    {
                        x = MouseX;
                    }

                    DrawOnPB.UpdateTabPoint(x, MouseY,
                        (int)decalX, (int)decalY, scale, scaleh);
                }
            }
        }
        catch (Exception ex)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Inverse of the painters' mapping: (mouse-offset-0.5)/scale, truncated toward zero. Example:
    /// mouse 26, decalX 5, scale 2 gives 10.25, so 10, which undoes the forward example. The caller
    /// must pass valid pointers for both results.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal unsafe static bool GetXYPosition2D3D(int _MouseX, int _MouseY, int* posretX, int* posretY)
    {
        int posX;
        posX = (int)((_MouseX - decalX - 0.5) / scale);

        int posY;
        posY = (int)((_MouseY - decalY - 0.5) / scaleh);

        // In split view a click in the right half is first moved left by WPB/2, so both halves
        // give the same image x. The y value needs no change.
        if (modeshow == 3)
        {
            int WW = WPB / 2;
            if (_MouseX > WW)
            {
                _MouseX = _MouseX - WW;
                posX = (int)((_MouseX - decalX - 0.5) / scale);
            }
        }

        *posretX = posX;
        *posretY = posY;

        return true;
    }

    /// <summary>
    /// Delegates to the module object and passes the shared MemHeaderModulesForceDecimalDotPAR
    /// setting along with the document.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool SaveToPARXML(PARAMMODULEOBJ POBJ, ref System.Xml.XmlDocument doc)
    {
        return POBJ.SaveToPARXML(ref doc, MemHeaderModulesForceDecimalDotPAR);
    }
}
