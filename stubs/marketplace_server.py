#!/usr/bin/env python3
"""Stand-in for the Amazon MWS (Orders, Products) and Newegg Marketplace API servers, which cannot be had here.

    python3 marketplace_server.py PORT DATA.json

Listens on 127.0.0.1:PORT. Answers MWS form posts (signed by MwsClient with the seller's secret key) and Newegg XML
requests (Authorization and SecretKey headers) from the marketplace data in DATA.json (marketplace-data.json shows its
form) and from what it was sent since: Newegg download confirmations and ship notices change the orders it holds.
"""
import base64
import datetime
import hashlib
import hmac
import json
import sys
import uuid
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, parse_qsl, quote, urlparse

START = datetime.datetime.now(datetime.timezone.utc).replace(microsecond=0)
INFO_STATUS = ["Unshipped", "Partially Shipped", "Shipped", "Invoiced", "Voided"]  # Newegg order status codes 0-4
STATUS_NAME = ["Unshipped", "PartiallyShipped", "Shipped", "Invoiced", "Void"]


def element(tag, value):
    """XML of a value: a dict's keys become child elements ("@key" an attribute), a list repeats its key."""
    node = ET.Element(tag)
    if isinstance(value, dict):
        for key, child in value.items():
            if key.startswith("@"):
                node.set(key[1:], str(child))
                continue
            for item in child if isinstance(child, list) else [child]:
                if item is not None:
                    node.append(element(key, item))
    else:
        node.text = str(value).lower() if isinstance(value, bool) else str(value)
    return node


def iso(text):
    return datetime.datetime.fromisoformat(text.replace("Z", "+00:00"))


