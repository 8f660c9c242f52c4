using System;
using System.Windows.Forms;

namespace INE
{
	// Construction, input, timer and settings of the window (filled by the widgets issue).
	public partial class Form1
	{
		public Form1(string[] args)
		{
			this.args = args;
			this.InitializeComponent();
		}

		private void PBshow_MouseMove(object sender, MouseEventArgs e) { throw new NotImplementedException(); }
		private void PBshow_MouseDown(object sender, MouseEventArgs e) { throw new NotImplementedException(); }
		private void PBshow_MouseUp(object sender, MouseEventArgs e) { throw new NotImplementedException(); }
		private void PBshow_MouseDoubleClick(object sender, MouseEventArgs e) { throw new NotImplementedException(); }
		private void Form1_MouseWheel(object sender, MouseEventArgs e) { throw new NotImplementedException(); }
		private void timShow_Tick(object sender, EventArgs e) { throw new NotImplementedException(); }
		private void SaveINIPlugIm() { throw new NotImplementedException(); }
	}
}
