/*
 * Pulls Newegg Marketplace orders into the local order store and then tells Newegg which ones were
 * downloaded. DoWork works out a time window, reads the task parameters and builds the PUT service
 * client. FetchOrders sends one GetOrderInfo request and hands the response body to
 * ProcessNewEggOrders. That method saves each new order with its lines and estimated earnings, and
 * collects the order numbers to confirm. ConfirmNeweggOrderAsDownloaded posts that list through a
 * second POST client, and ProcessNeweggOrderConfirmations marks each order Newegg echoes back as
 * downloaded. Every stage catches its own exceptions, emails them and lowers the shared TaskStatus
 * instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using VaultProcessor.BLL;
using Calvino.EnterpriseLibrary;
using Calvino.IntegrationLibrary;
using Calvino.IntegrationLibrary.NeweggMarketplace;
using GetOrderInfoRequest = Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo;
using GetOrderInfoResponse = Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo;
using OrderConfirmRequest = Calvino.IntegrationLibrary.NeweggMarketplace.OrderConfirmRequest;
using OrderConfirmResponse = Calvino.IntegrationLibrary.NeweggMarketplace.OrderConfirmResponse;
using VaultDataLayer.Models;
using VaultDataLayer.Repositories;
using VaultDbModel;
using System.Xml.Serialization;

namespace VaultProcessor.WebServices.NeweggMarketplaceGetOrders
{
    /// <summary>
    /// Runs as a BaseWorker task. It relies on the inherited TaskParams, TaskStatus,
    /// TaskLastRunFileDate, TaskDescription and ReportStatus, and DoWork is the entry point that
    /// drives the other methods.
    /// </summary>
    class NeweggMarketplaceGetOrders : BaseWorker
    {
        #region Task Parameters

        /// <summary>
        /// Credentials and endpoints come from PopulateProperties; they must be set before either
        /// service client is built.
        /// </summary>
        private string apiAuthorizationId { get; set; }
        private string secretKey { get; set; }
        private string sellerId { get; set; }
        private string serviceUrl { get; set; }
        /// <summary>
        /// Used only by the separate POST client that confirms downloads, not by the client that
        /// fetches orders.
        /// </summary>
        private string confirmationServiceUrl { get; set; }
        /// <summary>
        /// Copied onto every saved order and used as the channel key when looking up referral fees;
        /// when it is 5, the earnings fallback uses a fixed 0.94 factor instead of the multiplier.
        /// </summary>
        private int salesChannelId { get; set; }
        /// <summary>
        /// Reset to false at the start of each ProcessNewEggOrders call and copied onto every new
        /// order, so each run derives it afresh from the sales channel lookup.
        /// </summary>
        private bool lockForAutomatedOrderProcessing { get; set; }
        /// <summary>
        /// Fallback used when no referral fee is found for a line. For example, 0.85 turns item
        /// plus shipping of 110 into earnings of 93.5.
        /// </summary>
        private decimal estimatedEarningsMultiplier { get; set; }

        /// <summary>
        /// Keys looked up in TaskParams by exact, case-sensitive string comparison.
        /// </summary>
        private const string PARAM_API_AUTHORIZATION_ID = "ApiAuthorizationId";
        private const string PARAM_SECRET_KEY = "SecretKey";
        private const string PARAM_SELLER_ID = "SellerId";
        private const string PARAM_SERVICE_URL = "ServiceUrl";
        private const string PARAM_CONFIRMATION_SERVICE_URL = "ConfirmationServiceUrl";

        private const string PARAM_SALESCHANNEL_ID = "SalesChannelId";
        private const string PARAM_ESTIMATED_EARNINGS_MULTIPLIER = "EstimatedEarningsMultiplier";

        #endregion

        /// <summary>
        /// Passed as the throttledWaitTime argument on both InvokeRetriable calls.
        /// </summary>
        public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 60000; // in milliseconds

        /// <summary>
        /// MWS Newegg Marketplace Service Client for processing orders
        /// </summary>
        private NeweggMarketplaceWebServiceClient mwsService;

        /// <summary>
        /// Sets the shared static application name that is passed as the source to the error
        /// emails.
        /// </summary>
        public NeweggMarketplaceGetOrders()
        {
            Calvino.IntegrationLibrary.General.SourceApplicationName = "CalvinoProcessor";
        }

        public override void DoWork()
        {
            // The start of the window is the end of the last successful run, or 12 hours back on
            // the first run.
            DateTime fromDate;
            if (!TaskLastRunFileDate.HasValue)
                fromDate = DateTime.Now.Add(new TimeSpan(0, -12, 0, 0));
            else
                fromDate = TaskLastRunFileDate.Value;

            // The window ends five minutes before now. The next run starts from this value, so
            // consecutive runs cover adjacent windows.
            var toDate = DateTime.Now.Add(new TimeSpan(0, -5, 0));

            // The window is converted to Pacific time before it is handed to FetchOrders.
            TimeZoneInfo pstZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
            var fromDatePst = TimeZoneInfo.ConvertTime(fromDate, pstZone);
            var toDatePst = TimeZoneInfo.ConvertTime(toDate, pstZone);
            bool faultOccured = false;
            try
            {
                // Parameters must be loaded first, because the client constructor below reads the
                // credentials and the formatted serviceUrl.
                PopulateProperties();
                // Construct Newegg Service Client
                mwsService = new NeweggMarketplaceWebServiceClient(apiAuthorizationId, secretKey, sellerId, serviceUrl, "PUT");

                FetchOrders(fromDatePst, toDatePst);
            }
            catch (Exception ex)
            {
                // Reached only for exceptions that escape PopulateProperties or the client
                // constructor, since FetchOrders swallows its own exceptions.
                Email.SendErrorEmail(ex, General.SourceApplicationName, TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
                faultOccured = true;
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Also checks TaskStatus, because FetchOrders and ConfirmNeweggOrderAsDownloaded
                // catch their exceptions and report failure only by setting Failed.
                if (faultOccured || TaskStatus == FeedTaskStatus.Failed)
                {
                    TaskStatus = FeedTaskStatus.Failed;
                    // On failure the last-run date is set back to fromDate, so the next run covers
                    // the same window again.
                    TaskLastRunFileDate = fromDate;
                }
                else
                {
                    // The status is Completed only if no stage changed it; CompletedWithErrors is
                    // kept and still advances the window.
                    if (TaskStatus == FeedTaskStatus.Unkown)
                        TaskStatus = FeedTaskStatus.Completed;

                    // The window advances to toDate after Completed or CompletedWithErrors alike.
                    TaskLastRunFileDate = toDate;
                }
            }

        }

        /// <summary>
        /// Download Orders placed in a date range
        /// </summary>
        /// <param name="pstStartTime"></param>
        /// <param name="pstEndTime"></param>
        private void FetchOrders(DateTime pstStartTime, DateTime pstEndTime)
        {
            // Declared outside the lambda so the catch block can put the raw response into the
            // error email.
            GetOrderInfoResponse.NeweggAPIResponse responseReport = null;
            try
            {
                ReportStatus(0, "Fetching new Newegg Orders");

                GetOrderInfoRequest.NeweggAPIRequest request = new GetOrderInfoRequest.NeweggAPIRequest();
                request.OperationType = GetOrderInfoRequest.NeweggAPIRequestOperationType.GetOrderInfoRequest;
                request.RequestBody = new GetOrderInfoRequest.NeweggAPIRequestRequestBody();
                request.RequestBody.RequestCriteria = new GetOrderInfoRequest.NeweggAPIRequestRequestBodyRequestCriteria();

                // The order date criterion is a fixed string and does not come from the method's
                // time parameters.
                request.RequestBody.RequestCriteria.OrderDateFrom = "05/20/2014";

                // Under XmlSerializer's Specified pattern, OrderDownloaded is written into the
                // request only while this flag is true.
                request.RequestBody.RequestCriteria.OrderDownloadedSpecified = true;
                request.RequestBody.RequestCriteria.OrderDownloaded = 1;

                // The fetch and the processing run inside one delegate, so processing uses exactly
                // the response this call received; ProcessNewEggOrders catches its own errors, so
                // mostly a failed service call reaches the catch below.
                InvokeRetriable(DEFAULT_THROTTLED_WAIT_TIMEOUT,() =>
                {
                    responseReport = mwsService.GetOrderInfo(request);
                    ProcessNewEggOrders(responseReport.ResponseBody);
                });
            }
            catch (Exception ex)
            {
                Email.SendErrorEmail(ex, General.SourceApplicationName,
                    TaskDescription + " - FetchOrders",
                    "An error occurred while fetching new Orders.<br /><br />Response: " + (responseReport == null ? "Null Response" : responseReport.ToString()));
                // Failed makes DoWork keep the old fromDate for the next run.
                TaskStatus = FeedTaskStatus.Failed;
            }
        }


        /// <summary>
        /// Process the downloaded Newegg order report.
        /// </summary>
        /// <param name="responseBody"></param>
        private void ProcessNewEggOrders(GetOrderInfoResponse.NeweggAPIResponseResponseBody responseBody)
        {
            // Collects order numbers to send back as downloaded. It holds orders saved in this run
            // and already stored orders that Newegg reports as downloaded.
            List<string> ordersToConfirm = new List<string>();

            try
            {
                // A null PageInfo throws here and goes to the outer catch; the finally block still
                // runs the confirmation step with an empty list.
                ReportStatus(0, "Processing " + responseBody.PageInfo.TotalCount.ToString() + " total Newegg orders.");
                var orderProcessedCount = 0;

                lockForAutomatedOrderProcessing = false;

                // The sales channel lookup runs only when the response reports at least one order.
                if (responseBody.PageInfo.TotalCount > 0)
                {
                    try
                    {
                        using (var admRepo = new AdminRepository())
                        {
                            // SingleOrDefault throws if more than one channel matches. The catch
                            // below then logs the error and the lock flag stays false.
                            var salesChannel = admRepo.GetSalesChannels().Where(s => s.SalesChannelId == salesChannelId).SingleOrDefault();

                            if (salesChannel != null)
                            {
                                // The flag is set only when the configured channel exists in the
                                // admin repository.
                                lockForAutomatedOrderProcessing = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Email.SendErrorEmail(ex, General.SourceApplicationName,
                                                 "NeweggMarketplaceGetOrders.ProcessNewEggOrders",
                                                 String.Format("An error occured while trying to retrieve automate order proces flag"));
                    }
                }


                // With a null OrderInfoList the loop is skipped and the confirmation list stays
                // empty.
                if (responseBody.OrderInfoList != null)
                {
                    foreach (var order in responseBody.OrderInfoList)
                    {
                        orderProcessedCount += 1;
                        // Progress is reported on every fifth order, that is after orders 5, 10,
                        // 15 and so on.
                        if (orderProcessedCount % 5 == 0)
                        {
                            ReportStatus(0, orderProcessedCount.ToString() + " Newegg Orders processed");
                        }

                        try
                        {
                            NeweggOrder existingOrder = null;
                            using (OrderRepository oRepo = new OrderRepository())
                            {
                                // A short-lived repository per lookup. It is disposed before any
                                // save, which uses its own instance.
                                existingOrder = oRepo.GetNewEggOrder(order.OrderNumber);
                            }
                            // Orders already stored are not updated. They are only re-queued for
                            // confirmation when Newegg still reports them as downloaded.
                            if (existingOrder != null)
                            {
                                ReportStatus(0, orderProcessedCount.ToString() + " Newegg Order already exists in our system. Newegg Order Id: " + order.OrderNumber);

                                if (order.OrderDownloaded == GetOrderInfoResponse.NeweggAPIResponseResponseBodyOrderInfoOrderDownloaded.@true)
                                    ordersToConfirm.Add(order.OrderNumber);

                                continue;
                            }

                            // From here the variable holds a new order, marked Added so
                            // InsertOrUpdateNeweggOrder inserts it.
                            existingOrder = new NeweggOrder();
                            existingOrder.ObjectState = ObjectState.Added;
                            existingOrder.CreateDate = DateTime.Now;
                            existingOrder.ModifyDate = DateTime.Now;

                            if (existingOrder.ObjectState == ObjectState.Added)
                                existingOrder.LockedForAutomatedProcessing = lockForAutomatedOrderProcessing;

                            existingOrder.NeweggOrderId = order.OrderNumber;
                            existingOrder.SellerId = order.SellerID;
                            // An empty invoice number becomes null. A non-numeric one makes
                            // Convert.ToInt32 throw, which the per-order catch handles by skipping
                            // the whole order.
                            existingOrder.NeweggInvoiceNo = !String.IsNullOrEmpty(order.InvoiceNumber) ? Convert.ToInt32(order.InvoiceNumber) : (int?)null;
                            // The enum's ToString gives its member name, for example "true".
                            // ProcessNeweggOrderConfirmations writes that same string once Newegg
                            // confirms.
                            existingOrder.OrderDownloaded = order.OrderDownloaded.ToString();
                            // Convert.ToDateTime parses with the current culture, and an
                            // unparsable date throws into the per-order catch.
                            existingOrder.OrderDate = Convert.ToDateTime(order.OrderDate);
                            existingOrder.OrderStatus = order.OrderStatus;
                            existingOrder.OrderStatusDescription = order.OrderStatusDescription.ToString();
                            existingOrder.CustomerName = order.CustomerName;
                            existingOrder.CustomerPhoneNumber = order.CustomerPhoneNumber;
                            existingOrder.CustomerEmailAddress = order.CustomerEmailAddress;
                            existingOrder.ShipToAddressLine1 = order.ShipToAddress1;
                            existingOrder.ShipToAddressLine2 = StringUtil.ToStringForDatabase(order.ShipToAddress2);
                            existingOrder.ShipToCity = order.ShipToCityName;
                            existingOrder.ShipToState = order.ShipToStateCode;
                            existingOrder.ShipToZipCode = order.ShipToZipCode;

                            // The comparison is case-insensitive because of ToUpper: "United
                            // States" is stored as "US", and any other value is stored as
                            // received. A null country code throws into the per-order catch.
                            if (order.ShipToCountryCode.ToUpper() == "UNITED STATES")
                                existingOrder.ShipToCountry = "US";
                            else
                                existingOrder.ShipToCountry = order.ShipToCountryCode;

                            existingOrder.ShipService = order.ShipService;
                            existingOrder.ShipToFirstName = order.ShipToFirstName;
                            existingOrder.ShipToLastName = order.ShipToLastName;
                            existingOrder.ShipToCompany = order.ShipToCompany;
                            existingOrder.OrderItemAmount = order.OrderItemAmount;
                            existingOrder.ShippingAmount = order.ShippingAmount;
                            existingOrder.DiscountAmount = order.DiscountAmount;
                            existingOrder.OrderQty = order.OrderQty;
                            existingOrder.RefundAmount = order.RefundAmount;
                            existingOrder.OrderTotalAmount = order.OrderTotalAmount;
                            existingOrder.IsAutoVoid = order.IsAutoVoid.ToString();
                            existingOrder.SalesChannel = order.SalesChannel;
                            existingOrder.FulfillmentOption = order.FulfillmentOption;
                            existingOrder.SalesChannelId = salesChannelId;

                            // A null ItemInfoList throws here, so the order is skipped and
                            // reported by the per-order catch.
                            foreach (var orderItem in order.ItemInfoList)
                            {
                                decimal? orderLineReferalFee = null;
                                double? referalFee = null;
                                // A failed referral fee lookup is emailed and marks the task
                                // CompletedWithErrors, but the line is still built and falls back
                                // to the other earnings formulas.
                                try
                                {

                                    using (MarketplaceProductClassificationRepository marketplaceProductClassificationRepo = new MarketplaceProductClassificationRepository())
                                    {
                                        // The fee comes back as a percentage; dividing by 100
                                        // turns, for example, 15 into the rate 0.15.
                                        referalFee = marketplaceProductClassificationRepo.FindMarketplaceCommissionCategoryReferralFee(orderItem.MfrPartNumber, salesChannelId);
                                        if (referalFee != null)
                                            orderLineReferalFee = Convert.ToDecimal(referalFee / 100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Email.SendErrorEmail(ex, General.SourceApplicationName,
                                                             "NeweggMarketplaceGetOrders.ProcessNewEggOrders",
                                                             String.Format("An error occured while trying to find the referral fee of {0} on Newegg Order {1}", orderItem.MfrPartNumber, order.OrderNumber));
                                    TaskStatus = FeedTaskStatus.CompletedWithErrors;
                                }

                                NeweggOrderLine newOrderLine = new NeweggOrderLine();
                                newOrderLine.ObjectState = ObjectState.Added;
                                newOrderLine.CreateDate = DateTime.Now;
                                newOrderLine.ModifyDate = DateTime.Now;
                                newOrderLine.SellerPartNo = orderItem.SellerPartNumber;
                                newOrderLine.NeweggItemNo = orderItem.NeweggItemNumber;
                                newOrderLine.MfgPartNo = orderItem.MfrPartNumber;
                                newOrderLine.UpcCode = StringUtil.ToStringForDatabase(orderItem.UPCCode);
                                newOrderLine.Description = StringUtil.ToStringForDatabase(orderItem.Description);
                                newOrderLine.OrderedQty = orderItem.OrderedQty;
                                newOrderLine.ShippedQty = orderItem.ShippedQty;
                                newOrderLine.UnitPrice = orderItem.UnitPrice;
                                newOrderLine.ExtendUnitPrice = orderItem.ExtendUnitPrice;
                                newOrderLine.UnitShippingCharge = orderItem.UnitShippingCharge;
                                newOrderLine.ExtendShippingCharge = orderItem.ExtendShippingCharge;
                                newOrderLine.Status = orderItem.Status;
                                newOrderLine.StatusDescription = orderItem.StatusDescription;

                                //figure out what the estimated earnings will be based on either commission percentage  on the product's
                                //classification on this marketplace
                                decimal? lineEstEarnings = null;
                                // Commission is charged on item plus shipping, but shipping is not
                                // added back to earnings. For example, price 100, shipping 10 and
                                // rate 0.15 give 100 - 110 * 0.15 = 83.5.
                                if (orderLineReferalFee != null)
                                {
                                    lineEstEarnings = orderItem.ExtendUnitPrice - (orderItem.ExtendUnitPrice + orderItem.ExtendShippingCharge) * orderLineReferalFee.Value;
                                }
                                else
                                    if (salesChannelId == 5)
                                    {
                                        //hard-coding 6% reduction since it was not specified in Classification system
                                        lineEstEarnings = (orderItem.ExtendUnitPrice + orderItem.ExtendShippingCharge) * 0.94M;
                                    }
                                    else
                                        lineEstEarnings = (orderItem.ExtendUnitPrice + orderItem.ExtendShippingCharge) * estimatedEarningsMultiplier;

                                // Every branch above assigns lineEstEarnings, so Value does not
                                // throw here.
                                newOrderLine.EstimatedEarnings = lineEstEarnings.Value;
                                newOrderLine.CreateDate = DateTime.Now;
                                newOrderLine.ModifyDate = DateTime.Now;
                                existingOrder.NeweggOrderLines.Add(newOrderLine);
                            }

                            // The order and all its lines are saved in one call, after every line
                            // has been built.
                            try
                            {
                                using (OrderRepository dataRepo = new OrderRepository())
                                {
                                    dataRepo.InsertOrUpdateNeweggOrder(existingOrder);
                                    // Queued for confirmation only after a successful save, so an
                                    // order that failed to save is not confirmed as downloaded.
                                    ordersToConfirm.Add(order.OrderNumber);
                                }
                            }
                            catch (Exception ex)
                            {
                                Email.SendErrorEmail(ex, General.SourceApplicationName,
                                                         "NeweggMarketplaceGetOrders.ProcessNewEggOrders",
                                                         String.Format("An error occured while trying to save Newegg Order {0}", order.OrderNumber));
                                // A save failure lowers the status but does not stop the loop; the
                                // next order is still processed.
                                TaskStatus = FeedTaskStatus.CompletedWithErrors;
                            }
                        }
                        catch (Exception exOrderProcessing)
                        {
                            ReportStatus(0, "An error occurred while trying to process Newegg Order " + order.OrderNumber);
                            Email.SendErrorEmail(exOrderProcessing, General.SourceApplicationName,
                                                         "NeweggMarketplaceGetOrders.ProcessNewEggOrders",
                                                         String.Format("An error occured while trying to process Newegg Order {0}", order.OrderNumber));
                            // Catches any other error for this order, such as a parse failure or a
                            // null collection, so one bad order doesn't stop the others.
                            TaskStatus = FeedTaskStatus.CompletedWithErrors;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportStatus(0, "An error occurred while trying to ProcessNeweggOrders");

                Email.SendErrorEmail(ex, General.SourceApplicationName,
                                         "NeweggMarketplaceGetOrders.ProcessNewEggOrders",
                                         String.Format("An error occured while trying to process Newegg Orders."));
                // An outer failure is recorded as CompletedWithErrors rather than Failed, so
                // DoWork still advances the window.
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
            finally
            {
                ReportStatus(0, "Done processing Newegg orders.");

                // Confirmation is in finally, so orders saved before any failure are still
                // confirmed.
                ConfirmNeweggOrderAsDownloaded(ordersToConfirm);
            }
        }


        /// <summary>
        /// POST request to Newegg to let them know processed orders havre been downloaded
        /// </summary>
        private void ConfirmNeweggOrderAsDownloaded(List<string> neweggOrdersToConfirm)
        {
            // With nothing to confirm, no request is sent and nothing is reported.
            if (neweggOrdersToConfirm.Any())
            {
                ReportStatus(0, "Confirming download of  " + neweggOrdersToConfirm.Count().ToString() + " Newegg orders.");

                try
                {
                    // A separate client is built because confirmation uses its own URL and the
                    // POST verb, while the fetch client uses PUT.
                    NeweggMarketplaceWebServiceClient mwsConfirmService = new NeweggMarketplaceWebServiceClient(apiAuthorizationId, secretKey, sellerId, confirmationServiceUrl, "POST");

                    OrderConfirmRequest.NeweggAPIRequest request = new OrderConfirmRequest.NeweggAPIRequest();
                    request.OperationType = OrderConfirmRequest.NeweggAPIRequestOperationType.OrderDownloadedConfirmation;
                    request.RequestBody = new OrderConfirmRequest.NeweggAPIRequestRequestBody();
                    request.RequestBody.DownloadedOrderList = new OrderConfirmRequest.NeweggAPIRequestRequestBodyDownloadedOrderList();
                    // All queued order numbers are sent together in one request.
                    request.RequestBody.DownloadedOrderList.OrderNumber = neweggOrdersToConfirm.ToArray();

                    OrderConfirmResponse.NeweggAPIResponse response = null;
                    InvokeRetriable(DEFAULT_THROTTLED_WAIT_TIMEOUT, () =>
                    {
                        // The response is processed inside the same delegate, so local updates
                        // apply only to order numbers Newegg returned.
                        response = mwsConfirmService.ConfirmOrderDownloaded(request);
                        ProcessNeweggOrderConfirmations(response.ResponseBody);
                    });
                }
                catch (Exception ex)
                {
                    Email.SendErrorEmail(ex, General.SourceApplicationName,
                        TaskDescription + " - ConfirmNeweggOrdesAsDownloaded",
                        "An error occurred while confirming Newegg Orders.");
                    // Failed makes DoWork keep the old window even though the orders are already
                    // stored locally; the finally block still reports completion.
                    TaskStatus = FeedTaskStatus.Failed;
                    return;
                }
                finally
                {
                    ReportStatus(0, "Done processing Newegg confirmations.");
                }
            }
        }

        /// <summary>
        /// Receive the response from Newegg on our confirmation
        /// </summary>
        private void ProcessNeweggOrderConfirmations(OrderConfirmResponse.NeweggAPIResponseResponseBody responseBody)
        {
            try
            {
                // Only the order numbers Newegg lists in its reply are processed. A null
                // DownloadedOrderList throws into the outer catch.
                List<string> confirmedOrders = responseBody.DownloadedOrderList.OrderNumber.ToList<string>();

                ReportStatus(0, "Processing " + confirmedOrders.Count().ToString() + " total Newegg order confirmations.");
                foreach (string confirmedOrder in confirmedOrders)
                {
                    try
                    {
                        NeweggOrder orderToConfirm = null;
                        using (OrderRepository oRepo = new OrderRepository())
                        {
                            orderToConfirm = oRepo.GetNewEggOrder(confirmedOrder);
                        }

                        // An order number echoed by Newegg that is not stored locally is emailed
                        // and skipped, and the other orders are still processed.
                        if (orderToConfirm == null)
                        {
                            Email.SendErrorEmail(
                                                     General.SourceApplicationName,
                                                     "NeweggMarketplaceGetOrders.ProcessNeweggOrderConfirmations",
                                                     "Can't find Newegg Order " + confirmedOrder);
                            TaskStatus = FeedTaskStatus.CompletedWithErrors;
                            continue;
                        }

                        orderToConfirm.OrderDownloaded = "true";
                        // Marked Modified so InsertOrUpdateNeweggOrder updates the existing row
                        // instead of inserting a new one.
                        orderToConfirm.ObjectState = ObjectState.Modified;
                        orderToConfirm.ModifyDate = DateTime.Now;

                        try
                        {
                            using (OrderRepository dataRepo = new OrderRepository())
                            {
                                dataRepo.InsertOrUpdateNeweggOrder(orderToConfirm);
                            }
                        }
                        catch (Exception ex)
                        {
                            ReportStatus(0, "An error occurred while trying to save confirmation for Newegg Order " + confirmedOrder);
                            Email.SendErrorEmail(ex, General.SourceApplicationName,
                                                     "NeweggMarketplaceGetOrders.ProcessNeweggOrderConfirmations",
                                                     String.Format("An error occured while trying to save confirmation for Newegg Order {0}", confirmedOrder));
                            // A failed save leaves that order's local OrderDownloaded value
                            // unchanged and the loop continues.
                            TaskStatus = FeedTaskStatus.CompletedWithErrors;
                        }
                    }
                    catch (Exception exConfirmed)
                    {
                        ReportStatus(0, "An error occurred while trying to process confirmation for Newegg Order " + confirmedOrder);
                        Email.SendErrorEmail(exConfirmed, General.SourceApplicationName,
                                                 "NeweggMarketplaceGetOrders.ProcessNeweggOrderConfirmations",
                                                 String.Format("An error occured while trying to process confirmation for Newegg Order {0}", confirmedOrder));
                        TaskStatus = FeedTaskStatus.CompletedWithErrors;
                    }
                }
            }
            catch (Exception ex)
            {
                ReportStatus(0, "An error occurred while trying to process confirmation for Newegg Orders ");
                Email.SendErrorEmail(ex, General.SourceApplicationName,
                                         "NeweggMarketplaceGetOrders.ProcessNeweggOrderConfirmations",
                                         String.Format("An error occured while trying to process confirmation for Newegg Orders "));
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
        }

        /// <summary>
        /// Invokes the given method once. Exceptions are rethrown; throttled requests are not retried.
        /// </summary>
        public static void InvokeRetriable(int throttledWaitTime, RetriableMethodCall method)
        {
            // The break after a successful call and the rethrows below mean the body runs at most
            // once.
            bool retry = false;
            do
            {
                try
                {
                    method();
                    retry = false;
                    break;
                }
                catch (WebException)
                {
                    // A bare throw keeps the original stack trace, so the caller's catch and error
                    // email see the real failure point.
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            while (retry);
        }

        /// <summary>
        /// Instantiates the worker properties based on the task parameters
        /// </summary>
        private void PopulateProperties()
        {
            // Each value is the first TaskParams entry whose key matches the constant exactly.
            this.apiAuthorizationId = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_API_AUTHORIZATION_ID)).Value;
            this.secretKey = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SECRET_KEY)).Value;
            this.sellerId = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SELLER_ID)).Value;
            this.serviceUrl = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SERVICE_URL)).Value;
            this.confirmationServiceUrl = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_CONFIRMATION_SERVICE_URL)).Value;

            // Convert.ToInt32 and Convert.ToDecimal throw on non-numeric text, and DoWork's catch
            // then fails the task.
            this.salesChannelId = Convert.ToInt32(TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SALESCHANNEL_ID)).Value);
            this.estimatedEarningsMultiplier = Convert.ToDecimal(TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_ESTIMATED_EARNINGS_MULTIPLIER)).Value);

            //Format Seller ID into service URL variables
            this.serviceUrl = String.Format(this.serviceUrl, sellerId);
            // A {0} placeholder in each URL template is replaced with the seller id. The templates
            // must be set, because String.Format throws on a null format string.
            this.confirmationServiceUrl = String.Format(this.confirmationServiceUrl, sellerId);
        }

        /// <summary>
        /// Parameterless callback type for InvokeRetriable. The lambdas passed to it capture locals
        /// such as responseReport and response, so values assigned inside them are visible
        /// afterwards.
        /// </summary>
        public delegate void RetriableMethodCall();
    }
}
