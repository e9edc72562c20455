/*
 * Imports Rakuten open-order files into the database as RakutenOrder records with their order
 * lines, reading either a local file or every .txt file in an FTP directory. DoWork reads the
 * sales channel id from the task parameters and fills the base feed properties, then CheckForFiles
 * picks the files. For each file that passes FileIsReadyToBeProcessed it calls ProcessFile, oldest
 * listing date first. ProcessFile parses the CSV with LINQtoCSV, groups rows into receipts and
 * saves each receipt not already stored. It deletes the file from the FTP server unless the run
 * failed, then sets TaskStatus. FileToDownload, salesChannelId and lockForAutomatedOrderProcessing
 * are shared between these steps, and a second, tab-splitting parser maps the same 33 columns by
 * position.
 */
using LINQtoCSV;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Calvino.EnterpriseLibrary;
using VaultDataLayer.Models;
using VaultDbModel;
using VaultProcessor.Feeds.BLL;
using VaultProcessor.Feeds.FileDefinitions;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using VaultProcessor.BLL;

namespace VaultProcessor.Feeds.BLL
{
    /// <summary>
    /// Builds on BaseFeed, which supplies the FTP settings, FileToDownload, FileCsvFullPath,
    /// TaskParams, TaskStatus and the ReportStatus, FileIsReadyToBeProcessed and FileCleanup
    /// members used throughout.
    /// </summary>
    class RakutenGetOrders : BaseFeed
    {
        /// <summary>
        /// Key searched for in TaskParams by PopulateRakutenProperties; string.Equals makes the
        /// match exact and case-sensitive.
        /// </summary>
        const string PARAM_SALESCHANNEL_ID = "SalesChannelId";
        #region Fields
        /// <summary>
        /// Kept as text and converted with Convert.ToInt32 at each use: a null value converts to 0
        /// and non-numeric text throws FormatException, which outside the sales-channel lookup
        /// fails the whole file.
        /// </summary>
        private string salesChannelId { get; set; }
        private string ftpServerUri
        {
            get
            {
                return "ftp://" + FtpUrl + FtpFilePath;
            }
        }
        string fileToProcess;

        /// <summary>
        /// Set once per file in ProcessRakutenCsvFile and copied into LockedForAutomatedProcessing
        /// of each order created from that file; true only when the configured sales channel id
        /// matches a stored sales channel.
        /// </summary>
        bool lockForAutomatedOrderProcessing { get; set; }
        #endregion

        #region Constructor
        public RakutenGetOrders()
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method gets called when a local file or a FTP file is read to be processed.        
        /// It will validate the CSV file and convert it into a database model and save it into the database.
        /// </summary>
        public override void ProcessFile()
        {
            var newTaskStatus = FeedTaskStatus.Unkown;
            // ProcessRakutenCsvFile resolves Unkown in its finally block, so the result here is
            // Failed, Completed or CompletedWithErrors.
            newTaskStatus = ProcessRakutenCsvFile();
            // A Failed file stays on the server and is listed again on the next run.
            // CompletedWithErrors is deleted too, so receipts whose save failed are not retried
            // from this file.
            if (newTaskStatus == FeedTaskStatus.Completed || newTaskStatus == FeedTaskStatus.CompletedWithErrors)
            {
                //Success all orders processed; Delete file from server.
                DeleteFileFromServer();
            }

            // Set after the delete attempt; DeleteFileFromServer only emails on failure, so a
            // failed delete leaves this status unchanged.
            TaskStatus = newTaskStatus;

            // Runs for every outcome, including Failed.
            FileCleanup();
        }

