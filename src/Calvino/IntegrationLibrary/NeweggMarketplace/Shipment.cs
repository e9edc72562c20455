/*
 * Shapes the XML of a Newegg ship notice and of Newegg's answer to it, plus an update-order-status
 * request whose only action is Change. SendTracking sends a Shipment to the order's URL and reads
 * an UpdateOrderStatusInfo back.
 */
namespace Calvino.IntegrationLibrary.NeweggMarketplace.ShipmentRequest
{
    /// <remarks>The ship notice of an order: its packages with their items.</remarks>
    public class Shipment
    {
        public ShipmentHeader Header { get; set; }
        public ShipmentPackageList PackageList { get; set; }
    }

    public class ShipmentHeader
    {
        public string SellerID { get; set; }
        /// <summary>
        /// The order number, held as an integer here, though the client builds the URL from it as
        /// text.
        /// </summary>
        public int SONumber { get; set; }
    }

    public class ShipmentPackageList
    {
        /// <summary>
        /// Each package is a Package element directly inside PackageList, with no further wrapper.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Package")]
        public ShipmentPackageListPackage[] Package { get; set; }
    }

    public class ShipmentPackageListPackage
    {
        public string TrackingNumber { get; set; }
        public string ShipCarrier { get; set; }
        public string ShipService { get; set; }
        /// <summary>
        /// Sent as text, so the caller chooses the date format.
        /// </summary>
        public string ShipDate { get; set; }

        /// <summary>
        /// Items nest as Item elements inside an ItemList element of each package.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Item", IsNullable=false)]
        public ShipmentPackageListPackageItem[] ItemList { get; set; }
    }

    public class ShipmentPackageListPackageItem
    {
        public string SellerPartNumber { get; set; }
        public string NeweggItemNumber { get; set; }
        public int ShippedQty { get; set; }
    }
}

namespace Calvino.IntegrationLibrary.NeweggMarketplace.ShipmentResponse
{
    /// <remarks>Newegg's answer to a ship notice: the order's status and each package's result.</remarks>
    public class UpdateOrderStatusInfo
    {
        public UpdateOrderStatusInfoPackageProcessingSummary PackageProcessingSummary { get; set; }
        public UpdateOrderStatusInfoResult Result { get; set; }
    }

    public class UpdateOrderStatusInfoPackageProcessingSummary
    {
        /// <summary>
        /// The failure count arrives as text, not a number.
        /// </summary>
        public string FailCount { get; set; }
    }

    public class UpdateOrderStatusInfoResult
    {
        public string OrderNumber { get; set; }
        public string OrderStatus { get; set; }
        public UpdateOrderStatusInfoResultShipment Shipment { get; set; }
    }

    public class UpdateOrderStatusInfoResultShipment
    {
        /// <summary>
        /// Package results are read from Package elements inside a PackageList element.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("Package", IsNullable=false)]
        public UpdateOrderStatusInfoResultShipmentPackage[] PackageList { get; set; }
    }

    public class UpdateOrderStatusInfoResultShipmentPackage
    {
        public string TrackingNumber { get; set; }
        public string ProcessResult { get; set; }
    }
}

namespace Calvino.IntegrationLibrary.NeweggMarketplace.UpdateOrderStatusRequest
{
    public enum UpdateOrderStatusAction
    {
        /// <summary>
        /// Serialized under its member name, Change.
        /// </summary>
        Change,
    }

    public class UpdateOrderStatus
    {
        public UpdateOrderStatusAction Action { get; set; }
    }
}
