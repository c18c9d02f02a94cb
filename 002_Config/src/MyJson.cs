using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Config
{
    public class MyJson
    {
        public static string ObjectToJson(object obj)
        {
            DataContractJsonSerializer js = new DataContractJsonSerializer(obj.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                js.WriteObject(ms, obj);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// The type comes from obj; null when the text is no such object.
        /// </summary>
        public static object JsonToObject(string json, object obj)
        {
            try
            {
                DataContractJsonSerializer js = new DataContractJsonSerializer(obj.GetType());
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    return js.ReadObject(ms);
                }
            }
            catch (Exception Err)
            {
                System.Diagnostics.Debug.Write(Err.Message);
                return null;
            }
        }

        public static List<T> JsonToList<T>(string json)
        {
            List<T> l = (List<T>)JsonToObject(json, new List<T>());
            return l ?? new List<T>();
        }
    }
}