        /// <summary>
        /// Order matters: salesChannelId must be read before any file is processed, because every
        /// order built reads it and the sales-channel lookup depends on it.
        /// </summary>
        public override void DoWork()
        {
            PopulateRakutenProperties();

            PopulateFeedProperties();

            CheckForFiles();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Reads FileCsvFullPath with LINQtoCSV, maps each row to a RakutenGetOrderRecord, groups
        /// rows into receipts and builds and saves a new RakutenOrder with its lines for each
        /// receipt not found by GetRakutenOrder. A per-receipt save failure or a sales-channel
        /// lookup failure only marks hasRecordErrors, giving CompletedWithErrors. Any other
        /// exception, including a bad number or date in any row, ends the loop with Failed;
        /// receipts saved before it stay saved.
        /// </summary>
        private FeedTaskStatus ProcessRakutenCsvFile()
        {
            var newTaskStatus = FeedTaskStatus.Unkown;
            var rakutenOrderRecords = new List<RakutenGetOrderRecord>();
            var hasRecordErrors = false;

            try
            {
                var desc = CsvRakutenOpenOrdersFile.FileDescription;
                CsvContext cc = new CsvContext();
                IEnumerable<CsvRakutenOpenOrdersFile> fileRecords = cc.Read<CsvRakutenOpenOrdersFile>(FileCsvFullPath, desc);
                // Count() enumerates the parsed rows before any order is built, so data errors
                // that LINQtoCSV reports as AggregatedException reach the catch below before
                // anything is written.
                TotalRecords = fileRecords.Count();
                ReportStatus(0,String.Concat("Processing ", TotalRecords, " total orders from file ", FileToDownload));

                // Reset for each file because the field outlives a single call while CheckForFiles
                // loops over several files.
                lockForAutomatedOrderProcessing = false;
                // Skips the lookup for an empty file; the flag then stays false, which has no
                // effect since no orders are built.
                if (TotalRecords > 0)
                {
                    //check if we need to automate order processing
                    try
                    {
                        using (var adminRepo = new AdminRepository())
                        {
                            var paramSalesChannelId = Convert.ToInt32(salesChannelId);
                            // SingleOrDefault gives null when no channel has this id (flag stays
                            // false) and throws when more than one does, which the catch below
                            // turns into an email and CompletedWithErrors.
                            var salesChannel = adminRepo.GetSalesChannels().Where(s => s.SalesChannelId == paramSalesChannelId).SingleOrDefault();
                            if (salesChannel != null)
                            {
                                lockForAutomatedOrderProcessing = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Import continues after this error, with every new order of the file left
                        // unlocked.
                        Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.ProcessRakutenFile", "An error occured while trying to get SalesChannel " + salesChannelId);
                        hasRecordErrors = true;
                    }

                }
                

                // Copies the file's strings unchanged into the working record; numbers and dates
                // stay text until an order is built.
                foreach (var rec in fileRecords)
                {                    
                    var recordLine = new RakutenGetOrderRecord();
                    recordLine.MerchantShopperNumber = rec.sellerShopperNumber;
                    recordLine.ReceiptId = rec.receiptId;
                    recordLine.ReceiptItemId = rec.receiptItemId;
                    recordLine.ListingId = rec.listingId;
                    recordLine.DateEntered = rec.dateEntered;
                    recordLine.Sku = rec.sku;
                    recordLine.ReferenceId = rec.referenceId;
                    recordLine.Quantity = rec.quantity;
                    recordLine.QtyShipped = rec.qtyShipped;
                    recordLine.QtyCancelled = rec.qtyCancelled;
                    recordLine.Title = rec.title;
                    recordLine.Price = rec.price;
                    recordLine.ProductRev = rec.productRev;
                    recordLine.ShippingCost = rec.shippingCost;
                    recordLine.ProductOwed = rec.productOwed;
                    recordLine.ShippingOwed = rec.shippingOwed;
                    recordLine.Commission = rec.commission;
                    recordLine.ShippingFee = rec.shippingFee;
                    recordLine.PerItemFee = rec.perItemFee;
                    // Empty tax becomes null because Convert.ToDecimal(null) returns 0 while
                    // Convert.ToDecimal("") throws FormatException; the per-line tax conversions
                    // below rely on this.
                    recordLine.TaxCost = !String.IsNullOrEmpty(rec.taxCost) ? rec.taxCost : null;
                    recordLine.BillToCompany = rec.billToCompany;
                    recordLine.BillToPhone = rec.billToPhone;
                    recordLine.BillToFName = rec.billToFirstName;
                    recordLine.BillToLName = rec.billToLastName;
                    recordLine.Email = rec.email;
                    recordLine.ShipToName = rec.shipToName;
                    recordLine.ShipCompanyName = rec.shipToCompany;
                    recordLine.ShipToStreet1 = rec.shipToStreet1;
                    // Normalising empty to null keeps the grouping key below consistent for rows
                    // without a second street line.
                    recordLine.ShipToStreet2 = !String.IsNullOrEmpty(rec.shipToStreet2) ? rec.shipToStreet2 : null;
                    recordLine.ShipToCity = rec.shipToCity;
                    recordLine.ShipToState = rec.shipToState;
                    recordLine.ShipToZip = rec.shipToZip;
                    recordLine.ShippingMethodId = rec.shippingMethodId;

                    rakutenOrderRecords.Add(recordLine);
                }

                // Groups on the receipt id together with every header field, so rows of one
                // receipt that differ in any of them (say, a different ShipToZip) form separate
                // groups. GroupBy keeps the order in which keys first appear. Example: rows for
                // receipts 100, 101, 100 with identical headers give two groups, receipt 100 with
                // two OrderLines first. After the first group for a receipt is saved, a later
                // group with the same ReceiptId finds it in GetRakutenOrder and is passed over.
                var receipts = rakutenOrderRecords.GroupBy(q => new { q.MerchantShopperNumber, q.ReceiptId, q.DateEntered, q.BillToCompany, q.BillToPhone, BillToFirstName = q.BillToFName, BillToLastName = q.BillToLName, BuyerEmail = q.Email, q.ShipToName, ShipToCompanyName = q.ShipCompanyName, ShipToAddressLine1 = q.ShipToStreet1, ShipToAddressLine2 = q.ShipToStreet2, q.ShipToCity, q.ShipToState, q.ShipToZip, q.ShippingMethodId }).Select(g => new
                {
                    g.Key.MerchantShopperNumber,
                    g.Key.ReceiptId,
                    g.Key.DateEntered,
                    g.Key.BillToCompany,
                    g.Key.BillToPhone,
                    g.Key.BillToFirstName,
                    g.Key.BillToLastName,
                    g.Key.BuyerEmail,
                    g.Key.ShipToName,
                    g.Key.ShipToCompanyName,
                    g.Key.ShipToAddressLine1,
                    g.Key.ShipToAddressLine2,
                    g.Key.ShipToCity,
                    g.Key.ShipToState,
                    g.Key.ShipToZip,
                    g.Key.ShippingMethodId,
                    OrderLines = g.ToList()
                }).ToList();

                ReportStatus(0, "Processing " + receipts.Count().ToString() + " Rakuten Open Orders");

                int OrderProcessed = 0;
                foreach (var r in receipts)
                {
                    OrderProcessed++;
                    //Check if we have alredy imported this dbo.Order
                    VaultDbModel.RakutenOrder rakutenOrder = null;
                    // A short-lived repository just for the lookup; the save further down opens
                    // its own.
                    using (var orderRepo = new OrderRepository())
                    {
                        rakutenOrder = orderRepo.GetRakutenOrder(r.ReceiptId);
                    }
                    // Only receipts missing from the database are built and saved; a receipt that
                    // already exists is left as stored, and its rows in this file change nothing.
                    if(rakutenOrder == null)
                    {
                        rakutenOrder = new VaultDbModel.RakutenOrder();
                        // Added marks the order as new for InsertOrUpdateRakutenOrder; it also
                        // means the Modified branch below never runs for this object.
                        rakutenOrder.ObjectState = ObjectState.Added;
                        rakutenOrder.CreateDate = DateTime.Now;
                        rakutenOrder.ModifyDate = DateTime.Now;
                        // Convert.ToInt32 throws FormatException on non-numeric or empty text,
                        // which the outer catch turns into Failed for the whole file.
                        rakutenOrder.MerchantShopperNumber = Convert.ToInt32(r.MerchantShopperNumber);
                        rakutenOrder.RakutenOrderId = r.ReceiptId;
                        rakutenOrder.OrderStatus = "Open";
                        rakutenOrder.LockedForAutomatedProcessing = lockForAutomatedOrderProcessing;

                        // Because the order was just constructed, each comparison below is against
                        // its default values, so each field that differs from the default is
                        // assigned.
                        bool updated = false;
                        // Convert.ToDateTime parses with the current culture; empty or unparseable
                        // text throws and fails the file.
                        if (rakutenOrder.DateEntered != Convert.ToDateTime(r.DateEntered))
                        {
                            rakutenOrder.DateEntered = Convert.ToDateTime(r.DateEntered);
                            updated = true;
                        }
                        if (rakutenOrder.BillToCompany != r.BillToCompany.ToStringForDatabase())
                        {
                            rakutenOrder.BillToCompany = r.BillToCompany.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToPhone != r.BillToPhone.ToStringForDatabase())
                        {
                            rakutenOrder.BillToPhone = r.BillToPhone.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToFirstName != r.BillToFirstName.ToStringForDatabase())
                        {
                            rakutenOrder.BillToFirstName = r.BillToFirstName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToLastName != r.BillToLastName.ToStringForDatabase())
                        {
                            rakutenOrder.BillToLastName = r.BillToLastName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BuyerEmail != r.BuyerEmail.ToString())
                        {
                            rakutenOrder.BuyerEmail = r.BuyerEmail.ToString();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToName != r.ShipToName.ToStringForDatabase())
                        {
                            rakutenOrder.ShipToName = r.ShipToName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToCompanyName != r.ShipToCompanyName.ToStringForDatabase())
                        {
                            rakutenOrder.ShipToCompanyName = r.ShipToCompanyName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToAddressLine1 != r.ShipToAddressLine1.ToStringForDatabase())
                        {
                            rakutenOrder.ShipToAddressLine1 = r.ShipToAddressLine1.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToAddressLine2 != r.ShipToAddressLine2.ToStringForDatabase())
                        {
                            rakutenOrder.ShipToAddressLine2 = r.ShipToAddressLine2.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToCity != r.ShipToCity)
                        {
                            rakutenOrder.ShipToCity = r.ShipToCity;
                            updated = true;
                        }
                        if (rakutenOrder.ShipToState != r.ShipToState)
                        {
                            rakutenOrder.ShipToState = r.ShipToState;
                            updated = true;
                        }
                        if (rakutenOrder.ShipToZip != r.ShipToZip)
                        {
                            rakutenOrder.ShipToZip = r.ShipToZip;
                            updated = true;
                        }
                        // An empty shipping method gives FormatException or, if
                        // ToStringForDatabase returns null, 0 from Convert.ToInt32.
                        if (rakutenOrder.ShippingMethodId != Convert.ToInt32(r.ShippingMethodId.ToStringForDatabase()))
                        {
                            rakutenOrder.ShippingMethodId = Convert.ToInt32(r.ShippingMethodId.ToStringForDatabase());
                            updated = true;
                        }

                        //Calculate Dollar Amounts
                        var subTotal = new Decimal();
                        var shippingTotal = new Decimal();
                        var perUnitFee = new Decimal();
                        var taxTotal = new Decimal();
                        var orderTotal = new Decimal();

                        // Each sum treats empty or null text as 0. Example: ProductRev "10.00" and
                        // "5.50", ShippingCost "3.00" and "", TaxCost "0.80" and null give
                        // subTotal 15.50, shippingTotal 3.00 and taxTotal 0.80.
                        subTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.ProductRev) ? 0 : Convert.ToDecimal(l.ProductRev));
                        shippingTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.ShippingCost) ? 0 : Convert.ToDecimal(l.ShippingCost));
                        perUnitFee = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.PerItemFee) ? 0 : Convert.ToDecimal(l.PerItemFee));
                        taxTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.TaxCost) ? 0 : Convert.ToDecimal(l.TaxCost));
                        // Continuing the example, orderTotal = 15.50 + 3.00 + 0.80 = 19.30;
                        // per-item fees, commission and shipping fees do not enter this total.
                        orderTotal = subTotal + shippingTotal + taxTotal;

