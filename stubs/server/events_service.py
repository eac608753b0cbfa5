"""Stand-in for the vendor's data services that the events update calls (Communications.Server_syleLin):
insolvency events and data files, the server's deletion orders, the health insurers' debtor list,
the DPH settings, SMS notifications, running stats and the version check. Every answer comes from
the data folder:

    events.json     insolvency events, [{"ID": 1, "ROWID": 10, "SPISZNACKA": "INS 1/2024", "TYP": 5,
                    "TYPTEXT": "...", "IDDOKUMENT": "...", "CAS": "2024-03-05T14:30:05", "ODDIL": "A",
                    "PORADIVODDILU": 1, "DRUHROLEVRIZENI": "DLUŽNÍK", "DATUMPRAVNIMOCI": "", "DRUHSTAVRIZENI": "",
                    "IDOSOBYPUVODCE": "", "POZNAMKA": "", "VEDLDOKUMENT": "False"}, ...]
    files/          zipped data files: DATAFILEnnn.zip (GetDataInfo), DATASUBJECTS.zip (GetSubjectsInfo),
                    FULLDATA/DATASUBJECTS.zip (GetSubjectsFullInfo); each zip holds <name>.dat
    orders.json     deletion orders {"Subjects": "1", "Events": "0", "Data": "0", "LastUpdate": "0"}; a
                    confirmation (Set...Delete) clears the order it names
    zp.json         debtors of the health insurers, [{"ID": 1, "IC": "...", "NAZEV": "...", "ADRESA": "...",
                    "DLUH": 100, "ZP_TYP": "VZP", "STATUS": "ACTIVE", "STATUS_TEXT": "..."}, ...]
    adis_settings.json  the numbers the ADIS.asmx calls return, {"GetDownloadFromADISHTML": 1,
                    "GetAdisHTMLMaxCount": 0, "GetAdisXMLMaxCount": 0} (missing: 1, 0, 0)
    version.json    {"version": "2.0.0.0", "file": "Monitoring-2.0.0.0.zip"}; the file lies in files/ and is
                    sent with its name in the header FileName
Received SMS notifications are appended to sms.json and running stats to stats.txt.
"""
import glob
import json
import os
from urllib.parse import parse_qs
from xml.sax.saxutils import escape

from server import route, envelope, load

PAGE = 100  # events or debtors per answer


def raw_int(value):
    return 200, "text/xml; charset=utf-8", ('<?xml version="1.0" encoding="utf-8"?><int>%d</int>' % value).encode()


def form(req):
    return {k: v[0] for k, v in parse_qs(req.text(), keep_blank_values=True).items()}


def save(data, name, value):
    with open(os.path.join(data, name), "w", encoding="utf-8") as f:
        json.dump(value, f, ensure_ascii=False)


