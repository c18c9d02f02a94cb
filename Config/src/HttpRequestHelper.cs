/*
 * Sends one JSON body by HTTP POST and returns the reply text, turning every error into an empty
 * string.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Config
{
    public class HttpRequestHelper
    {
        /// <summary>
        /// Posts the JSON text and returns the reply body, or string.Empty on any failure.
        /// </summary>
        public static string HttpPostRequest(string url, string json)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                // Timeout is in milliseconds, so the call waits up to 10 seconds.
                request.Timeout = 10000;
                byte[] data = Encoding.UTF8.GetBytes(json);
                // ContentLength is the UTF-8 byte count, not json.Length. They differ for
                // non-ASCII text: "é" is one char but two bytes.
                request.ContentLength = data.Length;
                using (Stream rs = request.GetRequestStream())
                {
                    rs.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception Err)
            {
                // GetResponse throws WebException on HTTP error statuses, so those also end here.
                // An empty reply body and a failure both come back as string.Empty.
                System.Diagnostics.Debug.Write(Err.Message);
                return string.Empty;
            }
        }
    }
}
