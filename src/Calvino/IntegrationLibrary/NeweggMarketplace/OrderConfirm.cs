/*
 * Shapes the XML request that confirms downloaded Newegg orders and the answer that echoes order
 * numbers back. ConfirmOrderDownloaded sends the request and reads the answer.
 */
namespace Calvino.IntegrationLibrary.NeweggMarketplace.OrderConfirmRequest
{
    public enum NeweggAPIRequestOperationType
    {
        /// <summary>
        /// XmlEnum writes this value as OrderConfirmationRequest in the XML, not under its member
        /// name.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("OrderConfirmationRequest")]
        OrderDownloadedConfirmation,
    }

    /// <remarks>Confirms to Newegg that orders were downloaded.</remarks>
    public class NeweggAPIRequest
    {
        public NeweggAPIRequestOperationType OperationType { get; set; }
        public NeweggAPIRequestRequestBody RequestBody { get; set; }
    }

    public class NeweggAPIRequestRequestBody
    {
        public NeweggAPIRequestRequestBodyDownloadedOrderList DownloadedOrderList { get; set; }
    }

    public class NeweggAPIRequestRequestBodyDownloadedOrderList
    {
        /// <summary>
        /// XmlElement makes each number its own OrderNumber element directly under
        /// DownloadedOrderList, so two orders give two OrderNumber elements and no wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("OrderNumber")]
        public string[] OrderNumber { get; set; }
    }
}

namespace Calvino.IntegrationLibrary.NeweggMarketplace.OrderConfirmResponse
{
    /// <remarks>The orders Newegg marked as downloaded.</remarks>
    public class NeweggAPIResponse
    {
        public NeweggAPIResponseResponseBody ResponseBody { get; set; }
    }

    public class NeweggAPIResponseResponseBody
    {
        public NeweggAPIResponseResponseBodyDownloadedOrderList DownloadedOrderList { get; set; }
    }

    public class NeweggAPIResponseResponseBodyDownloadedOrderList
    {
        /// <summary>
        /// Read the same way, with the repeated OrderNumber elements collected into this array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("OrderNumber")]
        public string[] OrderNumber { get; set; }
    }
}
