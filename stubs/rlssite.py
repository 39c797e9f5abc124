#!/usr/bin/env python3
"""Stand-in for the release-listing site that OrganizeFiles.isMovie searches, which can't be
reached here. The program reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT).
  rlssite.py PORT LISTING
LISTING is a plain text file with a release name and its category a line, such as
  Some.Film.2019.720p.BluRay.x264 Movies
GET /?s=NAME&sbutt=Go answers with a post for each release whose name holds NAME (any case),
with its category link in the site's markup."""
import html, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit

POST = ('<div class="entry"><h1>{name}</h1><p>Filed under <a href="http://www.rlslog.net/category/{slug}/" '
        'title="View all posts in {category}" rel="category tag">{category}</a></p></div>\n')


def listing(path):
    with open(path, encoding="utf-8") as f:
        return [line.split(None, 1) for line in f if len(line.split(None, 1)) == 2]


class Search(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlsplit(self.path).query).get("s", [""])[0].strip().lower()
        posts = "".join(POST.format(name=html.escape(name), slug=category.strip().lower().replace(" ", "-"),
                                    category=html.escape(category.strip()))
                        for name, category in listing(sys.argv[2]) if query and query in name.lower())
        body = ("<html><body>\n" + (posts or "<p>Nothing Found</p>\n") + "</body></html>\n").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=UTF-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Search).serve_forever()
