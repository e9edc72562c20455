namespace Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo
{
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class NeweggAPIRequest {
        
        private string issueUserField;
        
        private NeweggAPIRequestOperationType operationTypeField;
        
        private NeweggAPIRequestRequestBody requestBodyField;
        
        /// <remarks/>
        public string IssueUser {
            get {
                return this.issueUserField;
            }
            set {
                this.issueUserField = value;
            }
        }
        
        /// <remarks/>
        public NeweggAPIRequestOperationType OperationType {
            get {
                return this.operationTypeField;
            }
            set {
                this.operationTypeField = value;
            }
        }
        
        /// <remarks/>
        public NeweggAPIRequestRequestBody RequestBody {
            get {
                return this.requestBodyField;
            }
            set {
                this.requestBodyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class NeweggAPIRequestRequestBody {
        
        private int pageIndexField;

        private bool pageIndexFieldSpecified;

        private int pageSizeField;

        private bool pageSizeFieldSpecified;
        
        private NeweggAPIRequestRequestBodyRequestCriteria requestCriteriaField;
        
        /// <remarks/>
        public int PageIndex {
            get {
                return this.pageIndexField;
            }
            set {
                this.pageIndexField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageIndexSpecified {
            get {
                return this.pageIndexFieldSpecified;
            }
            set {
                this.pageIndexFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int PageSize {
            get {
                return this.pageSizeField;
            }
            set {
                this.pageSizeField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageSizeSpecified {
            get {
                return this.pageSizeFieldSpecified;
            }
            set {
                this.pageSizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public NeweggAPIRequestRequestBodyRequestCriteria RequestCriteria {
            get {
                return this.requestCriteriaField;
            }
            set {
                this.requestCriteriaField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class NeweggAPIRequestRequestBodyRequestCriteria {
        
        private int[] orderNumberListField;
        
        private int statusField;

        private bool statusFieldSpecified;

        private int orderDownloadedField;

        private bool orderDownloadedFieldSpecified;

        private int typeField;

        private bool typeFieldSpecified;

        private int voidSoonField;

        private bool voidSoonFieldSpecified;

        private string orderDateFromField;

        private string orderDateToField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("OrderNumber", IsNullable=false)]
        public int[] OrderNumberList {
            get {
                return this.orderNumberListField;
            }
            set {
                this.orderNumberListField = value;
            }
        }
        
        /// <remarks/>
        public int Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int OrderDownloaded {
            get {
                return this.orderDownloadedField;
            }
            set {
                this.orderDownloadedField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OrderDownloadedSpecified {
            get {
                return this.orderDownloadedFieldSpecified;
            }
            set {
                this.orderDownloadedFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int VoidSoon {
            get {
                return this.voidSoonField;
            }
            set {
                this.voidSoonField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VoidSoonSpecified {
            get {
                return this.voidSoonFieldSpecified;
            }
            set {
                this.voidSoonFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string OrderDateFrom {
            get {
                return this.orderDateFromField;
            }
            set {
                this.orderDateFromField = value;
            }
        }
        
        /// <remarks/>
        public string OrderDateTo {
            get {
                return this.orderDateToField;
            }
            set {
                this.orderDateToField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class NeweggAPIResponse {
        
        private NeweggAPIResponseIsSuccess isSuccessField;
        
        private string sellerIDField;
        
        private string operationTypeField;
        
        private NeweggAPIResponseResponseBody responseBodyField;
        
        private string memoField;
        
        private string responseDateField;
        
        /// <remarks/>
        public NeweggAPIResponseIsSuccess IsSuccess {
            get {
                return this.isSuccessField;
            }
            set {
                this.isSuccessField = value;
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
        public string OperationType {
            get {
                return this.operationTypeField;
            }
            set {
                this.operationTypeField = value;
            }
        }
        
        /// <remarks/>
        public NeweggAPIResponseResponseBody ResponseBody {
            get {
                return this.responseBodyField;
            }
            set {
                this.responseBodyField = value;
            }
        }
        
        /// <remarks/>
        public string Memo {
            get {
                return this.memoField;
            }
            set {
                this.memoField = value;
            }
        }
        
        /// <remarks/>
        public string ResponseDate {
            get {
                return this.responseDateField;
            }
            set {
                this.responseDateField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class NeweggAPIResponseResponseBody {
        
        private NeweggAPIResponseResponseBodyPageInfo pageInfoField;
        
        private NeweggAPIResponseResponseBodyOrderInfo[] orderInfoListField;
        
        /// <remarks/>
        public NeweggAPIResponseResponseBodyPageInfo PageInfo {
            get {
                return this.pageInfoField;
            }
            set {
                this.pageInfoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("OrderInfo", IsNullable=false)]
        public NeweggAPIResponseResponseBodyOrderInfo[] OrderInfoList {
            get {
                return this.orderInfoListField;
            }
            set {
                this.orderInfoListField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class NeweggAPIResponseResponseBodyPageInfo {
        
        private int totalCountField;
        
        private int totalPageCountField;
        
        private int pageSizeField;
        
        private int pageIndexField;
        
        /// <remarks/>
        public int TotalCount {
            get {
                return this.totalCountField;
            }
            set {
                this.totalCountField = value;
            }
        }
        
        /// <remarks/>
        public int TotalPageCount {
            get {
                return this.totalPageCountField;
            }
            set {
                this.totalPageCountField = value;
            }
        }
        
        /// <remarks/>
        public int PageSize {
            get {
                return this.pageSizeField;
            }
            set {
                this.pageSizeField = value;
            }
        }
        
        /// <remarks/>
        public int PageIndex {
            get {
                return this.pageIndexField;
            }
            set {
                this.pageIndexField = value;
            }
        }
    }
}
