/*
 * Supplies the display side of the module: a helper that switches a Graphics to high-quality
 * rendering, a bitmap clearer, default-argument overloads that forward to fuller plot and line
 * methods, a cubic zoom-speed correction, a curve loader that picks a reader by file extension,
 * resets for two GUI position values, and a long run of bilingual label and message getters. Every
 * text getter reads the shared Langue field at call time, so a change to Langue shows on the next
 * call without any cache. The forwarding overloads hold no logic of their own. Drawing and line
 * storage happen in the methods they call once the defaults are filled in.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

using Bitmap = System.Drawing.Bitmap;
using Point = System.Drawing.Point;

internal partial class Module1
{
    #region interfaceDraw
    /// <summary>
    /// Sets three rendering modes on the caller's Graphics and returns that same instance, so the
    /// call can be chained. It neither creates nor disposes the object, which stays with the
    /// caller.
    /// </summary>
    internal static Graphics DoHighQualityGraphics(Graphics g)
    {
        // HighQualityBicubic governs image scaling drawn through this Graphics, ClearTypeGridFit
        // governs text, and HighQuality smoothing governs lines and curves.
        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        return g;
    }

    /// <summary>
    /// Paints the whole bitmap white and reports true. When either dimension is zero it returns
    /// false without drawing anything.
    /// </summary>
    internal unsafe static bool ClearPlot(PtS* a, Bitmap pb)
    {
        int W, H;

        W = pb.Width;
        H = pb.Height;
        // A zero width or a zero height skips the fill entirely and yields false.
        if (W != 0 && H != 0)
        {
            // The Graphics and the brush are created on each call and disposed right after the
            // fill, so no drawing state is held between calls.
            Graphics g = Graphics.FromImage(pb);
            SolidBrush sb = new SolidBrush(Color.White);
            g.FillRectangle(sb, 0, 0, W, H);
            sb.Dispose();
            g.Dispose();
            return true;
        }
        else
            return false;
    }
    internal unsafe static void ddx(PtS* a, Bitmap pb)
    {
    }
    /// <summary>
    /// Uses black and 2.0 as the defaults for the fuller DrawPlotCurve overload.
    /// </summary>
    internal unsafe static bool DrawPlotCurve(PtS* a, Bitmap pb, std.bm* _x, std.bm* _y)
    {
        Color col = Color.Black;
        return Module1.DrawPlotCurve(a, pb, col, 2.0, _x, _y);
    }
    /// <summary>
    /// Uses black and 2.0 as the defaults for the fuller DrawPlotXline overload.
    /// </summary>
    internal unsafe static bool DrawPlotXline(PtS* a, Bitmap pb, double x)
    {
        Color col = Color.Black;
        return Module1.DrawPlotXline(a, pb, col, 2.0, x);
    }

    /// <summary>
    /// Maps a zoom scale to a speed factor with two cubic branches that meet at Scale = 1, where
    /// both give exactly 1. Each branch reduces to 1 - k*k*(Scale - 1)^3, with k = 3 for Scale at
    /// or below 1 and k = 0.036 above it.
    /// </summary>
    internal static double SpeedZoomCorr(double Scale)
    {
        double m, a;
        // HyperScale is a local constant, so the branch at or below 1 always uses k = 3.
        double HyperScale = 3.0;

        if (Scale <= 1.0)
        {
            // Worked: Scale 0.5 gives m = -1.5, (m/3)^2 = 0.25 and m*3 = -4.5, so a = 1 + 1.125 =
            // 2.125. Scale 0 gives a = 10. Scales under 1 therefore raise the factor above 1, and
            // steeply.
            m = Scale * HyperScale - HyperScale;
            a = 1.0 - ((m / HyperScale) * (m / HyperScale)) * (m * HyperScale);
        }
        else
        {
            // Above 1 the curve falls slowly. Scale 2 gives m = 0.036 and a = 1 - 0.001296 =
            // 0.998704. The result crosses zero near Scale 10.17, so Scale 11 gives -0.296.
            m = Scale * 0.036 - 0.036;
            a = 1.0 - ((m / 0.036) * (m / 0.036)) * (m * 0.036);
        }
        return a;
    }

    /// <summary>
    /// Forwards to the ten-argument AddPlotXline with -1.0 in the double slot after xitv. Every
    /// other argument passes through unchanged and in the same order.
    /// </summary>
    internal unsafe static bool AddPlotXline(PtS* a, double x, double xitv, int tpen, Color col, String Id, string Name, int type, bool lockifexpert)
    {
        return Module1.AddPlotXline(a, x, xitv, -1.0, tpen, col, Id, Name, type, lockifexpert);
    }
    /// <summary>
    /// With no xitv given, both double slots after x are filled with -1.0 before forwarding to the
    /// same ten-argument overload.
    /// </summary>
    internal unsafe static bool AddPlotXline(PtS* a, double x, int tpen, Color col, String Id, string Name, int type, bool lockifexpert)
    {
        return Module1.AddPlotXline(a, x, -1.0, -1.0, tpen, col, Id, Name, type, lockifexpert);
    }

    /// <summary>
    /// Only forwards to DrawPlot with the same arguments.
    /// </summary>
    internal unsafe static void TracePlot(PtS* a, Bitmap pbTrace)
    {
        DrawPlot(a, pbTrace);
    }
    #endregion
    /// <summary>
    /// Chooses a loader from the extension of fn. The match ignores case because the extension is
    /// lowercased first. Any other extension, or none at all, returns false without opening the
    /// file.
    /// </summary>
    internal unsafe static bool LoadCurve(PtS* a, String fn)
    {
        // Path.GetExtension keeps the leading dot and returns an empty string when fn has no
        // extension. A null fn yields null, and the ToLower call below then throws, so fn must not
        // be null.
        String ext = Path.GetExtension(fn);
        ext = ext.ToLower();
        // ".cur" goes to the three-argument LoadCurve overload with false, not back into this
        // method.
        if (ext == ".cur")
            return LoadCurve(a, fn, false);
        else if (ext == ".csv")
            return LoadCurveCSV(a, fn);

        // Reached only when the extension is neither ".cur" nor ".csv".
        return false;
    }

    /// <summary>
    /// Restores the module position to its stored base value, GUIModulePosY0.
    /// ResetGUIHeaderModulesPosY does the same for the header position, and neither reset touches
    /// the other value.
    /// </summary>
    internal static void ResetGUIModulePosY()
    {
        GUIModulePosY = GUIModulePosY0;
    }
    internal static void ResetGUIHeaderModulesPosY()
    {
        GUIHeaderModulesPosY = GUIHeaderModulesPosY0;
    }

    internal static String GetGUITextVersionText()
    {
        return "plug im! release 20231023";
    }

    /// <summary>
    /// Each text getter returns English when Langue equals 2 and French for any other value, zero
    /// included. Getters ending in Text give short control labels, and those ending in Desc give a
    /// longer sentence for the same control.
    /// </summary>
    internal static String GetGUIButOuvrirText()
    {
        if (Langue == 2) return "Open";
        else return "Ouvrir";
    }
    internal static String GetGUIButOuvrirDesc()
    {
        if (Langue == 2) return "Open a file.";
        else return "Ouvrir un fichier.";
    }
    internal static String GetGUIButSauverText()
    {
        if (Langue == 2) return "Save";
        else return "Sauver";
    }
    internal static String GetGUIButSauverDesc()
    {
        if (Langue == 2) return "Save a file.";
        else return "Sauvegarder un fichier.";
    }
    internal static String GetGUIButStartText()
    {
        if (Langue == 2) return "Start !";
        else return "Demarrer !";
    }
    internal static String GetGUIButStartDesc()
    {
        if (Langue == 2) return "Open a file.";
        else return "Ouvrir un fichier.";
    }
    internal static String GetGUIButExportText()
    {
        // Both branches return the same word, so this result does not depend on Langue.
        if (Langue == 2) return "Export";
        else return "Export";
    }
    internal static String GetGUIButExportDesc()
    {
        if (Langue == 2) return "Export results file";
        else return "Export d'un fichier resultats.";
    }

    internal static String GetGUITextBusyText()
    {
        if (Langue == 2) return "Busy...";
        else return "Attente...";
    }
    internal static String GetGUITextFonctionText()
    {
        if (Langue == 2) return "Plugins list";
        else return "Liste modules";
    }
    internal static String GetGUITextFonctionDesc()
    {
        if (Langue == 2) return "Selection of a plugin in the list below.";
        else return "Selection d'un module dans la liste plus bas.";
    }

    /// <summary>
    /// select picks the message: 2 for a tif image, 3 for fda and 4 for a signal. Any other value,
    /// including 0, 1 and negatives, gives the generic image message.
    /// </summary>
    internal static String GetGUITextMessageText(int select)
    {
        // Without braces each else pairs with the nearest if. The last else is therefore the
        // French branch of the default case, not a separate path.
        if(select==2)
            if (Langue == 2) return "Image tif loaded!";
            else return "Image tif chargee!";
        else if(select==3)
            if (Langue == 2) return "Image fda loaded!";
            else return "Image fda chargee!";
        else if(select==4)
            if (Langue == 2) return "Signal loaded!";
            else return "Signal charge!";
        else
            if (Langue == 2) return "Image loaded!";
        else return "Image chargee!";
    }

    internal static String GetGUINudPlan3DText()
    {
        if (Langue == 2) return "Plane";
        else return "Plan";
    }
    internal static String GetGUINudPlan3DDesc()
    {
        if (Langue == 2) return "Selection of the 3D plane to be displayed.";
        else return "Selection du plan 3D a afficher.";
    }
    /// <summary>
    /// select 1 names the Y axis and 2 the X axis. Every other value falls through to the Z axis.
    /// </summary>
    internal static String GetGUIMstrAxe3DText(int select)
    {
        if (select == 1)
            if (Langue == 2) return "Y axis";
            else return "Axe Y";
        else if (select == 2)
            if (Langue == 2) return "X axis";
            else return "Axe X";
        else
            if (Langue == 2) return "Z axis";
        else return "Axe Z";
    }
    internal static String GetGUIMstrAxe3DDesc()
    {
        if (Langue == 2) return "Choice of axis for 3D display.";
        else return "Choix de l'axe pour affichage 3D.";
    }

    /// <summary>
    /// The label ends with a space after the colon, so a directory string can be appended to it
    /// directly.
    /// </summary>
    internal static String GetGUIMstrOuvrirDesc()
    {
        if (Langue == 2) return "Current directory : ";
        else return "Dossier courant : ";
    }
    internal static String GetGUIMstrLUTDesc()
    {
        if (Langue == 2) return "Color LUT selection (right clicks on buttons to show/hide definition of limits).";
        else return "Selection de la table de couleurs (cliques droits sur les boutons pour afficher/cacher la definition des limites).";
    }
    internal static String GetGUINudLUTvalminText()
    {
        if (Langue == 2) return "Min";
        else return "Min";
    }
    internal static String GetGUINudLUTvalminDesc()
    {
        if (Langue == 2) return "Define minimum limit of Color LUT.";
        else return "Definit la limite inferieure de la table de couleurs";
    }
    internal static String GetGUINudLUTvalmaxText()
    {
        if (Langue == 2) return "Max";
        else return "Max";
    }
    internal static String GetGUINudLUTvalmaxDesc()
    {
        if (Langue == 2) return "Define maximum limit of Color LUT.";
        else return "Definit la limite superieure de la table de couleurs";
    }
    internal static String GetGUIButVisualisationDesc()
    {
        if (Langue == 2) return "Define visualization limit before or under parameters GUI.";
        else return "Definit la limite de la visualisation avant ou sous l'interface graphique des parametres.";
    }
    internal static String GetGUIButLimitParamModuleHautDesc()
    {
        if (Langue == 2) return "Move down parameters.";
        else return "Deplacer les parametres vers le bas.";
    }
    internal static String GetGUIButLimitParamModuleBasDesc()
    {
        if (Langue == 2) return "Move up parameters.";
        else return "Deplacer les parametres vers le haut.";
    }
    internal static String GetGUIButLimitHeaderModulesHautDesc()
    {
        if (Langue == 2) return "Move down plug-in.";
        else return "Deplacer les modules vers le bas.";
    }
    internal static String GetGUIButLimitHeaderModulesBasDesc()
    {
        if (Langue == 2) return "Move up plug-in.";
        else return "Deplacer les modules vers le haut.";
    }

    internal static String GetMessageOpen()
    {
        if (Langue == 2) return "Data loaded!";
        else return "Donnees chargees!";
    }
    internal static String GetMessageSave()
    {
        if (Langue == 2) return "Data saved!";
        else return "Donnees sauvegardees!";
    }
    internal static String GetMessageExport()
    {
        if (Langue == 2) return "Data exported!";
        else return "Donnees exportees!";
    }
    internal static String GetMessageResizeOne()
    {
        if (Langue == 2) return "Resize 1:1!";
        else return "Redimensionnement 1:1!";
    }
    internal static String GetMessageResizeFit()
    {
        if (Langue == 2) return "Resize fit!";
        else return "Redimensionnement plein!";
    }
    internal static String GetMessageHideGUI()
    {
        if (Langue == 2) return "Hide GUI!";
        else return "Interface Cachee!";
    }
    internal static String GetMessageShowGUI()
    {
        if (Langue == 2) return "Show GUI!";
        else return "Interface Affichee!";
    }
    internal static String GetMessageOpenTypeFileUnknown()
    {
        if (Langue == 2) return "Data engaged.";
        else return "Donnees prises en charges.";
    }
    internal static String GetMessageFileIsNotAccessible()
    {
        if (Langue == 2) return "Data inaccessible (check multiple loadings).";
        else return "Donnees non accessibles (verifier ouvetures multiples).";
    }
    internal static String GetMessageExpert()
    {
        if (Langue == 2) return "Expert mode!";
        else return "Mode expert!";
    }
    internal static String GetMessageExpertNormal()
    {
        if (Langue == 2) return "Standard mode";
        else return "Mode standard";
    }
    internal static String GetMessageExecuteFished()
    {
        if (Langue == 2) return "Plug-in process OK!";
        else return "Traitement du module termine!";
    }

    internal static String GetMessagePreviewEnabled()
    {
        if (Langue == 2) return "Preview enabled";
        else return "Previsualisation activee";
    }
    internal static String GetMessagePreviewDisabled()
    {
        if (Langue == 2) return "Preview disabled";
        else return "Previsualisation desactivee";
    }

    internal static String GetGUINudMixText()
    {
        if (Langue == 2) return "Opacity";
        else return "Opacite";
    }
    internal static String GetGUINudMixDesc()
    {
        if (Langue == 2) return "Define opacity in mix mode.";
        else return "Definit l'opacite en mode mix.";
    }      
    internal static String GetGUINudDrawOnPBSketchSizeText()
    {
        if (Langue == 2) return "Size";
        else return "Taille";
    }
    internal static String GetGUINudDrawOnPBSketchSizeDesc()
    {
        if (Langue == 2) return "Pen size.";
        else return "Taille du stylo.";
    }
    internal static String GetGUIMstrDrawOnPBSketchDesc()
    {
        if (Langue == 2) return "Markers (E = erase).";
        else return "Marqueurs (E = effacer).";
    }
    internal static String GetGUIBoolDrawOnPBSketchText()
    {
        if (Langue == 2) return "Hide";
        else return "Cacher";
    }
    internal static String GetGUIBoolDrawOnPBSketchDesc()
    {
        if (Langue == 2) return "Hide drawing.";
        else return "Cacher le dessin.";
    }

    static internal String GetGUIButBackFonctionText()
    {
        if (Langue == 2) return "Back";
        else return "Retour";
    }
    static internal String GetGUIButBackFonctionDesc()
    {
        if (Langue == 2) return "Back to plug-ins selection.";
        else return "Retour a la selection de modules.";
    }
    static internal String GetGUIButDefaultParamDesc()
    {
        if (Langue == 2) return "Get default parameters.";
        else return "Retrouver les parametres pas defaut.";
    }
    static internal String GetGUIButInstallPluginDesc()
    {
        if (Langue == 2) return "Install or update a plugin.";
        else return "Intaller ou mettre à jour un module.";
    }
    static internal String GetGUIButExecuteText()
    {
        if (Langue == 2) return "Execute";
        else return "Executer";
    }
    static internal String GetGUIButExecuteAcceptText()
    {
        if (Langue == 2) return "Accept";
        else return "Accepter";
    }
    static internal String GetGUIButExecuteDesc()
    {
        if (Langue == 2) return "Execute current plug-in.";
        else return "Exectuer le module en cours.";
    }

    static internal String GetGUIButLaunchBatchModeText()
    {
        if (Langue == 2) return "Launch";
        else return "Lancer";
    }
    static internal String GetGUIButLaunchBatchModeDesc()
    {
        if (Langue == 2) return "Launch batch processing.";
        else return "Lancer le traitement par lot.";
    }

    /// <summary>
    /// The Stop pair here and the Exit pair, whose getters end in 2, are two separate label and
    /// description sets for batch processing.
    /// </summary>
    static internal String GetGUIButStopBatchModeText()
    {
        if (Langue == 2) return "Stop";
        else return "Stop";
    }
    static internal String GetGUIButStopBatchModeDesc()
    {
        if (Langue == 2) return "Stop batch processing.";
        else return "Arreter le traitement par lot.";
    }

    static internal String GetGUIButStopBatchModeText2()
    {
        if (Langue == 2) return "Exit";
        else return "Sortir";
    }
    static internal String GetGUIButStopBatchModeDesc2()
    {
        if (Langue == 2) return "Exit batch processing.";
        else return "Sortir du traitement par lot.";
    }
    static internal String GetGUIBoolExpertText()
    {
        if (Langue == 2) return "Expert";
        else return "Expert";
    }
    static internal String GetGUIBoolExpertDesc()
    {
        if (Langue == 2) return "Expert mode.";
        else return "Mode expert.";
    }
    static internal String GetGUIBoolPreviewText()
    {
        if (Langue == 2) return "Preview";
        else return "Preview";
    }
    static internal String GetGUIBoolPreviewDesc()
    {
        if (Langue == 2) return "Show preview.";
        else return "Afficher la previsualisation.";
    }
    static internal String GetGUIBoolHelpText()
    {
        if (Langue == 2) return "Help";
        else return "Aide";
    }
    static internal String GetGUIBoolHelpDesc()
    {
        if (Langue == 2) return "Show help.";
        else return "Afficher l'aide.";
    }
    static internal String GetGUIBool2D3DAxisText()
    {
        if (Langue == 2) return "Axis";
        else return "Axes";
    }
    static internal String GetGUIBool2D3DAxisDesc()
    {
        if (Langue == 2) return "Show axis for images and volumes.";
        else return "Afficher des axes pour les images ou les volumes.";
    }
    static internal String GetGUIBoolLockARText()
    {
        if (Langue == 2) return "Lock AR";
        else return "Lock AR";
    }
    static internal String GetGUIBoolLockARDesc()
    {
        if (Langue == 2) return "Lock aspect ratio.";
        else return "Bloquer le ration d'aspect.";
    }

    static internal String GetGUIBoolAutoDynText()
    {
        if (Langue == 2) return "Auto DYN";
        else return "Auto DYN";
    }
    static internal String GetGUIBoolAutoDynDesc()
    {
        if (Langue == 2) return "Automatic adaptation of visualization dynamics.";
        else return "Adaption automatique de la dynamique de visualisation.";
    }
    /// <summary>
    /// The 0 to 0.5 range appears only in the description text. Nothing in these getters checks a
    /// value against it.
    /// </summary>
    static internal String GetGUINudvalAutoDynText()
    {
        if (Langue == 2) return "Over.";
        else return "Satu.";
    }
    static internal String GetGUINudvalAutoDynDesc()
    {
        if (Langue == 2) return "Overshoot, between 0 and 0.5.";
        else return "Depassement, entre 0 et 0.5.";
    }

    static internal String GetGUIBoolHQDownScaleText()
    {
        if (Langue == 2) return "HQ DownScale";
        else return "HQ DownScale";
    }
    static internal String GetGUIBoolHQDownScaleDesc()
    {
        if (Langue == 2) return "High quality downscaling. Caution: time consuming operation.";
        else return "Reduction d'echelle de haute qualite. Attention : operation longue.";
    }
    static internal String GetGUIBoolHQUpScaleText()
    {
        if (Langue == 2) return "HQ scale";
        else return "HQ scale";
    }
    static internal String GetGUIBoolHQUpScaleDesc()
    {
        if (Langue == 2) return "High quality scaling.";
        else return "Mise à l'echelle de haute qualite.";
    }

    static internal String GetGUIBoolUnitinPixelText()
    {
        if (Langue == 2) return "Unit px";
        else return "Unité px";
    }
    static internal String GetGUIBoolUnitinPixelDesc()
    {
        if (Langue == 2) return "Show unit in pixels.";
        else return "Afficher les unités en pixels.";
    }

    static internal String GetGUIMstrHelpStepDesc()
    {
        if (Langue == 2) return "Navigate through help steps.";
        else return "Se déplacer dans les différentes étapes de l'aide.";
    }
    static internal String GetGUIHelpTitleDesc()
    {
        if (Langue == 2) return "Help theme.";
        else return "Theme de l'aide.";
    }
    static internal String GetGUIHelpLoadDefaultDesc()
    {
        if (Langue == 2) return "Load default file and set to default parameters.";
        else return "Charger un fichier d'exemple et mettre les parametres par defaut.";
    }

    /// <summary>
    /// Shortens a directory string for display. Under 35 characters it comes back unchanged;
    /// otherwise the first 8 characters, "..." and the last 20 characters are joined into a
    /// 31-character string. A null dir throws on the Length read.
    /// </summary>
    static internal String CreateFormatDirMstr(String dir)
    {
        if (dir.Length < 35)
            return dir;
        else
        {
            // A length of at least 35 keeps both substrings in range. Worked: a 40-character path
            // keeps characters 0 to 7 and 20 to 39, dropping the 12 characters in between.
            String a = dir.Substring(0, 8);
            a = a + "...";
            return a + dir.Substring(dir.Length - 20, 20);
        }
    }
}
