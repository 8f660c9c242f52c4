using System.Collections.Generic;
using System.IO;
using System.Xml;
using Xunit;

public class BuildTests
{
	[Fact]
	public void PARHeaderWrittenBySaveToPARXMLReadsBack()
	{
		HEADERMODULEOBJ head = new HEADERMODULEOBJ();
		head.IN = "in.fda"; head.OUT = "out.fda"; head.PREV = "prev.fda";
		head.Axe3D = 2; head.Plan3D = 7; head.BatchMode = true;
		string fn = Path.Combine(Path.GetTempPath(), "ineparhead.xml");
		Assert.True(Module1.SaveToPARXML(new List<PARAMMODULEOBJ>(), head, fn));
		XmlDocument doc = new XmlDocument();
		doc.Load(fn);
		Assert.Equal("out.fda", Module1.GetStrFromTagAttribute(doc, "OUT", "Value"));
		Assert.Equal(7, Module1.GetIntFromTagAttribute(doc, "Plan3D", "Value"));
		Assert.True(Module1.GetBoolFromTagAttribute(doc, "BatchMode", "Value"));
	}
}
