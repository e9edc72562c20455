/*
 * Describes the columns of a tab-separated Rakuten open-orders file for the LINQtoCSV library.
 * Each string property is bound to a header name, and the static FileDescription supplies the
 * parse settings those names depend on. Every column is read as text, so prices, quantities and
 * dates are not converted or format-checked while reading. The only per-field check is whether a
 * value may be empty.
 */
using LINQtoCSV;

namespace VaultProcessor.Feeds.FileDefinitions
{
    public class CsvRakutenOpenOrdersFile
    {
        /// <summary>
        /// With a header row present, columns are matched by Name, and FieldIndex fixes the column
        /// order. CanBeNull = false makes an empty value in this column count as an error for that
        /// row.
        /// </summary>
        [CsvColumn(Name = "SellerShopperNumber", CanBeNull = false, FieldIndex = 1)]
        public string sellerShopperNumber { get; set; }

        [CsvColumn(Name = "Receipt_ID", CanBeNull = false, FieldIndex = 2)]
        public string receiptId { get; set; }

        [CsvColumn(Name = "Receipt_Item_ID", CanBeNull = false, FieldIndex = 3)]
        public string receiptItemId { get; set; }

        [CsvColumn(Name = "ListingID", CanBeNull = false, FieldIndex = 4)]
        public string listingId { get; set; }

        [CsvColumn(Name = "Date_Entered", CanBeNull = false, FieldIndex = 5)]
        public string dateEntered { get; set; }

        /// <summary>
        /// Sku may be empty, unlike the receipt and listing identifiers above and ReferenceId
        /// below.
        /// </summary>
        [CsvColumn(Name = "Sku", CanBeNull = true, FieldIndex = 6)]
        public string sku { get; set; }

        [CsvColumn(Name = "ReferenceId", CanBeNull = false, FieldIndex = 7)]
        public string referenceId { get; set; }

        [CsvColumn(Name = "Quantity", CanBeNull = true, FieldIndex = 8)]
        public string quantity { get; set; }

        /// <summary>
        /// Qty_Shipped must have a value, while Quantity and Qty_Cancelled may be empty.
        /// </summary>
        [CsvColumn(Name = "Qty_Shipped", CanBeNull = false, FieldIndex = 9)]
        public string qtyShipped { get; set; }

        [CsvColumn(Name = "Qty_Cancelled", CanBeNull = true, FieldIndex = 10)]
        public string qtyCancelled { get; set; }

        [CsvColumn(Name = "Title", CanBeNull = false, FieldIndex = 11)]
        public string title { get; set; }

        /// <summary>
        /// Price, Product_Rev, ProductOwed and ShippingOwed are required. Shipping_Cost and the
        /// commission, fee and tax columns may be empty.
        /// </summary>
        [CsvColumn(Name = "Price", CanBeNull = false, FieldIndex = 12)]
        public string price { get; set; }

        [CsvColumn(Name = "Product_Rev", CanBeNull = false, FieldIndex = 13)]
        public string productRev { get; set; }

        [CsvColumn(Name = "Shipping_Cost", CanBeNull = true, FieldIndex = 14)]
        public string shippingCost { get; set; }

        [CsvColumn(Name = "ProductOwed", CanBeNull = false, FieldIndex = 15)]
        public string productOwed { get; set; }

        [CsvColumn(Name = "ShippingOwed", CanBeNull = false, FieldIndex = 16)]
        public string shippingOwed { get; set; }

        [CsvColumn(Name = "Commission", CanBeNull = true, FieldIndex = 17)]
        public string commission { get; set; }

        [CsvColumn(Name = "ShippingFee", CanBeNull = true, FieldIndex = 18)]
        public string shippingFee { get; set; }

        [CsvColumn(Name = "PerItemFee", CanBeNull = true, FieldIndex = 19)]
        public string perItemFee { get; set; }

        [CsvColumn(Name = "Tax_Cost", CanBeNull = true, FieldIndex = 20)]
        public string taxCost { get; set; }

        /// <summary>
        /// All billing, email and ship-to columns accept empty values, so a row without address
        /// data still reads.
        /// </summary>
        [CsvColumn(Name = "Bill_To_Company", CanBeNull = true, FieldIndex = 21)]
        public string billToCompany { get; set; }

        [CsvColumn(Name = "Bill_To_Phone", CanBeNull = true, FieldIndex = 22)]
        public string billToPhone { get; set; }

        [CsvColumn(Name = "Bill_To_Fname", CanBeNull = true, FieldIndex = 23)]
        public string billToFirstName { get; set; }

        [CsvColumn(Name = "Bill_To_Lname", CanBeNull = true, FieldIndex = 24)]
        public string billToLastName { get; set; }

        [CsvColumn(Name = "Email", CanBeNull = true, FieldIndex = 25)]
        public string email { get; set; }

        [CsvColumn(Name = "Ship_To_Name", CanBeNull = true, FieldIndex = 26)]
        public string shipToName { get; set; }

        [CsvColumn(Name = "Ship_To_Company", CanBeNull = true, FieldIndex = 27)]
        public string shipToCompany { get; set; }

        [CsvColumn(Name = "Ship_To_Street1", CanBeNull = true, FieldIndex = 28)]
        public string shipToStreet1 { get; set; }

        [CsvColumn(Name = "Ship_To_Street2", CanBeNull = true, FieldIndex = 29)]
        public string shipToStreet2 { get; set; }

        [CsvColumn(Name = "Ship_To_City", CanBeNull = true, FieldIndex = 30)]
        public string shipToCity { get; set; }

        [CsvColumn(Name = "Ship_To_State", CanBeNull = true, FieldIndex = 31)]
        public string shipToState { get; set; }

        [CsvColumn(Name = "Ship_To_Zip", CanBeNull = true, FieldIndex = 32)]
        public string shipToZip { get; set; }

        [CsvColumn(Name = "ShippingMethodId", CanBeNull = true, FieldIndex = 33)]
        public string shippingMethodId { get; set; }

        [CsvColumn(Name = "ProcessingError", CanBeNull = true, FieldIndex = 34)]
        public string processingError { get; set; }
        
        /// <summary>
        /// Builds a new description object on every access, so a caller that changes one instance
        /// does not alter the settings seen by others.
        /// </summary>
        public static CsvFileDescription FileDescription
        {
            get
            {
                // MaximumNbrExceptions = -1 removes the cap on how many row errors are collected,
                // so the whole file is read before they are reported together.
                // EnforceCsvColumnAttribute = false lets public members without a CsvColumn
                // attribute take part in mapping too.
                return new CsvFileDescription
                {
                    SeparatorChar = '\t',
                    FirstLineHasColumnNames = true,
                    EnforceCsvColumnAttribute = false,
                    MaximumNbrExceptions = -1
                };
            }
        }
    }
}
