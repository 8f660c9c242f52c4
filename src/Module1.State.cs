/*
 * Holds the program's shared static state: the language, the data types, sizes and native buffers
 * of two data slots, the display and mouse state, the widget panel positions, and the chosen
 * plugin's settings. Every field is static, so the window and the helpers in the other partial
 * parts of Module1 read and write the same values without an instance. For example, InitFromINIXML
 * writes HideExpertMode and the OnPictureDraw fields, and UpdateVisibleModuleTRGUI reads
 * ModeExpert.
 */
using System;

// The program's shared state, read and written by the window and the helpers.
internal unsafe partial class Module1
{
	// 0 French, 2 English.
	internal static int Langue;
	// Data types of the two slots (0 none, 1xx curves, 103 graphic, 2xx images, 3xx volumes).
	internal static int TypeData0;
	/// <summary>
	/// Starts at -1, which is none of the type codes listed above, while TypeData0 starts at 0.
	/// </summary>
	internal static int TypeData1 = -1;
	internal static int WIM0;
	internal static int HIM0;
	internal static int WIM1;
	internal static int HIM1;
	internal static int ZVOL0;
	internal static int ZVOL1;
	internal static bool serie3D0;
	internal static bool serie3D1;
	internal static int Plan3D;
	internal static int Axe3D;
	/// <summary>
	/// These raw pointer fields are allowed only because the class is declared unsafe, and any code
	/// that reads or writes them must also be in an unsafe context.
	/// </summary>
	internal static sbyte* MemFileNameFullData0;
	internal static sbyte* MemFileNameData0;
	internal static sbyte* MemDirData0;
	// The data of each slot, by type; only those of the slot's TypeData are set (null otherwise):
	// 200 IM, 210 IMR/IMG/IMB, 201 to 204 IMI/IMF/IMD/IMCX, 300 VOL, 310 VOLR/VOLG/VOLB,
	// 301 to 304 VOLI/VOLF/VOLD/VOLCX, curves (1xx) GBP; UNIT holds the axis units.
	internal static F2UC* IM0; internal static F2UC* IM0R; internal static F2UC* IM0G; internal static F2UC* IM0B;
	internal static F2I* IMI0; internal static F2F* IMF0; internal static F2D* IMD0; internal static F2CX* IMCX0;
	internal static F3UC* VOL0; internal static F3UC* VOL0R; internal static F3UC* VOL0G; internal static F3UC* VOL0B;
	internal static F3I* VOLI0; internal static F3F* VOLF0; internal static F3D* VOLD0; internal static F3CX* VOLCX0;
	internal static PtS* GBP0;
	internal static sUNIT* UNIT0;
	internal static F2UC* IM1; internal static F2UC* IM1R; internal static F2UC* IM1G; internal static F2UC* IM1B;
	internal static F2I* IMI1; internal static F2F* IMF1; internal static F2D* IMD1; internal static F2CX* IMCX1;
	internal static F3UC* VOL1; internal static F3UC* VOL1R; internal static F3UC* VOL1G; internal static F3UC* VOL1B;
	internal static F3I* VOLI1; internal static F3F* VOLF1; internal static F3D* VOLD1; internal static F3CX* VOLCX1;
	internal static PtS* GBP1;
	internal static sUNIT* UNIT1;

	// Display: mode 1 to 6, picture box size, scale and offsets, split position, mix opacity.
	internal static int modeshow = 1;
	internal static int WPB;
	/// <summary>
	/// UpdateVisiblePosTRGUI hides widgets lying below HPB - 180 minus its step. With HPB 600 and
	/// the parameter step of 38, a widget whose Y exceeds 382 is hidden.
	/// </summary>
	internal static int HPB;
	/// <summary>
	/// At 1.0, SpeedZoomCorr returns exactly 1.0, so a fresh view zooms at the normal speed.
	/// </summary>
	internal static double scale = 1.0;
	internal static double scaleh = 1.0;
	internal static double scaleMIN = 0.01;
	internal static double scaleMAX = 100.0;
	internal static double decalX;
	internal static double decalY;
	internal static double vX;
	internal static double vY;
	internal static double vscale;
	internal static double vscaleh;
	/// <summary>
	/// Starts at 0.5, the middle of the split.
	/// </summary>
	internal static double pos12 = 0.5;
	internal static bool updatepos12;
	internal static int MixOpa = 128;
	internal static int fAcc = 1;
	internal static bool ImageMove;
	internal static bool ImageScale;
	internal static bool ImageScaleCorrection = true;
	internal static bool KeepAspectRatio = true;
	internal static bool AdaptLocal;
	internal static double PourcAdaptLocal;
	internal static bool QualityReduction;
	internal static bool ZoomFilter;
	internal static bool DoShow2D3DAxis;
	internal static bool Graphicmodeshow45likeimage;
	internal static bool VisualizationUnderGUI;
	internal static int X0C;
	internal static int Y0C;
	internal static int X1C;
	internal static int Y1C;
	internal static long superF3DTmodulus = 0xFFFFFFF;

