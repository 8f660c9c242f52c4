/*
 * Runs the main window of the workbench. Data is painted into one PictureBox, and every control
 * over it is a custom-drawn widget held in one of three lists, which the broadcast helpers feed
 * with paint, mouse and key events. State is shared mostly through static fields of Module1: slot
 * data types, display mode, selected plugin index, and preview and execute flags. Choosing a
 * plugin caches its header, loads parameters from INI and PAR XML, writes the data to its IN file
 * and starts its executable with captured output. Polling methods then load OUT, PREV and export
 * files, extend an undo/redo history, and step batch runs through folders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Shell32;

namespace INE {
	public partial class Form1 : Form
	{
		//Form remplace la méthode Dispose pour nettoyer la liste des composants.
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// disposing is true for an explicit Dispose call, which also tears down the plugin
			// process, settings and components. It is false on the finalizer path, where only the
			// base class is told to release its own resources.
			if (disposing)
			{
				// The try/finally makes base.Dispose(true) run even when my_dispose throws, for
				// example while saving settings, so the form's handle is still released.
				try
				{
					this.my_dispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Shutdown order: a still-running plugin process is killed first so it does not outlive
		/// the window. Then the settings are written by SaveINIPlugIm, and only after that is the
		/// designer component container disposed.
		/// </summary>
		private void my_dispose()
		{
			// HasExited and Kill throw when no process was ever started or it ended in between.
			// The empty catch lets shutdown continue in every such case.
			try
			{
				Process process = this.proc;
				if (process != null && !process.HasExited)
				{
					this.proc.Kill();
				}
			}
			catch (Exception)
			{
			}
			this.SaveINIPlugIm();
			IContainer container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		/// <summary>
		/// Builds the designer controls. PBshow fills the whole client area and has every mouse,
		/// drag, paint and resize handler wired to it. The open and save dialogs set validity flags
		/// in their FileOk handlers. The timer ticks every 20 ms. PBSplachScreen stays hidden and
		/// only serves as the source of the splash and batch background image.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Form1));
			this.PBshow = new PictureBox();
			this.ofd = new OpenFileDialog();
			this.sfd = new SaveFileDialog();
			this.timShow = new Timer(this.components);
			this.PBSplachScreen = new PictureBox();
			((ISupportInitialize)this.PBshow).BeginInit();
			((ISupportInitialize)this.PBSplachScreen).BeginInit();
			this.SuspendLayout();
			this.PBshow.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.PBshow.Cursor = Cursors.Arrow;
			this.PBshow.Dock = DockStyle.Fill;
			Point location = new Point(0, 0);
			this.PBshow.Location = location;
			this.PBshow.Name = "PBshow";
			Size size = new Size(1008, 730);
			this.PBshow.Size = size;
			this.PBshow.TabIndex = 0;
			this.PBshow.TabStop = false;
			this.PBshow.MouseLeave += this.PBshow_MouseLeave;
			this.PBshow.MouseMove += this.PBshow_MouseMove;
			this.PBshow.MouseDoubleClick += this.PBshow_MouseDoubleClick;
			this.PBshow.DragDrop += this.PBshow_DragDrop;
			this.PBshow.MouseDown += this.PBshow_MouseDown;
			this.PBshow.Paint += this.PBshow_Paint;
			this.PBshow.MouseUp += this.PBshow_MouseUp;
			this.PBshow.DragEnter += this.PBshow_DragEnter;
			this.PBshow.SizeChanged += this.PBshow_SizeChanged;
			this.ofd.Filter = "All supported files|*.fda;*.bmp;*.jpg;*.png;*.tif;*.tiff;*.cur;*.csv;*.txt|All files|*.*|BMP|*.bmp|TIF|*.tif|TIFF|*.tiff|CUR|*.cur|FDA|*.fda|JPG|*.jpg|PNG|*.png|CSV|*.csv|curve TXT|*.txt";
			this.ofd.FileOk += this.ofd_FileOk;
			this.sfd.FileOk += this.sfd_FileOk;
			this.timShow.Interval = 20;
			this.timShow.Tick += this.timShow_Tick;
			this.PBSplachScreen.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
			this.PBSplachScreen.BackgroundImage = (Image)componentResourceManager.GetObject("PBSplachScreen.BackgroundImage");
			this.PBSplachScreen.BackgroundImageLayout = ImageLayout.None;
			this.PBSplachScreen.Image = (Image)componentResourceManager.GetObject("PBSplachScreen.Image");
			this.PBSplachScreen.InitialImage = (Image)componentResourceManager.GetObject("PBSplachScreen.InitialImage");
			location = new Point(0, 0);
			this.PBSplachScreen.Location = location;
			this.PBSplachScreen.Name = "PBSplachScreen";
			size = new Size(29, 24);
			this.PBSplachScreen.Size = size;
			this.PBSplachScreen.TabIndex = 1;
			this.PBSplachScreen.TabStop = false;
			this.PBSplachScreen.Visible = false;
			this.AllowDrop = true;
			this.PBshow.AllowDrop = true;
			SizeF autoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleDimensions = autoScaleDimensions;
			this.AutoScaleMode = AutoScaleMode.Font;
			size = new Size(1008, 730);
			this.ClientSize = size;
			this.Controls.Add(this.PBSplachScreen);
			this.Controls.Add(this.PBshow);
			this.Cursor = Cursors.Arrow;
			this.DoubleBuffered = true;
			this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			this.Name = "Form1";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "plug im!";
			this.MouseWheel += this.Form1_MouseWheel;
			this.KeyPress += this.Form1_KeyPress;
			this.KeyUp += this.Form1_KeyUp;
			((ISupportInitialize)this.PBshow).EndInit();
			((ISupportInitialize)this.PBSplachScreen).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Returns the layout width used for centring and clipping. It is PBshow.Width plus the
		/// side panel width GUIModuleLimitX0 when the view is not placed under the panel and the
		/// panel is in use. Example: PBshow 1008 wide, GUIModuleLimitX0 300, data loaded in mode 1
		/// gives 1308; with VisualizationUnderGUI set it stays 1008.
		/// </summary>
		public int GetW()
		{
			int offset = 0;
			int gUIModuleLimitX;
			if (Module1.VisualizationUnderGUI)
			{
				gUIModuleLimitX = offset;
			}
			else
			{
				gUIModuleLimitX = Module1.GUIModuleLimitX0;
			}
			offset = gUIModuleLimitX;
			// The panel offset is dropped when the slot being shown is empty (type 0): slot 0 in
			// mode 1, slot 1 in mode 2, or both slots in the combined modes above 2. It is also
			// dropped when the general widgets are hidden.
			if ((Module1.TypeData0 == 0 && Module1.modeshow == 1) || (Module1.TypeData1 == 0 && Module1.modeshow == 2) || (Module1.TypeData0 == 0 && Module1.TypeData1 == 0 && Module1.modeshow > 2) || !Module1.TRGUIisVisible)
			{
				offset = 0;
			}
			return this.PBshow.Width + offset;
		}

		public int GetH()
		{
			return this.PBshow.Height;
		}

		/// <summary>
		/// Advances the frames of animated images registered with ImageAnimator, which is only the
		/// help image set up in UpdateHelpShow. It does this only after a help image has loaded,
		/// and reports whether it did.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AnimateHelpImage()
		{
			if (!Module1.HelpImageOK)
			{
				return false;
			}
			ImageAnimator.UpdateFrames();
			return true;
		}

		/// <summary>
		/// Refresh paints synchronously, so any exception raised while painting surfaces here. It
		/// is swallowed and returned as false, so callers inside event handlers never fail because
		/// of a paint error.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SafeRefresh()
		{
			try
			{
				this.Refresh();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns false only when querying the WPF clipboard throws; the value returned by
		/// ContainsImage is not part of the result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool SafeClipboardContainsImage()
		{
			try
			{
				System.Windows.Clipboard.ContainsImage();
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the status description. The loops run in order over general widgets, parameter
		/// widgets and plugin buttons, so the hovered widget found last wins. When nothing is
		/// hovered and a file is open, the text falls back to file details. Example: DirData0
		/// "C:\data\run1" and file "a.tif" give "File : a.tif | Dir : run1 | Full :
		/// C:\data\run1\a.tif".
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool GUI_Desc()
		{
			// The description is cleared first because an empty string later means that no widget
			// is under the mouse, which the file-details fallback tests for.
			this.GUITextDesc.SetStr("");
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					if (this.tabTRGUI[i].GetIsMouseOn())
					{
						this.GUITextDesc.SetStr(this.tabTRGUI[i].GetDesc());
					}
				}
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					if (this.tabTRGUIModule[i].GetIsMouseOn())
					{
						this.GUITextDesc.SetStr(this.tabTRGUIModule[i].GetDesc());
					}
				}
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					if (this.tabTRGUIHeaderModules[i].GetIsMouseOn())
					{
						this.GUITextDesc.SetStr(this.tabTRGUIHeaderModules[i].GetDesc());
					}
				}
				// The null test covers the time before any file has been opened, when
				// FileNameData0 has never been assigned.
				if (this.GUITextDesc.GetStr() == "" && this.FileNameData0 != "" && this.FileNameData0 != null)
				{
					string text = "\\";
					string dirData = this.DirData0;
					// Only the last folder segment is shown as Dir: Substring starts one past the
					// last backslash. If there is no backslash, LastIndexOf gives -1 and the whole
					// directory string is used.
					this.GUITextDesc.SetStr("File : " + this.FileNameFullData0 + "  |  Dir : " + this.DirData0.Substring(dirData.LastIndexOf(text) + 1) + "  |  Full : " + dirData + text + this.FileNameFullData0);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Paints the general widgets. NudMixShow runs first so the mix selector's visibility
		/// matches the current modeshow before it is drawn. A failing widget stops the loop and
		/// returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_Paint(Graphics graphics, int FW, int FH)
		{
			this.NudMixShow();
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].Draw(graphics);
				}
				// A vertical line at x = FW, from y 10 to FH - 65, is drawn only when the panel
				// sits beside the view and a shown slot holds data of type 200 or more. Slot 0
				// counts in mode 1 or 3 and above; slot 1 counts in mode 2 and above.
				if (!Module1.VisualizationUnderGUI && ((Module1.TypeData0 >= 200 && (Module1.modeshow == 1 || Module1.modeshow >= 3)) || (Module1.TypeData1 >= 200 && Module1.modeshow >= 2)))
				{
					float xpos = FW;
					Module1.DrawDashedLine(graphics, xpos, 10f, xpos, FH - 65, 2);
				}
			}
			catch (Exception)
			{
				return false;
			}
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Broadcasts the shared mouse position Module1.MouseX/MouseY to every general widget; each
		/// widget does its own hit test. An exception from one widget skips the rest and returns
		/// false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_MouseMove()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoMouseMove(Module1.MouseX, Module1.MouseY);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same broadcast for a button press. isrightbutton lets the widgets tell right clicks from
		/// left clicks.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_MouseDown([MarshalAs(UnmanagedType.U1)] bool isrightbutton)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoMouseDown(isrightbutton);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same broadcast for a button release.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_MouseUp()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoMouseUp();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same broadcast for a double click.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_MouseDoubleClick()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoMouseDoubleClick();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Forwards a character key to every general widget, so a widget holding focus can edit its
		/// value.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_KeyPress(KeyPressEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoKeyPress(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Forwards a key release to every general widget.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_KeyUp(KeyEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					this.tabTRGUI[i].DoKeyUp(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True as soon as any general widget reports the mouse over it. An exception is reported
		/// as false, which callers treat the same as nothing hovered.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUI_IsMouseIsOn()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUI.Count; i++)
				{
					if (this.tabTRGUI[i].GetIsMouseOn())
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Draws the parameter widgets of the selected plugin. The list is empty while the plugin
		/// list is shown, so this then draws nothing.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_Paint(Graphics graphics)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].Draw(graphics);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same mouse-move broadcast as for the general widgets, applied to the plugin parameter
		/// widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_MouseMove()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoMouseMove(Module1.MouseX, Module1.MouseY);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same button-press broadcast, for the parameter widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_MouseDown([MarshalAs(UnmanagedType.U1)] bool isrightbutton)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoMouseDown(isrightbutton);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same button-release broadcast, for the parameter widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_MouseUp()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoMouseUp();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same double-click broadcast, for the parameter widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_MouseDoubleClick()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoMouseDoubleClick();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same key-press broadcast, for the parameter widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_KeyPress(KeyPressEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoKeyPress(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same key-release broadcast, for the parameter widgets.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_KeyUp(KeyEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					this.tabTRGUIModule[i].DoKeyUp(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Hover test over the parameter widgets, with the same result rules as the general one.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIModule_IsMouseIsOn()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIModule.Count; i++)
				{
					if (this.tabTRGUIModule[i].GetIsMouseOn())
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// Draws the plugin list buttons. The list is cleared while a plugin's parameters are
		/// shown.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_Paint(Graphics graphics)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].Draw(graphics);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same mouse-move broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_MouseMove()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoMouseMove(Module1.MouseX, Module1.MouseY);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same button-press broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_MouseDown([MarshalAs(UnmanagedType.U1)] bool isrightbutton)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoMouseDown(isrightbutton);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same button-release broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_MouseUp()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoMouseUp();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same double-click broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_MouseDoubleClick()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoMouseDoubleClick();
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same key-press broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_KeyPress(KeyPressEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoKeyPress(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same key-release broadcast, for the plugin list buttons.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_KeyUp(KeyEventArgs e)
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					this.tabTRGUIHeaderModules[i].DoKeyUp(e);
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Hover test over the plugin list buttons, with the same result rules as the general one.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool TRGUIHeaderModules_IsMouseIsOn()
		{
			try
			{
				for (int i = 0; i < this.tabTRGUIHeaderModules.Count; i++)
				{
					if (this.tabTRGUIHeaderModules[i].GetIsMouseOn())
					{
						return true;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

		/// <summary>
		/// The busy state is simply the visibility of GUITextBusy, shown together with a wait
		/// cursor. The repaint is forced at once so the indicator appears before the synchronous
		/// load or save that follows. While busy, PBshow_Paint skips the image layers. The argument
		/// is returned so callers can chain it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Busy([MarshalAs(UnmanagedType.U1)] bool aff)
		{
			this.GUITextBusy.SetVisible(aff);
			if (aff)
			{
				this.PBshow.Cursor = Cursors.WaitCursor;
			}
			else
			{
				this.PBshow.Cursor = Cursors.Arrow;
			}
			this.SafeRefresh();
			return aff;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsBusy()
		{
			return this.GUITextBusy.GetVisible();
		}

		/// <summary>
		/// Decides which 3D controls to show. aff is true when a shown slot holds a volume,
		/// type 300 or more. affaxe is true unless such a volume is a series. Example: mode
		/// 1, TypeData0 310, serie3D0 true gives aff true and affaxe false. In combined modes 3 to
		/// 6 either slot counts.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Navigation3D()
		{
			bool affaxe = true;
			bool aff = false;
			if (Module1.TypeData0 >= 300 && Module1.modeshow == 1)
			{
				aff = true;
				if (Module1.serie3D0)
				{
					affaxe = false;
				}
			}
			if (Module1.TypeData1 >= 300 && Module1.modeshow == 2)
			{
				aff = true;
				if (Module1.serie3D1)
				{
					affaxe = false;
				}
			}
			if (Module1.modeshow == 3 || Module1.modeshow == 4 || Module1.modeshow == 5 || Module1.modeshow == 6)
			{
				if (Module1.TypeData0 >= 300 || Module1.TypeData1 >= 300)
				{
					aff = true;
					if (Module1.serie3D0 || Module1.serie3D1)
					{
						affaxe = false;
					}
				}
			}
			// Without any volume the axis selector is hidden too. For a series the axis is forced
			// back to position 0 before its selector is hidden, so slicing uses the first axis.
			if (!aff)
			{
				affaxe = false;
			}
			else if (!affaxe)
			{
				this.GUIMstrAxe3D.SetPos(0);
			}
			return this.Navigation3D(aff, affaxe);
		}

		/// <summary>
		/// The plane range is 0 to depth - 1, where the depth is the ZVOL of the loaded volume.
		/// When both slots are volumes the smaller depth is used, so every plane exists in both.
		/// Example: ZVOL0 64 and ZVOL1 40 give planes 0 to 39.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Navigation3D([MarshalAs(UnmanagedType.U1)] bool aff, [MarshalAs(UnmanagedType.U1)] bool affaxe)
		{
			int zvol = 0;
			if (Module1.TypeData0 >= 300)
			{
				zvol = Module1.ZVOL0;
			}
			if (Module1.TypeData1 >= 300)
			{
				zvol = Module1.ZVOL1;
			}
			if (Module1.TypeData0 >= 300 && Module1.TypeData1 >= 300)
			{
				zvol = Module1.ZVOL0;
				int l2;
				if (Module1.ZVOL0 <= Module1.ZVOL1)
				{
					l2 = zvol;
				}
				else
				{
					l2 = Module1.ZVOL1;
				}
				zvol = l2;
			}
			// Init runs only when the visibility is about to change, while it still differs. The
			// chosen plane is therefore kept while the control stays shown and reset only on a
			// show or hide transition. The cube widget follows the same rule.
			if (this.GUINudPlan3D.GetVisible() != aff)
			{
				this.GUINudPlan3D.Init(Module1.Plan3D, 0.0, zvol - 1, 0, 1.0);
			}
			if (this.GUINudPlan3D.GetVisible() != aff)
			{
				this.GUINudPlan3D.SetVisible(aff);
			}
			if (this.GUIMstrAxe3D.GetVisible() != affaxe)
			{
				this.GUIMstrAxe3D.SetVisible(affaxe);
			}
			if (this.GUI3Dwidget.GetVisible() != aff)
			{
				this.GUI3Dwidget.Init(Module1.Axe3D, Module1.Plan3D, Module1.WIM0, Module1.HIM0, zvol);
			}
			if (this.GUI3Dwidget.GetVisible() != aff)
			{
				this.GUI3Dwidget.SetVisible(aff);
			}
			// The widgets are repositioned and the slice prepared after the visibility changes,
			// since both depend on which controls are now shown.
			this.PositionGUIVisualizationUnderGUI();
			this.PrepareNavigation3D();
			return aff;
		}

		/// <summary>
		/// Runs Navigation3D with the change callbacks of the plane and axis controls switched off.
		/// Its Init and SetPos calls then do not fire TRGUINudPlan3DAction or TRGUIMstrAxe3DAction,
		/// which would restart the plugin or redraw. The callbacks are switched back on afterwards.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Navigation3DWithoutUpdate()
		{
			this.GUINudPlan3D.DoACTIONVALCHANGED = false;
			this.GUIMstrAxe3D.DoACTIONVALCHANGED = false;
			bool result = this.Navigation3D();
			this.GUINudPlan3D.DoACTIONVALCHANGED = true;
			this.GUIMstrAxe3D.DoACTIONVALCHANGED = true;
			return result;
		}

		/// <summary>
		/// When a shown slot holds a volume, vertical mouse drags are bound to the plane selector
		/// and horizontal drags are disabled. Otherwise both bindings are cleared, including any
		/// made from plugin parameters. Slot 0 counts in mode 1 or modes 3 and above; slot 1 counts
		/// in mode 2 or modes 3 and above.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Navigation3DMouseInteraction()
		{
			if ((Module1.modeshow != 1 && Module1.modeshow < 3) || Module1.TypeData0 < 300)
			{
				if ((Module1.modeshow != 2 && Module1.modeshow < 3) || Module1.TypeData1 < 300)
				{
					this.GUINumSelMouseUpDownIsActivated = false;
					this.GUINumSelMouseRightLeftIsActivated = false;
					return false;
				}
			}
			this.GUINumSelMouseUpDown = this.GUINudPlan3D;
			this.GUINumSelMouseUpDownIsActivated = true;
			this.GUINumSelMouseRightLeftIsActivated = false;
			return true;
		}

		/// <summary>
		/// Same volume test and binding, but nothing is cleared when no volume is shown, so drag
		/// bindings set from plugin parameters survive.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Navigation3DMouseInteractionNoInitGUINumSelMouse()
		{
			if ((Module1.modeshow != 1 && Module1.modeshow < 3) || Module1.TypeData0 < 300)
			{
				if ((Module1.modeshow != 2 && Module1.modeshow < 3) || Module1.TypeData1 < 300)
				{
					return false;
				}
			}
			this.GUINumSelMouseUpDown = this.GUINudPlan3D;
			this.GUINumSelMouseUpDownIsActivated = true;
			this.GUINumSelMouseRightLeftIsActivated = false;
			return true;
		}

		/// <summary>
		/// Fills the quick-open selector with the entries of the current data folder. Entries whose
		/// extension is empty or ".fdi" are left out, which also drops ordinary subfolders. The
		/// selector is hidden first and stays hidden when no folder is known or the listing throws.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitFastOpenList()
		{
			this.GUIMstrOuvrir.SetVisible(false);
			try
			{
				if (this.DirData0 != "")
				{
					// Change callbacks stay off while the list is built and the current file is
					// preselected, so filling the list does not reopen the file through
					// TRGUIMstrOuvrirAction.
					this.GUIMstrOuvrir.DoACTIONVALCHANGED = false;
					this.GUIMstrOuvrir.SetStr(Module1.CreateFormatDirMstr(this.DirData0));
					string[] fileSystemEntries = Directory.GetFileSystemEntries(this.DirData0);
					List<string> list = new List<string>();
					string extension = null;
					for (int i = 0; i < fileSystemEntries.Length; i++)
					{
						extension = Path.GetExtension(fileSystemEntries[i]);
						if (extension != "" && extension != ".fdi")
						{
							list.Add(Path.GetFileName(fileSystemEntries[i]));
						}
					}
					this.GUIMstrOuvrir.Init(list.ToArray());
					this.GUIMstrOuvrir.SetStringValue(this.FileNameFullData0);
					this.GUIMstrOuvrir.SetDesc(((Module1.Langue == 2) ? "Current directory : " : "Dossier courant : ") + this.DirData0);
					this.GUIMstrOuvrir.DoACTIONVALCHANGED = true;
					this.GUIMstrOuvrir.SetVisible(true);
				}
				return true;
			}
			catch (Exception)
			{
			}
			// False is reached only through an exception; an empty DirData0 still returns true,
			// with the selector hidden.
			return false;
		}

		/// <summary>
		/// Shows the splash image as data 0. new string(sbyte*) reads the null-terminated ANSI path
		/// stored when a file was last opened. If that path is set but no data is loaded, an
		/// inaccessible-data message is drawn into a copy of the image.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool SplashScreen()
		{
			Bitmap image = new Bitmap(this.PBSplachScreen.Image);
			string text = new string(Module1.MemFileNameFullData0);
			if (Module1.TypeData0 == 0 && text != "")
			{
				text = Path.GetFileName(text);
				text = "Data engaged or inaccessible : " + text;
				Font font = new Font("Segoe UI Variable", 14f, FontStyle.Regular, GraphicsUnit.Pixel);
				// Half the measured text width decides the layout. When it is at most 266,
				// DrawOutlinedString gets 266 minus that half, so text 200 px wide gets 166. Wider
				// text goes through the overload with the extra 532 and 60 arguments.
				int halfW = TextRenderer.MeasureText(text, font).Width / 2;
				Graphics graphics = Graphics.FromImage(image);
				if (halfW <= 266)
				{
					Module1.DrawOutlinedString(graphics, text, font, 150, 266 - halfW, 320);
				}
				else
				{
					Module1.DrawOutlinedString(graphics, text, font, 150, 0, 320, 532, 60);
				}
				graphics.Dispose();
				font.Dispose();
			}
			// TypeData0 is reset to 0 after loading so the splash counts as no data everywhere
			// else. Cursor info, panning and zooming are switched off, and Fitonresize makes a
			// resize redraw with Show(4) again.
			Module1.LoadBitmapData0INE(image);
			Module1.TypeData0 = 0;
			this.HideCursorInfo = true;
			this.NoImageMove = true;
			this.NoImageScale = true;
			this.Fitonresize = true;
			this.Show(4);
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Produces the bare screen used for the start and batch states. The splash image becomes
		/// data 0, almost every interactive widget is hidden, the plugin parameter widgets are
		/// dropped, and BatchMode is set true. showexitbut non-zero keeps the stop button visible.
		/// TRGUIButStartAction resets BatchMode right after its call, using this only as a clean
		/// slate.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool BatchModeScreen(int showexitbut)
		{
			this.GUIMstrLUT.SetPos(0);
			Module1.LoadBitmapData0INE((Bitmap)this.PBSplachScreen.Image);
			this.GUIButLaunchBatchMode.SetVisible(false);
			Module1.BaMBatchModeMosaic = false;
			this.GUIButStopBatchMode.SetVisible(showexitbut != 0);
			Module1.TypeData0 = 0;
			this.HideCursorInfo = true;
			this.NoImageMove = true;
			this.NoImageScale = true;
			this.Fitonresize = true;
			this.GUIButOuvrir.SetVisible(false);
			this.GUIButOuvrir2.SetVisible(false);
			this.GUIButSauver.SetVisible(false);
			this.GUIMstrLUT.SetVisible(false);
			this.GUIBool2D3DAxis.SetVisible(false);
			this.GUIBoolLockAR.SetVisible(false);
			this.GUIBoolAutoDyn.SetVisible(false);
			this.GUINudvalAutoDyn.SetVisible(false);
			this.GUIBoolHQUpScale.SetVisible(false);
			this.GUIBoolUnitinPixel.SetVisible(false);
			this.GUIMstrOuvrir.SetVisible(false);
			this.GUITextFonction.SetVisible(false);
			this.GUIRbtFBackFonction.SetVisible(false);
			this.GUITextFonction.SetY(150);
			this.GUIRbtFDefault.SetVisible(false);
			this.GUIButUndo.SetVisible(false);
			this.GUIButRedo.SetVisible(false);
			this.GUIButLimitParamModuleHaut.SetVisible(false);
			this.GUIButLimitParamModuleBas.SetVisible(false);
			this.GUIButVisualisation.SetVisible(false);
			this.GUIBoolHelp.SetVisible(false);
			this.tabTRGUIModule.Clear();
			this.Navigation3DWithoutUpdate();
			this.Navigation3DMouseInteraction();
			Module1.BatchMode = true;
			this.Show(4);
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Sets the x positions of the 3D and mix controls. The base x0 is half the side panel
		/// width when the panel sits beside the view, otherwise 0. In side-by-side mode 3 with one
		/// volume, the 3D controls move a quarter of GetW toward that half. Example: panel 300,
		/// GetW 1000, volume in slot 1 gives x3D 400 and plane selector x 520.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool PositionGUIVisualizationUnderGUI()
		{
			int x0 = 0;
			if (!Module1.VisualizationUnderGUI)
			{
				x0 = Module1.GUIModuleLimitX0 / 2;
			}
			int x3D = x0;
			if (Module1.modeshow == 3)
			{
				if (Module1.TypeData0 >= 300)
				{
					if (Module1.TypeData1 < 300)
					{
						x3D = x0 - this.GetW() / 4;
					}
				}
				else if (Module1.TypeData1 >= 300)
				{
					x3D += this.GetW() / 4;
				}
			}
			int xsel = x3D + 120;
			this.GUINudPlan3D.SetX(xsel);
			this.GUINudMix.SetX(x0 + 37);
			this.GUIMstrAxe3D.SetX(xsel);
			this.GUIMstrAffMode.SetX(x0 + 17);
			this.GUI3Dwidget.SetX(x3D);
			return true;
		}

		/// <summary>
		/// Writes the current parameter values into the selected plugin's PAR file and raises
		/// procCompute. Without a valid selection, for example after TRGUIShowFolder set the index
		/// to -1, nothing is written and false is returned.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool SaveParamToPARXML()
		{
			if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
			{
				Module1.SaveToPARXML(this.tabParamModule, this.tabHeaderModules[Module1.POSHeaderModules], this.MemHeaderModulesPAR);
				Module1.procCompute = true;
				GC.KeepAlive(this);
				return true;
			}
			GC.KeepAlive(this);
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdateParamFromPARXML()
		{
			// Overwrites tabParamModule values with those saved in the plugin's PAR file.
			bool result = Module1.UpdateFromPARXML(ref this.tabParamModule, this.MemHeaderModulesPAR);
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdateParamFromGUI()
		{
			// Copies the values shown in the parameter widgets back into tabParamModule.
			bool result = Module1.UpdateFromGUI(this.tabParamModule, this.tabTRGUIModule);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Finds the Id of the plugin button under the mouse; if several report hover, the last
		/// wins. It then selects each header carrying that Id, so with duplicate Ids the last match
		/// stays selected. When nothing is hovered the Id stays empty and only headers with an
		/// empty Id are selected.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdatePOSHeaderModules()
		{
			string id = "";
			int i = 0;
			if (0 < this.tabTRGUIHeaderModules.Count)
			{
				do
				{
					if (this.tabTRGUIHeaderModules[i].GetIsMouseOn())
					{
						id = this.tabTRGUIHeaderModules[i].GetId();
					}
					i++;
				}
				while (i < this.tabTRGUIHeaderModules.Count);
			}
			int pos = 0;
			if (0 < this.tabHeaderModules.Count)
			{
				do
				{
					if (this.tabHeaderModules[pos].Id == id)
					{
						this.UpdatePOSHeaderModules(pos);
					}
					pos++;
				}
				while (pos < this.tabHeaderModules.Count);
			}
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool UpdatePOSHeaderModules(int pos)
		{
			// The discarded indexer access throws ArgumentOutOfRangeException for a bad pos before
			// any selection state is changed.
			_ = this.tabHeaderModules[pos];
			Module1.POSHeaderModules = pos;
			this.MemHeaderModulesName = this.tabHeaderModules[pos].Name;
			this.MemHeaderModulesDesc = this.tabHeaderModules[Module1.POSHeaderModules].Desc;
			this.MemHeaderModulesPAR = this.tabHeaderModules[Module1.POSHeaderModules].PAR;
			this.MemHeaderModulesINI = this.tabHeaderModules[Module1.POSHeaderModules].INI;
			this.MemHeaderModulesExe = this.tabHeaderModules[Module1.POSHeaderModules].Exe;
			this.MemHeaderModulesPath = this.tabHeaderModules[Module1.POSHeaderModules].Path;
			// The plugin path is also published as an unmanaged ANSI string through a pointer in
			// Module1, for code that reads it as a char array.
			Marshal.FreeHGlobal((IntPtr)Module1.MemHeaderModulesPathChar);
			IntPtr intPtr = Marshal.StringToHGlobalAnsi(this.MemHeaderModulesPath);
			Module1.MemHeaderModulesPathChar = (sbyte*)(void*)intPtr;
			this.MemHeaderModulesCreateNoWindow = this.tabHeaderModules[Module1.POSHeaderModules].CreateNoWindow;
			this.MemHeaderModulesUpdate3Dchange = this.tabHeaderModules[Module1.POSHeaderModules].Update3Dchange;
			this.MemHeaderModulesUpdateLUTchange = this.tabHeaderModules[Module1.POSHeaderModules].UpdateLUTchange;
			this.MemHeaderModulesRestartIfUpdate = this.tabHeaderModules[Module1.POSHeaderModules].RestartIfUpdate;
			this.MemHeaderModulesRestartIfExecute = this.tabHeaderModules[Module1.POSHeaderModules].RestartIfExecute;
			this.MemHeaderModulesRestartIfPreview = this.tabHeaderModules[Module1.POSHeaderModules].RestartIfPreview;
			this.MemHeaderModulesUpdateScalechange = this.tabHeaderModules[Module1.POSHeaderModules].UpdateScalechange;
			this.MemHeaderModulesUpdateOffsetchange = this.tabHeaderModules[Module1.POSHeaderModules].UpdateOffsetchange;
			Module1.MemHeaderModulesStopMouseMove = this.tabHeaderModules[Module1.POSHeaderModules].StopMouseMove;
			Module1.MemHeaderModulesStopMouseScale = this.tabHeaderModules[Module1.POSHeaderModules].StopMouseScale;
			Module1.MemHeaderModulesAutoStart = this.tabHeaderModules[Module1.POSHeaderModules].AutoStart;
			Module1.MemHeaderModulesAutoLaunchPreview = this.tabHeaderModules[Module1.POSHeaderModules].AutoLaunchPreview;
			Module1.MemHeaderModulesExitIfExecute = this.tabHeaderModules[Module1.POSHeaderModules].ExitIfExecute;
			Module1.MemHeaderModulesHideShowMode = this.tabHeaderModules[Module1.POSHeaderModules].HideShowMode;
			Module1.MemHeaderModulesHidePreview = this.tabHeaderModules[Module1.POSHeaderModules].HidePreview;
			Module1.MemHeaderModulesFitonPreview = this.tabHeaderModules[Module1.POSHeaderModules].FitonPreview;
			Module1.MemHeaderModulesOneonPreview = this.tabHeaderModules[Module1.POSHeaderModules].OneonPreview;
			Module1.MemHeaderModulesFitonBack = this.tabHeaderModules[Module1.POSHeaderModules].FitonBack;
			Module1.MemHeaderModulesOneonBack = this.tabHeaderModules[Module1.POSHeaderModules].OneonBack;
			Module1.MemHeaderModulesFitonExecute = this.tabHeaderModules[Module1.POSHeaderModules].FitonExecute;
			Module1.MemHeaderModulesOneonExecute = this.tabHeaderModules[Module1.POSHeaderModules].OneonExecute;
			Module1.MemHeaderModulesAlwaysFitonPreview = this.tabHeaderModules[Module1.POSHeaderModules].AlwaysFitonPreview;
			Module1.MemHeaderModulesAlwaysOneonPreview = this.tabHeaderModules[Module1.POSHeaderModules].AlwaysOneonPreview;
			Module1.MemHeaderModulesAlwaysDefaultParamOnStart = this.tabHeaderModules[Module1.POSHeaderModules].AlwaysDefaultParamOnStart;
			Module1.MemHeaderModulesForceDecimalDotPAR = this.tabHeaderModules[Module1.POSHeaderModules].ForceDecimalDotPAR;
			Module1.MemHeaderModulesForceDecimalDotCUR = this.tabHeaderModules[Module1.POSHeaderModules].ForceDecimalDotCUR;
			Module1.MemHeaderModulesCheckClipboardImage = this.tabHeaderModules[Module1.POSHeaderModules].CheckClipboardImage;
			Module1.MemHeaderModulesFinalResultIsPreview = this.tabHeaderModules[Module1.POSHeaderModules].FinalResultIsPreview;
			Module1.MemHeaderModulesLUT = this.tabHeaderModules[Module1.POSHeaderModules].LUT;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitParamFromINIXML()
		{
			// Loads the plugin's default parameter list from its INI XML file into tabParamModule.
			bool result = Module1.InitFromINIXML(this.MemHeaderModulesINI, ref this.tabParamModule);
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdateParamSpecialBatch()
		{
			// The result of UpdateParamSpecial becomes the global BatchMode flag. Selecting a
			// plugin therefore decides whether ShowGUIModule builds the batch layout or the
			// interactive one.
			Module1.BatchMode = Module1.UpdateParamSpecial(this.tabHeaderModules, ref this.tabParamModule);
			GC.KeepAlive(this);
			return Module1.BatchMode;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitModuleGUI()
		{
			// The parameter panel scroll offset is reset to its start before the widgets are
			// built, so a previous plugin's scroll position does not carry over. Value changes are
			// routed to TRGUIModuleParamAction.
			Module1.GUIModulePosY = Module1.GUIModulePosY0;
			bool result = Module1.InitModuleTRGUI(ref this.tabTRGUIModule, this.tabParamModule, this.PBshow, new ActionValueChanged(this.TRGUIModuleParamAction), 0, 0, false, false);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Binds mouse drags to parameters flagged NUDmouseupdown or NUDmouserightleft, matching
		/// the parameter Id to the widget Id. It returns true when at least one binding was made.
		/// Existing bindings are not cleared when none match. A matched widget that is not a
		/// numerical selection throws InvalidCastException, which is caught and gives false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitModuleMouseUpDownRightLeft()
		{
			try
			{
				bool found = false;
				for (int i = 0; i < this.tabParamModule.Count; i++)
				{
					if (this.tabParamModule[i].NUDmouseupdown)
					{
						for (int j = 0; j < this.tabTRGUIModule.Count; j++)
						{
							if (this.tabTRGUIModule[j].GetId() == this.tabParamModule[i].Id)
							{
								this.GUINumSelMouseUpDown = (TRGUINumericalSelection)this.tabTRGUIModule[j];
								this.GUINumSelMouseUpDownIsActivated = true;
								found = true;
							}
						}
					}
					if (this.tabParamModule[i].NUDmouserightleft)
					{
						for (int j = 0; j < this.tabTRGUIModule.Count; j++)
						{
							if (this.tabTRGUIModule[j].GetId() == this.tabParamModule[i].Id)
							{
								this.GUINumSelMouseRightLeft = (TRGUINumericalSelection)this.tabTRGUIModule[j];
								this.GUINumSelMouseRightLeftIsActivated = true;
								found = true;
							}
						}
					}
				}
				return found;
			}
			catch (Exception)
			{
			}
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitFonctionGUI()
		{
			// Rebuilds the plugin list buttons from the top position. Clicking a plugin opens its
			// parameters; clicking a folder entry opens that folder's list.
			Module1.GUIHeaderModulesPosY = Module1.GUIHeaderModulesPosY0;
			bool result = Module1.InitButtonModules(this.tabHeaderModules, ref this.tabTRGUIHeaderModules, new ActionRoundButtonClick(this.TRGUIShowModuleParamAction), new ActionRoundButtonClick(this.TRGUIShowFolderAction));
			GC.KeepAlive(this);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitFonctionFolderGUI(string FolderName)
		{
			// Folder view of the list: clicking a plugin opens its parameters, and the folder's
			// back entry returns to the full list through TRGUIShowFonctionAction.
			Module1.GUIHeaderModulesPosY = Module1.GUIHeaderModulesPosY0;
			bool result = Module1.InitButtonModulesFolder(this.tabHeaderModules, ref this.tabTRGUIHeaderModules, FolderName, new ActionRoundButtonClick(this.TRGUIShowModuleParamAction), new ActionRoundButtonClick(this.TRGUIShowFonctionAction));
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Switches the panel from the plugin list to the selected plugin's parameters. In
		/// interactive mode the Execute button is shown, plus Expert and Preview unless hidden by
		/// flags. In batch mode only the launch button appears, with the mosaic flag raised.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool ShowGUIModule()
		{
			Module1.TRGUIMODisVisible = true;
			Module1.TRGUIHEAMODisVisible = false;
			this.GUITextFonction.SetStr(this.MemHeaderModulesName);
			this.GUITextFonction.SetDesc(this.MemHeaderModulesDesc);
			this.GUIRbtFBackFonction.SetVisible(true);
			this.GUIRbtFBackFonction.SetY(205);
			this.GUITextFonction.SetY(175);
			this.GUIButStopBatchMode.SetVisible(false);
			if (!Module1.BatchMode)
			{
				this.GUIButExecute.SetVisible(true);
				if (!Module1.HideExpertMode)
				{
					this.GUIBoolExpert.SetVisible(true);
				}
				if (!Module1.MemHeaderModulesHidePreview)
				{
					this.GUIBoolPreview.SetVisible(true);
				}
			}
			else
			{
				this.GUIButLaunchBatchMode.SetVisible(true);
				Module1.BaMBatchModeMosaic = true;
			}
			this.GUIRbtFDefault.SetVisible(true);
			return true;
		}

		/// <summary>
		/// Switches back to the plugin list: every parameter-level control is hidden and the title
		/// is set in English when Langue is 2, in French otherwise.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool ShowGUIFonction()
		{
			Module1.TRGUIMODisVisible = false;
			Module1.TRGUIHEAMODisVisible = true;
			this.GUIRbtFBackFonction.SetVisible(false);
			this.GUITextFonction.SetY(175);
			this.GUIButExecute.SetVisible(false);
			this.GUIButLaunchBatchMode.SetVisible(false);
			Module1.BaMBatchModeMosaic = false;
			this.GUIButStopBatchMode.SetVisible(false);
			this.GUIBoolExpert.SetVisible(false);
			this.GUIBoolPreview.SetVisible(false);
			this.GUIRbtFDefault.SetVisible(false);
			this.GUITextFonction.SetStr((Module1.Langue == 2) ? "Plugins list" : "Liste modules");
			this.GUITextFonction.SetDesc((Module1.Langue == 2) ? "Selection of a plugin in the list below." : "Selection d'un module dans la liste plus bas.");
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Deletes the pending export file and forgets it, so a result exported from earlier data
		/// cannot be saved against new data. With an empty path File.Exists is false and only the
		/// fields are reset.
		/// </summary>
		private void HideExport()
		{
			if (File.Exists(this.FileExport))
			{
				File.Delete(this.FileExport);
			}
			this.FileExport = "";
			this.GUIButExport.SetVisible(false);
			this.SaveOnceExport = false;
		}

		/// <summary>
		/// Drops the second data slot and returns to the single view before new data is loaded,
		/// then updates the controls that depend on the mode.
		/// </summary>
		private void ForceModeShow1()
		{
			Module1.TypeData1 = -1;
			Module1.modeshow = 1;
			this.ShowModeSelection();
			this.ShowLUT();
			this.Show2D3DAxis();
		}

		/// <summary>
		/// New value = value at drag start + vertical movement × half the range ÷ view height, so a
		/// drag over the full height covers half the range. Example: range 0 to 100, height 500,
		/// 100 px down gives +10. While a horizontal drag is active too, the value is set silently
		/// so only the horizontal control fires its action.
		/// </summary>
		private void PBshow_DoGUINumSelMouseUpDown()
		{
			double valueMin = this.GUINumSelMouseUpDown.GetValueMin();
			double valueMax = this.GUINumSelMouseUpDown.GetValueMax();
			double half = (valueMax - valueMin) * 0.5;
			double delta = (Module1.MouseY - Module1.MouseYold) * half / this.PBshow.Height;
			double value = this.GUINumSelMouseUpDownoldValue + delta;
			if (!this.DoGUINumSelMouseRightLeft)
			{
				this.GUINumSelMouseUpDown.SetValue(value);
				return;
			}
			this.GUINumSelMouseUpDown.DoACTIONVALCHANGED = false;
			this.GUINumSelMouseUpDown.SetValue(value);
			this.GUINumSelMouseUpDown.DoACTIONVALCHANGED = true;
		}

		/// <summary>
		/// Same scaling on the horizontal axis, but subtracted, so dragging right lowers the value.
		/// Example: range 0 to 100, width 1000, 200 px right gives -10.
		/// </summary>
		private void PBshow_DoGUINumSelMouseRightLeft()
		{
			double valueMin = this.GUINumSelMouseRightLeft.GetValueMin();
			double valueMax = this.GUINumSelMouseRightLeft.GetValueMax();
			double half = (valueMax - valueMin) * 0.5;
			double delta = (Module1.MouseX - Module1.MouseXold) * half / this.PBshow.Width;
			double value = this.GUINumSelMouseRightLeftoldValue - delta;
			this.GUINumSelMouseRightLeft.SetValue(value);
		}

		/// <summary>
		/// Opens a plugin folder. Parameters and widgets are cleared, no plugin stays selected
		/// (index -1) and drag bindings are dropped. The title becomes "\\" plus the folder name,
		/// and the list is rebuilt from that folder only.
		/// </summary>
		private void TRGUIShowFolder(string FolderName)
		{
			this.tabParamModule.Clear();
			this.tabTRGUIModule.Clear();
			this.tabTRGUIHeaderModules.Clear();
			Module1.POSHeaderModules = -1;
			this.posHeaderColor = 0;
			this.GUINumSelMouseUpDownIsActivated = false;
			this.GUINumSelMouseRightLeftIsActivated = false;
			this.GUIRbtFBackFonction.SetY(170);
			this.GUIRbtFBackFonction.SetVisible(true);
			this.GUIRbtFInstallPlugin.SetVisible(false);
			this.GUITextFonction.SetStr("\\\\" + FolderName);
			this.InitFonctionFolderGUI(FolderName);
			this.InitPosYGUIHeaderModules();
			this.Navigation3DWithoutUpdate();
			this.Navigation3DMouseInteraction();
			this.UpdateHelp();
			this.Show(7);
		}

		private void TRGUIShowFolderAction(int option)
		{
			// The folder is read from the entry at POSHeaderModules, so that index must already
			// point at the clicked entry; at -1 the indexer throws.
			string folder = this.tabHeaderModules[Module1.POSHeaderModules].Folder;
			this.TRGUIShowFolder(folder);
		}

		/// <summary>
		/// Opens a plugin's parameter view in a fixed order. Defaults come from INI, then special
		/// batch values, then saved PAR values unless the plugin forces defaults. Widgets, drag
		/// bindings, layout and drawing tools follow. Finally PAR and IN are written so a started
		/// process reads the current values and data. option -1 skips the closing redraw.
		/// </summary>
		private void TRGUIShowModuleParamAction(int option)
		{
			this.GUIRbtFInstallPlugin.SetVisible(false);
			this.tabTRGUIModule.Clear();
			this.tabTRGUIHeaderModules.Clear();
			this.HideExport();
			Module1.HideExpertMode = true;
			Module1.Graphicmodeshow45likeimage = this.tabHeaderModules[Module1.POSHeaderModules].Graphicmodeshow45likeimage;
			this.InitParamFromINIXML();
			this.UpdateParamSpecialBatch();
			this.ShowGUIModule();
			this.UpdateParamInternal();
			// The PAR values must be applied after the INI defaults, since PAR holds the user's
			// last values and has to override them.
			if (!Module1.MemHeaderModulesAlwaysDefaultParamOnStart)
			{
				this.UpdateParamFromPARXML();
			}
			this.InitModuleGUI();
			this.InitModuleMouseUpDownRightLeft();
			this.MaJPosYGUIModule();
			this.XlineUpdateFromGUI();
			this.DrawOnInitMark();
			this.DrawOnStart();
			// Both files are written before the optional autostart so that the process starts from
			// the parameters and data now shown.
			this.SaveParamToPARXML();
			this.PrepareIN();
			if (Module1.MemHeaderModulesAutoStart)
			{
				this.StartModule(0);
			}
			if (Module1.MemHeaderModulesAutoLaunchPreview)
			{
				this.GUIBoolPreview.SetValue(true);
			}
			this.UpdateHelp();
			if (option != -1)
			{
				this.Show(7);
			}
			// When a drawing mode is active and SaveOnDiskDrawOnPB succeeds,
			// TRGUIModuleParamAction(0) runs once more with the saved drawing available.
			if (Module1.OnPictureDrawMode != 0 && Module1.SaveOnDiskDrawOnPB(ref this.DrawOnPB, this.FileNameForDrawOnPB()))
			{
				this.TRGUIModuleParamAction(0);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Opens a path as data 0. The view is reset to single mode before loading, then the folder
		/// and name fields and their unmanaged ANSI copies in Module1 are updated. The quick-open
		/// list and history are rebuilt, so history step 0 becomes this file. Any pending export is
		/// discarded and the plugin list is shown again.
		/// </summary>
		private unsafe void OuvrirAction(string fn)
		{
			this.ForceModeShow1();
			this.OuvrirData0(fn);
			this.DirData0 = Path.GetDirectoryName(fn);
			this.FileNameData0 = Path.GetFileNameWithoutExtension(fn);
			string dirData = this.DirData0;
			string fileName = Path.GetFileName(fn);
			this.FileNameFullData0 = fileName;
			// MemFileNameFullData0 gets folder, backslash and file name with extension;
			// MemFileNameData0 gets the same without the extension.
			IntPtr intPtr = Marshal.StringToHGlobalAnsi(dirData + "\\" + fileName);
			Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
			intPtr = Marshal.StringToHGlobalAnsi(this.DirData0 + "\\" + this.FileNameData0);
			Module1.MemFileNameData0 = (sbyte*)(void*)intPtr;
			intPtr = Marshal.StringToHGlobalAnsi(dirData);
			Module1.MemDirData0 = (sbyte*)(void*)intPtr;
			// The next open dialog starts in the folder of the file just opened.
			this.ofd.InitialDirectory = this.DirData0;
			this.InitFastOpenList();
			this.InitHistorique();
			Module1.InitTempDir(Parameters.GetTempDir());
			this.HideExport();
			this.TRGUIShowFonctionAction(-1);
			this.ShowModeSelection();
			this.UndoRedoVisibility();
			this.ShowLUT();
			this.Show2D3DAxis();
			Module1.IsStart = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// ofdvalid is reset before the dialog and set only by ofd_FileOk, so a cancelled dialog
		/// leaves it false and nothing is loaded. Filter and title are set again because the plugin
		/// installer reuses this dialog with a ZIP filter.
		/// </summary>
		private unsafe void TRGUIButOuvrirAction(int option)
		{
			this.ofdvalid = false;
			this.ofd.Title = "Open file";
			this.ofd.Filter = "All supported files|*.fda;*.bmp;*.jpg;*.png;*.tif;*.tiff;*.cur;*.csv;*.txt|All files|*.*|BMP|*.bmp|TIF|*.tif;*.tiff|CUR|*.cur|FDA|*.fda|JPG|*.jpg|PNG|*.png|CSV|*.csv|curve TXT|*.txt";
			this.ofd.FileName = "";
			this.ofd.ShowDialog();
			if (this.ofdvalid)
			{
				string fn = this.ofd.FileName;
				this.ForceModeShow1();
				this.OuvrirData0(fn);
				this.DirData0 = Path.GetDirectoryName(fn);
				this.FileNameData0 = Path.GetFileNameWithoutExtension(fn);
				string dirData = this.DirData0;
				string fileName = Path.GetFileName(fn);
				this.FileNameFullData0 = fileName;
				IntPtr intPtr = Marshal.StringToHGlobalAnsi(dirData + "\\" + fileName);
				Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
				intPtr = Marshal.StringToHGlobalAnsi(this.DirData0 + "\\" + this.FileNameData0);
				Module1.MemFileNameData0 = (sbyte*)(void*)intPtr;
				intPtr = Marshal.StringToHGlobalAnsi(dirData);
				Module1.MemDirData0 = (sbyte*)(void*)intPtr;
				this.ofd.InitialDirectory = this.DirData0;
				this.InitFastOpenList();
				this.InitHistorique();
				Module1.InitTempDir(Parameters.GetTempDir());
				this.HideExport();
				this.TRGUIShowFonctionAction(-1);
				this.ShowModeSelection();
				this.UndoRedoVisibility();
				this.ShowLUT();
				this.Show2D3DAxis();
				Module1.IsStart = true;
				this.GUIButSauver.SetVisible(true);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Start button handler. It clears batch state, shows the bare start screen and reloads all
		/// plugin headers from the plugins folder. If some plugin needs data and option is
		/// non-zero, a file is requested; cancelling restores the Start button with IsStart false.
		/// Otherwise the main controls appear without loading anything; drag and drop calls with 0
		/// and loads its file itself.
		/// </summary>
		private void TRGUIButStartAction(int option)
		{
			Module1.IsStart = true;
			this.GUIRbtFInstallPlugin.SetVisible(false);
			this.GUIButStart.SetVisible(false);
			this.BaMBatchModeGo = false;
			this.BaMBatchModeLoadNew = false;
			this.BaMBatchModeSave = false;
			Module1.BatchMode = false;
			Module1.HideExpertMode = true;
			Module1.BaMBatchModeMosaic = false;
			this.GUITextBatchModeFileNumber.SetVisible(false);
			this.GUITextBatchModeFileName.SetVisible(false);
			this.GUITextBatchModeModuleName.SetVisible(false);
			this.GUIButStopBatchMode.SetVisible(false);
			this.GUIButStopBatchMode.SetStr((Module1.Langue == 2) ? "Stop" : "Stop", 40);
			this.GUIButStopBatchMode.SetDesc((Module1.Langue == 2) ? "Stop batch processing." : "Arreter le traitement par lot.");
			// BatchModeScreen sets BatchMode, so BatchMode is cleared again right after it; the
			// screen is only wanted as a clean background here.
			this.BatchModeScreen(0);
			Module1.BatchMode = false;
			Module1.HideExpertMode = true;
			Module1.InitHeaderModules(Parameters.GetPlugInsDir(), ref this.tabHeaderModules);
			bool noNeed = Module1.NoNeedDataLoadHeaderModules(this.tabHeaderModules);
			if (!noNeed && option != 0)
			{
				this.TRGUIButOuvrirAction(0);
				if (this.ofdvalid)
				{
					this.GUIButOuvrir.SetVisible(true);
					this.GUIButOuvrir2.SetVisible(true);
					this.GUIButSauver.SetVisible(true);
					this.GUITextFonction.SetVisible(true);
					this.GUIRbtFInstallPlugin.SetVisible(true);
					this.GUIButStart.SetVisible(false);
					this.GUIMstrLUT.SetVisible(true);
					this.GUIBoolAutoDyn.SetVisible(true);
					this.GUINudvalAutoDyn.SetVisible(Module1.AdaptLocal);
					this.GUIBoolHQUpScale.SetVisible(true);
					this.GUIButVisualisation.SetVisible(true);
					this.GUIBoolHelp.SetVisible(true);
					this.ShowLUT();
					this.Show2D3DAxis();
					this.UpdateHelp();
					this.GUITextMessage.SetY(-120);
					GC.KeepAlive(this);
				}
				else
				{
					Module1.IsStart = false;
					this.GUIButStart.SetVisible(true);
					GC.KeepAlive(this);
				}
			}
			else
			{
				Module1.InitTempDir(Parameters.GetTempDir());
				this.InitHistorique();
				this.HideExport();
				this.TRGUIShowFonctionAction(-1);
				this.ShowModeSelection();
				this.UndoRedoVisibility();
				this.GUIButOuvrir.SetVisible(true);
				this.GUIButOuvrir2.SetVisible(true);
				this.GUIButSauver.SetVisible(true);
				this.GUITextFonction.SetVisible(true);
				this.GUIRbtFInstallPlugin.SetVisible(true);
				this.GUIButStart.SetVisible(false);
				this.GUIMstrLUT.SetVisible(true);
				this.GUIBoolAutoDyn.SetVisible(true);
				this.GUINudvalAutoDyn.SetVisible(Module1.AdaptLocal);
				this.GUIBoolHQUpScale.SetVisible(true);
				this.GUIButVisualisation.SetVisible(true);
				this.ShowLUT();
				this.Show2D3DAxis();
				this.UpdateHelp();
				this.GUITextMessage.SetY(-120);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// The save dialog is filtered to the extension of the pending export file. The chosen full
		/// path is remembered as the start folder for the next export, and SaveOnceExport stops the
		/// button pulsing.
		/// </summary>
		private void TRGUIButExportAction(int option)
		{
			this.sfdvalid = false;
			if (this.MemExportPath != "")
			{
				this.sfd.InitialDirectory = this.MemExportPath;
			}
			this.sfd.Filter = "Export file|*" + this.CreateExportExt();
			this.sfd.DefaultExt = this.CreateExportExt();
			this.sfd.Title = "Export";
			this.sfd.FileName = "";
			this.sfd.ShowDialog();
			if (this.sfdvalid)
			{
				this.MemExportPath = this.sfd.FileName;
				this.ExportData(this.sfd.FileName);
				this.SaveOnceExport = true;
			}
		}

		/// <summary>
		/// Loads a file into the second slot, then refreshes the mode selector, which appears once
		/// slot 1 holds data.
		/// </summary>
		private void TRGUIButOuvrir2Action(int option)
		{
			this.ofdvalid = false;
			this.ofd.FileName = "";
			this.ofd.ShowDialog();
			if (this.ofdvalid)
			{
				this.OuvrirData1(this.ofd.FileName);
			}
			this.ShowModeSelection();
		}

		/// <summary>
		/// Saves data through Module1 with its filter list, and remembers the target folder for the
		/// next save dialog.
		/// </summary>
		private void TRGUIButSauverAction(int option)
		{
			this.sfdvalid = false;
			this.sfd.Title = "Save file";
			this.sfd.FileName = "";
			this.sfd.Filter = Module1.SaveFileDialogFilter();
			this.sfd.ShowDialog();
			if (this.sfdvalid)
			{
				this.SauverData(this.sfd.FileName);
				this.sfd.InitialDirectory = Path.GetDirectoryName(this.sfd.FileName);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Plane changed: the slice is recomputed, and when the plugin asks for updates on 3D
		/// changes its parameters are sent again before redrawing.
		/// </summary>
		private void TRGUINudPlan3DAction(int option)
		{
			this.PrepareNavigation3D();
			if (this.MemHeaderModulesUpdate3Dchange)
			{
				this.TRGUIModuleParamAction(0);
			}
			this.Show(0);
		}

		/// <summary>
		/// Axis changed: same sequence as a plane change, with a different redraw option.
		/// </summary>
		private void TRGUIMstrAxe3DAction(int option)
		{
			this.PrepareNavigation3D();
			if (this.MemHeaderModulesUpdate3Dchange)
			{
				this.TRGUIModuleParamAction(0);
			}
			this.Show(3);
		}

		private void TRGUINudMixAction(int option)
		{
			// The mix opacity is taken as the integer part of the selector value.
			Module1.MixOpa = (int)this.GUINudMix.GetValue();
			this.Show(1);
		}

		/// <summary>
		/// Repositions the parameter widgets after a scroll. The code from
		/// UpdateVisiblePosModuleTRGUI picks the scroll arrows: 1 shows the up arrow, 2 the down
		/// arrow, 3 both, any other value none. Both arrows stay hidden while the general widgets
		/// are hidden.
		/// </summary>
		private void MaJPosYGUIModule()
		{
			Module1.UpdateVisibleModuleTRGUI(this.tabTRGUIModule, this.tabParamModule);
			Module1.MaJPosGUIModule(ref this.tabTRGUIModule);
			this.GUIButLimitParamModuleBas.SetVisible(false);
			this.GUIButLimitParamModuleHaut.SetVisible(false);
			int arrows = Module1.UpdateVisiblePosModuleTRGUI(this.tabTRGUIModule);
			if (arrows == 2 || arrows == 3)
			{
				this.GUIButLimitParamModuleBas.SetVisible(true);
			}
			if (arrows == 1 || arrows == 3)
			{
				this.GUIButLimitParamModuleHaut.SetVisible(true);
			}
			if (!Module1.TRGUIisVisible)
			{
				this.GUIButLimitParamModuleBas.SetVisible(false);
				this.GUIButLimitParamModuleHaut.SetVisible(false);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Same arrow rule as for parameters, applied to the plugin list buttons.
		/// </summary>
		private void MaJPosYGUIHeaderModules()
		{
			Module1.UpdateVisibleHeaderModulesTRGUI(this.tabTRGUIHeaderModules, this.tabHeaderModules);
			Module1.MaJPosGUIHeaderModules(ref this.tabTRGUIHeaderModules);
			this.GUIButLimitHeaderModulesBas.SetVisible(false);
			this.GUIButLimitHeaderModulesHaut.SetVisible(false);
			int arrows = Module1.UpdateVisiblePosHeaderModulesTRGUI(this.tabTRGUIHeaderModules, this.tabHeaderModules);
			if (arrows == 2 || arrows == 3)
			{
				this.GUIButLimitHeaderModulesBas.SetVisible(true);
			}
			if (arrows == 1 || arrows == 3)
			{
				this.GUIButLimitHeaderModulesHaut.SetVisible(true);
			}
			if (!Module1.TRGUIisVisible)
			{
				this.GUIButLimitHeaderModulesBas.SetVisible(false);
				this.GUIButLimitHeaderModulesHaut.SetVisible(false);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Lays out the parameter widgets from the base x and the current scroll y. The arrow code
		/// is ignored here, so the arrow buttons keep their state.
		/// </summary>
		private void InitPosYGUIModule()
		{
			Module1.UpdateVisibleModuleTRGUI(this.tabTRGUIModule, this.tabParamModule);
			Module1.UpdatePosModuleTRGUI(ref this.tabTRGUIModule, Module1.GUIModulePosX0, Module1.GUIModulePosY, false, false);
			Module1.UpdateVisiblePosModuleTRGUI(this.tabTRGUIModule);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Lays out the plugin list buttons the same way, leaving the arrows unchanged.
		/// </summary>
		private void InitPosYGUIHeaderModules()
		{
			Module1.UpdateVisibleHeaderModulesTRGUI(this.tabTRGUIHeaderModules, this.tabHeaderModules);
			Module1.UpdatePosHeaderModulesTRGUI(ref this.tabTRGUIHeaderModules, Module1.GUIHeaderModulesPosX0, Module1.GUIHeaderModulesPosY, false, false);
			Module1.UpdateVisiblePosHeaderModulesTRGUI(this.tabTRGUIHeaderModules, this.tabHeaderModules);
			GC.KeepAlive(this);
		}

		private void ShowModeSelection()
		{
			// The display mode selector only makes sense with two data sets, so it is shown only
			// when slot 1 holds data (TypeData1 is not -1).
			this.GUIMstrAffMode.SetVisible(Module1.TypeData1 != -1);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The 2D/3D axis toggle is offered only when a shown slot holds data of type 200 or more:
		/// slot 0 in mode 1 or 3 and above, slot 1 in mode 2 and above. When it is not offered,
		/// drawing the axes is switched off; otherwise it follows the toggle.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool Show2D3DAxis()
		{
			bool aff = false;
			if (Module1.TypeData0 >= 200 && (Module1.modeshow == 1 || Module1.modeshow >= 3))
			{
				aff = true;
			}
			if (Module1.TypeData1 >= 200 && (Module1.modeshow >= 2 || aff))
			{
				aff = true;
			}
			this.GUIBool2D3DAxis.SetVisible(aff);
			if (!aff)
			{
				Module1.DoShow2D3DAxis = false;
			}
			else
			{
				Module1.DoShow2D3DAxis = this.GUIBool2D3DAxis.GetValue();
			}
			this.GUIBoolLockAR.SetVisible(Module1.DoShow2D3DAxis);
			this.GUIBoolUnitinPixel.SetVisible(Module1.DoShow2D3DAxis);
			return aff;
		}

		/// <summary>
		/// The marker list depends on OnPictureDrawNbMark: 1 gives only "M", 2 gives "M" and "E",
		/// any other value gives all three. The stored mark size is applied only when it lies
		/// between 1 and 99.
		/// </summary>
		private void DrawOnInitMark()
		{
			string[] str = new string[]
			{
				"M",
				"M'",
				"E"
			};
			if (Module1.OnPictureDrawNbMark == 1)
			{
				str = new string[]
				{
					"M"
				};
			}
			if (Module1.OnPictureDrawNbMark == 2)
			{
				str = new string[]
				{
					"M",
					"E"
				};
			}
			this.GUIMstrDrawOnPBSketch.Init(str);
			if (Module1.OnPictureDrawTMark >= 1 && Module1.OnPictureDrawTMark <= 99)
			{
				this.GUINudDrawOnPBSketchSize.SetValue(Module1.OnPictureDrawTMark);
			}
		}

		/// <summary>
		/// Starts the drawing tool selected by OnPictureDrawMode, going by the names of the calls:
		/// 1 sketch, 2 line, 3 circle, 4 box, 5 horizontal line, 6 vertical line, 7 point, 8
		/// polygon. Any other value draws nothing. Modes 1 and 8 also set up and show the sketch
		/// button with its size, mark and hide widgets.
		/// </summary>
		private void DrawOnStart()
		{
			if (Module1.OnPictureDrawMode == 1)
			{
				Module1.DrawOnPBInitandStartDrawSketch(this.DrawOnPB, this.GUIRbtFDrawOnPBSketch, this.GUINudDrawOnPBSketchSize, this.GUIMstrDrawOnPBSketch, this.GUIBooDrawOnPBSketchHide);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 2)
			{
				Module1.DrawOnPBInitandStartDrawLine(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 3)
			{
				Module1.DrawOnPBInitandStartDrawCircle(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 4)
			{
				Module1.DrawOnPBInitandStartDrawBox(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 5)
			{
				Module1.DrawOnPBInitandStartDrawLineHor(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 6)
			{
				Module1.DrawOnPBInitandStartDrawLineVer(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 7)
			{
				Module1.DrawOnPBInitandStartDrawPoint(this.DrawOnPB);
				GC.KeepAlive(this);
			}
			else if (Module1.OnPictureDrawMode == 8)
			{
				Module1.DrawOnPBInitandStartDrawPolygone(this.DrawOnPB, this.GUIRbtFDrawOnPBSketch, this.GUINudDrawOnPBSketchSize, this.GUIMstrDrawOnPBSketch, this.GUIBooDrawOnPBSketchHide);
				GC.KeepAlive(this);
			}
			else
			{
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Resets the sketch canvas and widgets, then sets the drawing mode to 0. DrawOnStart and
		/// the drawing save in TRGUIShowModuleParamAction then do nothing until a mode is set
		/// again.
		/// </summary>
		private void DrawOnStop()
		{
			this.InitDrawSketch();
			Module1.OnPictureDrawMode = 0;
			Module1.DrawOnPBStop(this.DrawOnPB, this.GUIRbtFDrawOnPBSketch, this.GUINudDrawOnPBSketchSize, this.GUIMstrDrawOnPBSketch, this.GUIBooDrawOnPBSketchHide);
			GC.KeepAlive(this);
		}

		private string FileNameForDrawOnPB()
		{
			// The drawing is saved under the temporary folder path.
			return Parameters.GetTempDir();
		}

		/// <summary>
		/// Key presses go to all three widget lists, whichever panel is shown.
		/// </summary>
		private void Form1_KeyPress(object sender, KeyPressEventArgs e)
		{
			this.TRGUI_KeyPress(e);
			this.TRGUIModule_KeyPress(e);
			this.TRGUIHeaderModules_KeyPress(e);
		}

		private void Form1_KeyUp(object sender, KeyEventArgs e)
		{
			this.TRGUI_KeyUp(e);
			this.TRGUIModule_KeyUp(e);
			this.TRGUIHeaderModules_KeyUp(e);
		}

		/// <summary>
		/// Paints in layers: mosaic background, image, 2D/3D axes, separator line, drawing overlay,
		/// help image, then the three widget lists on top. All image layers after the mosaic are
		/// skipped while busy, so only the background and widgets such as the busy text remain.
		/// Nearest-neighbour interpolation keeps pixels sharp when zoomed in.
		/// </summary>
		private void PBshow_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
				e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;
				e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
				e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
				e.Graphics.CompositingMode = CompositingMode.SourceOver;
				e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				// Width and height are read once, so every layer of one paint uses the same size,
				// including the side panel offset from GetW.
				int fw = this.GetW();
				int fh = this.GetH();
				Graphics graphics = e.Graphics;
				// The Graphics is passed by reference and reset from e.Graphics before each call,
				// so a replacement made by one layer never reaches the next.
				Module1.PaintMosaicINE(this.BMPshow, fw, fh, ref graphics);
				if (!this.IsBusy())
				{
					graphics = e.Graphics;
					Module1.PaintINE(this.BMPshow, fw, fh, ref graphics);
				}
				if (!this.IsBusy())
				{
					graphics = e.Graphics;
					Module1.Paint2D3DAxis(ref graphics, fw, fh);
				}
				if (!this.IsBusy())
				{
					Module1.SeparationLine(e.Graphics, fw, fh);
				}
				if (!this.IsBusy())
				{
					graphics = e.Graphics;
					Module1.PaintDrawOnPB(this.DrawOnPB, fw, fh, ref graphics);
				}
				if (!this.IsBusy())
				{
					graphics = e.Graphics;
					Module1.PaintHelp(Module1.ShowHelp && this.GUIBoolHelp.GetVisible(), this.HelpImage, ref graphics);
				}
				this.TRGUI_Paint(e.Graphics, fw, fh);
				this.TRGUIModule_Paint(e.Graphics);
				this.TRGUIHeaderModules_Paint(e.Graphics);
			}
			catch (Exception)
			{
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Publishes the new size to Module1 and hides the cursor info, whose position is now
		/// stale. It lays out both lists again and limits text widths to the view width minus 120
		/// or 20 px. It redraws with Show(4) while Fitonresize is set, as on the splash screen, and
		/// with Show(1) otherwise.
		/// </summary>
		private void PBshow_SizeChanged(object sender, EventArgs e)
		{
			// Mono's auto-scaling resizes PBshow inside InitializeComponent, before the constructor
			// has made the widgets; the constructor lays them out itself.
			if (this.tabTRGUI == null)
			{
				return;
			}
			Module1.WPB = this.GetW();
			Module1.HPB = this.GetH();
			this.GUITextCursorInfo.SetVisible(false);
			this.InitPosYGUIHeaderModules();
			this.MaJPosYGUIModule();
			this.GUITextOutModule.Setlengthmax(this.GetW() - 120);
			this.GUITextDesc.Setlengthmax(this.GetW() - 20);
			this.GUITextCursorInfo.Setlengthmax(this.GetW() - 20);
			if (this.Fitonresize)
			{
				this.Show(4);
			}
			else
			{
				this.Show(1);
			}
		}

		private void PBshow_MouseLeave(object sender, EventArgs e)
		{
			this.GUITextCursorInfo.SetVisible(false);
			this.SafeRefresh();
		}

		/// <summary>
		/// Handles each dropped path. A path with an extension other than .zip opens data, each
		/// in turn, so the last one stays shown. A .zip is unpacked into the
		/// plugins folder. A path without an extension is taken as a plugin folder and copied
		/// there. Any exception ends the loop silently.
		/// </summary>
		private unsafe void PBshow_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				Array value = (Array)e.Data.GetData(DataFormats.FileDrop);
				if (value.Length > 0)
				{
					for (int n = 0; n < value.Length; n++)
					{
						string text = value.GetValue(n).ToString();
						if (Path.GetExtension(text) != "" && Path.GetExtension(text) != ".zip")
						{
							// If the start screen is still up, the main view is prepared first
							// without a file dialog, since option 0 skips it.
							if (!Module1.IsStart)
							{
								this.TRGUIButStartAction(0);
							}
							this.ForceModeShow1();
							this.OuvrirData0(text);
							this.DirData0 = Path.GetDirectoryName(text);
							this.FileNameData0 = Path.GetFileNameWithoutExtension(text);
							string dirData = this.DirData0;
							string fileName = Path.GetFileName(text);
							this.FileNameFullData0 = fileName;
							IntPtr intPtr = Marshal.StringToHGlobalAnsi(dirData + "\\" + fileName);
							Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
							intPtr = Marshal.StringToHGlobalAnsi(this.DirData0 + "\\" + this.FileNameData0);
							Module1.MemFileNameData0 = (sbyte*)(void*)intPtr;
							intPtr = Marshal.StringToHGlobalAnsi(dirData);
							Module1.MemDirData0 = (sbyte*)(void*)intPtr;
							this.ofd.InitialDirectory = this.DirData0;
							this.InitFastOpenList();
							this.InitHistorique();
							Module1.InitTempDir(Parameters.GetTempDir());
							this.HideExport();
							this.TRGUIShowFonctionAction(-1);
							this.ShowModeSelection();
							this.UndoRedoVisibility();
							this.ShowLUT();
							this.Show2D3DAxis();
							Module1.IsStart = true;
						}
						else if (Path.GetExtension(text) == ".zip")
						{
							string plugInsDir = Parameters.GetPlugInsDir();
							// The ZIP is opened as a Shell namespace folder and its items copied
							// into the plugins folder. Option 16 answers yes to the Shell's
							// confirmation prompts.
							ShellClass shellClass = new ShellClass();
							Folder folder = shellClass.NameSpace(text);
							Folder plugInsFolder = shellClass.NameSpace(plugInsDir);
							FolderItems folderItems = folder.Items();
							plugInsFolder.CopyHere(folderItems, 16);
							this.TextMessage("\"" + Path.GetFileNameWithoutExtension(text) + "\" successfully installed !");
						}
						else
						{
							// Looks for a file ending in "INI.xml" whose name without those 7
							// characters plus ".exe" exists in the folder. Example:
							// "FilterINI.xml" needs "Filter.exe". Names shorter than 7 characters
							// are cut to an empty string.
							bool found = false;
							string[] entries = Directory.GetFileSystemEntries(text);
							for (int i = 0; i < entries.Length; i++)
							{
								string name = Path.GetFileName(entries[i]);
								int len = name.Length - 7;
								if (len < 0)
								{
									len = 0;
								}
								name = name.Substring(0, len);
								string exe = text + "\\" + name + ".exe";
								if (Path.GetFileName(entries[i]).Contains("INI.xml") && File.Exists(exe))
								{
									found = true;
								}
							}
							string dirName = Path.GetFileName(text);
							string dest = Parameters.GetPlugInsDir() + dirName + "\\";
							// The trailing backslash is trimmed before the closing quote, because
							// a backslash just before a quote would escape it on the command line.
							// xcopy switches: /e copies subfolders including empty ones, /h hidden
							// files, /c continues after errors, /Y overwrites without asking, /I
							// treats the target as a folder.
							string args = "\"" + text + "\" \"" + dest.TrimEnd('\\') + "\" /e /h /c /Y /I";
							Process process = new Process();
							process.StartInfo.FileName = "xcopy";
							process.StartInfo.CreateNoWindow = true;
							process.StartInfo.UseShellExecute = false;
							process.StartInfo.Arguments = args;
							// The copy runs as a separate process that is not waited for, so the
							// success message appears before the copy has finished.
							process.Start();
							this.TextMessage("\"" + dirName + "\" successfully installed !");
						}
					}
					if (Module1.IsStart)
					{
						this.TRGUIShowFonctionAction(0);
						this.TRGUIShowFonctionAction(0);
					}
				}
			}
			catch (Exception)
			{
			}
			GC.KeepAlive(this);
		}

		private void PBshow_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					e.Effect = DragDropEffects.None;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Starts the fade message driven by AnimationMessage. An empty string only clears the text
		/// and leaves the flag as it was.
		/// </summary>
		private void Message(string str)
		{
			this.GUITextMessage.SetStr(str);
			if (str != "")
			{
				this.ShowMessage = true;
			}
		}

		/// <summary>
		/// Starts the timed message with 100 ticks. AnimationTextMessage counts these down, and an
		/// empty string leaves the timer unchanged.
		/// </summary>
		private void TextMessage(string str)
		{
			this.GUITextMessage.SetStr(str);
			if (str != "")
			{
				this.TimeTextMessage = 100;
			}
		}

		private void TextMessage(string str, int time)
		{
			this.GUITextMessage.SetStr(str);
			if (str != "")
			{
				this.TimeTextMessage = time;
			}
		}

		/// <summary>
		/// Centres the message horizontally, clamped to 0 when it is wider than the view. Alpha
		/// follows Module1.fAcc: 11 and above give (15 - fAcc) × 255 / 4, so 13 gives 127. Values 9
		/// and 6 give 0, which makes a blink. 4 and below give fAcc × 255 / 4, so 2 gives 127.
		/// Others give 255. At fAcc 1 the message hides and ends.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool AnimationMessage()
		{
			if (this.ShowMessage)
			{
				this.GUITextMessage.visible = true;
				int width = TextRenderer.MeasureText(this.GUITextMessage.GetStr(), this.GUITextMessage.GetFt()).Width;
				int x = (this.GetW() - width) / 2;
				int l;
				if (x >= 0)
				{
					l = x;
				}
				else
				{
					l = 0;
				}
				x = l;
				this.GUITextMessage.SetAlpha(255);
				if (Module1.fAcc >= 11)
				{
					this.GUITextMessage.SetAlpha((15 - Module1.fAcc) * 255 / 4);
				}
				if (Module1.fAcc == 9 || Module1.fAcc == 6)
				{
					this.GUITextMessage.SetAlpha(0);
				}
				if (Module1.fAcc <= 4)
				{
					this.GUITextMessage.SetAlpha(Module1.fAcc * 255 / 4);
				}
				this.GUITextMessage.SetX(x);
				if (Module1.fAcc == 1)
				{
					this.GUITextMessage.visible = false;
					this.ShowMessage = false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Alpha = 255 - |remaining - 50| × 4, so with the default 100 ticks the text starts at 55,
		/// peaks at 255 at tick 50 and falls back to 59 at tick 1. When the counter reaches 0 the
		/// text is hidden and later calls return false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool AnimationTextMessage()
		{
			if (this.TimeTextMessage <= 0)
			{
				return false;
			}
			int width = TextRenderer.MeasureText(this.GUITextMessage.GetStr(), this.GUITextMessage.GetFt()).Width;
			int x = (this.GetW() - width) / 2;
			int l;
			if (x >= 0)
			{
				l = x;
			}
			else
			{
				l = 0;
			}
			x = l;
			this.GUITextMessage.SetX(x);
			this.GUITextMessage.visible = true;
			this.GUITextMessage.SetAlpha(255 - Math.Abs(this.TimeTextMessage - 50) * 4);
			int timeTextMessage = this.TimeTextMessage - 1;
			this.TimeTextMessage = timeTextMessage;
			if (timeTextMessage == 0)
			{
				this.GUITextMessage.visible = false;
			}
			return true;
		}

		/// <summary>
		/// Shows pixel info next to the cursor, offset 15 px right and up. This happens only when
		/// no widget of any list is hovered and cursor info is not disabled. In drawing mode 1 it
		/// is always hidden, so it does not cover the sketch.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool MaJCursorInfo()
		{
			int mouseOn;
			if (!this.TRGUI_IsMouseIsOn() && !this.TRGUIModule_IsMouseIsOn() && !this.TRGUIHeaderModules_IsMouseIsOn())
			{
				mouseOn = 0;
			}
			else
			{
				mouseOn = 1;
			}
			this.GUITextCursorInfo.SetVisible(false);
			if (Module1.OnPictureDrawMode == 1)
			{
				return false;
			}
			if (mouseOn == 0 && !this.HideCursorInfo)
			{
				this.GUITextCursorInfo.SetVisible(true);
				string text = Module1.CursorInfo(this.GetW(), this.GetH());
				this.GUITextCursorInfo.SetStr(text);
				this.GUITextCursorInfo.SetX(Module1.MouseX + 15);
				this.GUITextCursorInfo.SetY(Module1.MouseY - 15);
				GC.KeepAlive(this);
				return true;
			}
			GC.KeepAlive(this);
			return false;
		}

		private void ofd_FileOk(object sender, CancelEventArgs e)
		{
			// FileOk fires only when the user confirms a file, which is how the callers tell
			// confirm from cancel.
			this.ofdvalid = true;
		}

		private void sfd_FileOk(object sender, CancelEventArgs e)
		{
			this.sfdvalid = true;
		}

		private void InitDrawSketch()
		{
			// The sketch canvas is sized to the current data 0 image (WIM0 by HIM0), and the
			// sketch options are hidden again.
			this.DrawOnPB.InitDrawSketch(Module1.WIM0, Module1.HIM0);
			this.GUIBooDrawOnPBSketchHide.SetValue(false);
			this.GUINudDrawOnPBSketchSize.SetVisible(false);
			this.GUIMstrDrawOnPBSketch.SetVisible(false);
			Module1.InitGUIRbtFDrawOnPBSketch(this.DrawOnPB, this.GUIRbtFDrawOnPBSketch, this.GUINudDrawOnPBSketchSize, this.GUIMstrDrawOnPBSketch, this.GUIBooDrawOnPBSketchHide);
			GC.KeepAlive(this);
		}

		private void InitInfoforFileData0([MarshalAs(UnmanagedType.U1)] bool update)
		{
			// The version label shows file information for data 0 when update is true and
			// information exists; otherwise it shows the fixed release text.
			string text = Module1.GetInformationforFileData0();
			if (text == "" || !update)
			{
				text = "plug im! release 20231023";
			}
			this.GUITextVersion.SetStr(text);
			GC.KeepAlive(this);
		}

		public void OuvrirData0(string fn)
		{
			// Forwards to the two-argument overload with option 6; the quick-open and batch paths
			// use 16 instead.
			this.OuvrirData0(fn, 6);
		}

		/// <summary>
		/// Loads a file into slot 1. Only on success are cursor info, panning and zoom switched on
		/// again and the 3D controls and drag binding updated. The busy state is always cleared.
		/// </summary>
		public void OuvrirData1(string fn)
		{
			this.Busy(true);
			if (Module1.ChargerData1(fn))
			{
				this.Message((Module1.Langue == 2) ? "Data loaded!" : "Donnees chargees!");
				this.HideCursorInfo = false;
				this.NoImageMove = false;
				this.NoImageScale = false;
				this.Fitonresize = false;
				this.Navigation3D();
				this.Navigation3DMouseInteraction();
				this.Show(6);
			}
			this.Busy(false);
			GC.KeepAlive(this);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExporterData(string fn)
		{
			// File.Copy without overwrite throws when the target exists, so any existing target is
			// deleted first. The result is false when the pending export file is missing.
			if (File.Exists(fn))
			{
				File.Delete(fn);
			}
			if (!File.Exists(this.FileExport))
			{
				return false;
			}
			File.Copy(this.FileExport, fn);
			return true;
		}

		/// <summary>
		/// Returns the pending export file's extension with its dot, or "" when there is none.
		/// Example: "EXP.csv" gives ".csv", and the export dialog filter becomes "Export
		/// file|*.csv".
		/// </summary>
		public string CreateExportExt()
		{
			string result = "";
			if (!File.Exists(this.FileExport))
			{
				return result;
			}
			return Path.GetExtension(this.FileExport);
		}

		public void ExportData(string fn)
		{
			this.Busy(true);
			if (this.ExporterData(fn))
			{
				this.Message((Module1.Langue == 2) ? "Data exported!" : "Donnees exportees!");
				this.Busy(false);
				this.Show(7);
			}
			this.Busy(false);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The mix opacity selector is shown only in display mode 6.
		/// </summary>
		public void NudMixShow()
		{
			if (Module1.modeshow == 6)
			{
				this.GUINudMix.SetVisible(true);
			}
			else
			{
				this.GUINudMix.SetVisible(false);
			}
		}

		public void TRGUIMstrAffModeAction(int option)
		{
			// Selector positions 0 to 5 map to display modes 1 to 6.
			Module1.modeshow = this.GUIMstrAffMode.GetPos() + 1;
			this.Navigation3DWithoutUpdate();
			this.Show2D3DAxis();
			this.ShowLUT();
			this.Show(1);
		}

		/// <summary>
		/// Opens the file picked in the quick-open list, from the same folder, with option 16.
		/// History and export are reset as in the other open paths. The list itself is not rebuilt,
		/// since the folder has not changed.
		/// </summary>
		public unsafe void TRGUIMstrOuvrirAction(int option)
		{
			string text = this.DirData0 + "\\" + this.GUIMstrOuvrir.GetValue();
			this.ForceModeShow1();
			this.OuvrirData0(text, 16);
			this.FileNameData0 = Path.GetFileNameWithoutExtension(text);
			string fileName = Path.GetFileName(text);
			this.FileNameFullData0 = fileName;
			IntPtr intPtr = Marshal.StringToHGlobalAnsi(this.DirData0 + "\\" + fileName);
			Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
			intPtr = Marshal.StringToHGlobalAnsi(this.DirData0 + "\\" + this.FileNameData0);
			Module1.MemFileNameData0 = (sbyte*)(void*)intPtr;
			intPtr = Marshal.StringToHGlobalAnsi(this.DirData0);
			Module1.MemDirData0 = (sbyte*)(void*)intPtr;
			this.InitHistorique();
			Module1.InitTempDir(Parameters.GetTempDir());
			this.HideExport();
			this.TRGUIShowFonctionAction(-1);
			this.ShowModeSelection();
			this.ShowLUT();
			this.Show2D3DAxis();
			this.UndoRedoVisibility();
			GC.KeepAlive(this);
		}

		public void TRGUIMstrLUTAction(int option)
		{
			// Recolours with the new lookup table, and sends the parameters again when the plugin
			// asks to be updated on LUT changes.
			this.UpdateLUTColour();
			if (this.MemHeaderModulesUpdateLUTchange)
			{
				this.TRGUIModuleParamAction(0);
			}
			this.Show(1);
		}

		/// <summary>
		/// Right-click on the left end of the LUT toggles the minimum editor and hides the maximum
		/// editor. The minimum is capped at the current maximum so the two cannot cross.
		/// </summary>
		public void TRGUIMstrLUTLeftButtonRightMouseClickAction(int option)
		{
			this.GUINudLUTvalmax.SetVisible(false);
			this.GUINudLUTvalmin.SetValueMax(this.GUINudLUTvalmax.GetValue());
			this.GUINudLUTvalmin.SetVisible(!this.GUINudLUTvalmin.GetVisible());
			this.Show(1);
		}

		/// <summary>
		/// Mirror case: it toggles the maximum editor and floors it at the current minimum.
		/// </summary>
		public void TRGUIMstrLUTRightButtonRightMouseClickAction(int option)
		{
			this.GUINudLUTvalmin.SetVisible(false);
			this.GUINudLUTvalmax.SetValueMin(this.GUINudLUTvalmin.GetValue());
			this.GUINudLUTvalmax.SetVisible(!this.GUINudLUTvalmax.GetVisible());
			this.Show(1);
		}

		public void TRGUINudDrawOnPBSketchSizeAction(int option)
		{
			// Reapplies the sketch tool settings after the mark size changes.
			Module1.InitGUIRbtFDrawOnPBSketch(this.DrawOnPB, this.GUIRbtFDrawOnPBSketch, this.GUINudDrawOnPBSketchSize, this.GUIMstrDrawOnPBSketch, this.GUIBooDrawOnPBSketchHide);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Toggles the sketch size, mark and hide widgets together. With at most one mark
		/// available, the mark selector stays hidden.
		/// </summary>
		public void TRGUIRbtFDrawOnPBSketchAction(int option)
		{
			this.GUINudDrawOnPBSketchSize.SetVisible(!this.GUINudDrawOnPBSketchSize.GetVisible());
			this.GUIMstrDrawOnPBSketch.SetVisible(!this.GUIMstrDrawOnPBSketch.GetVisible());
			this.GUIBooDrawOnPBSketchHide.SetVisible(!this.GUIBooDrawOnPBSketchHide.GetVisible());
			if (Module1.OnPictureDrawNbMark <= 1)
			{
				this.GUIMstrDrawOnPBSketch.SetVisible(false);
			}
			this.Show(1);
		}

		/// <summary>
		/// Toggles whether the view sits under the side panel. GetW changes with this flag, so WPB
		/// and HPB are recomputed before the 3D controls are repositioned. It redraws with Show(3)
		/// when zoom is allowed and Show(4) when NoImageScale is set.
		/// </summary>
		public void TRGUIButVisualisationAction(int option)
		{
			Module1.VisualizationUnderGUI = !Module1.VisualizationUnderGUI;
			if (Module1.VisualizationUnderGUI)
			{
				this.GUIButVisualisation.SetSpecialDraw("Gauche");
			}
			else
			{
				this.GUIButVisualisation.SetSpecialDraw("Droite");
			}
			Module1.WPB = this.GetW();
			Module1.HPB = this.GetH();
			this.PositionGUIVisualizationUnderGUI();
			if (!this.NoImageScale)
			{
				this.Show(3);
			}
			else
			{
				this.Show(4);
			}
		}

		/// <summary>
		/// Scrolls the parameter panel by 60 px. GUIModuleMove is raised only for the duration of
		/// the repositioning.
		/// </summary>
		public void TRGUIButLimitParamModuleHautAction(int option)
		{
			Module1.GUIModuleMove = true;
			Module1.GUIModulePosY += 60;
			this.MaJPosYGUIModule();
			Module1.GUIModuleMove = false;
			this.SafeRefresh();
		}

		/// <summary>
		/// Scrolls the parameter panel 60 px the other way.
		/// </summary>
		public void TRGUIButLimitParamModuleBasAction(int option)
		{
			Module1.GUIModuleMove = true;
			Module1.GUIModulePosY += -60;
			this.MaJPosYGUIModule();
			Module1.GUIModuleMove = false;
			this.SafeRefresh();
		}

		/// <summary>
		/// Scrolls the plugin list by 60 px, with GUIHeaderModulesMove raised during the
		/// repositioning.
		/// </summary>
		public void TRGUIButLimitHeaderModulesHautAction(int option)
		{
			Module1.GUIHeaderModulesMove = true;
			Module1.GUIHeaderModulesPosY += 60;
			this.MaJPosYGUIHeaderModules();
			Module1.GUIHeaderModulesMove = false;
			this.SafeRefresh();
		}

		/// <summary>
		/// Scrolls the plugin list 60 px the other way.
		/// </summary>
		public void TRGUIButLimitHeaderModulesBasAction(int option)
		{
			Module1.GUIHeaderModulesMove = true;
			Module1.GUIHeaderModulesPosY += -60;
			this.MaJPosYGUIHeaderModules();
			Module1.GUIHeaderModulesMove = false;
			this.SafeRefresh();
		}

		/// <summary>
		/// Deleting the PAR file makes the following reload skip saved values, so the plugin
		/// reopens with its INI defaults. Errors are swallowed.
		/// </summary>
		public void TRGUIRbtFDefaultAction(int option)
		{
			try
			{
				if (File.Exists(this.MemHeaderModulesPAR))
				{
					File.Delete(this.MemHeaderModulesPAR);
				}
				this.TRGUIShowModuleParamAction(0);
			}
			catch (Exception)
			{
			}
		}

		public void TRGUIBooExpertAction(int option)
		{
			// Switches expert mode, then lays out the parameter widgets again, since the set of
			// visible parameters can change with the mode.
			Module1.ModeExpert = this.GUIBoolExpert.GetValue();
			this.InitPosYGUIModule();
			if (Module1.ModeExpert)
			{
				this.Message((Module1.Langue == 2) ? "Expert mode!" : "Mode expert!");
			}
			else
			{
				this.Message((Module1.Langue == 2) ? "Standard mode" : "Mode standard");
			}
			this.Show(7);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Installs one or more plugin ZIPs. Each is opened as a Shell namespace folder and its
		/// items copied into the plugins folder without confirmation prompts. The plugin list is
		/// always refreshed at the end, even when the dialog was cancelled.
		/// </summary>
		public void TRGUIRbtFInstallPluginAction(int option)
		{
			try
			{
				this.ofdvalid = false;
				this.ofd.Filter = "ZIP plugin|*.zip";
				this.ofd.Title = "Select one or several plugin(s) (zip file(s)) to add.";
				this.ofd.FileName = "";
				this.ofd.Multiselect = true;
				this.ofd.ShowDialog();
				if (this.ofdvalid)
				{
					string[] fileNames = this.ofd.FileNames;
					foreach (string text in fileNames)
					{
						string plugInsDir = Parameters.GetPlugInsDir();
						ShellClass shellClass = new ShellClass();
						Folder folder = shellClass.NameSpace(text);
						Folder plugInsFolder = shellClass.NameSpace(plugInsDir);
						FolderItems folderItems = folder.Items();
						plugInsFolder.CopyHere(folderItems, 16);
						string name = Path.GetFileNameWithoutExtension(text);
						this.TextMessage("\"" + name + "\" successfully installed !");
					}
				}
				this.TRGUIShowFonctionAction(0);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Turns preview on or off. PreviewLoadOnce makes the next PreviewModule load even an
		/// unchanged file. Switching off drops slot 1 and resets the mode silently; the redraw
		/// option is 7, or 3 with FitonBack, or 4 with OneonBack, the later test winning. Switching
		/// on rebinds drags and restarts the plugin if it asks to. With no data, the splash screen
		/// is shown.
		/// </summary>
		public void TRGUIBooPreviewAction(int option)
		{
			this.GUIBoolPreview.SetStr((Module1.Langue == 2) ? "Preview" : "Preview");
			Module1.procPreview = this.GUIBoolPreview.GetValue();
			Module1.PreviewLoadOnce = true;
			this.posanimpreview = 1;
			int optShow = 7;
			if (!Module1.procPreview)
			{
				Module1.TypeData1 = -1;
				Module1.modeshow = 1;
				this.GUIMstrAffMode.DoACTIONVALCHANGED = false;
				this.GUIMstrAffMode.SetPos(0);
				this.GUIMstrAffMode.DoACTIONVALCHANGED = true;
				this.ShowModeSelection();
				this.Navigation3DWithoutUpdate();
				this.PrepareNavigation3D();
				this.Navigation3DMouseInteraction();
				this.ShowLUT();
				this.Show2D3DAxis();
				if (Module1.MemHeaderModulesFitonBack)
				{
					optShow = 3;
				}
				if (Module1.MemHeaderModulesOneonBack)
				{
					optShow = 4;
				}
			}
			else
			{
				this.InitModuleMouseUpDownRightLeft();
				if (this.MemHeaderModulesRestartIfPreview)
				{
					this.TRGUIModuleParamAction(0);
				}
			}
			if (Module1.procPreview)
			{
				this.Message((Module1.Langue == 2) ? "Preview enabled" : "Previsualisation activee");
			}
			else
			{
				this.Message((Module1.Langue == 2) ? "Preview disabled" : "Previsualisation desactivee");
			}
			if (Module1.procPreview)
			{
				this.Show(optShow);
			}
			else if (Module1.TypeData0 == 0)
			{
				this.SplashScreen();
			}
			else
			{
				this.Show(optShow);
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// The Execute button works as a toggle read from its label. The label "Execute" (English)
		/// or "Executer" starts a run; any other label, such as the animated wait text, cancels it
		/// by clearing procExecute. The process is restarted when the plugin asks for it or is not
		/// autostarted. Old PREV and OUT files are deleted first so stale results are not taken as
		/// new.
		/// </summary>
		public void TRGUIButExecuteAction(int option)
		{
			this.posanimexecute = 1;
			if (this.GUIButExecute.GetStr() == ((Module1.Langue == 2) ? "Execute" : "Executer"))
			{
				Module1.procExecute = true;
				this.UpdateParamInternal();
				this.SaveParamToPARXML();
				if (this.MemHeaderModulesRestartIfExecute || !Module1.MemHeaderModulesAutoStart)
				{
					this.StopModule(0);
					// StopModule clears procExecute, so the flag is raised again before the
					// process is started.
					Module1.procExecute = true;
					this.DeletePREVFiles();
					this.DeleteOUTFiles();
					this.StartModule(1);
				}
			}
			else
			{
				this.GUIButExecute.SetStr((Module1.Langue == 2) ? "Execute" : "Executer");
				Module1.procExecute = false;
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Starts the selected plugin's executable in its own folder. Option 1 skips the StopModule
		/// call for callers that have just stopped it. Standard output is redirected and read
		/// asynchronously into OnOutputDataReceived; BeginOutputReadLine is only allowed after
		/// Start. Any failure, such as a missing executable, returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StartModule(int option)
		{
			try
			{
				if (option != 1)
				{
					this.StopModule(0);
				}
				Process process = new Process();
				this.proc = process;
				process.StartInfo.FileName = this.MemHeaderModulesExe;
				this.proc.StartInfo.WorkingDirectory = this.MemHeaderModulesPath;
				this.proc.StartInfo.UseShellExecute = false;
				this.proc.StartInfo.CreateNoWindow = this.MemHeaderModulesCreateNoWindow;
				this.proc.StartInfo.RedirectStandardOutput = true;
				this.proc.OutputDataReceived += this.OnOutputDataReceived;
				this.GUITextOutModule.SetStr("");
				this.proc.Start();
				this.proc.BeginOutputReadLine();
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Clears procExecute and kills a running process, with up to ten attempts. It returns true
		/// on the first attempt that does not throw and false only if all ten throw. Kill does not
		/// wait for the process to end.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StopModule(int option)
		{
			for (int i = 0; i < 10; i++)
			{
				try
				{
					Module1.procExecute = false;
					Process process = this.proc;
					if (process != null && !process.HasExited)
					{
						this.proc.Kill();
					}
					return true;
				}
				catch (Exception)
				{
				}
			}
			return false;
		}

		/// <summary>
		/// Starts the plugin only when no process exists or the last one has exited. It returns
		/// false while a process is running or on error.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ReStartModuleIfKill(int option)
		{
			try
			{
				Process process = this.proc;
				if (process == null)
				{
					return this.StartModule(0);
				}
				if (process.HasExited)
				{
					return this.StartModule(0);
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Animates the Execute label while executing by rotating "Wait..." through positions 1 to
		/// 7, wrapping from 7 back to 1. When the label text changed and the preview label is idle
		/// or hidden, Module1.fAcc is raised to at least 1.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateExecuteButton()
		{
			if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
			{
				string str = this.GUIButExecute.GetStr();
				if (Module1.procExecute)
				{
					if (this.posanimexecute == 1)
					{
						this.GUIButExecute.SetStr("Wait...", 62);
					}
					if (this.posanimexecute == 2)
					{
						this.GUIButExecute.SetStr(".Wait..", 62);
					}
					if (this.posanimexecute == 3)
					{
						this.GUIButExecute.SetStr("..Wait.", 62);
					}
					if (this.posanimexecute == 4)
					{
						this.GUIButExecute.SetStr("...Wait", 62);
					}
					if (this.posanimexecute == 5)
					{
						this.GUIButExecute.SetStr("t...Wai", 62);
					}
					if (this.posanimexecute == 6)
					{
						this.GUIButExecute.SetStr("it...Wa", 62);
					}
					if (this.posanimexecute == 7)
					{
						this.GUIButExecute.SetStr("ait...W", 62);
					}
					int pos = this.posanimexecute + 1;
					this.posanimexecute = pos;
					if (pos >= 8)
					{
						this.posanimexecute = 1;
					}
				}
				if (this.GUIBoolPreview.GetStr() == ((Module1.Langue == 2) ? "Preview" : "Preview") || !this.GUIBoolPreview.GetVisible())
				{
					if (str != this.GUIButExecute.GetStr())
					{
						int acc;
						if (Module1.fAcc > 1)
						{
							acc = Module1.fAcc;
						}
						else
						{
							acc = 1;
						}
						Module1.fAcc = acc;
					}
				}
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Animates the Preview label the same way. The label is reset and false returned when the
		/// process has exited or no compute is pending after a parameter save.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdatePreviewBool()
		{
			if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
			{
				try
				{
					Process process = this.proc;
					if (process != null && (process.HasExited || !Module1.procCompute))
					{
						this.GUIBoolPreview.SetStr((Module1.Langue == 2) ? "Preview" : "Preview");
						return false;
					}
				}
				catch (Exception)
				{
					return false;
				}
				string str = this.GUIBoolPreview.GetStr();
				if (Module1.procPreview)
				{
					if (this.posanimpreview == 1)
					{
						this.GUIBoolPreview.SetStr("Wait...");
					}
					if (this.posanimpreview == 2)
					{
						this.GUIBoolPreview.SetStr(".Wait..");
					}
					if (this.posanimpreview == 3)
					{
						this.GUIBoolPreview.SetStr("..Wait.");
					}
					if (this.posanimpreview == 4)
					{
						this.GUIBoolPreview.SetStr("...Wait");
					}
					if (this.posanimpreview == 5)
					{
						this.GUIBoolPreview.SetStr("t...Wai");
					}
					if (this.posanimpreview == 6)
					{
						this.GUIBoolPreview.SetStr("it...Wa");
					}
					if (this.posanimpreview == 7)
					{
						this.GUIBoolPreview.SetStr("ait...W");
					}
					int pos = this.posanimpreview + 1;
					this.posanimpreview = pos;
					if (pos >= 8)
					{
						this.posanimpreview = 1;
					}
				}
				if (str != this.GUIBoolPreview.GetStr())
				{
					int acc;
					if (Module1.fAcc > 1)
					{
						acc = Module1.fAcc;
					}
					else
					{
						acc = 1;
					}
					Module1.fAcc = acc;
				}
				GC.KeepAlive(this);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pulses the export button until it has been used once: alpha goes 255, 245, down to 55,
		/// then 45 wraps to 255. After the first export it stays fully opaque.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateButExport()
		{
			if (!this.GUIButExport.GetVisible())
			{
				return false;
			}
			if (this.SaveOnceExport)
			{
				if (this.ButExportAlpha != 255)
				{
					this.ButExportAlpha = 255;
					this.GUIButExport.SetAlphaStr(255);
				}
				return false;
			}
			int alpha = this.ButExportAlpha - 10;
			this.ButExportAlpha = alpha;
			if (alpha <= 50)
			{
				this.ButExportAlpha = 255;
			}
			this.GUIButExport.SetAlphaStr(this.ButExportAlpha);
			return true;
		}

		/// <summary>
		/// Pulses the Start button, sharing ButExportAlpha with the export button. Every tenth
		/// wrap, about every 210 calls, a hint message is shown.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateButStart()
		{
			if (!this.GUIButStart.GetVisible())
			{
				return false;
			}
			int alpha = this.ButExportAlpha - 10;
			this.ButExportAlpha = alpha;
			if (alpha <= 50)
			{
				this.ButExportAlpha = 255;
				int count = this.countMessageInstallModule + 1;
				this.countMessageInstallModule = count;
				if (count == 10)
				{
					this.TextMessage("click Start! button or drag and drop file");
					this.countMessageInstallModule = 0;
				}
			}
			this.GUIButStart.SetAlphaStr(this.ButExportAlpha);
			return true;
		}

		/// <summary>
		/// Pulses the batch file counter in steps of 20: 255, 235, down to 55, then 35 wraps to
		/// 255.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateTextBatchMode()
		{
			if (!this.GUITextBatchModeFileNumber.GetVisible())
			{
				return false;
			}
			int alpha = this.ButExportAlpha - 20;
			this.ButExportAlpha = alpha;
			if (alpha <= 50)
			{
				this.ButExportAlpha = 255;
			}
			this.GUITextBatchModeFileNumber.SetAlpha(this.ButExportAlpha);
			return true;
		}

		/// <summary>
		/// Shows plugin output only while a preview, execution or batch run is active. The label is
		/// hidden when it holds nothing but the "[name output]" prefix. Non-empty text pulses in
		/// steps of 20.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UpdateTextOutModule()
		{
			if (!Module1.procPreview && !Module1.procExecute && !this.BaMBatchModeGo)
			{
				if (this.GUITextOutModule.GetVisible())
				{
					this.GUITextOutModule.SetVisible(false);
				}
				return false;
			}
			string text = "[" + this.tabHeaderModules[Module1.POSHeaderModules].Name + " output]  ";
			if (!this.GUITextOutModule.GetVisible())
			{
				this.GUITextOutModule.SetVisible(true);
			}
			if (this.GUITextOutModule.GetStr() == text)
			{
				this.GUITextOutModule.SetVisible(false);
			}
			if (this.GUITextOutModule.GetStr() == "")
			{
				return false;
			}
			int alpha = this.TextOutModuleAlpha - 20;
			this.TextOutModuleAlpha = alpha;
			if (alpha <= 50)
			{
				this.TextOutModuleAlpha = 255;
			}
			this.GUITextOutModule.SetAlpha(this.TextOutModuleAlpha);
			return true;
		}

		/// <summary>
		/// Polled while a plugin executes. If an export file appears it is kept and the export
		/// button shown. When OUT is readable the process is stopped, OUT loaded as data 0 and
		/// added to history, and IN and PREV deleted. The view is reset, and the same plugin
		/// reopened unless ExitIfExecute. If the process exits without OUT, execution ends and the
		/// list is shown.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool ExecuteModule()
		{
			if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
			{
				string outFile = this.tabHeaderModules[Module1.POSHeaderModules].OUT;
				if (File.Exists(outFile))
				{
					this.GUIButExecute.SetStr((Module1.Langue == 2) ? "Execute" : "Executer");
				}
				if (!Module1.procExecute)
				{
					GC.KeepAlive(this);
					return false;
				}
				string fileExport = this.tabHeaderModules[Module1.POSHeaderModules].FileExport;
				if (File.Exists(fileExport))
				{
					this.FileExport = fileExport;
					this.ButExportAlpha = 255;
					this.SaveOnceExport = false;
					this.GUIButExport.SetVisible(true);
					// A plugin that produces only an export file, with no OUT path, goes straight
					// back to the plugin list.
					if (outFile == "")
					{
						this.TRGUIShowFonctionAction(-1);
					}
				}
				if (File.Exists(outFile) && Module1.FileIsAccessible(outFile))
				{
					// The plugin index is saved before the list is redisplayed and restored
					// afterwards, so the reopen targets the plugin that just ran.
					int pOSHeaderModules = Module1.POSHeaderModules;
					this.StopModule(0);
					Module1.procExecute = false;
					this.Busy(true);
					Module1.ChargerData0(outFile);
					this.InitInfoforFileData0(true);
					this.Message((Module1.Langue == 2) ? "Plug-in process OK!" : "Traitement du module termine!");
					this.HideCursorInfo = false;
					this.NoImageMove = false;
					this.NoImageScale = false;
					this.Fitonresize = false;
					this.DrawOnStop();
					if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].IN))
					{
						File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].IN);
					}
					// The new history item is added from the current position, and the position
					// then moves to the last entry, so Redo is unavailable right after a run.
					Module1.CreateNewItemHistorique(ref this.Historique, ref this.HistoriqueDesc, this.posHistorique, this.tabHeaderModules[Module1.POSHeaderModules], outFile);
					this.posHistorique = this.Historique.Count - 1;
					if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].PREV))
					{
						File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].PREV);
					}
					if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].PREV + ".mem"))
					{
						File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].PREV + ".mem");
					}
					// The redraw option is 1 by default, 3 with FitonExecute and 4 with
					// OneonExecute; the later test wins when both are set.
					int option = 1;
					if (this.tabHeaderModules[Module1.POSHeaderModules].FitonExecute)
					{
						option = 3;
					}
					if (this.tabHeaderModules[Module1.POSHeaderModules].OneonExecute)
					{
						option = 4;
					}
					this.TRGUIShowFonctionAction(-1);
					this.InitDrawSketch();
					Module1.TypeData1 = -1;
					Module1.modeshow = 1;
					this.GUIMstrAffMode.DoACTIONVALCHANGED = false;
					this.GUIMstrAffMode.SetPos(0);
					this.GUIMstrAffMode.DoACTIONVALCHANGED = true;
					this.ShowModeSelection();
					this.UndoRedoVisibility();
					this.ShowLUT();
					this.Show2D3DAxis();
					this.Busy(false);
					this.Show(option);
					if (!Module1.MemHeaderModulesExitIfExecute)
					{
						Module1.POSHeaderModules = pOSHeaderModules;
						this.UpdatePOSHeaderModules(pOSHeaderModules);
						this.TRGUIShowModuleParamAction(0);
					}
					GC.KeepAlive(this);
					return true;
				}
				if (this.proc.HasExited)
				{
					Module1.procExecute = false;
					this.TRGUIShowFonctionAction(0);
					GC.KeepAlive(this);
					return false;
				}
				GC.KeepAlive(this);
				return false;
			}
			Module1.procExecute = false;
			return false;
		}

		/// <summary>
		/// Polled while preview is on, with three sources tried in turn. A clipboard image is used
		/// when the plugin checks the clipboard; it is loaded into slot 1 only if new. Next comes
		/// OUT after the process has exited, for plugins whose final result is the preview.
		/// Otherwise PREV is used.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool PreviewModule()
		{
			if (Module1.POSHeaderModules >= 0 && Module1.POSHeaderModules < this.tabHeaderModules.Count)
			{
				if (!Module1.procPreview)
				{
					return false;
				}
				if (Module1.MemHeaderModulesCheckClipboardImage)
				{
					System.Windows.Media.Imaging.BitmapSource imageSource = null;
					try
					{
						if (System.Windows.Clipboard.ContainsImage())
						{
							imageSource = System.Windows.Clipboard.GetImage();
						}
					}
					catch (Exception)
					{
						return false;
					}
					if (imageSource == null)
					{
						return false;
					}
					this.Busy(true);
					if (Module1.ChargerData1IfNew(imageSource))
					{
						this.ActionsIfPreviewLoadIsOK();
					}
					this.Busy(false);
					GC.KeepAlive(this);
					return true;
				}
				if (Module1.MemHeaderModulesFinalResultIsPreview)
				{
					try
					{
						if (this.proc.HasExited)
						{
							string outFile = this.tabHeaderModules[Module1.POSHeaderModules].OUT;
							// A result file is loaded only when it exists, is accessible and
							// either has a new creation date or a forced load is pending. The date
							// string is stored so the same file is not loaded again on every poll.
							if (File.Exists(outFile) && Module1.FileIsAccessible(outFile) && (Module1.FileGetCreationDate(outFile) != this.OutCreationDateFile || Module1.PreviewLoadOnce))
							{
								this.OutCreationDateFile = Module1.FileGetCreationDate(outFile);
								this.Busy(true);
								Module1.ChargerData1(outFile);
								this.ActionsIfPreviewLoadIsOK();
								this.Busy(false);
								GC.KeepAlive(this);
								return true;
							}
						}
					}
					catch (Exception)
					{
						this.Busy(false);
						GC.KeepAlive(this);
						return false;
					}
				}
				string prevFile = this.tabHeaderModules[Module1.POSHeaderModules].PREV;
				if (File.Exists(prevFile) && Module1.FileIsAccessible(prevFile) && (Module1.FileGetCreationDate(prevFile) != this.PrevCreationDateFile || Module1.PreviewLoadOnce))
				{
					this.PrevCreationDateFile = Module1.FileGetCreationDate(prevFile);
					this.Busy(true);
					Module1.ChargerData1(prevFile);
					this.ActionsIfPreviewLoadIsOK();
					this.Busy(false);
					GC.KeepAlive(this);
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Writes data 0 to the plugin's IN path in the format named by TypeIN. A plugin without an
		/// IN path gets nothing and the result is false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool PrepareIN()
		{
			string inFile = this.tabHeaderModules[Module1.POSHeaderModules].IN;
			if (inFile == "")
			{
				return false;
			}
			this.Busy(true);
			Module1.SaveData(inFile, this.tabHeaderModules[Module1.POSHeaderModules].TypeIN);
			this.Busy(false);
			GC.KeepAlive(this);
			return true;
		}

		/// <summary>
		/// Restarts history with one entry, step 0, which is the path of the file just opened, so
		/// Undo can always return to it.
		/// </summary>
		public void InitHistorique()
		{
			this.posHistorique = 0;
			this.Historique.Clear();
			this.HistoriqueDesc.Clear();
			this.Historique.Add(this.DirData0 + "\\" + this.FileNameFullData0);
			this.HistoriqueDesc.Add("Back to initial data (step 0).");
		}

		/// <summary>
		/// Undo is offered when the position is above 0 and Redo when it is below the last entry.
		/// Each button description shows the target step. Example: 3 entries at position 1 show
		/// Undo with description 0 and Redo with description 2.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UndoRedoVisibility()
		{
			this.GUIButUndo.SetVisible(false);
			this.GUIButRedo.SetVisible(false);
			if (this.Historique.Count > 1)
			{
				if (this.posHistorique > 0)
				{
					this.GUIButUndo.SetVisible(true);
					this.GUIButUndo.SetDesc(this.HistoriqueDesc[this.posHistorique - 1]);
				}
				if (this.posHistorique < this.Historique.Count - 1)
				{
					this.GUIButRedo.SetVisible(true);
					this.GUIButRedo.SetDesc(this.HistoriqueDesc[this.posHistorique + 1]);
				}
			}
			return true;
		}

		/// <summary>
		/// Moves back one step, clamped at 0, and reloads that file as data 0. Preview, drawing,
		/// export and slot 1 are reset, and the view returns to single mode.
		/// </summary>
		private void TRGUIButUndoAction(int option)
		{
			this.posHistorique--;
			if (this.posHistorique < 0)
			{
				this.posHistorique = 0;
			}
			string text = this.Historique[this.posHistorique];
			this.Busy(true);
			this.ForceModeShow1();
			Module1.ChargerData0(text);
			this.InitInfoforFileData0(true);
			this.HideCursorInfo = false;
			this.NoImageMove = false;
			this.NoImageScale = false;
			this.Fitonresize = false;
			this.Navigation3DWithoutUpdate();
			this.Navigation3DMouseInteraction();
			this.InitDrawSketch();
			this.DrawOnStop();
			this.HideExport();
			this.TRGUIShowFonctionAction(-1);
			Module1.TypeData1 = -1;
			Module1.modeshow = 1;
			this.GUIMstrAffMode.DoACTIONVALCHANGED = false;
			this.GUIMstrAffMode.SetPos(0);
			this.GUIMstrAffMode.DoACTIONVALCHANGED = true;
			this.ShowModeSelection();
			this.UndoRedoVisibility();
			this.ShowLUT();
			this.Show2D3DAxis();
			this.Busy(false);
			this.Show(6);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Moves forward one step, clamped at the last entry, then resets the view the same way as
		/// Undo.
		/// </summary>
		private void TRGUIButRedoAction(int option)
		{
			this.posHistorique++;
			if (this.posHistorique >= this.Historique.Count)
			{
				this.posHistorique = this.Historique.Count - 1;
			}
			string text = this.Historique[this.posHistorique];
			this.Busy(true);
			this.ForceModeShow1();
			Module1.ChargerData0(text);
			this.InitInfoforFileData0(true);
			this.HideCursorInfo = false;
			this.NoImageMove = false;
			this.NoImageScale = false;
			this.Fitonresize = false;
			this.Navigation3DWithoutUpdate();
			this.Navigation3DMouseInteraction();
			this.InitDrawSketch();
			this.DrawOnStop();
			this.HideExport();
			this.TRGUIShowFonctionAction(-1);
			Module1.TypeData1 = -1;
			Module1.modeshow = 1;
			this.GUIMstrAffMode.DoACTIONVALCHANGED = false;
			this.GUIMstrAffMode.SetPos(0);
			this.GUIMstrAffMode.DoACTIONVALCHANGED = true;
			this.ShowModeSelection();
			this.UndoRedoVisibility();
			this.ShowLUT();
			this.Show2D3DAxis();
			this.Busy(false);
			this.Show(6);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Deletes temp-folder entries whose name without its last extension is "PREV". Example:
		/// "PREV.fda" is deleted, but "PREV.fda.mem" is not, because its name without extension is
		/// "PREV.fda". An exception stops the rest silently.
		/// </summary>
		private void DeletePREVFiles()
		{
			try
			{
				string[] fileSystemEntries = Directory.GetFileSystemEntries(Parameters.GetTempDir());
				string text = "";
				for (int i = 0; i < fileSystemEntries.Length; i++)
				{
					text = Path.GetFileNameWithoutExtension(fileSystemEntries[i]);
					if (text == "PREV")
					{
						File.Delete(fileSystemEntries[i]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Same rule for entries named "OUT".
		/// </summary>
		private void DeleteOUTFiles()
		{
			try
			{
				string[] fileSystemEntries = Directory.GetFileSystemEntries(Parameters.GetTempDir());
				string text = "";
				for (int i = 0; i < fileSystemEntries.Length; i++)
				{
					text = Path.GetFileNameWithoutExtension(fileSystemEntries[i]);
					if (text == "OUT")
					{
						File.Delete(fileSystemEntries[i]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Clears the IN, OUT, PREV and MASK entries of the temp folder before a batch run, so
		/// results from an earlier run are not picked up.
		/// </summary>
		private void DeleteINOUTPREVFiles()
		{
			try
			{
				string[] fileSystemEntries = Directory.GetFileSystemEntries(Parameters.GetTempDir());
				string text = "";
				for (int i = 0; i < fileSystemEntries.Length; i++)
				{
					text = Path.GetFileNameWithoutExtension(fileSystemEntries[i]);
					if (text == "PREV")
					{
						File.Delete(fileSystemEntries[i]);
					}
					if (text == "IN")
					{
						File.Delete(fileSystemEntries[i]);
					}
					if (text == "OUT")
					{
						File.Delete(fileSystemEntries[i]);
					}
					if (text == "MASK")
					{
						File.Delete(fileSystemEntries[i]);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Prepares a batch run from parameters with the Ids batchmode, nbite, savedir, groupby,
		/// savetif, nbproc and proc1 to procN. It builds the input file list and output folders and
		/// resets the counters, and only then arms the run, so a missing input folder starts
		/// nothing. BatchModeLoadandStartModuleAction and BatchModeSaveAction then alternate,
		/// driven by the LoadNew and Save flags.
		/// </summary>
		public void TRGUIButLaunchBatchModeAction(int option)
		{
			this.BaMBatchModeLoadNew = true;
			this.BaMBatchModeSave = false;
			this.BatchModeScreen(1);
			Module1.BatchMode = true;
			Module1.BaMBatchModeMosaic = false;
			this.GUITextBatchModeFileNumber.SetStr("");
			this.GUITextBatchModeFileName.SetStr("");
			this.GUITextBatchModeModuleName.SetStr("");
			this.GUITextBatchModeFileNumber.SetVisible(true);
			this.GUITextBatchModeFileName.SetVisible(true);
			this.GUITextBatchModeModuleName.SetVisible(true);
			this.DeleteINOUTPREVFiles();
			this.UpdateParamInternal();
			this.UpdateParamSpecialBatch();
			bool noFile = false;
			// Module1.nd is a shared unsigned counter, reused by every loop of this block.
			Module1.nd = 0U;
			if (Module1.nd < (uint)this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[(int)Module1.nd].Id == "batchmode" && this.tabParamModule[(int)Module1.nd].Value == "No file")
					{
						noFile = true;
					}
					Module1.nd += 1U;
				}
				while (Module1.nd < (uint)this.tabParamModule.Count);
				// With batchmode "No file", nbite empty placeholder files are created in a cleared
				// "nofile" folder next to the INI file. The plugin's input folder is then pointed
				// there, so the chain runs once per placeholder. Example: nbite 3 creates
				// File00000000.txt, File00000001.txt and File00000002.txt.
				if (noFile)
				{
					int nbite = 0;
					Module1.nd = 0U;
					if (Module1.nd < (uint)this.tabParamModule.Count)
					{
						do
						{
							if (this.tabParamModule[(int)Module1.nd].Id == "nbite")
							{
								nbite = Module1.GetIntFromStr(this.tabParamModule[(int)Module1.nd].Value);
							}
							Module1.nd += 1U;
						}
						while (Module1.nd < (uint)this.tabParamModule.Count);
					}
					string fileDir = Path.GetDirectoryName(this.MemHeaderModulesINI) + "\\nofile\\";
					string fileName = "File0000";
					string fileNameFull = "File0000.txt";
					if (Directory.Exists(fileDir))
					{
						try
						{
							string[] fileSystemEntries = Directory.GetFileSystemEntries(fileDir);
							for (int i = 0; i < fileSystemEntries.Length; i++)
							{
								File.Delete(fileSystemEntries[i]);
							}
						}
						catch (Exception)
						{
						}
					}
					if (!Directory.Exists(fileDir))
					{
						Directory.CreateDirectory(fileDir);
					}
					Module1.nd = 0U;
					if (Module1.nd < (uint)nbite)
					{
						do
						{
							StreamWriter streamWriter = new StreamWriter(fileDir + fileName + Module1.nd.ToString("0000") + ".txt");
							if (streamWriter != null)
							{
								streamWriter.Close();
							}
							Module1.nd += 1U;
						}
						while (Module1.nd < (uint)nbite);
					}
					this.tabHeaderModules[Module1.POSHeaderModules].FileDir = fileDir;
					this.tabHeaderModules[Module1.POSHeaderModules].FileName = fileName;
					this.tabHeaderModules[Module1.POSHeaderModules].FileNameFull = fileNameFull;
				}
			}
			// Every entry of the input folder is listed, including subfolders; entries that cannot
			// be used are skipped later, one per step.
			string[] bamdir = Directory.GetFileSystemEntries(this.tabHeaderModules[Module1.POSHeaderModules].FileDir);
			this.BaMdir = bamdir;
			this.BaMLdir = bamdir.Length;
			this.BaMSaveDir = "";
			int iSaveDir = 0;
			if (0 < this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[iSaveDir].Id == "savedir")
					{
						this.BaMSaveDir = this.tabParamModule[iSaveDir].Value;
					}
					iSaveDir++;
				}
				while (iSaveDir < this.tabParamModule.Count);
			}
			// A missing or non-existent savedir falls back to the input folder. Preview and export
			// results always go to its "_Preview" and "_Export" subfolders.
			if (!Directory.Exists(this.BaMSaveDir))
			{
				this.BaMSaveDir = this.tabHeaderModules[Module1.POSHeaderModules].FileDir;
			}
			this.BaMSaveDirPrev = this.BaMSaveDir + "\\_Preview\\";
			this.BaMSaveDirExport = this.BaMSaveDir + "\\_Export\\";
			if (!Directory.Exists(this.BaMSaveDirPrev))
			{
				Directory.CreateDirectory(this.BaMSaveDirPrev);
			}
			if (!Directory.Exists(this.BaMSaveDirExport))
			{
				Directory.CreateDirectory(this.BaMSaveDirExport);
			}
			// Grouping: 0 puts all results flat in the save folder, 1 ("Files") gives one
			// subfolder per input file, and 2 ("Operations") gives one subfolder per plugin in the
			// chain.
			this.BaMBatchModeGroupBy = 0;
			int iGroupBy = 0;
			if (0 < this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[iGroupBy].Id == "groupby")
					{
						if (this.tabParamModule[iGroupBy].Value == "Files")
						{
							this.BaMBatchModeGroupBy = 1;
						}
						if (this.tabParamModule[iGroupBy].Value == "Operations")
						{
							this.BaMBatchModeGroupBy = 2;
						}
					}
					iGroupBy++;
				}
				while (iGroupBy < this.tabParamModule.Count);
			}
			this.BaMfilemode = false;
			int iBatchMode = 0;
			if (0 < this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[iBatchMode].Id == "batchmode" && this.tabParamModule[iBatchMode].Value == "Single file")
					{
						this.BaMfilemode = true;
					}
					iBatchMode++;
				}
				while (iBatchMode < this.tabParamModule.Count);
			}
			this.BaMfile0 = this.tabHeaderModules[Module1.POSHeaderModules].FileDir + "\\" + this.tabHeaderModules[Module1.POSHeaderModules].FileNameFull;
			this.BaMBatchModeTifSave = false;
			int iSaveTif = 0;
			if (0 < this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[iSaveTif].Id == "savetif" && this.tabParamModule[iSaveTif].Value == "true")
					{
						this.BaMBatchModeTifSave = true;
					}
					iSaveTif++;
				}
				while (iSaveTif < this.tabParamModule.Count);
			}
			this.BaMnbmodule = 0;
			int iNbProc = 0;
			if (0 < this.tabParamModule.Count)
			{
				do
				{
					if (this.tabParamModule[iNbProc].Id == "nbproc")
					{
						this.BaMnbmodule = Module1.GetIntFromStr(this.tabParamModule[iNbProc].Value);
					}
					iNbProc++;
				}
				while (iNbProc < this.tabParamModule.Count);
			}
			// Chain names come from parameters proc1 to procN; a name that has no parameter stays
			// null.
			int bamnbmodule = this.BaMnbmodule;
			this.BaMmodulename = new string[bamnbmodule];
			int iProc = 0;
			if (0 < bamnbmodule)
			{
				do
				{
					int iParam = 0;
					if (0 < this.tabParamModule.Count)
					{
						do
						{
							if (this.tabParamModule[iParam].Id == "proc" + (iProc + 1).ToString())
							{
								this.BaMmodulename[iProc] = this.tabParamModule[iParam].Value;
							}
							iParam++;
						}
						while (iParam < this.tabParamModule.Count);
					}
					iProc++;
				}
				while (iProc < this.BaMnbmodule);
			}
			if (this.BaMBatchModeGroupBy == 2)
			{
				int iModule = 0;
				if (0 < this.BaMnbmodule)
				{
					do
					{
						string saveDir = this.BaMSaveDir + "\\" + this.BaMmodulename[iModule] + "\\";
						if (!Directory.Exists(saveDir))
						{
							Directory.CreateDirectory(saveDir);
						}
						string prevDir = this.BaMSaveDirPrev + "\\" + this.BaMmodulename[iModule] + "\\";
						if (!Directory.Exists(prevDir))
						{
							Directory.CreateDirectory(prevDir);
						}
						string exportDir = this.BaMSaveDirExport + "\\" + this.BaMmodulename[iModule] + "\\";
						if (!Directory.Exists(exportDir))
						{
							Directory.CreateDirectory(exportDir);
						}
						iModule++;
					}
					while (iModule < this.BaMnbmodule);
				}
			}
			// The first plugin of the chain is found by name, defaulting to index 0. Its input
			// extension lets raw files it accepts count as inputs even when they cannot be loaded
			// as data.
			int firstModule = 0;
			int iHeader = 0;
			if (0 < this.tabHeaderModules.Count)
			{
				do
				{
					if (this.tabHeaderModules[iHeader].Name == this.BaMmodulename[0])
					{
						firstModule = iHeader;
					}
					iHeader++;
				}
				while (iHeader < this.tabHeaderModules.Count);
			}
			this.BaMFileTypeFirstModule = this.tabHeaderModules[firstModule].TypeIN;
			// Counts the files that will be processed. This total is shown as "File k on N", and
			// per-file folders are created when grouping by file.
			this.BaMnbrealfile = 0;
			int iFile = 0;
			if (0 < this.BaMLdir)
			{
				do
				{
					if (Module1.ChargerDataConnu(this.BaMdir[iFile]) || this.BaMFileTypeFirstModule == Path.GetExtension(this.BaMdir[iFile]))
					{
						this.BaMnbrealfile++;
						if (this.BaMBatchModeGroupBy == 1)
						{
							string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.BaMdir[iFile]);
							string saveDir = this.BaMSaveDir + "\\" + fileNameWithoutExtension + "\\";
							if (!Directory.Exists(saveDir))
							{
								Directory.CreateDirectory(saveDir);
							}
							string prevDir = this.BaMSaveDirPrev + "\\" + fileNameWithoutExtension + "\\";
							if (!Directory.Exists(prevDir))
							{
								Directory.CreateDirectory(prevDir);
							}
							string exportDir = this.BaMSaveDirExport + "\\" + fileNameWithoutExtension + "\\";
							if (!Directory.Exists(exportDir))
							{
								Directory.CreateDirectory(exportDir);
							}
						}
					}
					iFile++;
				}
				while (iFile < this.BaMLdir);
			}
			this.BaMnbfileencours = 0;
			this.BaMfileencours = 0;
			this.BaMmoduleencours = 0;
			this.BaMpreviousfile = "";
			this.BaMBatchModeGo = true;
			GC.KeepAlive(this);
		}

		/// <summary>
		/// One load-and-start step of the batch state machine, run only when the load phase is due.
		/// It picks the current file, skips files that cannot be used, selects the next plugin of
		/// the chain, loads the input, writes IN and PAR, starts the plugin and hands over to the
		/// save phase. After the last plugin it moves to the next file, and after the last file it
		/// shows the completion screen.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool BatchModeLoadandStartModuleAction()
		{
			if (!this.BaMBatchModeGo)
			{
				return false;
			}
			if (!this.BaMBatchModeLoadNew)
			{
				return false;
			}
			int bamfileencours = this.BaMfileencours;
			int bamldir = this.BaMLdir;
			if (bamfileencours < bamldir)
			{
				this.BaMfile = this.BaMdir[bamfileencours];
				// In single-file mode the index jumps to the last entry and the chosen file
				// replaces the listed one, so exactly one input is processed.
				if (this.BaMfilemode)
				{
					this.BaMfileencours = bamldir - 1;
					this.BaMfile = this.BaMfile0;
					this.BaMnbrealfile = 1;
				}
				this.BaMnomfile = Path.GetFileNameWithoutExtension(this.BaMfile);
				this.BaMnomfiledir = Path.GetDirectoryName(this.BaMfile);
				this.BaMnomfilefull = Path.GetFileName(this.BaMfile);
				// A file that cannot be loaded is skipped, unless it is the first plugin's turn
				// and the file's extension matches that plugin's input type.
				if (!Module1.ChargerDataConnu(this.BaMfile) && (this.BaMmoduleencours != 0 || this.BaMFileTypeFirstModule != Path.GetExtension(this.BaMnomfilefull)))
				{
					this.BaMpreviousfile = "";
					this.BaMfileencours++;
					this.BaMmoduleencours = 0;
					return false;
				}
				if (this.BaMmoduleencours < this.BaMnbmodule)
				{
					Module1.nc = 0U;
					if (Module1.nc < (uint)this.tabHeaderModules.Count)
					{
						do
						{
							if (this.tabHeaderModules[(int)Module1.nc].Name == this.BaMmodulename[this.BaMmoduleencours])
							{
								Module1.POSHeaderModules = (int)Module1.nc;
							}
							Module1.nc += 1U;
						}
						while (Module1.nc < (uint)this.tabHeaderModules.Count);
					}
					this.UpdateParamInternal();
					// After the first plugin, the previous plugin's OUT copy becomes the input,
					// which chains the plugins. The file counter grows only when a new input file
					// starts.
					if (File.Exists(this.BaMpreviousfile))
					{
						this.BaMfile = this.BaMpreviousfile;
					}
					else if (this.BaMmoduleencours == 0)
					{
						this.BaMnbfileencours++;
					}
					this.GUITextBatchModeFileNumber.SetStr("File " + this.BaMnbfileencours.ToString() + " on " + this.BaMnbrealfile.ToString());
					if (this.BaMfile != this.BaMpreviousfile)
					{
						this.GUITextBatchModeFileName.SetStr(this.BaMnomfile);
					}
					this.GUITextBatchModeModuleName.SetStr(this.BaMmodulename[this.BaMmoduleencours]);
					this.BaMpreviousfile = "";
					this.OuvrirData0(this.BaMfile, 16);
					string bamnomfiledir = this.BaMnomfiledir;
					this.DirData0 = bamnomfiledir;
					this.FileNameData0 = this.BaMnomfile;
					string bamnomfilefull = this.BaMnomfilefull;
					this.FileNameFullData0 = bamnomfilefull;
					IntPtr intPtr = Marshal.StringToHGlobalAnsi(bamnomfiledir + "\\" + bamnomfilefull);
					Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
					// In batch mode the name is published without its folder, not in the combined
					// form used by the interactive open paths.
					intPtr = Marshal.StringToHGlobalAnsi(this.FileNameData0);
					Module1.MemFileNameData0 = (sbyte*)(void*)intPtr;
					intPtr = Marshal.StringToHGlobalAnsi(this.DirData0);
					Module1.MemDirData0 = (sbyte*)(void*)intPtr;
					this.PrepareIN();
					string exeName = Path.GetFileNameWithoutExtension(this.tabHeaderModules[Module1.POSHeaderModules].Exe);
					// The PAR path is the plugin folder plus its executable name without extension
					// plus "PAR.xml". Example: folder "C:\p\Blur\" and "Blur.exe" give
					// "C:\p\Blur\BlurPAR.xml".
					Module1.UpdateBatchModeToPARXML(this.tabHeaderModules[Module1.POSHeaderModules].Path + exeName + "PAR.xml");
					this.BaMBatchModeLoadNew = false;
					// Old OUT and PREV files are removed before starting, so the save step only
					// sees what this run produces.
					if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].OUT))
					{
						File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].OUT);
					}
					if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].PREV))
					{
						File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].PREV);
					}
					// The process is started like StartModule but without stopping an earlier one,
					// with settings read straight from the selected header.
					this.proc = new Process();
					this.proc.StartInfo.FileName = this.tabHeaderModules[Module1.POSHeaderModules].Exe;
					this.proc.StartInfo.WorkingDirectory = this.tabHeaderModules[Module1.POSHeaderModules].Path;
					this.proc.StartInfo.UseShellExecute = false;
					this.proc.StartInfo.CreateNoWindow = this.tabHeaderModules[Module1.POSHeaderModules].CreateNoWindow;
					this.proc.StartInfo.RedirectStandardOutput = true;
					this.proc.OutputDataReceived += this.OnOutputDataReceived;
					this.GUITextOutModule.SetStr("");
					this.proc.Start();
					this.proc.BeginOutputReadLine();
					this.BaMBatchModeSave = true;
				}
				else
				{
					this.BaMpreviousfile = "";
					this.BaMfileencours++;
					this.BaMmoduleencours = 0;
				}
			}
			else
			{
				this.BaMBatchModeGo = false;
				this.BatchModeScreen(1);
				this.GUITextBatchModeFileNumber.SetStr("Batch process completed");
				this.GUITextBatchModeFileName.SetStr("");
				this.GUITextBatchModeModuleName.SetStr("");
				this.GUIButStopBatchMode.SetStr((Module1.Langue == 2) ? "Exit" : "Sortir", 40);
				this.GUIButStopBatchMode.SetDesc((Module1.Langue == 2) ? "Exit batch processing." : "Sortir du traitement par lot.");
			}
			return false;
		}

		/// <summary>
		/// The save step runs once the plugin process has exited. It deletes IN and copies OUT,
		/// PREV and export to their target folders, converting .fda to .tif when savetif is set. It
		/// then advances to the next plugin and re-arms the load phase. In single-file mode each
		/// OUT is also recorded in history, and the next plugin starts from that copy.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool BatchModeSaveAction()
		{
			if (!this.BaMBatchModeGo)
			{
				return false;
			}
			if (!this.BaMBatchModeSave)
			{
				return false;
			}
			if (!this.proc.HasExited)
			{
				return false;
			}
			if (File.Exists(this.tabHeaderModules[Module1.POSHeaderModules].IN))
			{
				File.Delete(this.tabHeaderModules[Module1.POSHeaderModules].IN);
			}
			string outFile = this.tabHeaderModules[Module1.POSHeaderModules].OUT;
			string extension = Path.GetExtension(outFile);
			extension = extension.ToLower();
			string saveExt;
			if (this.BaMBatchModeTifSave && extension == ".fda")
			{
				saveExt = ".tif";
			}
			else
			{
				saveExt = extension;
			}
			int bammoduleencours = this.BaMmoduleencours;
			// Target name pattern: file name, underscore, five-digit chain index, plugin name,
			// extension. Example: file "cell", plugin index 1 "Blur", ".fda" with savetif gives
			// "cell_00001Blur.tif". Grouping by file puts it under "cell\", grouping by operation
			// under "Blur\".
			string saveFile = this.BaMSaveDir + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExt;
			if (this.BaMBatchModeGroupBy == 1)
			{
				saveFile = this.BaMSaveDir + "\\" + this.BaMnomfile + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExt;
			}
			if (this.BaMBatchModeGroupBy == 2)
			{
				saveFile = this.BaMSaveDir + "\\" + this.BaMmodulename[this.BaMmoduleencours] + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExt;
			}
			if (File.Exists(outFile))
			{
				if (File.Exists(saveFile))
				{
					File.Delete(saveFile);
				}
				// The TIF conversion loads the result as data 0 and saves it under the new
				// extension, so the displayed data is replaced by the result.
				if (this.BaMBatchModeTifSave && extension == ".fda")
				{
					Module1.ChargerData0(outFile);
					Module1.SaveData(saveFile);
				}
				else
				{
					// OUT is copied rather than moved because its original path is kept as the
					// input for the next plugin in the chain.
					File.Copy(outFile, saveFile);
				}
				if (this.BaMfilemode)
				{
					Module1.CreateNewItemHistorique(ref this.Historique, ref this.HistoriqueDesc, this.posHistorique, this.tabHeaderModules[Module1.POSHeaderModules], outFile);
					int last = this.Historique.Count - 1;
					this.posHistorique = last;
					outFile = this.Historique[last];
				}
				this.BaMpreviousfile = outFile;
			}
			string prevFile = this.tabHeaderModules[Module1.POSHeaderModules].PREV;
			string extensionPrev = Path.GetExtension(prevFile);
			extensionPrev = extensionPrev.ToLower();
			string saveExtPrev;
			if (this.BaMBatchModeTifSave && extensionPrev == ".fda")
			{
				saveExtPrev = ".tif";
			}
			else
			{
				saveExtPrev = extensionPrev;
			}
			bammoduleencours = this.BaMmoduleencours;
			string savePrev = this.BaMSaveDirPrev + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtPrev;
			if (this.BaMBatchModeGroupBy == 1)
			{
				savePrev = this.BaMSaveDirPrev + "\\" + this.BaMnomfile + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtPrev;
			}
			if (this.BaMBatchModeGroupBy == 2)
			{
				savePrev = this.BaMSaveDirPrev + "\\" + this.BaMmodulename[this.BaMmoduleencours] + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtPrev;
			}
			if (File.Exists(prevFile))
			{
				if (File.Exists(savePrev))
				{
					File.Delete(savePrev);
				}
				if (this.BaMBatchModeTifSave && extensionPrev == ".fda")
				{
					Module1.ChargerData0(prevFile);
					Module1.SaveData(savePrev);
				}
				else
				{
					// PREV and export files are moved, since nothing later needs them in the temp
					// folder.
					File.Move(prevFile, savePrev);
				}
			}
			string fileExport = this.tabHeaderModules[Module1.POSHeaderModules].FileExport;
			string extensionExport = Path.GetExtension(fileExport);
			extensionExport = extensionExport.ToLower();
			string saveExtExport;
			if (this.BaMBatchModeTifSave && extensionExport == ".fda")
			{
				saveExtExport = ".tif";
			}
			else
			{
				saveExtExport = extensionExport;
			}
			bammoduleencours = this.BaMmoduleencours;
			string saveExport = this.BaMSaveDirExport + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtExport;
			if (this.BaMBatchModeGroupBy == 1)
			{
				saveExport = this.BaMSaveDirExport + "\\" + this.BaMnomfile + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtExport;
			}
			if (this.BaMBatchModeGroupBy == 2)
			{
				saveExport = this.BaMSaveDirExport + "\\" + this.BaMmodulename[this.BaMmoduleencours] + "\\" + this.BaMnomfile + "_" + bammoduleencours.ToString("00000") + this.BaMmodulename[bammoduleencours] + saveExtExport;
			}
			if (File.Exists(fileExport))
			{
				if (File.Exists(saveExport))
				{
					File.Delete(saveExport);
				}
				if (this.BaMBatchModeTifSave && extensionExport == ".fda")
				{
					Module1.ChargerData0(fileExport);
					Module1.SaveData(saveExport);
				}
				else
				{
					File.Move(fileExport, saveExport);
				}
			}
			// Advance to the next plugin; the next load step either chains on this output or,
			// after the last plugin, moves to the next file.
			this.BaMmoduleencours++;
			this.BaMBatchModeLoadNew = true;
			this.BaMBatchModeSave = false;
			return false;
		}

		/// <summary>
		/// Pulses the first widget with the given Id, searching general widgets then parameter
		/// widgets, by lowering the shared alpha 20 per call: 255 down to 55, then 35 wraps to 255.
		/// A hidden widget is not touched and gives false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool FlashGUI(string id)
		{
			for (int i = 0; i < this.tabTRGUI.Count; i++)
			{
				if (this.tabTRGUI[i].GetId() == id)
				{
					if (!this.tabTRGUI[i].GetVisible())
					{
						return false;
					}
					int alpha = this.FlashGUIAlpha - 20;
					this.FlashGUIAlpha = alpha;
					if (alpha <= 50)
					{
						this.FlashGUIAlpha = 255;
					}
					this.tabTRGUI[i].SetAlpha(this.FlashGUIAlpha);
					return true;
				}
			}
			for (int i = 0; i < this.tabTRGUIModule.Count; i++)
			{
				if (this.tabTRGUIModule[i].GetId() == id)
				{
					if (!this.tabTRGUIModule[i].GetVisible())
					{
						return false;
					}
					int alpha = this.FlashGUIAlpha - 20;
					this.FlashGUIAlpha = alpha;
					if (alpha <= 50)
					{
						this.FlashGUIAlpha = 255;
					}
					this.tabTRGUIModule[i].SetAlpha(this.FlashGUIAlpha);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Restores full opacity on the first widget with that Id and clears FlashGUIId, so the
		/// help pulse stops.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool StopFlashGUI(string id)
		{
			for (int i = 0; i < this.tabTRGUI.Count; i++)
			{
				if (this.tabTRGUI[i].GetId() == id)
				{
					this.FlashGUIAlpha = 255;
					this.tabTRGUI[i].SetAlpha(255);
					this.FlashGUIId = "";
					return true;
				}
			}
			for (int i = 0; i < this.tabTRGUIModule.Count; i++)
			{
				if (this.tabTRGUIModule[i].GetId() == id)
				{
					this.FlashGUIAlpha = 255;
					this.tabTRGUIModule[i].SetAlpha(255);
					this.FlashGUIId = "";
					return true;
				}
			}
			return false;
		}

		private void TRGUIHelpAction(int option)
		{
			// Shows or hides all help widgets together; when turned on, the help file is loaded
			// again for the current context.
			Module1.ShowHelp = this.GUIBoolHelp.GetValue();
			this.StopFlashGUI(this.FlashGUIId);
			this.GUIMstrHelpStep.SetVisible(Module1.ShowHelp);
			this.GUITextHelpTitle.SetVisible(Module1.ShowHelp);
			this.GUITextHelpLine1.SetVisible(Module1.ShowHelp);
			this.GUITextHelpLine2.SetVisible(Module1.ShowHelp);
			this.GUITextHelpLine3.SetVisible(Module1.ShowHelp);
			this.GUITextHelpLine4.SetVisible(Module1.ShowHelp);
			this.GUITextHelpLine5.SetVisible(Module1.ShowHelp);
			this.GUIRbtFHelpLoadDefault.SetVisible(Module1.ShowHelp);
			if (Module1.ShowHelp)
			{
				this.UpdateHelp();
			}
		}

		/// <summary>
		/// The help toggle is offered only when a help file loads and has at least one step.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdateHelp()
		{
			this.StopFlashGUI(this.FlashGUIId);
			this.GUIBoolHelp.SetVisible(false);
			if (this.InitHelpMode() && this.InitHelpStepNumber())
			{
				this.UpdateHelpShow();
				this.GUIBoolHelp.SetVisible(true);
			}
			return true;
		}

		private void TRGUIHelpStepAction(int option)
		{
			Module1.HelpStep = this.GUIMstrHelpStep.GetPos();
			this.UpdateHelpShow();
		}

		/// <summary>
		/// Loads the help steps. With a plugin selected it reads that plugin's "_Help" folder file
		/// named after its executable plus "HELP.xml". Otherwise it uses the general help file in a
		/// folder chosen by the data type band: below 100 "000", 100 to 199 "100", 200 to 299
		/// "200", 300 and above "300". Example: TypeData0 250 uses folder "200".
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitHelpMode()
		{
			this.GUITextHelpTitle.SetStr("");
			this.GUITextHelpLine1.SetStr("");
			this.GUITextHelpLine2.SetStr("");
			this.GUITextHelpLine3.SetStr("");
			this.GUITextHelpLine4.SetStr("");
			this.GUITextHelpLine5.SetStr("");
			this.GUIMstrHelpStep.SetVisible(false);
			this.GUIRbtFHelpLoadDefault.SetVisible(false);
			Module1.HelpImageOK = false;
			this.tabHelp.Clear();
			string text;
			if (Module1.POSHeaderModules >= 0)
			{
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.tabHeaderModules[Module1.POSHeaderModules].Exe);
				text = this.tabHeaderModules[Module1.POSHeaderModules].Path + "_Help\\" + fileNameWithoutExtension + "HELP.xml";
			}
			else
			{
				text = Parameters.GetDir() + "\\_Help\\";
				if (Module1.TypeData0 < 100)
				{
					text += "000\\plugimHELP.xml";
				}
				if (Module1.TypeData0 >= 100 && Module1.TypeData0 < 200)
				{
					text += "100\\plugimHELP.xml";
				}
				if (Module1.TypeData0 >= 200 && Module1.TypeData0 < 300)
				{
					text += "200\\plugimHELP.xml";
				}
				if (Module1.TypeData0 >= 300)
				{
					text += "300\\plugimHELP.xml";
				}
			}
			bool result = Module1.InitHelp(text, this.tabHelp, this.tabParamModule, this.tabHeaderModules, this.tabTRGUI);
			GC.KeepAlive(this);
			return result;
		}

		/// <summary>
		/// Fills the step selector with labels "1 on N" up to "N on N" and selects the first; 3
		/// steps give "1 on 3", "2 on 3", "3 on 3". No steps give false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitHelpStepNumber()
		{
			int count = this.tabHelp.Count;
			if (count == 0)
			{
				return false;
			}
			this.GUIMstrHelpStep.SetVisible(Module1.ShowHelp);
			string[] tabStr = new string[count];
			int i = 0;
			if (0 < count)
			{
				do
				{
					tabStr[i] = (i + 1).ToString() + " on " + count.ToString();
					i++;
				}
				while (i < count);
			}
			this.GUIMstrHelpStep.Init(tabStr);
			this.GUIMstrHelpStep.SetPos(0);
			return true;
		}

		/// <summary>
		/// Shows one help step. A step outside the list leaves the texts as they are. Line1 "Name"
		/// and Line2 "Desc" are placeholders replaced by the target widget's name and description
		/// when these are not empty. The flash target, the example-data button and an animated help
		/// image follow. The final result is always false, and UpdateHelp ignores it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool UpdateHelpShow()
		{
			this.StopFlashGUI(this.FlashGUIId);
			if (Module1.HelpStep < 0)
			{
				return false;
			}
			if (Module1.HelpStep >= this.tabHelp.Count)
			{
				return false;
			}
			this.GUITextHelpTitle.SetStr("");
			this.GUITextHelpLine1.SetStr("");
			this.GUITextHelpLine2.SetStr("");
			this.GUITextHelpLine3.SetStr("");
			this.GUITextHelpLine4.SetStr("");
			this.GUITextHelpLine5.SetStr("");
			Module1.HelpImageOK = false;
			this.GUITextHelpTitle.SetStr(this.tabHelp[Module1.HelpStep].Title);
			if (this.tabHelp[Module1.HelpStep].Line1 == "Name" && this.tabHelp[Module1.HelpStep].GUIName != "")
			{
				this.GUITextHelpLine1.SetStr(this.tabHelp[Module1.HelpStep].GUIName);
			}
			else
			{
				this.GUITextHelpLine1.SetStr(this.tabHelp[Module1.HelpStep].Line1);
			}
			if (this.tabHelp[Module1.HelpStep].Line2 == "Desc" && this.tabHelp[Module1.HelpStep].GUIDesc != "")
			{
				this.GUITextHelpLine2.SetStr(this.tabHelp[Module1.HelpStep].GUIDesc);
			}
			else
			{
				this.GUITextHelpLine2.SetStr(this.tabHelp[Module1.HelpStep].Line2);
			}
			this.GUITextHelpLine3.SetStr(this.tabHelp[Module1.HelpStep].Line3);
			this.GUITextHelpLine4.SetStr(this.tabHelp[Module1.HelpStep].Line4);
			this.GUITextHelpLine5.SetStr(this.tabHelp[Module1.HelpStep].Line5);
			this.FlashGUIId = "";
			if (this.tabHelp[Module1.HelpStep].FlashGUIId)
			{
				this.FlashGUIId = this.tabHelp[Module1.HelpStep].GUIId;
			}
			// The example-data path is resolved with the same plugin-or-type-band rule as the help
			// file, and the load button appears only if that file exists; its action loads it.
			string text;
			if (Module1.POSHeaderModules >= 0)
			{
				text = this.tabHeaderModules[Module1.POSHeaderModules].Path + "_Help\\" + this.tabHelp[Module1.HelpStep].LoadDefault;
			}
			else
			{
				text = Parameters.GetDir() + "\\_Help\\";
				if (Module1.TypeData0 < 100)
				{
					text += "000\\" + this.tabHelp[Module1.HelpStep].LoadDefault;
				}
				if (Module1.TypeData0 >= 100 && Module1.TypeData0 < 200)
				{
					text += "100\\" + this.tabHelp[Module1.HelpStep].LoadDefault;
				}
				if (Module1.TypeData0 >= 200 && Module1.TypeData0 < 300)
				{
					text += "200\\" + this.tabHelp[Module1.HelpStep].LoadDefault;
				}
				if (Module1.TypeData0 >= 300)
				{
					text += "300\\" + this.tabHelp[Module1.HelpStep].LoadDefault;
				}
			}
			if (File.Exists(text))
			{
				this.GUIRbtFHelpLoadDefault.SetVisible(Module1.ShowHelp);
			}
			this.MemHelpLoadDefault = text;
			string imageFile;
			if (Module1.POSHeaderModules >= 0)
			{
				imageFile = this.tabHeaderModules[Module1.POSHeaderModules].Path + "_Help\\" + this.tabHelp[Module1.HelpStep].Image;
			}
			else
			{
				imageFile = Parameters.GetDir() + "\\_Help\\";
				if (Module1.TypeData0 < 100)
				{
					imageFile += "000\\" + this.tabHelp[Module1.HelpStep].Image;
				}
				if (Module1.TypeData0 >= 100 && Module1.TypeData0 < 200)
				{
					imageFile += "100\\" + this.tabHelp[Module1.HelpStep].Image;
				}
				if (Module1.TypeData0 >= 200 && Module1.TypeData0 < 300)
				{
					imageFile += "200\\" + this.tabHelp[Module1.HelpStep].Image;
				}
				if (Module1.TypeData0 >= 300)
				{
					imageFile += "300\\" + this.tabHelp[Module1.HelpStep].Image;
				}
			}
			if (File.Exists(imageFile))
			{
				try
				{
					// The previous step's image is taken off ImageAnimator and released. The new
					// one is registered with it: its frames are advanced by AnimateHelpImage and
					// drawn by the next paint, and a failed load shows none and returns false.
					if (this.HelpImage != null)
					{
						ImageAnimator.StopAnimate(this.HelpImage, this.OnFrameChanged);
						this.HelpImage.Dispose();
					}
					this.HelpImage = new Bitmap(new FileStream(imageFile, FileMode.Open, FileAccess.Read));
					ImageAnimator.Animate(this.HelpImage, this.OnFrameChanged);
					Module1.HelpImageOK = true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Empty on purpose: ImageAnimator.Animate needs a frame-changed handler, but frames are
		/// advanced and painted elsewhere.
		/// </summary>
		private void OnFrameChanged(object o, EventArgs e)
		{
		}

		/// <summary>
		/// Loads the help step's example data from where UpdateHelpShow found it (the selected
		/// plugin's "_Help" folder, or the program's for its own help) and restores the full main
		/// controls. The plugin index is restored, temp files cleared and the plugin reopened with
		/// default parameters, or without a plugin the list shown for the new data. Help is then
		/// reloaded, and the splash is shown if the data could not be loaded.
		/// </summary>
		private unsafe void TRGUIRbtFHelpLoadDefaultAction(int option)
		{
			string text = this.MemHelpLoadDefault;
			int posHeaderModules = Module1.POSHeaderModules;
			if (File.Exists(text))
			{
				this.ForceModeShow1();
				this.OuvrirData0(text);
				IntPtr intPtr = Marshal.StringToHGlobalAnsi(text);
				Module1.MemFileNameFullData0 = (sbyte*)(void*)intPtr;
				this.ShowModeSelection();
				this.GUIButOuvrir.SetVisible(true);
				this.GUIButOuvrir2.SetVisible(true);
				this.GUIButSauver.SetVisible(true);
				this.GUITextFonction.SetVisible(true);
				this.GUIButStart.SetVisible(false);
				this.GUIMstrLUT.SetVisible(true);
				this.GUIBool2D3DAxis.SetVisible(true);
				this.GUIBoolLockAR.SetVisible(true);
				this.GUIBoolAutoDyn.SetVisible(true);
				if (this.GUIBoolAutoDyn.GetValue())
				{
					this.GUINudvalAutoDyn.SetVisible(true);
				}
				else
				{
					this.GUINudvalAutoDyn.SetVisible(false);
				}
				this.GUIBoolHQUpScale.SetVisible(true);
				this.GUIButVisualisation.SetVisible(true);
				this.GUIBoolHelp.SetVisible(true);
				this.ShowLUT();
				this.Show2D3DAxis();
				Module1.IsStart = true;
				Module1.POSHeaderModules = posHeaderModules;
				this.DeleteINOUTPREVFiles();
				if (posHeaderModules >= 0)
				{
					this.TRGUIRbtFDefaultAction(0);
				}
				else
				{
					this.TRGUIShowFonctionAction(-1);
				}
				this.UpdateHelp();
				if (Module1.TypeData0 == 0)
				{
					this.SplashScreen();
				}
				else
				{
					this.Show(3);
				}
			}
		}

		private void TRGUI2D3DAxisAction(int option)
		{
			// Toggling the axes also shows or hides the aspect-ratio lock, which only applies
			// while axes are drawn.
			Module1.DoShow2D3DAxis = !Module1.DoShow2D3DAxis;
			this.GUIBoolLockAR.SetVisible(Module1.DoShow2D3DAxis);
			this.GUIBoolUnitinPixel.SetVisible(Module1.DoShow2D3DAxis);
		}

		private void TRGUILockARAction(int option)
		{
			Module1.KeepAspectRatio = !Module1.KeepAspectRatio;
		}

		/// <summary>
		/// Local contrast adaptation and its percentage selector are switched together.
		/// </summary>
		private void TRGUIAutoDynAction(int option)
		{
			Module1.AdaptLocal = !Module1.AdaptLocal;
			this.GUINudvalAutoDyn.SetVisible(Module1.AdaptLocal);
			this.Show(1);
		}

		private void TRGUIHQDownScaleAction(int option)
		{
			Module1.QualityReduction = !Module1.QualityReduction;
			this.Show(1);
		}

		/// <summary>
		/// The HQ option flips both ZoomFilter and QualityReduction at once.
		/// </summary>
		private void TRGUIHQUpScaleAction(int option)
		{
			Module1.ZoomFilter = !Module1.ZoomFilter;
			Module1.QualityReduction = !Module1.QualityReduction;
			this.Show(1);
		}

		private void TRGUINudvalAutoDynAction(int option)
		{
			Module1.PourcAdaptLocal = this.GUINudvalAutoDyn.GetValue();
			this.Show(1);
		}

		private PictureBox PBshow;

		private OpenFileDialog ofd;

		private SaveFileDialog sfd;

		private Timer timShow;

		private IContainer components;

		private Bitmap BMPshow;

		/// <summary>
		/// Set only by ofd_FileOk; callers reset it before ShowDialog and read it afterwards to
		/// tell confirm from cancel.
		/// </summary>
		private bool ofdvalid;

		private bool sfdvalid;

		/// <summary>
		/// Set by Message and cleared by AnimationMessage when the fade reaches its end.
		/// </summary>
		private bool ShowMessage;

		/// <summary>
		/// Remaining ticks of the timed message; 0 means no timed message is running.
		/// </summary>
		private int TimeTextMessage;

		private string FileNameData0;

		private string FileNameFullData0;

		private string DirData0;

		private DrawOnPictureBox DrawOnPB;

		private string TRGUIDEFAULTFONTNAME;

		private List<TRGUI> tabTRGUI;

		private TRGUIRoundButton GUIButOuvrir;

		private TRGUIRoundButton GUIButOuvrir2;

		private TRGUIRoundButton GUIButSauver;

		private TRGUIRoundButton GUIButExport;

		private int countMessageInstallModule;

		/// <summary>
		/// Shared pulse alpha for the export button, the Start button and the batch file counter,
		/// so whichever of them is visible pulses.
		/// </summary>
		private int ButExportAlpha;

		private int FlashGUIAlpha;

		/// <summary>
		/// True once the pending result has been exported, which stops the export button pulsing.
		/// </summary>
		private bool SaveOnceExport;

		private TRGUIText GUITextCursorInfo;

		private bool HideCursorInfo;

		private bool NoImageMove;

		private bool NoImageScale;

		/// <summary>
		/// Path of the pending export file produced by the plugin; empty when there is none.
		/// </summary>
		private string FileExport;

		private TRGUIText TMouseCursor;

		private TRGUIText GUITextBusy;

		private TRGUIText GUITextMessage;

		private TRGUIText GUITextFonction;

		private TRGUIText GUITextVersion;

		private TRGUIText GUITextDesc;

		private TRGUIText GUITextOutModule;

		private TRGUIText GUITextBatchModeFileNumber;

		private TRGUIText GUITextBatchModeFileName;

		private TRGUIText GUITextBatchModeModuleName;

		private int TextOutModuleAlpha;

		private TRGUINumericalSelection GUINudPlan3D;

		private TRGUIMultiStr GUIMstrAxe3D;

		private TRGUI3DCubeWidget GUI3Dwidget;

		private TRGUINumericalSelection GUINudMix;

		private TRGUIMultiStr GUIMstrAffMode;

		private TRGUIMultiStr GUIMstrOuvrir;

		private TRGUIMultiStr GUIMstrLUT;

		private TRGUINumericalSelection GUINudLUTvalmin;

		private TRGUINumericalSelection GUINudLUTvalmax;

		private TRGUIBool GUIBool2D3DAxis;

		private TRGUIBool GUIBoolLockAR;

		private TRGUIBool GUIBoolAutoDyn;

		private TRGUINumericalSelection GUINudvalAutoDyn;

		private TRGUIBool GUIBoolHQUpScale;

		private TRGUIBool GUIBoolUnitinPixel;

		private TRGUIRoundButtonFonction GUIRbtFDrawOnPBSketch;

		private TRGUINumericalSelection GUINudDrawOnPBSketchSize;

		private TRGUIMultiStr GUIMstrDrawOnPBSketch;

		private TRGUIBool GUIBooDrawOnPBSketchHide;

		private TRGUIRoundButton GUIButVisualisation;

		private TRGUIRoundButton GUIButLimitParamModuleHaut;

		private TRGUIRoundButton GUIButLimitParamModuleBas;

		private TRGUIRoundButton GUIButLimitHeaderModulesHaut;

		private TRGUIRoundButton GUIButLimitHeaderModulesBas;

		private TRGUIRoundButton GUIButBackFonction;

		private TRGUIRoundButtonFonction GUIRbtFBackFonction;

		private TRGUIRoundButton GUIButStart;

		private TRGUIRoundButton GUIButExecute;

		private TRGUIRoundButton GUIButLaunchBatchMode;

		private TRGUIRoundButton GUIButStopBatchMode;

		private int posanimpreview;

		private int posanimexecute;

		private TRGUIRoundButtonFonction GUIRbtFDefault;

		private TRGUIBool GUIBoolExpert;

		private TRGUIBool GUIBoolPreview;

		private int BoolPreviewAlpha;

		private TRGUIRoundButtonFonction GUIRbtFInstallPlugin;

		private TRGUIRoundButton GUIButUndo;

		private TRGUIRoundButton GUIButRedo;

		/// <summary>
		/// The running plugin process. Its standard output feeds OnOutputDataReceived, and it is
		/// killed on stop and on shutdown.
		/// </summary>
		private Process proc;

		/// <summary>
		/// Full paths of the data files for each undo step; index 0 is the file opened by the user.
		/// HistoriqueDesc holds a description per step at the same index.
		/// </summary>
		private List<string> Historique;

		private List<string> HistoriqueDesc;

		/// <summary>
		/// Index in Historique of the data currently shown.
		/// </summary>
		private int posHistorique;

		/// <summary>
		/// Numerical controls driven by vertical and horizontal mouse drags, bound from volume
		/// navigation or from plugin parameters.
		/// </summary>
		private TRGUINumericalSelection GUINumSelMouseUpDown;

		private TRGUINumericalSelection GUINumSelMouseRightLeft;

		private bool DoGUINumSelMouseUpDown;

		private bool DoGUINumSelMouseRightLeft;

		private bool GUINumSelMouseUpDownIsActivated;

		private bool GUINumSelMouseRightLeftIsActivated;

		/// <summary>
		/// Control values at the start of a drag; drag offsets are added to these, not to the
		/// current value.
		/// </summary>
		private double GUINumSelMouseUpDownoldValue;

		private double GUINumSelMouseRightLeftoldValue;

		/// <summary>
		/// Full path of the last export, reused as the export dialog's start folder.
		/// </summary>
		private string MemExportPath;

		private List<TRGUI> tabTRGUIModule;

		/// <summary>
		/// Parameters of the selected plugin, filled from INI, then PAR, and written back to PAR
		/// before a run.
		/// </summary>
		private List<PARAMMODULEOBJ> tabParamModule;

		/// <summary>
		/// Headers of all installed plugins, indexed by Module1.POSHeaderModules.
		/// </summary>
		private List<HEADERMODULEOBJ> tabHeaderModules;

		private List<TRGUI> tabTRGUIHeaderModules;

		private string MemHeaderModulesName;

		private string MemHeaderModulesDesc;

		private string MemHeaderModulesPAR;

		private string MemHeaderModulesINI;

		private string MemHeaderModulesExe;

		private string MemHeaderModulesPath;

		private bool MemHeaderModulesCreateNoWindow;

		private bool MemHeaderModulesUpdate3Dchange;

		private bool MemHeaderModulesUpdateLUTchange;

		private bool MemHeaderModulesRestartIfUpdate;

		private bool MemHeaderModulesRestartIfExecute;

		private bool MemHeaderModulesRestartIfPreview;

		private bool MemHeaderModulesUpdateScalechange;

		private bool MemHeaderModulesUpdateOffsetchange;

		private int posHeaderColor;

		/// <summary>
		/// Creation dates of the last loaded PREV and OUT files, kept as strings to detect a new
		/// preview result.
		/// </summary>
		private string PrevCreationDateFile;

		private string OutCreationDateFile;

		/// <summary>
		/// When set, a resize redraws with Show(4); set for the splash and batch screens and
		/// cleared once real data loads.
		/// </summary>
		private bool Fitonresize;

		private PictureBox PBSplachScreen;

		private string[] args;

		private string BaMSaveDirPrev;

		private string BaMSaveDir;

		private string BaMSaveDirExport;

		private string BaMfile0;

		private string[] BaMmodulename;

		/// <summary>
		/// Batch input entries and their count; BaMfileencours indexes this list.
		/// </summary>
		private string[] BaMdir;

		private int BaMLdir;

		private int BaMnbmodule;

		private int BaMnbrealfile;

		private int BaMnbfileencours;

		private int BaMfileencours;

		/// <summary>
		/// Index of the current plugin within the batch chain.
		/// </summary>
		private int BaMmoduleencours;

		private bool BaMfilemode;

		private string BaMFileTypeFirstModule;

		private string BaMfile;

		private string BaMnomfile;

		private string BaMnomfiledir;

		private string BaMnomfilefull;

		/// <summary>
		/// OUT path of the previous plugin for the current file; when it exists, it becomes the
		/// next plugin's input.
		/// </summary>
		private string BaMpreviousfile;

		/// <summary>
		/// Go means a batch run is active; LoadNew and Save tell which of the two polled steps runs
		/// next.
		/// </summary>
		private bool BaMBatchModeGo;

		private bool BaMBatchModeLoadNew;

		private bool BaMBatchModeSave;

		private bool BaMBatchModeTifSave;

		private int BaMBatchModeGroupBy;

		private TRGUIBool GUIBoolHelp;

		private TRGUIMultiStr GUIMstrHelpStep;

		private TRGUIRoundButtonFonction GUIRbtFHelpLoadDefault;

		private TRGUIText GUITextHelpTitle;

		private TRGUIText GUITextHelpLine1;

		private TRGUIText GUITextHelpLine2;

		private TRGUIText GUITextHelpLine3;

		private TRGUIText GUITextHelpLine4;

		private TRGUIText GUITextHelpLine5;

		private List<HELPOBJ> tabHelp;

		/// <summary>
		/// Id of the widget that the current help step asks to flash; empty when none.
		/// </summary>
		private string FlashGUIId;

		private Bitmap HelpImage;

		/// <summary>
		/// The current help step's example file, as UpdateHelpShow resolved it.
		/// </summary>
		private string MemHelpLoadDefault;
	}
}
