/*
 * Holds one plugin's description and the state written into its PAR file. For the selected plugin,
 * UpdateParamInternal fills in the data file names, LUT, view, 3D plane, data 0's axis names and
 * units, run flags and time. Fields left unset keep their defaults: empty strings, increments and
 * scale of 1, and LUT bounds of 0 to 255.
 */
using System;

/// <summary>
/// One plugin as its INI file describes it, and the state written into the header of its PAR
/// file (Module1.SaveToPARXML).
/// </summary>
class HEADERMODULEOBJ
{
	public string Name = "";
	public string Desc = "";
	public string Id = "";
	public string Folder = "";
	public string INI = "";
	public string PAR = "";
	public string Exe = "";
	public string Path = "";
	public string IN = "";
	public string OUT = "";
	public string PREV = "";
	public string FileExport = "";
	public string TypeIN = "";
	public string Time = "";
	public string FileDir = "";
	public string FileName = "";
	public string FileNameFull = "";
	public string MASKTXT = "";
	public string MASKFDA = "";
	public string MASKPNG = "";
	public string MASKBMP = "";
	public string XName = "";
	public string YName = "";
	public string ZName = "";
	public string XUnit = "";
	public string YUnit = "";
	public string ZUnit = "";
	/// <summary>
	/// Copied from data 0's units only when it has them; otherwise the start stays 0 and the
	/// increment 1.
	/// </summary>
	public double XStart;
	public double YStart;
	public double ZStart;
	public double XIncr = 1.0;
	public double YIncr = 1.0;
	public double ZIncr = 1.0;
	/// <summary>
	/// Position in the colour table selector: 0 grey, 1 Rainbow, 2 Fire, 3 Cycle.
	/// </summary>
	public int LUT;
	public double LUTmin;
	public double LUTmax = 255.0;
	/// <summary>
	/// 0 is Z, 1 is Y, 2 is X; Plan3D is kept between 0 and that axis's depth minus 1.
	/// </summary>
	public int Axe3D;
	public int Plan3D;
	/// <summary>
	/// Cast to int from the view offset, so 12.7 becomes 12 and -3.4 becomes -3.
	/// </summary>
	public int decalX;
	public int decalY;
	public double scale = 1.0;
	public int WPB;
	public int HPB;
	public bool procExecute;
	public bool BatchMode;
	public bool CreateNoWindow;
	public bool Update3Dchange;
	public bool UpdateLUTchange;
	public bool UpdateScalechange;
	public bool UpdateOffsetchange;
	public bool RestartIfUpdate;
	public bool RestartIfExecute;
	public bool RestartIfPreview;
	public bool StopMouseMove;
	public bool StopMouseScale;
	public bool AutoStart;
	public bool AutoLaunchPreview;
	public bool ExitIfExecute;
	public bool HideShowMode;
	public bool HidePreview;
	public bool FitonPreview;
	public bool OneonPreview;
	public bool FitonBack;
	public bool OneonBack;
	public bool FitonExecute;
	public bool OneonExecute;
	public bool AlwaysFitonPreview;
	public bool AlwaysOneonPreview;
	public bool AlwaysDefaultParamOnStart;
	public bool ForceDecimalDotPAR;
	public bool ForceDecimalDotCUR;
	public bool CheckClipboardImage;
	public bool FinalResultIsPreview;
	public bool Graphicmodeshow45likeimage;
}
