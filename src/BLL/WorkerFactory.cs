using System;
using System.Collections.Generic;
using VaultProcessor.BLL;
using VaultProcessor.WebServices.AmazonMarketplaceGetOrders;
using VaultProcessor.WebServices.AmazonMarketplaceGetProductCategories;
using VaultProcessor.WebServices.AmazonMarketplaceGetProductBindings;
using VaultProcessor.WebServices.NeweggMarketplaceGetOrders;
using VaultProcessor.WebServices.NeweggMarketplaceGetOrderStatuses;
using VaultProcessor.WebServices.NeweggMarketplaceSendTracking;
using VaultProcessor.Feeds.BLL;


namespace VaultProcessor.BLL
{
    /// <summary>
    /// Maps a task name to the BaseWorker type to create. Keys are case-sensitive, and a duplicate
    /// Add throws in the static constructor, which makes the whole factory unusable.
    /// </summary>
    class WorkerFactory
    {
        private static Dictionary<string, Type> _mapping;

        static WorkerFactory()
        {
           // Several names map to the same type. Each call creates a separate instance.
           _mapping = new Dictionary<string, Type>();
            // AMAZON MARKETPLACE GET ORDERS (AMAZON ORDERS IMPORT)           
            _mapping.Add("AmazonGetOrdersRenroTix", typeof(AmazonMarketplaceGetOrders));
            //AMAZON MARKETPLACE GET PRODUCT CATEGORIES (AMAZON PRODUCT CATEGORIES IMPORT) 
            _mapping.Add("AmazonGetProductCategoriesRenroTix", typeof(AmazonMarketplaceGetProductCategories));          
            // AMAZON MARKETPLACE GET PRODUCT BINDINGS (AMAZON PRODUCT BINDINGS IMPORT)
            _mapping.Add("AmazonGetProductBindingRenroTix", typeof(AmazonMarketplaceGetProductBindings));
            // NEWEGG GET ORDERS SERVICE (NEWEGG IMPORTER)
            _mapping.Add("NeweggGetOrdersServiceRenroTix", typeof(NeweggMarketplaceGetOrders));            
            // NEWEGG GET ORDER STATUSES (NEWEGG ORDER STATUSES)
            _mapping.Add("NeweggGetOrderStatusesServiceRenroTix", typeof(NeweggMarketplaceGetOrderStatuses));            
            // NEWEGG TRACKING EXPORT (NEWEGG TRACKING EXPORT)
            _mapping.Add("NeweggTrackingExportRenroTix", typeof(NeweggMarketplaceSendTracking));         

            // RAKUTEN GET ORDERS (RAKUTEN IMPORTER)
            _mapping.Add("RakutenGetOrdersRenroTix", typeof(RakutenGetOrders));

         // BUSINESS TASKS
            // NEWEGG GET ORDERS SERVICE (NEWEGG BUSINESS ORDERS)  
            _mapping.Add("NeweggBusinessGetOrdersService", typeof(NeweggMarketplaceGetOrders));
            // NEWEGG GET ORDER STATUSES (NEWEGG BUSINESS ORDER STATUS)
            _mapping.Add("NeweggBusinessGetOrderStatusesService", typeof(NeweggMarketplaceGetOrderStatuses));
            // NEWEGG TRACKING EXPORT (NEWEGG BUSINESS TRACKING)
            _mapping.Add("NeweggBusinessTrackingExport", typeof(NeweggMarketplaceSendTracking));

        }

        static void AddMapping(string taskName, Type concreteType)
        {
            _mapping.Add(taskName, concreteType);
        }

        /// <summary>
        /// An unknown name throws rather than returning null. The type needs a public parameterless
        /// constructor, and a type that is not a BaseWorker yields null.
        /// </summary>
        public static BaseWorker GetWorker(string taskName)
        {
           
             if(_mapping.ContainsKey(taskName) == false)
             {
                throw new ApplicationException("No mapping is defined for: " + taskName + " in the Worker Factory.  Task will not be performed.");
             }
            
            return Activator.CreateInstance(_mapping[taskName]) as BaseWorker ;
        }
    }
    
}
