using System;

namespace INE
{
	// Lines bound to plugin parameters (filled by the curves issue).
	public partial class Form1
	{
		private void XlineUpdateFromGUI() { throw new NotImplementedException(); }
	}
}
