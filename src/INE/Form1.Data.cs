using System;

namespace INE
{
	// Opening and saving from the window (filled by the data issue).
	public partial class Form1
	{
		private void OuvrirData0(string fn, int option) { throw new NotImplementedException(); }
		private void SauverData(string fn) { throw new NotImplementedException(); }
	}
}
