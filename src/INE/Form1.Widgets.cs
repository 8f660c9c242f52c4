using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace INE
{
	// Construction, input, timer and settings of the window.
	public partial class Form1
	{
		/// <summary>
		/// Builds the lists, reads the settings, creates and places every widget with its texts
		/// (Module1's Get...Text/Get...Desc, in the language read), wires each to its handler and
		/// shows the splash screen with Start! pulsing. A file given as first argument is opened
		/// as a drop would open it. Negative positions count from the right or bottom edge; the
		/// plugin panel is the GUIModuleLimitX0 wide strip on the right.
		/// </summary>
		public unsafe Form1(string[] args)
		{
			this.args = args;
			this.InitializeComponent();
			this.tabTRGUI = new List<TRGUI>();
			this.tabTRGUIModule = new List<TRGUI>();
			this.tabTRGUIHeaderModules = new List<TRGUI>();
			this.tabParamModule = new List<PARAMMODULEOBJ>();
			this.tabHeaderModules = new List<HEADERMODULEOBJ>();
			this.tabHelp = new List<HELPOBJ>();
			this.Historique = new List<string>();
			this.HistoriqueDesc = new List<string>();
			this.DirData0 = "";
			this.FileNameData0 = "";
			this.FileNameFullData0 = "";
			this.FileExport = "";
			this.MemExportPath = "";
			this.FlashGUIId = "";
			this.PrevCreationDateFile = "";
			this.OutCreationDateFile = "";
			this.ButExportAlpha = 255;
			this.FlashGUIAlpha = 255;
			this.TextOutModuleAlpha = 255;
			this.posanimexecute = 1;
			this.posanimpreview = 1;
			this.TRGUIDEFAULTFONTNAME = "Segoe UI Variable";
			this.MemTRGUIVisible = (F1UC*)Marshal.AllocHGlobal(sizeof(F1UC));
			this.MemTRGUIModuleVisible = (F1UC*)Marshal.AllocHGlobal(sizeof(F1UC));
			this.MemTRGUIHeaderModulesVisible = (F1UC*)Marshal.AllocHGlobal(sizeof(F1UC));
			*this.MemTRGUIVisible = default(F1UC);
			*this.MemTRGUIModuleVisible = default(F1UC);
			*this.MemTRGUIHeaderModulesVisible = default(F1UC);
			this.LireINI();
			Module1.GUIModuleLimitX0 = -300;
			Module1.GUIModulePosX0 = -150;
			Module1.GUIHeaderModulesPosX0 = -150;
			Module1.GUIModulePosY0 = 260;
			Module1.GUIModulePosY = 260;
			Module1.GUIHeaderModulesPosY0 = 260;
			Module1.GUIHeaderModulesPosY = 260;
			Font ft16 = new Font(this.TRGUIDEFAULTFONTNAME, 16f, FontStyle.Regular, GraphicsUnit.Pixel);
			Font ft12 = new Font(this.TRGUIDEFAULTFONTNAME, 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			Color colFonction = Color.FromArgb(150, 100, 100, 100);

			// File buttons, history and quick-open list along the top left.
			this.GUIButOuvrir = this.NewRoundButton("GUIButOuvrir", Module1.GetGUIButOuvrirText(), 50, Module1.GetGUIButOuvrirDesc(), 20, 15, ft12, this.TRGUIButOuvrirAction);
			this.GUIButSauver = this.NewRoundButton("GUIButSauver", Module1.GetGUIButSauverText(), 50, Module1.GetGUIButSauverDesc(), 80, 15, ft12, this.TRGUIButSauverAction);
			this.GUIButOuvrir2 = this.NewRoundButton("GUIButOuvrir2", "2", 30, Module1.GetGUIButOuvrirDesc(), 135, 25, ft12, this.TRGUIButOuvrir2Action);
			this.GUIButExport = this.NewRoundButton("GUIButExport", Module1.GetGUIButExportText(), 50, Module1.GetGUIButExportDesc(), 170, 15, ft12, this.TRGUIButExportAction);
			this.GUIButUndo = this.NewRoundButton("GUIButUndo", " ", 30, "", 225, 25, ft12, this.TRGUIButUndoAction);
			this.GUIButUndo.SetSpecialDraw("Gauche");
			this.GUIButRedo = this.NewRoundButton("GUIButRedo", " ", 30, "", 260, 25, ft12, this.TRGUIButRedoAction);
			this.GUIButRedo.SetSpecialDraw("Droite");
			this.GUIBoolHelp = this.NewBool("GUIBoolHelp", Module1.GetGUIBoolHelpText(), Module1.GetGUIBoolHelpDesc(), 295, 30);
			this.GUIBoolHelp.ACTIONVALCHANGED = this.TRGUIHelpAction;
			this.GUIMstrOuvrir = new TRGUIMultiStr();
			this.GUIMstrOuvrir.Setlengthmax(200);
			this.PlaceGUI(this.GUIMstrOuvrir, "GUIMstrOuvrir", Module1.GetGUIMstrOuvrirDesc(), 540, 28);
			this.GUIMstrOuvrir.ACTIONVALCHANGED = this.TRGUIMstrOuvrirAction;
			this.GUITextVersion = this.NewText("GUITextVersion", Module1.GetGUITextVersionText(), 20, 80, ft12);
			this.GUITextVersion.SetAlpha(150);

			// Display options and colour table along the top right.
			this.GUIBool2D3DAxis = this.NewBool("GUIBool2D3DAxis", Module1.GetGUIBool2D3DAxisText(), Module1.GetGUIBool2D3DAxisDesc(), -300, 25);
			this.GUIBool2D3DAxis.Init(this.INIAxes);
			this.GUIBool2D3DAxis.SetActionMouseUp(this.TRGUI2D3DAxisAction);
			this.GUIBoolLockAR = this.NewBool("GUIBoolLockAR", Module1.GetGUIBoolLockARText(), Module1.GetGUIBoolLockARDesc(), -160, 25);
			this.GUIBoolLockAR.Init(Module1.KeepAspectRatio);
			this.GUIBoolLockAR.SetActionMouseUp(this.TRGUILockARAction);
			this.GUIBoolAutoDyn = this.NewBool("GUIBoolAutoDyn", Module1.GetGUIBoolAutoDynText(), Module1.GetGUIBoolAutoDynDesc(), -300, 55);
			this.GUIBoolAutoDyn.Init(Module1.AdaptLocal);
			this.GUIBoolAutoDyn.SetActionMouseUp(this.TRGUIAutoDynAction);
			this.GUIBoolHQUpScale = this.NewBool("GUIBoolHQUpScale", Module1.GetGUIBoolHQUpScaleText(), Module1.GetGUIBoolHQUpScaleDesc(), -160, 55);
			this.GUIBoolHQUpScale.Init(Module1.ZoomFilter);
			this.GUIBoolHQUpScale.SetActionMouseUp(this.TRGUIHQUpScaleAction);
			this.GUIBoolUnitinPixel = this.NewBool("GUIBoolUnitinPixel", Module1.GetGUIBoolUnitinPixelText(), Module1.GetGUIBoolUnitinPixelDesc(), -300, 85);
			this.GUIBoolUnitinPixel.Init(this.INIUnitPixel);
			this.GUIBoolUnitinPixel.SetActionMouseUp(this.TRGUIUnitinPixelAction);
			this.GUINudvalAutoDyn = this.NewNud("GUINudvalAutoDyn", Module1.GetGUINudvalAutoDynText(), Module1.GetGUINudvalAutoDynDesc(), -95, 90, 60);
			this.GUINudvalAutoDyn.Init(Module1.PourcAdaptLocal, 0.0, 0.5, 2, 0.01);
			this.GUINudvalAutoDyn.ACTIONVALCHANGED = this.TRGUINudvalAutoDynAction;
			this.GUIMstrLUT = new TRGUIMultiStr();
			this.GUIMstrLUT.Setlengthmax(180);
			this.GUIMstrLUT.Init(new string[] { "" });
			this.PlaceGUI(this.GUIMstrLUT, "GUIMstrLUT", Module1.GetGUIMstrLUTDesc(), -140, 125);
			this.GUIMstrLUT.SetSpecialDraw("LUT");
			this.GUIMstrLUT.SetMouseRightButton(true);
			this.GUIMstrLUT.ACTIONVALCHANGED = this.TRGUIMstrLUTAction;
			this.GUIMstrLUT.ACTIONBTLEFTrightbutton = this.TRGUIMstrLUTLeftButtonRightMouseClickAction;
			this.GUIMstrLUT.ACTIONBTRIGHTrightbutton = this.TRGUIMstrLUTRightButtonRightMouseClickAction;
			this.GUINudLUTvalmin = this.NewNud("GUINudLUTvalmin", Module1.GetGUINudLUTvalminText(), Module1.GetGUINudLUTvalminDesc(), -230, 160, 60);
			this.GUINudLUTvalmin.Init(0.0, 0.0, 255.0, 0, 1.0);
			this.GUINudLUTvalmin.ACTIONVALCHANGED = this.TRGUIMstrLUTAction;
			this.GUINudLUTvalmax = this.NewNud("GUINudLUTvalmax", Module1.GetGUINudLUTvalmaxText(), Module1.GetGUINudLUTvalmaxDesc(), -95, 160, 60);
			this.GUINudLUTvalmax.Init(255.0, 0.0, 255.0, 0, 1.0);
			this.GUINudLUTvalmax.ACTIONVALCHANGED = this.TRGUIMstrLUTAction;

			// Plugin panel on the right: title, back, default, install, scroll arrows, run controls.
			this.GUIButVisualisation = this.NewRoundButton("GUIButVisualisation", " ", 30, Module1.GetGUIButVisualisationDesc(), -335, 170, ft12, this.TRGUIButVisualisationAction);
			this.GUIButVisualisation.SetSpecialDraw(Module1.VisualizationUnderGUI ? "Gauche" : "Droite");
			this.GUITextFonction = this.NewText("GUITextFonction", Module1.GetGUITextFonctionText(), -190, 175, ft16);
			this.GUITextFonction.SetDesc(Module1.GetGUITextFonctionDesc());
			this.GUITextFonction.Setlengthmax(185);
			this.GUIRbtFBackFonction = this.NewFonction("GUIRbtFBackFonction", "<<", Module1.GetGUIButBackFonctionText(), Module1.GetGUIButBackFonctionDesc(), -150, 205, colFonction, this.TRGUIShowFonctionAction);
			this.GUIButBackFonction = this.NewRoundButton("GUIButBackFonction", Module1.GetGUIButBackFonctionText(), 40, Module1.GetGUIButBackFonctionDesc(), -290, 205, ft12, this.TRGUIShowFonctionAction);
			this.GUIRbtFDefault = this.NewFonction("GUIRbtFDefault", "Df", (Module1.Langue == 2) ? "Default" : "Defaut", Module1.GetGUIButDefaultParamDesc(), -20, 205, colFonction, this.TRGUIRbtFDefaultAction);
			this.GUIRbtFInstallPlugin = this.NewFonction("GUIRbtFInstallPlugin", "+ ", (Module1.Langue == 2) ? "Install" : "Installer", Module1.GetGUIButInstallPluginDesc(), -150, 205, colFonction, this.TRGUIRbtFInstallPluginAction);
			this.GUIButLimitHeaderModulesHaut = this.NewRoundButton("GUIButLimitHeaderModulesHaut", " ", 30, Module1.GetGUIButLimitHeaderModulesHautDesc(), -40, 255, ft12, this.TRGUIButLimitHeaderModulesHautAction);
			this.GUIButLimitHeaderModulesHaut.SetSpecialDraw("Haut");
			this.GUIButLimitHeaderModulesBas = this.NewRoundButton("GUIButLimitHeaderModulesBas", " ", 30, Module1.GetGUIButLimitHeaderModulesBasDesc(), -40, -215, ft12, this.TRGUIButLimitHeaderModulesBasAction);
			this.GUIButLimitHeaderModulesBas.SetSpecialDraw("Bas");
			this.GUIButLimitParamModuleHaut = this.NewRoundButton("GUIButLimitParamModuleHaut", " ", 30, Module1.GetGUIButLimitParamModuleHautDesc(), -40, 255, ft12, this.TRGUIButLimitParamModuleHautAction);
			this.GUIButLimitParamModuleHaut.SetSpecialDraw("Haut");
			this.GUIButLimitParamModuleBas = this.NewRoundButton("GUIButLimitParamModuleBas", " ", 30, Module1.GetGUIButLimitParamModuleBasDesc(), -40, -215, ft12, this.TRGUIButLimitParamModuleBasAction);
			this.GUIButLimitParamModuleBas.SetSpecialDraw("Bas");
			this.GUIBoolExpert = this.NewBool("GUIBoolExpert", Module1.GetGUIBoolExpertText(), Module1.GetGUIBoolExpertDesc(), -300, -150);
			this.GUIBoolExpert.ACTIONVALCHANGED = this.TRGUIBooExpertAction;
			this.GUIBoolPreview = this.NewBool("GUIBoolPreview", Module1.GetGUIBoolPreviewText(), Module1.GetGUIBoolPreviewDesc(), -300, -115);
			this.GUIBoolPreview.ACTIONVALCHANGED = this.TRGUIBooPreviewAction;
			this.GUIButExecute = this.NewRoundButton("GUIButExecute", Module1.GetGUIButExecuteText(), 62, Module1.GetGUIButExecuteDesc(), -110, -170, ft12, this.TRGUIButExecuteAction);
			this.GUIButLaunchBatchMode = this.NewRoundButton("GUIButLaunchBatchMode", Module1.GetGUIButLaunchBatchModeText(), 62, Module1.GetGUIButLaunchBatchModeDesc(), -110, -170, ft12, this.TRGUIButLaunchBatchModeAction);
			this.GUIButStopBatchMode = this.NewRoundButton("GUIButStopBatchMode", Module1.GetGUIButStopBatchModeText(), 40, Module1.GetGUIButStopBatchModeDesc(), -20, 60, ft12, this.TRGUIButStopBatchModeAction);
			this.GUIButStopBatchMode.centerscreenX = true;
			this.GUIButStopBatchMode.centerscreenY = true;

			// Volume navigation, display mode and mix, centred over the view by
			// PositionGUIVisualizationUnderGUI, below its middle (a selector's list of entries
			// shows only at a positive Y).
			this.GUIMstrAffMode = new TRGUIMultiStr();
			this.GUIMstrAffMode.SetForceNoSortOrder(true);
			this.GUIMstrAffMode.Init((Module1.Langue == 2) ? new string[] { "Data 0", "Data 1", "Side by side", "Split", "Split reversed", "Mix" } : new string[] { "Donnee 0", "Donnee 1", "Cote a cote", "Partage", "Partage inverse", "Melange" });
			this.PlaceGUI(this.GUIMstrAffMode, "GUIMstrAffMode", (Module1.Langue == 2) ? "Display mode of the two data." : "Mode d'affichage des deux donnees.", 0, 180);
			this.GUIMstrAffMode.SetcenterscreenX(true);
			this.GUIMstrAffMode.SetcenterscreenY(true);
			this.GUIMstrAffMode.ACTIONVALCHANGED = this.TRGUIMstrAffModeAction;
			this.GUINudMix = this.NewNud("GUINudMix", Module1.GetGUINudMixText(), Module1.GetGUINudMixDesc(), 0, 225, 100);
			this.GUINudMix.Init((double)Module1.MixOpa, 0.0, 255.0, 0, 5.0);
			this.GUINudMix.SetcenterscreenX(true);
			this.GUINudMix.SetcenterscreenY(true);
			this.GUINudMix.ACTIONVALCHANGED = this.TRGUINudMixAction;
			this.GUINudPlan3D = this.NewNud("GUINudPlan3D", Module1.GetGUINudPlan3DText(), Module1.GetGUINudPlan3DDesc(), 0, 265, 100);
			this.GUINudPlan3D.Init(0.0, 0.0, 0.0, 0, 1.0);
			this.GUINudPlan3D.SetcenterscreenX(true);
			this.GUINudPlan3D.SetcenterscreenY(true);
			this.GUINudPlan3D.ACTIONVALCHANGED = this.TRGUINudPlan3DAction;
			this.GUIMstrAxe3D = new TRGUIMultiStr();
			this.GUIMstrAxe3D.SetForceNoSortOrder(true);
			this.GUIMstrAxe3D.Init(new string[] { Module1.GetGUIMstrAxe3DText(0), Module1.GetGUIMstrAxe3DText(1), Module1.GetGUIMstrAxe3DText(2) });
			this.PlaceGUI(this.GUIMstrAxe3D, "GUIMstrAxe3D", Module1.GetGUIMstrAxe3DDesc(), 0, 305);
			this.GUIMstrAxe3D.SetcenterscreenX(true);
			this.GUIMstrAxe3D.SetcenterscreenY(true);
			this.GUIMstrAxe3D.ACTIONVALCHANGED = this.TRGUIMstrAxe3DAction;
			this.GUI3Dwidget = new TRGUI3DCubeWidget();
			this.GUI3Dwidget.SetcenterscreenX(true);
			this.GUI3Dwidget.SetcenterscreenY(true);
			this.PlaceGUI(this.GUI3Dwidget, "GUI3Dwidget", Module1.GetGUINudPlan3DDesc(), 0, 270);

			// Drawing tools for plugins that ask for a drawing, on the left.
			this.GUIRbtFDrawOnPBSketch = this.NewFonction("GUIRbtFDrawOnPBSketch", "10", "Pen", "Draw on image.", 100, 200, colFonction, this.TRGUIRbtFDrawOnPBSketchAction);
			this.GUINudDrawOnPBSketchSize = this.NewNud("GUINudDrawOnPBSketchSize", Module1.GetGUINudDrawOnPBSketchSizeText(), Module1.GetGUINudDrawOnPBSketchSizeDesc(), 110, 265, 100);
			this.GUINudDrawOnPBSketchSize.Init(10.0, 1.0, 99.0, 0, 1.0);
			this.GUINudDrawOnPBSketchSize.ACTIONVALCHANGED = this.TRGUINudDrawOnPBSketchSizeAction;
			this.GUIMstrDrawOnPBSketch = new TRGUIMultiStr();
			// The marks keep their order: the first, "M", is the pen a drawing starts with.
			this.GUIMstrDrawOnPBSketch.SetForceNoSortOrder(true);
			this.GUIMstrDrawOnPBSketch.Init(new string[] { "M", "M'", "E" });
			this.PlaceGUI(this.GUIMstrDrawOnPBSketch, "GUIMstrDrawOnPBSketch", Module1.GetGUIMstrDrawOnPBSketchDesc(), 110, 315);
			this.GUIMstrDrawOnPBSketch.ACTIONVALCHANGED = this.TRGUINudDrawOnPBSketchSizeAction;
			this.GUIBooDrawOnPBSketchHide = this.NewBool("GUIBooDrawOnPBSketchHide", Module1.GetGUIBoolDrawOnPBSketchText(), Module1.GetGUIBoolDrawOnPBSketchDesc(), 20, 355);
			this.GUIBooDrawOnPBSketchHide.ACTIONVALCHANGED = this.TRGUINudDrawOnPBSketchSizeAction;

			// Help lines over the image, in the panel PaintHelp draws at (50, 135).
			this.GUITextHelpTitle = this.NewText("GUITextHelpTitle", "", 60, 145, ft16);
			this.GUITextHelpTitle.SetDesc(Module1.GetGUIHelpTitleDesc());
			this.GUITextHelpLine1 = this.NewText("GUITextHelpLine1", "", 60, 180, null);
			this.GUITextHelpLine2 = this.NewText("GUITextHelpLine2", "", 60, 205, null);
			this.GUITextHelpLine3 = this.NewText("GUITextHelpLine3", "", 60, 250, null);
			this.GUITextHelpLine4 = this.NewText("GUITextHelpLine4", "", 60, 275, null);
			this.GUITextHelpLine5 = this.NewText("GUITextHelpLine5", "", 60, 300, null);
			this.GUITextHelpLine1.Setlengthmax(620);
			this.GUITextHelpLine2.Setlengthmax(620);
			this.GUITextHelpLine3.Setlengthmax(620);
			this.GUITextHelpLine4.Setlengthmax(620);
			this.GUITextHelpLine5.Setlengthmax(620);
			this.GUIMstrHelpStep = new TRGUIMultiStr();
			this.GUIMstrHelpStep.SetForceNoSortOrder(true);
			this.GUIMstrHelpStep.Init(new string[] { "" });
			this.PlaceGUI(this.GUIMstrHelpStep, "GUIMstrHelpStep", Module1.GetGUIMstrHelpStepDesc(), 760, 160);
			this.GUIMstrHelpStep.ACTIONVALCHANGED = this.TRGUIHelpStepAction;
			this.GUIRbtFHelpLoadDefault = this.NewFonction("GUIRbtFHelpLoadDefault", ">>", (Module1.Langue == 2) ? "Example" : "Exemple", Module1.GetGUIHelpLoadDefaultDesc(), 760, 315, colFonction, this.TRGUIRbtFHelpLoadDefaultAction);

			// Start button, messages, busy text, plugin output, batch texts, cursor info and the
			// description line at the bottom.
			this.GUIButStart = this.NewRoundButton("GUIButStart", Module1.GetGUIButStartText(), 100, Module1.GetGUIButStartDesc(), -50, 80, ft16, this.TRGUIButStartAction);
			this.GUIButStart.centerscreenX = true;
			this.GUIButStart.centerscreenY = true;
			this.GUITextBatchModeFileNumber = this.NewCentredText("GUITextBatchModeFileNumber", -60, ft16);
			this.GUITextBatchModeFileName = this.NewCentredText("GUITextBatchModeFileName", -30, null);
			this.GUITextBatchModeModuleName = this.NewCentredText("GUITextBatchModeModuleName", 0, null);
			this.GUITextBusy = this.NewCentredText("GUITextBusy", 0, ft16);
			this.GUITextBusy.SetStr(Module1.GetGUITextBusyText());
			this.GUITextOutModule = this.NewText("GUITextOutModule", "", 20, -75, ft12);
			this.GUITextMessage = this.NewText("GUITextMessage", "", 0, -200, ft16);
			this.GUITextCursorInfo = this.NewText("GUITextCursorInfo", "", 0, 0, ft12);
			this.GUITextDesc = this.NewText("GUITextDesc", "", 10, -30, ft12);
			this.GUITextOutModule.Setlengthmax(this.GetW() - 120);
			this.GUITextDesc.Setlengthmax(this.GetW() - 20);
			this.GUITextCursorInfo.Setlengthmax(this.GetW() - 20);
			this.TMouseCursor = new TRGUIText();
			this.TMouseCursor.SetStr("+");

			// At start only the Start button, the release text and the description are shown.
			for (int i = 0; i < this.tabTRGUI.Count; i++)
			{
				this.tabTRGUI[i].SetVisible(false);
			}
			this.GUIButStart.SetVisible(true);
			this.GUITextVersion.SetVisible(true);
			this.GUITextDesc.SetVisible(true);
			this.GUITextFonction.SetY(150);

			Module1.InitDrawOnPB(ref this.DrawOnPB, this.PBshow.Width, this.PBshow.Height);
			Module1.WPB = this.GetW();
			Module1.HPB = this.GetH();
			this.PositionGUIVisualizationUnderGUI();
			this.timShow.Start();
			this.SplashScreen();
			if (this.args.Length > 0)
			{
				this.TRGUIButStartAction(0);
				this.OuvrirAction(this.args[0]);
			}
		}

		/// <summary>
		/// Visibility of the widgets of each list while they are all hidden (Module1.HideAllTRGUI).
		/// </summary>
		private unsafe F1UC* MemTRGUIVisible;

		private unsafe F1UC* MemTRGUIModuleVisible;

		private unsafe F1UC* MemTRGUIHeaderModulesVisible;

		/// <summary>
		/// A double click on the image alternates fit and 1:1.
		/// </summary>
		private bool ResizeOne;

		/// <summary>
		/// The image keeps sliding after a drag is released (Module1.AnimationMove) while this is
		/// set.
		/// </summary>
		private bool GlisseImage;

		/// <summary>
		/// Coarseness of the picture while it moves or zooms: Show draws it at 1/fAcc of its
		/// resolution, and the timer refines it one step per tick down to 1.
		/// </summary>
		private const int FACCMOVE = 4;

		/// <summary>
		/// The two display toggles of the settings that have no Module1 flag, read before their
		/// widgets exist.
		/// </summary>
		private bool INIAxes;

		private bool INIUnitPixel;

		/// <summary>
		/// Gives a widget its Id, description and place, and adds it to the general widgets.
		/// </summary>
		private void PlaceGUI(TRGUI gui, string id, string desc, int x, int y)
		{
			gui.SetId(id);
			gui.SetDesc(desc);
			gui.SetX(x);
			gui.SetY(y);
			this.tabTRGUI.Add(gui);
		}

		/// <summary>
		/// A round button with its caption, font and click action.
		/// </summary>
		private TRGUIRoundButton NewRoundButton(string id, string str, int size, string desc, int x, int y, Font ft, ActionRoundButtonClick act)
		{
			TRGUIRoundButton gui = new TRGUIRoundButton();
			gui.SetStr(str, size);
			gui.SetName(str);
			gui.SetFt(ft);
			gui.ACTIONROUNDBUTTONCLICK = act;
			this.PlaceGUI(gui, id, desc, x, y);
			return gui;
		}

		/// <summary>
		/// A plugin list button with its name, its "+" text and its colour.
		/// </summary>
		private TRGUIRoundButtonFonction NewFonction(string id, string name, string plus, string desc, int x, int y, Color col, ActionRoundButtonClick act)
		{
			TRGUIRoundButtonFonction gui = new TRGUIRoundButtonFonction();
			gui.Init(name, plus, desc, col);
			gui.SetName(plus);
			gui.SetACTIONROUNDBUTTONCLICK(act);
			this.PlaceGUI(gui, id, desc, x, y);
			return gui;
		}

		/// <summary>
		/// A toggle with its caption.
		/// </summary>
		private TRGUIBool NewBool(string id, string str, string desc, int x, int y)
		{
			TRGUIBool gui = new TRGUIBool();
			gui.SetStr(str);
			gui.SetName(str);
			this.PlaceGUI(gui, id, desc, x, y);
			return gui;
		}

		/// <summary>
		/// A numerical selection with its caption and width, drawn on the view.
		/// </summary>
		private TRGUINumericalSelection NewNud(string id, string str, string desc, int x, int y, int lengthmax)
		{
			TRGUINumericalSelection gui = new TRGUINumericalSelection();
			gui.Setlengthmax(lengthmax);
			gui.SetText(str);
			gui.SetAff(this.PBshow);
			this.PlaceGUI(gui, id, desc, x, y);
			return gui;
		}

		/// <summary>
		/// A text; without a font it keeps the widget's own.
		/// </summary>
		private TRGUIText NewText(string id, string str, int x, int y, Font ft)
		{
			TRGUIText gui = new TRGUIText();
			gui.SetStr(str);
			if (ft != null)
			{
				gui.SetFt(ft);
			}
			this.PlaceGUI(gui, id, "", x, y);
			return gui;
		}

		/// <summary>
		/// A text centred on the view, at y from its middle.
		/// </summary>
		private TRGUIText NewCentredText(string id, int y, Font ft)
		{
			TRGUIText gui = this.NewText(id, "", 0, y, ft);
			gui.centertext = true;
			gui.centerscreenX = true;
			gui.centerscreenY = true;
			return gui;
		}

		/// <summary>
		/// Hover, press, release and double click go to the three widget lists. When no widget is
		/// under the mouse at the press, a left drag moves the split line (modes 4 and 5, near
		/// it), draws (a plugin's drawing mode) or pans the image; a right drag drives the
		/// numerical selections bound to vertical and horizontal moves.
		/// </summary>
		private void PBshow_MouseMove(object sender, MouseEventArgs e)
		{
			Module1.MouseX = e.X;
			Module1.MouseY = e.Y;
			this.TRGUI_MouseMove();
			this.TRGUIModule_MouseMove();
			this.TRGUIHeaderModules_MouseMove();
			this.XlineMouseMove();
			if (Module1.updatepos12 && Module1.MaJpos12(this.GetW(), e.X))
			{
				this.Show(1);
			}
			if (Module1.OnPictureDrawMode != 0)
			{
				Module1.DrawOnPBMouseMove(this.DrawOnPB, e.X, e.Y);
			}
			if (this.DoGUINumSelMouseUpDown)
			{
				this.PBshow_DoGUINumSelMouseUpDown();
			}
			if (this.DoGUINumSelMouseRightLeft)
			{
				this.PBshow_DoGUINumSelMouseRightLeft();
			}
			this.GUI_Desc();
			this.MaJCursorInfo();
			this.PBshow.Invalidate();
		}

		/// <summary>
		/// The press, as described at PBshow_MouseMove.
		/// </summary>
		private void PBshow_MouseDown(object sender, MouseEventArgs e)
		{
			Module1.MouseX = e.X;
			Module1.MouseY = e.Y;
			Module1.MouseXold = e.X;
			Module1.MouseYold = e.Y;
			bool isrightbutton = e.Button == MouseButtons.Right;
			bool surGUI = this.TRGUI_IsMouseIsOn() || this.TRGUIModule_IsMouseIsOn() || this.TRGUIHeaderModules_IsMouseIsOn();
			this.TRGUI_MouseDown(isrightbutton);
			this.TRGUIModule_MouseDown(isrightbutton);
			this.TRGUIHeaderModules_MouseDown(isrightbutton);
			if (!surGUI)
			{
				if (isrightbutton)
				{
					this.DoGUINumSelMouseUpDown = this.GUINumSelMouseUpDownIsActivated;
					this.DoGUINumSelMouseRightLeft = this.GUINumSelMouseRightLeftIsActivated;
					if (this.DoGUINumSelMouseUpDown)
					{
						this.GUINumSelMouseUpDownoldValue = this.GUINumSelMouseUpDown.GetValue();
					}
					if (this.DoGUINumSelMouseRightLeft)
					{
						this.GUINumSelMouseRightLeftoldValue = this.GUINumSelMouseRightLeft.GetValue();
					}
				}
				else if (this.XlineMouseDown())
				{
				}
				else if ((Module1.modeshow == 4 || Module1.modeshow == 5) && Math.Abs(e.X - this.GetW() * Module1.pos12) < 10.0)
				{
					Module1.updatepos12 = true;
				}
				else if (Module1.OnPictureDrawMode != 0)
				{
					Module1.DrawOnPBMouseDown(this.DrawOnPB, e.X, e.Y, true);
				}
				else if (!this.NoImageMove && !Module1.MemHeaderModulesStopMouseMove)
				{
					Module1.ImageMove = true;
					this.GlisseImage = false;
					Module1.vX = 0.0;
					Module1.vY = 0.0;
				}
			}
			this.SafeRefresh();
		}

		/// <summary>
		/// The release, as described at PBshow_MouseMove.
		/// </summary>
		private void PBshow_MouseUp(object sender, MouseEventArgs e)
		{
			Module1.MouseX = e.X;
			Module1.MouseY = e.Y;
			// The plugin button under the mouse becomes the selected plugin before its click action
			// runs.
			if (this.TRGUIHeaderModules_IsMouseIsOn())
			{
				this.UpdatePOSHeaderModules();
			}
			this.TRGUI_MouseUp();
			this.TRGUIModule_MouseUp();
			this.TRGUIHeaderModules_MouseUp();
			if (Module1.ImageMove)
			{
				Module1.ImageMove = false;
				this.GlisseImage = true;
			}
			Module1.updatepos12 = false;
			this.XlineMouseUp();
			this.DoGUINumSelMouseUpDown = false;
			this.DoGUINumSelMouseRightLeft = false;
			if (Module1.OnPictureDrawMode != 0 && Module1.DrawOnPBMouseUp(this.DrawOnPB, e.X, e.Y) && Module1.SaveOnDiskDrawOnPB(ref this.DrawOnPB, this.FileNameForDrawOnPB()))
			{
				this.TRGUIModuleParamAction(0);
			}
			this.GUI_Desc();
			this.SafeRefresh();
		}

		/// <summary>
		/// On the image, a double click alternates fit and 1:1 and a right double click hides or
		/// shows all the widgets.
		/// </summary>
		private unsafe void PBshow_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			bool surGUI = this.TRGUI_IsMouseIsOn() || this.TRGUIModule_IsMouseIsOn() || this.TRGUIHeaderModules_IsMouseIsOn();
			this.TRGUI_MouseDoubleClick();
			this.TRGUIModule_MouseDoubleClick();
			this.TRGUIHeaderModules_MouseDoubleClick();
			if (surGUI)
			{
				this.SafeRefresh();
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				bool visible = Module1.TRGUIisVisible;
				bool visibleModule = visible;
				bool visibleHeaderModules = visible;
				fixed (bool* isVisible = &Module1.TRGUIisVisible)
				{
					Module1.HideShowAllTRGUI(this.tabTRGUI, this.MemTRGUIVisible, isVisible);
				}
				Module1.HideShowAllTRGUI(this.tabTRGUIModule, this.MemTRGUIModuleVisible, &visibleModule);
				Module1.HideShowAllTRGUI(this.tabTRGUIHeaderModules, this.MemTRGUIHeaderModulesVisible, &visibleHeaderModules);
				this.Message(Module1.TRGUIisVisible ? Module1.GetMessageShowGUI() : Module1.GetMessageHideGUI());
				Module1.WPB = this.GetW();
				this.Show(1);
			}
			else if (!this.NoImageScale)
			{
				this.ResizeOne = !this.ResizeOne;
				this.Message(this.ResizeOne ? Module1.GetMessageResizeOne() : Module1.GetMessageResizeFit());
				this.Show(this.ResizeOne ? 4 : 3);
			}
		}

		/// <summary>
		/// A wheel notch zooms by a tenth around the mouse (Module1.ComputeImageScale, run by the
		/// timer), unless zooming is off or a widget is under the mouse.
		/// </summary>
		private void Form1_MouseWheel(object sender, MouseEventArgs e)
		{
			Module1.MouseX = e.X;
			Module1.MouseY = e.Y;
			if (this.TRGUI_IsMouseIsOn() || this.TRGUIModule_IsMouseIsOn() || this.TRGUIHeaderModules_IsMouseIsOn())
			{
				return;
			}
			if (this.NoImageScale || Module1.MemHeaderModulesStopMouseScale)
			{
				return;
			}
			double pas = Module1.scale * 0.1;
			if (e.Delta > 0)
			{
				pas = -pas;
			}
			Module1.vscale = pas;
			Module1.vscaleh = pas;
			Module1.ImageScale = true;
		}

		/// <summary>
		/// Every 20 ms: the message fades and pulses, the polls of the plugin runs and batch, the
		/// help flash and image, then pan, zoom and slide. A moved or zoomed picture is drawn coarse
		/// (fAcc FACCMOVE) and refined one step per tick; Show(2) draws at the current fAcc, and 0
		/// means done. The window is repainted only when something changed.
		/// </summary>
		private void timShow_Tick(object sender, EventArgs e)
		{
			bool maj = this.AnimationMessage();
			maj = this.AnimationTextMessage() || maj;
			maj = this.UpdateButStart() || maj;
			maj = this.UpdateButExport() || maj;
			maj = this.UpdateTextBatchMode() || maj;
			maj = this.UpdateTextOutModule() || maj;
			this.UpdateExecuteButton();
			this.UpdatePreviewBool();
			this.ExecuteModule();
			this.PreviewModule();
			this.BatchModeLoadandStartModuleAction();
			this.BatchModeSaveAction();
			if (this.FlashGUIId != "")
			{
				maj = this.FlashGUI(this.FlashGUIId) || maj;
			}
			maj = this.AnimateHelpImage() || maj;
			bool bouge = false;
			if (Module1.ImageMove)
			{
				Module1.ComputeImageMove(true);
				bouge = Module1.vX != 0.0 || Module1.vY != 0.0;
			}
			else if (this.GlisseImage)
			{
				Module1.vscale = 0.0;
				Module1.vscaleh = 0.0;
				Module1.AnimationMove();
				this.GlisseImage = Math.Abs(Module1.vX) >= 2.0 || Math.Abs(Module1.vY) >= 2.0;
				bouge = true;
			}
			if (Module1.ImageScale)
			{
				Module1.ComputeImageScale(this.GetW(), this.GetH());
				Module1.ImageScale = false;
				bouge = true;
			}
			if (bouge)
			{
				Module1.fAcc = FACCMOVE;
				this.Show(2);
				return;
			}
			// A message fades in and out over a refinement from 15 down to 1 (AnimationMessage).
			if (this.ShowMessage && Module1.fAcc < 1)
			{
				Module1.fAcc = 16;
			}
			if (Module1.fAcc > 1)
			{
				Module1.fAcc--;
				this.Show(2);
				return;
			}
			if (Module1.fAcc == 1)
			{
				Module1.fAcc = 0;
				maj = true;
			}
			if (maj)
			{
				this.PBshow.Invalidate();
			}
		}

		/// <summary>
		/// The settings file, INE.ini beside the program.
		/// </summary>
		private string FileINI()
		{
			return Path.Combine(Parameters.GetDir(), "INE.ini");
		}

		/// <summary>
		/// Writes the user's settings, one "name=value" line each, to INE.ini in the program's
		/// folder: language, plugins folder, last data folder and the display toggles.
		/// </summary>
		private void SaveINIPlugIm()
		{
			StreamWriter streamWriter = new StreamWriter(this.FileINI());
			streamWriter.WriteLine("Langue=" + Module1.Langue.ToString());
			streamWriter.WriteLine("PlugInsDir=" + Parameters.PlugInsDir);
			streamWriter.WriteLine("DirData=" + this.ofd.InitialDirectory);
			streamWriter.WriteLine("Axes=" + this.GUIBool2D3DAxis.GetStringValue());
			streamWriter.WriteLine("LockAR=" + (Module1.KeepAspectRatio ? "true" : "false"));
			streamWriter.WriteLine("AutoDyn=" + (Module1.AdaptLocal ? "true" : "false"));
			streamWriter.WriteLine("AutoDynValue=" + Module1.PourcAdaptLocal.ToString(CultureInfo.InvariantCulture));
			streamWriter.WriteLine("HQScale=" + (Module1.ZoomFilter ? "true" : "false"));
			streamWriter.WriteLine("QualityReduction=" + (Module1.QualityReduction ? "true" : "false"));
			streamWriter.WriteLine("UnitPixel=" + this.GUIBoolUnitinPixel.GetStringValue());
			streamWriter.WriteLine("VisualizationUnderGUI=" + (Module1.VisualizationUnderGUI ? "true" : "false"));
			streamWriter.Close();
		}

		/// <summary>
		/// Reads back what SaveINIPlugIm wrote; a missing file or name keeps the default. The two
		/// toggles without a Module1 flag are kept until their widgets exist.
		/// </summary>
		private void LireINI()
		{
			string fn = this.FileINI();
			if (!File.Exists(fn))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(fn))
			{
				int pos = line.IndexOf('=');
				if (pos < 0)
				{
					continue;
				}
				string name = line.Substring(0, pos);
				string value = line.Substring(pos + 1);
				bool val = value == "true";
				if (name == "Langue")
				{
					Module1.Langue = Module1.GetIntFromStr(value);
				}
				if (name == "PlugInsDir")
				{
					Parameters.PlugInsDir = value;
				}
				if (name == "DirData")
				{
					this.ofd.InitialDirectory = value;
				}
				if (name == "Axes")
				{
					this.INIAxes = val;
				}
				if (name == "LockAR")
				{
					Module1.KeepAspectRatio = val;
				}
				if (name == "AutoDyn")
				{
					Module1.AdaptLocal = val;
				}
				if (name == "AutoDynValue")
				{
					Module1.PourcAdaptLocal = Module1.GetDoubleFromStr(value);
				}
				if (name == "HQScale")
				{
					Module1.ZoomFilter = val;
				}
				if (name == "QualityReduction")
				{
					Module1.QualityReduction = val;
				}
				if (name == "UnitPixel")
				{
					this.INIUnitPixel = val;
				}
				if (name == "VisualizationUnderGUI")
				{
					Module1.VisualizationUnderGUI = val;
				}
			}
		}

	}
}