class Marketplace:
    def __init__(self, data):
        self.amazon = data["amazon"]
        self.newegg = data["newegg"]
        self.tokens = {}
        for order in self.amazon["orders"]:
            if "MinutesAgo" in order:
                when = (START - datetime.timedelta(minutes=order.pop("MinutesAgo"))).isoformat().replace("+00:00", "Z")
                order.setdefault("PurchaseDate", when)
                order.setdefault("LastUpdateDate", when)

    # ---- Amazon MWS ----------------------------------------------------------------------------------------------
    def mws(self, fields):
        seller = next((s for s in self.amazon["sellers"] if s["AccessKeyId"] == fields.get("AWSAccessKeyId")), None)
        if seller is None:
            return mws_error(403, "InvalidAccessKeyId", "The AWS Access Key Id you provided does not exist in our records.")
        signature = fields.pop("Signature", "")
        canonical = "&".join(quote(k, safe="") + "=" + quote(v, safe="") for k, v in sorted(fields.items()))
        expected = base64.b64encode(hmac.new(seller["SecretKey"].encode(), canonical.encode(), hashlib.sha256).digest()).decode()
        if not hmac.compare_digest(signature, expected):
            return mws_error(403, "SignatureDoesNotMatch", "The request signature we calculated does not match the signature you provided.")
        if fields.get("SellerId", fields.get("Merchant")) != seller["SellerId"]:
            return mws_error(401, "AccessDenied", "Access denied: the access key does not belong to seller " + str(fields.get("SellerId")))
        action = getattr(self, "mws_" + fields["Action"], None)
        if action is None:
            return mws_error(400, "InvalidParameterValue", "Unknown Action " + fields["Action"])
        return action(fields)

    def page(self, kind, items, result):
        size = self.amazon.get("PageSize", 100)
        if len(items) > size:
            token = uuid.uuid4().hex
            self.tokens[token] = (kind, items[size:])
            result["NextToken"] = token
        return items[:size]

    def list_orders(self, name, orders):
        result = {}
        result["Orders"] = {"Order": [public(o) for o in self.page("Orders", orders, result)]}
        return 200, element(name + "Response", {name + "Result": result})

    def list_items(self, name, items):
        result = {}
        result["OrderItems"] = {"OrderItem": self.page("OrderItems", items, result)}
        return 200, element(name + "Response", {name + "Result": result})

    def mws_ListOrders(self, fields):
        after = iso(fields["LastUpdatedAfter"])
        before = iso(fields["LastUpdatedBefore"]) if "LastUpdatedBefore" in fields else START + datetime.timedelta(days=3650)
        orders = [o for o in self.amazon["orders"] if after <= iso(o["LastUpdateDate"]) <= before]
        return self.list_orders("ListOrders", orders)

    def mws_GetOrder(self, fields):
        ids = [v for k, v in fields.items() if k.startswith("AmazonOrderId.Id.")]
        return self.list_orders("GetOrder", [o for o in self.amazon["orders"] if o["AmazonOrderId"] in ids])

    def mws_ListOrderItems(self, fields):
        order = next((o for o in self.amazon["orders"] if o["AmazonOrderId"] == fields.get("AmazonOrderId")), None)
        if order is None:
            return mws_error(400, "InvalidParameterValue", "Invalid AmazonOrderId: " + str(fields.get("AmazonOrderId")))
        return self.list_items("ListOrderItems", order.get("Items", []))

    def by_next_token(self, fields, kind):
        kind_items = self.tokens.pop(fields.get("NextToken"), None)
        if kind_items is None or kind_items[0] != kind:
            return None
        return kind_items[1]

    def mws_ListOrdersByNextToken(self, fields):
        found = self.by_next_token(fields, "Orders")
        if found is None:
            return mws_error(400, "InvalidParameterValue", "Invalid NextToken")
        return self.list_orders("ListOrdersByNextToken", found)

    def mws_ListOrderItemsByNextToken(self, fields):
        found = self.by_next_token(fields, "OrderItems")
        if found is None:
            return mws_error(400, "InvalidParameterValue", "Invalid NextToken")
        return self.list_items("ListOrderItemsByNextToken", found)

    def mws_GetMatchingProductForId(self, fields):
        results = []
        for asin in [v for k, v in sorted(fields.items()) if k.startswith("IdList.Id.")]:
            product = self.amazon["products"].get(asin)
            if product is None:
                results.append({"@Id": asin, "Error": {"Code": "InvalidParameterValue",
                                          "Message": "Invalid ASIN identifier " + asin + " for marketplace " + str(fields.get("MarketplaceId"))}})
            else:
                attributes = {k: v for k, v in product.items() if k != "Categories"}
                results.append({"@Id": asin, "Products": {"Product": {"AttributeSets": {"ItemAttributes": attributes}}}})
        return 200, element("GetMatchingProductForIdResponse", {"GetMatchingProductForIdResult": results})

    def mws_GetProductCategoriesForASIN(self, fields):
        product = self.amazon["products"].get(fields.get("ASIN"))
        if product is None:
            return mws_error(400, "InvalidParameterValue", "Invalid ASIN " + str(fields.get("ASIN")))
        category = None
        for level in reversed(product.get("Categories", [])):  # the data lists a category path leaf first
            category = dict(level, Parent=category)
        return 200, element("GetProductCategoriesForASINResponse", {"GetProductCategoriesForASINResult": {"Self": category}})

    # ---- Newegg --------------------------------------------------------------------------------------------------
    def newegg_call(self, method, path, headers, body):
        url = urlparse(path)
        seller_id = parse_qs(url.query).get("sellerid", [None])[0]
        seller = next((s for s in self.newegg["sellers"] if s["SellerId"] == seller_id), None)
        if seller is None or headers.get("Authorization") != seller["Authorization"] or headers.get("SecretKey") != seller["SecretKey"]:
            return newegg_error(401, "Unauthorized: wrong seller id, authorization or secret key")
        orders = {o["OrderNumber"]: o for o in self.newegg["orders"] if o["SellerID"] == seller_id}
        order_number = url.path.rstrip("/").rsplit("/", 1)[-1]
        if method == "GET":
            return self.order_status(orders.get(order_number), order_number)
        request = ET.fromstring(body)
        if request.tag == "Shipment":
            return self.ship(orders.get(order_number), order_number, request)
        operation = request.findtext("OperationType")
        if operation == "GetOrderInfoRequest":
            return self.order_info(list(orders.values()), request)
        if operation == "OrderConfirmationRequest":
            confirmed = [n for n in (e.text for e in request.iter("OrderNumber")) if n in orders]
            for number in confirmed:
                orders[number]["OrderDownloaded"] = True
                log("Newegg order " + number + " confirmed as downloaded")
            return 200, element("NeweggAPIResponse", {"ResponseBody": {"DownloadedOrderList": {"OrderNumber": confirmed}}})
        return newegg_error(400, "Unknown request " + request.tag + " " + str(operation))

    def order_info(self, orders, request):
        criteria = request.find("RequestBody/RequestCriteria")
        wanted = [e.text for e in criteria.iter("OrderNumber")]
        status = criteria.findtext("Status")
        downloaded = criteria.findtext("OrderDownloaded")  # Newegg: 0 (default) includes downloaded orders, 1 leaves them out
        date_from, date_to = (criteria.findtext(n) for n in ("OrderDateFrom", "OrderDateTo"))
        day = lambda text: datetime.datetime.strptime(text.split(" ")[0], "%m/%d/%Y")
        found = [o for o in orders
                 if (not wanted or o["OrderNumber"] in wanted) and (status is None or o["OrderStatus"] == int(status))
                 and (downloaded != "1" or not o["OrderDownloaded"])
                 and (not date_from or day(o["OrderDate"]) >= day(date_from)) and (not date_to or day(o["OrderDate"]) <= day(date_to))]
        size = int(request.findtext("RequestBody/PageSize") or 100)
        index = int(request.findtext("RequestBody/PageIndex") or 1)
        page = [dict(o, OrderStatusDescription=INFO_STATUS[o["OrderStatus"]], IsAutoVoid=o.get("IsAutoVoid", False))
                for o in found[(index - 1) * size:index * size]]
        return 200, element("NeweggAPIResponse", {"ResponseBody": {"PageInfo": {"TotalCount": len(found)},
                                                                   "OrderInfoList": {"OrderInfo": [public(o) for o in page]}}})

    def order_status(self, order, order_number):
        if order is None:
            return newegg_error(404, "Order " + order_number + " not found")
        return 200, element("QueryOrderStatusInfo", {
            "OrderNumber": order["OrderNumber"], "OrderStatusCode": order["OrderStatus"], "OrderStatusName": STATUS_NAME[order["OrderStatus"]],
            "OrderDownloaded": order["OrderDownloaded"]})

    def ship(self, order, order_number, shipment):
        if order is None:
            return newegg_error(404, "Order " + order_number + " not found")
        items = {i["SellerPartNumber"]: i for i in order["ItemInfoList"]["ItemInfo"]}
        order.setdefault("Packages", [])
        results = []
        for package in shipment.iter("Package"):
            tracking = package.findtext("TrackingNumber")
            shipped = [(items.get(i.findtext("SellerPartNumber")), int(i.findtext("ShippedQty"))) for i in package.iter("Item")]
            ok = all(item is not None for item, quantity in shipped)
            if ok and tracking not in order["Packages"]:
                order["Packages"].append(tracking)
                for item, quantity in shipped:
                    item["ShippedQty"] = item.get("ShippedQty", 0) + quantity
            results.append({"TrackingNumber": tracking, "ProcessResult": ok})
        if any(i.get("ShippedQty", 0) for i in items.values()):
            order["OrderStatus"] = 2 if all(i.get("ShippedQty", 0) >= i["OrderedQty"] for i in items.values()) else 1
        log("Newegg order " + order_number + " packages " + str(order["Packages"]) + ", status " + INFO_STATUS[order["OrderStatus"]])
        failed = sum(1 for r in results if not r["ProcessResult"])
        return 200, element("UpdateOrderStatusInfo", {
            "Result": {"OrderNumber": order_number, "OrderStatus": INFO_STATUS[order["OrderStatus"]],
                       "Shipment": {"PackageList": {"Package": results}}},
            "PackageProcessingSummary": {"FailCount": failed}})


