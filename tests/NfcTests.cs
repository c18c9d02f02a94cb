using System;
using System.IO;
using System.Linq;
using Config;
using Xunit;

public class NfcTests
{
    /// <summary>
    /// Job bits that the tests OR together and save through TestEnv.SignIn.
    /// </summary>
    private const ulong NFC = 1UL << 56, BLANK = 1UL << 21;

    /// <summary>
    /// Builds the sample cfg in the test folder and returns its bytes: an 8-byte header, then the
    /// frames.
    /// </summary>
    private static byte[] Cfg(TestEnv env)
    {
        MyXml x = new MyXml("02-04-949", env.Dir, 0x43, 0x28, Path.Combine(TestEnv.Data, "map.csv"));
        Assert.True(x.Xml2Cfg(Path.Combine(TestEnv.Data, "D1234.xml"), "02-04-949"));
        return File.ReadAllBytes(Path.Combine(env.Dir, "D1234.cfg"));
    }

    [Fact]
    public void ConfigureCmdWritesTheCfgOnceToEachNewTag()
    {
        using (TestEnv env = new TestEnv())
        {
            byte[] cfg = Cfg(env);
            string tag = env.Tag("7", "E004000011223344");
            env.SignIn(NFC | BLANK);
            MyNfcCmd cmd = new MyNfcCmd(Path.Combine(env.Dir, "D1234.cfg"), 1, "7");
            Assert.Equal(0, cmd.WaitAndWrite());
            byte[] mem = File.ReadAllBytes(tag);
            // area 1 TX (block 72): records 01..16, then the A4 frame; area 2 TX (block 200): 21, 22, A5
            int split = 8 + 14 + 32 + 36 + 11 + 17;
            Assert.Equal(cfg.Skip(8).Take(split - 8), mem.Skip(72 * 4).Take(split - 8));
            Assert.Equal(new byte[] { 0x3a, 0xa4 }, mem.Skip(72 * 4 + split - 8).Take(2));
            Assert.Equal(cfg.Skip(split), mem.Skip(200 * 4).Take(cfg.Length - split));
            Assert.Equal(new byte[] { 0x3a, 0xa5 }, mem.Skip(200 * 4 + cfg.Length - split).Take(2));

            // A zeroed tag with the same UID stays zeroed: a UID that was already written is not
            // written again.
            File.WriteAllBytes(tag, new byte[1024]);
            Assert.Equal(0, cmd.WaitAndWrite());
            Assert.True(File.ReadAllBytes(tag).All(b => b == 0));

            // Deleting the old file leaves only the new UID on reader 7, and that tag does get the
            // cfg.
            string tag2 = env.Tag("7", "E004000011223355");
            File.Delete(tag);
            Assert.Equal(0, cmd.WaitAndWrite());
            Assert.Equal(cfg.Skip(8).Take(20), File.ReadAllBytes(tag2).Skip(72 * 4).Take(20));
            cmd.CloseObj();
        }
    }

    [Fact]
    public void ReadToolShowsTheRecordsOfTheRxArea()
    {
        using (TestEnv env = new TestEnv())
        {
            string tag = env.Tag("3", "E0040000AABBCCDD");
            byte[] mem = new byte[1024];
            // Two frames at the start of tag memory; 0x26 is the low byte of a3+01+04+43+28+12+01
            // = 0x126.
            byte[] rec = { 0x3a, 0xa3, 0x01, 0x04, 0x43, 0x28, 0x12, 0x01, 0x26, 0x0d, 0x0a, 0x3a, 0xa3, 0x0b, 0x01, 0x01, 0xb0, 0x0d, 0x0a };
            rec.CopyTo(mem, 0);
            File.WriteAllBytes(tag, mem);
            env.SignIn(NFC);
            StringWriter o = new StringWriter();
            TextWriter out0 = Console.Out;
            // The report goes to the console, so stdout is captured here and restored in finally
            // for the tests that follow.
            Console.SetOut(o);
            try
            {
                MyNfcCmd cmd = new MyNfcCmd("", 1, "", 0, "", "");
                Assert.Equal(0, cmd.ReadAndShow(1));
                cmd.CloseObj();
            }
            finally
            {
                Console.SetOut(out0);
            }
            Assert.Contains("NTAG E0040000AABBCCDD", o.ToString());
            Assert.Contains("3A A3 01 04 43 28 12 01 26 0D 0A", o.ToString());
            Assert.Contains("3A A3 0B 01 01 B0 0D 0A", o.ToString());
        }
    }

    [Fact]
    public void ReaderCfgAndLicenceAreChecked()
    {
        using (TestEnv env = new TestEnv())
        {
            Cfg(env);
            string cfg = Path.Combine(env.Dir, "D1234.cfg");
            string tag = env.Tag("7", "E004000011223344");
            // no licence: the reader is not opened
            Assert.Contains("no this port", env.Run("ConfigureCmd", "ConfigureCmd.exe", "", cfg, "1", "7"));
            env.SignIn(NFC);
            // An unknown reader id and a second argument of 2 both give -3.
            Assert.Equal(-3, new MyNfcCmd(cfg, 1, "9").WaitAndWrite());
            Assert.Equal(-3, new MyNfcCmd(cfg, 2, "").WaitAndWrite());
            byte[] b = File.ReadAllBytes(cfg);
            // Byte 8 is the head byte of the first frame, so the cfg no longer parses and -2 comes
            // back; a missing file gives -1.
            b[8] = 0;
            File.WriteAllBytes(cfg, b);
            Assert.Equal(-2, new MyNfcCmd(cfg, 1, "7").WaitAndWrite());
            Assert.Equal(-1, new MyNfcCmd(cfg + ".none", 1, "7").WaitAndWrite());
            // a blank tag counts only with the blank tag licence
            Cfg(env);
            MyNfcCmd cmd = new MyNfcCmd(cfg, 1, "7");
            Assert.Equal(0, cmd.WaitAndWrite());
            cmd.CloseObj();
            Assert.True(File.ReadAllBytes(tag).All(x => x == 0));
        }
    }
}
