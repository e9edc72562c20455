using System;

namespace Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderStatusResponse
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class QueryOrderStatusInfo {
        
        private string orderNumberField;
        
        private int orderStatusCodeField;
        
        private QueryOrderStatusInfoOrderStatusName orderStatusNameField;
        
        private string sellerIDField;
        
        private QueryOrderStatusInfoOrderDownloaded orderDownloadedField;
        
        private int salesChannelField;
        
        private bool salesChannelFieldSpecified;
        
        private int fulfillmentOptionField;
        
        private bool fulfillmentOptionFieldSpecified;
        
        /// <remarks/>
        public string OrderNumber {
            get {
                return this.orderNumberField;
            }
            set {
                this.orderNumberField = value;
            }
        }
        
        /// <remarks/>
        public int OrderStatusCode {
            get {
                return this.orderStatusCodeField;
            }
            set {
                this.orderStatusCodeField = value;
            }
        }
        
        /// <remarks/>
        public QueryOrderStatusInfoOrderStatusName OrderStatusName {
            get {
                return this.orderStatusNameField;
            }
            set {
                this.orderStatusNameField = value;
            }
        }
        
        /// <remarks/>
        public string SellerID {
            get {
                return this.sellerIDField;
            }
            set {
                this.sellerIDField = value;
            }
        }
        
        /// <remarks/>
        public QueryOrderStatusInfoOrderDownloaded OrderDownloaded {
            get {
                return this.orderDownloadedField;
            }
            set {
                this.orderDownloadedField = value;
            }
        }
        
        /// <remarks/>
        public int SalesChannel {
            get {
                return this.salesChannelField;
            }
            set {
                this.salesChannelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SalesChannelSpecified {
            get {
                return this.salesChannelFieldSpecified;
            }
            set {
                this.salesChannelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int FulfillmentOption {
            get {
                return this.fulfillmentOptionField;
            }
            set {
                this.fulfillmentOptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FulfillmentOptionSpecified {
            get {
                return this.fulfillmentOptionFieldSpecified;
            }
            set {
                this.fulfillmentOptionFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum QueryOrderStatusInfoOrderDownloaded {
        
        @true,
        
        @false,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum QueryOrderStatusInfoOrderStatusName {
        
        Unshipped,
        
        PartiallyShipped,
        
        Shipped,
        
        Invoiced,
        
        Void,
    }

}
