// Stand-in for Amazon's MWS client libraries (MarketplaceWebServiceOrders, MarketplaceWebServiceProducts,
// MarketplaceWebService), which no registry serves: what the three clients share, and their HTTP call. Written from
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
    public class MwsConfig
    {
        public string ServiceURL { get; set; }
    }

    public class MwsException : Exception
    {
        public MwsException(string message, string errorCode, string requestId) : base(message)
        {
            ErrorCode = errorCode;
            RequestId = requestId;
        }

        public string ErrorCode { get; private set; }
        public string RequestId { get; private set; }
    }

    public abstract class MwsClient
    {
        private readonly string userAgent;
        private readonly string accessKeyId;
        private readonly string secretAccessKey;
        private readonly string serviceUrl;

        protected MwsClient(string applicationName, string applicationVersion, string accessKeyId, string secretAccessKey, MwsConfig config)
        {
            userAgent = applicationName + "/" + applicationVersion;
            this.accessKeyId = accessKeyId;
            this.secretAccessKey = secretAccessKey;
            serviceUrl = config.ServiceURL;
        }

        /// <summary>The library's exception for an error answer: its code, message and request id.</summary>
        protected abstract Exception Error(string code, string message, string requestId);

        protected T Invoke<T>(object request)
        {
            using (var reader = new StringReader(Post(request)))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Posts the request's fields (Action = its type name less "Request"; lists as Name.Id.1, Name.Id.2, ...),
        /// with the access key and an HMAC-SHA256 signature made with the secret key, to the service URL, and returns
        /// the answer. An error answer throws the library's exception.
        /// </summary>
        protected string Post(object request)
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
            // In this stub only the sorted query is signed, and no SignatureVersion,
            // SignatureMethod or Version field is sent. MWS Signature Version 2, which the library
            // follows, signs "POST", the lowercase host, the request path and the canonical query
            // on separate lines, and it requires those fields.
            string signature = Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes(secretAccessKey)).ComputeHash(Encoding.UTF8.GetBytes(query)));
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
                    throw Error((string)error.Element("Code"), (string)error.Element("Message"), (string)answer.Element("RequestID"));
                }
            }
        }
    }
}
