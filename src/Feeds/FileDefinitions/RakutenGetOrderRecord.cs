/*
 * Holds one order line as plain public string fields, with no parsing or validation, so amounts,
 * quantities and dates stay as text. The fields follow the same order as the first 33 columns of
 * CsvRakutenOpenOrdersFile. The first field is named MerchantShopperNumber rather than seller, and
 * there is no ProcessingError field.
 */
namespace VaultProcessor.Feeds.FileDefinitions
{
    class RakutenGetOrderRecord
    {
        public string MerchantShopperNumber;
        public string ReceiptId;
        public string ReceiptItemId;
        public string ListingId;
        public string DateEntered;
        public string Sku;
        public string ReferenceId;
        public string Quantity;
        public string QtyShipped;
        public string QtyCancelled;
        public string Title;
        public string Price;
        public string ProductRev;
        public string ShippingCost;
        public string ProductOwed;
        public string ShippingOwed;
        public string Commission;
        public string ShippingFee;
        public string PerItemFee;
        public string TaxCost;
        public string BillToCompany;
        public string BillToPhone;
        public string BillToFName;
        public string BillToLName;
        public string Email;
        public string ShipToName;
        public string ShipCompanyName;
        public string ShipToStreet1;
        public string ShipToStreet2;
        public string ShipToCity;
        public string ShipToState;
        public string ShipToZip;
        public string ShippingMethodId;
    }
}
