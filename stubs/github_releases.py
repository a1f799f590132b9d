#!/usr/bin/env python3
"""Stand-in for GitHub's releases API, for trying and testing the Updater without the internet.

Usage: python3 github_releases.py RELEASES_DIR PORT

RELEASES_DIR holds one folder per release tag (v1.2.0, ...), each with that release's asset files.
On 127.0.0.1:PORT it answers GET /api/v3/repos/{owner}/{repo}/releases/latest with the newest tag
and its assets, and serves the assets under /download/{tag}/{name}.
"""
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import quote, unquote

root, port = sys.argv[1], int(sys.argv[2])


def version_key(tag):
    return [int(n) for n in re.findall(r"\d+", tag)]


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = unquote(self.path.split("?")[0])
        tags = [t for t in os.listdir(root) if os.path.isdir(os.path.join(root, t))]
        if re.fullmatch(r"/api/v3/repos/[^/]+/[^/]+/releases/latest", path) and tags:
            tag = max(tags, key=version_key)
            assets = [{"name": name,
                       "browser_download_url": f"http://127.0.0.1:{port}/download/{quote(tag)}/{quote(name)}"}
                      for name in sorted(os.listdir(os.path.join(root, tag)))]
            self.send(200, "application/json", json.dumps({"tag_name": tag, "assets": assets}).encode())
            return
        match = re.fullmatch(r"/download/([^/]+)/([^/]+)", path)
        if match and match.group(1) in tags and os.path.isfile(os.path.join(root, *match.groups())):
            with open(os.path.join(root, *match.groups()), "rb") as f:
                self.send(200, "application/octet-stream", f.read())
            return
        self.send(404, "application/json", b'{"message": "Not Found"}')

    def send(self, status, content_type, body):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
