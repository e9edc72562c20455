using System;

namespace Calvino.IntegrationLibrary.NeweggMarketplace.GetOrderStatusResponse
{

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
