using System;

namespace INE
{
	// The Stop/Exit button of a batch run.
	public partial class Form1
	{
		/// <summary>
		/// During a run ("Stop") the running plugin is killed and the batch parameters are shown
		/// again; after "Batch process completed" ("Exit") batch mode is left for the main screen.
		/// Both go through the Start action, which clears the batch state and rebuilds the plugin
		/// list; the batch entry is found again there by its INI file.
		/// </summary>
		public void TRGUIButStopBatchModeAction(int option)
		{
			bool stop = this.BaMBatchModeGo;
			string ini = this.MemHeaderModulesINI;
			this.StopModule(0);
			this.TRGUIButStartAction(0);
			if (stop)
			{
				for (int i = 0; i < this.tabHeaderModules.Count; i++)
				{
					if (this.tabHeaderModules[i].INI == ini)
					{
						this.UpdatePOSHeaderModules(i);
						this.TRGUIShowModuleParamAction(0);
					}
				}
			}
			GC.KeepAlive(this);
		}
	}
}
