// Stand-in for Amazon's MWS Reports client library (MarketplaceWebService), which no registry serves:
// the client, requests, answers and exception that this project's code uses, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MarketplaceWebService.Model;

namespace MarketplaceWebService
{
    public class ResponseHeaderMetadata
    {
        public string Timestamp { get; set; }
    }

    public class MarketplaceWebServiceException : MwsException
    {
        public MarketplaceWebServiceException(string message, string errorCode, string requestId) : base(message, errorCode, requestId)
        {
        }

        /// <summary>
        /// In this stub the property is never set, so it stays null; the library's exception
        /// carries the header metadata of the failed answer.
        /// </summary>
        public ResponseHeaderMetadata ResponseHeaderMetadata { get; private set; }
    }

    /// <remarks>Nothing in this project creates a Reports client: its callers only have to compile.</remarks>
    public class MarketplaceWebServiceClient : MwsClient
    {
        private MarketplaceWebServiceClient() : base(null, null, null, null, null)
        {
        }

        public RequestReportResponse RequestReport(RequestReportRequest request) { return Invoke<RequestReportResponse>(request); }
        public GetReportListResponse GetReportList(GetReportListRequest request) { return Invoke<GetReportListResponse>(request); }

        /// <summary>Writes the report into request.Report, from its start.</summary>
        public GetReportResponse GetReport(GetReportRequest request)
        {
            // In this stub the report is read as text and re-encoded as UTF-8, whereas the library
            // copies the answer's bytes into request.Report unchanged.
            byte[] report = Encoding.UTF8.GetBytes(Post(request));
            request.Report.Write(report, 0, report.Length);
            request.Report.Position = 0;
            return new GetReportResponse();
        }

        protected override Exception Error(string code, string message, string requestId)
        {
            return new MarketplaceWebServiceException(message, code, requestId);
        }
    }
}

namespace MarketplaceWebService.Model
{
    public class IdList
    {
        public List<string> Id { get; set; } = new List<string>();
    }

    public class RequestReportRequest
    {
        public string Merchant { get; set; }
        public string ReportType { get; set; }
        public string ReportOptions { get; set; }
    }

    public class RequestReportResponse { public RequestReportResult RequestReportResult { get; set; } }
    public class RequestReportResult { public ReportRequestInfo ReportRequestInfo { get; set; } }

    public class ReportRequestInfo
    {
        public string ReportRequestId { get; set; }
        public string GeneratedReportId { get; set; }
    }

    public class GetReportListRequest
    {
        public IdList ReportRequestIdList { get; set; }
    }

    public class GetReportListResponse { public GetReportListResult GetReportListResult { get; set; } }

    public class GetReportListResult
    {
        [System.Xml.Serialization.XmlElement("ReportInfo")]
        public List<ReportInfo> ReportInfo { get; set; } = new List<ReportInfo>();
    }

    public class ReportInfo
    {
        public string ReportId { get; set; }
    }

    public class GetReportRequest
    {
        public string Merchant { get; set; }
        public string ReportId { get; set; }
        public Stream Report { get; set; }
    }

    public class GetReportResponse
    {
    }
}
