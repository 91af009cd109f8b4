#!/usr/bin/env python3
"""Stands in for the SMTP server that JalmeTro.Mail (SMTPConnection, MailMessage.Send) and
JalmeTro.Util.ErrorReport deliver to: a loopback mail sink that stores each message it accepts.

- Speaks ESMTP with pipelining: EHLO/HELO, MAIL FROM, RCPT TO, DATA, RSET, NOOP, QUIT.
- Each accepted message is written to STORE/N.eml (N = 1, 2, ...): a Return-Path line and one
  Delivered-To line per accepted recipient, then the message as sent, with dot-stuffing undone.
- --refuse-rcpt ADDRESS: RCPT TO that address is refused with 550 (mailbox unavailable).
- --max-size BYTES: a larger message is refused with 552 after its end of data (RFC 1870).

  python3 smtpsink.py --store DIR [--port N] [--refuse-rcpt ADDRESS]... [--max-size BYTES] [--stop-after SECONDS]

Prints "listening on 127.0.0.1:PORT" once ready (port 0 picks a free one). Point the code at it with
the appSettings key mailExchangeHost = 127.0.0.1:PORT.
"""
import argparse
import os
import socketserver
import sys
import threading


class Session(socketserver.StreamRequestHandler):
    store = refused = None
    max_size = 0
    count = 0
    lock = threading.Lock()

    def reply(self, text):
        self.wfile.write(text.encode("ascii") + b"\r\n")

    def handle(self):
        self.reply("220 127.0.0.1 ESMTP mail sink")
        sender, recipients = None, []
        for line in self.rfile:
            line = line.decode("utf-8", "replace").rstrip("\r\n")
            verb, _, arg = line.partition(" ")
            verb = verb.upper()
            path = arg.partition(":")[2].strip().strip("<>")
            if verb == "EHLO":
                self.reply("250-127.0.0.1\r\n250-PIPELINING\r\n250 8BITMIME")
            elif verb == "HELO":
                self.reply("250 127.0.0.1")
            elif verb == "MAIL":
                sender, recipients = path, []
                self.reply("250 ok")
            elif verb == "RCPT" and sender is None:
                self.reply("503 MAIL first")
            elif verb == "RCPT" and path.lower() in self.refused:
                self.reply("550 <%s> mailbox unavailable" % path)
            elif verb == "RCPT":
                recipients.append(path)
                self.reply("250 ok")
            elif verb == "DATA" and not recipients:
                self.reply("554 no valid recipients")
            elif verb == "DATA":
                self.reply("354 end data with <CR><LF>.<CR><LF>")
                self.data(sender, recipients)
                sender, recipients = None, []
            elif verb == "RSET":
                sender, recipients = None, []
                self.reply("250 ok")
            elif verb == "NOOP":
                self.reply("250 ok")
            elif verb == "QUIT":
                self.reply("221 bye")
                return
            else:
                self.reply("500 command not recognized")
            self.wfile.flush()

    def data(self, sender, recipients):
        body = bytearray()
        for line in self.rfile:
            if line.rstrip(b"\r\n") == b".":
                break
            body += line[1:] if line.startswith(b".") else line
        if self.max_size and len(body) > self.max_size:
            return self.reply("552 message exceeds fixed maximum message size")
        with Session.lock:
            Session.count += 1
            name = os.path.join(self.store, "%d.eml" % Session.count)
        head = "Return-Path: <%s>\r\n" % sender + "".join("Delivered-To: %s\r\n" % r for r in recipients)
        with open(name + ".tmp", "wb") as f:
            f.write(head.encode("utf-8") + body)
        os.replace(name + ".tmp", name)
        self.reply("250 queued as %d" % Session.count)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description="Loopback SMTP sink.")
    parser.add_argument("--store", required=True)
    parser.add_argument("--port", type=int, default=2525)
    parser.add_argument("--refuse-rcpt", action="append", default=[])
    parser.add_argument("--max-size", type=int, default=0)
    parser.add_argument("--stop-after", type=float, default=0)
    args = parser.parse_args()
    os.makedirs(args.store, exist_ok=True)
    Session.store, Session.max_size = args.store, args.max_size
    Session.refused = {a.lower() for a in args.refuse_rcpt}
    server = Server(("127.0.0.1", args.port), Session)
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
