"""Stand-in for ARES, the Czech register of economic subjects (its REST service, which
Monitoring.AresClient calls through Ares.AresServiceClient under the app.config key AresURL):

  GET  .../ekonomicke-subjekty/{ico}          one subject, 404 {"kod": "NENALEZENO"} when unknown
  POST .../ekonomicke-subjekty/vyhledat       {"start", "pocet", "obchodniJmeno"}: subjects whose
                                              name contains the text (case-insensitive)
  POST .../ciselniky-nazevniky/vyhledat       {"start", "pocet", "zdrojCiselniku", "kodCiselniku"}

Answers come from the data folder: ares.json, a list of subjects in the register's own shape, e.g.
  {"ico": "27074358", "obchodniJmeno": "Alfa s.r.o.", "dic": "CZ27074358",
   "sidlo": {"nazevObce": "Praha", "nazevUlice": "Dlouhá", "cisloDomovni": 1, "psc": 11000,
             "textovaAdresa": "Dlouhá 1, 110 00 Praha"}}
and ciselniky.json, a list of codebooks {"zdrojCiselniku", "kodCiselniku", "polozkyCiselniku": [...]}.
"""
import json

from server import route, load

JSON = "application/json; charset=utf-8"


def answer(status, obj):
    return status, JSON, json.dumps(obj, ensure_ascii=False).encode("utf-8")


def page(items, query):
    start = int(query.get("start") or 0)
    count = int(query.get("pocet") or 100)
    return items[start:start + count]


@route("/ekonomicke-subjekty/", method="GET")
def subject(req, data):
    ico = req.path.rsplit("/", 1)[1]
    for s in load(data, "ares.json", []):
        if s.get("ico") == ico:
            return answer(200, s)
    return answer(404, {"kod": "NENALEZENO", "popis": "Ekonomický subjekt %s nebyl nalezen." % ico})


@route("/ekonomicke-subjekty/vyhledat", method="POST")
def search(req, data):
    query = json.loads(req.text() or "{}")
    name = (query.get("obchodniJmeno") or "").lower()
    found = [s for s in load(data, "ares.json", []) if name in (s.get("obchodniJmeno") or "").lower()]
    return answer(200, {"pocetCelkem": len(found), "ekonomickeSubjekty": page(found, query)})


@route("/ciselniky-nazevniky/vyhledat", method="POST")
def codebooks(req, data):
    query = json.loads(req.text() or "{}")
    found = [c for c in load(data, "ciselniky.json", [])
             if c.get("zdrojCiselniku") == query.get("zdrojCiselniku") and c.get("kodCiselniku") == query.get("kodCiselniku")]
    return answer(200, {"pocetCelkem": len(found), "ciselniky": page(found, query)})
