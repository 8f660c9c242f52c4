using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace INE
{
	// Plugin output and preview.
	public partial class Form1
	{
		/// <summary>
		/// Each output line of the plugin comes on the process's reader thread; the label is set on
		/// the window's thread, behind the "[name output]  " prefix. An empty line leaves the bare
		/// prefix, which UpdateTextOutModule hides; the end of the output (no line) keeps the last.
		/// </summary>
		private void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			string data = e.Data;
			if (data == null)
			{
				return;
			}
			this.BeginInvoke((MethodInvoker)delegate
			{
				if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
				{
					this.GUITextOutModule.SetStr("[" + this.tabHeaderModules[Module1.POSHeaderModules].Name + " output]  " + data);
				}
			});
		}

		/// <summary>
		/// Runs after a preview has been loaded into slot 1. A single view of data 0 turns into the
		/// view beside it (mode 3), or into the preview alone (mode 2) for a plugin that hides the
		/// mode selector. The first load after Preview is switched on fits with FitonPreview or
		/// shows at 1:1 with OneonPreview; the Always options do so on every load; the later test
		/// wins. Otherwise the redraw keeps the current zoom.
		/// </summary>
		private void ActionsIfPreviewLoadIsOK()
		{
			int option = 1;
			if (Module1.PreviewLoadOnce && Module1.MemHeaderModulesFitonPreview)
			{
				option = 3;
			}
			if (Module1.PreviewLoadOnce && Module1.MemHeaderModulesOneonPreview)
			{
				option = 4;
			}
			if (Module1.MemHeaderModulesAlwaysFitonPreview)
			{
				option = 3;
			}
			if (Module1.MemHeaderModulesAlwaysOneonPreview)
			{
				option = 4;
			}
			Module1.PreviewLoadOnce = false;
			if (Module1.modeshow == 1)
			{
				Module1.modeshow = Module1.MemHeaderModulesHideShowMode ? 2 : 3;
				this.GUIMstrAffMode.DoACTIONVALCHANGED = false;
				this.GUIMstrAffMode.SetPos(Module1.modeshow - 1);
				this.GUIMstrAffMode.DoACTIONVALCHANGED = true;
			}
			this.ShowModeSelection();
			if (Module1.MemHeaderModulesHideShowMode)
			{
				this.GUIMstrAffMode.SetVisible(false);
			}
			// Drag bindings made from the plugin's parameters are kept while the preview follows them.
			this.Navigation3DWithoutUpdate();
			this.Navigation3DMouseInteractionNoInitGUINumSelMouse();
			this.ShowLUT();
			this.Show2D3DAxis();
			this.Show(option);
			GC.KeepAlive(this);
		}
	}
}