def items(root, item, rows):
    return "<%s>%s</%s>" % (root, "".join(
        "<%s>%s</%s>" % (item, "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in r.items()), item)
        for r in rows), root)


def after(rows, key, last):
    return sorted((r for r in rows if int(r[key]) > int(last or 0)), key=lambda r: int(r[key]))


@route("/userinfo.asmx/reportrunningstats")
def report_running_stats(req, data):
    with open(os.path.join(data, "stats.txt"), "a", encoding="utf-8") as f:
        f.write(form(req).get("value", "") + "\n")
    return envelope("Success", "")


@route("/dataservice.asmx/getinsolvencyeventscount")
def events_count(req, data):
    return envelope("Success", str(len(after(load(data, "events.json", []), "ROWID", form(req).get("LastID")))))


@route("/dataservice.asmx/getinsolvencyevents")
def events(req, data):
    page = after(load(data, "events.json", []), "ROWID", form(req).get("LastID"))[:PAGE]
    return envelope("Success", items("events", "event", page))


LISTS = {"getdatainfo": "DATAFILE*.zip", "getsubjectsinfo": "DATASUBJECTS.zip",
         "getsubjectsfullinfo": os.path.join("FULLDATA", "DATASUBJECTS.zip")}


def file_list(pattern):
    def handler(req, data):
        folder = os.path.join(data, "files")
        names = sorted(os.path.relpath(p, folder)[:-4].replace(os.sep, "\\") for p in glob.glob(os.path.join(folder, pattern)))
        return envelope("Success", items("files", "file", [{"name": n} for n in names]))
    return handler


for method, pattern in LISTS.items():
    route("/datafiles.asmx/" + method)(file_list(pattern))


@route("/datafiles.asmx/getfile")
def get_file(req, data):
    folder = os.path.realpath(os.path.join(data, "files"))
    path = os.path.realpath(os.path.join(folder, form(req).get("File", "").replace("\\", "/") + ".zip"))
    if not path.startswith(folder + os.sep) or not os.path.exists(path):
        return 404, "text/plain", b"no such file"
    with open(path, "rb") as f:
        return 200, "application/zip", f.read()


def orders(kinds):
    def get(req, data):
        current = load(data, "orders.json", {})
        return envelope("Success", ";".join("%s=%s" % (k, current.get(k, "0")) for k in kinds))

    def confirm(req, data):
        current = load(data, "orders.json", {})
        kind = form(req).get("Type", "")
        if kind not in kinds:
            return envelope("Fail", "unknown Type", 400)
        current[kind] = "0"
        save(data, "orders.json", current)
        return envelope("Success", "")
    return get, confirm


for name, kinds in (("DataFilesDelete", ("Subjects", "Events")), ("DataDphDelete", ("Data", "LastUpdate"))):
    get, confirm = orders(kinds)
    route("/dataservice.asmx/get" + name.lower())(get)
    route("/dataservice.asmx/set" + name.lower())(confirm)


@route("/dataservicezp.asmx/getcountsubjekty")
def zp_count(req, data):
    return raw_int(len(after(load(data, "zp.json", []), "ID", form(req).get("ID"))))


@route("/dataservicezp.asmx/getsubjekty")
def zp_subjects(req, data):
    page = after(load(data, "zp.json", []), "ID", form(req).get("ID"))[:PAGE]
    return 200, "text/xml; charset=utf-8", ('<?xml version="1.0" encoding="utf-8"?>' + items("subjekty", "subjekt", page)).encode("utf-8")


def adis_setting(name, default):
    def handler(req, data):
        return raw_int(int(load(data, "adis_settings.json", {}).get(name, default)))
    return handler


for name, default in (("GetDownloadFromADISHTML", 1), ("GetAdisHTMLMaxCount", 0), ("GetAdisXMLMaxCount", 0)):
    route("/adis.asmx/" + name.lower())(adis_setting(name, default))


@route("/notification.asmx/sendsmsnotification")
def send_sms(req, data):
    import xml.etree.ElementTree as ET
    sent = [{c.tag: c.text or "" for c in item} for item in ET.fromstring(form(req).get("xml", "<document/>"))]
    save(data, "sms.json", load(data, "sms.json", []) + sent)
    return envelope("Success", items("document", "item", sent))


def newer(version, current):
    return [int(x) for x in version.split(".")] > [int(x) for x in current.split(".")]


@route("/versioncontrol.asmx/checkversion")
def check_version(req, data):
    latest = load(data, "version.json", {})
    if latest and newer(latest["version"], form(req).get("CurrentVersion", "0")):
        return envelope("Success", "True;" + latest["version"])
    return envelope("Success", "False")


@route("/getlatestversion.aspx", method="GET")
def latest_version(req, data):
    latest = load(data, "version.json", {})
    path = os.path.join(data, "files", latest.get("file", ""))
    if not latest or not os.path.isfile(path):
        return 404, "text/plain", b"no version"
    with open(path, "rb") as f:
        return 200, "application/octet-stream", f.read(), {"FileName": latest["file"]}
