/*
 * Holds one NewEgg order line as public string fields, visible only inside its assembly. The
 * fields cover order header data, the ship-to address and contact, item part numbers, unit and
 * extended prices and shipping charges, quantities, and shipment details with the ship-from
 * address. Every value stays as text, so nothing here parses or checks a date, price or quantity.
 */
using System.Xml.Serialization;

namespace VaultProcessor.Feeds
{
    #region NewEggGetOrderRecord
    class NewEggGetOrderRecord
    {
        public string OrderNumber;
        public string OrderDateTime;
        public string SalesChannel;
        public string FulfillmentOption;
        public string ShipToAddressLine1;
        public string ShipToAddressLine2;
        public string ShipToCity;
        public string ShipToState;
        public string ShipToZipCode;
        public string ShipToCountry;
        public string ShipToFirstName;
        public string ShipToLastName;
        public string ShipToCompany;
        public string ShipToPhoneNumber;
        public string OrderCustomerEmail;
        public string OrderShippingMethod;
        public string ItemSellerPartNo;
        public string ItemNewEggPartNo;
        public string ItemUnitPrice;
        /// <summary>
        /// Both unit and extended values are stored as given; neither is computed from the other.
        /// </summary>
        public string ExtendUnitPrice;
        public string ItemUnitShippingCharge;
        public string ExtendShippingCharge;
        public string OrderShippingTotal;
        public string OrderTotal;
        public string QuantityOrdered;
        public string QuantityShipped;
        public string ShipDate;
        public string ActualShippingCarrier;
        public string ActualShippingMethod;
        public string TrackingNumber;
        public string ShipFromAddress;
        public string ShipFromCity;
        public string ShipFromState;
        public string ShipFromZipCode;
        public string ShipFromName;
    }
    #endregion
}
