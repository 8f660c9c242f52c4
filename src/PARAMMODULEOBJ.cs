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
	public double NUDmin;
	public double NUDmax;
	public double NUDinc;
	public int NUDnbdec;
	public bool NUDXpos;
	public bool NUDmouseupdown;
	public bool NUDmouserightleft;
	public bool NUDXline;
	public string MSTRliste = "";
	public string MSTRlistegui = "";
	public bool MSTRForceNoSortOrder;
	public string SELECTdialog = "";
	public string SELECTfilter = "";
	public bool ExpertOnly;

	/// <summary>
	/// Appends an element named after the Id with the value in a "Value" attribute, after the
	/// parameters already written. With forcedecimaldot a Nud value gets a dot as decimal
	/// separator whatever the culture. Returns false when the Id is not a valid XML name.
	/// </summary>
	public bool SaveToPARXML(ref XmlDocument doc, bool forcedecimaldot)
	{
		try
		{
			string val = Value;
			if (forcedecimaldot && Type == "Nud") val = val.Replace(',', '.');

			XmlElement _e = doc.CreateElement(Id);
			_e.SetAttribute("Value", val);
			doc.DocumentElement.AppendChild(_e);
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes the value from the first element named after the Id; without one the value is kept
	/// and false is returned.
	/// </summary>
	public bool UpdateFromPARXML(XmlDocument doc)
	{
		XmlNodeList tl = Module1.GetTag(doc, Id);
		if (tl == null || tl.Count == 0) return false;

		Value = Module1.GetAttribute(tl[0], "Value");
		return true;
	}
}