	// Mouse.
	internal static int MouseX;
	internal static int MouseY;
	internal static int MouseXold;
	internal static int MouseYold;
	internal static bool DoCorrectMouseX;

	// Widgets and panels.
	internal static bool IsStart;
	internal static bool TRGUIisVisible = true;
	internal static bool TRGUIMODisVisible;
	internal static bool TRGUIHEAMODisVisible;
	internal static int GUIModuleLimitX0 = 300;
	internal static int GUIModulePosX0 = 20;
	/// <summary>
	/// UpdateVisiblePosModuleTRGUI uses this as the top limit of the parameter panel, and
	/// ResetGUIModulePosY restores GUIModulePosY to it. GUIModulePosY starts at the same value.
	/// </summary>
	internal static int GUIModulePosY0 = 120;
	internal static int GUIModulePosY = 120;
	internal static int GUIHeaderModulesPosX0 = 20;
	/// <summary>
	/// UpdateVisiblePosHeaderModulesTRGUI uses this as its top limit, with a step of 48 rather than
	/// 38.
	/// </summary>
	internal static int GUIHeaderModulesPosY0 = 120;
	internal static int GUIHeaderModulesPosY = 120;
	internal static bool GUIModuleMove;
	internal static bool GUIHeaderModulesMove;
	/// <summary>
	/// UpdateVisibleModuleTRGUI shows expert-only parameters only while this is true.
	/// </summary>
	internal static bool ModeExpert;
	/// <summary>
	/// Starts true; InitFromINIXML sets it false as soon as a loaded parameter has ExpertOnly set,
	/// so the Expert toggle can show.
	/// </summary>
	internal static bool HideExpertMode = true;
	internal static bool ShowHelp;
	internal static int HelpStep;
	internal static bool HelpImageOK;

	// Plugins: chosen one, its header flags, run state.
	internal static int POSHeaderModules = -1;
	internal static bool procExecute;
	internal static bool procPreview;
	internal static bool procCompute;
	internal static bool PreviewLoadOnce;
	internal static bool BatchMode;
	internal static bool BaMBatchModeMosaic;
	internal static uint nc;
	internal static uint nd;
	/// <summary>
	/// InitFromINIXML sets these three from the INI's drawing mode tags each time it reads a
	/// parameter INI.
	/// </summary>
	internal static int OnPictureDrawMode;
	internal static int OnPictureDrawNbMark;
	internal static int OnPictureDrawTMark;
	internal static sbyte* MemHeaderModulesPathChar;
	/// <summary>
	/// These fields are named after the flags InitHeaderModule reads into each plugin's
	/// HEADERMODULEOBJ.
	/// </summary>
	internal static int MemHeaderModulesLUT;
	internal static bool MemHeaderModulesStopMouseMove;
	internal static bool MemHeaderModulesStopMouseScale;
	internal static bool MemHeaderModulesAutoStart;
	internal static bool MemHeaderModulesAutoLaunchPreview;
	internal static bool MemHeaderModulesExitIfExecute;
	internal static bool MemHeaderModulesHideShowMode;
	internal static bool MemHeaderModulesHidePreview;
	internal static bool MemHeaderModulesFitonPreview;
	internal static bool MemHeaderModulesOneonPreview;
	internal static bool MemHeaderModulesFitonBack;
	internal static bool MemHeaderModulesOneonBack;
	internal static bool MemHeaderModulesFitonExecute;
	internal static bool MemHeaderModulesOneonExecute;
	internal static bool MemHeaderModulesAlwaysFitonPreview;
	internal static bool MemHeaderModulesAlwaysOneonPreview;
	internal static bool MemHeaderModulesAlwaysDefaultParamOnStart;
	internal static bool MemHeaderModulesForceDecimalDotPAR;
	internal static bool MemHeaderModulesForceDecimalDotCUR;
	internal static bool MemHeaderModulesCheckClipboardImage;
	internal static bool MemHeaderModulesFinalResultIsPreview;
}
