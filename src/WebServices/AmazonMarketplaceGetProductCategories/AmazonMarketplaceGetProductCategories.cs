/*
 * Fetches the categories of each ASIN from the MWS Products GetProductCategoriesForASIN call and
 * keeps the first one as a MarketplaceProductCategory row for the internal marketplace id. DoWork
 * reads the task parameters, builds one MWS client and hands control to GetProductCategories.
 * GetProductCategories walks the ASIN list in order and passes each answer to SaveProductCategory.
 * A failure for one ASIN is logged or mailed, sets errorOccured and moves on to the next ASIN,
 * while a failure outside that loop fails the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MarketplaceWebServiceProducts;
using MarketplaceWebServiceProducts.Model;

using Calvino.IntegrationLibrary.AmazonMarketplace;

using VaultDataLayer.Models;
using VaultDbModel;
using VaultProcessor.BLL;


namespace VaultProcessor.WebServices.AmazonMarketplaceGetProductCategories
{
    /// <summary>
    /// Stores the Amazon category (id, name, parent) of each active ASIN for the internal marketplace.
    /// </summary>
    class AmazonMarketplaceGetProductCategories : BaseWorker
    {
        /// <summary>
        /// Keys looked up in TaskParams by PopulateProperties with string.Equals, so they must
        /// match exactly and case-sensitively.
        /// </summary>
        private const string PARAM_ACCESS_KEY_ID = "AccessKeyId";
        private const string PARAM_SECRET_ACCESS_KEY = "SecretAccessKey";
        private const string PARAM_MERCHANT_ID = "MerchantId";
        private const string PARAM_MARKETPLACE_ID = "MarketplaceId";
        private const string PARAM_SERVICE_URL = "ServiceUrl";
        private const string PARAM_INTERNAL_MARKETPLACE_ID = "InternalMarketplaceId";
        private const int GET_PRODUCT_CATEGORIES_DEFAULT_THROTTLE_LIMIT = 5000;

        private string accessKeyId { get; set; }
        private string secretAccessKey { get; set; }
        private string merchantId { get; set; }
        private string marketplaceId { get; set; }
        private string serviceUrl { get; set; }
        private string applicationName { get; set; }
        private string applicationVersion { get; set; }
        private int internalMarketplaceId { get; set; }
        /// <summary>
        /// Set by any per-ASIN failure, a QuotaExceeded pause included; it turns a run that
        /// otherwise finishes into CompletedWithErrors.
        /// </summary>
        private bool errorOccured { get; set; }
        /// <summary>
        /// Built once in DoWork after PopulateProperties and reused for every request, so
        /// GetProductCategories depends on that setup having run first.
        /// </summary>
        private MarketplaceWebServiceProductsClient mwsService;

        public override void DoWork()
        {
            errorOccured = false;

            try
            {
                PopulateProperties();

                MarketplaceWebServiceProductsConfig config = new MarketplaceWebServiceProductsConfig();
                config.ServiceURL = this.serviceUrl;
                this.mwsService = new MarketplaceWebServiceProductsClient(applicationName, applicationVersion, accessKeyId, secretAccessKey, config);

                GetProductCategories();
            }
            catch (Exception exc)
            {
                // Reached for failures outside the per-ASIN try, such as a bad parameter or a
                // failed load of the ASIN list; the run is Failed even if some ASINs were already
                // saved.
                GlobalMethods.SendEmail(exc, this.TaskDescription + " - DoWork", "An error occurred while attempting to do work.");
                TaskStatus = FeedTaskStatus.Failed;
            }
            finally
            {
                // Unkown means nothing has set a status yet; Failed from the catch and Cancelled
                // from the loop are kept, so a cancelled run that also had errors still ends
                // Cancelled.
                if (TaskStatus == FeedTaskStatus.Unkown)
                {
                    TaskStatus = errorOccured ? FeedTaskStatus.CompletedWithErrors : FeedTaskStatus.Completed;
                }
                TaskLastRunFileDate = DateTime.Now;
            }
        }

        private void GetProductCategories()
        {
            List<spGetMfgPartNosForAmazonProductBindings_Result> asinList;
            using (AdminRepository repo = new AdminRepository())
            {
                asinList = repo.GetMfgPartNosForAmazonProductBindings();
            }

            ReportStatus(0, "Processing " + asinList.Count.ToString() + " Asins");

            int asinProcessed = 0;
            foreach (spGetMfgPartNosForAmazonProductBindings_Result asin in asinList)
            {
                // Checked only between ASINs, so the ASIN in progress finishes first, including a
                // five-minute quota pause.
                if (Worker.CancellationPending)
                {
                    ReportStatus(0, "Task cancelled.  Only " + asinProcessed.ToString() + " Asins were processed out of " + asinList.Count.ToString());
                    TaskStatus = FeedTaskStatus.Cancelled;
                    break;
                }

                try
                {
                    GetProductCategoriesForASINRequest request = new GetProductCategoriesForASINRequest();
                    request.SellerId = this.merchantId;
                    request.MarketplaceId = this.marketplaceId;
                    request.ASIN = asin.MarketplaceSku;

                    GetProductCategoriesForASINResponse response = null;
                    // response is assigned only inside the delegate, so it stays null unless a
                    // call of the delegate completed; a null is dereferenced on the next line and
                    // ends in the general catch as an error for this ASIN.
                    AmazonMarketplaceGetProductBindings.AmazonMarketplaceGetProductBindings.InvokeRetriable(GET_PRODUCT_CATEGORIES_DEFAULT_THROTTLE_LIMIT,
                        delegate()
                        {
                            response = this.mwsService.GetProductCategoriesForASIN(request);
                        });

                    // Only the first Self entry is kept; an empty list gives null, which
                    // SaveProductCategory reports and skips without counting it as an error.
                    SaveProductCategory(asin.MarketplaceSku, response.GetProductCategoriesForASINResult.Self.FirstOrDefault());
                }
                catch (MarketplaceWebServiceProductsException ex)
                {
                    AmazonFunctions.LogAmazonWebServiceProductError(ex);

                    // The ASIN that hit the quota is not retried after the pause, and no mail or
                    // status line is sent for it.
                    if (ex.ErrorCode == "QuotaExceeded")
                    {
                        //Quota exceeded - sleep for 5 minutes
                        System.Threading.Thread.Sleep(300000);
                        errorOccured = true;
                    }
                    else
                    {
                        ReportStatus(0, "An Amazon error occurred for ASIN " + asin.MarketplaceSku + ": " + ex.ErrorCode + " - " + ex.Message);
                        GlobalMethods.SendEmail(ex, this.TaskDescription + " - GetProductCategories", "An error occurred while getting the Product Categories of ASIN " + asin.MarketplaceSku + ". <br /><br />Amazon Request Id: " + ex.RequestId + "<br />Amazon Error Code: " + ex.ErrorCode + "<br />Amazon Error Mesage: " + ex.Message);
                        errorOccured = true;
                    }
                }
                catch (Exception exc)
                {
                    GlobalMethods.SendEmail(exc, this.TaskDescription + " - GetProductCategories", "An error occurred while getting the Product Categories of ASIN " + asin.MarketplaceSku);
                    errorOccured = true;
                }

                // Counted whether or not the ASIN succeeded; progress is reported at 100, 200 and
                // so on, so a list of 250 gets two progress lines.
                asinProcessed++;
                if ((asinProcessed % 100) == 0)
                {
                    ReportStatus(0, asinProcessed.ToString() + " Asins processed");
                }
            }
        }

        /// <summary>
        /// Chooses between insert, update or no write by comparing the stored row with Amazon's
        /// answer. Example: a stored row with id 1, name Old and no parent, against Amazon's
        /// 172463/Cables/172282, differs, so it is marked Modified, and all three values and
        /// ModifyDate are overwritten while CreateDate keeps its stored value.
        /// </summary>
        private void SaveProductCategory(string asin, Categories category)
        {
            if (category == null)
            {
                ReportStatus(0, "No category returned for ASIN: " + asin);
                return;
            }

            // A category without a parent stores null; only the immediate parent's id is kept, and
            // higher ancestors are dropped.
            string parentCategoryId = category.Parent == null ? null : category.Parent.ProductCategoryId;
            MarketplaceProductCategory categoryRow;
            using (AdminRepository repo = new AdminRepository())
            {
                categoryRow = repo.GetMarketplaceProductCategory(this.internalMarketplaceId, asin);
            }

            if (categoryRow == null)
            {
                categoryRow = new MarketplaceProductCategory();
                categoryRow.ObjectState = ObjectState.Added;
                categoryRow.CreateDate = DateTime.Now;
                categoryRow.MarketplaceId = this.internalMarketplaceId;
                categoryRow.MarketplaceSku = asin;
            }
            else if (categoryRow.CategoryId == category.ProductCategoryId && categoryRow.CategoryName == category.ProductCategoryName
                     && categoryRow.ParentCategoryId == parentCategoryId)
            {
                // Reached only when id, name and parent id all equal the stored ones (ordinal
                // string ==, null equal to null); nothing is written and ModifyDate keeps its old
                // value.
                return;
            }
            else
            {
                categoryRow.ObjectState = ObjectState.Modified;
            }

            categoryRow.CategoryId = category.ProductCategoryId;
            categoryRow.CategoryName = category.ProductCategoryName;
            categoryRow.ParentCategoryId = parentCategoryId;
            categoryRow.ModifyDate = DateTime.Now;

            // The row read through one repository is written through another; ObjectState was set
            // above on both paths that reach here, Added for a new row and Modified for a changed
            // one.
            using (AdminRepository repo = new AdminRepository())
            {
                repo.InsertOrUpdateMarketplaceProductCategory(categoryRow);
            }
        }

        private void PopulateProperties()
        {
            this.accessKeyId = TaskParams.Where(p => p.Key.Equals(PARAM_ACCESS_KEY_ID)).FirstOrDefault().Value;
            this.secretAccessKey = TaskParams.Where(p => p.Key.Equals(PARAM_SECRET_ACCESS_KEY)).FirstOrDefault().Value;
            this.merchantId = TaskParams.Where(p => p.Key.Equals(PARAM_MERCHANT_ID)).FirstOrDefault().Value;
            this.marketplaceId = TaskParams.Where(p => p.Key.Equals(PARAM_MARKETPLACE_ID)).FirstOrDefault().Value;
            this.serviceUrl = TaskParams.Where(p => p.Key.Equals(PARAM_SERVICE_URL)).FirstOrDefault().Value;
            // Convert.ToInt32 gives 0 for a null value and throws FormatException for a
            // non-number, which fails the run through DoWork's catch.
            this.internalMarketplaceId = Convert.ToInt32(TaskParams.Where(p => p.Key.Equals(PARAM_INTERNAL_MARKETPLACE_ID)).FirstOrDefault().Value);

            this.applicationName = "VaultProcessor";
            this.applicationVersion = "2.0";
        }
    }
}
