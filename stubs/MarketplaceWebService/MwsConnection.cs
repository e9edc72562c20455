// Stand-in for Amazon's MWS client libraries (MarketplaceWebServiceOrders, MarketplaceWebServiceProducts,
// MarketplaceWebService), which no registry serves: the HTTP call the three clients share. Written from
// this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MarketplaceWebService
{
    internal static class MwsConnection
    {
        /// <summary>
        /// Posts the request's fields (Action = its type name less "Request"; lists as Name.Id.1, Name.Id.2, ...),
        /// with the access key and an HMAC-SHA256 signature made with the secret key, to the service URL,
        /// and reads the answer into T. An error answer throws the exception that makeError makes of its
        /// code, message, request id and time.
        /// </summary>
        public static T Invoke<T>(string serviceUrl, string userAgent, string accessKeyId, string secretKey, object request,
                                  Func<string, string, string, string, Exception> makeError)
        {
            using (var reader = new StringReader(Post(serviceUrl, userAgent, accessKeyId, secretKey, request, makeError)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static string Post(string serviceUrl, string userAgent, string accessKeyId, string secretKey, object request,
                                  Func<string, string, string, string, Exception> makeError)
        {
            var fields = new SortedDictionary<string, string>(StringComparer.Ordinal);
            string action = request.GetType().Name;
            fields["Action"] = action.Substring(0, action.Length - "Request".Length);
            fields["AWSAccessKeyId"] = accessKeyId;
            fields["Timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            foreach (var property in request.GetType().GetProperties())
            {
                object value = property.GetValue(request);
                if (value is DateTime)
                {
                    fields[property.Name] = ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");
                }
                else if (value is string)
                {
                    fields[property.Name] = (string)value;
                }
                else if (value != null && value.GetType().GetProperty("Id") != null)
                {
                    int i = 0;
                    foreach (object id in (IEnumerable)value.GetType().GetProperty("Id").GetValue(value))
                    {
                        fields[property.Name + ".Id." + ++i] = id.ToString();
                    }
                }
            }
            string query = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
            string signature = Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)).ComputeHash(Encoding.UTF8.GetBytes(query)));
            byte[] body = Encoding.UTF8.GetBytes(query + "&Signature=" + Uri.EscapeDataString(signature));

            var web = (HttpWebRequest)WebRequest.Create(serviceUrl);
            web.Method = "POST";
            web.UserAgent = userAgent;
            web.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            using (var stream = web.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            try
            {
                using (var response = web.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    XElement answer = XElement.Parse(reader.ReadToEnd());
                    XElement error = answer.Element("Error");
                    throw makeError((string)error.Element("Code"), (string)error.Element("Message"),
                                    (string)answer.Element("RequestID"), ex.Response.Headers["x-mws-timestamp"]);
                }
            }
        }
    }
}