                        if (rakutenOrder.SubTotal != subTotal)
                        {
                            rakutenOrder.SubTotal = subTotal;
                            updated = true;
                        }
                        if (rakutenOrder.TaxTotal != taxTotal)
                        {
                            rakutenOrder.TaxTotal = taxTotal;
                            updated = true;
                        }
                        if (rakutenOrder.ShippingTotal != shippingTotal)
                        {
                            rakutenOrder.ShippingTotal = shippingTotal;
                            updated = true;
                        }
                        if (rakutenOrder.OrderTotal != orderTotal)
                        {
                            rakutenOrder.OrderTotal = orderTotal;
                            updated = true;
                        }
                        
                        // Every order from the file takes the configured channel; a null
                        // salesChannelId gives 0 here.
                        if (rakutenOrder.SalesChannelId != Convert.ToInt32(salesChannelId))
                        {
                            rakutenOrder.SalesChannelId = Convert.ToInt32(salesChannelId);
                            updated = true;
                        }

                        // For a new order the state stays Added, so ModifyDate keeps the time set
                        // at creation.
                        if (updated)
                        {
                            if (rakutenOrder.ObjectState != ObjectState.Added)
                            {
                                rakutenOrder.ObjectState = ObjectState.Modified;
                                rakutenOrder.ModifyDate = DateTime.Now;
                            }

                        }

