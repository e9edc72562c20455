/*
 * Sends shipment tracking for Newegg marketplace orders and stores the order status each reply
 * returns. DoWork calls PopulateProperties to load credentials, seller id, service URL and sales
 * channel from the task parameters, then SendTracking, which reads tracking rows from
 * OrderRepository, groups them by order and by package, and sends one shipment request per order.
 * ProcessTracking handles each reply, updating the stored order status and reporting rejected
 * packages. An error on one order sets CompletedWithErrors and the loop goes on, while an error
 * before the loop sets Failed. DoWork advances TaskLastRunFileDate only when the run did not fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VaultProcessor.BLL;
using VaultDataLayer.Models;
using VaultDbModel;
using Calvino.IntegrationLibrary.NeweggMarketplace;
using Calvino.IntegrationLibrary.NeweggMarketplace.ShipmentRequest;
using ShipmentRequest = Calvino.IntegrationLibrary.NeweggMarketplace.ShipmentRequest;
using ShipmentResponse = Calvino.IntegrationLibrary.NeweggMarketplace.ShipmentResponse;
using Calvino.EnterpriseLibrary;


namespace VaultProcessor.WebServices.NeweggMarketplaceSendTracking
{
    class NeweggMarketplaceSendTracking : BaseWorker
    {
        /// <summary>
        /// Keys looked up in TaskParams by PopulateProperties; a match must be exact.
        /// </summary>
        private const string PARAM_API_AUTHORIZATION_ID = "ApiAuthorizationId";
        private const string PARAM_SECRET_KEY = "SecretKey";
        private const string PARAM_SELLER_ID = "SellerId";
        private const string PARAM_SERVICE_URL = "ServiceUrl";
        private const string PARAM_SALES_CHANNEL_ID = "SalesChannelId";

        private string apiAuthorizationId { get; set; }
        private string secretKey { get; set; }
        private string sellerId { get; set; }
        private string serviceUrl { get; set; }
        /// <summary>
        /// Nullable, but PopulateProperties always assigns it a value, 0 when the parameter is
        /// absent.
        /// </summary>
        private int? saleschannelId { get; set; }

        /// <summary>
        /// A parameterless call handed to InvokeRetriable; SendTracking passes a lambda that sends
        /// and then processes one order.
        /// </summary>
        public delegate void RetriableMethodCall();
        /// <summary>
        /// Milliseconds, so 60000 is one minute; passed as InvokeRetriable's throttledWaitTime.
        /// </summary>
        public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 60000;

        public override void DoWork()
        {
            // Kept so a failed run can restore the previous last-run date; with no earlier run it
            // falls back to 12 hours before now (TimeSpan of 0 days, -12 hours).
            DateTime prevFeedDate;
            if (!TaskLastRunFileDate.HasValue)
                prevFeedDate = DateTime.Now.Add(new TimeSpan(0,-12,0,0));
            else
                prevFeedDate = TaskLastRunFileDate.Value;
            
            // Taken before any work, so a successful run records when it started, not when it
            // finished.
            DateTime runDate = DateTime.Now;

            bool error = false;
            try
            {
                // Must run first: SendTracking relies on the credentials, URL and sales channel it
                // sets, and a missing or bad parameter throws here, which fails the task.
                PopulateProperties();

                 SendTracking();
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
                error = true;
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // SendTracking can set Failed without throwing, so the status is checked as well
                // as the error flag.
                if (error || TaskStatus == FeedTaskStatus.Failed)
                {
                    TaskStatus = FeedTaskStatus.Failed;
                    TaskLastRunFileDate = prevFeedDate;
                }
                else
                {
                    // Unkown means nothing set a status during the run; CompletedWithErrors set by
                    // an order is kept.
                    if (TaskStatus == FeedTaskStatus.Unkown)
                        TaskStatus = FeedTaskStatus.Completed;

                    TaskLastRunFileDate = runDate;
                }
            }
        }

        private void SendTracking()
        {
            // Outer guard for the data fetch and grouping; an error there fails the whole task,
            // while per-order errors are caught inside the loop.
            try
            {
                 List<spGetNeweggOrderTrackingExportData_Result> neweggOrderTrackingData = new List<spGetNeweggOrderTrackingExportData_Result>();

                 using (OrderRepository repo = new OrderRepository())
                 {
                     neweggOrderTrackingData = repo.GetNeweggOrderTrackingData(TaskId, saleschannelId);
                 }

                // Groups by an anonymous type, which compares by value, so rows with equal
                // NeweggOrderId fall into one group. The query is deferred and is evaluated by
                // Count() and again by the foreach.
                var groupedbyNewEggOrderId = from i in neweggOrderTrackingData
                                   group i by new
                                   { 
                                       i.NeweggOrderId 
                                   } into g
                                   select new
                                   {
                                        NeweggOrderId = g.Key.NeweggOrderId,
                                        Packages = g.ToList()
                                   };

                ReportStatus(exStatusTypes.Message, "Processing " + groupedbyNewEggOrderId.Count().ToString() + " Newegg Order Packages.");

                // Counts orders (groups), not individual packages, despite the message text.
                int sentPackages = 0;
                foreach (var item in groupedbyNewEggOrderId)
                {
                    sentPackages = sentPackages + 1;
                    // Reports progress after orders 5, 10, 15 and so on.
                    if (sentPackages % 5 == 0)
                    {
                        ReportStatus(exStatusTypes.Message, sentPackages.ToString() + " Newegg Order Packages processed");
                    }

                    // Any failure here only affects this order: it is reported, emailed and marks
                    // the task CompletedWithErrors before moving on.
                    try
                    {
                        // A new client is built for each order, set up with the "PUT" method.
                        NeweggMarketplaceWebServiceClient mwsService = new NeweggMarketplaceWebServiceClient(this.apiAuthorizationId, this.secretKey, this.sellerId, this.serviceUrl, "PUT");

                        Calvino.IntegrationLibrary.NeweggMarketplace.UpdateOrderStatusRequest.UpdateOrderStatus orderStatusUpdate = new Calvino.IntegrationLibrary.NeweggMarketplace.UpdateOrderStatusRequest.UpdateOrderStatus() { Action = Calvino.IntegrationLibrary.NeweggMarketplace.UpdateOrderStatusRequest.UpdateOrderStatusAction.Change };

                        SerializationUtil.XmlSerialize<Calvino.IntegrationLibrary.NeweggMarketplace.UpdateOrderStatusRequest.UpdateOrderStatus>(orderStatusUpdate);

                        ShipmentRequest.Shipment shipRequest = new ShipmentRequest.Shipment();
                        shipRequest.Header = new ShipmentHeader();

                        shipRequest.Header.SellerID = this.sellerId;
                        // Convert.ToInt32 throws on a non-numeric id, which the per-order catch
                        // handles.
                        shipRequest.Header.SONumber = Convert.ToInt32(item.NeweggOrderId);

                        List<ShipmentPackageListPackage> shipmentPackageList = new List<ShipmentPackageListPackage>();
                        // Rows sharing tracking number, ship date, carrier and service form one
                        // package. Example: three rows with the same four values but different
                        // items give one package with three items, while the same tracking number
                        // with two services gives two packages.
                        var groupedByPackage = from p in item.Packages
                                               group p by new
                                               {
                                                   p.TrackingNo,
                                                   p.ShipDate,
                                                   p.ShipCarrier,
                                                   p.ShipService
                                               } into g
                                               select new
                                               {
                                                   TrackingNo = g.Key.TrackingNo,
                                                   ShipDate = g.Key.ShipDate,
                                                   ShipCarrier = g.Key.ShipCarrier,
                                                   ShipService = g.Key.ShipService,
                                                   Items = g.ToList()
                                               };

                        foreach (var package in groupedByPackage)
                        {
                            ShipmentPackageListPackage shipmentPackageListPackage = new ShipmentPackageListPackage();
                            shipmentPackageListPackage.TrackingNumber = package.TrackingNo;
                            // A null ShipDate throws here and fails this order; the date is
                            // written in the current culture's short date format.
                            shipmentPackageListPackage.ShipDate = package.ShipDate.Value.ToShortDateString();
                            shipmentPackageListPackage.ShipCarrier = package.ShipCarrier;
                            shipmentPackageListPackage.ShipService = package.ShipService;

                            // Added before ItemList is filled; the list holds the same object, so
                            // the item array set below still appears in the request.
                            shipmentPackageList.Add(shipmentPackageListPackage);

                            List<ShipmentPackageListPackageItem> shipmentPackageListPackageItemList = new List<ShipmentPackageListPackageItem>();
                            foreach (spGetNeweggOrderTrackingExportData_Result packageItem in package.Items)
                            {
                                ShipmentPackageListPackageItem shipmentPackageListPackageItem = new ShipmentPackageListPackageItem();
                                shipmentPackageListPackageItem.NeweggItemNumber = packageItem.NeweggItemNo;
                                shipmentPackageListPackageItem.SellerPartNumber = packageItem.SellerPartNo;
                                // A null QtyShipped throws and fails this order.
                                shipmentPackageListPackageItem.ShippedQty = packageItem.QtyShipped.Value;

                                shipmentPackageListPackageItemList.Add(shipmentPackageListPackageItem);
                            } 
                            shipmentPackageListPackage.ItemList = shipmentPackageListPackageItemList.ToArray();
                        }

                        shipRequest.PackageList = new ShipmentPackageList();
                        shipRequest.PackageList.Package = shipmentPackageList.ToArray();

                        SerializationUtil.XmlSerialize<ShipmentRequest.Shipment>(shipRequest);

                        ShipmentResponse.UpdateOrderStatusInfo response = null;

                        // The lambda assigns the captured response and processes it within the
                        // same call, so a send error reaches the per-order catch while
                        // ProcessTracking handles its own errors.
                        InvokeRetriable(DEFAULT_THROTTLED_WAIT_TIMEOUT, () =>
                        {
                            response = mwsService.SendTracking(item.NeweggOrderId, shipRequest);
                            ProcessTracking(response);
                        });
                    }
                    catch (Exception ex)
                    {
                        ReportStatus(exStatusTypes.Message, "An error occurred while trying to process Newegg Order " + item.NeweggOrderId);
                        Email.SendErrorEmail(ex, "VaultProcessor", "NeweggMarketplaceSendTracking.GetOrderStatuses", "An error occured while trying to process Newegg Order status for order " + item.NeweggOrderId);
                        TaskStatus = FeedTaskStatus.CompletedWithErrors;
                    }  
                }
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, TaskDescription + " - GetOrderStatuses", "An error occurred while getting order statuses.");
                // Marks Failed without rethrowing; DoWork's finally sees this status and keeps the
                // previous last-run date.
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Runs after the outer catch as well, so the done message is always reported.
                ReportStatus(exStatusTypes.Message, "Done processing Newegg order status updates.");
            }
        }

        /// <summary>
        /// Handles one shipment reply and records problems only by status reports, emails and
        /// CompletedWithErrors, never by throwing. A null response or missing section raises an
        /// exception that the catch at the end handles the same way.
        /// </summary>
        private void ProcessTracking(ShipmentResponse.UpdateOrderStatusInfo response)
        {
            try
            {
            
                    // FailCount is text: empty or "0" is treated as no failures, while "2" reports
                    // two failed packages.
                    if (!string.IsNullOrEmpty(response.PackageProcessingSummary.FailCount) && response.PackageProcessingSummary.FailCount != "0")
                    {
                        ReportStatus(exStatusTypes.Message, response.PackageProcessingSummary.FailCount + " Packages failed to process.");
                    }
           
                    NeweggOrder neweggOrder = null;
                    using (OrderRepository repo = new OrderRepository())
                    {
                        neweggOrder = repo.GetNewEggOrder(response.Result.OrderNumber);
                    }

                    if (neweggOrder == null)
                    {
                        Email.SendErrorEmail("VaultProcesor", "NeweggMarketplaceSendTracking.ProcessTracking", "Newegg Order doesn't exist in our system: " + response.Result.OrderNumber);
                        TaskStatus = FeedTaskStatus.CompletedWithErrors;
                    }
                    else
                    {

                        bool hasChanges = false;
                        // Compares the enum name of the returned status with the stored
                        // description and writes only on a difference, so an unchanged status
                        // causes no save.
                        if (neweggOrder.OrderStatusDescription != response.Result.OrderStatus.ToString())
                        {
                            neweggOrder.OrderStatusDescription = response.Result.OrderStatus.ToString();
                            hasChanges = true;
                        }

                        if (hasChanges)
                        {
                            // The entity is marked modified and given a new ModifyDate before it
                            // goes to InsertOrUpdateNeweggOrder.
                            neweggOrder.ObjectState = ObjectState.Modified;
                            neweggOrder.ModifyDate = DateTime.Now;

                            try
                            {
                                using (OrderRepository repo = new OrderRepository())
                                {
                                    repo.InsertOrUpdateNeweggOrder(neweggOrder);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failed save is reported but not rethrown, so the package
                                // results below are still checked.
                                Email.SendErrorEmail(ex, "VaultProcessor", "NeweggMarketplaceSendTracking.ProcessNewEggOrders", "An error occured while trying to save Newegg Order Tracking status update for order number " + neweggOrder.NeweggOrderId);
                                TaskStatus = FeedTaskStatus.CompletedWithErrors;
                            }
                        }

                        foreach(ShipmentResponse.UpdateOrderStatusInfoResultShipmentPackage package in response.Result.Shipment.PackageList)
                        {
                            // ToUpper makes "False" and "false" match too; a null ProcessResult
                            // throws and falls to the outer catch.
                            if (package.ProcessResult.ToUpper() == "FALSE")
                            {
                                ReportStatus(exStatusTypes.Message, "Package with tracking no " + package.TrackingNumber + " failed to save for Newegg Order " + response.Result.OrderNumber + ".  Error Description: " + package.ProcessResult);
                                Email.SendErrorEmail("VaultProcessor", "NeweggMarketplaceSendTracking.ProcessTracking", "Package with tracking no " + package.TrackingNumber + " failed to save for Newegg Order " + response.Result.OrderNumber + ".  Error Description: " + package.ProcessResult);
                            }
                        }
                    }
                }
            catch (Exception ex)
            {
                ReportStatus(exStatusTypes.Message, "An error occurred while trying to ProcessTracking");
                Email.SendErrorEmail(ex, "VaultProcessor", "NeweggMarketplaceSendTracking.ProcessTracking", "An error occured while trying to process Newegg Tracking Response.");
                TaskStatus = FeedTaskStatus.CompletedWithErrors;
            }
        }

        /// <summary>
        /// Runs the call in a loop guarded by tryAgain, which is reset to false before each
        /// attempt; both catch clauses rethrow, so any exception, WebException included, reaches
        /// the caller.
        /// </summary>
        public static void InvokeRetriable(int throttledWaitTime, RetriableMethodCall method)
        {
            bool tryAgain;
            do
            {
                tryAgain = false;
                try
                {
                    method.Invoke();
                }
                catch (System.Net.WebException)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }

            } while (tryAgain);
        }

        private void PopulateProperties()
        {
            // Each value comes from the first parameter whose key equals the constant.
            apiAuthorizationId = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_API_AUTHORIZATION_ID)).Value;
            secretKey = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SECRET_KEY)).Value;
            sellerId = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SELLER_ID)).Value;
            serviceUrl = TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SERVICE_URL)).Value;

            // Convert.ToInt32 turns a null value into 0 and throws on non-numeric text, which
            // fails the task in DoWork.
            saleschannelId = Convert.ToInt32(TaskParams.FirstOrDefault((p) => p.Key.Equals(PARAM_SALES_CHANNEL_ID)).Value);      
          
            // ServiceUrl is a format string: the seller id replaces its {0} placeholder, and a
            // null URL throws here.
            serviceUrl = string.Format(serviceUrl, sellerId);
        }
    }
}
