/*
 * Maps between image pixels and screen pixels through the shared static fields scale, scaleh,
 * decalX and decalY, which are set by ScaleToFitINE or ScaleToOneINE and then moved by
 * mouse-driven pan and zoom steps. Those steps keep velocities in vX, vY, vscale and vscaleh,
 * which AnimationMove damps between steps. modeshow chooses which of the two data sets is shown
 * and how the display width is split, and pos12 holds the split fraction used in modes 4 and 5.
 * Other helpers read the type codes TypeData0 and TypeData1 to decide format compatibility,
 * save-dialog filters and which pane counts as a graphic under the mouse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

partial class Module1
{
    //vérifie si le type est compatible
    static internal unsafe bool Data0Compatible(string Type)
    {
        // An empty type string matches anything, and "all" matches any loaded data, meaning any
        // nonzero code. Tests run in order and a failed branch falls through to later ones, so the
        // result is false only when no rule matches.
        if (Type == "") return true;
        if (Type == "all" && TypeData0 != 0) return true;
        // A type beginning with a dot is compared as an extension against the file name held in
        // MemFileNameFullData0, and only while TypeData0 is 0. Path.GetExtension(".bmp") returns
        // ".bmp", so a bare extension compares directly.
        if(Type.StartsWith("."))
        {
            if(TypeData0 == 0)
            {
                if (Path.GetExtension(Type) == Path.GetExtension(new string(MemFileNameFullData0))) return true;
            }
        }

        // Any nonzero code below 200 counts as "cur", including negative codes. Most other type
        // strings are matched case-sensitively; only the lower/upper pairs spelled out here are
        // accepted in both cases.
        if (Type == "cur" || Type == "CUR") { if ((TypeData0 < 200) && (TypeData0 != 0)) return true; }
        if (Type == "fda" || Type == "FDA")
        {
            // Plain "fda" accepts both code families, 200–204 with 210 and 300–304 with 310. The
            // narrower variants below drop 204 and 304, which only the CX variants accept.
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) || (TypeData0 == 204)) return true;
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303) || (TypeData0 == 304)) return true;
        }
        if (Type == "fda2D") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) || (TypeData0 == 204)) return true; }
        if (Type == "fdaRGB") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "fda8") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "fdaI") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "fdaF") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "fdaD") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "fdaCX") { if ((TypeData0 == 204)  ) return true; }
        if (Type == "fda3D") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303) || (TypeData0 == 304)) return true; }
        if (Type == "fda3DRGB") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true; }
        if (Type == "fda3D8") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true; }
        if (Type == "fda3DI") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true; }
        if (Type == "fda3DF") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true; }
        if (Type == "fda3DD") { if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true; }
        if (Type == "fda3DCX") { if ((TypeData0 == 304) ) return true; }

        if (Type == "bmp" || Type == "BMP") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "bmp8") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203) ) return true; }
        if (Type == "bmpRGB") { if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true; }

        // "png" is accepted for every TypeData0, including 0.
        if (Type == "png" || Type == "PNG")
        {
            return true;
        }

        if (Type == "tif" || Type == "TIF")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }
        if (Type == "tif2D")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
        }
        if (Type == "tifRGB")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
        }
        if (Type == "tif8")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
        }
        if (Type == "tif16")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
        }
        if (Type == "tif32")
        {
            if ((TypeData0 == 200) || (TypeData0 == 210) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203)) return true;
        }
        if (Type == "tif3D")
        {
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }
        if (Type == "tif3DRGB")
        {
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }
        if (Type == "tif3D8")
        {
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }
        if (Type == "tif3D16")
        {
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }
        if (Type == "tif3D32")
        {
            if ((TypeData0 == 300) || (TypeData0 == 310) || (TypeData0 == 301) || (TypeData0 == 302) || (TypeData0 == 303)) return true;
        }


        return false;
    }

    // calcule le X d'une position écran en fonction du X de l'image
    static internal double XImageToScreen(int val)
    {
        // Example: with scale 2, decalX 10 and val 5 the result is 5*2+10+0.5 = 20.5. The 0.5
        // offset is removed again by the inverse functions below.
        return val * scale + decalX + 0.5;
    }

    // calcule le Y d'une position écran en fonction du Y de l'image
    static internal double YImageToScreen(int val)
    {
        return val * scaleh + decalY + 0.5;
    }

    // calcule le X de l'image en fonction du X écran
    static internal double XScreenToImage(int val)
    {
        // Exact inverse of XImageToScreen for the same scale and decalX. Because the input is an
        // int, screen x 20 gives (20-10-0.5)/2 = 4.75 rather than a whole pixel, so callers must
        // round or truncate themselves.
        return (val - decalX - 0.5) / scale;
    }

    // calcule le Y de l'image en fonction du Y écran
    static internal double YScreenToImage(int val)
    {
        return (val - decalY - 0.5 ) / scaleh;
    }

    // calcule le X de l'image en fonction du X écran du pointeur souris
    static internal double XScreenToImage()
    {
        // Same formula as XScreenToImage(int) but reads the current MouseX.
        return (MouseX - decalX - 0.5) / scale;
    }

    // calcule le Y de l'image en fonction du Y écran du pointeur souris
    static internal double YScreenToImage()
    {
        return (MouseY - decalY - 0.5) / scaleh;
    }

    static internal bool InitDrawOnPB(ref DrawOnPictureBox DPB, int W, int H)
    {
        // Returns false and leaves DPB untouched for a zero or negative size. Otherwise DPB is
        // replaced by a new object drawing on a fresh 32-bit ARGB bitmap, with the marker colours,
        // mark size and draw flags reset to these defaults.
        if (W <= 0) return false;
        if (H <= 0) return false;
        Bitmap myBitmap = new Bitmap(W, H, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

        DPB = new DrawOnPictureBox(myBitmap);
        DPB.cMark1 = Color.OrangeRed;
        DPB.cMark2 = Color.Indigo;
        DPB.cMark3 = Color.Black;
        DPB.TypeMark = 1;
        DPB.tMark = 10;
        DPB.EnableDraw = true;
        DPB.DrawMode = 0;
        DPB.DoSketch = false;

        return true;
    }

    static internal bool GraphicData0()
    {
        // Code 103 is the only TypeData0 value treated as a graphic here; GraphicData1 applies the
        // same test to TypeData1.
        return TypeData0 == 103;
    }

    static internal bool GraphicData1()
    {
        return TypeData1 == 103;
    }

    // fait un pas dans la séquence de translation de l'image
    static internal bool AnimationMove()
    {
        // Each call replaces every velocity by its signed square root, so repeated calls pull
        // magnitudes toward 1: 16 becomes 4, then 2, then about 1.41, while 0.25 rises to 0.5.
        // Zero stays zero.
        if (vX > 0)
            vX = Math.Sqrt(vX);
        else
            vX = -Math.Sqrt(-vX);
        if (vY > 0)
            vY = Math.Sqrt(vY);
        else
            vY = -Math.Sqrt(-vY);
        // Only the translation velocities are applied here. vscale and vscaleh are damped, but
        // scale and scaleh are left unchanged.
        decalX += vX;
        decalY += vY;
        if (vscale > 0)
            vscale = Math.Sqrt(vscale);
        else
            vscale = -Math.Sqrt(-vscale);
        if (vscaleh > 0)
            vscaleh = Math.Sqrt(vscaleh);
        else
            vscaleh = -Math.Sqrt(-vscaleh);
        return true;
    }

    // initialise le dossier temporaire de l'utilisateur pour l'utilisation de la DLL
    static internal bool InitTempDir(string workdir)
    {
        // An existing folder is emptied rather than removed. Read-only flags are cleared first
        // because File.Delete throws on read-only files.
        if (Directory.Exists(workdir))
        {
            FileInfo[] infos = new DirectoryInfo(workdir).GetFiles();
            // GetFileSystemEntries also lists subfolders, and File.Delete throws for those. The
            // catch swallows that, so subfolders and any locked files stay in place and the method
            // still returns true.
            string[] FilePaths = Directory.GetFileSystemEntries(workdir);
            for (int i = 0; i < infos.Length; i++)
            {
                try
                {
                    infos[i].IsReadOnly = false;
                }
                catch (System.Exception) { }
            }

            for (int i = 0; i < FilePaths.Length; i++)
            {
                try
                {
                    File.Delete(FilePaths[i]);
                }
                catch (System.Exception) { }
            }
        }
        else
        {
            // Any failure to create the folder is not caught and reaches the caller.
            Directory.CreateDirectory(workdir);
        }
        return true;
    }

    // retourne le ou les filtres pour la fonction d'enregistrement, fonction de la donnée affichée
    static internal string SaveFileDialogFilter()
    {
        // Builds a SaveFileDialog filter of "label|pattern" pairs, and the order of the pairs
        // fixes each one's filter index. Example: modeshow 1 with TypeData0 300 gives
        // "FDA|*.fda|PNG(capture)|*.png|TIF|*.tif".
        if (modeshow == 1)
        {
            // Codes below 200, including 0, get the CUR/CSV choice, and the function returns
            // before any FDA option is added.
            if (TypeData0 < 200) return "CUR|*.cur|CSV|*.csv|PNG(capture)|*.png";
            string sFilter = "FDA|*.fda|PNG(capture)|*.png";
            if ((TypeData0 == 210) || (TypeData0 == 200) || (TypeData0 == 201) || (TypeData0 == 202) || (TypeData0 == 203))  sFilter += "|BMP|*.bmp|TIF|*.tif";
            if (TypeData0 == 300) sFilter += "|TIF|*.tif";
            if (TypeData0 == 301) sFilter += "|TIF|*.tif";
            if (TypeData0 == 302) sFilter += "|TIF|*.tif";
            if (TypeData0 == 303) sFilter += "|TIF|*.tif";
            if (TypeData0 == 310) sFilter += "|TIF|*.tif";
            return sFilter;
        }
        // Same rules as mode 1, applied to the second data set's type code.
        if (modeshow == 2)
        {
            if (TypeData1 < 200) return "CUR|*.cur|CSV|*.csv|PNG(capture)|*.png";
            string sFilter = "FDA|*.fda|PNG(capture)|*.png";
            if ((TypeData1 == 210) || (TypeData1 == 200) || (TypeData1 == 201) || (TypeData1 == 202) || (TypeData1 == 203)) sFilter += "|BMP|*.bmp|TIF|*.tif";
            if (TypeData1 == 300) sFilter += "|TIF|*.tif";
            if (TypeData1 == 301) sFilter += "|TIF|*.tif";
            if (TypeData1 == 302) sFilter += "|TIF|*.tif";
            if (TypeData1 == 303) sFilter += "|TIF|*.tif";
            if (TypeData1 == 310) sFilter += "|TIF|*.tif";
            return sFilter;
        }
        // Modes other than 1, 2 and 6 can only save a PNG capture.
        if (modeshow == 6)return "BMP(capture full resolution)|*.bmp|PNG(capture)|*.png";

        return "PNG(capture)|*.png";
    }

    // affiche ou cache la GUI de toutes les instances TRGUI
    static internal unsafe bool HideShowAllTRGUI(List<TRGUI> tabTRGUI, F1UC* tab, bool* isVisible)
    {
        // Toggles visibility based on the current *isVisible flag. The called function receives
        // the same pointer and returns the result.
        if (*isVisible == false)
            return ShowAllTRGUI(tabTRGUI, tab, isVisible);
        return HideAllTRGUI(tabTRGUI, tab, isVisible);
    }

    // valide l'extension du fichier afin de l'ouvrir en fonction de son contenu

    static internal bool ChargerDataConnu(string fn)
    {
        // The decision uses only accessibility and the lower-cased extension, so ".TIF" is
        // accepted and a name without an extension gives "" and is rejected.
        if (!FileIsAccessible(fn)) return false;

        string fileExt = Path.GetExtension(fn);
        fileExt = fileExt.ToLower();

        bool ok = false;
        if (fileExt == ".bmp") ok = true;
        if (fileExt == ".png") ok = true;
        if (fileExt == ".jpg") ok = true;
        if (fileExt == ".jpeg") ok = true;
        if (fileExt == ".tif") ok = true;
        if (fileExt == ".tiff") ok = true;
        if (fileExt == ".fda") ok = true;
        if (fileExt == ".cur") ok = true;
        if (fileExt == ".arw") ok = true;
        if (fileExt == ".txt") ok = true;
        if (fileExt == ".csv") ok = true;
        return ok;
    }

    // dessine la ligne gris clair entre les deux images
    static internal bool SeparationLine(Graphics g, int W, int FH)
    {
        Pen p;

        // In modes 4 and 5 the line sits at the draggable split x = W*pos12, truncated to an int.
        // For example, W 1000 and pos12 0.3 give x 300. The line is drawn as two dashed pieces,
        // from 135 to FH/4 and from 3FH/4 to FH-100, leaving the middle of the height clear.
        if (modeshow == 4)
        {
            int ipos = (int)(W * pos12);

            // Each pen is disposed right after use because Pen holds a GDI resource.
            p = new Pen(Color.FromArgb(200, 235, 235, 235), 2);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            float fxp = ipos;
            g.DrawLine(p, fxp, 135, fxp, FH / 4);
            p.Dispose();

            p = new Pen(Color.FromArgb(200, 235, 235, 235), 2);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            g.DrawLine(p, fxp, FH * 3 / 4, fxp, FH - 100);
            p.Dispose();

            return true;
        }
        if (modeshow == 5)
        {
            int ipos = (int)(W * pos12);

            p = new Pen(Color.FromArgb(200, 235, 235, 235), 2);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            float fxp = ipos;
            g.DrawLine(p, fxp, 135, fxp, FH / 4);
            p.Dispose();

            p = new Pen(Color.FromArgb(200, 235, 235, 235), 2);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            g.DrawLine(p, fxp, FH * 3 / 4, fxp, FH - 100);
            p.Dispose();
            return true;
        }
        if (modeshow == 3)
        {
            p = new Pen(Color.FromArgb(200, 235, 235, 235), 2);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            // Mode 3 always splits at the exact middle. W/2 is an integer division done before the
            // conversion to float.
            float fxp = W / 2;
            g.DrawLine(p, fxp, 135, fxp, FH - 100);
            p.Dispose();
            return true;
        }
        // Other modes draw nothing and report false.
        return false;
    }

    // calcule les limites de déplacement de la ligne de séparation centrale
    static internal bool MaJpos12(int W, int x)
    {
        // The split only moves in modes 4 and 5, and only while updatepos12 is set; otherwise
        // pos12 is left as is and false is returned.
        if (W <= 0) return false;
        if (modeshow < 4) return false;
        if (modeshow > 5) return false;
        if (updatepos12)
        {
            // The split is kept between 10% and 90% of the width. For example, x 50 on a width of
            // 1000 gives 0.05, which is raised to 0.1.
            pos12 = (double)x / (double)W;
            if (pos12 < 0.1) pos12 = 0.1;
            if (pos12 > 0.9) pos12 = 0.9;
            return true;
        }
        return false;
    }

    // retourne la position X corrigée de la souris sur la zone d'affichage
    static internal int GraphicCorrectMouseX(int GraphicNb)
    {
        // Returns MouseX relative to the left edge of the pane for graphic GraphicNb. Example:
        // mode 4, WPB 800, pos12 0.5 and MouseX 500 give 500-400 = 100 for graphic 2.
        int ipos = (int)(WPB * pos12);

        if (modeshow == 3) {
            if (GraphicNb == 1) return MouseX;
            else return MouseX - WPB  / 2;
        }
        if (modeshow == 4)
        {
            if (GraphicNb == 1) return MouseX;
            if (Graphicmodeshow45likeimage) return MouseX;
            return MouseX - ipos;
        }
        // In mode 5 graphic 1 lies to the right of the split, so graphic 1 is the one that is
        // shifted.
        if (modeshow == 5)
        {
            if (GraphicNb == 1)
            {
                if (Graphicmodeshow45likeimage) return MouseX;
                return MouseX - ipos;
            }
            // Graphic 2 in mode 5, and every graphic in other modes, use the raw MouseX.
            return MouseX;
        }
        return MouseX;
    }

    // permet à SetProgBar() ( dans la GUI) de passer en 16 bits pour la phase d'interpolation des images minimisées pour affichage
    static internal bool InterpolationCubicToShowINE()
    {
        // Both overloads call InterpolationToShowINE twice and return only the second result.
        InterpolationToShowINE();
        return InterpolationToShowINE();
    }
    
    // permet à SetProgBar() ( dans la GUI) de passer en 16 bits pour la phase d'interpolation des images minimisées pour affichage
    static internal unsafe bool InterpolationCubicToShowINE(F2UC* IMR, F2UC* IMG, F2UC* IMB)
    {
        InterpolationToShowINE(IMR, IMG, IMB);
        return InterpolationToShowINE(IMR, IMG, IMB);
    }

    // calcule le zoom afin que l'image tienne bien dans la zone d'affichage
    static internal bool ScaleToFitINE(int _WPB, int _HPB, bool keepaspectratio)
    {
        int HIM;
        int WIM;
        // The current height-to-width zoom ratio is captured before scale changes. With
        // keepaspectratio false it becomes 1, so the result is always square-pixel.
        double keepaspectscale = scaleh / scale;
        int _WPBmod;


        if (!keepaspectratio) keepaspectscale = 1; // on prend le rapport de forme de départ
        WIM = WIM0; HIM = HIM0;
        _WPBmod = _WPB;
        // Mode 2 fits the second image. Modes 3 and above fit the larger width and the larger
        // height of the two images. Mode 3 also halves the available width, since each image gets
        // half of the display.
        if (modeshow == 2)
        {
            WIM = WIM1; HIM = HIM1;
        }
        else if (modeshow ==3)
        {
            WIM = WIM0;
            if (WIM1 > WIM0) WIM = WIM1;
            HIM = HIM0;
            if (HIM1 > HIM0) HIM = HIM1;
            _WPBmod = _WPB/2;
        }
        else if (modeshow >=4)
        {
            WIM = WIM0;
            if (WIM1 > WIM0) WIM = WIM1;
            HIM = HIM0;
            if (HIM1 > HIM0) HIM = HIM1;
        }
        HIM = (int)(HIM * keepaspectscale);
        float temp;
        float scl;

        temp = WIM;
        // Fits the image into 75% of the area on both axes and keeps the smaller scale. Example:
        // an 800x600 area and a 400x400 image give 600/400 = 1.5 and 450/400 = 1.125, so the scale
        // is 1.125.
        float xscale = (int)(_WPBmod * 0.75) / temp;
        temp = HIM;
        float yscale = (int)(_HPB * 0.75) / temp;
        scl = xscale;
        if (yscale < xscale)
            scl = yscale;
        // The result is then clamped to [scaleMIN, scaleMAX], so a very small or very large image
        // may not fill exactly 75%.
        if (scl < scaleMIN)
            scl = (float)scaleMIN;
        if (scl > scaleMAX)
            scl = (float)scaleMAX;
        // Centres the scaled image in the area, or in the half-width pane in mode 3. The example
        // above gives decalX (800-450)/2 = 175 and decalY (600-450)/2 = 75.
        decalX = (_WPBmod - WIM * scl) * 0.5;
        decalY = (_HPB - HIM * scl) * 0.5;
        scale = scl;
        scaleh = scl * keepaspectscale;

        return true;

    }

    // calcule le zoom d'une image à "1"
    static internal bool ScaleToOneINE(int _WPB, int _HPB, bool keepaspectratio)
    {
        int HIM;
        int WIM;
        // Uses the same image and pane selection by modeshow as ScaleToFitINE, but fixes scale at
        // 1 instead of fitting.
        double keepaspectscale = scaleh / scale;
        int _WPBmod;

        if (!keepaspectratio) keepaspectscale = 1; // on prend le rapport de forme de départ

        WIM = WIM0;
        HIM = HIM0;
        _WPBmod = _WPB;
        if (modeshow == 2)
        {
            WIM = WIM1;
            HIM = HIM1;
        }
        else if (modeshow == 3)
        {
            WIM = WIM0;
            if (WIM1 > WIM0) WIM = WIM1;
            HIM = HIM0;
            if (HIM1 > HIM0) HIM = HIM1;
            _WPBmod = _WPB/2;
        }
        else if (modeshow >= 4)
        {
            WIM = WIM0;
            if (WIM1 > WIM0) WIM = WIM1;
            HIM = HIM0;
            if (HIM1 > HIM0) HIM = HIM1;
        }
        // Integer division truncates an odd remainder. A width difference of 401 gives decalX 200.
        decalX = (_WPBmod - WIM) / 2;
        decalY = (_HPB - (int)(HIM * keepaspectscale)) / 2;
        scale = 1;
        // scaleh keeps the captured ratio, so a stretched view stays stretched unless
        // keepaspectratio is false.
        scaleh = keepaspectscale;
        return true;
    }

    // déplace l'image au fil des pas de la séquence d'animation de déplacement
    static internal bool ComputeImageMove(bool MaJ)
    {
        if (ImageMove == true)
        {
            // With MaJ true the velocity is the mouse movement since the last update, and the old
            // position is reset. With MaJ false the last velocity is reused, so the image keeps
            // drifting after the mouse stops.
            if (MaJ == true)
            {
                vX = MouseX - MouseXold;
                vY = MouseY - MouseYold;
                MouseXold = MouseX;
                MouseYold = MouseY;
            }
            decalX += vX;
            decalY += vY;
            return true;
        }
        return false;
    }

    // suit les pas de l'animation de recentrage de l'image
    static internal double CorrectionZoom(double Scale)
    {
        // The result is a cubic in Scale-1 equal to 1 at Scale 1. Above 1 it is
        // 1-0.001296*(Scale-1)^3, for example about 0.9987 at 2. At or below 1 it is
        // 1-9*(Scale-1)^3, for example 2.125 at 0.5.
        double Corrector;
        if (Scale > 1)
        {
            double ut = Scale * 0.036 - 0.036;
            double ut1 = ut / 0.036;
            Corrector = 1 - ((ut1 * ut1) * (ut * 0.036));
        }
        else
        {
            double ut = Scale * 3 - 3;
            double ut1 = ut / 3;
            Corrector = 1 - ((ut1 * ut1) * (ut * 3));
        }
        return Corrector;
    }

    // calcule et suit les pas de l'animation de calcul de zoom
    static internal bool ComputeImageScale(int FW, int FH)
    {
        if (ImageScale == true)
        {
            // Finds the image point under the cursor before the zoom changes. In mode 3 a cursor
            // in the right half is first taken relative to that half.
            double fxO = (MouseX - decalX - 0.5) / scale;
            double fyO = (MouseY - decalY - 0.5) / scaleh;
            if (modeshow == 3)
            {
                int ipos = FW / 2;
                if (MouseX > ipos)
                {
                    fxO = (MouseX - ipos - decalX - 0.5) / scale;
                }
            }
            bool keepaspect = false;
            double keepaspectscale = 1;
            // Equal velocities on both axes are treated as an aspect-locked zoom. The current
            // scale/scaleh ratio is saved so that scaleh can be derived from scale afterwards.
            if (vscale == vscaleh)
            {
                keepaspect = true;
                keepaspectscale = scale / scaleh;
            }
            // The damping factor is CorrectionZoom of 1/scale. When zoomed in, for example at
            // scale 2, the argument is 0.5 and the step is multiplied by 2.125.
            if (ImageScaleCorrection) vscale = CorrectionZoom(1 / scale) * vscale;
            // Trims vscale so that scale minus the step stays within [scaleMIN, scaleMAX].
            // Reaching a bound lands exactly on it, and a scale already outside a bound is not
            // pushed further out.
            if (scale - vscale <= scaleMIN)
            {
                vscale = scale - scaleMIN;
                if (vscale < 0) vscale = 0;
            }
            if (scale - vscale >= scaleMAX)
            {
                vscale = scale - scaleMAX;
                if (vscale > 0) vscale = 0;
            }
            scale -= vscale;

            if (keepaspect)
            {
                // In the locked case scaleh and vscaleh follow scale through the saved ratio and
                // are not clamped separately.
                scaleh = scale / keepaspectscale;
                vscaleh = vscale / keepaspectscale;
            }
            else
            {
                if (ImageScaleCorrection) vscaleh = CorrectionZoom(1 / scaleh) * vscaleh;

                if (scaleh - vscaleh <= scaleMIN)
                {
                    vscaleh = scaleh - scaleMIN;
                    if (vscaleh < 0) vscaleh = 0;
                }
                if (scaleh - vscaleh >= scaleMAX)
                {
                    vscaleh = scaleh - scaleMAX;
                    if (vscaleh > 0) vscaleh = 0;
                }
                scaleh -= vscaleh;
            }
            // Moving decal by vscale*fxO keeps the image point under the cursor fixed. Screen x =
            // fxO*scale+decalX, so with scale 2, vscale 0.5 and fxO 100 the product drops by 50
            // while decalX rises by 50. This anchoring is skipped in mode 2 when
            // MemHeaderModulesStopMouseScale is set.
            if ((MemHeaderModulesStopMouseScale == false) || (modeshow != 2))
            {
                decalX += vscale*fxO;
                decalY += vscaleh*fyO;
            }

            return true;
        }
        return false;
    }

    static internal int XLimitOnGraphic1()
    {
        // Returns the signed x offset of graphic 1's pane for each modeshow. Example: in mode 4
        // with WPB 800 and pos12 0.25 this gives -200, and XLimitOnGraphic2 gives +200.
        if (modeshow == 1)
            return 0;
        if (modeshow == 2)
            return WPB;
        if (modeshow == 3)
        {
            return -WPB / 2;
        }
        if (modeshow == 4)
        {
            // When Graphicmodeshow45likeimage is set, modes 4 and 5 return 0, as in the
            // single-view modes.
            if (Graphicmodeshow45likeimage) return 0;
            int ipos = (int)(WPB * pos12);
            return -ipos;
        }
        if (modeshow == 5)
        {
            if (Graphicmodeshow45likeimage) return 0;
            int ipos = (int)(WPB * pos12);
            return ipos;
        }
        if (modeshow == 6)
            return 0;
        // Any mode outside 1–6 falls back to WPB.
        return WPB;
    }

    static internal int XLimitOnGraphic2()
    {
        // Mirror of XLimitOnGraphic1 for graphic 2: the signs are swapped in modes 3–5, and modes
        // 1 and 2 exchange 0 and WPB.
        if (modeshow == 1)
            return WPB;
        if (modeshow == 2)
            return 0;
        if (modeshow == 3)
        {
            return WPB / 2;
        }
        if (modeshow == 4)
        {
            if (Graphicmodeshow45likeimage) return 0;
            int ipos = (int)(WPB * pos12);
            return ipos;
        }
        if (modeshow == 5)
        {
            if (Graphicmodeshow45likeimage) return 0;
            int ipos = (int)(WPB * pos12);
            return -ipos;
        }
        if (modeshow == 6)
            return 0;
        return WPB;
    }

    static internal int XLimitOnGraphic()
    {
        // Chooses the offset by which data sets have code 103. If both do the result is 0, if only
        // one does its own offset is used, and if neither does the result is WPB.
        if (TypeData0 == 103)
        {
            if (TypeData1 == 103) return 0;
            return XLimitOnGraphic1();
        }
        if (TypeData1 == 103)
        {
            return XLimitOnGraphic2();
        }
        return WPB;
    }

    static internal bool MouseIsOnGraphic(int GraphicNb)
    {
        bool IsGraphic1 = false;
        if (GraphicNb == 1) IsGraphic1 = true;

        // Modes 1 and 2 show a single data set, so only graphic 1 or only graphic 2 can be under
        // the mouse.
        if (modeshow == 1)
            return IsGraphic1;
        if (modeshow == 2)
            return !IsGraphic1;
        if (modeshow == 3)
        {
            // A cursor exactly on the split line counts as the left pane.
            if (MouseX <= WPB / 2)
                return IsGraphic1;
            return !IsGraphic1;
        }
        if (modeshow == 4)
        {
            if (Graphicmodeshow45likeimage) return true;
            int ipos = (int)(WPB * pos12);
            if (MouseX <= ipos)
                return IsGraphic1;
            return !IsGraphic1;
        }
        // Mode 5 swaps the sides, so graphic 1 is the pane right of the split.
        if (modeshow == 5)
        {
            if (Graphicmodeshow45likeimage) return true;
            int ipos = (int)(WPB * pos12);
            if (MouseX <= ipos)
                return !IsGraphic1;
            return IsGraphic1;
        }
        // Mode 6, and modes 4 and 5 with Graphicmodeshow45likeimage set, report true for both
        // graphics. Unknown modes report only graphic 2.
        if (modeshow == 6)
            return true;
        return !IsGraphic1;
    }

    /// <summary>
    /// Same side rules as MouseIsOnGraphic, applied to a given x instead of MouseX.
    /// </summary>
    static internal bool XIsOnGraphic(int posX, int GraphicNb)
    {
        bool IsGraphic1 = false;
        if (GraphicNb == 1) IsGraphic1 = true;

        if (modeshow == 1)
            return IsGraphic1;
        if (modeshow == 2)
            return !IsGraphic1;
        if (modeshow == 3)
        {
            if (posX <= WPB / 2)
                return IsGraphic1;
            return !IsGraphic1;
        }
        if (modeshow == 4)
        {
            if (Graphicmodeshow45likeimage) return true;
            int ipos = (int)(WPB * pos12);
            if (posX <= ipos)
                return IsGraphic1;
            return !IsGraphic1;
        }
        if (modeshow == 5)
        {
            if (Graphicmodeshow45likeimage) return true;
            int ipos = (int)(WPB * pos12);
            if (posX <= ipos)
                return !IsGraphic1;
            return IsGraphic1;
        }
        if (modeshow == 6)
            return true;
        return !IsGraphic1;
    }

    static internal bool GraphicData0MouseOn()
    {
        // False whenever the first data set's type is not 103; otherwise the result depends only
        // on the pane layout.
        if (TypeData0 == 103) return MouseIsOnGraphic(1);
        return false;
    }

    static internal bool GraphicData1MouseOn()
    {
        // Same test as GraphicData0MouseOn, for the second data set and graphic 2.
        if (TypeData1 == 103) return MouseIsOnGraphic(2);
        return false;
    }
}