                        //line items
                        foreach (var l in r.OrderLines)
                        {
                            RakutenOrderLine rakutenOrderLine = null;
                            if (rakutenOrderLine == null)
                            {
                                rakutenOrderLine = new RakutenOrderLine();
                                rakutenOrderLine.ObjectState = ObjectState.Added;
                                rakutenOrderLine.CreateDate = DateTime.Now;
                                rakutenOrderLine.ModifyDate = DateTime.Now;
                                // Empty identifiers become null; non-numeric text throws
                                // FormatException and fails the file.
                                rakutenOrderLine.OrderItemId = !String.IsNullOrEmpty(l.ReceiptItemId) ? (int?)Convert.ToInt32(l.ReceiptItemId) : null;
                                rakutenOrderLine.Sku = !String.IsNullOrEmpty(l.Sku) ? (int?)Convert.ToInt32(l.Sku) : null;
                                rakutenOrderLine.ReferenceId = l.ReferenceId;
                                rakutenOrderLine.ListingId = !String.IsNullOrEmpty(l.ListingId) ? (int?)Convert.ToInt32(l.ListingId) : null;
                                rakutenOrder.RakutenOrderLines.Add(rakutenOrderLine);
                            }


                            var lineUpdated = false;
                            // Convert.ToInt32 gives 0 for a null quantity and throws on empty
                            // text.
                            if (rakutenOrderLine.Quantity != Convert.ToInt32(l.Quantity))
                            {
                                rakutenOrderLine.Quantity = Convert.ToInt32(l.Quantity);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.QtyShipped != Convert.ToInt32(l.QtyShipped))
                            {
                                rakutenOrderLine.QtyShipped = Convert.ToInt32(l.QtyShipped);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.QtyCancelled != Convert.ToInt32(l.QtyCancelled))
                            {
                                rakutenOrderLine.QtyCancelled = Convert.ToInt32(l.QtyCancelled);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.Title != l.Title.ToStringForDatabase())
                            {
                                rakutenOrderLine.Title = l.Title.ToStringForDatabase();
                                lineUpdated = true;
                            }
                            // ProductOwed is stored with tax included. Example: ProductOwed
                            // "18.00" and TaxCost "1.44" give 19.44; a null TaxCost adds 0. The
                            // tab parser below stores ProductOwed without tax.
                            var productTotal = Convert.ToDecimal(l.ProductOwed) + Convert.ToDecimal(l.TaxCost);
                            if (rakutenOrderLine.Price != Convert.ToDecimal(l.Price))
                            {
                                rakutenOrderLine.Price = Convert.ToDecimal(l.Price);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ProductRev != Convert.ToDecimal(l.ProductRev))
                            {
                                rakutenOrderLine.ProductRev = Convert.ToDecimal(l.ProductRev);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingCost != Convert.ToDecimal(l.ShippingCost))
                            {
                                rakutenOrderLine.ShippingCost = Convert.ToDecimal(l.ShippingCost);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ProductOwed != productTotal)
                            {
                                rakutenOrderLine.ProductOwed = productTotal;
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingOwed != Convert.ToDecimal(l.ShippingOwed))
                            {
                                rakutenOrderLine.ShippingOwed = Convert.ToDecimal(l.ShippingOwed);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.Commission != Convert.ToDecimal(l.Commission))
                            {
                                rakutenOrderLine.Commission = Convert.ToDecimal(l.Commission);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingFee != Convert.ToDecimal(l.ShippingFee))
                            {
                                rakutenOrderLine.ShippingFee = Convert.ToDecimal(l.ShippingFee);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.PerItemFee != Convert.ToDecimal(l.PerItemFee))
                            {
                                rakutenOrderLine.PerItemFee = Convert.ToDecimal(l.PerItemFee);
                                lineUpdated = true;
                            }
                            // TaxCost was set to null for empty text at mapping time, so an
                            // untaxed line converts to 0 here.
                            if (rakutenOrderLine.TaxCost != Convert.ToDecimal(l.TaxCost))
                            {
                                rakutenOrderLine.TaxCost = Convert.ToDecimal(l.TaxCost);
                                lineUpdated = true;
                            }

                            if (lineUpdated)
                            {
                                if(rakutenOrderLine.ObjectState != ObjectState.Added)
                                {
                                    rakutenOrderLine.ObjectState = ObjectState.Modified;
                                    rakutenOrderLine.ModifyDate = DateTime.Now;
                                }

                            }
                        
                        }

