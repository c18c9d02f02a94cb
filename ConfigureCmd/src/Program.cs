/*
 * Writes a configuration file to an NFC tag through MyNfcCmd from the command line. The arguments
 * give the file, then either a port number or -R, then a device ID. The tool then calls
 * WaitAndWrite every 100 ms until a result ends the loop or Esc is pressed, and finally calls
 * CloseObj.
 */
using System;

namespace Config
{
    class Program
    {
        public static string filename;
        public static int nport = 1;       //default use 1
        public static string DeviceID = null;
        public static MyNfcCmd iNfcCmd = null;   

        /// <summary>
        /// Set only when the second argument is exactly "-R"; it keeps the write loop running after
        /// nonzero results.
        /// </summary>
        private static bool bredo = false;
        private static ConsoleKeyInfo key;

        static  void Main(string[] args)      
        {
            if (args.Length == 0)
            {
                help();
                return;
            }
            if (args.Length >=1)
                filename = args[0];
            if(args.Length>1)
            {
                try
                {
                    // Any value that is not a whole number from 0 to 255, such as "-R" or "300",
                    // throws here and falls back to port 1.
                    nport = Convert.ToByte (args[1]);
                }
                catch (Exception )
                {
                    //if it use refresh, set it to 1
                    bredo |= "-R".Equals(args[1]);
                    nport = 1;   
                }
            }

            if(args.Length>2)
            {
                DeviceID = args[2];
            }


            // Exactly two arguments without -R, as in "xxx.cfg 2", show help instead of running,
            // so a port number must come with a device ID.
            if (args.Length == 2 && !bredo)
            {
                help();
            }
            else
            {

                iNfcCmd = new MyNfcCmd(filename, nport, DeviceID);
                while (iNfcCmd != null)
                {
                    int irt = iNfcCmd.WaitAndWrite();
                    if (irt == (int)enum_code_cmd.ER_NO_NFC_PORT)
                    {
                        Console.WriteLine ("no this port");
                        break;
                    }
                    // ER_NO_NFC_PORT always stops; any other nonzero result stops unless -R was given, in
                    // which case the reader is reinitialised and the loop keeps going.
                    if (irt != 0)
                    {
                        if (!bredo)
                            break;
                        iNfcCmd.reInit();
                    }
                    System.Threading.Thread.Sleep(100);
                    //sample use esc to close the window
                    if (Console.KeyAvailable)
                    {
                        key = Console.ReadKey();

                        // Character 27 is the Escape key.
                        if (key.KeyChar == (char)27)
                            break;
                    }
                }
                // Reached after every way out of the loop, including the no-port case.
                iNfcCmd.CloseObj();
            }
        }
        static void help()
        {
            Console.WriteLine("The Tool from cfg to NTAG V1.1");
            Console.WriteLine("Usage : ");
            Console.WriteLine("1) ConfigureCmd xxx.cfg");
            Console.WriteLine("2) ConfigureCmd xxx.cfg nport antennaID");
            Console.WriteLine("3) ConfigureCmd xxx.cfg -R");
            
            Console.WriteLine("nport is the number of nfc cfg ports ,default is 1");
        }
    }
}
