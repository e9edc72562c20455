namespace Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderInfo
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIResponseResponseBodyOrderInfoIsAutoVoid {
        
        @true,
        
        @false,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIResponseResponseBodyOrderInfoOrderDownloaded {
        
        @true,
        
        @false,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIResponseResponseBodyOrderInfoOrderStatusDescription {
        
        Unshipped,
        
        [System.Xml.Serialization.XmlEnumAttribute("Partially Shipped")]
        PartiallyShipped,
        
        Shipped,
        
        Invoiced,
        
        Voided,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIResponseResponseBodyOrderInfoPackageInfoPackageType {
        
        Shipped,
        
        Unshipped,
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIRequestOperationType {
        
        GetOrderInfoRequest,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum NeweggAPIResponseIsSuccess {
        
        @true,
    }
}
