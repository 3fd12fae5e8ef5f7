#!/usr/bin/env python3
"""Stand-in for the online activation web service that ActivateService calls (a licence server).

It is not the real service and never activates anything: every Activate call is refused.
Usage: python3 activate.py PORT. It listens on 127.0.0.1:PORT, accepts the SOAP RPC call
Activate at /simple_activation/activate.php, writes the call's eight arguments to its standard
output as one line (name=value, separated by " | "), and answers an ActivateResponse whose result
is 0 (refused). Any other path, method or call gets an error.
"""
import sys
import xml.etree.ElementTree as ElementTree
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PATH = "/simple_activation/activate.php"
NAMESPACE = "http://soapinterop.org/"
ARGUMENTS = ["user", "productName", "majorVersion", "minorVersion", "buildNumber", "fullname", "company", "email"]
RESPONSE = """<?xml version="1.0" encoding="utf-8"?>
<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
<soap:Body soap:encodingStyle="http://schemas.xmlsoap.org/soap/encoding/">
<ns1:ActivateResponse xmlns:ns1="http://soapinterop.org/"><result xsi:type="xsd:int">0</result></ns1:ActivateResponse>
</soap:Body>
</soap:Envelope>
"""


class ActivationHandler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if self.path != PATH:
            return self.answer(404, "text/plain", "Not found\n")
        try:
            envelope = ElementTree.fromstring(body)
            call = envelope.find("{http://schemas.xmlsoap.org/soap/envelope/}Body")[0]
        except (ElementTree.ParseError, TypeError, IndexError):
            return self.answer(400, "text/plain", "Not a SOAP envelope\n")
        if call.tag != "{%s}Activate" % NAMESPACE:
            return self.answer(500, "text/plain", "Unknown call %s\n" % call.tag)
        values = {child.tag.split("}")[-1]: child.text or "" for child in call}
        print(" | ".join("%s=%s" % (name, values.get(name, "")) for name in ARGUMENTS), flush=True)
        self.answer(200, "text/xml; charset=utf-8", RESPONSE)

    def do_GET(self):
        self.answer(405, "text/plain", "Only POST is served\n")

    def answer(self, status, content_type, text):
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        sys.stderr.write("activation stub: %s\n" % (format % args))


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), ActivationHandler)
    print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
    server.serve_forever()
