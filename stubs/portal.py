#!/usr/bin/env python3
"""Stand-in for the records portal's checkMessage.php, which can't be had here.

Usage: python3 portal.py PORT [DATA_FILE]   (DATA_FILE defaults to portal_data.txt beside it)

It answers GET requests whose `data` field, URL-decoded as a query string is ('+' a space),
is ExtProtocol's wire format (base64 of UTF-8 "key:value;" pairs with ':' and ';' escaped as
%%A and %%B), with a body in the same format. The data file is read anew on every request, so
a count changed while the program runs reaches it. Point the program at it with
http_proxy=http://127.0.0.1:PORT.
"""
import base64
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import unquote_plus, urlsplit

DATA_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "portal_data.txt")


def decode(text):
    fields = {}
    for item in base64.b64decode(text).decode("utf-8").split(";"):
        pair = item.strip().replace("%%B", ";").split(":")
        if len(pair) == 2:
            fields[pair[0].replace("%%A", ":").strip()] = pair[1].replace("%%A", ":").strip()
    return fields


def encode(fields):
    escape = lambda s: str(s).strip().replace(":", "%%A").replace(";", "%%B")
    text = "".join(escape(k) + ":" + escape(v) + ";" for k, v in fields.items())
    return base64.b64encode(text.encode("utf-8")).decode("ascii")


def read_data():
    """version=, downloadLink=, changes= (one line each of them, joined by %%C) and
    user=LOGIN TYPE NEW_FEEDBACK NEW_SOCIAL lines; '#' starts a comment."""
    data = {"users": {}, "changes": []}
    with open(DATA_FILE, encoding="utf-8") as f:
        for line in f:
            if line.strip() == "" or line.lstrip().startswith("#"):
                continue
            key, _, value = line.rstrip("\n").partition("=")
            key = key.strip()
            if key == "user":
                login, user_type, feedback, social = value.split()
                data["users"][login] = (user_type, feedback, social)
            elif key == "changes":
                data["changes"].append(value.strip())
            else:
                data[key] = value.strip()
    return data


def answer(fields):
    data = read_data()
    kind = fields.get("type", "")
    user = data["users"].get(fields.get("login", ""))
    if kind == "getLoginInfo":
        return {"userFound": "true" if user else "false", "userType": user[0] if user else ""}
    if kind == "getActualVersion":
        return {"version": data["version"], "downloadLink": data["downloadLink"],
                "changes": "%%C".join(data["changes"])}
    if kind == "getNewFeedbackAndSocial" and user:
        return {"newFeedMessageCnt": user[1], "newSocialMessageCnt": user[2]}
    return {}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = urlsplit(self.path).query
        params = dict(p.partition("=")[::2] for p in query.split("&"))
        try:
            body = encode(answer(decode(unquote_plus(params.get("data", ""))))).encode("ascii")
            self.send_response(200)
        except Exception as e:
            body = str(e).encode("utf-8")
            self.send_response(400)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    if len(sys.argv) > 2:
        DATA_FILE = sys.argv[2]
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
