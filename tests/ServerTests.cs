/*
 * Tests the client code against ServerStub, run as a separate mono process: sign-in through the
 * Login dialog with its offline fallback and language switch, the saved model list, log upload and
 * a downloaded update. Server owns the stub's process and a copy of its data, waits for the stub's
 * first output line, and exposes its URL through LEDDRV_SERVER until Dispose clears it. The
 * dialogs are driven by reflection on their private handlers and fields, and TestEnv.AnswerOk
 * closes the message boxes they raise.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Config;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// The server stand-in, started on a free loopback port with a copy of its data.
/// </summary>
public class Server : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "srv-" + Guid.NewGuid().ToString("N"));
    public readonly string Url;
    private readonly Process p;

    public Server()
    {
        // The seed files are copied so that a test can change them; files/ holds the packages
        // offered for download.
        string data = Path.Combine(TestEnv.Repo, "stubs/ServerStub/data");
        Directory.CreateDirectory(Path.Combine(Dir, "files"));
        foreach (string f in Directory.GetFiles(data))
            File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
        // Binding to port 0 lets the system choose a free port; the listener is stopped so that
        // the stub can take that port.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        Url = "http://127.0.0.1:" + port;
        string exe = TestEnv.Bin("stubs/ServerStub", "ServerStub.exe");
        p = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port + " \"" + Dir + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        // Waits for the stub's first output line before any test sends it a request.
        p.StandardOutput.ReadLine();
        Environment.SetEnvironmentVariable("LEDDRV_SERVER", Url);
    }

    public void Dispose()
    {
        // Cleared first, so nothing that runs later reaches a killed server.
        Environment.SetEnvironmentVariable("LEDDRV_SERVER", null);
        p.Kill();
        p.WaitForExit();
        Directory.Delete(Dir, true);
    }
}

public class ServerTests
{
    private const BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Runs one of the Login dialog's event handlers, as its window would.
    /// </summary>
    private static void Raise(Login l, string handler)
    {
        // Handlers are private instance methods taking a sender and EventArgs; the sender is
        // passed as null.
        typeof(Login).GetMethod(handler, bf).Invoke(l, new object[] { null, EventArgs.Empty });
    }

    private static T Field<T>(Login l, string name)
    {
        return (T)typeof(Login).GetField(name, bf).GetValue(l);
    }

    private static DialogResult SignIn(Parts ipart, string name, string password)
    {
        // Load runs before the text boxes are filled, as when the window opens.
        Login l = new Login("win_en_US", ipart, false);
        Raise(l, "Login_Load");
        Field<TextBox>(l, "iname").Text = name;
        Field<TextBox>(l, "ipassword").Text = password;
        Raise(l, "button_Login_Click");
        return l.DialogResult;
    }

    [Fact]
    public void LoginSignsInAndFallsBackToTheSavedSignIn()
    {
        using (TestEnv env = new TestEnv())
        {
            using (new Server())
            {
                Parts ipart = new Parts();
                // The stub's data accepts demo/demo; the signed-in Parts is saved, so
                // MyUtil.getPart gives back the same name and jobs.
                Assert.Equal(DialogResult.OK, SignIn(ipart, "demo", "demo"));
                Assert.Equal(0u, ipart.sta);
                Assert.Equal("demo", MyUtil.getPart().pname);
                Assert.Equal(ipart.jobs, MyUtil.getPart().jobs);

                ipart = new Parts();
                // A wrong password leaves DialogResult at None and sets ENTRY_ERR in sta.
                Assert.Equal(DialogResult.None, SignIn(ipart, "demo", "wrong"));
                Assert.True(ipart.check_state((uint)ParseStatus.ENTRY_ERR));
            }
            // no server: the saved sign-in stands in only for its own name
            env.SignIn(1UL << 56);
            Parts op = new Parts();
            // With no server, the name op matches the saved sign-in and gets its jobs back.
            Assert.Equal(DialogResult.OK, SignIn(op, "op", "pw"));
            Assert.Equal(1UL << 56, op.jobs);
            Parts p = new Parts();
            // Armed before SignIn, because the message box blocks until it is answered.
            bool[] told = TestEnv.AnswerOk();
            Assert.Equal(DialogResult.None, SignIn(p, "x", "y"));
            Assert.True(told[0] && p.check_state((uint)ParseStatus.NET_ERR));
        }
    }

    [Fact]
    public void LoginLanguageButtonShowsTheSpanishTexts()
    {
        using (new TestEnv())
        {
            Login l = new Login("win_en_US", new Parts(), false);
            Raise(l, "Login_Load");
            // One click moves from English to Spanish, and the button then shows the next
            // language.
            Raise(l, "bt_lang_Click");
            Assert.Equal("Contraseña", Field<Label>(l, "label_mm").Text);
            Assert.Equal("中文", Field<Button>(l, "bt_lang").Text);
        }
    }

    [Fact]
    public void ModelListIsKeptAndAskedForOnlyWhenChanged()
    {
        using (TestEnv env = new TestEnv())
        using (new Server())
        {
            // With no saved list, the first call fetches all three models and saves them.
            File.Delete(Path.Combine(env.Dir, "modelsList.data"));
            ArrayList lmod = new ArrayList();
            Assert.Equal(3, MyUtil.getslmod(lmod, 0));
            Assert.True(MyUtil.flag_connectSuccess);
            Assert.Equal("U6-200D286", ((Models)lmod[0]).mname);
            ArrayList saved = new ArrayList();
            // getclmod reads the saved copy, so iomax comes from the file the previous call wrote.
            Assert.Equal(3, MyUtil.getclmod(saved));
            Assert.Equal(1400u, ((Models)saved[0]).iomax);
            // unchanged: the stored MD5 is sent and no list comes back
            Assert.Equal(0, MyUtil.getslmod(new ArrayList(), 0));
            Assert.True(MyUtil.flag_connectSuccess);
        }
        // With the stub stopped the call also returns 0; only flag_connectSuccess tells this case
        // from an unchanged list.
        Assert.Equal(0, MyUtil.getslmod(new ArrayList(), 0));
        Assert.False(MyUtil.flag_connectSuccess);
    }

    [Fact]
    public void UploadedLogIsKeptByTheServer()
    {
        using (TestEnv env = new TestEnv())
        using (Server srv = new Server())
        {
            // The line is kept in ilog.data in the test folder, which is the file uploaded next.
            MyUtil.addllog("driver U6 configured");
            MyUtil.uploadfile("ilog.data");
            // Assert.Single fails unless the stub stored exactly one upload.
            string[] kept = Directory.GetFiles(Path.Combine(srv.Dir, "uploads"));
            Assert.Equal(File.ReadAllText(Path.Combine(env.Dir, "ilog.data")), File.ReadAllText(Assert.Single(kept)));
            Assert.True(MyUtil.txLogs(0));
            Assert.Contains("driver U6 configured", File.ReadAllText(Path.Combine(srv.Dir, "logs.data")));
        }
    }

    [Fact]
    public void UpdateIsDownloadedCheckedAndUnpacked()
    {
        using (TestEnv env = new TestEnv())
        using (Server srv = new Server())
        {
            // Before sw.csv exists the stub offers no package, so url is null.
            Assert.Null(MyUtil.getMySW("BRIVOVIK_win_en_US", 1).url);
            // the installer: a program that starts (one that prints its help and ends)
            string cmd = TestEnv.Bin("Xml2CfgCmd", "Xml2CfgCmd.exe");
            string src = Path.Combine(env.Dir, "src");
            Directory.CreateDirectory(src);
            File.Copy(cmd, Path.Combine(src, "setup.exe"));
            File.Copy(Path.Combine(Path.GetDirectoryName(cmd), "Config.dll"), Path.Combine(src, "Config.dll"));
            // The zip holds setup.exe together with the Config.dll it needs in order to start.
            new FastZip().CreateZip(Path.Combine(srv.Dir, "files", "ui5.zip"), src, false, null);
            File.WriteAllText(Path.Combine(srv.Dir, "sw.csv"), "BRIVOVIK_win_en_US,5,ui5.zip\n");
            MySW sw = MyUtil.getMySW("BRIVOVIK_win_en_US", 1);
            Assert.Equal(5, sw.ver);
            // An MD5 that does not match the download gives null.
            Assert.Null(MyUtil.DownloadFile(sw.url, "0123456789ABCDEF0123456789ABCDEF"));

            env.SignIn(0);
            FormUpdate fu = new FormUpdate();
            // isw is private; dlTask fetches the package it describes.
            typeof(FormUpdate).GetField("isw", bf).SetValue(fu, sw);
            fu.dlTask();
            Assert.True(fu.bexit);
            // The package is unpacked into a folder named by its MD5 under the test folder.
            Assert.Equal(File.ReadAllBytes(cmd), File.ReadAllBytes(Path.Combine(env.Dir, sw.md5, "setup.exe")));
        }
    }
}
