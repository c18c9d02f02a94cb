/*
 * Parses a string array into a command: element 0 becomes index, the remaining elements become
 * pdata, and len is reset to their count.
 */
namespace Config
{
    public class MyClo
    {
        public int index; //命令序号
        public int[] pdata;
        public int len = 14;
        public MyClo(string[] astr)
        {
            len = astr.Length - 1;
            index = MyUtil.ToInt(astr[0]);
            pdata = new int[len];
            for (int k = 1; k < astr.Length; k++)
            {
                pdata[k-1] = MyUtil.ToInt(astr[k]);
            }
        }
    }
}
