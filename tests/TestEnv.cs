using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A data folder of its own for each test: dir.csv in the working directory points
/// MyUtil.getdatadir at it, and the shipped sample data is copied in.
/// </summary>
public class TestEnv : IDisposable
{
    public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
    public static readonly string Data = Path.Combine(Repo, "Config/data");
    public readonly string Dir;
    private readonly string oldCwd = Environment.CurrentDirectory;

    public TestEnv()
    {
        Dir = Path.Combine(Path.GetTempPath(), "cfgtest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        File.WriteAllText(Path.Combine(Dir, "dir.csv"), Dir + "\n");
        File.Copy(Path.Combine(Data, "modelsList.data"), Path.Combine(Dir, "modelsList.data"));
        Environment.CurrentDirectory = Dir;
    }

    /// <summary>
    /// Saves a sign-in with these licensed jobs, as the sign-in server would.
    /// </summary>
    public void SignIn(ulong jobs)
    {
        Config.Parts p = new Config.Parts();
        p.pname = "op";
        p.sta = 0;
        p.jobs = jobs;
        Config.MyUtil.setPart(p);
    }

    /// <summary>
    /// A FEIG reader (stand-in) with the given id, and a blank tag on it; returns the tag's file.
    /// </summary>
    public string Tag(string reader, string uid)
    {
        string d = Path.Combine(Dir, "readers", reader);
        Directory.CreateDirectory(d);
        Environment.SetEnvironmentVariable("FEIG_STUB_DIR", Path.Combine(Dir, "readers"));
        string fn = Path.Combine(d, uid + ".tag");
        File.WriteAllBytes(fn, new byte[1024]);
        return fn;
    }

    /// <summary>
    /// A program of the solution as built beside the tests.
    /// </summary>
    public static string Bin(string project, string exe)
    {
        return Path.Combine(Repo, project, "bin", Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'))), "net48", exe);
    }

    /// <summary>
    /// Runs a program of the solution as its own process, in this folder.
    /// </summary>
    public string Run(string project, string exe, string stdin, params string[] args)
    {
        string fn = Bin(project, exe);
        ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + fn + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
        {
            WorkingDirectory = Dir,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        psi.EnvironmentVariables["FEIG_STUB_DIR"] = Path.Combine(Dir, "readers");
        using (Process p = Process.Start(psi))
        {
            p.StandardInput.Write(stdin);
            p.StandardInput.Close();
            string o = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(60000));
            return o;
        }
    }

    /// <summary>
    /// Answers the next message box with OK, as a user would; the flag tells it was there.
    /// </summary>
    private static System.Windows.Forms.Timer answering;

    public static bool[] AnswerOk()
    {
        bool[] answered = { false };
        if (answering != null)
            answering.Stop();
        System.Windows.Forms.Timer t = answering = new System.Windows.Forms.Timer { Interval = 200 };
        t.Tick += (s, e) =>
        {
            bool open = false;
            foreach (System.Windows.Forms.Form f in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
            {
                if (f.GetType().Name == "MessageBoxForm")
                {
                    open = answered[0] = true;
                    f.DialogResult = System.Windows.Forms.DialogResult.OK;
                }
            }
            // the box's loop ends on the next message: stop once it is gone
            if (answered[0] && !open)
                t.Stop();
        };
        t.Start();
        return answered;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldCwd;
        Environment.SetEnvironmentVariable("FEIG_STUB_DIR", null);
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
