using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

// Help files.
internal unsafe partial class Module1
{
	/// <summary>
	/// Reads the steps of a help file into tabHelp: each child of the root is a step whose child
	/// elements Title, Line1 to Line5, GUIId, FlashGUIId (true/false), Image and LoadDefault hold
	/// their text. GUIName and GUIDesc come from the widget, parameter or plugin with the GUIId.
	/// False when the file is missing, unreadable or has no step.
	/// </summary>
	internal static bool InitHelp(string fn, List<HELPOBJ> tabHelp, List<PARAMMODULEOBJ> tabParamModule, List<HEADERMODULEOBJ> tabHeaderModules, List<TRGUI> tabTRGUI)
	{
		tabHelp.Clear();
		if (!File.Exists(fn))
			return false;
		XmlDocument doc = new XmlDocument();
		try
		{
			using (FileStream fs = new FileStream(fn, FileMode.Open, FileAccess.Read))
				doc.Load(fs);
		}
		catch (Exception)
		{
			return false;
		}
		if (doc.DocumentElement == null)
			return false;
		foreach (XmlNode step in doc.DocumentElement.ChildNodes)
		{
			if (step.NodeType != XmlNodeType.Element)
				continue;
			HELPOBJ H = new HELPOBJ();
			H.Title = HelpText(step, "Title");
			H.Line1 = HelpText(step, "Line1");
			H.Line2 = HelpText(step, "Line2");
			H.Line3 = HelpText(step, "Line3");
			H.Line4 = HelpText(step, "Line4");
			H.Line5 = HelpText(step, "Line5");
			H.GUIId = HelpText(step, "GUIId");
			H.FlashGUIId = HelpText(step, "FlashGUIId").ToLower() == "true";
			H.Image = HelpText(step, "Image");
			H.LoadDefault = HelpText(step, "LoadDefault");
			if (H.GUIId != "")
			{
				foreach (TRGUI T in tabTRGUI)
				{
					if (T.GetId() == H.GUIId)
					{
						H.GUIName = T.GetName();
						H.GUIDesc = T.GetDesc();
					}
				}
				foreach (PARAMMODULEOBJ P in tabParamModule)
				{
					if (P.Id == H.GUIId)
					{
						H.GUIName = P.Name;
						H.GUIDesc = P.Desc;
					}
				}
				foreach (HEADERMODULEOBJ M in tabHeaderModules)
				{
					if (M.Id == H.GUIId)
					{
						H.GUIName = M.Name;
						H.GUIDesc = M.Desc;
					}
				}
			}
			tabHelp.Add(H);
		}
		return tabHelp.Count > 0;
	}

	static string HelpText(XmlNode step, string tag)
	{
		XmlNode n = step[tag];
		if (n == null)
			return "";
		return n.InnerText.Trim();
	}
}
