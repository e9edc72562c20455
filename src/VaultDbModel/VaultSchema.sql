-- The Vault database (PostgreSQL): tables and views that VaultDbContext maps, and the two query functions.

CREATE TABLE "IntegrationEntities" ("EntityId" serial PRIMARY KEY, "VendorId" int, "Active" boolean NOT NULL DEFAULT true);
CREATE TABLE "Tasks" ("TaskId" serial PRIMARY KEY, "EntityId" int NOT NULL,
    "Name" text NOT NULL, "Description" text NOT NULL, "Type" text NOT NULL DEFAULT 'WebService', "IsFtp" boolean NOT NULL DEFAULT false,
    "Frequency" text NOT NULL, "Minutes" int NOT NULL, "Active" boolean NOT NULL DEFAULT true);
CREATE TABLE "TaskParameters" ("TaskParameterId" serial PRIMARY KEY, "TaskId" int NOT NULL, "ParamName" text NOT NULL, "ParamValue" text);
CREATE TABLE "TaskRuns" ("TaskRunId" serial PRIMARY KEY, "TaskId" int NOT NULL, "CreateDate" timestamp NOT NULL, "StartDate" timestamp NOT NULL,
    "EndDate" timestamp NOT NULL, "FileDate" timestamp, "Result" text, "LogDetails" text);

-- Each task with the integration entity (account) that owns it; LastRunFileDate is what the task's latest run recorded.
CREATE VIEW "vIntegrationTasks" AS
SELECT t."TaskId", t."Name", t."Description", t."Type", t."IsFtp", t."Frequency", t."Minutes", e."VendorId",
       e."Active" AS "EntityActive", t."Active" AS "TaskActive",
       (SELECT r."FileDate" FROM "TaskRuns" r WHERE r."TaskId" = t."TaskId" ORDER BY r."TaskRunId" DESC LIMIT 1) AS "LastRunFileDate"
FROM "Tasks" t JOIN "IntegrationEntities" e ON e."EntityId" = t."EntityId";

CREATE VIEW "vIntegrationParameters" AS SELECT "TaskId", "ParamName", "ParamValue" FROM "TaskParameters";

CREATE TABLE "SalesChannels" ("SalesChannelId" int PRIMARY KEY, "AutomatedOrderProcessing" boolean NOT NULL DEFAULT false);

CREATE TABLE "Orders" ("OrderId" serial PRIMARY KEY, "OrderStatus" text NOT NULL DEFAULT 'Open', "CancellationReasonId" int, "CancelDate" timestamp);
CREATE TABLE "OrderShipments" ("OrderShipmentId" serial PRIMARY KEY, "OrderId" int NOT NULL, "SellerPartNo" text NOT NULL,
    "QtyShipped" int NOT NULL, "TrackingNo" text NOT NULL, "ShipDate" timestamp NOT NULL, "ShipCarrier" text, "ShipService" text);

