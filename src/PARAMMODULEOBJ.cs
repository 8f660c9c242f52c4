using System;
using System.Xml;

/// <summary>
/// One plugin parameter as its INI file describes it (Type Nud, Str, Bool, LStr, DFSelect or
/// Hide), written to and read back from the PAR file.
/// </summary>
class PARAMMODULEOBJ
{
	public string Type = "";
	public string Id = "";
	public string Name = "";
	public string Desc = "";
	public string Value = "";
	public string ValueDefault = "";
	public double NUDmin;
	public double NUDmax = 100.0;
	public double NUDinc = 1.0;
	public int NUDnbdec;
	public bool NUDXpos = true;
	public bool NUDmouseupdown;
	public bool NUDmouserightleft;
	public bool NUDXline;
	public string MSTRliste = "";
	public string MSTRlistegui = "";
	public bool MSTRForceNoSortOrder;
	public string SELECTdialog = "";
	public string SELECTfilter = "";
	public bool ExpertOnly;

	public bool SaveToPARXML(ref XmlDocument doc, bool forcedecimaldot) { throw new NotImplementedException(); }
	public bool UpdateFromPARXML(XmlDocument doc) { throw new NotImplementedException(); }
}
