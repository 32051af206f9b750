#!/usr/bin/env python3
"""Stand-in for the update server that NewVersionChecker asks for a new version.

Usage: update-server.py PORT LATEST_VERSION FOLDER
Listens on 127.0.0.1:PORT. The program reaches it through http_proxy: it asks to CONNECT to the
real host, and the tunnel ends here in TLS with a certificate for that host made at start (openssl)
and written as a Mono user trust store into FOLDER; the program trusts it when XDG_CONFIG_HOME is
FOLDER. Only requests through the tunnel are answered, and only the path
/online/scripts/public/gold/vcheck.py?[key=K&]version=V, with {"text": T, "key": K}: K is the key
sent, or a new one. T is the URL-escaped base64 of the revision1 document, which says whether
LATEST_VERSION (dots dropped, as the program sends V) is newer than V.
"""
import base64, json, os, shutil, ssl, subprocess, sys, tempfile, uuid
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, quote, urlsplit

HOST = "updates.example"
PATH = "/online/scripts/public/gold/vcheck.py"
DOWNLOAD_PAGE = "http://updates.example/download"
RECHECK_MS = 600000


def encode(text):
    return quote(base64.b64encode(text.encode()).decode(), safe="")


def make_certificate(folder):
    """A self-signed certificate for HOST, trusted by Mono through FOLDER/.mono/new-certs/Trust."""
    work = tempfile.mkdtemp()
    key, cert = os.path.join(work, "key.pem"), os.path.join(work, "cert.pem")
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "1", "-keyout", key,
                    "-out", cert, "-subj", "/CN=" + HOST, "-addext", "subjectAltName=DNS:" + HOST],
                   check=True, capture_output=True)
    name = subprocess.run(["openssl", "x509", "-hash", "-noout", "-in", cert],
                          check=True, capture_output=True, text=True).stdout.strip()
    trust = os.path.join(folder, ".mono", "new-certs", "Trust")
    os.makedirs(trust, exist_ok=True)
    shutil.copyfile(cert, os.path.join(trust, name + ".0"))
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    return context


class Handler(BaseHTTPRequestHandler):
    def do_CONNECT(self):
        if self.path != HOST + ":443":
            self.send_error(404)
            return
        self.send_response(200, "Connection established")
        self.end_headers()
        self.connection = TLS.wrap_socket(self.connection, server_side=True)
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb")
        self.close_connection = False

    def do_GET(self):
        url = urlsplit(self.path)
        query = parse_qs(url.query)
        if not isinstance(self.connection, ssl.SSLSocket) or url.path != PATH or "version" not in query:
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
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)  # listening: early asks wait
    TLS = make_certificate(sys.argv[3])
    server.serve_forever()
