using System;
using System.Diagnostics;

namespace INE
{
	// Plugin output and preview (filled by the running-plugins issue).
	public partial class Form1
	{
		private void OnOutputDataReceived(object sender, DataReceivedEventArgs e) { throw new NotImplementedException(); }
		private void ActionsIfPreviewLoadIsOK() { throw new NotImplementedException(); }
	}
}
