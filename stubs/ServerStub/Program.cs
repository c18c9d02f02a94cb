// Stand-in for the maker's sign-in, model list and software update server, which can't be had
// here: a small HTTP server on 127.0.0.1 answering the library's requests from the data files in
// its folder: accounts.csv (name,MD5 of the password), models.json (JSON array of Models),
// sw.csv (smid,ver,file) and files/ (the downloads). It keeps what comes: each upload as a new file
// in uploads/, the data of each log upload appended to logs.data. It never grants a job bit the
// client did not send. Start: ServerStub.exe port datadir
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Config
{
    class ServerStub
    {
        static string dir;
        static int port;

        static void Main(string[] args)
        {
            port = int.Parse(args[0]);
            dir = args[1];
            HttpListener l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext c = l.GetContext();
                try
                {
                    answer(c);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    c.Response.StatusCode = 500;
                }
                c.Response.Close();
            }
        }

        static void answer(HttpListenerContext c)
        {
            byte[] body;
            if (c.Request.HttpMethod == "GET")
            {
                string fn = Path.Combine(dir, "files", Path.GetFileName(c.Request.Url.AbsolutePath));
                if (!File.Exists(fn))
                {
                    c.Response.StatusCode = 404;
                    return;
                }
                body = File.ReadAllBytes(fn);
            }
            else if (c.Request.Url.AbsolutePath.EndsWith("upload.html"))
            {
                Directory.CreateDirectory(Path.Combine(dir, "uploads"));
                using (FileStream fs = File.Create(Path.Combine(dir, "uploads", DateTime.Now.Ticks + ".data")))
                    c.Request.InputStream.CopyTo(fs);
                body = Encoding.UTF8.GetBytes(MyJson.ObjectToJson(new ICSRet()));
            }
            else
            {
                string req = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                ICSRet ret = new ICSRet { ms = reply(req) };
                body = Encoding.UTF8.GetBytes(MyJson.ObjectToJson(ret));
            }
            c.Response.ContentLength64 = body.Length;
            c.Response.OutputStream.Write(body, 0, body.Length);
        }

        static string reply(string req)
        {
            ISCreq ir = (ISCreq)MyJson.JsonToObject(req, new ISCreq(0, null, 0));
            if (ir == null)
                return null;
            if (ir.type == (int)ReqType.MODEL_DOWNLOAD)
            {
                string models = File.ReadAllText(Path.Combine(dir, "models.json")).Trim();
                return MyUtil.getMD5(models) == ir.data ? null : models;
            }
            if (ir.type == (int)ReqType.SW_DOWNLOAD)
            {
                foreach (string line in File.ReadAllLines(Path.Combine(dir, "sw.csv")))
                {
                    string[] v = line.Split(',');
                    if (v.Length >= 3 && v[0] == ir.data)
                    {
                        string fn = Path.Combine(dir, "files", v[2]);
                        MySW sw = new MySW(v[0]) { tag = 2, ver = int.Parse(v[1]), url = "http://127.0.0.1:" + port + "/files/" + v[2], md5 = MyUtil.getMD5(File.ReadAllBytes(fn)) };
                        return sw.Json();
                    }
                }
                return null;
            }
            if (ir.type == (int)ReqType.LOG_UPLOAD)
                File.AppendAllText(Path.Combine(dir, "logs.data"), ir.data + Environment.NewLine);
            if (ir.type != 0)
                return null;
            // sign-in: a Parts with tag 4
            Parts p = (Parts)MyJson.JsonToObject(req, new Parts());
            bool ok = File.ReadAllLines(Path.Combine(dir, "accounts.csv")).Any(x => x == p.pname + "," + p.ppw);
            p.sta = ok ? 0u : (uint)ParseStatus.ENTRY_ERR;
            p.hkey = ok ? Guid.NewGuid().ToString("N") : p.hkey;
            return p.Json();
        }
    }
}
