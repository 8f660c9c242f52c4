using System;

// Saving what was drawn for the plugin (filled by the drawing issue).
internal unsafe partial class Module1
{
	internal static bool SaveOnDiskDrawOnPB(ref DrawOnPictureBox DPB, string dir) { throw new NotImplementedException(); }
}
