"""Stand-in for the VAT payers register (Czech "registr plátců DPH"), as ADISREGParser.Control calls it:
the HTML form at /adistc/DphReg (adisreg) and the SOAP service for unreliable payers at
/dpr/axis2/services/rozhraniCRPDPH.rozhraniCRPDPHSOAP (adisrws).

Both answers are built from adis.json in the data folder, a list of payers such as
  {"dic": "12345678", "typ": "právnická osoba", "nazev": "Alfa s.r.o.", "adresa": ["Dlouhá 1", "Praha"],
   "nespolehlivy": "ANO", "nespolehlivy_od": "2020-03-05",
   "fu": {"nazev": "FÚ pro Prahu", "adresa": "Štěpánská 28", "cislo": "451", "od": "2010-01-01"},
   "registrace": [{"typ": "Plátce", "od": "2010-01-01", "do": ""}],
   "ucty": [{"predcisli": "19", "cislo": "123457", "kodBanky": "0100", "od": "2015-01-01", "do": ""}]}
Dates are ISO; the HTML page shows them as dd.MM.yyyy. A DIČ not in the list is "not found".
The form keeps its state (the number of DIČ rows) in javax.faces.ViewState, as JSF does with
client-side state saving.
"""
import base64
import datetime
import json
import os
import xml.etree.ElementTree as ET
from html import escape
from urllib.parse import parse_qs

from server import route

PAGE = ('<!DOCTYPE html>\n<html><head><meta charset="utf-8"><title>Registr plátců DPH</title></head>'
        '<body>\n%s\n</body></html>')


def payers(data):
    with open(os.path.join(data, "adis.json"), encoding="utf-8") as f:
        return {p["dic"].upper().replace("CZ", ""): p for p in json.load(f)}


def cz(date):
    return ".".join(reversed(date.split("-"))) if date else ""


def row(*cells, tag="td"):
    return "<tr>" + "".join("<%s>%s</%s>" % (tag, escape(c), tag) for c in cells) + "</tr>"


def cell(content):
    # One row of the subject's outer table; its own tables sit inside a div.
    return "<tr><td>%s</td></tr>\n" % content


def table(rows):
    return "<div><table>%s</table></div>" % "".join(rows)


def account(u):
    return "%s%s%s%s%s" % (u.get("predcisli", ""), "-" if u.get("predcisli") else "", u["cislo"],
                           "/" if u.get("kodBanky") else "", u.get("kodBanky", ""))


def subject_html(dic, p):
    if p is None:
        return '<table class="subjekt">%s</table>' % cell(escape("Subjekt s DIČ %s nebyl nalezen" % dic))
    status = p.get("nespolehlivy", "NE")
    if status == "ANO":
        status += " (%s)" % cz(p.get("nespolehlivy_od", ""))
    fu = p.get("fu", {})
    ucty = p.get("ucty", [])
    out = [cell("Subjekt"),
           cell(table([row("DIČ:", "CZ%s %s" % (dic, p.get("typ", "")))])),
           cell(table([row("Název subjektu:", p["nazev"])]
                      + [row("Adresa sídla:" if i == 0 else "", a) for i, a in enumerate(p.get("adresa", []))])),
           cell("Nespolehlivý plátce"),
           cell(table([row("Nespolehlivý plátce:", status)])),
           cell("Místně příslušný finanční úřad"),
           cell(table([row(fu.get("nazev", "")), row(fu.get("adresa", "")), row(cz(fu.get("od", "")))]))]
    if ucty:
        out += [cell("Zveřejněné bankovní účty"),
                cell(table([row("Číslo účtu", "Datum zveřejnění", "Datum ukončení zveřejnění", tag="th")]
                           + [row(account(u), cz(u.get("od", "")), cz(u.get("do", ""))) for u in ucty]))]
    else:
        out.append(cell("Nemá zveřejněné bankovní účty"))
    regs = [row("Typ registrace", "Datum účinnosti", "Datum zrušení")]
    regs += [row(r["typ"], cz(r.get("od", "")), cz(r.get("do", ""))) for r in p.get("registrace", [])]
    # The registrations lie two boxes deeper than the subject's tables.
    out += ['<tr><td class="oddelovac"></td></tr>\n', cell("Registrace k DPH"),
            cell("<div><table><tr><td><div><table><tr><td><table>%s</table></td></tr></table></div>"
                 "</td></tr></table></div>" % "".join(regs))]
    return '<table class="subjekt">\n%s</table>' % "".join(out)


