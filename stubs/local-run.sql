-- Task rows and input rows for a local run against the stand-ins (marketplace_server.py on 127.0.0.1:8086 with
-- marketplace-data.json, vsftpd on 127.0.0.1:2121): one task for each mapped worker, run every minute or so,
-- and a task that no worker is mapped to.
INSERT INTO "IntegrationEntities" ("EntityId", "VendorId") VALUES (1, NULL);

INSERT INTO "Tasks" ("TaskId", "EntityId", "Name", "Description", "IsFtp", "Frequency", "Minutes") VALUES
 (1, 1, 'AmazonGetOrdersRenroTix', 'Amazon Get Orders', false, 'Interval', 1),
 (2, 1, 'AmazonGetProductCategoriesRenroTix', 'Amazon Get Product Categories', false, 'Interval', 1),
 (3, 1, 'AmazonGetProductBindingRenroTix', 'Amazon Get Product Bindings', false, 'Interval', 1),
 (4, 1, 'NeweggGetOrdersServiceRenroTix', 'Newegg Get Orders', false, 'Interval', 1),
 (5, 1, 'NeweggGetOrderStatusesServiceRenroTix', 'Newegg Get Order Statuses', false, 'Interval', 1),
 (6, 1, 'NeweggTrackingExportRenroTix', 'Newegg Tracking Export', false, 'Interval', 1),
 (7, 1, 'RakutenGetOrdersRenroTix', 'Rakuten Get Orders', true, 'Interval', 1),
 (8, 1, 'AutomaticOrderProcessor', 'Automatic Order Processor', false, 'Interval', 1);

INSERT INTO "TaskParameters" ("TaskId", "ParamName", "ParamValue")
SELECT t, p, v FROM (VALUES (1), (2), (3)) AS tasks (t), (VALUES
 ('AccessKeyId', 'AKVAULTLOCAL'), ('SecretAccessKey', 'vault-local-secret'), ('MerchantId', 'A2VAULTSELLER'),
 ('MarketplaceId', 'ATVPDKIKX0DER'), ('InternalMarketplaceId', '1')) AS params (p, v);
INSERT INTO "TaskParameters" ("TaskId", "ParamName", "ParamValue") VALUES
 (1, 'ServiceUrl', 'http://127.0.0.1:8086/Orders/2013-09-01'), (1, 'SalesChannelId', '1'), (1, 'SalesChannelIdFBA', '2'),
 (2, 'ServiceUrl', 'http://127.0.0.1:8086/Products/2011-10-01'),
 (3, 'ServiceUrl', 'http://127.0.0.1:8086/Products/2011-10-01');
INSERT INTO "TaskParameters" ("TaskId", "ParamName", "ParamValue")
SELECT t, p, v FROM (VALUES (4), (5), (6)) AS tasks (t), (VALUES
 ('ApiAuthorizationId', 'vault-newegg-auth'), ('SecretKey', 'vault-newegg-secret'), ('SellerId', 'A0V1'), ('SalesChannelId', '3')) AS params (p, v);
INSERT INTO "TaskParameters" ("TaskId", "ParamName", "ParamValue") VALUES
 (4, 'ServiceUrl', 'http://127.0.0.1:8086/newegg/ordermgmt/order/orderinfo?sellerid={0}'),
 (4, 'ConfirmationServiceUrl', 'http://127.0.0.1:8086/newegg/ordermgmt/orderstatus/orders/confirmation?sellerid={0}'),
 (4, 'EstimatedEarningsMultiplier', '0.85'),
 (5, 'ServiceUrl', 'http://127.0.0.1:8086/newegg/ordermgmt/orderstatus/orders?sellerid={0}'),
 (6, 'ServiceUrl', 'http://127.0.0.1:8086/newegg/ordermgmt/orderstatus/orders?sellerid={0}'),
 (7, 'FtpUrl', '127.0.0.1:2121'), (7, 'FtpUserId', 'rakuten'), (7, 'FtpPassword', 'rakuten'), (7, 'FtpFileName', 'RakutenOrders.txt'),
 (7, 'FtpFileFolder', '/orders/'), (7, 'LocalFilePath', '/tmp/vaultprocessor/rakuten/'), (7, 'SalesChannelId', '4');

