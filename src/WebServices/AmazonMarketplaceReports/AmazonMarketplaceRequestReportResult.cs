namespace VaultProcessor.WebServices.AmazonMarketplaceReports
{
    /// <summary>What AmazonMarketplaceRequestReport.RequestReport got back: the request's id and the report's, once generated.</summary>
    public class AmazonMarketplaceRequestReportResult
    {
        public string ReportRequestId { get; set; }
        /// <summary>
        /// Null until generated. Both ids stay null when the request failed.
        /// </summary>
        public string ReportId { get; set; }
    }
}