def form_page(rows):
    state = base64.b64encode(json.dumps({"rows": rows}).encode()).decode()
    inputs = "".join('<input type="text" name="form:dt:%d:inputDic" value="">' % i for i in range(rows))
    return PAGE % ('<form id="form" name="form" method="post" action="/adistc/DphReg">%s'
                   '<input type="submit" name="form:hledej" value="Hledej">'
                   '<input type="hidden" name="javax.faces.ViewState" value="%s"></form>' % (inputs, state))


@route("/adistc/DphReg")
def dphreg(req, data):
    form = {k: v[0] for k, v in parse_qs(req.text(), keep_blank_values=True).items()}
    if req.method == "GET":
        page = form_page(2)
    elif "form:hledej" not in form:  # "Zobraz": a form with the asked number of rows
        page = form_page(int(form.get("form:pocet_radek") or 2))
    else:
        try:
            rows = json.loads(base64.b64decode(form["javax.faces.ViewState"]))["rows"]
        except (KeyError, ValueError):
            return 500, "text/plain", b"javax.faces.application.ViewExpiredException"
        known = payers(data)
        dics = [form.get("form:dt:%d:inputDic" % i, "").strip() for i in range(rows)]
        page = PAGE % ('<h1>Výsledek hledání</h1><div class="vysledky">\n%s\n</div>'
                       % "\n".join(subject_html(d, known.get(d.upper().replace("CZ", ""))) for d in dics if d))
    return 200, "text/html; charset=UTF-8", page.encode("utf-8")


SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NS = "http://adis.mfcr.cz/rozhraniCRPDPH/"


@route("/dpr/axis2/services/rozhraniCRPDPH.rozhraniCRPDPHSOAP", method="POST")
def status_request(req, data):
    try:
        request = ET.fromstring(req.body).find("{%s}Body/{%s}StatusNespolehlivyPlatceRequest" % (SOAP, NS))
        dics = [d.text.strip() for d in request.findall("{%s}dic" % NS)]
    except (ET.ParseError, AttributeError):
        return 500, "text/xml; charset=UTF-8", b"<fault>StatusNespolehlivyPlatceRequest expected</fault>"
    known = payers(data)
    ET.register_namespace("soapenv", SOAP)
    ET.register_namespace("", NS)
    env = ET.Element("{%s}Envelope" % SOAP)
    ET.SubElement(env, "{%s}Header" % SOAP)
    answer = ET.SubElement(ET.SubElement(env, "{%s}Body" % SOAP), "{%s}StatusNespolehlivyPlatceResponse" % NS)
    ET.SubElement(answer, "{%s}status" % NS, odpovedGenerovana=datetime.date.today().isoformat(), statusCode="0", statusText="OK")
    for dic in dics:
        p = known.get(dic.upper().replace("CZ", ""))
        item = ET.SubElement(answer, "{%s}statusPlatceDPH" % NS, dic=dic)
        if p is None:
            item.set("nespolehlivyPlatce", "NENALEZEN")
            continue
        item.set("nespolehlivyPlatce", p.get("nespolehlivy", "NE"))
        if p.get("nespolehlivy") == "ANO":
            item.set("datumZverejneniNespolehlivosti", p.get("nespolehlivy_od", ""))
        item.set("cisloFu", p.get("fu", {}).get("cislo", ""))
        ucty = ET.SubElement(item, "{%s}zverejneneUcty" % NS)
        for u in p.get("ucty", []):
            ucet = ET.SubElement(ucty, "{%s}ucet" % NS, datumZverejneni=u.get("od", ""))
            if u.get("do"):
                ucet.set("datumZverejneniUkonceni", u["do"])
            if u.get("kodBanky"):
                ET.SubElement(ucet, "{%s}standardniUcet" % NS, predcisli=u.get("predcisli", ""), cislo=u["cislo"],
                              kodBanky=u["kodBanky"])
            else:
                ET.SubElement(ucet, "{%s}nestandardniUcet" % NS, cislo=u["cislo"])
    body = ET.tostring(env, encoding="utf-8", xml_declaration=True)
    return 200, "text/xml; charset=UTF-8", body
