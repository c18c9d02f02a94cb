/*
 * Converts one XML file, or each top-level .xml file in a directory, into cfg output through one
 * MyXml instance. Main reads four positional arguments (input path, plm_code, map file, output
 * path) plus an optional driver version. It prints usage and exits if fewer than four are given or
 * the input path is neither a file nor a directory. MyXml is built only after all arguments are
 * read and is closed with CloseObj after conversion.
 */
using System;
using System.IO;

namespace Config
{
    class Program
    {
        private static uint uiVer = 0x43;
        private static uint drvVer = 0x28;
        public static string fn_xml;
        public static string path_cfg;
        public static string plm_code;
        private static bool bfile = false;
        private static bool bdir = false;
        public static MyXml iXml;
        private static string mapfn;
        static void Main(string[] args)
        {
            if (args.Length < 4)
            {
                help();
                return;
            }

            if (args.Length > 0)
            {
                fn_xml = args[0];
                // A path that exists as a file is treated as a file, so the directory check runs
                // only when it is not.
                bfile = File.Exists(fn_xml);
                if (!bfile)
                {
                    bdir = Directory.Exists(fn_xml);
                    if (!bdir)
                    {
                        help();
                        return;
                    }
                }
            }
            if (args.Length > 1)
            {
                plm_code = args[1];
            }
            if (args.Length > 2)
            {
                mapfn = args[2];
            }
            if (args.Length > 3)
            {
                path_cfg = args[3];
            }
            if (args.Length > 4)
            {
                // The fifth argument replaces the 0x28 default, and a malformed one yields 0x2A
                // instead of stopping the run.
                drvVer = getdrvVer(args[4]);
            }

            iXml = new MyXml(plm_code, path_cfg, uiVer, drvVer, mapfn);
            if (bfile)
            {
                iXml.Xml2Cfg(fn_xml, plm_code);
            }
            else if (bdir)
            {
                int ok = 0;
                // Subdirectories are not searched, and every file found is converted with the same
                // MyXml instance and plm_code.
                string[] arr_fn = Directory.GetFiles(fn_xml, "*.xml");
                foreach (var item in arr_fn)
                {
                    Console.Write(item + " -> ");
                    if (iXml.Xml2Cfg(item, plm_code))
                        ok++;
                }
                // ER is the total minus the successes, so 5 files with 3 returning true print OK =
                // 3, ER = 2.
                Console.WriteLine("OK = " + ok.ToString() + ", ER = " + (arr_fn.Length - ok).ToString());
                Console.WriteLine("Press any key Exit");
                Console.ReadKey();
            }
            iXml.CloseObj();
            return;
        }

        private static void help()
        {
            Console.WriteLine("The tool from xml file to cfg file V1.7 ");
            Console.WriteLine("Usage : ");
            Console.WriteLine("Xml2CfgCmd.exe input.xml plm_code mapfile output_path");
            Console.WriteLine("Xml2CfgCmd.exe input_dir plm_code mapfile output_path");
            Console.WriteLine("Xml2CfgCmd.exe input.xml plm_code mapfile output_path drvVer");
        }

        /// <summary>
        /// Packs a "major.minor" string with the major part in the high nibble: "2.8" gives pos 1,
        /// len 2, str_h "2", str_l "8", and 2 * 0x10 + 8 = 0x28.
        /// </summary>
        private static uint getdrvVer(string str)
        {
            string str_h;
            string str_l;
            int pos, len;
            // Returned when the argument can't be parsed. With no dot, IndexOf gives -1 and
            // Substring throws. If the major part parses but the minor part fails, the default
            // is returned too, not a half-built value.
            uint drvVer = 0x2A;
            try
            {
                pos = str.IndexOf(".");
                len = str.Length - pos;
                str_h = str.Substring(0, pos);
                str_l = str.Substring(pos + 1, len - 1);
                drvVer = Convert.ToByte(str_h);
                drvVer *= 0x10;
                drvVer += Convert.ToByte(str_l);
            }
            catch (Exception)
            {
                drvVer = 0x2A;
            }
            return drvVer;
        }
    }
}
