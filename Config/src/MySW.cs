/*
 * Data-contract record of five values that Json serialises through MyJson.
 */
using System.Runtime.Serialization;

namespace Config
{
    [DataContract]
    public class MySW
    {
        [DataMember]
        public int tag { get; set; }
        [DataMember]
        public string smid { get; set; }
        [DataMember]
        public int ver { get; set; }
        [DataMember]
        public string url { get; set; }
        [DataMember]
        public string md5 { get; set; }
        public MySW(string smid)
        {
            this.smid = smid;//SMID不允许升级，只做比对，防止误操作
        }
        public string Json()
        {
            string sret = MyJson.ObjectToJson(this);
            //只需替换双引号内的
            sret = sret.Replace("\"<", "\"").Replace(">k__BackingField\"", "\"");
            return sret;
        }
    }
}
