/*
 * Reads and writes module parameter sets as XML PAR files, and builds and lays out the on-screen
 * controls that edit those parameters. Saving builds one document: each PARAMMODULEOBJ writes its
 * own elements, the header fields are then prepended under Root, and the file is written as
 * indented UTF-8. Loading parses a file and hands the document back to each non-hidden parameter
 * object, which reads its own value. On the GUI side, InitModuleTRGUI creates one control per
 * parameter from its Type string, and UpdatePos* stacks the controls in a column. Values move
 * between controls and parameters by matching Id in both directions, through UpdateFromGUI and
 * UpdateModuleTRGUI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using System.Xml;
using System.Globalization;
using System.Threading;

using Microsoft.Win32;
using Shell32;


internal unsafe partial class Module1
{
    #region   +++++++++++++++++XML  PARAMETRES+++++++++++++++++++++++


    #region  +++++++++++++SAVE++++++++++++++

    /// <summary>
    /// Starts a fresh document with the XML declaration and an empty Root, then lets each parameter
    /// object append its own content, passing MemHeaderModulesForceDecimalDotPAR through to it. It
    /// must run on an empty document before the header overload, which prepends into Root. It
    /// always returns true; exceptions from the parameter objects propagate to the caller.
    /// </summary>
    internal static bool SaveToPARXML(List<PARAMMODULEOBJ> tPOBJ, ref XmlDocument doc)
    {
        //Header;
        XmlDeclaration xmldecl;
        xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", "");

        XmlElement rootElement = doc.CreateElement("Root");

        // On an empty document DocumentElement is null, so InsertBefore with a null reference node
        // adds the declaration as the only child, which keeps it ahead of the Root appended next.
        doc.InsertBefore(xmldecl, doc.DocumentElement);
        doc.AppendChild(rootElement);

        for (int i = 0; i < tPOBJ.Count; i++)
        {
            tPOBJ[i].SaveToPARXML(ref doc, MemHeaderModulesForceDecimalDotPAR);
        }
      
        return true;
    }
    /// <summary>
    /// Writes each header field as an element of the form Tag Value="..." directly under Root. Any
    /// exception returns false, but elements prepended before the failure stay in the document.
    /// </summary>
    internal static bool SaveToPARXML(HEADERMODULEOBJ head, ref XmlDocument doc)
    {
        try
        {
            ///////////////////////////////////
            //
            //     Commun
            //
            ///////////////////////////////////
            string tag;
            XmlElement _e;
            // Every element is prepended, so the file lists them in reverse of this code order:
            // BatchMode becomes Root's first child, then ZIncr and so on down to IN, followed by
            // the parameter objects' elements. UpdateBatchModeToPARXML depends on BatchMode being
            // first.
            tag = "IN";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.IN);
            doc.DocumentElement.PrependChild(_e);


            tag = "OUT";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.OUT);
            doc.DocumentElement.PrependChild(_e);


           
            tag = "OUTPREV";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.PREV);
            doc.DocumentElement.PrependChild(_e);



            tag = "Time";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.Time);
            doc.DocumentElement.PrependChild(_e);



            tag = "Axe3D";
            _e = doc.CreateElement(tag);
            // ToString() is called with no format provider, so any floating-point value here is
            // formatted under the current culture, for example 0.5 becomes "0,5" under fr-FR;
            // ConvertToDouble accepts either decimal separator.
            _e.SetAttribute("Value", head.Axe3D.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "Plan3D";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.Plan3D.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "FileDir";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.FileDir);
            doc.DocumentElement.PrependChild(_e);

            tag = "FileName";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.FileName);
            doc.DocumentElement.PrependChild(_e);

            tag = "FileNameFull";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.FileNameFull);
            doc.DocumentElement.PrependChild(_e);

            tag = "LUT";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.LUT.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "LUTmin";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.LUTmin.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "LUTmax";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.LUTmax.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "Export";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.FileExport);
            doc.DocumentElement.PrependChild(_e);


            tag = "MaskTXT";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.MASKTXT);
            doc.DocumentElement.PrependChild(_e);

            tag = "MaskFDA";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.MASKFDA);
            doc.DocumentElement.PrependChild(_e);


            tag = "MaskPNG";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.MASKPNG);
            doc.DocumentElement.PrependChild(_e);


            tag = "MaskBMP";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.MASKBMP);
            doc.DocumentElement.PrependChild(_e);


            tag = "Xoffset";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.decalX.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "Yoffset";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.decalY.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "Scale";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.scale.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "ScreenW";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.WPB.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "ScreenH";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.HPB.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "procExecute";
            _e = doc.CreateElement(tag);
            // Booleans are spelled in lowercase here rather than through bool.ToString(), which
            // gives "True" or "False"; UpdateBatchModeToPARXML writes the same lowercase "true".
            string strb = "false";
            if (head.procExecute == true) strb = "true";
            _e.SetAttribute("Value", strb);
            doc.DocumentElement.PrependChild(_e);


            tag = "XName";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.XName);
            doc.DocumentElement.PrependChild(_e);


            tag = "YName";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.YName);
            doc.DocumentElement.PrependChild(_e);


            tag = "ZName";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.ZName);
            doc.DocumentElement.PrependChild(_e);


            tag = "XUnit";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.XUnit);
            doc.DocumentElement.PrependChild(_e);

            tag = "YUnit";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.YUnit);
            doc.DocumentElement.PrependChild(_e);

            tag = "ZUnit";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.ZUnit);
            doc.DocumentElement.PrependChild(_e);



            tag = "XStart";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.XStart.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "YStart";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.YStart.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "ZStart";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.ZStart.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "XIncr";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.XIncr.ToString());
            doc.DocumentElement.PrependChild(_e);


            tag = "YIncr";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.YIncr.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "ZIncr";
            _e = doc.CreateElement(tag);
            _e.SetAttribute("Value", head.ZIncr.ToString());
            doc.DocumentElement.PrependChild(_e);

            tag = "BatchMode";
            _e = doc.CreateElement(tag);
            strb = "false";
            if (head.BatchMode == true) strb = "true";
            _e.SetAttribute("Value", strb);            
            doc.DocumentElement.PrependChild(_e);


        }
        catch (Exception)
        {
            return false;
        }
         
        return true;
    }
    /// <summary>
    /// Builds the whole document in memory, then replaces fn with it. The return values of the two
    /// build steps are ignored, so a header failure still writes whatever was built.
    /// </summary>
    internal static bool SaveToPARXML(List<PARAMMODULEOBJ> tPOBJ, HEADERMODULEOBJ head, string fn)
    {
        XmlDocument doc = null;
        doc = new XmlDocument();
        SaveToPARXML(tPOBJ, ref doc);
        // Order matters: the list overload creates the declaration and Root. The header overload
        // prepends into Root; on a document without Root, DocumentElement is null, the exception
        // is caught, and it returns false.
        SaveToPARXML(head, ref doc);

        FileStream strm = null;
        try
        {
            // The old file is removed first, so from here until the write finishes fn either does
            // not exist or is incomplete.
            if (File.Exists(fn))
            {
                File.Delete(fn);
            }
            strm = new FileStream(fn, FileMode.Create);
            strm.Lock(0, strm.Length);

            XmlWriterSettings settings = new XmlWriterSettings();
            // UTF8Encoding(false) writes no byte-order mark, and Indent puts each element on its
            // own line.
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;

            XmlWriter writer = XmlWriter.Create(strm, settings);
            doc.Save(writer);
            // The writer is flushed before the stream closes, so no buffered output is lost.
            writer.Flush();

            strm.Unlock(0, strm.Length);
            strm.Close();
        }
        catch (Exception)
        {
            // On failure the stream is closed if it was opened and false is returned; a file
            // deleted above is not restored.
            if (strm != null)
            {
                strm.Close();
            }
            return false;
        }
        // Polls FileIsAccessible every 50 ms with no time limit, so true is returned only once
        // that check passes, and the calling thread blocks until it does.
        if (FileIsAccessible(fn) == false)
        {
            while (FileIsAccessible(fn) == false)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        return true;
    }

    #endregion

    #region  +++++++++++++UPDATE FROM XML (READ PARAM FROM XML)

    /// <summary>
    /// Delegates entirely to the parameter object's own reader and returns its result.
    /// </summary>
    internal static bool UpdateFromPARXML(PARAMMODULEOBJ POBJ, XmlDocument doc)
    {

        return POBJ.UpdateFromPARXML(doc);

      
    }

    /// <summary>
    /// Reads every parameter except those of Type "Hide", which keep their in-memory values.
    /// Per-item results are ignored; an exception stops the loop and returns false, leaving earlier
    /// items already updated.
    /// </summary>
    internal static bool UpdateFromPARXML(ref List<PARAMMODULEOBJ> tPOBJ, XmlDocument doc)
    {
        try
        {
            for (int i = 0; i < tPOBJ.Count; i++)
            {
                if (tPOBJ[i].Type != "Hide")
                {
                    tPOBJ[i].UpdateFromPARXML(doc);
                }
            }
        }
        catch (Exception)
        {

            return false;
        }

        return true;
    }

    /// <summary>
    /// A load error such as a missing file or malformed XML returns false before any parameter is
    /// touched.
    /// </summary>
    internal static bool UpdateFromPARXML(ref List<PARAMMODULEOBJ> tPOBJ, string fn)
    {
        XmlDocument doc;

        try
        {
            doc = new XmlDocument();
            doc.Load(fn);
        }
        catch (Exception)
        {
            return false;
        }

        return UpdateFromPARXML(ref tPOBJ, doc);
    }

    #endregion

    /// <summary>
    /// Rewrites an existing PAR file in place for batch runs. It sets BatchMode to "true" and
    /// replaces FileName, FileDir and FileNameFull with the values currently held in
    /// MemFileNameData0, MemDirData0 and MemFileNameFullData0. Any exception returns false.
    /// </summary>
    internal static bool UpdateBatchModeToPARXML(string fn)
    {
      

        XmlDocument doc = new XmlDocument();
        FileStream strm = null;

        try
        {
            doc.Load(fn);

            XmlElement _e = null;

            _e = doc.CreateElement("BatchMode");
            _e.SetAttribute("Value", "true");
            // Replaces Root's first child without checking its name, relying on the prepend order
            // of the header overload of SaveToPARXML, which leaves BatchMode first; a file with a
            // different first element loses that element instead.
            doc.DocumentElement.ReplaceChild(_e, doc.DocumentElement.FirstChild);

            _e = doc.CreateElement("FileName");
            _e.SetAttribute("Value", new string(MemFileNameData0));
            XmlNodeList tl = GetTag(doc, "FileName");
            // ReplaceChild needs tl[0] to be a direct child of Root, which holds for the header
            // elements written by SaveToPARXML.
            doc.DocumentElement.ReplaceChild(_e, tl[0]);

            _e = doc.CreateElement("FileDir");
            _e.SetAttribute("Value", new string(MemDirData0));
            tl = GetTag(doc, "FileDir");
            doc.DocumentElement.ReplaceChild(_e, tl[0]);

            _e = doc.CreateElement("FileNameFull");
            // Only the file-name part is stored, so "dir/run.fda" becomes "run.fda".
            _e.SetAttribute("Value", Path.GetFileName(new string(MemFileNameFullData0)));
            tl = GetTag(doc, "FileNameFull");
            doc.DocumentElement.ReplaceChild(_e, tl[0]);


            // FileMode.Create truncates the file that was just loaded; unlike SaveToPARXML, this
            // path has no lock and no wait for the file to become accessible.
            strm = new FileStream(fn, FileMode.Create);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            settings.Indent = true;

            XmlWriter writer = XmlWriter.Create(strm, settings);
            doc.Save(writer);
            writer.Flush();
            strm.Close();
        }
        catch (Exception)
        {
            if (strm != null)
            {
                strm.Close();
            }
            return false;
        }

        return true;


    }


    #endregion

    #region   ++++++++++++++++INI PARAMETRES+++++++++++++++++++++++

    /// <summary>
    /// Loads fn and hands the parsed document to the XmlDocument overload; a load failure returns
    /// false and leaves tPobj untouched.
    /// </summary>
    internal static bool InitFromINIXML(string fn, ref List<PARAMMODULEOBJ> tPobj)
    {
        XmlDocument doc;

        try
        {
            doc = new XmlDocument();
            doc.Load(fn);
        }
        catch (Exception)
        {
            return false;
        }

        return InitFromINIXML(doc, ref tPobj);
    }



    #endregion

    #region  ++++++++++++++++UPDATE FROM GUI (Genere PARM for SavetoXML)


    /// <summary>
    /// Copies the control's string value into the parameter only when their Ids match, and returns
    /// whether it did.
    /// </summary>
    internal static bool UpdateFromGUI(PARAMMODULEOBJ POBJ, TRGUI gui)
    {
        if (gui.GetId() == POBJ.Id)
        {
            POBJ.Value = gui.GetStringValue();
            return true;
        }
        return false;
    }
 
    internal static bool UpdateFromGUI(List<PARAMMODULEOBJ> tabPOBJ, TRGUI gui)
    {
        bool bRetour = false;

        for (int i = 0; i < tabPOBJ.Count; i++)
        {
            // The call is written before "|| bRetour" so it still runs for every parameter after
            // the first match; the other way round, short-circuiting would skip the rest. Every
            // parameter that shares the control's Id receives the value.
            bRetour = UpdateFromGUI(tabPOBJ[i], gui) || bRetour;
        
        }

        return bRetour;


    }

    internal static bool UpdateFromGUI(List<PARAMMODULEOBJ> tabPOBJ, List<TRGUI> tabgui)
    {
        // An empty parameter list returns false at once, and an empty control list also gives
        // false; otherwise the result is true if any control matched any parameter.
        if (tabPOBJ.Count <= 0)
        {
            return false;
        }

        bool bRetour = false;

        for (int i = 0; i < tabgui.Count; i++)
        {
            bRetour = UpdateFromGUI(tabPOBJ, tabgui[i]) || bRetour;
        }

        return bRetour;
    }


    /// <summary>
    /// Tries the current culture first, without group separators, so "1,5" is not read as 15 where
    /// the comma groups thousands; then fr-FR (comma decimal), then en-EN (dot decimal). With
    /// NumberStyles.Any under fr-FR, "1.5" is not read as 1.5. When all three attempts fail, the
    /// result is 0, so an unparsable string cannot be told apart from "0".
    /// </summary>
    internal static double ConvertToDouble(string A)
    {
        double data=0;

        CultureInfo cultfr;
        CultureInfo cultus;

        cultus = CultureInfo.CreateSpecificCulture("en-EN");
        cultfr = CultureInfo.CreateSpecificCulture("fr-FR");

        if (double.TryParse(A, NumberStyles.Float, CultureInfo.CurrentCulture, out data))
        {
            return data;
        }

        if (double.TryParse(A, NumberStyles.Any, cultfr, out data))
        {
            return data;
        }

        double.TryParse(A, NumberStyles.Any, cultus, out data);

        return data;
    }

    /// <summary>
    /// Passes every parameter to the per-item overload together with GBP, and returns true if any
    /// item returned true. As in UpdateFromGUI, the call comes first so no item is skipped; an
    /// empty list returns false.
    /// </summary>
    internal static bool UpdateXline(PtS* GBP, List<PARAMMODULEOBJ> tabPOBJ)
    {
        if (tabPOBJ.Count <= 0)
        {
            return false;
        }

        bool bRetour = false;

        for (int i = 0; i < tabPOBJ.Count; i++)
        {
            bRetour = UpdateXline(GBP, tabPOBJ[i]) || bRetour;
        }

        return bRetour;

    }



    /// <summary>
    /// This is the reverse direction: each parameter is updated from GBP. A null list returns
    /// false, and an empty list also ends up false because the loop never runs.
    /// </summary>
    internal static bool UpdateFromXline(List<PARAMMODULEOBJ> tabPOBJ, PtS* GBP)
    {

        if (tabPOBJ == null)
        {
            return false;
        }

        bool bRetour = false;

        for (int i = 0; i < tabPOBJ.Count; i++)
        {
            bRetour = UpdateFromXline(tabPOBJ[i], GBP) || bRetour;
        }

        return bRetour;

    }


    #endregion

    #region ++++++++++++++++++ GUI  INSTANCIATION
    /// <summary>
    /// Configures a string-entry control from the parameter: label, a maximum length of 180,
    /// position, description, Id and the PictureBox it uses. It always returns true.
    /// </summary>
    internal static bool InitModuleTRGUISTR(TRGUIStringSelection gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY)
    {
        gui.SetText(POBJ.Name);
        gui.Setlengthmax(180);
        gui.SetX(posX);
        gui.SetY(posY);
        gui.SetcenterscreenX(centerX);
        gui.SetcenterscreenY(centerY);
        gui.SetDesc(POBJ.Desc);
        gui.SetId(POBJ.Id);

        // When NUDXpos is false the control is switched to SetForceMaJAff mode; when it is true
        // the control keeps its own default.
        if (POBJ.NUDXpos == false) gui.SetForceMaJAff(true);
        
        gui.TOUCHMODE = false;
        gui.SetAff(PB);

        // DoACTIONVALCHANGED is cleared only while the initial value is loaded, so whatever that
        // flag gates is not triggered by initialisation itself.
        gui.DoACTIONVALCHANGED = false;
        gui.Init(POBJ.Value);
        gui.DoACTIONVALCHANGED = true;

        return true;
    }
    internal static bool InitModuleTRGUIBOOL(TRGUIBool gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY)
    {
        // The parameter's Name serves both as the control's name and as its displayed text.
        gui.SetName(POBJ.Name);
        gui.SetStr (POBJ.Name);
        gui.SetX(posX);
        gui.SetY(posY);
        gui.SetcenterscreenX(centerX);
        gui.SetcenterscreenY(centerY);
        gui.SetDesc(POBJ.Desc);
        gui.SetId(POBJ.Id);

        gui.DoACTIONVALCHANGED = false;
        gui.SetStringValue(POBJ.Value);
        gui.DoACTIONVALCHANGED = true;


        return true;
    }

    /// <summary>
    /// Splits liste at '|' by scanning from the end, so the parts come out reversed: "a|b|c" gives
    /// [c, b, a]. Empty parts after a '|' are kept ("a||b" gives [b, "", a]), but an empty leading
    /// part is dropped ("|a" gives [a]). An empty string gives an empty list, and TabListStr is
    /// cleared first.
    /// </summary>
    internal static void SeparateStringWithSeparator(string liste, ref List<string> TabListStr)
    {
        string p;        
        int tmp;

        TabListStr.Clear();
        p = liste;
        tmp = p.LastIndexOf('|');

        if (tmp != -1)
        {

            while (tmp != -1)
            {
                if (tmp < p.Length)
                {
                    TabListStr.Add(p.Substring(tmp + 1));
                }
                p = p.Substring(0, tmp);
                tmp = p.LastIndexOf('|');

            }

        }
        // After the loop, p holds the text before the first '|' (or the whole string when there is
        // none), and it is added only if it is non-empty.
        if (p.Length > 0)
        {
            TabListStr.Add(p);
        }

    }

    /// <summary>
    /// Builds a multiple-choice control. MSTRliste and MSTRlistegui are split with the same reverse
    /// '|' scan as SeparateStringWithSeparator, so both arrays come out in reversed order, and
    /// entry i of one pairs with entry i of the other when both strings have the same number of
    /// parts.
    /// </summary>
    internal static bool InitModuleTRGUIMSTR(TRGUIMultiStr gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY)
    {
        string p;
        string a;
        int tmp;


        gui.SetName(POBJ.Name);
        gui.SetText(POBJ.Name);
        gui.Setlengthmax(180);
        gui.SetX(posX);
        gui.SetY(posY);
        gui.SetcenterscreenX(centerX);
        gui.SetcenterscreenY(centerY);
        gui.SetDesc(POBJ.Desc);

        gui.SetId(POBJ.Id);
        gui.SetForceNoSortOrder(POBJ.MSTRForceNoSortOrder);

        List<string> TabListStr = new List<string>();


        p = POBJ.MSTRliste;
        tmp = p.LastIndexOf('|');

        if (tmp != -1)
        {

            while (tmp != -1)
            {
                if (tmp < p.Length)
                {
                    TabListStr.Add(p.Substring(tmp + 1));
                }
                p = p.Substring(0, tmp);
                tmp = p.LastIndexOf('|');

            }

        }
        if (p.Length > 0)
        {
            TabListStr.Add(p);
        }

        List<string> TabListGui = new List<string>();
        a = POBJ.MSTRlistegui;

        tmp = a.LastIndexOf('|');
        if (tmp != -1)
        {
            while (tmp != -1)
            {
                if (tmp < a.Length)
                {
                    TabListGui.Add(a.Substring(tmp + 1));
                }
                a = a.Substring(0, tmp);
                tmp = a.LastIndexOf('|');

            }

        }
        if (a.Length > 0)
        {
            TabListGui.Add(a);
        }

        gui.DoACTIONVALCHANGED = false;
        // The choices must be loaded by Init before SetStringValueInternal selects POBJ.Value
        // among them; both steps run with DoACTIONVALCHANGED cleared.
        gui.Init(TabListStr.ToArray(), TabListGui.ToArray());
        gui.SetStringValueInternal(POBJ.Value);
        gui.DoACTIONVALCHANGED = true;

        return true;
    }




    /// <summary>
    /// Configures a directory or file picker, using the parameter's dialog type and file filter.
    /// </summary>
    internal static bool InitModuleDFSELECT(TRGUIDirFileSelect gui, PARAMMODULEOBJ POBJ, PictureBox PB, int posX, int posY, bool centerX, bool centerY)
    {

        string strtemp;

        gui.SetName(POBJ.Name);
        gui.SetText(POBJ.Name);
        gui.Setlengthmax(180);        
        gui.SetFileDialogType(POBJ.SELECTdialog);
        gui.Setfilter(POBJ.SELECTfilter);
        gui.SetX(posX);
        gui.SetY(posY);
        gui.SetcenterscreenX(centerX);
        gui.SetcenterscreenY(centerY);
        gui.SetDesc(POBJ.Desc);
        gui.SetId(POBJ.Id);


        // For "OpenFile" parameters holding a bare file name (GetDirectoryName returns ""), the
        // text of MemHeaderModulesPathChar is prefixed by plain concatenation and written back
        // into POBJ.Value, so the parameter itself changes: "dir/" plus "lut.txt" gives
        // "dir/lut.txt". No separator is inserted, so the prefix must already end with one.
        if (POBJ.SELECTdialog == "OpenFile" && Path.GetDirectoryName(POBJ.Value) == "")
        {
            
                strtemp = new string(MemHeaderModulesPathChar);
                POBJ.Value = strtemp + POBJ.Value;
               

        }

        gui.DoACTIONVALCHANGED = false;
        gui.SetStringValue(POBJ.Value);
        gui.DoACTIONVALCHANGED = true;

        return true;
    }
    /// <summary>
    /// A hidden parameter gets a plain TRGUI carrying its value, name, description and Id, with
    /// GUIType "Hide" but no position, PictureBox or callback.
    /// </summary>
    internal static bool InitModuleHide(TRGUI gui, PARAMMODULEOBJ POBJ)
    {
    
        gui.SetStringValue(POBJ.Value);
        gui.SetDesc(POBJ.Desc);
        gui.SetName(POBJ.Name);
        gui.SetId(POBJ.Id);
        gui.GUIType = "Hide";

        return true;
    }


    /// <summary>
    /// Chooses the control class from POBJ.Type by exact, case-sensitive comparison; any other type
    /// returns null. Every control gets the same posX and posY here, and the UpdatePos* methods
    /// place them afterwards.
    /// </summary>
    internal static TRGUI InitModuleTRGUI(PARAMMODULEOBJ POBJ, PictureBox PB, ActionValueChanged Action1, int posX, int posY, bool centerX, bool centerY)
    {

        if (POBJ.Type == "Nud")
        {
            TRGUINumericalSelection guinud = new TRGUINumericalSelection();
            // The numeric control receives its callback before its init call, while the other
            // control types receive theirs after.
            guinud.ACTIONVALCHANGED = Action1;
            InitModuleTRGUINUD(guinud, POBJ, PB, posX, posY, centerX, centerY);
            return guinud;

        }
        else
        {

            if (POBJ.Type == "Str")
            {
                TRGUIStringSelection guistr = new TRGUIStringSelection();
                InitModuleTRGUISTR(guistr, POBJ, PB, posX, posY, centerX, centerY);
                guistr.ACTIONVALCHANGED = Action1;
                return guistr;


            }
            else
            {
                if (POBJ.Type == "Bool")
                {
                    TRGUIBool guibool = new TRGUIBool();
                    InitModuleTRGUIBOOL(guibool, POBJ, PB, posX, posY, centerX, centerY);
                    guibool.ACTIONVALCHANGED = Action1;
                    return guibool;

                }
                else
                {
                    if (POBJ.Type == "LStr")
                    {
                        TRGUIMultiStr guimstr = new TRGUIMultiStr();
                        InitModuleTRGUIMSTR(guimstr, POBJ, PB, posX, posY, centerX, centerY);
                        guimstr.ACTIONVALCHANGED = Action1;
                        return guimstr;



                    }
                    else
                    {


                        if (POBJ.Type == "DFSelect")
                        {
                            TRGUIDirFileSelect guidfselect = new TRGUIDirFileSelect();
                            InitModuleDFSELECT(guidfselect, POBJ, PB, posX, posY, centerX, centerY);
                            guidfselect.ACTIONVALCHANGED = Action1;
                            return guidfselect;

                        }
                        else
                        {
                            if (POBJ.Type == "Hide")
                            {
                                TRGUI guihide = new TRGUI();
                                InitModuleHide(guihide, POBJ);
                                return guihide;

                            }
                        }
                    }
                }

            }

        }
        return null;

    }


    /// <summary>
    /// Clears tgui and adds one entry per parameter in the same order, including null for an
    /// unknown type, so tgui[i] stays paired with tPOBJ[i].
    /// </summary>
    internal static bool InitModuleTRGUI(ref List<TRGUI> tgui, List<PARAMMODULEOBJ> tPOBJ, PictureBox PB, ActionValueChanged Action1, int posX, int posY, bool centerX, bool centerY)
    {
        tgui.Clear();

        for (int i = 0; i < tPOBJ.Count; i++)
        {
            tgui.Add(InitModuleTRGUI(tPOBJ[i], PB, Action1, posX, posY, centerX, centerY));
        }
        return true;
    }

    /// <summary>
    /// Lays the controls out in one column going down from posY. Bool controls sit 130 left of
    /// _posX and Str controls 121 left, and each visible non-Hide control moves the next one down
    /// by 38. Example with _posX 400 and posY 100: a visible Nud goes to (400,100), an invisible
    /// Bool to (270,138), and then a visible Str to (279,138), because the hidden control took no
    /// row.
    /// </summary>
    internal static bool UpdatePosModuleTRGUI(ref List<TRGUI> tgui, int _posX, int posY, bool centerX, bool centerY)
    {

        int posX;



        for (int i = 0; i < tgui.Count; i++)
        {
            posX = _posX;

            if (tgui[i].GUIType == "Bool")
            {
                posX = _posX - 130;
            }
            if (tgui[i].GUIType == "Str")
            {
                posX = posX - 121;
            }

            tgui[i].SetX(posX);
            tgui[i].SetY(posY);

            if (tgui[i].visible && tgui[i].GUIType != "Hide") posY = posY + 38;

        }
        return true;
    }

    /// <summary>
    /// Uses the shared origin held in GUIModulePosX0 and GUIModulePosY.
    /// </summary>
    internal static bool UpdatePosModuleTRGUI(ref List<TRGUI> tgui)
    {
        return UpdatePosModuleTRGUI(ref tgui, GUIModulePosX0, GUIModulePosY, false, false);
    }

    /// <summary>
    /// This is the header variant: only Bool controls are shifted, by 115, the row step is 48, and
    /// only visibility decides whether a row is used, so a visible Hide control also takes a row.
    /// </summary>
    internal static bool UpdatePosHeaderModulesTRGUI(ref List<TRGUI> tgui, int _posX, int posY, bool centerX, bool centerY)
    {

        int posX;


        for (int i = 0; i < tgui.Count; i++)
        {
            posX = _posX;

            if (tgui[i].GUIType == "Bool")
            {
                posX = _posX - 115;
            }


            tgui[i].SetX(posX);
            tgui[i].SetY(posY);

            if (tgui[i].visible) posY = posY + 48;

        }


        return true;
    }

    internal static bool UpdatePosHeaderModulesTRGUI(ref List<TRGUI> tgui)
    {
        // Uses the shared header origin held in GUIHeaderModulesPosX0 and GUIHeaderModulesPosY.
        return UpdatePosHeaderModulesTRGUI(ref tgui, GUIHeaderModulesPosX0, GUIHeaderModulesPosY, false, false);
    }



    /// <summary>
    /// Pushes the parameter's value into the control only when both the Id and the type string
    /// match; a "Hide" parameter matches the TRGUI that InitModuleHide labels "Hide". The
    /// value-changed flag is cleared during the update, as it is during initialisation, and
    /// exceptions are reported as false.
    /// </summary>
    internal static bool UpdateModuleTRGUI(TRGUI gui, PARAMMODULEOBJ POBJ)
    {

        if (POBJ.Id != gui.GetId())
        {
            return false;
        }

        try
        {

            if (POBJ.Type == gui.GUIType)
            {
                if (POBJ.Id != gui.GetId())
                {
                    return false;
                }
                gui.DoACTIONVALCHANGED = false;
                gui.SetStringValue(POBJ.Value);
                gui.DoACTIONVALCHANGED = true;
                return true;

            }
            else
            {
                return false;
               
            }
        }
        catch (Exception)
        {


        }
        return false;
    }


    /// <summary>
    /// Offers every parameter to one control; because the call comes before "|| bRetour" all of
    /// them are tried, and if several share its Id and type, the last one's value is the one that
    /// remains.
    /// </summary>
    internal static bool UpdateModuleTRGUI(TRGUI gui, List<PARAMMODULEOBJ> tabPOBJ)
    {

        bool bRetour = false;

        for (int i = 0; i < tabPOBJ.Count; i++)
        {
            bRetour = UpdateModuleTRGUI(gui, tabPOBJ[i]) || bRetour;
        }

        return bRetour;
    }



    #endregion
    


}
