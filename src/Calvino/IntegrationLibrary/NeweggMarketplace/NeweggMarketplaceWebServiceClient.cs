/*
 * Four public calls share one private Send, which sets the credential headers, writes an optional
 * XML body and reads back the typed answer. GetOrderInfo and ConfirmOrderDownloaded send a request
 * object to the base service URL. GetOrderStatus sends no body and SendTracking sends a Shipment,
 * both to the order's own URL. The one HTTP method string given at construction is used for every
 * call, the bodiless status query included.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Calvino.EnterpriseLibrary;
using GetOrderInfoRequest = Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo;
using GetOrderInfoResponse = Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo;

namespace Calvino.IntegrationLibrary.NeweggMarketplace
{
    /// <summary>
    /// Calls the Newegg Marketplace API: each request goes as XML, with the given HTTP method, to the service URL
    /// (the order number added to its path where the call names one); the answer is read from XML.
    /// An HTTP error comes out as WebException.
    /// </summary>
    public class NeweggMarketplaceWebServiceClient
    {
        private readonly string apiAuthorizationId;
        private readonly string secretKey;
        private readonly string serviceUrl;
        private readonly string httpMethod;

        public NeweggMarketplaceWebServiceClient(string apiAuthorizationId, string secretKey, string sellerId, string serviceUrl, string httpMethod)
        {
            this.apiAuthorizationId = apiAuthorizationId;
            this.secretKey = secretKey;
            this.serviceUrl = serviceUrl;
            this.httpMethod = httpMethod;
        }

        public GetOrderInfoResponse.NeweggAPIResponse GetOrderInfo(GetOrderInfoRequest.NeweggAPIRequest request)
        {
            return Send<GetOrderInfoResponse.NeweggAPIResponse>(serviceUrl, request);
        }

        public OrderConfirmResponse.NeweggAPIResponse ConfirmOrderDownloaded(OrderConfirmRequest.NeweggAPIRequest request)
        {
            return Send<OrderConfirmResponse.NeweggAPIResponse>(serviceUrl, request);
        }

        public GetOrderStatusResponse.QueryOrderStatusInfo GetOrderStatus(string orderNumber)
        {
            // A null body makes Send skip both the request stream and the content type.
            return Send<GetOrderStatusResponse.QueryOrderStatusInfo>(OrderUrl(orderNumber), null);
        }

        public ShipmentResponse.UpdateOrderStatusInfo SendTracking(string orderNumber, ShipmentRequest.Shipment shipment)
        {
            return Send<ShipmentResponse.UpdateOrderStatusInfo>(OrderUrl(orderNumber), shipment);
        }

        private string OrderUrl(string orderNumber)
        {
            var url = new UriBuilder(serviceUrl);
            // Trimming trailing slashes keeps exactly one slash, so a path of /orders or /orders/
            // with order 123 both give /orders/123. The order number is escaped as a single path
            // segment.
            url.Path = url.Path.TrimEnd('/') + "/" + Uri.EscapeDataString(orderNumber);
            return url.Uri.AbsoluteUri;
        }

        private T Send<T>(string url, object body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = httpMethod;
            request.Accept = "application/xml";
            // The authorization id and secret key travel as plain request headers on each call.
            request.Headers["Authorization"] = apiAuthorizationId;
            request.Headers["SecretKey"] = secretKey;
            if (body != null)
            {
                // The body is serialized without an XML declaration and written as UTF-8 bytes.
                byte[] content = Encoding.UTF8.GetBytes(SerializationUtil.XmlSerialize(body));
                request.ContentType = "application/xml";
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(content, 0, content.Length);
                }
            }
            // GetResponse throws WebException on an HTTP error status, so no answer is parsed
            // then. The response is disposed once its stream has been read.
            using (var response = request.GetResponse())
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(response.GetResponseStream());
            }
        }
    }
}
