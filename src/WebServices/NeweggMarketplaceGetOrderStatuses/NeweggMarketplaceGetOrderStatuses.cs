/*
 * Scheduled worker that refreshes the stored status of Newegg orders. DoWork loads the task
 * parameters, then GetOrderStatuses loads the orders due for status processing in one sales
 * channel. It asks the Newegg service for each order's status and passes each reply to
 * ProcessNewEggOrder, which writes back changed fields and starts a cancellation for void orders.
 * An error for one order is emailed and lowers TaskStatus to CompletedWithErrors without stopping
 * the loop, while an error outside the loop marks the task Failed. DoWork reads TaskStatus at the
 * end to decide whether the last-run date moves forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VaultProcessor.WebServices.NeweggMarketplaceGetOrderStatuses
{
	class NeweggMarketplaceGetOrderStatuses : BLL.BaseWorker
	{
		private const string PARAM_API_AUTHORIZATION_ID = "ApiAuthorizationId";
		private const string PARAM_SECRET_KEY = "SecretKey";
		private const string PARAM_SELLER_ID = "SellerId";
		private const string PARAM_SERVICE_URL = "ServiceUrl";
		private const string PARAM_SALESCHANNEL_ID = "SalesChannelId";

		private string apiAuthorizationId { get; set; }
		private string secretKey { get; set; }
		private string sellerId { get; set; }
		private string serviceUrl { get; set; }
		private Int32 salesChannelId { get; set; }

		public const int DEFAULT_THROTTLED_WAIT_TIMEOUT = 60000;

		public NeweggMarketplaceGetOrderStatuses()
		{
			// Set before any work so that every error email this worker sends carries this
			// application name.
			Calvino.IntegrationLibrary.General.SourceApplicationName = "CalvinoProcessor";
		}

		public override void DoWork()
		{
			// With no recorded last run, the fallback is twelve hours before now; currentRunDate
			// is captured before the work starts.
			var lastRunDate = TaskLastRunFileDate.HasValue ? TaskLastRunFileDate.Value : DateTime.Now.AddHours(-12);
			var currentRunDate = DateTime.Now;
			var hasErrors = false;

			try
			{
				PopulateProperties();
				GetOrderStatuses();
			}
			catch (Exception ex)
			{
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, Calvino.IntegrationLibrary.General.SourceApplicationName, TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
				hasErrors = true;
				TaskStatus = BLL.FeedTaskStatus.Failed;
			}
			finally
			{
				// GetOrderStatuses catches its own errors and sets Failed instead of throwing, so
				// TaskStatus is checked here as well as hasErrors. On failure the last-run date is
				// put back to its earlier value; otherwise it moves to the start time of this run.
				if (hasErrors || TaskStatus == BLL.FeedTaskStatus.Failed)
				{
					TaskStatus = BLL.FeedTaskStatus.Failed;
					TaskLastRunFileDate = lastRunDate;
				}
				else
				{
					// A CompletedWithErrors status set during the loop is kept, and only a status
					// nothing has changed becomes Completed; the date advances in both cases.
					if (TaskStatus == BLL.FeedTaskStatus.Unkown)
					{
						TaskStatus = BLL.FeedTaskStatus.Completed;
					}
					TaskLastRunFileDate = currentRunDate;
				}
			}
		}

		private void GetOrderStatuses()
		{
			try
			{
				var vaultNeweggOrders = new List<VaultDbModel.NeweggOrder>();
				using (var db = new VaultDataLayer.Models.OrderRepository())
				{
					// Sorting by InternalOrderId fixes the processing order, and the repository is
					// disposed before any web calls are made.
					vaultNeweggOrders = db.GetNeweggOrdersForStatusProcessing(salesChannelId).OrderBy(p => p.InternalOrderId).ToList();
				}

				ReportStatus(0, "Processing " + vaultNeweggOrders.Count() + " total Newegg Orders.");

				int counter = 0;
				foreach (VaultDbModel.NeweggOrder order in vaultNeweggOrders)
				{
					counter++;

					// Progress is reported on every fifth order, e.g. after orders 5, 10 and 15.
					if (counter % 5 == 0)
					{
						ReportStatus(0, counter + " Newegg Orders processed");
					}

					try
					{
						// A new client is built for each order from the values loaded by
						// PopulateProperties.
						var mwsService = new Calvino.IntegrationLibrary.NeweggMarketplace.NeweggMarketplaceWebServiceClient(apiAuthorizationId, secretKey, sellerId, serviceUrl, "GET");

						Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderStatusResponse.QueryOrderStatusInfo response = null;

						// The lambda both fetches and processes the reply, so an exception from
						// GetOrderStatus reaches the catch below, which flags this order and moves
						// on to the next one.
						var method = new RetriableMethodCall(() =>
						{
							response = mwsService.GetOrderStatus(order.NeweggOrderId);
							ProcessNewEggOrder(response);
						});

						//Call the method that may throw an exception.
						InvokeRetriable(DEFAULT_THROTTLED_WAIT_TIMEOUT, method);
					}
					catch (Exception ex)
					{
						ReportStatus(0, "An error occurred while trying to process Newegg Order " + order.NeweggOrderId);
						Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, Calvino.IntegrationLibrary.General.SourceApplicationName, "NeweggMarketplaceGetOrderStatuses.GetOrderStatuses", "An error occured while trying to process Newegg Order status for order " + order.NeweggOrderId);
						TaskStatus = BLL.FeedTaskStatus.CompletedWithErrors;
					}
				}
			}
			catch (Exception ex)
			{
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, Calvino.IntegrationLibrary.General.SourceApplicationName, TaskDescription + " - GetOrderStatuses", "An error occurred while getting order statuses.");
				TaskStatus = BLL.FeedTaskStatus.Failed;
			}
			finally
			{
				ReportStatus(0, "Done processing Newegg order status updates.");
			}
		}

		private void ProcessNewEggOrder(Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderStatusResponse.QueryOrderStatusInfo response)
		{
			try
			{
				VaultDbModel.NeweggOrder vaultNeweggOrder = null;
				using (var db = new VaultDataLayer.Models.OrderRepository())
				{
					// The stored order is found by the order number in the reply, not taken from
					// the loop's order object.
					vaultNeweggOrder = db.GetNewEggOrder(response.OrderNumber);
				}

				// An order missing from the database is reported by email and marks the run
				// CompletedWithErrors; nothing is written for it.
				if (vaultNeweggOrder == null)
				{
					Calvino.EnterpriseLibrary.Email.SendErrorEmail(Calvino.IntegrationLibrary.General.SourceApplicationName, "NeweggMarketplaceGetOrderStatuses.ProcessNewEggOrders", "Newegg Order doesn't exist in our system: " + response.OrderNumber);
					TaskStatus = BLL.FeedTaskStatus.CompletedWithErrors;
				}
				else
				{
					// Set when any of the three compared fields differs, so an unchanged order
					// causes no database write.
					var isUpdatingRecord = false;

					//Process OrderStatus Code + Description
					if (vaultNeweggOrder.OrderStatus != response.OrderStatusCode)
					{
						vaultNeweggOrder.OrderStatus = response.OrderStatusCode;
						isUpdatingRecord = true;
					}
					if (vaultNeweggOrder.OrderStatusDescription != response.OrderStatusName.ToString())
					{
						vaultNeweggOrder.OrderStatusDescription = response.OrderStatusName.ToString();
						isUpdatingRecord = true;
					}

					//Process OrderDownloaded Property
					if (vaultNeweggOrder.OrderDownloaded != response.OrderDownloaded.ToString())
					{
						vaultNeweggOrder.OrderDownloaded = response.OrderDownloaded.ToString();
						isUpdatingRecord = true;
					}

					//Only Save if we updated fields
					if (isUpdatingRecord)
					{
						vaultNeweggOrder.ObjectState = VaultDbModel.ObjectState.Modified;
						vaultNeweggOrder.ModifyDate = DateTime.Now;
						// A failed save is caught here so the void check below still runs for this
						// order.
						try
						{
                            using (var db = new VaultDataLayer.Models.OrderRepository())
                            {
                                db.InsertOrUpdateNeweggOrder(vaultNeweggOrder);
                            }
						}
						catch (Exception ex)
						{
                            Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, Calvino.IntegrationLibrary.General.SourceApplicationName, "NeweggMarketplaceGetOrderStatuses.ProcessNewEggOrders", "An error occured while trying to save Newegg Order status update for order number " + response.OrderNumber);
							TaskStatus = BLL.FeedTaskStatus.CompletedWithErrors;
						}
					}
                    // Checked on every reply, whether or not a field changed; ToUpper lets any
                    // casing of VOID match.
                    if (response.OrderStatusName.ToString().ToUpper() == "VOID")
                    {
                        Calvino.IntegrationLibrary.General.ProcessMarketplaceCancellation("Newegg", vaultNeweggOrder.NeweggOrderId, (int)vaultNeweggOrder.InternalOrderId, (int)VaultDbModel.Order.CancellationReason.NeweggOrderCanceled);
                    }
				}
			}
			catch (Exception ex)
			{
				ReportStatus(0, "An error occurred while trying to ProcessNeweggOrders");
				Calvino.EnterpriseLibrary.Email.SendErrorEmail(ex, Calvino.IntegrationLibrary.General.SourceApplicationName, "NeweggMarketplaceGetOrderStatuses.ProcessNewEggOrders", "An error occured while trying to process Newegg Orders.");
				TaskStatus = BLL.FeedTaskStatus.CompletedWithErrors;
			}
		}

		public delegate void RetriableMethodCall();
		public static void InvokeRetriable(int throttledWaitTime, RetriableMethodCall method)
		{
			// Runs the method and lets any exception pass to the caller. The loop repeats only
			// while shouldRetry is true, and it is reset to false at the start of each pass.
			bool shouldRetry;

			do
			{
				shouldRetry = false;

				try
				{
					method();
				}
				catch (System.Net.WebException)
				{
					throw;
				}
				catch (Exception)
				{
					throw;
				}


			} while (shouldRetry);
		}

		private void PopulateProperties()
		{
			// Each value is looked up by its key among the task parameters.
			apiAuthorizationId = (TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_API_AUTHORIZATION_ID))).Value;
			secretKey = (TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SECRET_KEY))).Value;
			sellerId = (TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SELLER_ID))).Value;
			serviceUrl = (TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SERVICE_URL))).Value;
			// The sales channel id is converted to Int32 and selects which orders GetOrderStatuses
			// loads.
			salesChannelId = Convert.ToInt32((TaskParams.FirstOrDefault(p => p.Key.Equals(PARAM_SALESCHANNEL_ID))).Value);

			// Any {0} placeholder in the configured URL is replaced with the seller id; a URL
			// without one comes back unchanged.
			serviceUrl = string.Format(serviceUrl, sellerId);
		}
	}
}
