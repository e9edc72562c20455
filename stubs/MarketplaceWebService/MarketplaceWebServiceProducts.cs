// Stand-in for Amazon's MWS Products client library (MarketplaceWebServiceProducts), which no registry serves:
// the client, requests, answers and exception that this project's code uses, written from its callers.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using MarketplaceWebService;
using MarketplaceWebServiceProducts.Model;

namespace MarketplaceWebServiceProducts
{
    public class MarketplaceWebServiceProductsConfig : MwsConfig
    {
    }

    public class MarketplaceWebServiceProductsException : MwsException
    {
        public MarketplaceWebServiceProductsException(string message, string errorCode, string requestId) : base(message, errorCode, requestId)
        {
        }
    }

    public class MarketplaceWebServiceProductsClient : MwsClient
    {
        public MarketplaceWebServiceProductsClient(string applicationName, string applicationVersion, string accessKeyId, string secretAccessKey,
                                                   MarketplaceWebServiceProductsConfig config)
            : base(applicationName, applicationVersion, accessKeyId, secretAccessKey, config)
        {
        }

        public GetMatchingProductForIdResponse GetMatchingProductForId(GetMatchingProductForIdRequest request) { return Invoke<GetMatchingProductForIdResponse>(request); }
        public GetProductCategoriesForASINResponse GetProductCategoriesForASIN(GetProductCategoriesForASINRequest request) { return Invoke<GetProductCategoriesForASINResponse>(request); }

        protected override Exception Error(string code, string message, string requestId)
        {
            return new MarketplaceWebServiceProductsException(message, code, requestId);
        }
    }
}

namespace MarketplaceWebServiceProducts.Model
{
    public class IdListType
    {
        public List<string> Id { get; set; } = new List<string>();
    }

    public class GetMatchingProductForIdRequest
    {
        public string SellerId { get; set; }
        public string MarketplaceId { get; set; }
        public string IdType { get; set; }
        public IdListType IdList { get; set; }
    }

    public class GetMatchingProductForIdResponse
    {
        [XmlElement("GetMatchingProductForIdResult")]
        public List<GetMatchingProductForIdResult> GetMatchingProductForIdResult { get; set; } = new List<GetMatchingProductForIdResult>();
    }

    /// <summary>
    /// Unlike the MWS Products API, whose result also carries IdType and status attributes, this
    /// stub's result shows success or failure only through Error being set.
    /// </summary>
    public class GetMatchingProductForIdResult
    {
        [XmlAttribute]
        public string Id { get; set; }
        public Error Error { get; set; }
        public ProductList Products { get; set; }
    }

    public class Error
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }

    public class ProductList
    {
        [XmlElement("Product")]
        public List<Product> Product { get; set; } = new List<Product>();
    }

    /// <summary>
    /// Product here holds only AttributeSets, while the MWS Products API's Product also carries
    /// Identifiers, Relationships, SalesRankings and pricing data.
    /// </summary>
    public class Product
    {
        public AttributeSetList AttributeSets { get; set; } = new AttributeSetList();
    }

    public class AttributeSetList
    {
        [XmlAnyElement]
        public List<XmlElement> Any { get; set; } = new List<XmlElement>();
    }

    public class GetProductCategoriesForASINRequest
    {
        public string SellerId { get; set; }
        public string MarketplaceId { get; set; }
        public string ASIN { get; set; }
    }

    public class GetProductCategoriesForASINResponse
    {
        public GetProductCategoriesForASINResult GetProductCategoriesForASINResult { get; set; }
    }

    public class GetProductCategoriesForASINResult
    {
        [XmlElement("Self")]
        public List<Categories> Self { get; set; } = new List<Categories>();
    }

    public class Categories
    {
        public string ProductCategoryId { get; set; }
        public string ProductCategoryName { get; set; }
        public Categories Parent { get; set; }
    }
}
