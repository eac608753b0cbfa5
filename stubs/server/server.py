#!/usr/bin/env python3
"""Stand-in for the outside HTTP servers that Monitoring calls (the vendor's server, which is also
the licence server, and the public registers). It listens on 127.0.0.1 only and builds every answer
from files in its data folder, which a test or a try fills; nothing is canned.

    python3 stubs/server/server.py --port 8765 --data DIR

Each module named *_service.py beside this file registers its routes with route(); a route's
handler gets (request, data_folder) and returns (status, content_type, body_bytes[, headers]).
"""
import argparse
import glob
import importlib.util
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs
from xml.sax.saxutils import escape

ROUTES = []  # (method or None, path suffix lower-case, handler)


def route(path_suffix, method=None):
    def register(handler):
        ROUTES.append((method, path_suffix.lower(), handler))
        return handler
    return register


def envelope(state, text, message_type=200):
    """The vendor's XML reply: a state and one message."""
    body = ('<?xml version="1.0" encoding="utf-8"?><response><state>%s</state>'
            '<message messageType="%d" messageTextType="text">%s</message></response>' % (state, message_type, escape(text)))
    return 200, "text/xml; charset=utf-8", body.encode("utf-8")


def load(data, name, default):
    """A JSON file of the data folder, or default where the test put none."""
    path = os.path.join(data, name)
    if not os.path.exists(path):
        return default
    with open(path, encoding="utf-8") as f:
        return json.load(f)


class Request:
    def __init__(self, method, path, query, headers, body):
        self.method, self.path, self.query, self.headers, self.body = method, path, query, headers, body

    def text(self):
        return self.body.decode("utf-8", "replace")


def load_services():
    here = os.path.dirname(os.path.abspath(__file__))
    sys.modules.setdefault("server", sys.modules[__name__])  # services do: from server import route
    for path in sorted(glob.glob(os.path.join(here, "*_service.py"))):
        spec = importlib.util.spec_from_file_location(os.path.basename(path)[:-3], path)
        spec.loader.exec_module(importlib.util.module_from_spec(spec))


class Handler(BaseHTTPRequestHandler):
    data = "."

    def handle_any(self, method):
        parts = urlsplit(self.path)
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        req = Request(method, parts.path, parse_qs(parts.query), self.headers, body)
        for m, suffix, handler in ROUTES:
            path = parts.path.lower()
            if suffix.endswith("/"):
                path = path.rsplit("/", 1)[0] + "/"
            if (m is None or m == method) and path.endswith(suffix):
                status, ctype, payload, *headers = handler(req, self.data)
                break
        else:
            status, ctype, payload, headers = 404, "text/plain", b"not found", []
        self.send_response(status)
        for name, value in (headers[0] if headers else {}).items():
            self.send_header(name, value)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)

    def do_GET(self):
        self.handle_any("GET")

    def do_POST(self):
        self.handle_any("POST")

    def log_message(self, *args):
        pass


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=8765)
    ap.add_argument("--data", default=".")
    args = ap.parse_args()
    load_services()
    Handler.data = os.path.abspath(args.data)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
