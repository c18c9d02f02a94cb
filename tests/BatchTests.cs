/*
 * Tests PortNfc's batch inventory and configuration against reader 5 of the file-backed FEIG
 * reader, where each tag is a file of 1024 bytes. DriverTag writes a frame built by MyCmd.set_cmd
 * into a tag file. Port signs in with one job bit, checks that the reader list is exactly FEIG5,
 * then starts a scan on it and runs one timer tick. The tests then move or delete tag files
 * between calls so that tags leave the field or come back.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using Config;
using Xunit;

public class BatchTests
{
    /// <summary>
    /// Bit 56 alone, 0x0100000000000000, handed to env.SignIn as the job mask.
    /// </summary>
    private const ulong NFC = 1UL << 56;

    /// <summary>
    /// A tag whose driver answered with model mid (its A3 01 record in the RX area).
    /// </summary>
    private static string DriverTag(TestEnv env, string uid, uint mid)
    {
        string fn = env.Tag("5", uid);
        byte[] mem = new byte[1024];
        byte[] f = new byte[16];
        byte o, len;
        // For mid 0x1201 the four data bytes are 43 28 12 01; only len - 1 bytes of the built
        // frame are copied into the tag.
        new MyCmd(false).set_cmd(0xa3, 0x01, 4, new byte[] { 0x43, 0x28, (byte)(mid >> 8), (byte)mid }, f, out o, out len, 0);
        Array.Copy(f, mem, len - 1);
        File.WriteAllBytes(fn, mem);
        return fn;
    }

    private static PortNfc Port(TestEnv env)
    {
        env.SignIn(NFC);
        // as BatchConfigure.findFeig joins it
        MyFeig iFeig = new MyFeig(new MyCmd(false), MyStr.nfcIn, MyStr.nfcOut, false);
        var ports = iFeig.getLdev(0);
        Assert.Equal(new[] { "FEIG5" }, ports);
        PortNfc p = new PortNfc(new MyCmd(false), new ResourceManager(typeof(MyNfcCmd)), MyUtil.getPart(), false, MyStr.feigPortKey, false, true);
        p.StartScan(1, ports[0]);
        p.timer_ticks();
        return p;
    }

    [Fact]
    public void InventoryComparesEachTagsModel()
    {
        using (TestEnv env = new TestEnv())
        {
            DriverTag(env, "E004000000000001", 0x1201);
            DriverTag(env, "E004000000000002", 0x1202);
            env.Tag("5", "E004000000000003");
            PortNfc p = Port(env);
            // Row 0 holds each UID and row 1 its state: the tag without a driver record is UnReady
            // and the tag with model 0x1202 differs from 0x1201.
            string[,] r = p.Batch_Inventory(0x1201, false);
            Assert.Equal(new[] { "E004000000000001", "Ready", "E004000000000002", "ER_Differentmodel", "E004000000000003", "UnReady" }, new[] { r[0, 0], r[1, 0], r[0, 1], r[1, 1], r[0, 2], r[1, 2] });
            // With the flag set, the tag of the other model is reported as Ready.
            r = p.Batch_Inventory(0x1201, true);
            Assert.Equal("Ready", r[1, 1]);
            // a finished (A3 17, done) frame in auto-set mode is taken by every tag in the field in turn
            byte[] f = new byte[16];
            byte o, len;
            new MyCmd(false).set_cmd(0xa3, 0x17, 1, new byte[] { 1 }, f, out o, out len, 0);
            // The 3 returned matches the three tag files in the reader's folder.
            Assert.Equal(3, p.txCmd_ConfigureCmd(f, 0, len - 1, 0));
            // tags that left the field are no longer listed
            foreach (string t in Directory.GetFiles(Path.Combine(env.Dir, "readers", "5")))
                File.Delete(t);
            Assert.Empty(p.Batch_Inventory(0x1201, false));
            // a command without reply fails on the retry-th tick
            p.initCmdTimeout(0xa2, 2);
            Assert.False(p.checkCmdTimeout());
            Assert.True(p.checkCmdTimeout());
            p.CloseObj();
        }
    }

    /// <summary>
    /// Forwards each report's percentage, so a test can act at a chosen point of the batch.
    /// </summary>
    private class Progress : IProgress<ProgressReport>
    {
        public Action<double> OnReport;
        public void Report(ProgressReport value) { OnReport(value.Percentage); }
    }

    [Fact]
    public void ConfigureAllThenOnlyTheFailedOnes()
    {
        using (TestEnv env = new TestEnv())
        {
            // Converts D1234.xml to D1234.cfg in env.Dir, which is then copied into the start of a
            // zeroed 4096-byte buffer.
            MyXml x = new MyXml("02-04-949", env.Dir, 0x43, 0x28, Path.Combine(TestEnv.Data, "map.csv"));
            Assert.True(x.Xml2Cfg(Path.Combine(TestEnv.Data, "D1234.xml"), "02-04-949"));
            byte[] cfg = new byte[4096];
            File.ReadAllBytes(Path.Combine(env.Dir, "D1234.cfg")).CopyTo(cfg, 0);
            string t1 = DriverTag(env, "E004000000000001", 0x1201);
            string t2 = DriverTag(env, "E004000000000002", 0x1201);
            PortNfc p = Port(env);
            // the second tag leaves the field while the first is configured
            Progress pr = new Progress();
            // At 50 percent, half of the two tags is done; the renamed file no longer matches
            // *.tag, so the second write fails.
            pr.OnReport = v => { if (v == 50) File.Move(t2, t2 + ".away"); };
            string[,] r = p.Batch_InventoryAndConfigure_await(cfg, 0, pr).Result;
            Assert.Equal(new[] { "E004000000000001", "Success" }, new[] { r[0, 0], r[1, 0] });
            Assert.Equal("ER_WR_NTAG", r[1, 1]);
            // Configuration bytes 8 to 27 must land at block 72, byte 288, of the first tag's
            // memory.
            Assert.Equal(cfg.Skip(8).Take(20), File.ReadAllBytes(t1).Skip(72 * 4).Take(20));

            File.Move(t2 + ".away", t2);
            pr.OnReport = v => { };
            // Mode 1 handles only the tag that failed, so the result has the single column for the
            // second tag.
            r = p.Batch_InventoryAndConfigure_await(cfg, 1, pr).Result;
            Assert.Equal(new[] { "E004000000000002", "Success" }, r.Cast<string>());
            Assert.Equal(cfg.Skip(8).Take(20), File.ReadAllBytes(t2).Skip(72 * 4).Take(20));
            p.CloseObj();
        }
    }
}
