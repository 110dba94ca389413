/*
 * Sends one HTTP request whose body is the UTF-8 encoding of the parameter string, using default
 * credentials and HTTP/1.1, and returns the response body as text. It returns an empty string when
 * reading the response raises a WebException.
 */
using System.Net;
using System.IO;
using System.Text;


namespace Valdetra.LiveMap
{

    public class LiveMapsUtils
    {
        public static string MyHttpRequest(string sURI, string sParameters, string sMethod, string sContentType)
        {
            string sResult = string.Empty;


            byte[] data = Encoding.UTF8.GetBytes(sParameters);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sURI);
            request.Method = sMethod;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.ProtocolVersion = HttpVersion.Version11;
            request.ContentType = sContentType;
            // The length is the encoded byte count, not the character count, so it matches exactly
            // what is written to the stream below.
            request.ContentLength = data.Length;

            // Send params
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
            }
            // Only the response phase is guarded, so exceptions from opening or writing the
            // request stream reach the caller.
            try
            {
                // Get the response.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    sResult = reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                ;
            }

            return sResult;
        }
    }
}
