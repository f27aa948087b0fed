# Stand-in for the AD-RMS cluster's template distribution service (TemplateDistribution.asmx),
# for running TemplateSync here, where no AD-RMS cluster can be had. Not the real service.
#
#   python3 stubs/rms_cluster.py PORT FOLDER
#       serves each FOLDER/<guid>.xml as one template on 127.0.0.1:PORT, reading FOLDER at every
#       request; prints one line per request: the operation and how many templates it returned.
#   python3 stubs/rms_cluster.py --register PORT STORE
#       writes the values an Office RMS client keeps in HKEY_CURRENT_USER (in Mono's registry
#       under $HOME): the cluster at 127.0.0.1:PORT and the template store STORE.
import base64
import hashlib
import os
import sys
import uuid
import xml.etree.ElementTree as ET
from http.server import HTTPServer, BaseHTTPRequestHandler
from xml.sax.saxutils import escape

NS = "http://microsoft.com/DRM/TemplateDistributionService"
PATH = "/_wmcs/licensing/TemplateDistribution.asmx"


def templates(folder):
    # Guid.ToString() form -> (hash, text) for each <guid>.xml in the folder.
    found = {}
    for name in sorted(os.listdir(folder)):
        if name.endswith(".xml"):
            with open(os.path.join(folder, name), "rb") as f:
                data = f.read()
            found[str(uuid.UUID(name[:-4]))] = (base64.b64encode(hashlib.sha1(data).digest()).decode(), data.decode("utf-8"))
    return found


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        operation = self.headers.get("SOAPAction", "").strip('"').rsplit("/", 1)[-1]
        if self.path != PATH or operation not in ("AcquireTemplateInformation", "AcquireTemplates"):
            self.send_error(404)
            return
        found = templates(self.server.folder)
        if operation == "AcquireTemplateInformation":
            count = len(found)
            result = "<ServerPublicKey></ServerPublicKey><GuidHashCount>%d</GuidHashCount>" % count
            result += "".join("<GuidHash><Guid>%s</Guid><Hash>%s</Hash></GuidHash>" % (g, h) for g, (h, _) in found.items())
        else:
            # each Guid is answered in the form it was asked for
            asked = [(str(uuid.UUID(e.text.strip("{}"))), e.text) for e in ET.fromstring(body).iter("{%s}string" % NS)]
            items = [(a,) + found[g] for g, a in asked if g in found]
            count = len(items)
            result = "".join("<GuidTemplate><Guid>%s</Guid><Hash>%s</Hash><Template>%s</Template></GuidTemplate>"
                             % (g, h, escape(t)) for g, h, t in items)
        reply = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                 '<soap:Body><{0}Response xmlns="{1}"><{0}Result>{2}</{0}Result></{0}Response></soap:Body></soap:Envelope>'
                 .format(operation, NS, result)).encode("utf-8")
        print("%s %d" % (operation, count), flush=True)
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, format, *args):
        pass


def register(port, store):
    key = os.path.join(os.path.expanduser("~"), ".mono/registry/CurrentUser/software/microsoft/office/12.0/common/drm")
    os.makedirs(key, exist_ok=True)
    with open(os.path.join(key, "values.xml"), "w") as f:
        f.write('<values>\n<value name="CorpLicenseServer" type="string">http://127.0.0.1:%s/_wmcs/licensing</value>\n'
                '<value name="AdminTemplatePath" type="string">%s</value>\n</values>\n' % (port, escape(store)))


if __name__ == "__main__":
    if sys.argv[1] == "--register":
        register(sys.argv[2], os.path.abspath(sys.argv[3]))
    else:
        server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
        server.folder = sys.argv[2]
        print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
        server.serve_forever()