def public(record):
    return {k: v for k, v in record.items() if k not in ("Items", "Packages")}


def mws_error(status, code, message):
    return status, element("ErrorResponse", {"Error": {"Code": code, "Message": message}, "RequestID": str(uuid.uuid4())})


def newegg_error(status, message):
    return status, element("Errors", {"Error": {"Message": message}})


def log(message):
    print(datetime.datetime.now().strftime("%H:%M:%S"), message, flush=True)


class Handler(BaseHTTPRequestHandler):
    def answer(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        if self.headers.get("Content-Type", "").startswith("application/x-www-form-urlencoded"):
            status, xml = MARKETPLACE.mws(dict(parse_qsl(body, keep_blank_values=True)))
        else:
            status, xml = MARKETPLACE.newegg_call(self.command, self.path, self.headers, body)
        content = ET.tostring(xml, encoding="utf-8", xml_declaration=True)
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(content)))
        self.end_headers()
        self.wfile.write(content)

    do_GET = do_POST = do_PUT = answer

    def log_message(self, format, *args):
        log(self.command + " " + self.path + " " + str(args[1] if len(args) > 1 else ""))


if __name__ == "__main__":
    with open(sys.argv[2]) as data:
        MARKETPLACE = Marketplace(json.load(data))
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    log("marketplace stand-in listening on 127.0.0.1:" + sys.argv[1])
    server.serve_forever()
