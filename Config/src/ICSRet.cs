/*
 * Defines the JSON data contracts for server exchange. ISCreq carries a numeric type, a data
 * string and a uid, and ICSRet wraps the reply.
 */
using System.Runtime.Serialization;

namespace Config
{
    /*server reply: ms holds the payload as JSON text*/
    [DataContract]
    public class ICSRet
    {
        [DataMember]
        public string ms { get; set; }
    }

    /*request to the server*/
    [DataContract]
    public class ISCreq
    {
        [DataMember]
        public int type { get; set; }
        [DataMember]
        public string data { get; set; }
        [DataMember]
        public int uid { get; set; }

        /// <summary>
        /// Stores the values as given; the JSON member names are type, data and uid.
        /// </summary>
        public ISCreq(int type, string data, int uid)
        {
            this.type = type;
            this.data = data;
            this.uid = uid;
        }
    }

    public enum ReqType : int
    {
        SW_DOWNLOAD = 2,    // enum_const.CODE_SW
        MODEL_DOWNLOAD = 3, // enum_const.CODE_MODEL
        LOG_UPLOAD = 5      // enum_const.CODE_LOG
    }

    public enum ParseStatus : uint
    {
        NET_ERR = 2,
        ENTRY_ERR = 8
    }
}