CREATE TABLE "AmazonOrders" ("AmazonOrderId" text PRIMARY KEY, "SalesChannelId" int NOT NULL, "LockedForAutomatedProcessing" boolean NOT NULL,
    "OrderStatus" text, "PurchaseDate" timestamp NOT NULL, "LastUpdateDate" timestamp NOT NULL, "FulfillmentChannel" text, "BuyerName" text,
    "BuyerEmail" text, "ShipToName" text, "ShipToAddressLine1" text, "ShipToAddressLine2" text, "ShipToCity" text, "ShipToState" text,
    "ShipToPostalCode" text, "ShipToCountryCode" text, "ShipToPhone" text, "OrderTotal" numeric, "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp);
CREATE TABLE "AmazonOrderLine" ("OrderItemId" text PRIMARY KEY, "AmazonOrderId" text NOT NULL, "ASIN" text,
    "SellerSKU" text, "Title" text, "QuantityOrdered" int NOT NULL, "QuantityShipped" int NOT NULL, "ItemPrice" numeric, "ShippingPrice" numeric,
    "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp);
CREATE TABLE "AmazonWebServiceErrors" ("AmazonWebServiceErrorId" serial PRIMARY KEY, "ApplicationName" text, "ErrorCode" text, "Message" text,
    "RequestId" text, "DateAdded" timestamp NOT NULL);

CREATE TABLE "NeweggOrders" ("NeweggOrderId" text PRIMARY KEY, "InternalOrderId" int, "SalesChannelId" int NOT NULL,
    "LockedForAutomatedProcessing" boolean NOT NULL, "SellerId" text, "NeweggInvoiceNo" int, "OrderDownloaded" text, "OrderDate" timestamp NOT NULL,
    "OrderStatus" int NOT NULL, "OrderStatusDescription" text, "CustomerName" text, "CustomerPhoneNumber" text, "CustomerEmailAddress" text,
    "ShipToAddressLine1" text, "ShipToAddressLine2" text, "ShipToCity" text, "ShipToState" text, "ShipToZipCode" text, "ShipToCountry" text,
    "ShipService" text, "ShipToFirstName" text, "ShipToLastName" text, "ShipToCompany" text, "OrderItemAmount" numeric NOT NULL,
    "ShippingAmount" numeric NOT NULL, "DiscountAmount" numeric NOT NULL, "OrderQty" int NOT NULL, "RefundAmount" numeric NOT NULL,
    "OrderTotalAmount" numeric NOT NULL, "IsAutoVoid" text, "SalesChannel" int NOT NULL, "FulfillmentOption" int NOT NULL,
    "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);
CREATE TABLE "NeweggOrderLine" ("NeweggOrderLineId" serial PRIMARY KEY, "NeweggOrderId" text NOT NULL,
    "SellerPartNo" text, "NeweggItemNo" text, "MfgPartNo" text, "UpcCode" text, "Description" text, "OrderedQty" int NOT NULL,
    "ShippedQty" int NOT NULL, "UnitPrice" numeric NOT NULL, "ExtendUnitPrice" numeric NOT NULL, "UnitShippingCharge" numeric NOT NULL,
    "ExtendShippingCharge" numeric NOT NULL, "Status" int NOT NULL, "StatusDescription" text, "EstimatedEarnings" numeric NOT NULL,
    "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);

CREATE TABLE "RakutenOrders" ("RakutenOrderId" text PRIMARY KEY, "MerchantShopperNumber" int NOT NULL, "SalesChannelId" int,
    "LockedForAutomatedProcessing" boolean NOT NULL, "OrderStatus" text, "DateEntered" timestamp, "BillToCompany" text, "BillToPhone" text,
    "BillToFirstName" text, "BillToLastName" text, "BuyerEmail" text, "ShipToName" text, "ShipToCompanyName" text, "ShipToAddressLine1" text,
    "ShipToAddressLine2" text, "ShipToCity" text, "ShipToState" text, "ShipToZip" text, "ShippingMethodId" int, "SubTotal" numeric,
    "TaxTotal" numeric, "ShippingTotal" numeric, "OrderTotal" numeric, "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);
CREATE TABLE "RakutenOrderLine" ("RakutenOrderLineId" serial PRIMARY KEY, "RakutenOrderId" text NOT NULL,
    "OrderItemId" int, "Sku" int, "ReferenceId" text, "ListingId" int, "Quantity" int, "QtyShipped" int, "QtyCancelled" int, "Title" text,
    "Price" numeric, "ProductRev" numeric, "ShippingCost" numeric, "ProductOwed" numeric, "ShippingOwed" numeric, "Commission" numeric,
    "ShippingFee" numeric, "PerItemFee" numeric, "TaxCost" numeric, "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);

CREATE TABLE "Marketplaces" ("MarketplaceId" int PRIMARY KEY, "Name" text NOT NULL);
CREATE TABLE "MarketplaceBindings" ("MarketplaceBindingId" serial PRIMARY KEY, "MarketplaceId" int NOT NULL,
    "BindingName" text, "BindingGroup" text, "BindingType" text, "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);
CREATE TABLE "MarketplaceSkuBindingXrefs" ("MarketplaceSkuBindingXrefId" serial PRIMARY KEY, "MarketplaceId" int NOT NULL,
    "MarketplaceSku" text NOT NULL, "MarketplaceBindingId" int NOT NULL, "Active" boolean NOT NULL,
    "CreateDate" timestamp NOT NULL, "ModifyDate" timestamp NOT NULL);
CREATE TABLE "MarketplaceSkuBindingErrors" ("MarketplaceSkuBindingErrorId" serial PRIMARY KEY, "MarketplaceId" int NOT NULL,
    "MarketplaceSku" text NOT NULL, "Error" text, "CreateDate" timestamp NOT NULL);
CREATE TABLE "MarketplaceProductParentXrefs" ("MarketplaceProductParentXrefId" serial PRIMARY KEY, "MarketplaceId" int NOT NULL,
    "MarketplaceSku" text NOT NULL, "Active" boolean NOT NULL DEFAULT true, "ModifyDate" timestamp, "ModifyUser" int);
CREATE TABLE "MarketplaceProductCategories" ("MarketplaceProductCategoryId" serial PRIMARY KEY, "MarketplaceId" int NOT NULL,
    "MarketplaceSku" text NOT NULL, "CategoryId" text, "CategoryName" text, "ParentCategoryId" text, "CreateDate" timestamp NOT NULL,
    "ModifyDate" timestamp NOT NULL);
CREATE TABLE "MarketplaceCommissionCategories" ("MarketplaceCommissionCategoryId" serial PRIMARY KEY, "ReferralFee" double precision NOT NULL);
CREATE TABLE "MarketplaceProductClassifications" ("MarketplaceProductClassificationId" serial PRIMARY KEY, "MfgPartNo" text NOT NULL,
    "SalesChannelId" int NOT NULL, "MarketplaceCommissionCategoryId" int NOT NULL);

-- The active Amazon ASINs; DaysSinceLastError counts whole days up (an error in the last 24 hours gives 1),
-- TotalErrorRecs the errors of the last 24 hours.
CREATE FUNCTION "spGetMfgPartNosForAmazonProductBindings"()
RETURNS TABLE ("MarketplaceSku" text, "DaysSinceLastError" int, "TotalErrorRecs" int) AS $$
SELECT x."MarketplaceSku",
       (SELECT floor(extract(epoch FROM localtimestamp - max(e."CreateDate")) / 86400)::int + 1
        FROM "MarketplaceSkuBindingErrors" e WHERE e."MarketplaceId" = x."MarketplaceId" AND e."MarketplaceSku" = x."MarketplaceSku"),
       (SELECT count(*)::int FROM "MarketplaceSkuBindingErrors" e WHERE e."MarketplaceId" = x."MarketplaceId"
        AND e."MarketplaceSku" = x."MarketplaceSku" AND e."CreateDate" > localtimestamp - interval '1 day')
FROM "MarketplaceProductParentXrefs" x JOIN "Marketplaces" m ON m."MarketplaceId" = x."MarketplaceId"
WHERE x."Active" AND m."Name" = 'Amazon'
ORDER BY x."MarketplaceSku"
$$ LANGUAGE sql STABLE;

-- One row per shipped package item of the channel's Newegg orders that Newegg does not yet show as Shipped or Invoiced.
CREATE FUNCTION "spGetNeweggOrderTrackingExportData"(sales_channel_id int)
RETURNS TABLE ("NeweggOrderId" text, "TrackingNo" text, "ShipDate" timestamp, "ShipCarrier" text, "ShipService" text,
               "NeweggItemNo" text, "SellerPartNo" text, "QtyShipped" int) AS $$
SELECT n."NeweggOrderId", s."TrackingNo", s."ShipDate", s."ShipCarrier", s."ShipService", l."NeweggItemNo", l."SellerPartNo", s."QtyShipped"
FROM "NeweggOrders" n
JOIN "OrderShipments" s ON s."OrderId" = n."InternalOrderId"
JOIN "NeweggOrderLine" l ON l."NeweggOrderId" = n."NeweggOrderId" AND l."SellerPartNo" = s."SellerPartNo"
WHERE n."SalesChannelId" = sales_channel_id AND n."OrderStatusDescription" NOT IN ('Shipped', 'Invoiced')
ORDER BY n."NeweggOrderId", s."TrackingNo"
$$ LANGUAGE sql STABLE;
