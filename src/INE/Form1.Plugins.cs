using System;

namespace INE
{
	// The plugin list and parameter panel actions.
	public partial class Form1
	{
		/// <summary>
		/// Back to the plugin list: the plugin is stopped and its preview switched off, the list
		/// is read again from the plugins folder (a plugin just installed shows) and rebuilt from
		/// the top, no plugin stays selected. The drags bound to its parameters go (a volume's plane
		/// keeps its drag) and its drawing ends. val -1 skips the closing redraw.
		/// </summary>
		private void TRGUIShowFonctionAction(int val)
		{
			this.StopModule(0);
			if (this.GUIBoolPreview.GetValue())
			{
				this.GUIBoolPreview.SetValue(false);
			}
			this.tabParamModule.Clear();
			this.tabTRGUIModule.Clear();
			Module1.POSHeaderModules = -1;
			this.Navigation3DMouseInteraction();
			this.DrawOnStop();
			this.ShowGUIFonction();
			this.GUIRbtFInstallPlugin.SetVisible(true);
			Module1.InitHeaderModules(Parameters.GetPlugInsDir(), ref this.tabHeaderModules);
			this.InitFonctionGUI();
			this.MaJPosYGUIHeaderModules();
			this.MaJPosYGUIModule();
			this.UpdateHelp();
			if (val != -1)
			{
				this.Show(7);
			}
		}

		/// <summary>
		/// A parameter widget changed: the parameters take the widgets' values and go to the PAR
		/// file with the current state, then the plugin is restarted when it asks for it
		/// (RestartIfUpdate), or started when it is no longer running. Nothing happens without a
		/// selected plugin.
		/// </summary>
		private void TRGUIModuleParamAction(int val)
		{
			this.UpdateParamFromGUI();
			this.XlineUpdateFromGUI();
			this.UpdateParamInternal();
			if (!this.SaveParamToPARXML())
			{
				return;
			}
			if (this.MemHeaderModulesRestartIfUpdate)
			{
				this.StartModule(0);
			}
			else
			{
				this.ReStartModuleIfKill(0);
			}
		}

		/// <summary>
		/// Copies the current state into the selected plugin's header, which SaveToPARXML writes
		/// into the PAR file: data file names, LUT and its bounds, view offsets, scale and size,
		/// 3D plane and axis, axis names and units of data 0, run flags and the time.
		/// </summary>
		private unsafe void UpdateParamInternal()
		{
			if (Module1.POSHeaderModules < 0 || Module1.POSHeaderModules >= this.tabHeaderModules.Count)
			{
				return;
			}
			HEADERMODULEOBJ head = this.tabHeaderModules[Module1.POSHeaderModules];
			head.FileDir = this.DirData0;
			head.FileName = this.FileNameData0;
			head.FileNameFull = this.FileNameFullData0;
			head.LUT = this.GUIMstrLUT.GetPos();
			head.LUTmin = this.GUINudLUTvalmin.GetValue();
			head.LUTmax = this.GUINudLUTvalmax.GetValue();
			head.decalX = (int)Module1.decalX;
			head.decalY = (int)Module1.decalY;
			head.scale = Module1.scale;
			head.WPB = Module1.WPB;
			head.HPB = Module1.HPB;
			head.Plan3D = Module1.Plan3D;
			head.Axe3D = Module1.Axe3D;
			if (Module1.UNIT0 != null)
			{
				head.XName = new string(Module1.UNIT0->XName);
				head.YName = new string(Module1.UNIT0->YName);
				head.ZName = new string(Module1.UNIT0->ZName);
				head.XUnit = new string(Module1.UNIT0->XUnit);
				head.YUnit = new string(Module1.UNIT0->YUnit);
				head.ZUnit = new string(Module1.UNIT0->ZUnit);
				head.XStart = Module1.UNIT0->XStart;
				head.YStart = Module1.UNIT0->YStart;
				head.ZStart = Module1.UNIT0->ZStart;
				head.XIncr = Module1.UNIT0->XIncr;
				head.YIncr = Module1.UNIT0->YIncr;
				head.ZIncr = Module1.UNIT0->ZIncr;
			}
			head.procExecute = Module1.procExecute;
			head.BatchMode = Module1.BatchMode;
			head.Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
		}
	}
}
