"""Stand-in for the vendor's web service (Communications.Server_syleLin) and the connectivity check
(Internet.CheckConnectionPage); the same server is the licence server, so every registration,
licence, key, trial and Authorize call is refused. Messages for the user and contacts come from
the data folder:

    messages.json   [{"hash": "...", "from": "...", "subject": "...", "sent": "2026-01-05 10:00:00", "text": "..."}]
    contacts.json   [{"type": "...", "phone": "...", "email": "..."}]
"""
from urllib.parse import parse_qs
from xml.sax.saxutils import escape

from server import route, envelope, load

REFUSED = ["userinfo.asmx/getregistrationinfo", "userinfo.asmx/registeruser", "userinfo.asmx/getlicenceinfo", "activate.asmx/activatetrial",
           "authorize.asmx/authorize", "licver.asmx/verifymirkey", "licver.asmx/verifymirmodulekey",
           "licver.asmx/verifydphkey", "licver.asmx/verifydphmodulekey", "licver.asmx/verifyzpkey",
           "licver.asmx/verifyzpmodulekey", "licver.asmx/verifyresetkey"]


def element(name, fields):
    return "<%s>%s</%s>" % (name, "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in fields), name)


@route("/monitoringapp/", method="GET")
def check(req, data):
    return 200, "text/plain", b"OK"


def refuse(req, data):
    return envelope("Fail", "The licence server refuses this request.", 403)


def refuse_key(req, data):
    # a key's verification result, as the key dialogs read it (/results/verification)
    return envelope("Fail", "<results><verification>NotVerified</verification></results>", 403)


def refuse_trial(req, data):
    # the trial's error code after a 6-character prefix, as the dashboard reads it
    return envelope("Fail", "ERROR:AlreadyActivatedTrial", 403)


for suffix in REFUSED:
    route("/" + suffix)(refuse_key if suffix.startswith("licver") else refuse_trial if "trial" in suffix else refuse)


@route("/messagesforuser.asmx/getmessages")
def get_messages(req, data):
    messages = load(data, "messages.json", [])
    last = parse_qs(req.text()).get("LastHashString", [""])[0]
    hashes = [m["hash"] for m in messages]
    if last in hashes:
        messages = messages[hashes.index(last) + 1:]
    items = "".join(element("message", [(k, m[k]) for k in ("hash", "from", "subject", "sent")]) for m in messages)
    return envelope("Success", '<messages count="%d">%s</messages>' % (len(messages), items))


@route("/messagesforuser.asmx/getmessagebyhash")
def get_message_by_hash(req, data):
    wanted = parse_qs(req.text()).get("Message", [""])[0]
    for m in load(data, "messages.json", []):
        if m["hash"] == wanted:
            return 200, "text/xml; charset=utf-8", ("<message>%s</message>" % escape(m["text"])).encode("utf-8")
    return 404, "text/plain", b"no such message"


@route("/contacts.asmx/getcontacts")
def get_contacts(req, data):
    contacts = "".join(element("contact", [(k, c[k]) for k in ("type", "phone", "email")]) for c in load(data, "contacts.json", []))
    return envelope("Success", "<contacts>%s</contacts>" % contacts)
