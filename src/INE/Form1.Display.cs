using System;

namespace INE
{
	// Rendering the data into BMPshow (filled by the display issue).
	public partial class Form1
	{
		public void Show(int option) { throw new NotImplementedException(); }
		private void ShowLUT() { throw new NotImplementedException(); }
		private void UpdateLUTColour() { throw new NotImplementedException(); }
		private void PrepareNavigation3D() { throw new NotImplementedException(); }
	}
}
