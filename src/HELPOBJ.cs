using System;

/// <summary>
/// One step of a help file: its title, up to five lines, the widget it names (GUIId, with that
/// widget's name and description filled in), the widget that flashes, an image and the example
/// data that "load default" opens.
/// </summary>
class HELPOBJ
{
	public string Title = "";
	public string Line1 = "";
	public string Line2 = "";
	public string Line3 = "";
	public string Line4 = "";
	public string Line5 = "";
	public string GUIId = "";
	public string GUIName = "";
	public string GUIDesc = "";
	public bool FlashGUIId;
	public string Image = "";
	public string LoadDefault = "";
}
