// Stand-in for Amazon's MWS Reports client library (MarketplaceWebService), which no registry serves:
// the client, requests, answers and exception that this project's code uses, written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MarketplaceWebService.Model;

namespace MarketplaceWebService
{
    public class MarketplaceWebServiceConfig : MwsConfig
    {
    }

    public class ResponseHeaderMetadata
    {
        public string Timestamp { get; set; }
    }

    public class MarketplaceWebServiceException : MwsException
    {
        public MarketplaceWebServiceException(string message, string errorCode, string requestId, string timestamp) : base(message, errorCode, requestId)
        {
            ResponseHeaderMetadata = new ResponseHeaderMetadata { Timestamp = timestamp };
        }

        public ResponseHeaderMetadata ResponseHeaderMetadata { get; private set; }
    }

    public class MarketplaceWebServiceClient : MwsClient
    {
        public MarketplaceWebServiceClient(string applicationName, string applicationVersion, string accessKeyId, string secretAccessKey,
                                           MarketplaceWebServiceConfig config)
            : base(applicationName, applicationVersion, accessKeyId, secretAccessKey, config)
        {
        }

        public RequestReportResponse RequestReport(RequestReportRequest request) { return Invoke<RequestReportResponse>(request); }
        public GetReportListResponse GetReportList(GetReportListRequest request) { return Invoke<GetReportListResponse>(request); }

        /// <summary>Writes the report into request.Report, from its start.</summary>
        public GetReportResponse GetReport(GetReportRequest request)
        {
            byte[] report = Encoding.UTF8.GetBytes(Post(request));
            request.Report.Write(report, 0, report.Length);
            request.Report.Position = 0;
            return new GetReportResponse();
        }

        protected override Exception Error(string code, string message, string requestId, string timestamp)
        {
            return new MarketplaceWebServiceException(message, code, requestId, timestamp);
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
