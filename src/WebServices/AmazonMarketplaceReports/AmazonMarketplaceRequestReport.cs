/*
 * Wraps an injected Amazon Marketplace Web Service client to take a report through three calls.
 * RequestReport submits a request built from MerchantId, ReportType and ReportOptions and returns
 * the request id. GetReportId looks up the report made for that request id, and GetReportXml
 * downloads that report as a string. The caller sets the public properties before calling. Each
 * method catches its own errors: service errors are logged with their code, message, request id
 * and timestamp, and other errors are emailed, so the caller gets back an empty result or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VaultProcessor.BLL;

namespace VaultProcessor.WebServices.AmazonMarketplaceReports
{
    public class AmazonMarketplaceRequestReport
    {
        /// <summary>
        /// Supplied once by the constructor; every call in this class goes through this one client.
        /// </summary>
        private MarketplaceWebService.MarketplaceWebServiceClient mwsService { get; set; }
        private string serviceUrl = "https://mws.amazonservices.com";

        public string MarketplaceId { get; set; }
        public string MerchantId { get; set; }
        public string ReportType { get; set; }
        public string ReportOptions { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="paramService">MarketplaceWebServiceClient</param>
        public AmazonMarketplaceRequestReport(MarketplaceWebService.MarketplaceWebServiceClient paramService)
        {
            mwsService = paramService;
        }

        /// <summary>
        /// Makes an asynchronous request for a report.
        /// </summary>
        /// <returns>AmazonMarketplaceRequestReportResult</returns>
        public AmazonMarketplaceRequestReportResult RequestReport()
        {
            // Created before the call so the caller gets an object even when the request fails.
            // Its ids keep their defaults unless the response carries ReportRequestInfo.
            var result = new AmazonMarketplaceRequestReportResult();

            try
            {
                MarketplaceWebService.Model.RequestReportRequest request = new MarketplaceWebService.Model.RequestReportRequest();
                request.Merchant = MerchantId;
                request.ReportType = ReportType;
                request.ReportOptions = ReportOptions;

                MarketplaceWebService.Model.RequestReportResponse response = mwsService.RequestReport(request);
                // Each level is checked in turn because any part of the response may be absent; if
                // one is, the result is returned with its ids unset.
                if (response != null && response.RequestReportResult != null && response.RequestReportResult.ReportRequestInfo != null)
                {
                    result.ReportRequestId = response.RequestReportResult.ReportRequestInfo.ReportRequestId;
                    result.ReportId = response.RequestReportResult.ReportRequestInfo.GeneratedReportId;
                }
            }
            catch (MarketplaceWebService.MarketplaceWebServiceException ex)
            {
                // The timestamp is taken from the response headers when they are present and stays
                // null otherwise, so the log call always gets its four arguments.
                string dateAdded = null;
                if (ex.ResponseHeaderMetadata != null)
                {
                    dateAdded = ex.ResponseHeaderMetadata.Timestamp;
                }

                Calvino.IntegrationLibrary.AmazonMarketplace.AmazonFunctions.LogAmazonWebServiceError(ex.ErrorCode, ex.Message, ex.RequestId, dateAdded);
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "AmazonMarketplaceRequestReport - RequestReport");
            }

            return result;
        }

        /// <summary>
        /// Gets the Report ID for a given Report Request.
        /// </summary>
        /// <param name="reportRequestId"></param>
        /// <returns></returns>
        public string GetReportId(string reportRequestId)
        {
            string reportId = null;

            try
            {
                MarketplaceWebService.Model.GetReportListRequest request = new MarketplaceWebService.Model.GetReportListRequest();
                request.ReportRequestIdList = new MarketplaceWebService.Model.IdList();
                // The id list is built new with a single entry, so the lookup is limited to this
                // one report request.
                request.ReportRequestIdList.Id = new List<string>();
                request.ReportRequestIdList.Id.Add(reportRequestId);

                MarketplaceWebService.Model.GetReportListResponse response = mwsService.GetReportList(request);
                // Only the first report in the list is used; when the list is empty, reportId
                // stays null and the caller gets null back.
                if (response != null && response.GetReportListResult.ReportInfo.Any())
                {
                    reportId = response.GetReportListResult.ReportInfo.FirstOrDefault().ReportId;
                }
            }
            catch (MarketplaceWebService.MarketplaceWebServiceException ex)
            {
                string dateAdded = null;
                if (ex.ResponseHeaderMetadata != null)
                {
                    dateAdded = ex.ResponseHeaderMetadata.Timestamp;
                }

                Calvino.IntegrationLibrary.AmazonMarketplace.AmazonFunctions.LogAmazonWebServiceError(ex.ErrorCode, ex.Message, ex.RequestId, dateAdded);
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "AmazonMarketplaceRequestReport - GetReportId");
            }

            return reportId;
        }

        /// <summary>
        /// Gets the XML of the report from Amazon and converts it to a string and returns it.
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public string GetReportXml(string reportId)
        {
            string reportXml = null;
            MarketplaceWebService.Model.GetReportRequest request = null;

            try
            {
                request = new MarketplaceWebService.Model.GetReportRequest();
                request.Merchant = MerchantId;
                request.ReportId = reportId;

                // The report is written to a file named report.xml in the current working
                // directory; OpenOrCreate reuses that file if it already exists.
                Stream stream = new FileStream("report.xml", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                request.Report = stream;

                // The client writes the report body into request.Report instead of returning it,
                // which is why that same stream is read next.
                mwsService.GetReport(request);

                //convert Stream to string
                using (var reader = new StreamReader(request.Report))
                {
                    reportXml = reader.ReadToEnd();
                }
            }
            catch (MarketplaceWebService.MarketplaceWebServiceException ex)
            {
                string dateAdded = null;
                if (ex.ResponseHeaderMetadata != null)
                {
                    dateAdded = ex.ResponseHeaderMetadata.Timestamp;
                }

                Calvino.IntegrationLibrary.AmazonMarketplace.AmazonFunctions.LogAmazonWebServiceError(ex.ErrorCode, ex.Message, ex.RequestId, dateAdded);
            }
            catch (Exception ex)
            {
                GlobalMethods.SendEmail(ex, "AmazonMarketplaceRequestReport - GetReportXml");
            }
            finally
            {
                // Runs on success and on failure alike, so the file handle is released even when
                // GetReport throws before the reader above takes the stream.
                if (request != null && request.Report != null)
                {
                    request.Report.Dispose();
                }
                request = null;
            }

            return reportXml;
        }
    }
}
