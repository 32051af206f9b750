#!/usr/bin/env python3
"""Stand-in for the update server that NewVersionChecker asks for a new version.

Usage: update-server.py PORT LATEST_VERSION
Listens on 127.0.0.1:PORT. The program reaches it through http_proxy, so requests name the real
host; only the path /online/scripts/public/gold/vcheck.py?[key=K&]version=V is answered, with
{"text": T, "key": K}: K is the key sent, or a new one. T is the URL-escaped base64 of the
revision1 document, which says whether LATEST_VERSION (dots dropped, as the program sends V) is
newer than V.
"""
import base64, json, sys, uuid
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, quote, urlsplit

PATH = "/online/scripts/public/gold/vcheck.py"
DOWNLOAD_PAGE = "http://updates.example/download"
RECHECK_MS = 600000


def encode(text):
    return quote(base64.b64encode(text.encode()).decode(), safe="")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        if url.path != PATH or "version" not in query:
            self.send_error(404)
            return
        version = query["version"][0]
        key = query.get("key", [uuid.uuid4().hex])[0]
        newer = int(LATEST.replace(".", "")) > int(version) if version.isdigit() else False
        document = {"revision1": {"links": {version: {"tag": "current"}}, "configurations": {"current": {
            "NewVersionAvailable": newer, "NewVersionRecheckMS": RECHECK_MS, "url": encode(DOWNLOAD_PAGE)}}}}
        body = json.dumps({"text": encode(json.dumps(document)), "key": key}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    LATEST = sys.argv[2]
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
