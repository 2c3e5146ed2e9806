#!/usr/bin/env python3
# Stand-in for the internet speed-test server, on 127.0.0.1 and the port given:
#   /meta            JSON with the place and provider below (the keys SpeedTest.ReadMeta reads)
#   /__down?bytes=N  N bytes
#   /__up            reads the whole request body
# Connections are kept alive as HTTP/1.1 allows. --mbps paces each transfer (0: as fast as it goes).
import argparse, json, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

p = argparse.ArgumentParser()
p.add_argument("port", type=int)
p.add_argument("--city", default="Loopback")
p.add_argument("--colo", default="LCL")
p.add_argument("--org", default="Local test network")
p.add_argument("--country", default="ZZ")
p.add_argument("--mbps", type=float, default=0)
opt = p.parse_args()
CHUNK = bytes(range(256)) * 256


def pace(start, sent):
    if opt.mbps > 0:
        ahead = sent * 8 / (opt.mbps * 1e6) - (time.monotonic() - start)
        if ahead > 0:
            time.sleep(ahead)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def reply(self, body, kind="application/octet-stream"):
        self.send_response(200)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        url = urlparse(self.path)
        if url.path == "/meta":
            meta = {"city": opt.city, "colo": opt.colo, "asOrganization": opt.org, "country": opt.country}
            self.reply(json.dumps(meta).encode(), "application/json")
        elif url.path == "/__down":
            n = int(parse_qs(url.query).get("bytes", ["0"])[0])
            self.send_response(200)
            self.send_header("Content-Type", "application/octet-stream")
            self.send_header("Content-Length", str(n))
            self.end_headers()
            start, sent = time.monotonic(), 0
            while sent < n:
                part = CHUNK[: min(len(CHUNK), n - sent)]
                self.wfile.write(part)
                sent += len(part)
                pace(start, sent)
        else:
            self.send_error(404)

    def do_POST(self):
        if urlparse(self.path).path != "/__up":
            self.send_error(404)
            return
        left = int(self.headers.get("Content-Length", "0"))
        start, got = time.monotonic(), 0
        while left > 0:
            data = self.rfile.read(min(65536, left))
            if not data:
                break
            left -= len(data)
            got += len(data)
            pace(start, got)
        self.reply(b"ok", "text/plain")


ThreadingHTTPServer.daemon_threads = True
ThreadingHTTPServer(("127.0.0.1", opt.port), Handler).serve_forever()
