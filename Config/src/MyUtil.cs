/*
 * Static helpers for a Windows Forms configuration tool. They keep small settings files in a
 * per-user data folder, send JSON requests to a web server, download files and check them by MD5,
 * and pack integers into byte buffers most significant byte first. Every file path comes from
 * getdatadir, so a dir.csv in the current directory moves all of them at once. Server calls share
 * the token tk: slogin sets it from the reply, and getslmod, getMySW and txLogs put it into their
 * request URLs. Most methods catch exceptions, write the message to debug output and return an
 * empty, zero or null value instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Management;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Config
{
    /// <summary>
    /// Every member is static, so the fields below are shared by all callers in the process.
    /// </summary>
    public class MyUtil
    {
        /// <summary>
        /// Default data folder under the user's Personal (Documents) folder. It ends in a backslash
        /// so file names can be appended directly, and getdatadir returns it unless dir.csv names
        /// another folder.
        /// </summary>
        private static string datadir=Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\LED Driver Configurer Tool\\";
        // The server: the setting LEDDRV_SERVER (for example http://127.0.0.1:8080) or the maker's.
        private static string server { get { return Environment.GetEnvironmentVariable("LEDDRV_SERVER") ?? "http://leddrv.example"; } }
        /// <summary>
        /// Built again from server on every read, so each request follows the environment variable
        /// as it stands at that moment.
        /// </summary>
        private static string url { get { return server + "//weba//txdata.html"; } }
        /// <summary>
        /// Target of uploadfile, built the same way as url.
        /// </summary>
        private static string uploadUrl { get { return server + "//weba//upload.html"; } }
        /// <summary>
        /// Entries collected by addllog and sent in full by txLogs. Nothing in this class removes
        /// entries.
        /// </summary>
        private static ArrayList llog = new ArrayList();
        /// <summary>
        /// Written only by getslmod, which sets it to whether the server gave any non-empty reply.
        /// </summary>
        public static bool flag_connectSuccess = false;
        /// <summary>
        /// Returns the ProcessorId of the first Win32_Processor instance WMI reports, or an empty
        /// string when there is none or the query throws. getPart uses this value to seed a new
        /// Parts.
        /// </summary>
        public static string getCpuInfo()
        {
            string cpuInfo = "";
            try
            {
                ManagementClass cimobject = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Only the first processor is read. A null property value makes ToString
                    // throw, and the catch then leaves the result empty.
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
            }
            catch (Exception Err)
            {
                // no WMI (Mono): no processor id
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return cpuInfo;
        }
        /// <summary>
        /// Hex MD5 of raw bytes: the 16 hash bytes become 32 upper-case hex digits, because X2 pads
        /// each byte to two characters (0x0A gives 0A). DownloadBytes compares this string with the
        /// expected checksum, case-sensitively.
        /// </summary>
        public static string getMD5(byte[] inputBytes){
            MD5 md5 = MD5.Create();
            byte[] outputBytes = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < outputBytes.Length; i++)
            {
                sb.Append(outputBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Same digest as the byte overload, taken over the UTF-8 encoding of the string. getslmod
        /// uses it to fingerprint the model list JSON it received.
        /// </summary>
        public static string getMD5(string str)
        {
            MD5 md5 = MD5.Create();
            byte[] inputBytes = Encoding.UTF8.GetBytes(str);
            byte[] outputBytes = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < outputBytes.Length; i++)
            {
                sb.Append(outputBytes[i].ToString("X2"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Hashes a file's contents into the same upper-case hex form. Returns null when the file
        /// cannot be opened or read, and DownloadFile treats null as a failed check.
        /// </summary>
        internal static string GetFileMD5(string filename)
        {
            try
            {
                // FileMode.Open requires the file to exist, so a missing file throws and leads to
                // the null return.
                FileStream file = new FileStream(filename, FileMode.Open);
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] md5byte = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < md5byte.Length; i++)
                {
                    sb.Append(md5byte[i].ToString("X2"));
                }
                return sb.ToString();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
                return null;
            }
        }

        /// <summary>
        /// Keeps the first 16 characters before parsing. For a value in the sample form, that is
        /// the date plus hours and minutes, so seconds and milliseconds are dropped.
        /// </summary>
        public static DateTime ToDateTime(string str)
        {
            try
            {
                DateTime macthdate;
                DateTimeFormatInfo myDTFI = new DateTimeFormatInfo();
                string datestr = str.Substring(0, 16);//"2016-06-16 16:14:48.773";
                myDTFI.ShortDatePattern = "HH:mm:ss.fff";
                macthdate = Convert.ToDateTime(datestr, myDTFI);
                return macthdate;
            }
            catch (Exception)
            {
                // Substring throws on input shorter than 16 characters, and Convert throws on text
                // it cannot parse. Both cases give default(DateTime), which is DateTime.MinValue.
                return new DateTime();
            }

        }

        /// <summary>
        /// Posts the Parts as JSON with the current token. If the reply carries a payload in ms,
        /// the part parsed from it is returned, its hkey becomes the new token, and setPart saves
        /// it. An empty reply, or one without ms, keeps the fields as sent and sets sta to NET_ERR.
        /// </summary>
        public static Parts slogin(Parts ipart)
        {
            string pjson = ipart.Json();
            // tk is null until a login succeeds, and string concatenation then puts nothing
            // between the quotes.
            string iurl = url+"? tk=\"" + tk + "\"";
            ICSRet iret = new ICSRet();
            string rets = HttpRequestHelper.HttpPostRequest(iurl, pjson);
            if (rets != string.Empty)
            {
                iret = (ICSRet)MyJson.JsonToObject(rets, iret);
                if (iret != null && iret.ms != null)
                {
                    ipart = (Parts)MyJson.JsonToObject(iret.ms, ipart);
                    // Later requests from getslmod, getMySW and txLogs carry this token in their
                    // URLs.
                    tk = ipart.hkey;
                    setPart(ipart);
                }
                else ipart.sta=(uint)ParseStatus.NET_ERR;
            }
            else ipart.sta = (uint)ParseStatus.NET_ERR;
            return ipart;
        }
        /// <summary>
        /// Writes the part's getstring form as one UTF-8 line, replacing the file. A part with bnew
        /// false goes to login0.data. One with bnew true goes to login.data and removes
        /// login0.data, so getPart, which looks at login0.data first, then reads the new file.
        /// </summary>
        public static void setPart(Parts ipart)
        {
            string filename;
            if (!ipart.bnew)
                filename = getdatadir() + "login0.data";
            else
            {
                filename = getdatadir() + "login.data";
                del_login0();
            }
            // FileMode.Create truncates any existing file, so only the latest part is kept. This
            // method has no try block, so I/O exceptions reach the caller.
            FileStream ifs = new FileStream(filename, FileMode.Create);
            StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("UTF-8"));
            string data = ipart.getstring();
            sw.WriteLine(data);
            sw.Close();
        }
        /// <summary>
        /// Removes login0.data if it is present, after which getPart falls back to login.data.
        /// </summary>
        public static void del_login0()
        {
            string l0filename = getdatadir() + "login0.data";
            if (System.IO.File.Exists(l0filename))
                System.IO.File.Delete(l0filename);
        }

        /// <summary>
        /// Resolves the folder used for all data files. If dir.csv exists, its first line names the
        /// folder and a backslash is appended; otherwise the Documents-based default is returned.
        /// The file is read on every call, so edits to it take effect at once.
        /// </summary>
        public static string getdatadir()
        {
            string dir = "";
            // A relative name, so it is looked up in the process's current directory, not in the
            // data folder.
            string fn = "dir.csv";
            if (!System.IO.File.Exists(fn))
                return datadir;
            try
            {
                // Read as GB2312. Encoding.GetEncoding throws where that code page is unavailable,
                // and the catch then leaves dir empty.
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("GB2312"));
                String line;
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    // Only the first line is taken, because the loop exits after one read.
                    dir = line;
                    break;
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            // An empty or unreadable dir.csv names no folder: the default one stays.
            if (dir == "")
                return datadir;
            // A first line D:\LED gives D:\LED\. A line that already ends in a backslash gets a
            // second one.
            return dir+"\\";
        }

        /// <summary>
        /// Asks the server for the model list, sending uid and the MD5 of the last list received
        /// (read from modelsList.key, or empty). If the reply has ms, the hash of that JSON text is
        /// stored and each parsed Models gets initPara. Each model is then appended to lmod, which
        /// is not cleared first, and the list is saved through setclmod. Returns the number added,
        /// so 0 covers no reply, no payload and an empty list.
        /// </summary>
        public static int getslmod(ArrayList lmod,int uid)
        {
            int cnt = 0;
            List<Models> lmodds = new List<Models>();
            ICSRet iret = new ICSRet();
            string modelMd5 = getlmodMd5();
            ISCreq ir = new ISCreq((int)ReqType.MODEL_DOWNLOAD, modelMd5, uid);
            Models imods = new Models();
            string pjson = MyJson.ObjectToJson(ir);
            string iurl = url+ "? tk=\"" + tk + "\"";
            string rets = HttpRequestHelper.HttpPostRequest(iurl, pjson);
            // Set before parsing, so a non-empty but unparsable reply still counts as connected.
            flag_connectSuccess = rets != string.Empty;
            if (rets != string.Empty)
            {
                iret = (ICSRet)MyJson.JsonToObject(rets, iret);
                if (iret != null)
                    if (iret.ms != null)
                    {
                        // The hash is taken over the JSON text as received, so the same models
                        // formatted differently produce a new hash.
                        modelMd5 = getMD5(iret.ms);
                        setlmodMd5(modelMd5);
                        lmodds = MyJson.JsonToList<Models>(iret.ms);
                        foreach (var x in lmodds)
                        {
                            x.initPara();
                            lmod.Add(x);
                        }
                        cnt = lmodds.Count;
                        // setclmod casts each item to Models, which holds here because the list
                        // comes straight from JsonToList<Models>.
                        setclmod(new ArrayList(lmodds));
                    }
            }
            return cnt;
        }
        /// <summary>
        /// Overwrites modelsList.key with the hash as one line. Failures only reach debug output,
        /// so the next getlmodMd5 may return an older or empty value.
        /// </summary>
        private static void setlmodMd5(string md5)
        {
            string mfilename = getdatadir() + "modelsList.key";
            try
            {
                FileStream mfs = new FileStream(mfilename, FileMode.Create);
                StreamWriter msw = new StreamWriter(mfs, Encoding.GetEncoding("GB2312"));
                msw.WriteLine(md5);
                msw.Close();
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Write(e.Message);
            }

        }
        /// <summary>
        /// Returns the first line of modelsList.key, or an empty string when the file is missing,
        /// empty or unreadable. getslmod sends this value to the server.
        /// </summary>
        private static string getlmodMd5()
        {
            string mf5val = "";
            string ml5fn = getdatadir() + "modelsList.key";
            if (!System.IO.File.Exists(ml5fn))
                return mf5val;
            try
            {
                StreamReader msr = new StreamReader(ml5fn, Encoding.GetEncoding("GB2312"));
                while (msr.Peek() >= 0)
                {
                    mf5val = msr.ReadLine();
                    break;
                }
                msr.Close();
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Write(e.Message);
            }
            return mf5val;

        }


        /// <summary>
        /// Loads the cached list written by setclmod: each non-empty line is split on commas,
        /// passed to Models.parse and appended to lmod. Returns the count added. A read error stops
        /// the loop, but models appended before it stay in lmod and are counted.
        /// </summary>
        public static int getclmod(ArrayList lmod)
        {
            int cnt = 0;
            string[] vals;
            string line;
            string fn = getdatadir() + "modelsList.data";
            if (!System.IO.File.Exists(fn))
                return cnt;
            try
            {
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("GB2312"));
                Models mods;
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    if (line != "")
                    {
                        vals = line.Split(',');
                        if (vals.Length == 0)
                            break;

                        mods = new Models();
                        mods.parse(vals);
                        lmod.Add(mods);
                        cnt++;
                    }
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return cnt;
        }
        /// <summary>
        /// Replaces modelsList.data with one GB2312 getstring line per model, in list order, which
        /// is the format getclmod reads back. An item that is not a Models throws
        /// InvalidCastException, which is caught and ends the write.
        /// </summary>
        public static void setclmod(ArrayList lmod)
        {
            string fn = getdatadir() + "modelsList.data";
            try
            {
                FileStream ifs = new FileStream(fn, FileMode.Create);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("GB2312"));
                foreach (var x in lmod)
                {
                    Models mods = (Models)x;
                    string dstr = mods.getstring();
                    sw.WriteLine(dstr);
                }
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Replaces leddrv.csv in the data folder with one getMapStr line per model.
        /// </summary>
        public static void setmlmod(ArrayList lmod)
        {
            string fn = getdatadir() + "leddrv.csv";
            try
            {
                FileStream ifs = new FileStream(fn, FileMode.Create);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("GB2312"));
                foreach (var x in lmod)
                {
                    Models mods = (Models)x;
                    string dstr = mods.getMapStr();
                    sw.WriteLine(dstr);
                }
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Loads the saved login part, trying login0.data and then login.data in the data folder,
        /// then login.data in the current directory. It starts from a Parts with status ENTRY_ERR
        /// and this machine's processor id, and stops at the first non-empty line that parse
        /// accepts. If no file can be read or no line parses, that ENTRY_ERR part is returned.
        /// </summary>
        public static Parts getPart()
        {
            string line;
            string fn=getdatadir()+"login0.data";
            string[] vals;
            Parts ipart = new Parts((uint)ParseStatus.ENTRY_ERR, getCpuInfo());
            if (!System.IO.File.Exists(fn))
            {
                fn = getdatadir() + "login.data";
                if (!System.IO.File.Exists(fn))
                    fn = "login.data";//exe dir
            }
            try
            {
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("UTF-8"));
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    if (line != "")
                    {
                        vals = line.Split(',');
                        if (vals.Length == 0)
                            break;
                        // A line that fails to parse puts ENTRY_ERR back into sta before the next
                        // line is tried.
                        if (ipart.parse(vals))
                            break;
                        else ipart.sta = (uint)ParseStatus.ENTRY_ERR;
                    }
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return ipart;
        }

        /// <summary>
        /// Sends a SW_DOWNLOAD request for smid and returns the MySW filled from the reply's ms.
        /// With no reply or no payload, it returns the MySW built from smid alone.
        /// </summary>
        public static MySW getMySW(string smid,int uid)
        {
            ISCreq ir = new ISCreq((int)ReqType.SW_DOWNLOAD, smid, uid);
            MySW swp = new MySW(smid);
            string pjson = MyJson.ObjectToJson(ir);
            string iurl = url+ "? tk=\"" + tk + "\"";
            ICSRet iret = new ICSRet();
            string rets = HttpRequestHelper.HttpPostRequest(iurl, pjson);
            if (rets != string.Empty)
            {
                iret = (ICSRet)MyJson.JsonToObject(rets, iret);
                if (iret != null)
                    if (iret.ms != null)
                        swp = (MySW)MyJson.JsonToObject(iret.ms, swp);
            }
            return swp;

        }

        /// <summary>
        /// Session token from the last successful slogin, null until then. Every request URL built
        /// here includes it.
        /// </summary>
        private static string tk;
        /// <summary>
        /// Most recent log entry. addllog checks new messages against it, and log2file writes it
        /// out.
        /// </summary>
        private static MyLog ilog;

        /// <summary>
        /// Downloads iurl into the current directory under md5 plus the URL's last four characters,
        /// updating pVal with the percentage done. Returns that local name only when the file's MD5
        /// string exactly equals md5. On a mismatch or any error it returns null, and the
        /// downloaded file stays on disk.
        /// </summary>
        public static string DownloadFile(string iurl,string md5)
        {
            if (iurl == "")
                return null;
            // For example, md5 ABC and a URL ending in .bin give ABC.bin. A URL shorter than four
            // characters makes Substring throw, and the method returns null.
            string localpath = md5+iurl.Substring(iurl.Length - 4, 4);
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(iurl);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // ContentLength is -1 when the server sends no length, and the loop condition
                // below allows for that.
                int totalBytes =(int)response.ContentLength;//get the url file length.

                Stream netStream = response.GetResponseStream();

                Stream fileStream = new FileStream(localpath, FileMode.Create);

                long totalDownloadedByte = 0;

                byte[] by = new byte[1024];
                // Reads 1 KB at a time until the stream ends or the announced length is reached.
                // With 2048 bytes announced and 512 read, pVal is 512*100/2048 = 25, and the
                // multiplication is done in long.
                do
                {
                    int osize = netStream.Read(by, 0, 1024);
                    if (osize > 0)
                    {
                        fileStream.Write(by, 0, osize);
                        totalDownloadedByte = osize + totalDownloadedByte;
                    }
                    else break;
                    // Without a length (-1) the download runs to the end of the stream.
                    if (totalBytes > 0)
                        pVal = (int)(totalDownloadedByte * 100 / totalBytes);
                } while (totalBytes < 0 || totalDownloadedByte < totalBytes);

                // The file is closed before hashing, because GetFileMD5 opens the same path again.
                fileStream.Close();
                netStream.Close();
                string md5val = GetFileMD5(localpath);
                if (md5val!= null&&md5val.Equals(md5))
                    return localpath;
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return null;
        }
        /// <summary>
        /// Like DownloadFile, but keeps the body in memory and checks it with getMD5. Returns the
        /// bytes only when their hash string equals md5, otherwise null.
        /// </summary>
        public static byte[] DownloadBytes(string iurl, string md5)
        {
            if (iurl == "")
                return null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(iurl);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                int totalBytes = (int)response.ContentLength;//get the url file length.

                Stream netStream = response.GetResponseStream();
                if (totalBytes < 0)
                {
                    // No length given: the whole stream is taken first, then read as below.
                    MemoryStream ms = new MemoryStream();
                    netStream.CopyTo(ms);
                    netStream.Close();
                    totalBytes = (int)ms.Length;
                    ms.Position = 0;
                    netStream = ms;
                }
                // The buffer is sized from the length. If the stream ends early, the remaining
                // bytes stay zero and are still included in the hash.
                byte[] byt = new byte[totalBytes];
                int osize;
                int cnt = 0;
                do
                {
                    int rs = totalBytes - cnt;
                    // Each read asks for at most 1024 bytes and never more than what is left, so
                    // the buffer is not overrun. For 2500 bytes, the requests are 1024, 1024 and
                    // 452 when every read fills its request.
                    rs=rs>1024?1024:rs;
                    osize = netStream.Read(byt, cnt, rs);
                    if (osize <= 0)
                        break;
                    cnt = osize + cnt;
                } while (cnt < totalBytes);
                netStream.Close();
                string md5val = getMD5(byt);
                if (md5val != null && md5val.Equals(md5))
                    return byt;
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return null;
        }


        /// <summary>
        /// Returns the first comma field of the last non-empty line of version.data as an int, or 0
        /// when the file is missing. A line that fails int.Parse throws inside the loop, so the
        /// value taken from earlier lines is returned.
        /// </summary>
        public static int getVer()
        {
            int dfs = 0;
            string line;
            string fn = getdatadir()+"version.data";
            string[] vals;
            if (!System.IO.File.Exists(fn))
                return dfs;
            try
            {
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("UTF-8"));
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    if (line != "")
                    {
                        vals = line.Split(',');
                        if (vals.Length == 0)
                            break;
                        dfs = int.Parse(vals[0]);
                    }
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return dfs;
        }
        /// <summary>
        /// Replaces version.data with the number on a single line, the form getVer reads back.
        /// </summary>
        public static void setVer(int ver)
        {
            string fn = getdatadir()+"version.data";
            try
            {
                FileStream ifs = new FileStream(fn, FileMode.Create);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("UTF-8"));
                string data = ver+"";
                sw.WriteLine(data);
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        
        /// <summary>
        /// Clears lpn, then adds every line of portname.data, empty lines included. A missing file
        /// leaves lpn empty.
        /// </summary>
        public static void getlpn(ref List<string> lpn)
        {
            string line;
            string fn = getdatadir() + "portname.data";
            lpn.Clear();
            try
            {
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("UTF-8"));
                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    lpn.Add(line);
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Replaces portname.data with one entry per line, so getlpn returns the same list. An
        /// entry containing a line break would come back as two entries.
        /// </summary>
        public static void setlpn(List<string> lpn)
        {
            string fn = getdatadir() + "portname.data";
            try
            {
                FileStream ifs = new FileStream(fn, FileMode.Create);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("UTF-8"));
                for (int i = 0; i < lpn.Count; i++)
                    sw.WriteLine(lpn[i]);
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Serialises every entry in llog to JSON, wraps it in a LOG_UPLOAD request with uid, and
        /// posts it with the token. Returns true whenever the reply parses to a non-null object,
        /// whatever it holds. llog is not cleared, so a second call sends the same entries again.
        /// </summary>
        public static bool txLogs(int uid)
        {
            bool ret = false;
            string logs = MyJson.ObjectToJson(llog);
            ISCreq ir = new ISCreq((int)ReqType.LOG_UPLOAD, logs, uid);
            string pjson = MyJson.ObjectToJson(ir);
            string iurl = url+ "? tk=\"" + tk + "\"";
            ICSRet iret = new ICSRet();
            string rets = HttpRequestHelper.HttpPostRequest(iurl, pjson);
            if (rets != string.Empty)
            {
                iret = (ICSRet)MyJson.JsonToObject(rets, iret);
                if (iret != null)
                    ret= true;
            }
            return ret;
        }

        /// <summary>
        /// Starts a new MyLog for msg unless isInfo on the current entry returns true for it.
        /// Either way, the current entry is then appended to ilog.data, so the file can hold the
        /// same entry several times.
        /// </summary>
        public static void addllog(string msg)
        {
            if (ilog == null)
                llog.Add(ilog = new MyLog(msg));
            else
            {
                if (!ilog.isInfo(msg))
                    llog.Add(ilog = new MyLog(msg));
            }
            log2file(ilog);
        }
        /// <summary>
        /// Appends one JSON line per call. FileMode.Append creates the file when it is missing.
        /// </summary>
        private static void log2file(MyLog ilog)
        {
            string lfn = getdatadir()+"ilog.data";
            try
            {
                string data = MyJson.ObjectToJson(ilog);
                FileStream ifs = new FileStream(lfn, FileMode.Append);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("UTF-8"));
                sw.WriteLine(data);
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Appends lmsg exactly as given, with no line break added, so callers supply their own
        /// separators.
        /// </summary>
        public static void wrLog(string lmsg)
        {
            string fn = getdatadir()+"log.data";
            try
            {
                FileStream ifs = new FileStream(fn, FileMode.Append);
                StreamWriter sw = new StreamWriter(ifs, Encoding.GetEncoding("UTF-8"));
                sw.Write(lmsg);
                sw.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
        }
        /// <summary>
        /// Reads log.data and joins its lines with the line breaks removed. When bdel is true the
        /// file is then deleted, even if the read failed.
        /// </summary>
        public static string log2str(bool bdel)
        {
            string str="";
            string fn = getdatadir() + "log.data";
            try
            {
                StreamReader sr = new StreamReader(fn, Encoding.GetEncoding("UTF-8"));
                while (sr.Peek() >= 0)
                {
                    str += sr.ReadLine();
                }
                sr.Close();
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            if (bdel&&System.IO.File.Exists(fn))
                System.IO.File.Delete(fn);
            return str;
        }
        public static string startdt = "15:00:00.0000000";

        /// <summary>
        /// Progress of the current DownloadFile transfer as a whole percentage. Only DownloadFile
        /// writes it in this class, and nothing resets it between downloads.
        /// </summary>
        public static int pVal = 0;

        public static void DisplayException(String moduleName, Exception e)
        {
        }
        /// <summary>
        /// Returns the position, counted from both offsets, of the first differing byte among len
        /// bytes, or -1 when all of them match. With offsets 0, comparing 01 02 03 with 01 05 03
        /// gives 1. len 0 gives -1, and indexes past either array throw.
        /// </summary>
        public static int cmpData(byte[] dbuf, int doffset, byte[] sbuf, int soffset, int len)
        {
            for (int i = 0; i < len; i++)
            {
                if (dbuf[i+doffset] != sbuf[i+soffset])
                    return i;
            }
            return -1;
        }



        /// <summary>
        /// Reads len bytes from i0 as a big-endian unsigned value and returns the index just past
        /// them. Bytes 12 34 with len 2 give 0x1234 and return i0+2. Lengths other than 1 to 4 give
        /// 0 and return i0 unchanged.
        /// </summary>
        public static int buf2val(byte[] buf, int i0, int len, out uint val)
        {
            int idx = i0;
            if (len == 1)
                val = buf[idx++];
            else if (len == 2)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 3)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 4)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else val = 0;
            return idx;
        }
        /// <summary>
        /// Same big-endian read for lengths 1, 2, 3, 4, 6 and 8. Other lengths, 5 and 7 included,
        /// give 0 and do not advance. With len 8 the first byte ends up in the top eight bits.
        /// </summary>
        public static int buf2val(byte[] buf, int i0, int len, out ulong val)
        {
            int idx = i0;
            if (len == 1)
                val = buf[idx++];
            else if (len == 2)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 3)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 4)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 6)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 8)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else val = 0;
            return idx;
        }
        /// <summary>
        /// Same as the ulong overload, but into a long. With len 8, a first byte of 0x80 or more
        /// gives a negative value; shorter lengths always give a non-negative one.
        /// </summary>
        public static int buf2val(byte[] buf, int i0, int len, out long val)
        {
            int idx = i0;
            if (len == 1)
                val = buf[idx++];
            else if (len == 2)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 3)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 4)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 6)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else if (len == 8)
            {
                val = buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++]; val <<= 8;
                val |= buf[idx++];
            }
            else val = 0;
            return idx;
        }
        /// <summary>
        /// Writes the low len bytes of val big-endian at i0 and returns the index after them, the
        /// reverse of buf2val. 0x1234 with len 2 writes 12 34, while 0x12345 with len 2 drops the
        /// high byte and writes 23 45. An unsupported len writes nothing and returns i0.
        /// </summary>
        public static int val2buf(byte[] buf, int i0, int len, uint val)
        {
            int idx = i0;
            if (len == 1)
                buf[idx++] = (byte)((val) & 0xff);
            else if (len == 2)
            {
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 3)
            {
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 4)
            {
                buf[idx++] = (byte)((val >> 24) & 0xff);
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            return idx;
        }
        /// <summary>
        /// Same big-endian write for a 64-bit value, with lengths 1, 2, 3, 4, 6 and 8.
        /// </summary>
        public static int val2buf(byte[] buf, int i0, int len, ulong val)
        {
            int idx = i0;
            if (len == 1)
                buf[idx++] = (byte)((val) & 0xff);
            else if (len == 2)
            {
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 3)
            {
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 4)
            {
                buf[idx++] = (byte)((val >> 24) & 0xff);
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 6)
            {
                buf[idx++] = (byte)((val >> 40) & 0xff);
                buf[idx++] = (byte)((val >> 32) & 0xff);
                buf[idx++] = (byte)((val >> 24) & 0xff);
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            else if (len == 8)
            {
                buf[idx++] = (byte)((val >> 56) & 0xff);
                buf[idx++] = (byte)((val >> 48) & 0xff);
                buf[idx++] = (byte)((val >> 40) & 0xff);
                buf[idx++] = (byte)((val >> 32) & 0xff);
                buf[idx++] = (byte)((val >> 24) & 0xff);
                buf[idx++] = (byte)((val >> 16) & 0xff);
                buf[idx++] = (byte)((val >> 8) & 0xff);
                buf[idx++] = (byte)((val) & 0xff);
            }
            return idx;
        }
        /// <summary>
        /// Converts str from base n, which Convert limits to 2, 8, 10 or 16. Any failure gives 0,
        /// so a result of 0 does not show whether the text was "0" or invalid.
        /// </summary>
        public static ulong ToUInt64(string str, int n)
        {
            ulong val = 0;
            try
            {
                val = Convert.ToUInt64(str, n);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// 32-bit base-n form with the same rule: in base 16, "FF" gives 255, while "1FFFFFFFF"
        /// overflows and gives 0.
        /// </summary>
        public static uint ToUInt32(string str, int n)
        {
            uint val = 0;
            try
            {
                val = Convert.ToUInt32(str, n);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// Parses decimal text using the current culture. Negative, too large or non-numeric text
        /// gives 0.
        /// </summary>
        public static uint ToUInt32(string str)
        {
            uint val = 0;
            try
            {
                val = Convert.ToUInt32(str);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// Same rule for 16 bits, so "70000" gives 0 rather than 65535.
        /// </summary>
        public static ushort ToUInt16(string str)
        {
            ushort val = 0;
            try
            {
                val = Convert.ToUInt16(str);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// Convert rounds to the nearest integer with halves going to the even one, so 2.5 gives 2
        /// and 3.5 gives 4. A value above 65535 gives 0.
        /// </summary>
        public static ushort ToUInt16(decimal val)
        {
            ushort rs = 0;
            try
            {
                rs = Convert.ToUInt16(val);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return rs;
        }
        /// <summary>
        /// Parses with the current culture's separators, so the same text can give different values
        /// under a culture that uses a comma as the decimal mark. Failure gives 0.
        /// </summary>
        public static double ToDouble(string str)
        {
            double val = 0;
            try
            {
                val = Convert.ToDouble(str);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// Same rule for int: out-of-range or non-numeric text gives 0.
        /// </summary>
        public static int ToInt(string str)
        {
            int val = 0;
            try
            {
                val = Convert.ToInt32(str);
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return val;
        }
        /// <summary>
        /// Copies len bytes from sbuf at soffset to dbuf at doffset, front to back. Returns doffset
        /// + len, the next write position, so calls can be chained like val2buf.
        /// </summary>
        public static int buf2buf(byte[] dbuf, int doffset, byte[] sbuf, int soffset, int len)
        {
            int i;
            for (i = 0; i < len; i++)
            {
                dbuf[i + doffset] = sbuf[i + soffset];
            }
            return len + doffset;
        }
        /// <summary>
        /// Fills len bytes from doffset with val and returns doffset + len. A len of 0 or less
        /// writes nothing and returns doffset.
        /// </summary>
        public static int bufset(byte[] dbuf, int doffset, byte val, int len)
        {
            int i;
            int td = doffset + len;
            for (i = doffset; i < td; i++)
            {
                dbuf[i] = val;
            }
            return i;
        }
        /// <summary>
        /// Two lists count as equal when both are null, or when their counts match and every item
        /// of the first appears in the second. Order is ignored and repeats are not counted, so [a,
        /// a, b] and [a, b, b] compare equal.
        /// </summary>
        public static bool equalLstr(List<string> lstr1, List<string> lstr2)
        {
            bool res=false;
            if (lstr1 == null || lstr2 == null)
                return lstr1 == lstr2;
            if (lstr1.Count != lstr2.Count)
                return res;
            foreach (string s in lstr1)
            {
                if (lstr2.IndexOf(s) == -1)
                    return res;
            }
            return true;
        }
        /// <summary>
        /// Compares only the first len bytes. len 0 gives true, and an array shorter than len
        /// throws.
        /// </summary>
        public static bool isEqual(byte[] buf1, byte[] buf2, int len)
        {
            bool rs = true;
            for (int i = 0; i < len; i++)
            {
                if (buf1[i] != buf2[i])
                {
                    rs = false;
                    break;
                }
            }
            return rs;
        }
        /// <summary>
        /// Posts the contents of fn from the data folder to uploadUrl as the raw request body.
        /// Returns the reply decoded as UTF-8, or an empty string on any error.
        /// </summary>
        public static string uploadfile(string fn)
        {
            string rtxt = "";
            string locfn = getdatadir() + fn;

            try
            {
                Stream lfs = new FileStream(locfn, FileMode.Open);
                long slen = lfs.Length;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uploadUrl);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength= slen;

                Stream netStream = request.GetRequestStream();

                int totalIncrease = 0;

                byte[] by = new byte[2048];
                // Sends 2 KB blocks until the file's full length has been written, since
                // ContentLength was set to that length and the body must match it.
                do
                {
                    int osize = lfs.Read(by, 0, 2048);
                    if (osize > 0)
                    {
                        netStream.Write(by, 0, osize);
                        totalIncrease = osize + totalIncrease;
                    }
                } while (totalIncrease < slen);
                netStream.Close();
                lfs.Close();

                // The reply is requested only after the request body stream has been closed.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                int totalBytes = (int)response.ContentLength;//get the url file length.
                Stream resnetStream = response.GetResponseStream();
                // The buffer is sized from the announced reply length, and only the rss bytes
                // actually read are decoded.
                byte[] resb = new byte[totalBytes];
                int rss = 0, n;
                // A reply may arrive in several reads.
                while (rss < totalBytes && (n = resnetStream.Read(resb, rss, totalBytes - rss)) > 0)
                    rss += n;
                resnetStream.Close();
                rtxt = Encoding.UTF8.GetString(resb, 0, rss);

            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
            }
            return rtxt;

        }

        /// <summary>
        /// Adds len bytes from offset into a 16-bit sum that wraps modulo 65536 in the default
        /// unchecked context. 300 bytes of 0xFF add up to 76500, which is stored as 10964.
        /// </summary>
        public static UInt16 getSum16(byte[] buf, int offset, int len)
        {
            UInt16 rv = 0;
            for (int i = 0; i < len; i++)
                rv += buf[i+offset];
            return rv;
        }

        /// <summary>
        /// Current-culture long time followed by milliseconds padded to three digits, so 5 ms is
        /// written as .005.
        /// </summary>
        public static string gettime()
        {
            return DateTime.Now.ToLongTimeString()+"."+string.Format("{0:D3}",(DateTime.Now.Millisecond));
        }
        /// <summary>
        /// Returns the selected tab index, with -1 (no selection) mapped to 0.
        /// </summary>
        public static int getPageIndex(TabControl tabControl)
        {
            return tabControl.SelectedIndex<0? 0: tabControl.SelectedIndex ;
        }
        /// <summary>
        /// Clamps val to the control's Minimum and Maximum before assigning it, because setting
        /// Value outside that range throws. With limits 0 to 100, 150 sets 100 and -5 sets 0.
        /// </summary>
        public static void setNumeric(NumericUpDown nud, int val)
        {
            int d;
            if (val < nud.Minimum)
                d = (int)nud.Minimum;
            else if (val > nud.Maximum)
                d = (int)nud.Maximum;
            else d = val;
            nud.Value = d;
        }

        /// <summary>
        /// Clamps val into the control's range, assigns it and returns the clamped value. When val
        /// - 1 is also in range it is assigned first, so the final assignment changes Value even if
        /// val equals the old value: with range 0 to 10 and val 5, the control goes to 4 and then
        /// 5. For val 0 the uint subtraction wraps to 4294967295, which fails the Maximum check
        /// unless the maximum is that large.
        /// </summary>
        public static uint setNumUpDown(uint val, NumericUpDown nud)
        {
            if (val < nud.Minimum)
                val = (uint)nud.Minimum;
            else if (val > nud.Maximum)
                val = (uint)nud.Maximum;
            if (((val - 1) <= nud.Maximum) && ((val - 1) >= nud.Minimum))
                nud.Value = (val - 1);
            nud.Value =val;
            return val;
        }
    }
}
