/*
 * Turns XML response strings and parsed XmlDocuments into ADO.NET DataTables. GetValues and
 * GetValuesXML each read a whole response and add one row per event element. Both keep that
 * element's poznamka child as raw inner XML. PoznamkaValues and PoznamkaValuesXML take an
 * XmlDocument and a PoznamkaTyp, build a one-row table whose columns depend on that type, and
 * return the row. Text fields pass through RepairString to strip line breaks, and the XML-suffixed
 * methods also send date fields through ParseDate for a fixed format. Every member is static and
 * builds its own table, so calls share no state and need no order.
 */
using Common;
using System;
using System.Data;
using System.Xml;

namespace Monitoring
{
    /// <summary>
    /// Holds only static members and no fields, so callers never create an instance and concurrent
    /// calls do not interfere through this class.
    /// </summary>
    class EventsFunction
    {
        /// <summary>
        /// Builds a nine-column table with one row per result element. Only nodes directly under
        /// the document are checked, so the element named ns1:getisirpub0012response (any case)
        /// must be the document element itself; if it is wrapped in anything else, the table comes
        /// back with no rows. An empty string also gives the empty table. A null string throws at
        /// the Length check, and malformed XML makes LoadXml throw XmlException.
        /// </summary>
        public static DataTable GetValues(string XML)
        {
            // Rows.Add below maps values by position, so this column order and the order of the
            // object array must stay aligned.
            DataTable dt = new DataTable();
            dt.Columns.Add("id");
            dt.Columns.Add("cas");
            dt.Columns.Add("idDokument");
            dt.Columns.Add("poznamka");
            dt.Columns.Add("spisZnacka");
            dt.Columns.Add("typ");
            dt.Columns.Add("typText");
            dt.Columns.Add("oddil");
            dt.Columns.Add("poradiVOddilu");
            if (XML.Length > 0)
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.LoadXml(XML);

                // The document's child list also holds the XML declaration and any top-level
                // comments; their names fail the check and they are skipped.
                foreach (XmlNode xe1 in XmlDoc.ChildNodes)
                {
                    if (xe1.Name.Equals("ns1:getisirpub0012response", StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (XmlNode xe in xe1.ChildNodes)
                        {
                            // Each result child of the response becomes exactly one row; other
                            // siblings are ignored.
                            if (xe.Name.Equals("result", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Fields start as "" so a result missing an element still yields a
                                // row, with "" in that column rather than DBNull.
                                string id = "";
                                string cas = "";
                                string idDokument = "";
                                string poznamka = "";
                                string spisZnacka = "";
                                string typ = "";
                                string typText = "";
                                string oddil = "";
                                string poradiVOddilu = "";
                                // Child names are compared ignoring case. If a name appears twice,
                                // the later element wins because each match overwrites the
                                // variable.
                                foreach (XmlNode xn in xe.ChildNodes)
                                {
                                    // poznamka alone takes InnerXml without RepairString, so its
                                    // nested markup survives unchanged; every other field is the
                                    // element's text with line breaks removed.
                                    if (xn.Name.Equals("id", StringComparison.InvariantCultureIgnoreCase)) id = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("cas", StringComparison.InvariantCultureIgnoreCase)) cas = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("iddokument", StringComparison.InvariantCultureIgnoreCase)) idDokument = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("poznamka", StringComparison.InvariantCultureIgnoreCase)) poznamka = xn.InnerXml;
                                    else if (xn.Name.Equals("spisznacka", StringComparison.InvariantCultureIgnoreCase)) spisZnacka = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("typ", StringComparison.InvariantCultureIgnoreCase)) typ = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("typtext", StringComparison.InvariantCultureIgnoreCase)) typText = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("oddil", StringComparison.InvariantCultureIgnoreCase)) oddil = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("poradivoddilu", StringComparison.InvariantCultureIgnoreCase)) poradiVOddilu = RepairString(xn.InnerText);
                                }

