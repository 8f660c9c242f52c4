using System;
using System.Drawing.Imaging;
using System.IO;

namespace INE
{
	// Opening and saving from the window.
	public partial class Form1
	{
		/// <summary>
		/// Loads a file into slot 0, as OuvrirData1 does for slot 1, and redraws with option. A file
		/// of a type the program cannot show is engaged as it is (TypeData0 0, the splash shown),
		/// for the plugins whose input is that extension. A file that cannot be read leaves the
		/// previous data in place.
		/// </summary>
		private void OuvrirData0(string fn, int option)
		{
			this.Busy(true);
			if (!Module1.FileIsAccessible(fn))
			{
				this.Message(Module1.GetMessageFileIsNotAccessible());
			}
			else if (!Module1.ChargerDataConnu(fn))
			{
				this.Message(Module1.GetMessageOpenTypeFileUnknown());
				this.SplashScreen();
			}
			else if (Module1.ChargerData0(fn))
			{
				string ext = Path.GetExtension(fn).ToLower();
				int select = 1;
				if (ext == ".tif" || ext == ".tiff")
				{
					select = 2;
				}
				if (ext == ".fda")
				{
					select = 3;
				}
				if (Module1.TypeData0 < 200)
				{
					select = 4;
				}
				this.Message(Module1.GetGUITextMessageText(select));
				this.InitInfoforFileData0(true);
				this.HideCursorInfo = false;
				this.NoImageMove = false;
				this.NoImageScale = false;
				this.Fitonresize = false;
				this.Navigation3D();
				this.Navigation3DMouseInteraction();
				this.InitDrawSketch();
				this.DrawOnStop();
				this.Show(option);
			}
			else
			{
				this.Message(Module1.GetMessageFileIsNotAccessible());
			}
			this.Busy(false);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Saves the shown data; a save that fails (a folder that does not exist, say) says the
		/// file is not accessible.
		/// </summary>
		private void SauverData(string fn)
		{
			this.Busy(true);
			if (Module1.SaveData(fn))
			{
				this.Message(Module1.GetMessageSave());
			}
			else
			{
				this.Message(Module1.GetMessageFileIsNotAccessible());
			}
			this.Busy(false);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The .png capture: the view as last drawn into BMPshow.
		/// </summary>
		internal bool CaptureVue(string fn)
		{
			if (this.BMPshow == null)
			{
				return false;
			}
			FileStream fs = new FileStream(fn, FileMode.Create);
			this.BMPshow.Save(fs, ImageFormat.Png);
			fs.Close();
			return true;
		}
	}
}
