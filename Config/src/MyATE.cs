/*
 * Provides a plain-text TCP command channel on the loopback address. MyATEC.send opens a
 * connection, sends one string and closes it. MyATES starts a listener thread as soon as it is
 * built; that thread accepts one message per connection and queues it in lrx. The caller polls
 * ParseMsg to turn the oldest message into a command code and integer parameters. Replies and
 * error messages go out through MyATEC.send to portTx, and each accepted command leaves a
 * "devid,cmd," entry in lack until rmStr or send(str, rmstr) removes it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Config
{

    public class MyATEC
    {
        /// <summary>
        /// Opens a new connection for each call, so a receiver that reads one message per
        /// connection gets each string on its own. The connection stays open for 100 ms after
        /// sending and is then disposed, even if Connect or Send throws.
        /// </summary>
        public static void send(string host, int port, string sendStr)
        {
            IPAddress IP = IPAddress.Parse(host);
            Socket senderSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            SocketConnection socketConn = new SocketConnection(senderSock);
            try
            {
                socketConn.Connect(IP, port);
                socketConn.Send(sendStr);
                Thread.Sleep(100);
            }
            finally
            {
                socketConn.Dispose();
            }
        }
    }

    public class MyATES
    {
        /// <summary>
        /// Holds the file name from the last "open" message. It is set even when that file does not
        /// exist.
        /// </summary>
        public string cfgFn;
        /// <summary>
        /// Used both as the listen address and as the send target, so only local peers can connect.
        /// </summary>
        private string host = "127.0.0.1";
        private int portRx = 6000;
        private int portTx = 6001;
        private Thread th = null;
        private bool brun = false;
        /// <summary>
        /// Starts true and is false only while the listener is bound. Close waits for it to become
        /// true again.
        /// </summary>
        public bool bexit = true;
        /// <summary>
        /// Holds received messages, oldest first. The listener thread appends to it and ParseMsg
        /// removes from it.
        /// </summary>
        private List<string> lrx = new List<string>();
        /// <summary>
        /// Holds one "devid,cmd," prefix for each accepted command that awaits a reply. "out" and
        /// "dmxout" add none.
        /// </summary>
        private List<string> lack = new List<string>();

        /// <summary>
        /// The listener thread starts at once, and portTx keeps its default of 6001.
        /// </summary>
        public MyATES(int portRx)
        {
            this.portRx = portRx;
            brun = true;
            ThreadStart ts = new ThreadStart(ATES);
            th = new Thread(ts);
            th.Start();
        }

        public MyATES(int portRx, int portTx)
        {
            this.portRx = portRx;
            this.portTx = portTx;
            brun = true;
            ThreadStart ts = new ThreadStart(ATES);
            th = new Thread(ts);
            th.Start();
        }

        /// <summary>
        /// brun is cleared first. The "Exit" message then wakes the blocking Accept, and the loop
        /// ends because brun is now false. The "Exit" text itself still gets queued in lrx.
        /// </summary>
        public void Close()
        {
            brun = false;
            if (th != null)
            {
                MyATEC.send(host, portRx, "Exit");
                Thread.Sleep(100);
                while( bexit == false ) { Thread.Sleep(100); }
                th.Abort();
                th = null;
            }
        }

        /// <summary>
        /// Returns 0 if the queue is empty, if the command is unknown, or if parsing throws. The
        /// head message is dropped in every case except an empty queue. para needs at least three
        /// slots, because adjPwm fills para[0..2]. For an unknown command, para[0] still receives
        /// the device id.
        /// </summary>
        public int ParseMsg(ref int[] para)
        {
            int cmd = 0;
            // The listener thread adds to lrx, so both sides take its lock.
            lock (lrx)
            {
                if (lrx.Count > 0)
                {
                    string str = lrx[0];
                    try
                    {
                        cmd = parseCmd(str, ref para);
                        lrx.RemoveAt(0);

                    }
                    catch (Exception)
                    {
                        lrx.RemoveAt(0);
                    }
                }
            }
            return cmd;
        }

        public void send(string str)
        {
            MyATEC.send(host, portTx, str);
        }

        public void send(string str, string rmstr)
        {
            rmStr( rmstr);
            MyATEC.send(host, portTx, str);
        }

        /// <summary>
        /// Runs on the background thread. It accepts connections in sequence and reads one message
        /// from each before accepting the next.
        /// </summary>
        private void ATES()
        {
            int backlog = 10;
            Hashtable ht = new Hashtable();
            object thisLock = new object();
            IPEndPoint ipEndPoint =new IPEndPoint(IPAddress.Parse(host), portRx);

            Socket listener= new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                listener.Bind(ipEndPoint);
                // Set only after Bind succeeds. If Bind throws, the catch path leaves bexit true,
                // so Close does not wait.
                bexit = false;
                listener.Listen(backlog);

                while (brun)
                {
                    Socket socket = listener.Accept();
                    ClientSession session = new ClientSession(socket);
                    lock (thisLock)
                    {
                        // Only the first session seen from each IP is kept in ht.
                        if (!ht.ContainsKey(session.IP))
                        {
                            ht.Add(session.IP, session);
                        }
                    }

                    SocketConnection socketConn = new SocketConnection(socket);
                    socketConn.ReceiveData();
                    Thread.Sleep(100);
                    string str=Encoding.UTF8.GetString(socketConn.msgBuffer);
                    // NUL characters are stripped from the decoded text, including any padding of
                    // msgBuffer beyond the received bytes.
                    str = str.Replace("\0", "");
                    // One message per connection: the accepted socket is done with.
                    socket.Close();
                    lock (lrx)
                        lrx.Add(str);
                }
            }
            catch (SocketException se)
            {
                // A SocketException ends the loop and the thread, and the listener is closed
                // below.
                Debug.Write(se.Message);
            }
            listener.Close();
            bexit = true;
        }

        /// <summary>
        /// Expects "devid,cmd,args...". The Length checks count one field past the last argument,
        /// as a trailing comma gives. For example, "5,adjPwm,10,20," splits into 5, adjPwm, 10, 20
        /// and an empty string, which is Length 5. That sets para to 5, 10, 20, returns 0x08 and
        /// adds "5,adjPwm," to lack.
        /// </summary>
        private int parseCmd(string str, ref int[] para)
        {
            int cmd = 0;
            int paraCnt = 0;
            int idx = 0;

            int devid;
            string msg;
            string[] subStr = str.Split(',');

            // A non-numeric device id throws here, before any reply is sent, and ParseMsg drops
            // the message.
            devid = int.Parse(subStr[idx++]);
            para[paraCnt++] = devid;
            string rstr=devid.ToString() + ",";

            msg = subStr[idx++];
            if ( msg.Equals("out") )
            {
                rstr += "out,";
                if ( subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x20;
                }
                else
                {
                    // A wrong field count sends "devid,cmd,ER,82" to portTx and leaves cmd at 0.
                    send(rstr + "ER,"+Convert.ToString(82));
                }
            }
            else if (msg.Equals("dmxout"))
            {
                rstr += "dmxout,";
                if (subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x400;
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }

            else if (msg.Equals("scan"))
            {
                // Commands with no argument, namely scan, find, setPara and readPara, need Length
                // 3, for example "2,scan,".
                rstr += "scan,";
                if ( subStr.Length == 3)
                {
                    cmd = 0x800;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("find"))
            {
                rstr += "find,";
                if (subStr.Length == 3)
                {
                    cmd = 0x1000;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("open"))
            {
                rstr += "open,";
                if (subStr.Length == 4)
                {
                    // The argument is taken as a file path without any integer parse. A missing
                    // file sends error 83 instead of 82.
                    cfgFn = subStr[idx++];
                    if (!File.Exists(cfgFn))
                    {
                        send(rstr + "ER," + Convert.ToString(83));
                    }
                    else
                    {
                        cmd = 0x200;
                        lack.Add(rstr);
                    }
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("setPara"))
            {
                rstr += "setPara,";
                if (subStr.Length == 3)
                {
                    cmd = 0x10;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("readPara"))
            {
                rstr += "readPara,";
                if (subStr.Length == 3)
                {
                    cmd = 0x40;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("adjIm"))
            {
                rstr += "adjIm,";
                if (subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x02;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("adjVm"))
            {
                rstr += "adjVm,";
                if (subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x04;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("adjPwm"))
            {
                rstr += "adjPwm,";
                if (subStr.Length == 5)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x08;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }
            else if (msg.Equals("setMode"))
            {
                rstr += "setMode,";
                if (subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x080;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }

            else if (msg.Equals("dcpwm"))
            {
                rstr += "dcpwm,";
                if (subStr.Length == 4)
                {
                    para[paraCnt++] = Int32.Parse(subStr[idx++]);
                    cmd = 0x0100;
                    lack.Add(rstr);
                }
                else
                {
                    send(rstr + "ER," + Convert.ToString(82));
                }
            }

            return cmd;
        }

        /// <summary>
        /// Checks for an exact match of a whole "devid,cmd," entry without removing it.
        /// </summary>
        public bool hasStr(string str)
        { 
            bool isBack=false;

            if (str == null)
            {
                return isBack;
            }

            if (lack.Count > 0)
            {
                int index=lack.IndexOf(str);
                isBack = (index==-1)?false:true;
                if (isBack){ }
            }
            return isBack;
        }

        /// <summary>
        /// List.Remove takes out only the first matching entry. Duplicates from repeated commands
        /// need one call each.
        /// </summary>
        public bool rmStr(string str)
        {
            bool isBack = false;

            if (str == null)
            {
                return isBack;
            }

            if (lack.Count > 0)
            {
                int index = lack.IndexOf(str);
                isBack = (index == -1) ? false : true;
                if (isBack) { lack.Remove(str); }
            }
            return isBack;

        }

        /// <summary>
        /// Appends without checking for duplicates, so the same entry can be pending more than
        /// once.
        /// </summary>
        public bool addStr(string str)
        {
            bool isBack = false;

            if (str == null || lack == null )
            {
                return isBack;
            }

            lack.Add(str);
            return true;

        }
    }

}
