#!/usr/bin/env python3
"""Stands in for the vendor's web services on loopback, and for the HTTP proxy that reaches them.

- Update server (JalmeTro.AppServices.Update): POST .../list.aspx answers <updateResponse> with the
  chain of patches that starts at the posted version; POST .../download.aspx sends the patch file
  named by the posted from/to. The patches are the files given with --patch FROM TO FILE; each
  <checksum> is the file's Adler-32 as 8 hex digits (JalmeTro.Util.HokeyChecksum).
- Online registration server (JalmeTro.AppServices.OnlineRegistration): any other POST is refused
  with <registrationResponse><error><message>; no activation code is ever sent.
- HTTP proxy: requests with an absolute URI (the client's http_proxy points here) are answered
  only for hosts under .taxservices.example or .vendor-updates.example; nothing is forwarded.

  python3 taxservices.py [--port N] [--patch FROM TO FILE]... [--message TEXT] [--stop-after SECONDS]

Prints "listening on 127.0.0.1:PORT" once ready (port 0 picks a free one).
"""
import argparse
import http.server
import os
import sys
import threading
import urllib.parse
import zlib
from xml.sax.saxutils import escape

DOMAINS = (".taxservices.example", ".vendor-updates.example")
REFUSAL = "Registration is not available in this environment."


def checksum(path):
    with open(path, "rb") as f:
        return "%08x" % (zlib.adler32(f.read()) & 0xFFFFFFFF)


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    patches = {}   # from -> (to, file)
    message = None

    def do_POST(self):
        url = urllib.parse.urlsplit(self.path)
        if url.scheme and not (url.hostname or "").endswith(DOMAINS):
            return self.reply(502, "text/plain", b"not routed by the stand-in proxy")
        length = int(self.headers.get("Content-Length") or 0)
        form = urllib.parse.parse_qs(self.rfile.read(length).decode("ascii"), keep_blank_values=True)
        field = lambda name: form.get(name, [""])[0]
        if url.path.endswith("/list.aspx"):
            self.reply(200, "text/xml", self.list(field("version")))
        elif url.path.endswith("/download.aspx"):
            patch = self.patches.get(field("from"))
            if patch is None or patch[0] != field("to"):
                return self.reply(404, "text/plain", b"no such patch")
            with open(patch[1], "rb") as f:
                self.reply(200, "application/octet-stream", f.read())
        else:
            self.reply(200, "text/xml", ("<registrationResponse><error><message>%s</message></error>"
                                         "</registrationResponse>" % escape(REFUSAL)).encode())

    def list(self, version):
        items, seen = [], set()
        while version in self.patches and version not in seen:
            seen.add(version)
            to, path = self.patches[version]
            items.append("<patch><from>%s</from><to>%s</to><checksum>%s</checksum><bytes>%d</bytes></patch>"
                         % (escape(version), escape(to), checksum(path), os.path.getsize(path)))
            version = to
        body = "<updateResponse>"
        if self.message:
            body += "<updateMessage>%s</updateMessage>" % escape(self.message)
        body += "<availablePatches>%s</availablePatches></updateResponse>" % "".join(items)
        return body.encode()

    def reply(self, status, content_type, body):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *args):
        sys.stderr.write("taxservices: " + fmt % args + "\n")


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8080)
    parser.add_argument("--patch", nargs=3, action="append", default=[], metavar=("FROM", "TO", "FILE"))
    parser.add_argument("--message", help="an <updateMessage> sent with every update list")
    parser.add_argument("--stop-after", type=float, help="stop after this many seconds")
    args = parser.parse_args()
    Handler.patches = {p[0]: (p[1], os.path.abspath(p[2])) for p in args.patch}
    Handler.message = args.message
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    if args.stop_after:
        threading.Timer(args.stop_after, server.shutdown).start()
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
