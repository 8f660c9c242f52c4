using System;

namespace INE
{
	// The plugin list and parameter panel actions (filled by the plugins issue).
	public partial class Form1
	{
		private void TRGUIShowFonctionAction(int val) { throw new NotImplementedException(); }
		private void TRGUIModuleParamAction(int val) { throw new NotImplementedException(); }
		private void UpdateParamInternal() { throw new NotImplementedException(); }
	}
}
