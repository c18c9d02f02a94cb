/*
 * Keeps one log message with a repeat count and the times it was first and last seen, so repeated
 * identical messages fold into one record.
 */
using System.Runtime.Serialization;

namespace Config
{
    [DataContract]
    public class MyLog
    {
        [DataMember]
        public int num { get; set; }
        [DataMember]
        public string dt1 { get; set; }
        [DataMember]
        public string dt2 { get; set; }
        [DataMember]
        public string linfo { get; set; }
        public MyLog(string msg)
        {
            num = 1;
            linfo = msg;
            dt1 = MyUtil.gettime();
            dt2 = dt1;
        }
        /// <summary>
        /// An exact, case-sensitive match increments num and sets dt2 to now, leaving dt1 at the
        /// first time.
        /// </summary>
        internal bool isInfo(string info)
        {
            if (linfo.Equals(info))
            {
                num++;
                dt2 = MyUtil.gettime();
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
