#!/usr/bin/env python3
"""Stands in for the quote web service (JalmeTro.ClubAccounting.QuoteService.Quotes, SOAP 1.1
document/literal, namespace http://quotes.example/webservices/2005/quotes/) on loopback, answering
LookupSecurity and LookupQuotes from a price file.

The price file is CSV with the header id,symbol,exchange,name,date,price: one line per security and
day (date as yyyyMMdd).
- LookupSecurity(date, type, exchange, symbol, name, securityID): the profiles (securityID, name,
  exchange) of the securities whose symbol matches (any case); overflow when more than --max-results
  match, of which --max-results are returned.
- LookupQuotes(date, securityIDs): for each id in order, its latest price on or before the date, or
  nil when there is none.
- Asking for more than --max-results quotes at once, or for a method it does not know, is answered
  with a SOAP fault.

  python3 quotes.py --prices FILE [--port N] [--max-results N] [--stop-after SECONDS]

Prints "listening on 127.0.0.1:PORT" once ready (port 0 picks a free one). Point the code at it with
the setting JalmeTro_ClubAccounting_QuoteService_Quotes = http://127.0.0.1:PORT/quotes.asmx.
"""
import argparse
import csv
import http.server
import sys
import threading
import xml.etree.ElementTree as ET
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "http://quotes.example/webservices/2005/quotes/"


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    prices = []      # rows of the price file
    max_results = 500

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        call = ET.fromstring(body).find("{%s}Body" % SOAP)[0]
        arg = lambda name: call.find("{%s}%s" % (NS, name))
        method = call.tag.split("}")[-1]
        try:
            if method == "LookupSecurity":
                result = self.lookup_security(arg("symbol").text or "")
            elif method == "LookupQuotes":
                result = self.lookup_quotes(arg("date").text, [int(i.text) for i in arg("securityIDs")])
            else:
                raise ValueError("Server did not recognize the method %s." % method)
        except ValueError as e:
            return self.answer(500, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring>"
                                    "</soap:Fault>" % escape(str(e)))
        self.answer(200, '<%sResponse xmlns="%s">%s</%sResponse>' % (method, NS, result, method))

    def lookup_security(self, symbol):
        found = {}
        for row in self.prices:
            if row["symbol"].upper() == symbol.upper():
                found[row["id"]] = row
        profiles = ["<SecurityProfile><securityID>%s</securityID><name>%s</name><exchange>%s</exchange>"
                    "</SecurityProfile>" % (r["id"], escape(r["name"]), escape(r["exchange"])) for r in found.values()]
        return "<profiles>%s</profiles><overflow>%s</overflow>" % (
            "".join(profiles[:self.max_results]), "true" if len(profiles) > self.max_results else "false")

    def lookup_quotes(self, date, ids):
        if len(ids) > self.max_results:
            raise ValueError("At most %d quotes can be asked for at once." % self.max_results)
        quotes = []
        for id in ids:
            rows = [r for r in self.prices if int(r["id"]) == id and r["date"] <= date]
            if rows:
                row = max(rows, key=lambda r: r["date"])
                quotes.append("<Quote><date>%s</date><price>%s</price></Quote>" % (row["date"], row["price"]))
            else:
                quotes.append('<Quote xsi:nil="true" />')
        return "<quotes>%s</quotes>" % "".join(quotes)

    def answer(self, status, content):
        data = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s" '
                'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><soap:Body>%s</soap:Body></soap:Envelope>'
                % (SOAP, content)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description="Loopback stand-in for the quote web service.")
    parser.add_argument("--prices", required=True)
    parser.add_argument("--port", type=int, default=8081)
    parser.add_argument("--max-results", type=int, default=500)
    parser.add_argument("--stop-after", type=float, default=0)
    args = parser.parse_args()
    with open(args.prices, newline="") as f:
        Handler.prices = list(csv.DictReader(f))
    Handler.max_results = args.max_results
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    if args.stop_after:
        threading.Timer(args.stop_after, server.shutdown).start()
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    server.server_close()


if __name__ == "__main__":
    sys.exit(main())
