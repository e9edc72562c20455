/*
 * Pulls marketplace orders changed within a time window from the Amazon MWS Orders API, then hands
 * each order and its line items to shared processing code and saves the result through the order
 * repository. DoWork works out the window from the last run date, reads credentials and channel
 * ids from task parameters and builds the client. FetchOrders then pages through ListOrders
 * results by next token and passes each page to ProcessAmazonOrders. ProcessAmazonOrders maps each
 * order, fetches its items through FetchOrderItems and stores it. Most service calls go through
 * InvokeRetriable, which sleeps and repeats while the service reports throttling. Errors are
 * emailed and recorded in TaskStatus, which DoWork turns into the next run's start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VaultProcessor.BLL;
using LINQtoCSV;
using MarketplaceWebServiceOrders;
using MarketplaceWebServiceOrders.Model;
using Calvino.IntegrationLibrary;
using Calvino.IntegrationLibrary.AmazonMarketplace;

namespace VaultProcessor.WebServices.AmazonMarketplaceGetOrders
{
    public class AmazonMarketplaceGetOrders : BaseWorker
    {
        /// <summary>
        /// Keys looked up in TaskParams by PopulateProperties. string.Equals is an ordinal,
        /// case-sensitive match, so the parameter names must match exactly.
        /// </summary>
        private const string PARAM_ACCESS_KEY_ID = "AccessKeyId";
        private const string PARAM_SECRET_ACCESS_KEY = "SecretAccessKey";
        private const string PARAM_MERCHANT_ID = "MerchantId";
        private const string PARAM_MARKETPLACE_ID = "MarketplaceId";
        private const string PARAM_SERVICE_URL = "ServiceUrl";
        private const string PARAM_SALESCHANNEL_ID = "SalesChannelId";
        private const string PARAM_SALESCHANNEL_ID_FBA = "SalesChannelIdFBA";
        /// <summary>
        /// Sleep in milliseconds used by the InvokeRetriable overload that takes no wait time:
        /// 60000 ms is 60 seconds between throttled attempts.
        /// </summary>
        public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 60000;
        /// <summary>
        /// Throttle sleeps for the order-list and single-order calls (12000 ms = 12 s) and for the
        /// order-item calls (120000 ms = 2 min).
        /// </summary>
        private const int LIST_ORDERS_DEFAULT_THROTTLE_LIMIT = 12000;
        private const int LIST_ORDER_ITEMS_DEFAULT_THROTTLE_LIMIT = 120000;
        /// <summary>
        /// Created in DoWork after PopulateProperties. Every fetch method dereferences it, so they
        /// can only run after that setup.
        /// </summary>
        private MarketplaceWebServiceOrdersClient mwsService;
        string accessKeyId { get; set; }
        string secretAccessKey { get; set; }
        string merchantId { get; set; }
        string marketplaceId { get; set; }
        string serviceUrl;
        string applicationName;
        string applicationVersion;
        int salesChannelId { get; set; }
        int salesChannelIdFba { get; set; }
        /// <summary>
        /// Seller id and marketplace list sent with every request. DoWork copies them from
        /// merchantId and marketplaceId, and the list holds exactly that one marketplace id.
        /// </summary>
        string mwsSellerId;
        string[] mwsMarketplaceIdList;
        /// <summary>
        /// Passed to the shared order processing for orders not fulfilled by Amazon. FetchOrders
        /// recomputes it from the sales channel lookup, and FetchIndividualOrders forces it to
        /// true.
        /// </summary>
        bool lockForAutomatedOrderProcessing { get; set; }
        DateTime lastServiceCall = DateTime.MinValue;

        public AmazonMarketplaceGetOrders()
        {
            // Set here, before DoWork runs, because the error emails and Amazon error logs read
            // this shared name.
            General.SourceApplicationName = "CalvinoProcessor";
        }

        public override void DoWork()
        {
            DateTime startDateTime, endDateTime;
            bool hadError = false;
            // Window start: 12 hours before now when there is no recorded last run, otherwise the
            // end of the last successful window. For example, a first run at 10:00 starts at 22:00
            // the previous day.
            if (!this.TaskLastRunFileDate.HasValue)
            {
                startDateTime = DateTime.Now.Add(new TimeSpan(0, -12, 0, 0));
            }
            else
            {
                startDateTime = this.TaskLastRunFileDate.Value;
            }
            // TimeSpan(hours, minutes, seconds), so the window ends 5 minutes before now. In the
            // example above it ends at 09:55.
            endDateTime = DateTime.Now.Add(new TimeSpan(0, -5, 0));

            try
            {
                // Must run before the client is built, because it fills the credentials, service
                // URL and channel ids used below.
                this.PopulateProperties();

                #region MWS Initialization Logic
                MarketplaceWebServiceOrdersConfig config = new MarketplaceWebServiceOrdersConfig();
                config.ServiceURL = serviceUrl;
                mwsService = new MarketplaceWebServiceOrdersClient(applicationName, applicationVersion, accessKeyId, secretAccessKey, config);
                mwsSellerId = merchantId;

                var mwsMarketplaceIdListItems = new List<string>();
                mwsMarketplaceIdListItems.Add(marketplaceId);
                mwsMarketplaceIdList = mwsMarketplaceIdListItems.ToArray();
                #endregion

                FetchOrders(startDateTime, endDateTime);

                // Compares AM/PM designators formatted with the current culture. When the window
                // starts in the PM and ends in the AM (it crossed midnight), the end is moved back
                // one day. On success the finally block stores that end as the next start, so the
                // next run re-reads the previous day: a 23:00 Mon to 01:00 Tue window stores 01:00
                // Mon.
                if (startDateTime.ToString("tt") == "PM" && endDateTime.ToString("tt") == "AM")
                {
                    ReportStatus(0, "Performing full day check");
                    endDateTime = endDateTime.AddDays(-1);
                }
            }
            catch (Exception e)
            {
                // Reached for failures in parameter parsing or client setup. FetchOrders catches
                // its own errors and only changes TaskStatus.
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(e, General.SourceApplicationName, TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
                hadError = true;
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Failed keeps the old start date, so the next run retries the same window. Any
                // other outcome, including CompletedWithErrors, advances the start to this
                // window's end. Only the Unkown status is upgraded to Completed, and other
                // statuses are left as set.
                if (hadError || TaskStatus == FeedTaskStatus.Failed)
                {
                    TaskStatus = FeedTaskStatus.Failed;
                    this.TaskLastRunFileDate = startDateTime;
                }
                else
                {
                    if (TaskStatus == FeedTaskStatus.Unkown)
                    {
                        TaskStatus = FeedTaskStatus.Completed;
                    }

                    this.TaskLastRunFileDate = endDateTime;
                }
            }
        }

        private void PerformUnshippedStatusCheck()
        {
            // This method checks for shipped orders that are in the database are still 'Unshipped'
            // and updates the status.  Amazon does not properly update the order -- sometimes it
            // is still 'Unshipped' in the system.
            try
            {
                ReportStatus(0, "Performing status checks on all Unshipped and Pending orders");

                MarketplaceWebServiceOrders.Model.GetOrderResponse response = null;
                MarketplaceWebServiceOrders.Model.GetOrderRequest request;
                // Only orders created at or before two days ago are rechecked; newer ones are left
                // to the regular update window.
                var fromDateTime = DateTime.Now.AddDays(-2);

                var amazonOrders = new List<VaultDbModel.AmazonOrder>();
                // ToList runs the query while the repository is still open. The loop below works
                // on that in-memory list after disposal.
                using (var amazRepo = new VaultDataLayer.Repositories.AmazonOrderRepository())
                {
                    amazonOrders = amazRepo.All
                        .Where(a =>
                                (a.OrderStatus == "Unshipped" || a.OrderStatus == "Pending") 
                                && a.CreateDate <= fromDateTime
                            ).ToList();
                }

                // One GetOrder call per stored order, each retried under throttling with the 12 s
                // wait. The reply goes through the same ProcessAmazonOrders path as listed orders,
                // so its current status replaces the stored one.
                foreach (var amazon in amazonOrders)
                {
                    request = new MarketplaceWebServiceOrders.Model.GetOrderRequest();
                    request.AmazonOrderId = new OrderIdList();
                    request.AmazonOrderId.Id.Add(amazon.AmazonOrderId);
                    request.SellerId = mwsSellerId;

                    response = null;

                    // Actually perform the request - handle Amazon throttling exception
                    InvokeRetriable(LIST_ORDERS_DEFAULT_THROTTLE_LIMIT, () =>
                    {
                        response = mwsService.GetOrder(request);
                    });

                    ProcessAmazonOrders(response.GetOrderResult.Orders.Order);
                }
            }
            catch (MarketplaceWebServiceOrdersException awsex)
            {
                AmazonFunctions.LogAmazonWebServiceError(General.SourceApplicationName, awsex);

                ReportStatus(0, "An Amazon error occurred: " + awsex.ErrorCode + " - " + awsex.Message);
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(awsex, General.SourceApplicationName, TaskDescription + " - FetchIndividualOrders", "An error occurred while fetching Orders.<br /><br />Amazon Request Id: " + awsex.RequestId + "<br />Amazon Error Code: " + awsex.ErrorCode + "<br />Amazon Error Mesage: " + awsex.Message);
                // CompletedWithErrors rather than Failed, so DoWork still advances the window.
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
            catch (Exception e)
            {
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(e, General.SourceApplicationName, TaskDescription + " - FetchIndividualOrders", "An error occurred while fetching Orders.");
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
        }

        private void FetchIndividualOrders()
        {
            // Set before the call, so the orders below that are not fulfilled by Amazon are
            // processed with the flag on.
            lockForAutomatedOrderProcessing = true;

            try
            {
                ReportStatus(0, "Fetching individual order status updates");

                MarketplaceWebServiceOrders.Model.GetOrderResponse response = null;
                MarketplaceWebServiceOrders.Model.GetOrderRequest request;

                // All listed ids go out in a single GetOrder request, and the reply's orders are
                // processed together.
                request = new MarketplaceWebServiceOrders.Model.GetOrderRequest();
                request.AmazonOrderId = new OrderIdList();

                request.AmazonOrderId.Id.Add("109-6212729-6641060");
                request.AmazonOrderId.Id.Add("109-6534391-4609811");
                request.AmazonOrderId.Id.Add("109-8876415-3110634");
                request.AmazonOrderId.Id.Add("111-0061297-3189027");
                request.AmazonOrderId.Id.Add("111-9703653-4671400");
                request.AmazonOrderId.Id.Add("112-1487766-5102650");
                request.AmazonOrderId.Id.Add("112-1499285-9577030");
                request.AmazonOrderId.Id.Add("112-7340176-4623402");
                request.AmazonOrderId.Id.Add("113-4217400-5393838");
                request.AmazonOrderId.Id.Add("113-6075828-2265834");
                request.AmazonOrderId.Id.Add("114-4523398-3236224");
                request.AmazonOrderId.Id.Add("114-7776476-9691455");
                request.AmazonOrderId.Id.Add("114-9668814-4192212");
                request.AmazonOrderId.Id.Add("114-9754764-4358615");
                request.AmazonOrderId.Id.Add("115-0656127-6284222");
                request.AmazonOrderId.Id.Add("115-1660812-1517000");
                request.AmazonOrderId.Id.Add("115-6138919-8477010");
                request.AmazonOrderId.Id.Add("115-6977990-5469846");
                request.AmazonOrderId.Id.Add("115-6989346-2208268");
                request.AmazonOrderId.Id.Add("115-9977593-6817021");
                request.AmazonOrderId.Id.Add("116-7058085-5528230");
                request.AmazonOrderId.Id.Add("116-7123658-8666634");
                request.AmazonOrderId.Id.Add("116-8940849-4013057");

                request.SellerId = mwsSellerId;

                response = null;

                // Called directly, not through InvokeRetriable. A throttling error therefore goes
                // straight to the catch below and marks the task Failed.
                response = mwsService.GetOrder(request);
                ProcessAmazonOrders(response.GetOrderResult.Orders.Order);
            }
            catch (MarketplaceWebServiceOrdersException awsex)
            {
                AmazonFunctions.LogAmazonWebServiceError("CalvinoProcessor", awsex);

                ReportStatus(0, "An Amazon error occurred: " + awsex.ErrorCode + " - " + awsex.Message);
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(awsex, "CalvinoProcessor", TaskDescription + " - FetchIndividualOrders", "An error occurred while fetching Orders.<br /><br />Amazon Request Id: " + awsex.RequestId + "<br />Amazon Error Code: " + awsex.ErrorCode + "<br />Amazon Error Mesage: " + awsex.Message);
                TaskStatus = FeedTaskStatus.Failed;
            }
            catch (Exception e)
            {
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(e, "CalvinoProcessor", TaskDescription + " - FetchIndividualOrders", "An error occurred while fetching Orders.");
                TaskStatus = FeedTaskStatus.Failed;
            }
        }

        private void FetchOrders(DateTime startTime, DateTime endTime)
        {
            try
            {
                ReportStatus(0, "Fetching Amazon Orders between " + startTime.ToString() + " - " + endTime.ToString());

                #region ListOrders Logic
                // Create the initial request
                MarketplaceWebServiceOrders.Model.ListOrdersResponse response = null;
                MarketplaceWebServiceOrders.Model.ListOrdersRequest request = new MarketplaceWebServiceOrders.Model.ListOrdersRequest();
                // The window filters on last-update time, so orders created earlier but changed
                // inside the window are returned again.
                request.LastUpdatedAfter = startTime;
                request.LastUpdatedBefore = endTime;
                request.SellerId = mwsSellerId;
                request.MarketplaceId = new MarketplaceIdList();

                request.MarketplaceId.Id = new List<string>();

                foreach (string strMarketplace in mwsMarketplaceIdList)
                {
                    request.MarketplaceId.Id.Add(strMarketplace);
                }

                response = null;

                // Actually perform the request - handle Amazon throttling exception
                InvokeRetriable(LIST_ORDERS_DEFAULT_THROTTLE_LIMIT, () =>
                {
                    response = mwsService.ListOrders(request);

                    #region check that sales channel is enabled
                    // Only evaluated on the first page, and only when it has orders. The flag
                    // starts false and becomes true only if a sales channel with salesChannelId is
                    // found. Any lookup error, including SingleOrDefault finding duplicates, is
                    // swallowed and leaves it false.
                    if (response.ListOrdersResult.Orders.Order.Any())
                    {
                        // Check to see if lock for automated order processing
                        lockForAutomatedOrderProcessing = false; //ORDERS ARE BEING PROCESSED, we want to make sure that the sales channel is enabled first.

                        try
                        {
                            using (var repos = new VaultDataLayer.Models.AdminRepository())
                            {
                                var salesChannel = repos.GetSalesChannels().Where(s => s.SalesChannelId == salesChannelId).SingleOrDefault();

                                if (salesChannel != null) { lockForAutomatedOrderProcessing = true; } //if the sales channel is in the list, they must be enabled.
                            }
                        }
                        catch (Exception) { }  // 1) An error occurred in the call above, just ignore, sales channel will not be enabled

                    }
                    #endregion
                });

                // The first page is processed outside the retry. ProcessAmazonOrders catches
                // per-order errors itself, so one bad order does not stop the page.
                ProcessAmazonOrders(response.ListOrdersResult.Orders.Order);

                // An empty or null token ends paging. Each later page is fetched and processed
                // inside its own retry, and its token decides whether to continue.
                var nextToken = response.ListOrdersResult.NextToken;

                // Check if there are more orders
                while (!String.IsNullOrEmpty(nextToken))
                {
                    MarketplaceWebServiceOrders.Model.ListOrdersByNextTokenResponse nextResponse = null;
                    MarketplaceWebServiceOrders.Model.ListOrdersByNextTokenRequest nextRequest = new MarketplaceWebServiceOrders.Model.ListOrdersByNextTokenRequest();

                    nextRequest.NextToken = nextToken;
                    nextRequest.SellerId = mwsSellerId;

                    nextResponse = null;

                    // Actually perform the request - handle Amazon throttling exception
                    InvokeRetriable(LIST_ORDERS_DEFAULT_THROTTLE_LIMIT, () =>
                    {
                        nextResponse = mwsService.ListOrdersByNextToken(nextRequest);
                        ProcessAmazonOrders(nextResponse.ListOrdersByNextTokenResult.Orders.Order);
                    });

                    nextToken = nextResponse.ListOrdersByNextTokenResult.NextToken;
                }
                #endregion
            }
            catch (MarketplaceWebServiceOrdersException awsex)
            {
                AmazonFunctions.LogAmazonWebServiceError("CalvinoProcessor", awsex);

                ReportStatus(0, "An Amazon error occurred: " + awsex.ErrorCode + " - " + awsex.Message);
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(awsex, General.SourceApplicationName, TaskDescription + " - FetchOrders", "An error occurred while fetching Orders.<br /><br />Amazon Request Id: " + awsex.RequestId + "<br />Amazon Error Code: " + awsex.ErrorCode + "<br />Amazon Error Mesage: " + awsex.Message + "<br /><br />StartTime = " + startTime.ToString() + "<br />EndTime = " + endTime.ToString());
                // Failed makes DoWork reuse the old start date. Orders already saved from earlier
                // pages are fetched and saved again on the next run.
                TaskStatus = FeedTaskStatus.Failed;
            }
            catch (Exception e)
            {
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(e, General.SourceApplicationName, TaskDescription + " - FetchOrders", "An error occurred while fetching Orders.<br /><br />StartTime = " + startTime.ToString() + "<br />EndTime = " + endTime.ToString());
                TaskStatus = FeedTaskStatus.Failed;
            }
        }

        /// <summary>
        /// Items are added to the given order through ProcessAmazonOrderItemChanges, following the
        /// same token-paging pattern as FetchOrders but with the 2 minute throttle wait.
        /// </summary>
        private void FetchOrderItems(ref VaultDbModel.AmazonOrder amazonOrder)
        {
            // A lambda cannot capture a ref parameter, so this local, pointing at the same order
            // object, is what the delegates below pass on.
            VaultDbModel.AmazonOrder refAmazonOrder = amazonOrder;

            try
            {
                #region ListOrderItems Logic
                // Create the initial request
                MarketplaceWebServiceOrders.Model.ListOrderItemsResponse response = null;
                MarketplaceWebServiceOrders.Model.ListOrderItemsRequest request = new MarketplaceWebServiceOrders.Model.ListOrderItemsRequest();
                request.SellerId = mwsSellerId;
                request.AmazonOrderId = amazonOrder.AmazonOrderId;
                response = null;

                // Actually perform the request - handle Amazon throttling exception
                InvokeRetriable(LIST_ORDER_ITEMS_DEFAULT_THROTTLE_LIMIT, () =>
                {
                    response = mwsService.ListOrderItems(request);

                    foreach (var amazonOrderItem in response.ListOrderItemsResult.OrderItems.OrderItem)
                    {
                        AmazonFunctions.ProcessAmazonOrderItemChanges(ref refAmazonOrder, amazonOrderItem);
                    }
                });

                // Paging continues while the service returns a token. Items from every page go
                // onto the same order object.
                string nextToken = response.ListOrderItemsResult.NextToken;

                // Check if there are more orders
                while (!String.IsNullOrEmpty(nextToken))
                {
                    MarketplaceWebServiceOrders.Model.ListOrderItemsByNextTokenResponse nextResponse = null;
                    MarketplaceWebServiceOrders.Model.ListOrderItemsByNextTokenRequest nextRequest = new MarketplaceWebServiceOrders.Model.ListOrderItemsByNextTokenRequest();
                    nextRequest.NextToken = nextToken;
                    nextRequest.SellerId = mwsSellerId;
                    nextResponse = null;

                    // Actually perform the request - handle Amazon throttling exception
                    InvokeRetriable(LIST_ORDER_ITEMS_DEFAULT_THROTTLE_LIMIT, () =>
                    {
                        nextResponse = mwsService.ListOrderItemsByNextToken(nextRequest);

                        foreach (var amazonOrderItem in nextResponse.ListOrderItemsByNextTokenResult.OrderItems.OrderItem)
                        {
                            AmazonFunctions.ProcessAmazonOrderItemChanges(ref refAmazonOrder, amazonOrderItem);
                        }
                    });

                    nextToken = nextResponse.ListOrderItemsByNextTokenResult.NextToken;
                }
                #endregion
            }
            catch (MarketplaceWebServiceOrdersException awsex)
            {
                AmazonFunctions.LogAmazonWebServiceError(General.SourceApplicationName, awsex);
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(awsex, General.SourceApplicationName, TaskDescription + " - FetchOrderItemss", "An error occurred while fetching Order Items for Amazon Order: " + amazonOrder.AmazonOrderId);
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
            catch (Exception e)
            {
                Calvino.EnterpriseLibrary.Email.SendErrorEmail(e, General.SourceApplicationName, TaskDescription + " - FetchOrderItems", "An error occurred while fetching Order Items for Amazon Order: " + amazonOrder.AmazonOrderId);
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }

            return;
        }

        private void ProcessAmazonOrders(List<MarketplaceWebServiceOrders.Model.Order> orderList)
        {
            // Progress is reported on every fifth order: with 12 orders, messages appear after 5
            // and 10.
            ReportStatus(0, "Processing " + orderList.Count + " total Amazon orders.");
            int counter = 0;

            foreach (Order amazonOrder in orderList)
            {
                counter++;

                if (counter % 5 == 0)
                {
                    ReportStatus(0, counter.ToString() + " Amazon Orders processed");
                }
                try
                {
                    VaultDbModel.AmazonOrder outOrder = null;

                    // Orders fulfilled by Amazon (AFN) use the FBA sales channel id and always
                    // pass false for the lock flag. All others use the main channel id and the
                    // current flag.
                    if (amazonOrder.FulfillmentChannel == FulfillmentChannelEnum.AFN)
                    {
                        outOrder = AmazonFunctions.ProcessAmazonOrderChanges(amazonOrder, salesChannelIdFba, false); 
                    }
                    else
                    {
                        outOrder = AmazonFunctions.ProcessAmazonOrderChanges(amazonOrder, salesChannelId, lockForAutomatedOrderProcessing); 
                    }

                    #region fetch order items logic
                    // When the shared processing returns null, item fetching and saving are
                    // skipped for that order.
                    if (outOrder != null)
                    {
                        // Items are gathered before the save, so the stored order already includes
                        // them.
                        FetchOrderItems(ref outOrder);


                        try
                        {
                            using (VaultDataLayer.Models.OrderRepository odrRepository = new VaultDataLayer.Models.OrderRepository())
                            {
                                odrRepository.InsertOrUpdateAmazonOrder(outOrder);
                            }
                        }
                        catch (Exception e)
                        {
                            GlobalMethods.SendEmail(e, TaskDescription + " - ProcessAmazonOrders", "An error occured while trying to save Amazon Order : " + outOrder.AmazonOrderId);
                            // A save failure marks the task Failed, which makes DoWork keep the
                            // window start and refetch these orders next run.
                            TaskStatus = FeedTaskStatus.Failed;
                        }
                    }
                    #endregion
                }
                catch (Exception e)
                {
                    // Any other per-order error is emailed and the loop moves on to the next
                    // order.
                    GlobalMethods.SendEmail(e, TaskDescription + " - ProcessAmazonOrders", "An error occurred while processing Amazon Order Id " + amazonOrder.AmazonOrderId);
                    TaskStatus = FeedTaskStatus.CompletedWithErrors;
                }
            }

            orderList = null;
        }

        /// <summary>
        /// Calls a MWS method and handles back-off under throttling.
        /// </summary>
        /// <param name="method">Delegate method to invoke</param>
        public static void InvokeRetriable(RetriableMethodCall method)
        {
            // Uses DEFAULT_THROTTLED_WAIT_TIMEOUT, i.e. 60 seconds between attempts.
            InvokeRetriable(DEFAULT_THROTTLED_WAIT_TIMEOUT, method);
        }

        /// <summary>
        /// Calls a MWS method and handles back-off under throttling.
        /// </summary>
        /// <param name="throttledWaitTime">Amount of time to wait if being throttled</param>
        /// <param name="method">Delegate method to invoke</param>
        public static void InvokeRetriable(int throttledWaitTime, RetriableMethodCall method)
        {
            // Repeats the whole delegate for as long as the service answers with the error code
            // "RequestThrottled", sleeping throttledWaitTime ms before each retry, with no attempt
            // limit. Other MWS errors are rethrown with their stack intact, and other exception
            // types pass through untouched. Anything the delegate did before throwing is done
            // again on the retry.
            bool retry = false;
            do
            {
                retry = false;
                try
                {
                    method();
                }
                catch (MarketplaceWebServiceOrdersException ex)
                {
                    if (ex.ErrorCode == "RequestThrottled")
                    {
                        retry = true;
                        System.Threading.Thread.Sleep(throttledWaitTime);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            while (retry);
        }

        /// <summary>
        /// Takes no arguments and returns nothing; callers get results out by assigning captured
        /// locals such as response.
        /// </summary>
        public delegate void RetriableMethodCall();

        private void PopulateProperties()
        {
            accessKeyId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_ACCESS_KEY_ID)).Value;
            secretAccessKey = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SECRET_ACCESS_KEY)).Value;
            merchantId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_MERCHANT_ID)).Value;
            marketplaceId = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_MARKETPLACE_ID)).Value;
            serviceUrl = TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SERVICE_URL)).Value;
            // Convert.ToInt32 yields 0 for a null string and throws FormatException for
            // non-numeric text. DoWork catches that exception and marks the task Failed.
            salesChannelId = Convert.ToInt32(TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SALESCHANNEL_ID)).Value);
            salesChannelIdFba = Convert.ToInt32(TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SALESCHANNEL_ID_FBA)).Value);
            // Fixed client identity passed to the MarketplaceWebServiceOrdersClient constructor in
            // DoWork.
            applicationName = "OrderProcessor";
            applicationVersion = "1.0";
        }
    }
}
