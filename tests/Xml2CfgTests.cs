/*
 * Tests conversion from XML to cfg through all three entry points (the Xml2CfgCmd program, the
 * Form1 window and MyXml) and the reverse through MyXmlLog. A cfg is an 8-byte header followed by
 * frames, and Records lists their record numbers. The round-trip test pairs each leaf or
 * attributed element of the sample XML with the element at the same path and position in the log.
 * ErrorsNameWhatIsWrong rewrites the model list between calls and calls InitPara after each
 * change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Config;
using Xunit;

public class Xml2CfgTests
{
    private static readonly string Xml = Path.Combine(TestEnv.Data, "D1234.xml");
    private static readonly string Map = Path.Combine(TestEnv.Data, "map.csv");

    [Fact]
    public void Xml2CfgCmdWritesTheCfg()
    {
        using (TestEnv env = new TestEnv())
        {
            // Arguments are the XML, the model code, the map and the output folder; the output
            // names the cfg it wrote.
            string o = env.Run("Xml2CfgCmd", "Xml2CfgCmd.exe", "", Xml, "02-04-949", Map, env.Dir);
            string cfg = Path.Combine(env.Dir, "D1234.cfg");
            Assert.Contains(cfg, o);
            byte[] b = File.ReadAllBytes(cfg);
            // header: uiVer 0x43, drvVer 0x28, model 0x1201; then the 0x01 record
            Assert.Equal(new byte[] { 0x43, 0x28, 0x12, 0x01, 0, 0, 0, 0,
                0x3a, 0xa0, 0x01, 0x07, 0x2a, 0xee, 0x14, 0x60, 0x01, 0xdd, 0x01, 0x13, 0x0d, 0x0a }, b.Take(22));
            // Skip(1) drops record 01, which was checked above.
            Assert.Equal(new byte[] { 0x09, 0x0a, 0x0b, 0x16, 0x21, 0x22 }, Records(b).Skip(1));
        }
    }

    [Fact]
    public void Xml2CfgCmdFolderCountsGoodAndBadFiles()
    {
        using (TestEnv env = new TestEnv())
        {
            string dir = Path.Combine(env.Dir, "in");
            Directory.CreateDirectory(dir);
            File.Copy(Xml, Path.Combine(dir, "a.xml"));
            // An unclosed root element makes b.xml unreadable XML.
            File.WriteAllText(Path.Combine(dir, "b.xml"), "<Datalogging>");
            // Given a folder, each XML file is converted to a cfg named after it, and the output
            // ends with the two counts.
            string o = env.Run("Xml2CfgCmd", "Xml2CfgCmd.exe", "x", dir, "02-04-949", Map, env.Dir);
            Assert.Contains("b.xml -> ER_XML_FILE", o);
            Assert.Contains("OK = 1, ER = 1" + Environment.NewLine, o);
            Assert.True(File.Exists(Path.Combine(env.Dir, "a.cfg")));
        }
    }

    [Fact]
    public void Xml2CfgWindowConvertsTheDimmingCode()
    {
        using (TestEnv env = new TestEnv())
        {
            Form1 f = new Form1();
            Set(f, "mapfn", Map);
            Set(f, "outPath", env.Dir);
            // xmlfn holds the data folder and dimCode names the sample in it; the result is
            // D1234.cfg.
            Set(f, "xmlfn", TestEnv.Data);
            Set(f, "dimCode", "D1234");
            Call(f, "Form1_Load");
            // Load shows the name of the model that the map gives for the code.
            Assert.Equal("U6-200D286", Get(f, "drvName").Text);
            Call(f, "startCon_Click");
            Control r = Get(f, "str_result");
            Assert.Equal(Path.Combine(env.Dir, "D1234.cfg"), r.Text);
            Assert.Equal(System.Drawing.Color.Green, r.ForeColor);
        }
    }

    [Fact]
    public void CfgReadsBackThroughTheLogToTheSameValues()
    {
        using (TestEnv env = new TestEnv())
        {
            MyXml x = new MyXml("02-04-949", env.Dir, 0x43, 0x28, Map);
            Assert.True(x.Xml2Cfg(Xml, "02-04-949"));
            string cfg = Path.Combine(env.Dir, "D1234.cfg");
            System.Collections.ArrayList uids = new System.Collections.ArrayList { "E0040000AABBCCDD" };
            // The log file is named from the two strings, here LOG-A-B.xml, in a folder given with
            // a trailing slash.
            MyXmlLog log = new MyXmlLog(cfg, env.Dir + "/", 1, "A", "B", uids);
            Assert.True(log.GenerateXmlLog());
            XmlDocument back = new XmlDocument();
            back.Load(Path.Combine(env.Dir, "LOG-A-B.xml"));
            XmlDocument src = new XmlDocument();
            src.Load(Xml);
            int n = 0;
            // Selects every element that has no child elements or that has attributes.
            foreach (XmlElement e in src.SelectNodes("//*[not(*)]|//*[@*]"))
            {
                string path = PathOf(e);
                // The position among elements on the same path pairs the nth match in the log with
                // the nth in the source; an index past the end gives null.
                XmlElement o = (XmlElement)back.SelectNodes(path)[Index(e)];
                Assert.True(o != null, path);
                // Text is compared only where the element's first child is text, not where it
                // holds child elements.
                if (!e.HasChildNodes || e.FirstChild is XmlText)
                    Assert.True(e.InnerText == o.InnerText, path + ": " + e.InnerText + " != " + o.InnerText);
                foreach (XmlAttribute a in e.Attributes)
                    Assert.Equal(a.Value, o.GetAttribute(a.Name));
                n++;
            }
            // Fails if the query matched too few elements for the comparison to mean much.
            Assert.True(n > 40);
            // a model the list lacks still decodes the later records; a missing cfg gives no log
            File.WriteAllText(Path.Combine(env.Dir, "modelsList.data"), "");
            Assert.True(new MyXmlLog(cfg, env.Dir + "/", 1, "A", "C", uids).GenerateXmlLog());
            back.Load(Path.Combine(env.Dir, "LOG-A-C.xml"));
            Assert.Equal(src.SelectSingleNode("//Timer").InnerText, back.SelectSingleNode("//Timer").InnerText);
            Assert.False(new MyXmlLog(cfg + ".none", env.Dir + "/", 1, "A", "D", uids).GenerateXmlLog());
        }
    }

    [Fact]
    public void ErrorsNameWhatIsWrong()
    {
        using (TestEnv env = new TestEnv())
        {
            MyXml x = new MyXml("02-04-949", env.Dir, 0x43, 0x28, Map);
            // 02-04-999 has no entry in the map.
            Assert.False(x.Xml2Cfg(Xml, "02-04-999"));
            Assert.StartsWith("ER_NOMAP", x.getErStr());
            // The list now holds a single model, so the code's own model is no longer found.
            File.WriteAllText(Path.Combine(env.Dir, "modelsList.data"), "4610,U6-100D150,f103_10,8287,700,150\n");
            x.InitPara(Map);
            Assert.False(x.Xml2Cfg(Xml, "02-04-949"));
            Assert.StartsWith("ER_NOMODEL", x.getErStr());
            // the 100 W model has no bus power and 700 mA at most
            Assert.False(x.Xml2Cfg(Xml, "02-04-950"));
            Assert.StartsWith("ER_High_CURR", x.getErStr());
            File.WriteAllText(Path.Combine(env.Dir, "modelsList.data"), "4610,U6-100D150,f103_10,8287,1400,150\n");
            x.InitPara(Map);
            Assert.False(x.Xml2Cfg(Xml, "02-04-950"));
            Assert.StartsWith("ER_NA_BiPower", x.getErStr());
            // The five-argument InitPara sets the output folder to one that does not exist.
            x.InitPara("02-04-949", Path.Combine(env.Dir, "none"), 0x43, 0x28, Map);
            Assert.False(x.Xml2Cfg(Xml, "02-04-950"));
            Assert.StartsWith("ER_INVALD_DIR", x.getErStr());
            x.InitPara("02-04-949", env.Dir, 0x43, 0x28, Map);
            Assert.False(x.Xml2Cfg(Path.Combine(env.Dir, "missing.xml"), "02-04-950"));
            Assert.StartsWith("ER_XML_FILE", x.getErStr());
        }
    }

    internal static byte[] Records(byte[] cfg)
    {
        MyCmd c = new MyCmd(false);
        var l = new System.Collections.Generic.List<byte>();
        int off = 8, n;
        // findCmd returns the frame length and moves off to the frame's start; a return of 0 ends
        // the loop.
        while ((n = c.findCmd(cfg, ref off, cfg.Length)) > 0)
        {
            // off + 2 is the second command byte, which holds the record number, as 01 in the
            // frame 3a a0 01.
            l.Add(cfg[off + 2]);
            off += n;
        }
        return l.ToArray();
    }

    private static string PathOf(XmlNode e)
    {
        // The path holds names only, with no positions, so it matches every element with the same
        // names along the way.
        return e.ParentNode is XmlDocument ? "/" + e.Name : PathOf(e.ParentNode) + "/" + e.Name;
    }

    private static int Index(XmlElement e)
    {
        return e.OwnerDocument.SelectNodes(PathOf(e)).Cast<XmlNode>().ToList().IndexOf(e);
    }

    private static Control Get(Form f, string name)
    {
        return (Control)f.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
    }

    private static void Set(Form f, string name, string text)
    {
        Get(f, name).Text = text;
    }

    private static void Call(Form f, string name)
    {
        f.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, EventArgs.Empty });
    }
}