                        // Each receipt is saved on its own, so one failed save loses only that
                        // receipt; it is emailed, the loop continues and the file ends
                        // CompletedWithErrors.
                        try
                        {
                            using (var orderRepo = new OrderRepository())
                            {
                                orderRepo.InsertOrUpdateRakutenOrder(rakutenOrder);

                            }
                        }
                        catch (Exception ex)
                        {
                            Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.ProcessRakutenFile", "An error occured while trying to Save RakutenOrder " + r.ReceiptId);
                            hasRecordErrors = true;
                        }
                    }
                }
                
            }
            catch(AggregatedException ex)
            {
                var typeName = ex.Data["TypeName"].ToString();
                var fileName = ex.Data["FileName"].ToString();
                var errorsList = string.Empty;
                var aggregatedExceptionList = (List<Exception>)ex.Data["InnerExceptionsList"];

                ReportStatus(0, "File failed to parse due to the following data issues: ");

                // errorsList accumulates, so each status line repeats the errors before it: with
                // errors A and B the reports are "Error: A<br />" and then "Error: A<br />B<br
                // />".
                foreach (var aggEx in aggregatedExceptionList)
                {
                    errorsList = errorsList + GlobalMethods.FormatErrorMessage(aggEx) + "<br />";
                    ReportStatus(0, "Error: " + errorsList);
                }

                // The email carries the full accumulated list; Failed keeps the file on the
                // server.
                GlobalMethods.SendEmail(ex, TaskDescription + " - ProcessRakutenFile", "An error occurred while reading the file. " + errorsList);
                newTaskStatus = FeedTaskStatus.Failed;
            }
            catch (Exception exm)
            {
                GlobalMethods.SendEmail(exm, TaskDescription + " - ProcessRakutenFile", "An error occurred while proessing the file.");

                ReportStatus(0, "Error: " + GlobalMethods.FormatErrorMessage(exm));
                newTaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Only the catch blocks set Failed, so a run with no exception ends here as
                // Completed or, if a lookup or save failed, CompletedWithErrors.
                if (newTaskStatus == FeedTaskStatus.Unkown)
                {
                    if (hasRecordErrors)
                    {
                        newTaskStatus = FeedTaskStatus.CompletedWithErrors;
                    }
                    else
                    {
                        newTaskStatus = FeedTaskStatus.Completed;
                    }
                }

            }
            return newTaskStatus;
        }
        /// <summary>
        /// Parses the same file as tab-separated text, mapping columns 0 to 32 by position, and
        /// skips the first row as a header. Grouping, totals and order building match the CSV path
        /// except that ship-to fields go through ToStringNoDiacritics, ProductOwed is stored
        /// without tax, LockedForAutomatedProcessing is not set and save failures don't change the
        /// status. The result is Failed only for an exception outside the per-receipt save,
        /// otherwise Completed.
        /// </summary>
        private FeedTaskStatus ProcessRakutenFile()
        {
            var newTaskStatus = FeedTaskStatus.Unkown;
            ReportStatus(0, "Processing file " + FileToDownload);
            try
            {
                // The query is deferred: rows are split and mapped while the loop below enumerates
                // them, and a row with fewer than 33 fields throws IndexOutOfRangeException at
                // that point.
                var records = File.ReadAllLines(FileCsvFullPath).Select
                    (line => new
                    {
                        Line = line,
                        Record = line.Split('\t')
                    })
                    .Select
                    (
                    a => new RakutenGetOrderRecord
                    {
                        MerchantShopperNumber = a.Record[0].Trim(),
                        ReceiptId = a.Record[1].Trim(),
                        ReceiptItemId = a.Record[2].Trim(),
                        ListingId = a.Record[3].Trim(),
                        DateEntered = a.Record[4].Trim(),
                        Sku = a.Record[5].Trim(),
                        ReferenceId = a.Record[6].Trim(),
                        Quantity = a.Record[7].Trim(),
                        QtyShipped = a.Record[8].Trim(),
                        QtyCancelled = a.Record[9].Trim(),
                        Title = a.Record[10].Trim(),
                        Price = a.Record[11].Trim(),
                        ProductRev = a.Record[12].Trim(),
                        ShippingCost = a.Record[13].Trim(),
                        ProductOwed = a.Record[14].Trim(),
                        ShippingOwed = a.Record[15].Trim(),
                        Commission = a.Record[16].Trim(),
                        ShippingFee = a.Record[17].Trim(),
                        PerItemFee = a.Record[18].Trim(),
                        TaxCost = !String.IsNullOrEmpty(a.Record[19].Trim()) ? a.Record[19].Trim() : null,
                        BillToCompany = a.Record[20].Trim(),
                        BillToPhone = a.Record[21].Trim(),
                        BillToFName = a.Record[22].Trim(),
                        BillToLName = a.Record[23].Trim(),
                        Email = a.Record[24].Trim(),
                        ShipToName = a.Record[25].Trim(),
                        ShipCompanyName = a.Record[26].Trim(),
                        ShipToStreet1 = a.Record[27].Trim(),
                        ShipToStreet2 = a.Record[28].Trim(),
                        ShipToCity = a.Record[29].Trim(),
                        ShipToState = a.Record[30].Trim(),
                        ShipToZip = a.Record[31].Trim(),
                        ShippingMethodId = a.Record[32].Trim()
                    });

                var rakutenOrderRecords = new List<RakutenGetOrderRecord>();
                try
                {
                    //First row is the header
                    var counter = 0;
                    // The first enumerated row is the header and is dropped. An exception while
                    // enumerating is caught below, ending collection with the rows gathered so
                    // far.
                    foreach (var record in records)
                    {
                        counter++;
                        if (counter > 1)
                        {
                            //Skip first record
                            rakutenOrderRecords.Add(record);
                        }

                    }
                }
                catch (Exception)
                {
                }

                // Same grouping as the CSV path: one group per receipt id and distinct set of
                // header values.
                var receipts = rakutenOrderRecords.GroupBy(q => new { q.MerchantShopperNumber, q.ReceiptId, q.DateEntered, q.BillToCompany, q.BillToPhone, BillToFirstName = q.BillToFName, BillToLastName = q.BillToLName, BuyerEmail = q.Email, q.ShipToName, ShipToCompanyName = q.ShipCompanyName, ShipToAddressLine1 = q.ShipToStreet1, ShipToAddressLine2 = q.ShipToStreet2, q.ShipToCity, q.ShipToState, q.ShipToZip, q.ShippingMethodId }).Select(g => new
                {
                    g.Key.MerchantShopperNumber,
                    g.Key.ReceiptId,
                    g.Key.DateEntered,
                    g.Key.BillToCompany,
                    g.Key.BillToPhone,
                    g.Key.BillToFirstName,
                    g.Key.BillToLastName,
                    g.Key.BuyerEmail,
                    g.Key.ShipToName,
                    g.Key.ShipToCompanyName,
                    g.Key.ShipToAddressLine1,
                    g.Key.ShipToAddressLine2,
                    g.Key.ShipToCity,
                    g.Key.ShipToState,
                    g.Key.ShipToZip,
                    g.Key.ShippingMethodId,
                    OrderLines = g.ToList()
                }).ToList();

                ReportStatus(0, "Processing " + receipts.Count().ToString() + " Rakuten Open Orders");

                int OrderProcessed = 0;
                foreach (var r in receipts)
                {
                    OrderProcessed++;
                    //Check if we have alredy imported this dbo.Order
                    VaultDbModel.RakutenOrder rakutenOrder = null;
                    using (var orderRepo = new OrderRepository())
                    {
                        rakutenOrder = orderRepo.GetRakutenOrder(r.ReceiptId);
                    }
                    // As in the CSV path, only receipts not yet stored are built and saved.
                    if (rakutenOrder == null)
                    {
                        rakutenOrder = new VaultDbModel.RakutenOrder();
                        rakutenOrder.ObjectState = ObjectState.Added;
                        rakutenOrder.CreateDate = DateTime.Now;
                        rakutenOrder.ModifyDate = DateTime.Now;
                        rakutenOrder.MerchantShopperNumber = Convert.ToInt32(r.MerchantShopperNumber);
                        rakutenOrder.RakutenOrderId = r.ReceiptId;
                        // The automated-processing lock is not assigned here, so new orders keep
                        // the entity's default.
                        rakutenOrder.OrderStatus = "Open";

                        bool updated = false;
                        if (rakutenOrder.DateEntered != Convert.ToDateTime(r.DateEntered))
                        {
                            rakutenOrder.DateEntered = Convert.ToDateTime(r.DateEntered);
                            updated = true;
                        }
                        if (rakutenOrder.BillToCompany != r.BillToCompany.ToStringForDatabase())
                        {
                            rakutenOrder.BillToCompany = r.BillToCompany.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToPhone != r.BillToPhone.ToStringForDatabase())
                        {
                            rakutenOrder.BillToPhone = r.BillToPhone.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToFirstName != r.BillToFirstName.ToStringForDatabase())
                        {
                            rakutenOrder.BillToFirstName = r.BillToFirstName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BillToLastName != r.BillToLastName.ToStringForDatabase())
                        {
                            rakutenOrder.BillToLastName = r.BillToLastName.ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.BuyerEmail != r.BuyerEmail.ToString())
                        {
                            rakutenOrder.BuyerEmail = r.BuyerEmail.ToString();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToName != r.ShipToName.ToStringNoDiacritics())
                        {
                            rakutenOrder.ShipToName = r.ShipToName.ToStringNoDiacritics();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToCompanyName != r.ShipToCompanyName.ToStringNoDiacritics().ToStringForDatabase())
                        {
                            rakutenOrder.ShipToCompanyName = r.ShipToCompanyName.ToStringNoDiacritics().ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToAddressLine1 != r.ShipToAddressLine1.ToStringNoDiacritics())
                        {
                            rakutenOrder.ShipToAddressLine1 = r.ShipToAddressLine1.ToStringNoDiacritics();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToAddressLine2 != r.ShipToAddressLine2.ToStringNoDiacritics().ToStringForDatabase())
                        {
                            rakutenOrder.ShipToAddressLine2 = r.ShipToAddressLine2.ToStringNoDiacritics().ToStringForDatabase();
                            updated = true;
                        }
                        if (rakutenOrder.ShipToCity != r.ShipToCity)
                        {
                            rakutenOrder.ShipToCity = r.ShipToCity;
                            updated = true;
                        }
                        if (rakutenOrder.ShipToState != r.ShipToState)
                        {
                            rakutenOrder.ShipToState = r.ShipToState;
                            updated = true;
                        }
                        if (rakutenOrder.ShipToZip != r.ShipToZip)
                        {
                            rakutenOrder.ShipToZip = r.ShipToZip;
                            updated = true;
                        }
                        if (rakutenOrder.ShippingMethodId != Convert.ToInt32(r.ShippingMethodId.ToStringForDatabase()))
                        {
                            rakutenOrder.ShippingMethodId = Convert.ToInt32(r.ShippingMethodId.ToStringForDatabase());
                            updated = true;
                        }

                        //Calculate Dollar Amounts
                        var subTotal = new Decimal();
                        var shippingTotal = new Decimal();
                        var perUnitFee = new Decimal();
                        var taxTotal = new Decimal();
                        var orderTotal = new Decimal();

                        // Same totals as the CSV path, with empty or null values counted as 0.
                        subTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.ProductRev) ? 0 : Convert.ToDecimal(l.ProductRev));
                        shippingTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.ShippingCost) ? 0 : Convert.ToDecimal(l.ShippingCost));
                        perUnitFee = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.PerItemFee) ? 0 : Convert.ToDecimal(l.PerItemFee));
                        taxTotal = r.OrderLines.Sum(l => String.IsNullOrEmpty(l.TaxCost) ? 0 : Convert.ToDecimal(l.TaxCost));
                        orderTotal = subTotal + shippingTotal + taxTotal;

                        if (rakutenOrder.SubTotal != subTotal)
                        {
                            rakutenOrder.SubTotal = subTotal;
                            updated = true;
                        }
                        if (rakutenOrder.TaxTotal != taxTotal)
                        {
                            rakutenOrder.TaxTotal = taxTotal;
                            updated = true;
                        }
                        if (rakutenOrder.ShippingTotal != shippingTotal)
                        {
                            rakutenOrder.ShippingTotal = shippingTotal;
                            updated = true;
                        }
                        if (rakutenOrder.OrderTotal != orderTotal)
                        {
                            rakutenOrder.OrderTotal = orderTotal;
                            updated = true;
                        }

                        if (rakutenOrder.SalesChannelId != Convert.ToInt32(salesChannelId))
                        {
                            rakutenOrder.SalesChannelId = Convert.ToInt32(salesChannelId);
                            updated = true;
                        }

                        if (updated)
                        {
                            if (rakutenOrder.ObjectState != ObjectState.Added)
                            {
                                rakutenOrder.ObjectState = ObjectState.Modified;
                                rakutenOrder.ModifyDate = DateTime.Now;
                            }

                        }

                        // Every row becomes a new line on the order, saved together with it below.
                        foreach (var l in r.OrderLines)
                        {
                            RakutenOrderLine rakutenOrderLine = null;
                            if (rakutenOrderLine == null)
                            {
                                rakutenOrderLine = new RakutenOrderLine();
                                rakutenOrderLine.ObjectState = ObjectState.Added;
                                rakutenOrderLine.CreateDate = DateTime.Now;
                                rakutenOrderLine.ModifyDate = DateTime.Now;
                                rakutenOrderLine.OrderItemId = !String.IsNullOrEmpty(l.ReceiptItemId) ? (int?)Convert.ToInt32(l.ReceiptItemId) : null;
                                rakutenOrderLine.Sku = !String.IsNullOrEmpty(l.Sku) ? (int?)Convert.ToInt32(l.Sku) : null;
                                rakutenOrderLine.ReferenceId = l.ReferenceId;
                                rakutenOrderLine.ListingId = !String.IsNullOrEmpty(l.ListingId) ? (int?)Convert.ToInt32(l.ListingId) : null;
                                rakutenOrder.RakutenOrderLines.Add(rakutenOrderLine);
                            }

                            var lineUpdated = false;
                            if (rakutenOrderLine.Quantity != Convert.ToInt32(l.Quantity))
                            {
                                rakutenOrderLine.Quantity = Convert.ToInt32(l.Quantity);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.QtyShipped != Convert.ToInt32(l.QtyShipped))
                            {
                                rakutenOrderLine.QtyShipped = Convert.ToInt32(l.QtyShipped);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.QtyCancelled != Convert.ToInt32(l.QtyCancelled))
                            {
                                rakutenOrderLine.QtyCancelled = Convert.ToInt32(l.QtyCancelled);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.Title != l.Title.ToStringForDatabase())
                            {
                                rakutenOrderLine.Title = l.Title.ToStringForDatabase();
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.Price != Convert.ToDecimal(l.Price))
                            {
                                rakutenOrderLine.Price = Convert.ToDecimal(l.Price);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ProductRev != Convert.ToDecimal(l.ProductRev))
                            {
                                rakutenOrderLine.ProductRev = Convert.ToDecimal(l.ProductRev);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingCost != Convert.ToDecimal(l.ShippingCost))
                            {
                                rakutenOrderLine.ShippingCost = Convert.ToDecimal(l.ShippingCost);
                                lineUpdated = true;
                            }
                            // Stores ProductOwed as given in the file, without adding TaxCost.
                            if (rakutenOrderLine.ProductOwed != Convert.ToDecimal(l.ProductOwed))
                            {
                                rakutenOrderLine.ProductOwed = Convert.ToDecimal(l.ProductOwed);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingOwed != Convert.ToDecimal(l.ShippingOwed))
                            {
                                rakutenOrderLine.ShippingOwed = Convert.ToDecimal(l.ShippingOwed);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.Commission != Convert.ToDecimal(l.Commission))
                            {
                                rakutenOrderLine.Commission = Convert.ToDecimal(l.Commission);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.ShippingFee != Convert.ToDecimal(l.ShippingFee))
                            {
                                rakutenOrderLine.ShippingFee = Convert.ToDecimal(l.ShippingFee);
                                lineUpdated = true;
                            }
                            if (rakutenOrderLine.PerItemFee != Convert.ToDecimal(l.PerItemFee))
                            {
                                rakutenOrderLine.PerItemFee = Convert.ToDecimal(l.PerItemFee);
                                lineUpdated = true;
                            }
                            // Column 19 is turned into null when empty, so Convert.ToDecimal
                            // yields 0 for an untaxed line.
                            if (rakutenOrderLine.TaxCost != Convert.ToDecimal(l.TaxCost))
                            {
                                rakutenOrderLine.TaxCost = Convert.ToDecimal(l.TaxCost);
                                lineUpdated = true;
                            }

                            if (lineUpdated)
                            {
                                if (rakutenOrderLine.ObjectState != ObjectState.Added)
                                {
                                    rakutenOrderLine.ObjectState = ObjectState.Modified;
                                    rakutenOrderLine.ModifyDate = DateTime.Now;
                                }

                            }
                        }

                        // A failed save is only emailed; unlike the CSV path it doesn't lower the
                        // final status.
                        try
                        {
                            using (var orderRepo = new OrderRepository())
                            {
                                orderRepo.InsertOrUpdateRakutenOrder(rakutenOrder);

                            }
                        }
                        catch (Exception ex)
                        {
                            Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.ProcessRakutenFile", "An error occured while trying to Save RakutenOrder " + r.ReceiptId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including a bad number or date in a row, ends the file with
                // Failed.
                Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.ProcessRakutenFile", "An error occured while trying to Process file " + FileToDownload);
                newTaskStatus = FeedTaskStatus.Failed;
            }
            if (newTaskStatus == FeedTaskStatus.Unkown)
            {
                newTaskStatus = FeedTaskStatus.Completed;
            }
            return newTaskStatus;
        }
        /// <summary>
        /// Sends an FTP DELE for FileToDownload in the configured directory. Errors are emailed and
        /// swallowed, so the caller's status is unaffected and the file can appear again in the
        /// next listing. The request leaves FtpWebRequest in its default passive mode, while the
        /// listing in CheckForFiles sets UsePassive to false.
        /// </summary>
        private void DeleteFileFromServer()
        {
            ReportStatus(0, "Deleting the following file from FTP server: " + FileToDownload);
            try
            {
                FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(ftpServerUri + FileToDownload);
                request.Method = "DELE";
                request.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                request.GetResponse();
            }
            catch (Exception ex)
            {
                Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.DeleteFileFromServer", "An error occured while attempting to delete file from server.  FileName: " + FileToDownload);
            }
        }

        /// <summary>
        /// Chooses what to process: with UseLocalFiles it processes the current FileToDownload
        /// once, otherwise it lists the FTP directory and processes each .txt file oldest first.
        /// Each file sets TaskStatus through ProcessFile, so after several files TaskStatus
        /// reflects the last one processed; empty listings set Completed and listing errors set
        /// Failed.
        /// </summary>
        private void CheckForFiles()
        {
            fileToProcess = null;
            if (UseLocalFiles)
            {
                ReportStatus(0, "Processing local file.");

                // FileToDownload is used as already set, since this branch never assigns it.
                if (FileIsReadyToBeProcessed())
                {
                    ProcessFile();
                }
            }
            else
            {
                ReportStatus(0, "Checking FTP Server for files...");

                try
                {
                    // LIST returns one Unix-style long listing line per entry, which the pattern
                    // below takes apart.
                    FtpWebRequest req = (FtpWebRequest)WebRequest.Create(ftpServerUri);
                    req.Method = "LIST";
                    req.Credentials = new NetworkCredential(FtpUserId, FtpPassword);
                    req.UsePassive = false;
                    StringBuilder result = new StringBuilder();

                    using (WebResponse response = req.GetResponse())
                    {
                        using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        {
                            string line = reader.ReadLine();
                            while (line != null)
                            {
                                result.Append(line);
                                result.Append("\n");
                                line = reader.ReadLine();
                            }
                            // An empty listing ends the check as Completed without touching any
                            // file.
                            if (string.IsNullOrEmpty(result.ToString()))
                            {
                                ReportStatus(0, "No new files to download");
                                TaskStatus = FeedTaskStatus.Completed;

                            }
                            else
                            {
                                // Drops the final newline so the Split below doesn't yield an
                                // empty last entry.
                                result.Remove(result.ToString().LastIndexOf('\n'), 1);

                                string[] fileDetails = result.ToString().Split('\n');
                                // Fields in order: entry type, nine permission characters, link
                                // count, owner, group, size, three-letter month, day, time or
                                // year, then the name. Example: "-rw-r--r-- 1 ftp ftp 2048 Mar 05
                                // 14:30 orders.txt" gives month "Mar", day "05", timeyear "14:30"
                                // and filename "orders.txt".
                                const string r = @"^(?<dir>[\-ld])(?<permission>[\-rwx]{9})\s+(?<filecode>\d+)\s+(?<owner>\w+)\s+(?<group>\w+)\s+(?<size>\d+)\s+(?<month>\w{3})\s+(?<day>\d{1,2})\s+(?<timeyear>[\d:]{4,5})\s+(?<filename>(.*))$";
                                var files = new List<RakutenFile>();
                                foreach (string s in fileDetails)
                                {
                                    // Cleared for each listing line so no name is carried over
                                    // while the list is being built.
                                    FileToDownload = null;
                                    // A line that doesn't match yields empty groups, so fileName
                                    // is "" and the .txt test below skips it.
                                    var m = new Regex(r).Match(s);
                                    var dir = m.Groups["dir"].ToString();
                                    var per = m.Groups["permission"].ToString();
                                    var fileCode = m.Groups["filecode"].ToString();
                                    var owner = m.Groups["owner"].ToString();
                                    var group = m.Groups["group"].ToString();
                                    var size = m.Groups["size"].ToString();
                                    var month = m.Groups["month"].ToString();
                                    var timeYear = m.Groups["timeyear"].ToString();
                                    var day = m.Groups["day"].ToString();
                                    var fileName = m.Groups["filename"].ToString();

                                    // Contains matches ".txt" anywhere in the name, and the entry
                                    // type is not checked, so any entry whose name holds ".txt" is
                                    // included.
                                    if (fileName.Contains(".txt"))
                                    {
                                        //include this file record
                                        var fileDate = Convert.ToDateTime(month + "/" + day + "/" + (timeYear.Contains(":") ? DateTime.Now.Year + " " + timeYear : timeYear));
                                        var rakutenFile = new RakutenFile() { FileName = fileName, FileDate = fileDate };
                                        files.Add(rakutenFile);
                                    }
                                }
                                if (files.Any())
                                {
                                    // Cleared again before the loop so each iteration starts from
                                    // its own file name.
                                    FileToDownload = null;
                                    ReportStatus(0, files.Count().ToString() + " files to process.");
                                    //sort only the Rakuten Feeds by date
                                    foreach (var file in files.OrderBy(f => f.FileDate))
                                    {
                                        // FileToDownload must be set before
                                        // FileIsReadyToBeProcessed and ProcessFile, which both
                                        // work on the current file name, and DeleteFileFromServer
                                        // appends it to the URI.
                                        FileToDownload = file.FileName;
                                        if (FileIsReadyToBeProcessed())
                                        {
                                            // Each file gets its own status, delete attempt and
                                            // FileCleanup; a Failed file doesn't stop the
                                            // remaining files.
                                            ProcessFile();
                                        }
                                    }
                                }
                                else
                                {
                                    ReportStatus(0, "No new files to process.");
                                    TaskStatus = FeedTaskStatus.Completed;

                                }

                            }




                        }
                    }

                }
                catch (Exception ex)
                {
                    // Covers listing and date-parsing errors and anything escaping per-file
                    // processing; remaining files wait for the next run.
                    Email.SendErrorEmail(ex, "VaultProcessor", "RakutenGetOrders.CheckForFiles", "An error occured while trying to get files from FTP Server");
                    TaskStatus = FeedTaskStatus.Failed;
                }
            }
        }
        private DateTime? ParseFileDateTime(string fileDateTime)
        {
            return null;
        }


        private void DownloadRakutenFile()
        {


        }

        void PopulateRakutenProperties()
        {
            // Takes the first parameter whose key is exactly "SalesChannelId" and keeps its value
            // as text for later Convert.ToInt32 calls.
            salesChannelId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SALESCHANNEL_ID)).Value;
        }

        #endregion





    }
}