                                // poznamka is the fourth value here, matching the column order
                                // above; GetValuesXML places it last.
                                dt.Rows.Add(new object[] { id, cas, idDokument, poznamka, spisZnacka, typ, typText, oddil, poradiVOddilu });
                            }
                        }
                    }
                }
            }
            // Returned even when nothing matched, so callers always get the schema, possibly with
            // zero rows, never null.
            return dt;
        }

        /// <summary>
        /// Reads a second response shape into the same kind of table. GetElementsByTagName searches
        /// the whole document for elements whose qualified name is exactly
        /// ns2:getIsirWsPublicDataResponse, so the response may sit inside an envelope, but both
        /// prefix and case must match. Each data child of such an element becomes one row; several
        /// matching elements append their rows in document order.
        /// </summary>
        public static DataTable GetValuesXML(string XML)
        {
            // Same nine column names as GetValues, but poznamka is last; the row array at the end
            // follows this order.
            DataTable dt = new DataTable();
            dt.Columns.Add("id");
            dt.Columns.Add("cas");
            dt.Columns.Add("idDokument");
            dt.Columns.Add("spisZnacka");
            dt.Columns.Add("typ");
            dt.Columns.Add("typText");
            dt.Columns.Add("oddil");
            dt.Columns.Add("poradiVOddilu");
            dt.Columns.Add("poznamka");
            if (XML.Length > 0)
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.LoadXml(XML);
                foreach (XmlNode ns in XmlDoc.GetElementsByTagName("ns2:getIsirWsPublicDataResponse"))
                {
                    if (ns.Name.Equals("ns2:getIsirWsPublicDataResponse", StringComparison.InvariantCultureIgnoreCase))
                    {
                        foreach (XmlNode xe in ns.ChildNodes)
                        {
                            if (xe.Name.Equals("data", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Every field defaults to "", so elements missing from a data node
                                // leave "" in the row.
                                string id = "";
                                string datumZalozeni = "";
                                string cas = "";
                                string idDokument = "";
                                string spisZnacka = "";
                                string typ = "";
                                string typText = "";
                                string oddil = "";
                                string poradiVOddilu = "";
                                string poznamka = "";
                                // cas is filled from the publication date, not the creation date,
                                // and idDokument holds the dokumentUrl text as it appears.
                                foreach (XmlNode xn in xe.ChildNodes)
                                {
                                    // This test stands on its own and the else-if chain starts on
                                    // the next line; since all the names differ, a child still
                                    // fills at most one field.
                                    if (xn.Name.Equals("id", StringComparison.InvariantCultureIgnoreCase))id = RepairString(xn.InnerText);
                                    // Date children go through ParseDate, so cas is either the
                                    // reformatted date or "" when its text does not parse.
                                    if (xn.Name.Equals("datumZalozeniUdalosti", StringComparison.InvariantCultureIgnoreCase)) datumZalozeni = ParseDate(xn.InnerText);
                                    else if (xn.Name.Equals("datumZverejneniUdalosti", StringComparison.InvariantCultureIgnoreCase)) cas = ParseDate(xn.InnerText);
                                    else if (xn.Name.Equals("dokumentUrl", StringComparison.InvariantCultureIgnoreCase)) idDokument = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("spisovaZnacka", StringComparison.InvariantCultureIgnoreCase)) spisZnacka = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("typUdalosti", StringComparison.InvariantCultureIgnoreCase)) typ = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("popisUdalosti", StringComparison.InvariantCultureIgnoreCase)) typText = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("oddil", StringComparison.InvariantCultureIgnoreCase)) oddil = RepairString(xn.InnerText);
                                    else if (xn.Name.Equals("cisloVOddilu", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        poradiVOddilu = RepairString(xn.InnerText);
                                        // A cisloVOddilu element that is present but empty after
                                        // RepairString becomes "-1". If the element is missing
                                        // altogether, this branch never runs and the column stays
                                        // "".
                                        if (poradiVOddilu == null || poradiVOddilu.Length == 0)
                                        {
                                            poradiVOddilu = "-1";
                                        }
                                    }
                                    else if (xn.Name.Equals("poznamka", StringComparison.InvariantCultureIgnoreCase)) poznamka = xn.InnerXml;
                                }
                                // Values follow the column order set above, with poznamka last.
                                dt.Rows.Add(new object[] { id, cas, idDokument, spisZnacka, typ, typText, oddil, poradiVOddilu, poznamka });
                            }
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Builds a table whose columns depend on Typ, adds a single row, fills it from XmlDoc and
        /// returns that row. The returned DataRow still belongs to its table, so the caller can
        /// read fields by column name. Each branch reads from the document element and, for most
        /// types, from its first osoba child. A Typ value outside the six enum members matches no
        /// branch and adds no row, so the final Rows[0] throws IndexOutOfRangeException.
        /// </summary>
        public static DataRow PoznamkaValues(XmlDocument XmlDoc, PoznamkaTyp Typ)
        {
            DataTable dt = new DataTable();

            if (Typ == PoznamkaTyp.ZmenaOsoby)
            {

                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("IC");
                dt.Columns.Add("RC");
                dt.Columns.Add("DIC");
                dt.Columns.Add("DRUHROLEVRIZENI");
                dt.Columns.Add("IDOSOBY");
                dt.Columns.Add("DRUHOSOBY");
                dt.Columns.Add("DRUHSPRAVCE");
                dt.Columns.Add("NAZEVOSOBY");
                dt.Columns.Add("DRUHPRAVNIFORMA");
                dt.Columns.Add("JMENO");
                dt.Columns.Add("TITULPRED");
                dt.Columns.Add("TITULZA");
                dt.Columns.Add("DATUMNAROZENI");
                dt.Columns.Add("IDADRESY");
                dt.Columns.Add("DRUHADRESY");
                dt.Columns.Add("DATUMPOBYTOD");
                dt.Columns.Add("DATUMPOBYTDO");
                dt.Columns.Add("MESTO");
                dt.Columns.Add("ULICE");
                dt.Columns.Add("CISLOPOPISNE");
                dt.Columns.Add("PSC");
                dt.Columns.Add("OKRES");
                dt.Columns.Add("ZEME");
                dt.Columns.Add("TELEFON");
                dt.Columns.Add("FAX");

                // A default of "" on every column makes the row created by Rows.Add() start with
                // "" everywhere instead of DBNull, so any field absent from the XML reads back as
                // an empty string.
                foreach (DataColumn a in dt.Columns)
                {
                    a.DefaultValue = "";
                }
                // The table holds exactly this one row, and every later write addresses it as
                // Rows[0].
                dt.Rows.Add();
                string[] columns = new string[] { "IC", "RC", "DIC", "DRUHROLEVRIZENI", "IDOSOBY", "DRUHOSOBY", "DRUHSPRAVCE", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "DATUMNAROZENI" };
                // When osoba exists, the body does not use i: the same copy runs once per entry in
                // columns, 13 times, writing identical values each time, so the result equals one
                // pass. i is used only in the else branch, which sets the listed columns to ""
                // when there is no osoba.
                for (int i = 0; i < columns.Length; i++)
                {
                    if (XmlDoc.SelectNodes("/*/osoba").Count > 0)
                    {
                        // Each child of the first osoba is matched by name, ignoring case, against
                        // every column of the table, not just the list above. A child such as
                        // mesto placed directly in osoba would therefore fill its column as well.
                        foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba")[0].ChildNodes)
                        {
                            foreach (DataColumn col in dt.Columns)
                            {
                                if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (col.ColumnName.Equals("DATUMNAROZENI", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The birth date is stored only if DateTime.TryParse
                                        // accepts it, rewritten with the current culture's short
                                        // date pattern; text that does not parse leaves the ""
                                        // default.
                                        if (DateTime.TryParse(RepairString(xn.InnerText), out DateTime outDate))
                                        {
                                            dt.Rows[0][col] = outDate.ToShortDateString();
                                        }
                                    }
                                    else
                                    {
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        dt.Rows[0][columns[i]] = "";
                    }
                }

                // IC is replaced by whatever BusinessLogic.ValidateIC returns for its current
                // text. This runs after the osoba copy, so it sees the copied value, or "" when
                // osoba had no ic child.
                dt.Rows[0]["IC"] = BusinessLogic.ValidateIC(dt.Rows[0]["IC"].ToString());

                string[] columns2 = new string[] { "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX" };
                // XmlNodeList's indexer returns null for an index past the end, so node2 is null
                // when no osoba has an adresa child. The address copy is then skipped and the
                // address columns keep "".
                XmlNode node2 = XmlDoc.SelectNodes("/*/osoba/adresa")[0];
                if (node2 != null)
                {
                    // The copy again repeats once per entry in columns with identical results. The
                    // adresa used is the first in document order among the adresa children of all
                    // osoba elements, so if the first osoba has none, a later osoba's address is
                    // taken.
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (XmlDoc.SelectNodes("/*/osoba/adresa").Count > 0)
                        {
                            foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba/adresa")[0].ChildNodes)
                            {
                                foreach (DataColumn col in dt.Columns)
                                {
                                    if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        // Address children are written after the osoba children,
                                        // so they overwrite any column of the same name.
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                        else
                        {
                            dt.Rows[0][columns[i]] = "";
                        }
                    }
                }
            }
            else if (Typ == PoznamkaTyp.Delete)
            {
                // xn22 is the document element. These two columns have no default, so whichever
                // one is not set stays DBNull.
                var xn22 = XmlDoc.SelectNodes("/*")[0];
                dt.Columns.Add("datumUdalostZrusena");
                dt.Columns.Add("datumVecZrusena");
                dt.Rows.Add();
                // Only one date is stored: datumUdalostZrusena when present, otherwise
                // datumVecZrusena. If both exist, the second is not read. Values are the text with
                // line breaks removed, not reformatted.
                if (xn22.SelectNodes("datumUdalostZrusena").Count > 0)
                {
                    dt.Rows[0]["datumUdalostZrusena"] = RepairString(xn22.SelectNodes("datumUdalostZrusena")[0].InnerText);
                }
                else if (xn22.SelectNodes("datumVecZrusena").Count > 0)
                {
                    dt.Rows[0]["datumVecZrusena"] = RepairString(xn22.SelectNodes("datumVecZrusena")[0].InnerText);
                }
            }
            else if (Typ == PoznamkaTyp.Delete2)
            {
                // Requires an osoba child of the document element; without one xn22 is null and
                // the SelectNodes call below throws NullReferenceException.
                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("datumZruseni");
                dt.Columns.Add("idOsoby");
                dt.Rows.Add();
                // When the removal date is present it goes into datumZruseni; otherwise that
                // column stays DBNull.
                if (xn22.SelectNodes("datumOsobaVeVeciZrusena").Count > 0)
                {
                    dt.Rows[0]["datumZruseni"] = RepairString(xn22.SelectNodes("datumOsobaVeVeciZrusena")[0].InnerText);
                }
                // idOsoby is required here: when osoba has no idOsoby child the indexer returns
                // null and reading InnerText throws.
                dt.Rows[0]["idOsoby"] = RepairString(xn22.SelectNodes("idOsoby")[0].InnerText);
            }
            else if (Typ == PoznamkaTyp.Other)
            {
                // Also needs the first osoba to exist. Unlike Delete, both fields fall back to ""
                // rather than DBNull when their elements are missing.
                var xn2 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("druhRoleVRizeni");
                dt.Columns.Add("datumPravniMoci");
                dt.Rows.Add();
                if (xn2.SelectNodes("druhRoleVRizeni").Count > 0)
                {
                    dt.Rows[0]["druhRoleVRizeni"] = RepairString(xn2.SelectNodes("druhRoleVRizeni")[0].InnerText);
                }
                else
                {
                    dt.Rows[0]["druhRoleVRizeni"] = "";
                }
                if (xn2.SelectNodes("datumPravniMoci").Count > 0)
                {
                    dt.Rows[0]["datumPravniMoci"] = RepairString(xn2.SelectNodes("datumPravniMoci")[0].InnerText);
                }
                else
                {
                    dt.Rows[0]["datumPravniMoci"] = "";
                }
            }
            else if (Typ == PoznamkaTyp.Classic)
            {
                // The columns are created in upper case but written below with mixed-case names.
                // DataRow lookup by name falls back to a case-insensitive match, so both spellings
                // resolve to the same column. With no default set, a missing element leaves
                // DBNull.
                dt.Columns.Add("DATUMPRAVNIMOCI");
                dt.Columns.Add("IDOSOBYPUVODCE");
                dt.Columns.Add("DRUHSTAVRIZENI");
                dt.Rows.Add();
                // datumPravniMoci and idOsobyPuvodce are direct children of the document element,
                // while druhStavRizeni is read from its vec child.
                if (XmlDoc.SelectNodes("/*/datumPravniMoci").Count > 0)
                {
                    dt.Rows[0]["datumPravniMoci"] = RepairString(XmlDoc.SelectNodes("/*/datumPravniMoci")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/idOsobyPuvodce").Count > 0)
                {
                    dt.Rows[0]["idOsobyPuvodce"] = RepairString(XmlDoc.SelectNodes("/*/idOsobyPuvodce")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/vec/druhStavRizeni").Count > 0)
                {
                    dt.Rows[0]["druhStavRizeni"] = RepairString(XmlDoc.SelectNodes("/*/vec/druhStavRizeni")[0].InnerText);
                }
            }
            else if (Typ == PoznamkaTyp.Veritel)
            {
                // Repeats the ZmenaOsoby osoba and address copy without RC and DATUMNAROZENI, so
                // no date parsing happens. It adds the idOsobyPuvodce value and five claim fields,
                // all read from the document element.
                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("IDOSOBYPUVODCE");
                dt.Columns.Add("IC");
                dt.Columns.Add("DIC");
                dt.Columns.Add("DRUHROLEVRIZENI");
                dt.Columns.Add("IDOSOBY");
                dt.Columns.Add("DRUHOSOBY");
                dt.Columns.Add("DRUHSPRAVCE");
                dt.Columns.Add("NAZEVOSOBY");
                dt.Columns.Add("DRUHPRAVNIFORMA");
                dt.Columns.Add("JMENO");
                dt.Columns.Add("TITULPRED");
                dt.Columns.Add("TITULZA");
                dt.Columns.Add("IDADRESY");
                dt.Columns.Add("DRUHADRESY");
                dt.Columns.Add("DATUMPOBYTOD");
                dt.Columns.Add("DATUMPOBYTDO");
                dt.Columns.Add("MESTO");
                dt.Columns.Add("ULICE");
                dt.Columns.Add("CISLOPOPISNE");
                dt.Columns.Add("PSC");
                dt.Columns.Add("OKRES");
                dt.Columns.Add("ZEME");
                dt.Columns.Add("TELEFON");
                dt.Columns.Add("FAX");
                dt.Columns.Add("druhOddilPrihl");
                dt.Columns.Add("cisloOddiluPrihl");
                dt.Columns.Add("osobaVeritel");
                dt.Columns.Add("priznakPlatnyVeritel");
                dt.Columns.Add("priznakMylnyZapisVeritelPohled");

                // As in ZmenaOsoby, every column defaults to "" so fields absent from the XML read
                // as empty strings.
                foreach (DataColumn a in dt.Columns)
                {
                    a.DefaultValue = "";
                }
                dt.Rows.Add();
                // IDOSOBYPUVODCE is filled before the osoba copy. That copy matches osoba children
                // against every column, so an osoba child of the same name would overwrite it.
                if (XmlDoc.SelectNodes("/*/idOsobyPuvodce").Count > 0)
                {
                    dt.Rows[0]["IDOSOBYPUVODCE"] = RepairString(XmlDoc.SelectNodes("/*/idOsobyPuvodce")[0].InnerText);
                }
                string[] columns = new string[] { "IC", "DIC", "DRUHROLEVRIZENI", "IDOSOBY", "DRUHOSOBY", "DRUHSPRAVCE", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA" };
                // Same repeated pass as in ZmenaOsoby, 11 times here with identical results, or ""
                // for the listed columns when osoba is absent.
                for (int i = 0; i < columns.Length; i++)
                {
                    if (XmlDoc.SelectNodes("/*/osoba").Count > 0)
                    {
                        foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba")[0].ChildNodes)
                        {
                            foreach (DataColumn col in dt.Columns)
                            {
                                if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    dt.Rows[0][col] = RepairString(xn.InnerText);
                                }
                            }
                        }
                    }
                    else
                    {
                        dt.Rows[0][columns[i]] = "";
                    }
                }
                // The validated IC replaces the copied one, as in ZmenaOsoby.
                dt.Rows[0]["IC"] = BusinessLogic.ValidateIC(dt.Rows[0]["IC"].ToString());

                string[] columns2 = new string[] { "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX" };
                // Null when no osoba has an adresa child, in which case the address columns keep
                // "".
                XmlNode node2 = XmlDoc.SelectNodes("/*/osoba/adresa")[0];
                if (node2 != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (XmlDoc.SelectNodes("/*/osoba/adresa").Count > 0)
                        {
                            foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba/adresa")[0].ChildNodes)
                            {
                                foreach (DataColumn col in dt.Columns)
                                {
                                    if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                        else
                        {
                            dt.Rows[0][columns[i]] = "";
                        }
                    }
                }

                // Each of these document-element children is copied only when present; absent ones
                // keep the "" default.
                if (XmlDoc.SelectNodes("/*/druhOddilPrihl").Count > 0)
                {
                    dt.Rows[0]["druhOddilPrihl"] = RepairString(XmlDoc.SelectNodes("/*/druhOddilPrihl")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/cisloOddiluPrihl").Count > 0)
                {
                    dt.Rows[0]["cisloOddiluPrihl"] = RepairString(XmlDoc.SelectNodes("/*/cisloOddiluPrihl")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/osobaVeritel").Count > 0)
                {
                    dt.Rows[0]["osobaVeritel"] = RepairString(XmlDoc.SelectNodes("/*/osobaVeritel")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/priznakPlatnyVeritel").Count > 0)
                {
                    dt.Rows[0]["priznakPlatnyVeritel"] = RepairString(XmlDoc.SelectNodes("/*/priznakPlatnyVeritel")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/priznakMylnyZapisVeritelPohled").Count > 0)
                {
                    dt.Rows[0]["priznakMylnyZapisVeritelPohled"] = RepairString(XmlDoc.SelectNodes("/*/priznakMylnyZapisVeritelPohled")[0].InnerText);
                }
            }

            // The single row built by whichever branch ran; its Table property gives access to the
            // column set.
            return dt.Rows[0];
        }

        /// <summary>
        /// Uses the same branches, XPath sources and defaults as PoznamkaValues, with three
        /// differences. ZmenaOsoby lists the same 25 columns in another order, which matters only
        /// to callers reading the row by index. The cancellation dates in Delete and Delete2 go
        /// through ParseDate. A final step reformats datumPravniMoci wherever the table has it.
        /// </summary>
        public static DataRow PoznamkaValuesXML(XmlDocument XmlDoc, PoznamkaTyp Typ)
        {
            DataTable dt = new DataTable();

            if (Typ == PoznamkaTyp.ZmenaOsoby)
            {
                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];

                // Same 25 column names as the ZmenaOsoby branch of PoznamkaValues, in a different
                // order.
                dt.Columns.Add("IDOSOBY");
                dt.Columns.Add("DRUHROLEVRIZENI");
                dt.Columns.Add("DRUHSPRAVCE");
                dt.Columns.Add("NAZEVOSOBY");
                dt.Columns.Add("DRUHOSOBY");
                dt.Columns.Add("DRUHPRAVNIFORMA");
                dt.Columns.Add("JMENO");
                dt.Columns.Add("TITULPRED");
                dt.Columns.Add("TITULZA");
                dt.Columns.Add("IC");
                dt.Columns.Add("DIC");
                dt.Columns.Add("RC");
                dt.Columns.Add("DATUMNAROZENI");
                dt.Columns.Add("IDADRESY");
                dt.Columns.Add("DATUMPOBYTOD");
                dt.Columns.Add("DATUMPOBYTDO");
                dt.Columns.Add("MESTO");
                dt.Columns.Add("ULICE");
                dt.Columns.Add("CISLOPOPISNE");
                dt.Columns.Add("OKRES");
                dt.Columns.Add("ZEME");
                dt.Columns.Add("PSC");
                dt.Columns.Add("TELEFON");
                dt.Columns.Add("FAX");
                dt.Columns.Add("DRUHADRESY");

                // A default of "" makes the new row hold "" rather than DBNull in any column the
                // XML does not supply.
                foreach (DataColumn a in dt.Columns)
                {
                    a.DefaultValue = "";
                }
                dt.Rows.Add();
                string[] columns = new string[] { "IDOSOBY", "DRUHROLEVRIZENI", "DRUHSPRAVCE", "NAZEVOSOBY", "DRUHOSOBY",
                                                  "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "IC", "DIC", "RC", "DATUMNAROZENI" };
                // Repeats the identical copy once per entry in columns when osoba exists, and
                // otherwise sets the listed columns to "".
                for (int i = 0; i < columns.Length; i++)
                {
                    if (XmlDoc.SelectNodes("/*/osoba").Count > 0)
                    {
                        foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba")[0].ChildNodes)
                        {
                            foreach (DataColumn col in dt.Columns)
                            {
                                if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (col.ColumnName.Equals("DATUMNAROZENI", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Birth date becomes the current culture's short date when
                                        // TryParse accepts it, and otherwise stays "".
                                        if (DateTime.TryParse(RepairString(xn.InnerText), out DateTime outDate))
                                        {
                                            dt.Rows[0][col] = outDate.ToShortDateString();
                                        }
                                    }
                                    else
                                    {
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        dt.Rows[0][columns[i]] = "";
                    }
                }

                // IC is replaced by BusinessLogic.ValidateIC's result for the copied text, or for
                // "" when there was none.
                dt.Rows[0]["IC"] = BusinessLogic.ValidateIC(dt.Rows[0]["IC"].ToString());

                string[] columns2 = new string[] { "IDADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "MESTO", "ULICE", "CISLOPOPISNE", "OKRES", "ZEME", "PSC", "TELEFON", "FAX", "DRUHADRESY" };
                // Null when no osoba has an adresa child, which skips the address copy.
                XmlNode node2 = XmlDoc.SelectNodes("/*/osoba/adresa")[0];
                if (node2 != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (XmlDoc.SelectNodes("/*/osoba/adresa").Count > 0)
                        {
                            // Takes the first adresa in document order across all osoba elements;
                            // its children overwrite same-named columns.
                            foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba/adresa")[0].ChildNodes)
                            {
                                foreach (DataColumn col in dt.Columns)
                                {
                                    if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                        else
                        {
                            dt.Rows[0][columns[i]] = "";
                        }
                    }
                }
            }
            else if (Typ == PoznamkaTyp.Delete)
            {
                // xn22 is the document element. The unset date column stays DBNull because no
                // default is given.
                var xn22 = XmlDoc.SelectNodes("/*")[0];
                dt.Columns.Add("datumUdalostZrusena");
                dt.Columns.Add("datumVecZrusena");
                dt.Rows.Add();
                if (xn22.SelectNodes("datumUdalostZrusena").Count > 0)
                {
                    // Unlike PoznamkaValues, the date is reformatted by ParseDate, so text that
                    // does not parse is stored as "". datumVecZrusena is read only when this
                    // element is missing.
                    dt.Rows[0]["datumUdalostZrusena"] = ParseDate(xn22.SelectNodes("datumUdalostZrusena")[0].InnerText);
                }
                else if (xn22.SelectNodes("datumVecZrusena").Count > 0)
                {
                    dt.Rows[0]["datumVecZrusena"] = ParseDate(xn22.SelectNodes("datumVecZrusena")[0].InnerText);
                }
            }
            else if (Typ == PoznamkaTyp.Delete2)
            {
                // Without an osoba child xn22 is null and the next SelectNodes call throws
                // NullReferenceException.
                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("datumZruseni");
                dt.Columns.Add("idOsoby");
                dt.Rows.Add();
                if (xn22.SelectNodes("datumOsobaVeVeciZrusena").Count > 0)
                {
                    // Reformatted through ParseDate. When the element is missing, datumZruseni
                    // stays DBNull.
                    dt.Rows[0]["datumZruseni"] = ParseDate(xn22.SelectNodes("datumOsobaVeVeciZrusena")[0].InnerText);
                }
                // A missing idOsoby makes the indexer return null, and reading InnerText then
                // throws.
                dt.Rows[0]["idOsoby"] = RepairString(xn22.SelectNodes("idOsoby")[0].InnerText);
            }
            else if (Typ == PoznamkaTyp.Other)
            {
                // datumPravniMoci is copied raw here and reformatted by the final step after the
                // branches.
                var xn2 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("druhRoleVRizeni");
                dt.Columns.Add("datumPravniMoci");
                dt.Rows.Add();
                if (xn2.SelectNodes("druhRoleVRizeni").Count > 0)
                {
                    dt.Rows[0]["druhRoleVRizeni"] = RepairString(xn2.SelectNodes("druhRoleVRizeni")[0].InnerText);
                }
                else
                {
                    dt.Rows[0]["druhRoleVRizeni"] = "";
                }
                if (xn2.SelectNodes("datumPravniMoci").Count > 0)
                {
                    dt.Rows[0]["datumPravniMoci"] = RepairString(xn2.SelectNodes("datumPravniMoci")[0].InnerText);
                }
                else
                {
                    dt.Rows[0]["datumPravniMoci"] = "";
                }
            }
            else if (Typ == PoznamkaTyp.Classic)
            {
                // Upper-case columns are written with mixed-case names below; lookup ignores case
                // when there is no exact match. Missing elements leave DBNull.
                dt.Columns.Add("DATUMPRAVNIMOCI");
                dt.Columns.Add("IDOSOBYPUVODCE");
                dt.Columns.Add("DRUHSTAVRIZENI");
                dt.Rows.Add();
                if (XmlDoc.SelectNodes("/*/datumPravniMoci").Count > 0)
                {
                    dt.Rows[0]["datumPravniMoci"] = RepairString(XmlDoc.SelectNodes("/*/datumPravniMoci")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/idOsobyPuvodce").Count > 0)
                {
                    dt.Rows[0]["idOsobyPuvodce"] = RepairString(XmlDoc.SelectNodes("/*/idOsobyPuvodce")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/vec/druhStavRizeni").Count > 0)
                {
                    dt.Rows[0]["druhStavRizeni"] = RepairString(XmlDoc.SelectNodes("/*/vec/druhStavRizeni")[0].InnerText);
                }
            }
            else if (Typ == PoznamkaTyp.Veritel)
            {
                // Same sources and defaults as the Veritel branch of PoznamkaValues; no field in
                // this branch goes through ParseDate.
                var xn22 = XmlDoc.SelectNodes("/*/osoba")[0];
                dt.Columns.Add("IDOSOBYPUVODCE");
                dt.Columns.Add("IC");
                dt.Columns.Add("DIC");
                dt.Columns.Add("DRUHROLEVRIZENI");
                dt.Columns.Add("IDOSOBY");
                dt.Columns.Add("DRUHOSOBY");
                dt.Columns.Add("DRUHSPRAVCE");
                dt.Columns.Add("NAZEVOSOBY");
                dt.Columns.Add("DRUHPRAVNIFORMA");
                dt.Columns.Add("JMENO");
                dt.Columns.Add("TITULPRED");
                dt.Columns.Add("TITULZA");
                dt.Columns.Add("IDADRESY");
                dt.Columns.Add("DRUHADRESY");
                dt.Columns.Add("DATUMPOBYTOD");
                dt.Columns.Add("DATUMPOBYTDO");
                dt.Columns.Add("MESTO");
                dt.Columns.Add("ULICE");
                dt.Columns.Add("CISLOPOPISNE");
                dt.Columns.Add("PSC");
                dt.Columns.Add("OKRES");
                dt.Columns.Add("ZEME");
                dt.Columns.Add("TELEFON");
                dt.Columns.Add("FAX");
                dt.Columns.Add("druhOddilPrihl");
                dt.Columns.Add("cisloOddiluPrihl");
                dt.Columns.Add("osobaVeritel");
                dt.Columns.Add("priznakPlatnyVeritel");
                dt.Columns.Add("priznakMylnyZapisVeritelPohled");

                foreach (DataColumn a in dt.Columns)
                {
                    a.DefaultValue = "";
                }
                dt.Rows.Add();
                // Filled before the osoba copy, which could overwrite it if osoba had a child of
                // the same name.
                if (XmlDoc.SelectNodes("/*/idOsobyPuvodce").Count > 0)
                {
                    dt.Rows[0]["IDOSOBYPUVODCE"] = RepairString(XmlDoc.SelectNodes("/*/idOsobyPuvodce")[0].InnerText);
                }
                string[] columns = new string[] { "IC", "DIC", "DRUHROLEVRIZENI", "IDOSOBY", "DRUHOSOBY", "DRUHSPRAVCE", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA" };
                // Identical copy repeated once per entry in columns, 11 times, or "" for the
                // listed columns without osoba.
                for (int i = 0; i < columns.Length; i++)
                {
                    if (XmlDoc.SelectNodes("/*/osoba").Count > 0)
                    {
                        foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba")[0].ChildNodes)
                        {
                            foreach (DataColumn col in dt.Columns)
                            {
                                if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    dt.Rows[0][col] = RepairString(xn.InnerText);
                                }
                            }
                        }
                    }
                    else
                    {
                        dt.Rows[0][columns[i]] = "";
                    }
                }
                // IC becomes BusinessLogic.ValidateIC's result for the copied text.
                dt.Rows[0]["IC"] = BusinessLogic.ValidateIC(dt.Rows[0]["IC"].ToString());

                string[] columns2 = new string[] { "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX" };
                // Null when no osoba has an adresa child, leaving the address columns at "".
                XmlNode node2 = XmlDoc.SelectNodes("/*/osoba/adresa")[0];
                if (node2 != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (XmlDoc.SelectNodes("/*/osoba/adresa").Count > 0)
                        {
                            foreach (XmlNode xn in XmlDoc.SelectNodes("/*/osoba/adresa")[0].ChildNodes)
                            {
                                foreach (DataColumn col in dt.Columns)
                                {
                                    if (col.ColumnName.Equals(xn.Name, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        dt.Rows[0][col] = RepairString(xn.InnerText);
                                    }
                                }
                            }
                        }
                        else
                        {
                            dt.Rows[0][columns[i]] = "";
                        }
                    }
                }
                // Each of these document-element children is copied only when present, otherwise
                // the "" default remains.
                if (XmlDoc.SelectNodes("/*/druhOddilPrihl").Count > 0)
                {
                    dt.Rows[0]["druhOddilPrihl"] = RepairString(XmlDoc.SelectNodes("/*/druhOddilPrihl")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/cisloOddiluPrihl").Count > 0)
                {
                    dt.Rows[0]["cisloOddiluPrihl"] = RepairString(XmlDoc.SelectNodes("/*/cisloOddiluPrihl")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/osobaVeritel").Count > 0)
                {
                    dt.Rows[0]["osobaVeritel"] = RepairString(XmlDoc.SelectNodes("/*/osobaVeritel")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/priznakPlatnyVeritel").Count > 0)
                {
                    dt.Rows[0]["priznakPlatnyVeritel"] = RepairString(XmlDoc.SelectNodes("/*/priznakPlatnyVeritel")[0].InnerText);
                }
                if (XmlDoc.SelectNodes("/*/priznakMylnyZapisVeritelPohled").Count > 0)
                {
                    dt.Rows[0]["priznakMylnyZapisVeritelPohled"] = RepairString(XmlDoc.SelectNodes("/*/priznakMylnyZapisVeritelPohled")[0].InnerText);
                }
            }

            // Runs after every branch. Column lookup by name falls back to ignoring case, so the
            // Other branch's datumPravniMoci and the Classic branch's DATUMPRAVNIMOCI both
            // qualify. Tables without the column, such as Delete's, get -1 and are skipped.
            // DBNull.ToString() is "", so a Classic row lacking the element is skipped too. Text
            // that does not parse is replaced with "".
            if (dt.Columns.IndexOf("datumPravniMoci") >= 0 && dt.Rows[0]["datumPravniMoci"].ToString().Length > 0)
            {
                dt.Rows[0]["datumPravniMoci"] = ParseDate(dt.Rows[0]["datumPravniMoci"].ToString());
            }

            // For an undefined Typ the table has no row and this throws IndexOutOfRangeException.
            return dt.Rows[0];
        }
        /// <summary>
        /// First removes the literal two-character sequences backslash-r and backslash-n; the C#
        /// literal "\\r" is a backslash followed by r, not a carriage return. It then removes
        /// Environment.NewLine, which is CR LF on Windows and LF elsewhere. So text a\r\nb written
        /// with literal backslashes becomes ab. On Windows a lone LF is kept; elsewhere CR LF
        /// becomes a lone CR. A null s throws NullReferenceException.
        /// </summary>
        public static String RepairString(string s)
        {
            return s.Replace("\\r", "").Replace("\\n", "").Replace(Environment.NewLine, "");
        }

        /// <summary>
        /// Cleans the text with RepairString and parses it with DateTime.TryParse under the current
        /// culture. It writes the result as yyyy-MM-dd HH:mm:ss.fff, a fixed, text-sortable shape.
        /// The fff specifier truncates rather than rounds, so a time of 13:45:07.1239 is written
        /// 13:45:07.123. In a custom format, ':' is the current culture's time separator. Text with
        /// a UTC offset or Z is converted to local time before formatting. Anything that does not
        /// parse, including "", yields "".
        /// </summary>
        public static String ParseDate(string date)
        {
            if (DateTime.TryParse(RepairString(date), out DateTime parsedTime)) {
                return parsedTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                return "";
            }

        }

        /// <summary>
        /// Selects which branch of PoznamkaValues and PoznamkaValuesXML runs, and so which columns
        /// the returned row carries. The numbers are assigned explicitly and do not follow branch
        /// order. Any other integer cast to this type matches no branch.
        /// </summary>
        public enum PoznamkaTyp
        {
            ZmenaOsoby = 0,
            Delete = 1,
            Other = 2,
            Delete2 = 3,
            Classic = 4,
            Veritel = 5
        }
    }
}
