using System.Collections.Generic;

namespace Config
{
    /// <summary>
    /// Reader names claimed in this program, so two ports never take one reader.
    /// </summary>
    public static class MyNames
    {
        private static List<string> lnames = new List<string>();

        public static bool beFree(string name)
        {
            lock (lnames)
                return !lnames.Contains(name);
        }

        public static void add(string name)
        {
            lock (lnames)
                lnames.Add(name);
        }

        public static void del(string name)
        {
            lock (lnames)
                lnames.Remove(name);
        }
    }
}
