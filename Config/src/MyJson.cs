using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Config
{
    public class MyJson
    {
        /// <summary>
        /// The items of an untyped list (the log list) are written as their own types, as plain records.
        /// </summary>
        public static string ObjectToJson(object obj)
        {
            DataContractJsonSerializerSettings st = new DataContractJsonSerializerSettings { EmitTypeInformation = EmitTypeInformation.Never };
            if (obj is ArrayList)
                st.KnownTypes = ((ArrayList)obj).ToArray().Select(x => x.GetType()).Distinct();
            DataContractJsonSerializer js = new DataContractJsonSerializer(obj.GetType(), st);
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
