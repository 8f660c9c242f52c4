using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using INE;
using Xunit;
using static Form1Access;

// Batch runs: the window's batch state machine, the shipped batch definition and the
// stand-in plugin Seuillage, in a plugins folder of the test.
[Collection("Form1")]
public class BatchTests
{
	static string NewDir(string name)
	{
		string dir = Path.Combine(Path.GetTempPath(), "inebatch_" + name);
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Three images a, b, c: a grey ramp, so the threshold keeps part of each.
	static string Images()
	{
		string dir = NewDir("images");
		foreach (string n in new[] { "a", "b", "c" })
		{
			Bitmap b = new Bitmap(16, 8, PixelFormat.Format24bppRgb);
			for (int x = 0; x < 16; x++)
				for (int y = 0; y < 8; y++) b.SetPixel(x, y, Color.FromArgb(x * 16, x * 16, x * 16));
			using (FileStream fs = new FileStream(Path.Combine(dir, n + ".bmp"), FileMode.Create)) b.Save(fs, ImageFormat.Bmp);
		}
		return dir;
	}

	// The program's plugins folder for the test: the shipped batch definition and Seuillage.
	static string PlugIns()
	{
		string dir = NewDir("plugins");
		foreach (string p in new[] { "Batch", "Seuillage" })
		{
			Directory.CreateDirectory(Path.Combine(dir, p));
			foreach (string fn in Directory.GetFiles(Path.Combine(Parameters.GetDir(), "PlugIns", p)))
				if (!fn.EndsWith("PAR.xml")) File.Copy(fn, Path.Combine(dir, p, Path.GetFileName(fn)));
		}
		return dir;
	}

	static void Select(Form1 f, string name)
	{
		List<HEADERMODULEOBJ> tab = Get<List<HEADERMODULEOBJ>>(f, "tabHeaderModules");
		Call(f, "UpdatePOSHeaderModules", tab.FindIndex(h => h.Name == name));
		Call(f, "TRGUIShowModuleParamAction", 0);
	}

	// The window opens the first image and the plugin of the chain once (which writes its PAR
	// file), then the batch entry: the parameter widgets take the values, as the user sets them.
	static Form1 Prepare(string plugins, string image, string plugin, Dictionary<string, string> values)
	{
		Form1 f = new Form1(new string[0]);
		// The plugin's output comes back through the window's message loop.
		IntPtr h = f.Handle;
		Parameters.PlugInsDir = plugins;
		Call(f, "TRGUIButStartAction", 0);
		// Opened from another folder than the batch input, which is taken from the parameters.
		string ouvert = Path.Combine(NewDir("ouvert"), "o.bmp");
		File.Copy(image, ouvert);
		Call(f, "OuvrirAction", ouvert);
		Select(f, plugin);
		Call(f, "TRGUIShowFonctionAction", -1);
		Select(f, "Batch");
		foreach (TRGUI gui in Get<List<TRGUI>>(f, "tabTRGUIModule"))
		{
			if (values.ContainsKey(gui.GetId())) gui.SetStringValue(values[gui.GetId()]);
		}
		Call(f, "TRGUIModuleParamAction", 0);
		return f;
	}

	// Launch, then the window's timer steps until the run ends.
	static void Run(Form1 f)
	{
		Call(f, "TRGUIButLaunchBatchModeAction", 0);
		Stopwatch sw = Stopwatch.StartNew();
		while (Get<bool>(f, "BaMBatchModeGo") && sw.ElapsedMilliseconds < 60000)
		{
			f.BatchModeLoadandStartModuleAction();
			f.BatchModeSaveAction();
			Application.DoEvents();
			Thread.Sleep(10);
		}
	}

	// The window saves its settings when disposed: the plugins folder goes back to the program's
	// first.
	static void End(Form1 f)
	{
		Parameters.PlugInsDir = "";
		if (f != null) f.Dispose();
	}

	static string[] Files(string dir)
	{
		List<string> l = new List<string>();
		foreach (string fn in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) l.Add(fn.Substring(dir.Length + 1).Replace('\\', '/'));
		l.Sort(StringComparer.Ordinal);
		return l.ToArray();
	}

	[Fact]
	public void ChainOfTwoOverAFolderWritesItsResultsForEachGrouping()
	{
		string images = Images();
		string plugins = PlugIns();
		Form1 f = null;
		try
		{
			string[] noms = { "a_00000Seuillage", "a_00001Seuillage", "b_00000Seuillage", "b_00001Seuillage", "c_00000Seuillage", "c_00001Seuillage" };
			foreach (string groupby in new[] { "None", "Files", "Operations" })
			{
				string save = NewDir("save");
				f = Prepare(plugins, Path.Combine(images, "a.bmp"), "Seuillage", new Dictionary<string, string> {
					{ "dir", images + Path.DirectorySeparatorChar }, { "savedir", save + Path.DirectorySeparatorChar }, { "groupby", groupby },
					{ "nbproc", "2" }, { "proc1", "Seuillage" }, { "proc2", "Seuillage" } });

				Run(f);

				Assert.Equal("Batch process completed", Get<TRGUIText>(f, "GUITextBatchModeFileNumber").GetStr());
				List<string> attendus = new List<string>();
				foreach (string n in noms)
				{
					string sous = groupby == "Files" ? n.Substring(0, 1) + "/" : groupby == "Operations" ? "Seuillage/" : "";
					attendus.Add(sous + n + ".bmp");
					attendus.Add("_Preview/" + sous + n + ".bmp");
					attendus.Add("_Export/" + sous + n + ".csv");
				}
				attendus.Sort(StringComparer.Ordinal);
				Assert.Equal(attendus.ToArray(), Files(save));
				End(f);
				f = null;
			}
		}
		finally
		{
			End(f);
		}
	}

	// A plugin of the test: its INI header tags, and its Main, in which t is the work folder.
	static void Plugin(string plugins, string name, string header, string main)
	{
		string dir = Path.Combine(plugins, name);
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + "INI.xml"), "<Root><Name Value=\"" + name + "\" /><Id Value=\"T1\" />" + header + "</Root>");
		CompilerParameters cp = new CompilerParameters();
		cp.GenerateExecutable = true;
		cp.OutputAssembly = Path.Combine(dir, name + ".exe");
		CompilerResults r = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(cp,
			"using System.IO; class P { static void Main() { string t = @\"" + Parameters.GetTempDir() + "\"; " + main + " } }");
		Assert.Empty(r.Errors);
	}

	[Fact]
	public void SavetifWritesFdaResultsAsTif()
	{
		string images = Images();
		string plugins = PlugIns();
		Plugin(plugins, "Copie", "<TypeIN Value=\"fda\" /><IN Value=\"IN.fda\" /><OUT Value=\"OUT.fda\" />", "File.Copy(t + \"IN.fda\", t + \"OUT.fda\", true);");
		string save = NewDir("savetif");
		Form1 f = null;
		try
		{
			f = Prepare(plugins, Path.Combine(images, "a.bmp"), "Copie", new Dictionary<string, string> {
				{ "dir", images + Path.DirectorySeparatorChar }, { "savedir", save + Path.DirectorySeparatorChar }, { "savetif", "true" },
				{ "nbproc", "1" }, { "proc1", "Copie" } });

			Run(f);

			Assert.Equal(new[] { "a_00000Copie.tif", "b_00000Copie.tif", "c_00000Copie.tif" }, Files(save));
			byte[] tif = File.ReadAllBytes(Path.Combine(save, "b_00000Copie.tif"));
			Assert.Equal("II*", System.Text.Encoding.ASCII.GetString(tif, 0, 3));
		}
		finally
		{
			End(f);
		}
	}

	[Fact]
	public void NoFileRunsTheChainNbiteTimes()
	{
		string images = Images();
		string plugins = PlugIns();
		// They need no input: the first writes nothing, the second its result from nothing.
		Plugin(plugins, "Rien", "<TypeIN Value=\".txt\" /><OUT Value=\"OUT.txt\" />", "File.Delete(t + \"OUT.txt\");");
		Plugin(plugins, "Genere", "<TypeIN Value=\".txt\" /><OUT Value=\"OUT.txt\" />", "File.WriteAllText(t + \"OUT.txt\", \"1\");");
		string save = NewDir("nofile");
		Form1 f = null;
		try
		{
			f = Prepare(plugins, Path.Combine(images, "a.bmp"), "Genere", new Dictionary<string, string> {
				{ "batchmode", "No file" }, { "nbite", "3" }, { "savedir", save + Path.DirectorySeparatorChar }, { "nbproc", "2" }, { "proc1", "Rien" }, { "proc2", "Genere" } });

			Run(f);

			Assert.Equal(new[] { "File00000000_00001Genere.txt", "File00000001_00001Genere.txt", "File00000002_00001Genere.txt" }, Files(save));
			// A step without output does not count as a new file.
			Assert.Equal(3, Get<int>(f, "BaMnbfileencours"));
		}
		finally
		{
			End(f);
		}
	}

	[Fact]
	public void StopGoesBackToTheBatchParametersAndExitLeavesBatchMode()
	{
		string images = Images();
		string plugins = PlugIns();
		string save = NewDir("stop");
		Form1 f = null;
		try
		{
			f = Prepare(plugins, Path.Combine(images, "a.bmp"), "Seuillage", new Dictionary<string, string> {
				{ "dir", images + Path.DirectorySeparatorChar }, { "savedir", save + Path.DirectorySeparatorChar }, { "nbproc", "1" }, { "proc1", "Seuillage" } });
			// The chain's last parameters lie below the panel: its down arrow shows.
			Assert.True(Get<TRGUIRoundButton>(f, "GUIButLimitParamModuleBas").GetVisible());
			Call(f, "TRGUIButLaunchBatchModeAction", 0);
			f.BatchModeLoadandStartModuleAction();
			Process proc = Get<Process>(f, "proc");

			Call(f, "TRGUIButStopBatchModeAction", 0);

			Assert.True(proc.WaitForExit(5000));
			Assert.False(Get<bool>(f, "BaMBatchModeGo"));
			Assert.True(Module1.BatchMode);
			Assert.Equal("Batch", Get<List<HEADERMODULEOBJ>>(f, "tabHeaderModules")[Module1.POSHeaderModules].Name);
			Assert.True(Get<TRGUIRoundButton>(f, "GUIButLaunchBatchMode").GetVisible());
			Assert.False(Get<TRGUIText>(f, "GUITextBatchModeFileNumber").GetVisible());
			f.BatchModeLoadandStartModuleAction();
			f.BatchModeSaveAction();
			Assert.Empty(Files(save));

			// Launched again from there, it runs to its end; Exit then leaves for the plugins list.
			Run(f);
			// Result, preview and export of each image.
			Assert.Equal(9, Files(save).Length);
			Assert.True(Get<TRGUIRoundButton>(f, "GUIButStopBatchMode").GetVisible());

			Call(f, "TRGUIButStopBatchModeAction", 0);

			Assert.False(Module1.BatchMode);
			Assert.True(Module1.TRGUIHEAMODisVisible);
			Assert.Equal(-1, Module1.POSHeaderModules);
			Assert.False(Get<TRGUIRoundButton>(f, "GUIButStopBatchMode").GetVisible());
			Assert.False(Get<TRGUIText>(f, "GUITextBatchModeFileNumber").GetVisible());

			// Launched without an input folder, it fails and starts nothing.
			Select(f, "Batch");
			Get<List<TRGUI>>(f, "tabTRGUIModule").Find(g => g.GetId() == "dir").SetStringValue("");
			Call(f, "TRGUIModuleParamAction", 0);
			Assert.ThrowsAny<Exception>(() => Call(f, "TRGUIButLaunchBatchModeAction", 0));
			Assert.False(Get<bool>(f, "BaMBatchModeGo"));
		}
		finally
		{
			End(f);
		}
	}

	[Fact]
	public void SingleFileRunsTheChainOnItAndKeepsEachStepInTheHistory()
	{
		string images = Images();
		string plugins = PlugIns();
		string save = NewDir("single");
		Form1 f = null;
		try
		{
			f = Prepare(plugins, Path.Combine(images, "a.bmp"), "Seuillage", new Dictionary<string, string> {
				{ "batchmode", "Single file" }, { "dir", images + Path.DirectorySeparatorChar }, { "file", Path.Combine(images, "b.bmp") },
				{ "savedir", save + Path.DirectorySeparatorChar }, { "nbproc", "2" }, { "proc1", "Seuillage" }, { "proc2", "Seuillage" } });

			Run(f);

			Assert.Equal("Batch process completed", Get<TRGUIText>(f, "GUITextBatchModeFileNumber").GetStr());
			Assert.Equal(new[] { "_Export/b_00000Seuillage.csv", "_Export/b_00001Seuillage.csv", "_Preview/b_00000Seuillage.bmp", "_Preview/b_00001Seuillage.bmp", "b_00000Seuillage.bmp", "b_00001Seuillage.bmp" }, Files(save));
			Assert.Equal(3, Get<List<string>>(f, "Historique").Count);
		}
		finally
		{
			End(f);
		}
	}
}
