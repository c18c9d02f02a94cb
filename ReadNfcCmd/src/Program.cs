using System;
using System.Threading;

namespace Config
{
	class Program
	{
		public static int nport = 1;
		public static MyNfcCmd iNfcCmd = null;
		static ConsoleKeyInfo key;
		static void Main(string[] args)
		{
			iNfcCmd = new MyNfcCmd("", nport, "", 0 , "", "");
			while (iNfcCmd != null)
			{
				int retv = iNfcCmd.ReadAndShow(1);
				if (retv != 0)
				{
					break;
				}
				Thread.Sleep(100);
				if (Console.KeyAvailable)
				{
					key = Console.ReadKey();
					if (key.KeyChar == 27) break;
				}
			}
			iNfcCmd.CloseObj();
		}

		static void help()
		{
			Console.WriteLine("The Tool of read V1.0");
		}
	}
}