-- Sales channels: 1 Amazon, 2 Amazon FBA, 3 Newegg, 4 Rakuten, 5 Newegg Business.
INSERT INTO "SalesChannels" ("SalesChannelId", "AutomatedOrderProcessing") VALUES (1, true), (2, false), (3, true), (4, true), (5, false);

INSERT INTO "Marketplaces" ("MarketplaceId", "Name") VALUES (1, 'Amazon');
INSERT INTO "MarketplaceProductParentXrefs" ("MarketplaceId", "MarketplaceSku") VALUES (1, 'B000000001'), (1, 'B000000002'), (1, 'B000000099');

INSERT INTO "MarketplaceCommissionCategories" ("MarketplaceCommissionCategoryId", "ReferralFee") VALUES (1, 8);
INSERT INTO "MarketplaceProductClassifications" ("MfgPartNo", "SalesChannelId", "MarketplaceCommissionCategoryId") VALUES ('MFG-100', 3, 1);

-- Newegg orders 100000003 and 100000004, downloaded earlier and made internal orders 1 and 2; order 1 has shipped.
INSERT INTO "Orders" ("OrderId") VALUES (1), (2);
INSERT INTO "NeweggOrders" ("NeweggOrderId", "InternalOrderId", "SalesChannelId", "LockedForAutomatedProcessing", "SellerId", "OrderDownloaded",
  "OrderDate", "OrderStatus", "OrderStatusDescription", "OrderItemAmount", "ShippingAmount", "DiscountAmount", "OrderQty", "RefundAmount",
  "OrderTotalAmount", "SalesChannel", "FulfillmentOption", "CreateDate", "ModifyDate") VALUES
 ('100000003', 1, 3, true, 'A0V1', 'true', '2026-12-08 09:00', 0, 'Unshipped', 60, 0, 0, 3, 0, 60, 0, 0, localtimestamp, localtimestamp),
 ('100000004', 2, 3, true, 'A0V1', 'true', '2026-12-08 12:00', 0, 'Unshipped', 15, 0, 0, 1, 0, 15, 0, 0, localtimestamp, localtimestamp);
INSERT INTO "NeweggOrderLine" ("NeweggOrderId", "SellerPartNo", "NeweggItemNo", "MfgPartNo", "OrderedQty", "ShippedQty", "UnitPrice",
  "ExtendUnitPrice", "UnitShippingCharge", "ExtendShippingCharge", "Status", "EstimatedEarnings", "CreateDate", "ModifyDate") VALUES
 ('100000003', 'SPN-100', '9SIA000001', 'MFG-100', 2, 0, 20, 40, 0, 0, 1, 36.8, localtimestamp, localtimestamp),
 ('100000003', 'SPN-300', '9SIA000003', 'MFG-300', 1, 0, 20, 20, 0, 0, 1, 17, localtimestamp, localtimestamp),
 ('100000004', 'SPN-200', '9SIA000002', 'MFG-200', 1, 0, 15, 15, 0, 0, 1, 12.75, localtimestamp, localtimestamp);
INSERT INTO "OrderShipments" ("OrderId", "SellerPartNo", "QtyShipped", "TrackingNo", "ShipDate", "ShipCarrier", "ShipService") VALUES
 (1, 'SPN-100', 2, '1Z999AA10000000001', '2026-12-09', 'UPS', 'Ground'),
 (1, 'SPN-300', 1, '1Z999AA10000000002', '2026-12-09', 'UPS', 'Ground');
SELECT setval(pg_get_serial_sequence('"Tasks"', 'TaskId'), 8), setval(pg_get_serial_sequence('"Orders"', 'OrderId'), 2);
