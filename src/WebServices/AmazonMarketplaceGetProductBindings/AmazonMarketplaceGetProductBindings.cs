/*
 * Runs as a worker task that looks up product attributes for stored marketplace SKUs through the
 * Marketplace Web Service Products API and records them in the database. DoWork reads task
 * parameters, builds the service client and a one-entry marketplace id array, then
 * GetProductBindingsByMfgPartNo loads the SKU rows into the shared asinList field and sends them
 * in small batches through InvokeRetriable. ProcessAmazonProductBindings handles each response: it
 * stores error rows, can deactivate SKUs that keep failing, and finds or creates a binding row and
 * points the SKU's cross-reference at it. The errorOccured flag collects failures that do not stop
 * the run, and DoWork uses it to pick the final task status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;

using MarketplaceWebServiceProducts;
using MarketplaceWebServiceProducts.Model;

using Calvino.EnterpriseLibrary;
using Calvino.IntegrationLibrary.AmazonMarketplace;

using VaultDataLayer.Models;
using VaultDbModel;
using VaultProcessor.BLL;


namespace VaultProcessor.WebServices.AmazonMarketplaceGetProductBindings
{
    /// <summary>
    /// TaskParams, TaskStatus, TaskDescription, TaskLastRunFileDate, Worker and ReportStatus are
    /// not declared here, so they come from BaseWorker.
    /// </summary>
    class AmazonMarketplaceGetProductBindings : BaseWorker
    {
        /// <summary>
        /// Parameterless callback that InvokeRetriable runs and reruns; callers capture their
        /// request and response in the closure.
        /// </summary>
        public delegate void RetriableMethodCall();

        private const string PARAM_ACCESS_KEY_ID = "AccessKeyId";
        private const string PARAM_SECRET_ACCESS_KEY = "SecretAccessKey";
        private const string PARAM_MERCHANT_ID = "MerchantId";
        private const string PARAM_MARKETPLACE_ID = "MarketplaceId";
        private const string PARAM_SERVICE_URL = "ServiceUrl";
        private const string PARAM_INTERNAL_MARKETPLACE_ID = "InternalMarketplaceId";
        public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 600000;   // in milliseconds (600,000 = 10 minutes)
        /// <summary>
        /// Milliseconds that InvokeRetriable sleeps after each RequestThrottled error during a
        /// batch request, so retries are 5 seconds apart.
        /// </summary>
        private const int GET_PRODUCT_BINDINGS_DEFAULT_THROTTLE_LIMIT = 5000;

        private string accessKeyId { get; set; }
        private string secretAccessKey { get; set; }
        private string merchantId { get; set; }
        private string marketplaceId { get; set; }
        private string serviceUrl { get; set; }
        private string applicationName { get; set; }
        private string applicationVersion { get; set; }
        private int internalMarketplaceId { get; set; }
        /// <summary>
        /// Set whenever a step fails but processing goes on; DoWork clears it at the start of a run
        /// and reads it in its finally block to choose between Completed and CompletedWithErrors.
        /// </summary>
        private bool errorOccured { get; set; }
        /// <summary>
        /// Holds the SKU rows for the current run so ProcessAmazonProductBindings can read a
        /// failing SKU's error history; it is filled only while GetProductBindingsByMfgPartNo runs
        /// and is set back to null in that method's finally block.
        /// </summary>
        private List<spGetMfgPartNosForAmazonProductBindings_Result> asinList = null;
        /// <summary>
        /// The client, seller id and marketplace id array are built once per DoWork call and reused
        /// for every batch request.
        /// </summary>
        private MarketplaceWebServiceProductsClient mwsService;
        private string mwsSellerId;
        private string[] mwsMarketplaceIdList;


        public AmazonMarketplaceGetProductBindings()
        {
        }

        public override void DoWork()
        {
            // Reset so that a reused instance does not carry a previous run's errors into this
            // run's status.
            errorOccured = false;

            try
            {
                // Must run first, because the client and the marketplace list below are built from
                // the values it sets.
                PopulateProperties();

                // The service URL from the task parameters sets the client's endpoint; the
                // application name and version come from PopulateProperties.
                MarketplaceWebServiceProductsConfig config = new MarketplaceWebServiceProductsConfig();
                config.ServiceURL = this.serviceUrl;
                this.mwsService = new MarketplaceWebServiceProductsClient(applicationName, applicationVersion, accessKeyId, secretAccessKey, config);
                this.mwsSellerId = this.merchantId;
                // Only one marketplace id is used: the array always has a single entry, and every
                // request takes its first element.
                List<string> marketplaceIds = new List<string>();
                marketplaceIds.Add(marketplaceId);
                this.mwsMarketplaceIdList = marketplaceIds.ToArray();

                GetProductBindingsByMfgPartNo();

            }
            catch (Exception exc)
            {
                // Only setup failures reach here, because GetProductBindingsByMfgPartNo catches
                // its own exceptions; for example, a non-numeric InternalMarketplaceId throws a
                // FormatException and fails the whole task.
                GlobalMethods.SendEmail(exc, this.TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
                errorOccured = true;
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Failed stays Failed. Otherwise only the Unkown status is replaced, so a
                // Cancelled status set by the batching loop is kept. Every branch stamps the
                // last-run date with the current time.
                if (TaskStatus == FeedTaskStatus.Failed)
                {
                    TaskStatus = FeedTaskStatus.Failed;
                    TaskLastRunFileDate = DateTime.Now;
                }
                else
                {
                    if (TaskStatus == FeedTaskStatus.Unkown)
                    {
                        if (errorOccured)
                        {
                            TaskStatus = FeedTaskStatus.CompletedWithErrors;
                        }
                        else
                        {
                            TaskStatus = FeedTaskStatus.Completed;
                        }
                    }
                    TaskLastRunFileDate = DateTime.Now;
                }
            }
        }

        private void GetProductBindingsByMfgPartNo()
        {
            try
            {
                asinList = null;

                using (AdminRepository repo = new AdminRepository())
                {
                    asinList = repo.GetMfgPartNosForAmazonProductBindings();
                }

                // A null list skips all work with no status message; an empty list reports 0 Asins
                // and sends no requests.
                if (asinList != null)
                {
                    int asinCnt = asinList.Count();

                    ReportStatus(0, "Processing " + asinCnt.ToString() + " Asins");

                    int asinProcessed = 0;
                    // Collects rows until a send point, and is replaced with a new empty list
                    // after every send attempt.
                    List<spGetMfgPartNosForAmazonProductBindings_Result> currentAsinList = new List<spGetMfgPartNosForAmazonProductBindings_Result>();
                    foreach (spGetMfgPartNosForAmazonProductBindings_Result asin in asinList)
                    {
                        asinProcessed++;
                        currentAsinList.Add(asin);

                        // A batch is sent on every fifth row, and also on every row once fewer
                        // than five rows remain after it. With 12 rows, rows 1-5 go at row 5; at
                        // row 8 only 4 remain, so rows 6-8 go together; rows 9, 10, 11 and 12 then
                        // go one per request. With 5 rows, row 1 already leaves 4, so each row is
                        // sent alone.
                        if (asinProcessed % 5 == 0 || (asinCnt - asinProcessed) < 5)
                        {
                            // Cancellation is checked only at send points and before the pending
                            // batch goes out, so the rows already gathered into that batch are not
                            // sent.
                            if (Worker.CancellationPending)
                            {
                                ReportStatus(0, "Task cancelled.  Only " + (asinProcessed - 1).ToString() + " Asins were processed out of " + asinList.Count().ToString());
                                TaskStatus = FeedTaskStatus.Cancelled;
                                break;
                            }

                            try
                            {
                                // Builds one GetMatchingProductForId request that lists every SKU
                                // in the batch, with IdType ASIN, so the MarketplaceSku values are
                                // sent as ASINs.
                                GetMatchingProductForIdRequest request = new GetMatchingProductForIdRequest();
                                request.MarketplaceId = this.mwsMarketplaceIdList.FirstOrDefault<string>();
                                request.SellerId = mwsSellerId;
                                request.IdType = "ASIN";
                                request.IdList = new IdListType();
                                request.IdList.Id = new List<string>();
                                foreach (spGetMfgPartNosForAmazonProductBindings_Result asinItem in currentAsinList)
                                {
                                    request.IdList.Id.Add(asinItem.MarketplaceSku);
                                }

                                GetMatchingProductForIdResponse response = null;

                                // The call and its processing share one delegate, so processing
                                // runs only after a call returns. A RequestThrottled error sleeps
                                // 5 seconds and resends the same request; any other error falls
                                // through to the catch blocks below.
                                InvokeRetriable(AmazonMarketplaceGetProductBindings.GET_PRODUCT_BINDINGS_DEFAULT_THROTTLE_LIMIT,
                                delegate() 
                                {
                                    response = this.mwsService.GetMatchingProductForId(request);
                                    ProcessAmazonProductBindings(response);
                                } );
                            }
                            catch (MarketplaceWebServiceProductsException ex)
                            {
                                AmazonFunctions.LogAmazonWebServiceProductError(ex);

                                // On QuotaExceeded the thread sleeps five minutes and the loop
                                // moves on; the batch is not resent, because the finally block
                                // below discards it.
                                if (ex.ErrorCode == "QuotaExceeded")
                                {
                                    //Quota exceeded - sleep for 5 minutes
                                    System.Threading.Thread.Sleep(300000);
                                    errorOccured = true;
                                }
                                else
                                {
                                    // Other service errors are reported and emailed. The message
                                    // names the row that triggered the send point, which is the
                                    // last row of the batch.
                                    ReportStatus(0, "An Amazon error occurred: " + ex.ErrorCode + " - " + ex.Message);
                                    GlobalMethods.SendEmail(ex, this.TaskDescription + " - GetProductBindingsByMfgPartNo", "An error occurred while getting Product Bindings for MfgPartNo " + asin + ". <br /><br />Amazon Request Id: " + ex.RequestId + "<br />Amazon Error Code: " + ex.ErrorCode + "<br />Amazon Error Mesage: " + ex.Message);
                                    errorOccured = true;
                                }
                            }
                            catch (Exception exc)
                            {
                                // Any other failure is emailed here and the loop continues with
                                // the next batch. This includes a database exception from
                                // ProcessAmazonProductBindings, or a SingleOrDefault there that
                                // finds the same SKU twice.
                                GlobalMethods.SendEmail(exc, this.TaskDescription + " - GetProductBindingsByMfgPartNo", "An error occurred while getting MfgPartNo " + asin);
                                errorOccured = true;
                            }
                            finally
                            {
                                // Runs after both success and failure, so each batch is handed to
                                // InvokeRetriable once and the next batch starts empty.
                                currentAsinList = new List<spGetMfgPartNosForAmazonProductBindings_Result>();
                            }

                            // Batches end on multiples of five, so every multiple of 100 is a send
                            // point and gets a progress message.
                            if ((asinProcessed % 100) == 0)
                            {
                                ReportStatus(0, asinProcessed.ToString() + " MfgPartNos processed");
                            }
                        }
                    }
                }
            }
            catch (MarketplaceWebServiceProductsException aex)
            {
                // Catches failures outside the per-batch try, such as loading the SKU list. They
                // end the loop but only mark the run as having errors; they do not fail it.
                AmazonFunctions.LogAmazonWebServiceProductError(aex);

                ReportStatus(0, "An Amazon error occurred: " + aex.ErrorCode + " - " + aex.Message);
                GlobalMethods.SendEmail(aex, this.TaskDescription + " - GetProductBindingsByMfgPartNo", "An error occurred while getting Product Bindings by MfgPartNo. <br /><br />Amazon Request Id: " + aex.RequestId + "<br />Amazon Error Code: " + aex.ErrorCode + "<br />Amazon Error Mesage: " + aex.Message);
                errorOccured = true;
            }
            catch(Exception exc)
            {
                errorOccured = true;
                GlobalMethods.SendEmail(exc, this.TaskDescription + " - GetProductBindingsByMfgPartNo", "An error occurred while getting Product Bindings by MfgPartNo.");
            }
            finally
            {
                // Released after every run so the rows are not held between task runs;
                // ProcessAmazonProductBindings reads this list, so it must run before this point.
                asinList = null;
            }
        }

        /// <summary>
        /// Handles one response: each result is either an error, which is stored as a binding error
        /// row, or a product list whose attributes are matched to a stored binding. Each database
        /// write uses its own short-lived repository. Most failures are emailed and flagged in
        /// errorOccured so the remaining results still run.
        /// </summary>
        private void ProcessAmazonProductBindings(GetMatchingProductForIdResponse response)
        {
            foreach (GetMatchingProductForIdResult product in response.GetMatchingProductForIdResult)
            {
                string asin = product.Id;

                // An error result always produces a MarketplaceSkuBindingError row, which is saved
                // after the optional deactivation below.
                if (product.Error != null)
                {
                    ReportStatus(0, "An Amazon error occurred: " + product.Error.Message);

                    MarketplaceSkuBindingError bindingError = new MarketplaceSkuBindingError();
                    bindingError.ObjectState = ObjectState.Added;
                    bindingError.MarketplaceId = this.internalMarketplaceId;
                    bindingError.MarketplaceSku = asin;
                    bindingError.Error = product.Error.Message;
                    bindingError.CreateDate = DateTime.Now;

                    // Only InvalidParameterValue errors can deactivate a SKU; other error codes
                    // just record the error row.
                    if (product.Error.Code == "InvalidParameterValue")
                    {
                        //Check to see if this ASIN has had 4 or greater verification attempts in the last 24 hours.  If so, inactivate it.
                        //The purpose of this is to bypass ASIN's that either don't exist in the catalog or have an invalid format.
                        spGetMfgPartNosForAmazonProductBindings_Result asinRec = asinList.Where(a => a.MarketplaceSku == asin).SingleOrDefault();
                        // The check needs this SKU's row from asinList. It passes only when
                        // DaysSinceLastError is exactly 1 and TotalErrorRecs is above 3, so a SKU
                        // with 4 error records qualifies and one with 3 does not; a SKU missing
                        // from the list gives null and is skipped.
                        if (asinRec != null && asinRec.DaysSinceLastError == 1 && asinRec.TotalErrorRecs > 3)
                        {
                            //Inactivate ASIN
                            List<MarketplaceSkuBindingXref> skuBindingXrefs = null;
                            using (AdminRepository repo = new AdminRepository())
                            {
                                skuBindingXrefs = repo.GetActiveMarketplaceSkuBindingXrefs(this.internalMarketplaceId, asin);
                            }

                            // Each active SKU cross-reference is turned off and saved on its own,
                            // so one failed save is emailed and the others still run.
                            foreach (MarketplaceSkuBindingXref xref in skuBindingXrefs)
                            {
                                xref.Active = false;
                                xref.ModifyDate = DateTime.Now;
                                xref.ObjectState = ObjectState.Modified;

                                try
                                {
                                    using (AdminRepository repo = new AdminRepository())
                                    {
                                        repo.InsertOrUpdateMarketplaceSkuBinding(xref);

                                    }
                                }
                                catch (Exception exc)
                                {
                                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to inactivate MarketplaceSkuBinding for " + asin + ".<br />Error: " + exc.Message);
                                    errorOccured = true;
                                }
                            }

                            // Parent cross-references are fetched with no Active filter. Only the
                            // active ones have their fields changed, but each one, changed or not,
                            // is passed to InsertOrUpdateMarketplaceProductParentXref.
                            List<MarketplaceProductParentXref> mppXrefs = null;
                            using (AdminRepository repo = new AdminRepository())
                            {
                                mppXrefs = repo.GetMarketplaceProductParentXrefs(this.internalMarketplaceId, asin).ToList();
                            }

                            foreach (MarketplaceProductParentXref xref in mppXrefs)
                            {
                                if (xref.Active == true)
                                {
                                    xref.Active = false;
                                    xref.ModifyDate = DateTime.Now;
                                    xref.ModifyUser = 0;
                                    xref.ObjectState = ObjectState.Modified;
                                }

                                try
                                {
                                    using (AdminRepository repo = new AdminRepository())
                                    {
                                        repo.InsertOrUpdateMarketplaceProductParentXref(xref);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to inactivate MarketplaceProductParentXref for " + asin + ".<br />Error: " + exc.Message);
                                    errorOccured = true;
                                }
                            }
                        }
                    }

                    // The error row is saved whether or not the SKU was deactivated; its own try
                    // keeps a failed save from stopping the other results.
                    try 
                    {
                        using (AdminRepository repo = new AdminRepository())
                        {
                            repo.InsertOrUpdateMarketplaceSkuBindingError(bindingError);
                        }
                    }
                    catch (Exception exc)
                    {
                        GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to save binding error.<br />Error: " + product.Error.Message);
                        errorOccured = true;
                    }
                }
                else
                {
                    try
                    {
                        //Get ProductGroup and ProductTypeName from xml attribute node
                        foreach (Product productItem in product.Products.Product)
                        {
                            // Reset for each product so that values from one product never carry
                            // into the next.
                            string binding = null;
                            string group = null;
                            string type = null;

                            // AttributeSets.Any holds untyped objects, and each is cast to
                            // XmlNode. Children are matched by LocalName, so XML namespace
                            // prefixes are ignored, and a later match overwrites an earlier one.
                            foreach (object item in productItem.AttributeSets.Any)
                            {
                                XmlNode node = (XmlNode)item;

                                foreach (XmlNode childNode in node.ChildNodes)
                                {
                                    switch (childNode.LocalName)
                                    {
                                        case "Binding":
                                            binding = childNode.InnerText;
                                            break;
                                        case "ProductGroup":
                                            group = childNode.InnerText;
                                            break;
                                        case "ProductTypeName":
                                            type = childNode.InnerText;
                                            break;
                                    }
                                }
                            }

                            // All three values empty means the product returned no usable binding:
                            // an error row is saved and processing moves to this result's next
                            // product.
                            if (string.IsNullOrEmpty(binding) && string.IsNullOrEmpty(group) && string.IsNullOrEmpty(type))
                            {
                                ReportStatus(0, "No binding returend for ASIN: " + asin);

                                MarketplaceSkuBindingError bindingError = new MarketplaceSkuBindingError();
                                bindingError.ObjectState = ObjectState.Added;
                                bindingError.MarketplaceId = this.internalMarketplaceId;
                                bindingError.MarketplaceSku = asin;
                                bindingError.Error = "No binding returned";
                                bindingError.CreateDate = DateTime.Now;

                                try
                                {
                                    using (AdminRepository repo = new AdminRepository())
                                    {
                                        repo.InsertOrUpdateMarketplaceSkuBindingError(bindingError);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to save binding error.<br />Error: " + exc.Message);
                                    errorOccured = true;
                                }

                                continue;
                            }

                            // Some values present but not all: the error text shows NULL for each
                            // empty one, such as Binding=Paperback  Group=Book  Type=NULL. This
                            // save has no try of its own, so a database failure here jumps to the
                            // outer catch and skips this result's remaining products.
                            if (string.IsNullOrEmpty(binding) || string.IsNullOrEmpty(group) || string.IsNullOrEmpty(type))
                            {
                                string errMsg = "Missing at least one binding property for ASIN: " + asin + ". Binding=" + (string.IsNullOrEmpty(binding) ? "NULL" : binding)
                                                    + "  Group=" + (string.IsNullOrEmpty(group) ? "NULL" : group)
                                                    + "  Type=" + (string.IsNullOrEmpty(type) ? "NULL" : type);
                                ReportStatus(0, errMsg);

                                MarketplaceSkuBindingError bindingError = new MarketplaceSkuBindingError();
                                bindingError.ObjectState = ObjectState.Added;
                                bindingError.MarketplaceId = this.internalMarketplaceId;
                                bindingError.MarketplaceSku = asin;
                                bindingError.Error = errMsg;
                                bindingError.CreateDate = DateTime.Now;

                                using (AdminRepository repo = new AdminRepository())
                                {
                                    repo.InsertOrUpdateMarketplaceSkuBindingError(bindingError);
                                }

                                continue;
                            }


                            //Check if Binding/Group/Type already exists in database Yes, get MarketplaceBindingId.  
                            //No, insert and get MarketplaceBindingId

                            int? marketBindingId = null;
                            // Tells a failed lookup apart from a lookup that found nothing; only
                            // the second case inserts a new binding row, so a lookup error does
                            // not lead to an insert.
                            bool errorOccuredInBindingLookup = false;

                            MarketplaceBinding bindingRow = null;
                            using (AdminRepository repo = new AdminRepository())
                            {
                                try
                                {
                                    // The lookup passes the binding through
                                    // StringUtil.ToStringForDatabase, while group and type go in
                                    // as read; the insert below stores the binding as read.
                                    bindingRow = repo.GetMarketplaceBinding(this.internalMarketplaceId,
                                                                            StringUtil.ToStringForDatabase(binding), group, type);
                                }
                                catch (Exception exc)
                                {
                                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to GetMarketplaceBinding for ID " + marketBindingId + ".<br />Error: " + exc.Message);
                                    errorOccured = true;
                                    exc.ToString();
                                    errorOccuredInBindingLookup = true;
                                }
                            }
                            // Either an existing row supplies the id, or a new row is inserted and
                            // the id it returns is used. If the lookup or the insert fails,
                            // marketBindingId stays null and the cross-reference step is skipped.
                            if (bindingRow != null)
                            {
                                marketBindingId = bindingRow.MarketplaceBindingId;
                            }
                            else if (errorOccuredInBindingLookup == false)
                            {
                                bindingRow = new MarketplaceBinding();
                                bindingRow.ObjectState = ObjectState.Added;
                                bindingRow.CreateDate = DateTime.Now;
                                bindingRow.ModifyDate = DateTime.Now;
                                bindingRow.MarketplaceId = this.internalMarketplaceId;
                                bindingRow.BindingName = binding;
                                bindingRow.BindingGroup = group;
                                bindingRow.BindingType = type;

                                try
                                {
                                    using (AdminRepository repo = new AdminRepository())
                                    {
                                        MarketplaceBinding newBinding = repo.InsertOrUpdateMarketplaceBinding(bindingRow);
                                        marketBindingId = newBinding.MarketplaceBindingId;
                                    }

                                }
                                catch (Exception exc)
                                {
                                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to save MarketplaceBinding.<br />Asin: " + asin);
                                    errorOccured = true;
                                }
                            }

                            //With bindingRow, check to see if Xref record exists for that binding for that marketplace
                            //If exists, check against MarketplaceBindingId
                            //  Not matching - mark inactive and save
                            //  Matching - do nothing
                            //  No matching rows - Save Xref with objectstate = inserted

                            if (marketBindingId != null)
                            {
                                List<MarketplaceSkuBindingXref> skuBindingXrefs = null;
                                using (AdminRepository repo = new AdminRepository())
                                {
                                    try
                                    {
                                        skuBindingXrefs = repo.GetActiveMarketplaceSkuBindingXrefs(this.internalMarketplaceId, asin);
                                    }
                                    catch (Exception exc)
                                    {
                                        GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to GetActiveMarketplaceSkuBindingXref for " + asin + ".<br />Error: " + exc.Message);
                                        errorOccured = true;
                                        exc.ToString();
                                        // continue leaves the using block, which disposes the
                                        // repository, and moves to the next product without
                                        // touching cross-references.
                                        continue;
                                    }
                                }
                                // Example: with active cross-references for binding ids 7 and 9
                                // and a new id of 9, id 7 is deactivated and nothing is inserted.
                                // With only id 7 active, it is deactivated and a new active row
                                // for id 9 is added.
                                bool hasExistingActiveMatch = false;
                                foreach (MarketplaceSkuBindingXref xref in skuBindingXrefs)
                                {
                                    if (xref.MarketplaceBindingId != marketBindingId)
                                    {
                                        xref.Active = false;
                                        xref.ModifyDate = DateTime.Now;
                                        xref.ObjectState = ObjectState.Modified;

                                        try
                                        {
                                            using (AdminRepository repo = new AdminRepository())
                                            {
                                                repo.InsertOrUpdateMarketplaceSkuBinding(xref);
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to inactivate MarketplaceProductBindings.<br />Asin: " + asin);
                                            errorOccured = true;
                                        }
                                    }
                                    else
                                    {
                                        hasExistingActiveMatch = true;
                                    }
                                }
                                
                                if (hasExistingActiveMatch == false)
                                {
                                    MarketplaceSkuBindingXref bindingXrefRow = new MarketplaceSkuBindingXref();
                                    bindingXrefRow.ObjectState = ObjectState.Added;
                                    bindingXrefRow.CreateDate = DateTime.Now;
                                    bindingXrefRow.ModifyDate = DateTime.Now;
                                    bindingXrefRow.MarketplaceId = this.internalMarketplaceId;
                                    bindingXrefRow.MarketplaceSku = asin;
                                    // The cast cannot fail here, because this block runs only when
                                    // marketBindingId has a value.
                                    bindingXrefRow.MarketplaceBindingId = (int)marketBindingId;
                                    bindingXrefRow.Active = true;

                                    try
                                    {
                                        using (AdminRepository repo = new AdminRepository())
                                        {
                                            repo.InsertOrUpdateMarketplaceSkuBinding(bindingXrefRow);
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to insert MarketplaceProductBindings.<br />Asin: " + asin);
                                        errorOccured = true;
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception exc)
                    {
                        // Catches anything not handled step by step, such as a failed cast to
                        // XmlNode or the unguarded error-row save above, and abandons the rest of
                        // this result's products.
                        GlobalMethods.SendEmail(exc, this.TaskDescription + " - ProcessAmazonProductBindings", "An error occurred while attempting to process MarketplaceProductBindings.<br />Asin: " + asin);
                        errorOccured = true;
                    }    
                }
            }
        }

        /// <summary>
        /// Deactivates only the currently active parent cross-references for one SKU in the
        /// configured marketplace. The filtered list is built with ToList before its repository is
        /// disposed, and each row is saved in its own repository, so one failed save is emailed and
        /// the rest continue.
        /// </summary>
        private void InactivateMarkeplaceProductParentXrefs(string asin)
        {
            List<MarketplaceProductParentXref> parentXrefList = null;

            using (AdminRepository repo = new AdminRepository())
            {
                parentXrefList = repo.GetMarketplaceProductParentXrefs(internalMarketplaceId, asin)
                    .Where(x => x.Active == true).ToList();
            }

            foreach (MarketplaceProductParentXref parentXref in parentXrefList)
            {
                parentXref.Active = false;
                parentXref.ModifyDate = DateTime.Now;
                parentXref.ModifyUser = 0;
                parentXref.ObjectState = ObjectState.Modified;

                try
                {
                    using (AdminRepository repo = new AdminRepository())
                    {
                        repo.InsertOrUpdateMarketplaceProductParentXref(parentXref);
                    }
                }
                catch (Exception exc)
                {
                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - InactivateMarkeplaceProductParentXrefs", "An error occurred while attempting to inactivate MarketplaceProductParentXref.<br />Id: " + parentXref.MarketplaceProductParentXrefId.ToString());
                    errorOccured = true;
                }
            }

        }

        /// <summary>
        /// Invoke a retriable block of code
        /// </summary>
        /// <param name="throttledWaitTime">How long to wait if a throttled error</param>
        /// <param name="method">Method wrapper that executes the retriable code</param>
        public static void InvokeRetriable(int throttledWaitTime, AmazonMarketplaceGetProductBindings.RetriableMethodCall method)
        {
            // Retries with no limit as long as each attempt fails with RequestThrottled, sleeping
            // throttledWaitTime milliseconds before each retry. A success ends the loop. Any other
            // exception, from the service or elsewhere, reaches the caller unchanged.
            bool retry = false;
            do
            {
                // Cleared at the top of each pass so that only a new throttle error can cause
                // another pass.
                retry = false;
                try
                {
                    method();
                }
                catch (MarketplaceWebServiceProductsException ex)
                {
                    // fault exception thrown by the service after delivering a valid error response
                    if (ex.ErrorCode == "RequestThrottled")
                    {
                        retry = true;
                        System.Threading.Thread.Sleep(throttledWaitTime);
                    }
                    else
                    {
                        // A bare throw keeps the original stack trace for the caller's catch
                        // blocks.
                        throw;
                    }

                }
            } while (retry == true);
        }

        /// <summary>
        /// Each setting is the first task parameter whose key matches exactly, using case-sensitive
        /// ordinal String.Equals. For InternalMarketplaceId, a null value converts to 0, while a
        /// non-numeric value throws and fails the task in DoWork.
        /// </summary>
        private void PopulateProperties()
        {
            this.accessKeyId = TaskParams.Where(p => p.Key.Equals(PARAM_ACCESS_KEY_ID)).FirstOrDefault().Value;
            this.secretAccessKey = TaskParams.Where(p => p.Key.Equals(PARAM_SECRET_ACCESS_KEY)).FirstOrDefault().Value;
            this.merchantId = TaskParams.Where(p => p.Key.Equals(PARAM_MERCHANT_ID)).FirstOrDefault().Value;
            this.marketplaceId = TaskParams.Where(p => p.Key.Equals(PARAM_MARKETPLACE_ID)).FirstOrDefault().Value;
            this.serviceUrl = TaskParams.Where(p => p.Key.Equals(PARAM_SERVICE_URL)).FirstOrDefault().Value;
            this.internalMarketplaceId = Convert.ToInt32(TaskParams.Where(p => p.Key.Equals(PARAM_INTERNAL_MARKETPLACE_ID)).FirstOrDefault().Value);

            // IMPORTANT: Set the values for as of each release
            this.applicationName = "VaultProcessor";
            this.applicationVersion = "2.0";
        }
    }
}
