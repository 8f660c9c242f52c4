using System;

namespace INE
{
	// Lines bound to plugin parameters.
	public partial class Form1
	{
		/// <summary>
		/// Takes the values of the parameter widgets and shows those flagged NUDXline as lines on
		/// the plots of both slots, dropping the lines of parameters no longer there, and draws
		/// the plots again when they have lines.
		/// </summary>
		private unsafe void XlineUpdateFromGUI()
		{
			this.UpdateParamFromGUI();
			bool maj = false;
			if (Module1.GBP0 != null)
			{
				Module1.GBP0->G.Xlines.Clear();
				maj = Module1.UpdateXline(Module1.GBP0, this.tabParamModule);
			}
			if (Module1.GBP1 != null)
			{
				Module1.GBP1->G.Xlines.Clear();
				maj = Module1.UpdateXline(Module1.GBP1, this.tabParamModule) || maj;
			}
			if (maj)
			{
				this.Show(1);
			}
		}

		/// <summary>
		/// Mouse down on the view: takes a parameter line of a plot under the mouse; true when the
		/// press is the line's (the view then does not pan).
		/// </summary>
		private bool XlineMouseDown()
		{
			return Module1.XlineMouseDown();
		}

		/// <summary>
		/// Mouse move while a line is dragged: its value goes into the parameter and its widget,
		/// and the plot is drawn again.
		/// </summary>
		private bool XlineMouseMove()
		{
			if (!Module1.XlineMouseMove(this.tabParamModule))
			{
				return false;
			}
			for (int i = 0; i < this.tabTRGUIModule.Count; i++)
			{
				Module1.UpdateModuleTRGUI(this.tabTRGUIModule[i], this.tabParamModule);
			}
			this.Show(1);
			return true;
		}

		/// <summary>
		/// Mouse up: the drag ends and the parameter change acts as a change of its widget.
		/// </summary>
		private bool XlineMouseUp()
		{
			if (!Module1.XlineMouseUp())
			{
				return false;
			}
			this.TRGUIModuleParamAction(0);
			return true;
		}
	}
}
