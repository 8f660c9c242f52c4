using System;
using System.IO;

/// <summary>
/// The program's folders: its own, the plugins folder (from the settings, by default PlugIns
/// beside the program) and a work folder under the user's temp folder.
/// </summary>
static class Parameters
{
	/// <summary>The plugins folder read from the settings; empty gives the default.</summary>
	internal static string PlugInsDir = "";

	/// <summary>The program's folder, without a trailing separator.</summary>
	internal static string GetDir()
	{
		return Path.GetDirectoryName(typeof(Parameters).Assembly.Location);
	}

	/// <summary>The plugins folder, with a trailing separator.</summary>
	internal static string GetPlugInsDir()
	{
		string dir = PlugInsDir != "" ? PlugInsDir : Path.Combine(GetDir(), "PlugIns");
		return dir.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
	}

	/// <summary>The work folder, created when missing, with a trailing separator.</summary>
	internal static string GetTempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "INE") + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(dir);
		return dir;
	}
}
