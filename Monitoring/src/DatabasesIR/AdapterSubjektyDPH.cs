/*
 * Keeps an in-memory copy of the SubjektyDPH table plus two views of SledovaneSubjektyDPH: watched
 * subjects that have no matching SubjektyDPH row, and those joined to a current one. All three are
 * loaded once in the constructor over one OLE DB connection. AddOrUpdate merges an incoming row
 * into Table. It looks up current rows by DIC or by name, refreshes them when the compared status
 * columns are equal, and otherwise closes them into history and appends a new version. It then
 * adds rows for watched groups. New rows take IDs from LastID, and nothing reaches the database
 * until Update pushes all three tables through their adapters, except the VYSLEDKYDPH
 * reassignment, which runs at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

using CommonDataTable;
using Common;

namespace Monitoring.DatabasesIR
{
    /// <summary>
    /// All state is built by the constructor. No member refills the tables afterwards, and Clear
    /// only empties Table.
    /// </summary>
    class AdapterSubjektyDPH
    {
        /// <summary>
        /// Adapter for the full SubjektyDPH table. After the prepare methods it carries insert,
        /// update and delete commands, so Update can persist every kind of row change made to
        /// Table.
        /// </summary>
        private OleDbDataAdapter Adapter = null; 
        /// <summary>
        /// Selects only ID, DIC and SKUPINA, and only DIC can be written back through it.
        /// </summary>
        private OleDbDataAdapter AdapterNotInVysledky = null; // pro sledované subjekty které nejsou ve výsledcích
        /// <summary>
        /// Watched subjects joined to their current (HISTORIE = 0) SubjektyDPH rows. A watched row
        /// appears once for each matching subject row.
        /// </summary>
        private OleDbDataAdapter AdapterInVysledky = null;
        /// <summary>
        /// In-memory SubjektyDPH rows that AddOrUpdate edits. They are keyed by ID and indexed on
        /// the columns its filters use.
        /// </summary>
        private DataTableIndexed Table = null;
        public DataTableIndexed TableNotInVysledky = null; // pro sledované subjekty které nejsou ve výsledcích
        public DataTableIndexed TableInVysledky = null; // pro sledované subjekty které jsou ve výsledcích
        /// <summary>
        /// Highest ID handed out so far. Every new row gets ++LastID, and the insert writes that ID
        /// explicitly, so IDs are chosen here and not by the database.
        /// </summary>
        private int LastID = 0;
        /// <summary>
        /// Text placed literally into the insert SQL as the PRECTENO value. It must hold the
        /// caller's value before prepareInsertCommand builds the command text.
        /// </summary>
        private string setAsRead = "0";
        /// <summary>
        /// The one connection shared by all three adapters and their commands. Update also uses it
        /// as its lock object.
        /// </summary>
        private OleDbConnection MyConnection = null;

        public AdapterSubjektyDPH(string Read)
        {
            MyConnection = OledbConnectionClass.Connect(Databases.VysledkyDPH.VysledkyDPH.Path, Databases.VysledkyDPH.VysledkyDPH.Password);
            // The left join with IS NULL keeps only watched subjects that have no SubjektyDPH row
            // for the same original DIC and group, whatever that row's HISTORIE is.
            AdapterNotInVysledky = new OleDbDataAdapter("SELECT TBL1.ID, TBL1.DIC AS DIC, TBL1.SKUPINA FROM SledovaneSubjektyDPH AS TBL1 LEFT JOIN SubjektyDPH AS TBL2 ON TBL1.DIC_ORIGINAL = TBL2.DIC AND TBL1.SKUPINA = TBL2.ID_SKUPINY WHERE TBL2.ID IS NULL", MyConnection);
            TableNotInVysledky = new DataTableIndexed();
            AdapterNotInVysledky.Fill(TableNotInVysledky);
            TableNotInVysledky.TableName = "TableNotInVysledky";
            // This must follow Fill, because the parameter types and sizes are read from the
            // filled table's columns.
            prepareUpdateCommandNotIn();
            // Unlike the query above, this join counts only current subject rows (HISTORIE = 0).
            AdapterInVysledky = new OleDbDataAdapter("SELECT TBL1.ID, TBL2.ID AS ID2, TBL1.DIC AS DIC, TBL1.SKUPINA FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SubjektyDPH AS TBL2 ON TBL1.DIC_ORIGINAL = TBL2.DIC AND TBL1.SKUPINA = TBL2.ID_SKUPINY WHERE TBL2.HISTORIE = 0", MyConnection);
            TableInVysledky = new DataTableIndexed();
            AdapterInVysledky.Fill(TableInVysledky);
            TableInVysledky.TableName = "TableInVysledky";
            prepareUpdateCommandIn();
            Adapter = new OleDbDataAdapter("SELECT ID, DIC, TYP, NALEZENO, NAZEV, ADRESA, FINANCNI_URAD, FINANCNI_URAD_ADRESA, FINANCNI_URAD_DATUM, NESPOLEHLIVY_PLATCE, NESPOLEHLIVY_PLATCE_OD, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, CELKOVY_STAV, CELKOVY_STAV_UCTY, STAV_UCTY, CAS, DIC_JOIN, HISTORIE, HISTORIE_OD, HISTORIE_DO, PRECTENO, ORIGINAL_XML, TYP_SUBJEKTU, ID_SKUPINY, DIC_ORIGINAL, ODESLANA_SMS FROM SubjektyDPH ORDER BY ID ASC", MyConnection);
            // This assignment must stay before prepareInsertCommand; otherwise the insert text
            // would carry the default "0" for PRECTENO.
            setAsRead = Read;

            Table = new DataTableIndexed();
            Adapter.Fill(Table);
            Table.TableName = "SubjektyDPH";
            
            // These three commands are built after Fill for the same reason as the view commands
            // above.
            prepareInsertCommand();
            prepareUpdateCommand();
            prepareDeleteCommand();

            // Computed before any AddOrUpdate runs. On an empty table this is 0, so the first new
            // row gets ID 1.
            LastID = ComputeLastUserEventID();

            // The ID key lets Adapter.Update match modified and deleted rows to the WHERE ID = ?
            // statements.
            Table.PrimaryKey = new DataColumn[] { Table.Columns["ID"] };
            Table.CreateIndex("DIC");
            Table.CreateIndex("DIC_JOIN");
            Table.CreateIndex("DIC_ORIGINAL");
            Table.CreateIndex("NAZEV");
            Table.CreateIndex("HISTORIE");
            Table.CreateIndex("PRECTENO");

            TableNotInVysledky.PrimaryKey = new DataColumn[] { TableNotInVysledky.Columns["ID"] };
            TableNotInVysledky.CreateIndex("DIC");
            TableNotInVysledky.CreateIndex("SKUPINA");

            // ID alone can repeat here, because a watched row appears once per matching
            // SubjektyDPH row. ID together with ID2 identifies each joined pair.
            TableInVysledky.PrimaryKey = new DataColumn[] { TableInVysledky.Columns["ID"], TableInVysledky.Columns["ID2"] };
            TableInVysledky.CreateIndex("DIC");
            TableInVysledky.CreateIndex("SKUPINA");
        }

        /// <summary>
        /// Builds the statement Adapter.Update uses for rows added to Table, such as new versions,
        /// full-text rows and group rows.
        /// </summary>
        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            // The INSERT lists 28 columns, but PRECTENO has no placeholder and takes the literal
            // setAsRead, which leaves 27 parameters.
            Adapter.InsertCommand.CommandText = "INSERT INTO SubjektyDPH (ID, DIC, TYP, NALEZENO, NAZEV, ADRESA, FINANCNI_URAD, FINANCNI_URAD_ADRESA, FINANCNI_URAD_DATUM, NESPOLEHLIVY_PLATCE, NESPOLEHLIVY_PLATCE_OD, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT, CELKOVY_STAV, CELKOVY_STAV_UCTY, STAV_UCTY, CAS, DIC_JOIN, HISTORIE, HISTORIE_OD, HISTORIE_DO, PRECTENO, ORIGINAL_XML, TYP_SUBJEKTU, ID_SKUPINY, DIC_ORIGINAL, ODESLANA_SMS) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, '" + setAsRead + "', ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Parameters.Clear();

            // OLE DB binds ? marks by position, so this array must follow the order of the
            // placeholders exactly. The parameter names play no part in matching.
            string[] Columns = { "ID", "DIC", "TYP", "NALEZENO", "NAZEV",
                                    "ADRESA", "FINANCNI_URAD", "FINANCNI_URAD_ADRESA", "FINANCNI_URAD_DATUM", "NESPOLEHLIVY_PLATCE", "NESPOLEHLIVY_PLATCE_OD", "NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI", "PLATCE_DPH", "NESPOLEHLIVY_PLATCE_TEXT",
                                    "CELKOVY_STAV", "CELKOVY_STAV_UCTY", "STAV_UCTY", "CAS", "DIC_JOIN", "HISTORIE",
                                    "HISTORIE_OD", "HISTORIE_DO", "ORIGINAL_XML", "TYP_SUBJEKTU", "ID_SKUPINY", "DIC_ORIGINAL", "ODESLANA_SMS" };

            int i = 0;
            for (int j = 0; j < Columns.Length; j++)
            {
                i++;
                // Each parameter takes its OleDbType and size from the filled column and names
                // that column as its source, so Update reads the value from each row being
                // written.
                Adapter.InsertCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[Columns[j]].DataType), Table.Columns[Columns[j]].MaxLength, Columns[j]);
            }
        }
        /// <summary>
        /// Writes 24 columns by ID. DIC, PRECTENO and ODESLANA_SMS are not in the SET list, so
        /// in-memory edits to them on existing rows never reach the database.
        /// </summary>
        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.UpdateCommand.CommandText = "UPDATE SubjektyDPH SET TYP = ?, NALEZENO = ?, ADRESA = ?, FINANCNI_URAD = ?, FINANCNI_URAD_ADRESA = ?, FINANCNI_URAD_DATUM = ?, NESPOLEHLIVY_PLATCE = ?, NESPOLEHLIVY_PLATCE_OD = ?, NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI = ?, PLATCE_DPH = ?, NESPOLEHLIVY_PLATCE_TEXT = ?, CELKOVY_STAV = ?, CELKOVY_STAV_UCTY = ?, STAV_UCTY = ?, CAS = ?, DIC_JOIN = ?, HISTORIE = ?, HISTORIE_OD = ?, HISTORIE_DO = ?, ORIGINAL_XML = ?, TYP_SUBJEKTU = ?, ID_SKUPINY = ?, DIC_ORIGINAL = ?, NAZEV = ? WHERE ID = ?";
            Adapter.UpdateCommand.Parameters.Clear();

            // ID comes last because it fills the WHERE placeholder, which follows the 24 SET
            // placeholders.
            string[] Columns = { "TYP", "NALEZENO", "ADRESA", "FINANCNI_URAD", "FINANCNI_URAD_ADRESA", "FINANCNI_URAD_DATUM", "NESPOLEHLIVY_PLATCE", "NESPOLEHLIVY_PLATCE_OD", "NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI", "PLATCE_DPH", "NESPOLEHLIVY_PLATCE_TEXT", "CELKOVY_STAV", "CELKOVY_STAV_UCTY", "STAV_UCTY", "CAS", "DIC_JOIN", "HISTORIE", "HISTORIE_OD", "HISTORIE_DO", "ORIGINAL_XML", "TYP_SUBJEKTU", "ID_SKUPINY", "DIC_ORIGINAL", "NAZEV", "ID" };

            int i = 0;
            for (int j = 0; j < Columns.Length; j++)
            {
                i++;
                Adapter.UpdateCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[Columns[j]].DataType), Table.Columns[Columns[j]].MaxLength, Columns[j]);
            }
        }

        /// <summary>
        /// Used by Adapter.Update for rows deleted from Table, keyed only by ID.
        /// </summary>
        private void prepareDeleteCommand()
        {
            Adapter.DeleteCommand = new OleDbCommand();
            Adapter.DeleteCommand.CommandTimeout = 30;
            Adapter.DeleteCommand.CommandType = CommandType.Text;
            Adapter.DeleteCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.DeleteCommand.CommandText = "DELETE FROM SubjektyDPH WHERE ID = ?";
            Adapter.DeleteCommand.Parameters.Clear();

            string[] Columns = { "ID" };

            int i = 0;
            for (int j = 0; j < Columns.Length; j++)
            {
                i++;
                Adapter.DeleteCommand.Parameters.Add("p" + i, OleDbType.VarWChar, 100, Columns[j]);
            }
        }
        /// <summary>
        /// Only DIC can be persisted for TableNotInVysledky rows. With no insert or delete command,
        /// only modified rows of this view can be written.
        /// </summary>
        private void prepareUpdateCommandNotIn() // pro sledované subjekty které nejsou ve výsledcích
        {
            AdapterNotInVysledky.UpdateCommand = new OleDbCommand();
            AdapterNotInVysledky.UpdateCommand.CommandTimeout = 30;
            AdapterNotInVysledky.UpdateCommand.CommandType = CommandType.Text;
            AdapterNotInVysledky.UpdateCommand.Connection = AdapterNotInVysledky.SelectCommand.Connection;
            AdapterNotInVysledky.UpdateCommand.CommandText = "UPDATE SledovaneSubjektyDPH SET DIC = ? WHERE ID = ?";
            AdapterNotInVysledky.UpdateCommand.Parameters.Clear();

            string[] Columns = { "DIC", "ID" };

            int i = 0;
            for (int j = 0; j < Columns.Length; j++)
            {
                i++;
                AdapterNotInVysledky.UpdateCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(TableNotInVysledky.Columns[Columns[j]].DataType), TableNotInVysledky.Columns[Columns[j]].MaxLength, Columns[j]);
            }
        }

        /// <summary>
        /// The same statement as the NotIn variant. The key is the watched row's ID (TBL1.ID), so
        /// ID2 plays no part in the write.
        /// </summary>
        private void prepareUpdateCommandIn() // pro sledované subjekty které jsou ve výsledcích
        {
            AdapterInVysledky.UpdateCommand = new OleDbCommand();
            AdapterInVysledky.UpdateCommand.CommandTimeout = 30;
            AdapterInVysledky.UpdateCommand.CommandType = CommandType.Text;
            AdapterInVysledky.UpdateCommand.Connection = AdapterInVysledky.SelectCommand.Connection;
            AdapterInVysledky.UpdateCommand.CommandText = "UPDATE SledovaneSubjektyDPH SET DIC = ? WHERE ID = ?";
            AdapterInVysledky.UpdateCommand.Parameters.Clear();

            string[] Columns = { "DIC", "ID" };

            int i = 0;
            for (int j = 0; j < Columns.Length; j++)
            {
                i++;
                AdapterInVysledky.UpdateCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(TableInVysledky.Columns[Columns[j]].DataType), TableInVysledky.Columns[Columns[j]].MaxLength, Columns[j]);
            }
        }

        /// <summary>
        /// Merges NewRow into Table in three stages. It finds current rows, then refreshes them or
        /// versions them, and unless FullText it adds rows for watched groups. NewRow must carry
        /// DIC, DIC_ORIGINAL, DIC_JOIN, NAZEV, TYP and the status columns, and ORIGINAL_XML is read
        /// only when fromXML is set. Changes stay in memory until Update, except the VYSLEDKYDPH
        /// statement in the XML versioning branch.
        /// </summary>
        public void AddOrUpdate(DataRow NewRow,bool SkupinovySubjekt,bool fromXML,bool FullText = false)
        {
            // Set when current rows already match NewRow. It decides whether the refresh/version
            // stage runs.
            bool newSubject = false;
            // Stays true only when no current row matched. The group stage uses it to decide
            // whether to fall back to TableInVysledky.
            bool newSubjectInFinal = true;
            List<int> skupiny = new List<int>(); // list skupin z nalezených záznamů otevřených v aplikaci kteří odpovídají tomuto záznamu (abychom nevytvářeli duplicitní řádky při insertu)
            DataRow[] Row = null;
            string FullTextFilter = ""; // jen pro fulltext
            if (FullText) FullTextFilter = " AND PRECTENO = 2";
            // Because | binds tighter than &&, this reads as !SkupinovySubjekt &&
            // (!DIC.StartsWith("CZ699") || fromXML). For example, with SkupinovySubjekt false,
            // fromXML false and a DIC starting CZ699, the result is false and the name search
            // runs; the same row with fromXML true takes the DIC search.
            if (!SkupinovySubjekt && (!NewRow["DIC"].ToString().StartsWith("CZ699") && !fromXML) | fromXML)// CZ699 je ID pro skupinové subjekty
            {// nejprve kontrolujeme DIC subjektu (pokukd je v řádku není skupinový)
                // Matches DIC or DIC_JOIN against the incoming DIC, or DIC_ORIGINAL against the
                // incoming DIC_ORIGINAL. Only current rows count, and with FullText only rows
                // whose PRECTENO is 2.
                DataRow[] Rows = Table.Find(string.Format("(DIC = '{0}' OR DIC_JOIN = '{0}' OR DIC_ORIGINAL='{1}') AND (HISTORIE = 0 OR HISTORIE IS NULL)"+FullTextFilter, NewRow["DIC"],NewRow["DIC_ORIGINAL"]));
                if (Rows.Length != 0)
                {
                    newSubject = true;
                    Row = Rows;
                }
            }
            else
            {//u skupiny rovnou zkontrolujeme oboje - přece jen skupinu lze hledat šeredně i podle názvu.
                // The group search also requires the exact name. Single quotes in NAZEV are
                // doubled so the filter literal stays well formed.
                DataRow[] Rows = Table.Find(string.Format("NAZEV = '{1}' AND (DIC = '{0}' OR DIC_JOIN = '{0}') AND (HISTORIE = 0 OR HISTORIE IS NULL)" + FullTextFilter, NewRow["DIC"], NewRow["NAZEV"].ToString().Replace("'", "''")), "ID ASC");// musí být hotovo před tím, než budeme brát další update, proto toto pořadí
                if (Rows.Length != 0)
                {
                    newSubject = true;
                    Row = Rows;
                }
            }
            // In full-text mode an unmatched subject is added directly as a standalone row with
            // ID_SKUPINY -1. The group stage is skipped for FullText, so this is the only insert
            // that mode makes.
            if (!newSubject & FullText)
            {
                DataRow R = Table.NewRow();
                R["ID"] = ++LastID;
                
                R["DIC"] = NewRow["DIC"];
                // DIC_ORIGINAL falls back to the DIC value when the incoming DIC_ORIGINAL is
                // DBNull or an empty string.
                R["DIC_ORIGINAL"] = (!((NewRow["DIC_ORIGINAL"] == DBNull.Value) | NewRow["DIC_ORIGINAL"].ToString().Length <= 0)) ? NewRow["DIC_ORIGINAL"] : NewRow["DIC"];
                R["TYP"] = NewRow["TYP"];
                R["NALEZENO"] = NewRow["NALEZENO"];
                R["NAZEV"] = NewRow["NAZEV"];
                R["ADRESA"] = NewRow["ADRESA"];
                R["FINANCNI_URAD"] = NewRow["FINANCNI_URAD"];
                R["FINANCNI_URAD_ADRESA"] = NewRow["FINANCNI_URAD_ADRESA"];
                R["FINANCNI_URAD_DATUM"] = NewRow["FINANCNI_URAD_DATUM"];
                R["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                R["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                R["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                R["PLATCE_DPH"] = NewRow["PLATCE_DPH"];
                R["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                R["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                // Every new or refreshed row resets the account state to this fixed text and sets
                // STAV_UCTY to 0.
                R["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                R["STAV_UCTY"] = 0;
                R["CAS"] = DateTime.Now;

                R["DIC_JOIN"] = NewRow["DIC_JOIN"];
                R["HISTORIE"] = 0;
                R["HISTORIE_OD"] = DateTime.Now;
                if (fromXML) R["ORIGINAL_XML"] = NewRow["ORIGINAL_XML"];

                // Maps the incoming TYP text to a one-letter code. Unknown types give an empty
                // string.
                R["TYP_SUBJEKTU"] = GetTypeOfSubject(NewRow["DIC"].ToString(), NewRow["TYP"].ToString());
                R["ID_SKUPINY"] = -1;
                Table.Rows.Add(R);
            }
            if (newSubject == true)
            {
                // Records that current rows existed, which later stops the TableInVysledky
                // fallback and its error.
                newSubjectInFinal = false;

                if (Row != null)
                {
                    foreach (DataRow row in Row)
                    {
                        // Groups are collected from every matched row, refreshed or versioned, so
                        // the final loop does not add a second row for a group that already has
                        // one.
                        if (row["ID_SKUPINY"] != DBNull.Value) skupiny.Add(Convert.ToInt32(row["ID_SKUPINY"]));
                        // If the compared columns are equal, the row is only refreshed. Any
                        // difference closes it into history and appends a new version.
                        if (CompareRows(row, NewRow, fromXML))
                        {
                            if (fromXML) // jsou-li úpdatovány informace z externího xml souboru
                            {
                                // The XML path fills NAZEV only when it is blank. It leaves TYP,
                                // address, tax-office, PLATCE_DPH, CELKOVY_STAV, DIC_JOIN, type
                                // and group columns as they were.
                                if (row["NAZEV"].ToString().Length == 0) row["NAZEV"] = NewRow["NAZEV"];
                                row["NALEZENO"] = NewRow["NALEZENO"];
                                row["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                                row["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                                row["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                                row["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                                row["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                                row["STAV_UCTY"] = 0;
                                row["CAS"] = DateTime.Now;
                                row["HISTORIE"] = 0;
                                // HISTORIE_OD is set only when empty, so a refreshed row keeps the
                                // time it first became current.
                                if (row["HISTORIE_OD"] == DBNull.Value | row["HISTORIE_OD"].ToString().Length == 0) row["HISTORIE_OD"] = DateTime.Now;
                                if (fromXML) row["ORIGINAL_XML"] = NewRow["ORIGINAL_XML"];
                            }
                            else // jsou-li informace pro update z IISu v cyklu
                            {
                                // The IIS path overwrites every data column except NAZEV, DIC,
                                // DIC_ORIGINAL, ID_SKUPINY, ORIGINAL_XML and ODESLANA_SMS.
                                row["TYP"] = NewRow["TYP"];
                                row["NALEZENO"] = NewRow["NALEZENO"];
                                row["ADRESA"] = NewRow["ADRESA"];
                                row["FINANCNI_URAD"] = NewRow["FINANCNI_URAD"];
                                row["FINANCNI_URAD_ADRESA"] = NewRow["FINANCNI_URAD_ADRESA"];
                                row["FINANCNI_URAD_DATUM"] = NewRow["FINANCNI_URAD_DATUM"];
                                row["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                                row["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                                row["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                                row["PLATCE_DPH"] = NewRow["PLATCE_DPH"];
                                row["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                                row["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                                row["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                                row["STAV_UCTY"] = 0;
                                row["CAS"] = DateTime.Now;
                                row["DIC_JOIN"] = NewRow["DIC_JOIN"];
                                row["HISTORIE"] = 0;
                                if (row["HISTORIE_OD"] == DBNull.Value | row["HISTORIE_OD"].ToString().Length == 0) row["HISTORIE_OD"] = DateTime.Now;
                                row["TYP_SUBJEKTU"] = GetTypeOfSubject(NewRow["DIC"].ToString(), NewRow["TYP"].ToString());
                            }                            
                        }
                        else
                        {
                            // The old version stays in Table as history with its end time and is
                            // saved by the update command. Its replacement is inserted under a new
                            // ID.
                            row["HISTORIE"] = 1;
                            row["HISTORIE_DO"] = DateTime.Now;

                            DataRow R = Table.NewRow();
                            // The XML replacement takes DIC, NALEZENO and the unreliability and
                            // overall status columns from NewRow. It copies the descriptive, type,
                            // group and SMS columns from the old row.
                            if (fromXML)
                            {
                                R["ID"] = ++LastID;
                                R["DIC"] = NewRow["DIC"];
                                // DIC_ORIGINAL comes from the old row, falling back to its DIC, so
                                // the new version keeps the value the watched-subject joins
                                // compare against.
                                R["DIC_ORIGINAL"] = (!((row["DIC_ORIGINAL"] == DBNull.Value) | row["DIC_ORIGINAL"].ToString().Length <= 0)) ? row["DIC_ORIGINAL"] : row["DIC"];
                                R["TYP"] = row["TYP"];
                                R["NALEZENO"] = NewRow["NALEZENO"];
                                if (row["NAZEV"].ToString().Length == 0) R["NAZEV"] = NewRow["NAZEV"];
                                else R["NAZEV"] = row["NAZEV"];
                                R["ADRESA"] = row["ADRESA"];
                                R["FINANCNI_URAD"] = row["FINANCNI_URAD"];
                                R["FINANCNI_URAD_ADRESA"] = row["FINANCNI_URAD_ADRESA"];
                                R["FINANCNI_URAD_DATUM"] = row["FINANCNI_URAD_DATUM"];
                                R["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                                R["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                                R["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                                R["PLATCE_DPH"] = row["PLATCE_DPH"];
                                R["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];
                                R["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                                R["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                                R["STAV_UCTY"] = 0;
                                R["CAS"] = DateTime.Now;
                                R["DIC_JOIN"] = row["DIC_JOIN"];
                                R["HISTORIE"] = 0;
                                R["HISTORIE_OD"] = DateTime.Now;
                                if (fromXML) R["ORIGINAL_XML"] = NewRow["ORIGINAL_XML"];
                                R["TYP_SUBJEKTU"] = row["TYP_SUBJEKTU"];
                                R["ID_SKUPINY"] = row["ID_SKUPINY"];
                                R["ODESLANA_SMS"] = row["ODESLANA_SMS"];
                                // prenos do tabulky vyslekdky, prirazeni k subjektu
                                DatabaseResult Result = DBMonitoring.VysledkyDPH.ExecuteNonQuery("UPDATE VYSLEDKYDPH SET ID_COMPANY = " + LastID + " WHERE ID_COMPANY = " + row["ID"]);
                                // The reassignment hits the database immediately, before Update
                                // saves the new row. If it fails, the old row is already marked as
                                // history and LastID already advanced, while the new row has not
                                // been added.
                                if (Result.State == DatabaseResult.StateEnum.Exception)
                                {
                                    throw new Exception("Chyba při UPDATE VysledkyDPH ID_COMPANY: " + Result.Exception.Message);
                                }
                            }
                            else
                            {
                                // The IIS replacement takes all data columns from NewRow and keeps
                                // only DIC_ORIGINAL, ID_SKUPINY and ODESLANA_SMS from the old row.
                                // ORIGINAL_XML is not set.
                                R["ID"] = ++LastID;
                                R["DIC"] = NewRow["DIC"];
                                R["DIC_ORIGINAL"] = (!((row["DIC_ORIGINAL"] == DBNull.Value) | row["DIC_ORIGINAL"].ToString().Length <= 0)) ? row["DIC_ORIGINAL"] : row["DIC"];
                                R["TYP"] = NewRow["TYP"];
                                R["NALEZENO"] = NewRow["NALEZENO"];
                                R["NAZEV"] = NewRow["NAZEV"];
                                R["ADRESA"] = NewRow["ADRESA"];
                                R["FINANCNI_URAD"] = NewRow["FINANCNI_URAD"];
                                R["FINANCNI_URAD_ADRESA"] = NewRow["FINANCNI_URAD_ADRESA"];
                                R["FINANCNI_URAD_DATUM"] = NewRow["FINANCNI_URAD_DATUM"];
                                R["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                                R["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                                R["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                                R["PLATCE_DPH"] = NewRow["PLATCE_DPH"];
                                R["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                                R["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                                R["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                                R["STAV_UCTY"] = 0;
                                R["CAS"] = DateTime.Now;
                                R["DIC_JOIN"] = NewRow["DIC_JOIN"];
                                R["HISTORIE"] = 0;
                                R["HISTORIE_OD"] = DateTime.Now;
                                R["TYP_SUBJEKTU"] = GetTypeOfSubject(NewRow["DIC"].ToString(), NewRow["TYP"].ToString());
                                R["ID_SKUPINY"] = row["ID_SKUPINY"];
                                R["ODESLANA_SMS"] = row["ODESLANA_SMS"]; // mělo by se zachovat
                            }
                            Table.Rows.Add(R);
                        }
                    }
                }
            }

            if (!FullText) // pro fulltext nemá smysl volat dál
            {
                // Finds watched entries with this DIC or DIC_JOIN that have no SubjektyDPH row for
                // their group. The view was loaded in the constructor and AddOrUpdate never
                // changes it, so rows added here do not remove its entries.
                DataRow[] NewRowsSkupiny = TableNotInVysledky.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", NewRow["DIC"], NewRow["DIC_JOIN"]));

                if ((NewRowsSkupiny == null || NewRowsSkupiny.Length == 0) && newSubjectInFinal) // otevřený řádek nemá skupinu a byl IR vrácen - nemá cenu to řešit dál, protože v newSubjectInFinal true bylo nalezeno, že v subjektech je aktuální řádek a pokud by existoval otevřený skupinový záznam musel by v subjektech, tudíž jsme v podmínsce false...
                {// pokud již nyní subjekt existuje v subjektech a zároveň je vrácen IRem jako ten samý záznam pro skupinu, pak nedělat nic, pokud ne, přidat ho pro skupinový subjekt a namítnout dva záznamu - pro skupinu i pro subjekt
                    // Holds keys of the form DIC_SKUPINA already handled in this call. For
                    // example, two joined rows with DIC A and SKUPINA 3 both give "A_3", and only
                    // the first adds a row.
                    List<string> DICKOTrid = new List<string>();
                    DataRow[] preseInal = TableInVysledky.Find(string.Format("DIC = '{0}' OR DIC = '{1}'", NewRow["DIC"], NewRow["DIC_JOIN"]));//  - hledáme skupinový záznam pro který je
                    // Reaching this point means the subject has no current row in Table and no
                    // entry in either watched view. It is logged and raised as an error instead of
                    // being inserted.
                    if (preseInal == null || preseInal.Length == 0)
                    {
                        Program.Logger.Error(string.Format("Chyba ve funkci Find (TableNotInVysledky.Find v adapterSubjekty) Hledané DIČ: {0} nebo {1}.", NewRow["DIC"], NewRow["DIC_JOIN"]));
                        throw new Exception(string.Format("Chyba ve funkci Find (TableNotInVysledky.Find v adapterSubjekty) Hledané DIČ: {0} nebo {1}.", NewRow["DIC"], NewRow["DIC_JOIN"]));
                    }
                    if (preseInal != null) foreach (DataRow row in preseInal)
                        {
                            if (DICKOTrid.Contains(string.Format("{0}_{1}", row["DIC"], row["SKUPINA"])))
                            {
                                continue;
                            }
                            DICKOTrid.Add(string.Format("{0}_{1}", row["DIC"], row["SKUPINA"]));
                            // Each distinct watched group gets its own new row built from NewRow,
                            // with ID_SKUPINY set to that group.
                            DataRow R = Table.NewRow();
                            R["ID"] = ++LastID;
                            R["DIC"] = NewRow["DIC"];
                            R["DIC_ORIGINAL"] = (!((NewRow["DIC_ORIGINAL"] == DBNull.Value) | NewRow["DIC_ORIGINAL"].ToString().Length <= 0)) ? NewRow["DIC_ORIGINAL"] : NewRow["DIC"];
                            R["TYP"] = NewRow["TYP"];
                            R["NALEZENO"] = NewRow["NALEZENO"];
                            R["NAZEV"] = NewRow["NAZEV"];
                            R["ADRESA"] = NewRow["ADRESA"];
                            R["FINANCNI_URAD"] = NewRow["FINANCNI_URAD"];
                            R["FINANCNI_URAD_ADRESA"] = NewRow["FINANCNI_URAD_ADRESA"];
                            R["FINANCNI_URAD_DATUM"] = NewRow["FINANCNI_URAD_DATUM"];
                            R["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                            R["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                            R["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                            R["PLATCE_DPH"] = NewRow["PLATCE_DPH"];
                            R["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                            R["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                            R["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                            R["STAV_UCTY"] = 0;
                            R["CAS"] = DateTime.Now;
                            R["DIC_JOIN"] = NewRow["DIC_JOIN"];
                            R["HISTORIE"] = 0;
                            R["HISTORIE_OD"] = DateTime.Now;
                            if (fromXML) R["ORIGINAL_XML"] = NewRow["ORIGINAL_XML"];
                            R["TYP_SUBJEKTU"] = GetTypeOfSubject(NewRow["DIC"].ToString(), NewRow["TYP"].ToString());
                            R["ID_SKUPINY"] = row["SKUPINA"];

                            Table.Rows.Add(R);
                        }
                }
                // Runs whenever unmatched watched entries exist, whether or not current rows
                // matched earlier.
                if (NewRowsSkupiny != null) foreach (DataRow row in NewRowsSkupiny) // skupina je toho typu, že chceme přidat jedině řádek
                    {
                        // The row is built and LastID advanced before the group check below, so a
                        // skipped row still uses up an ID and leaves a gap.
                        DataRow R = Table.NewRow();
                        R["ID"] = ++LastID;
                        R["DIC"] = NewRow["DIC"];
                        R["DIC_ORIGINAL"] = (!((NewRow["DIC_ORIGINAL"] == DBNull.Value) | NewRow["DIC_ORIGINAL"].ToString().Length <= 0)) ? NewRow["DIC_ORIGINAL"] : NewRow["DIC"];
                        R["TYP"] = NewRow["TYP"];
                        R["NALEZENO"] = NewRow["NALEZENO"];
                        R["NAZEV"] = NewRow["NAZEV"];
                        R["ADRESA"] = NewRow["ADRESA"];
                        R["FINANCNI_URAD"] = NewRow["FINANCNI_URAD"];
                        R["FINANCNI_URAD_ADRESA"] = NewRow["FINANCNI_URAD_ADRESA"];
                        R["FINANCNI_URAD_DATUM"] = NewRow["FINANCNI_URAD_DATUM"];
                        R["NESPOLEHLIVY_PLATCE"] = NewRow["NESPOLEHLIVY_PLATCE"];
                        R["NESPOLEHLIVY_PLATCE_OD"] = NewRow["NESPOLEHLIVY_PLATCE_OD"];
                        R["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"] = NewRow["NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI"];
                        R["PLATCE_DPH"] = NewRow["PLATCE_DPH"];
                        R["NESPOLEHLIVY_PLATCE_TEXT"] = NewRow["NESPOLEHLIVY_PLATCE_TEXT"];

                        R["CELKOVY_STAV"] = NewRow["CELKOVY_STAV"];
                        R["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                        R["STAV_UCTY"] = 0;
                        R["CAS"] = DateTime.Now;
                        R["DIC_JOIN"] = NewRow["DIC_JOIN"];
                        R["HISTORIE"] = 0;
                        R["HISTORIE_OD"] = DateTime.Now;
                        if (fromXML) R["ORIGINAL_XML"] = NewRow["ORIGINAL_XML"];
                        R["TYP_SUBJEKTU"] = GetTypeOfSubject(NewRow["DIC"].ToString(), NewRow["TYP"].ToString());
                        R["ID_SKUPINY"] = row["SKUPINA"];
                        // A group already present among the matched rows' ID_SKUPINY is skipped.
                        // An entry whose SKUPINA is null is always added.
                        if ((row["SKUPINA"] == DBNull.Value || !skupiny.Contains(Convert.ToInt32(row["SKUPINA"])))) // u modelu IR 2013 se nic nevkládá do skupin a od té doby jsem to nezkoušel - kdybyste chtěl s tím pracovat, myšleno s těmi skupinami v 2013, pak bude třeba změnit tuto podmínku tak, aby i v IIS 2013 byly vkládány skupinové subjekty (možná není třeba)
                        {
                            Table.Rows.Add(R);
                        }
                    }
            }
        }
        /// <summary>
        /// funkce porovnává hodnoty v tabulce s hodnotami získanými z IIS (systémové sloupce jsou vynechány)
        /// pokud je to načítáno jako fromXML, index 12 se neporovnává, index 14 se neporovnává nikdy
        /// pokud není fromXML, porovnáme i DIC_JOIN
        /// </summary>
        private bool CompareRows(DataRow OldRow, DataRow NewRow, bool fromXML)
        {
            // Columns are compared by ordinal, so OldRow must follow Table's select order and
            // NewRow must use the same ordinals for the compared positions.
            object[] items = OldRow.ItemArray;
            object[] items2 = NewRow.ItemArray;

            // With Table's 28 columns the bound is 28 - 13 = 15, so i runs from 9 to 14. In
            // Table's order these are NESPOLEHLIVY_PLATCE, NESPOLEHLIVY_PLATCE_OD,
            // NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, PLATCE_DPH, NESPOLEHLIVY_PLATCE_TEXT and
            // CELKOVY_STAV.
            for (int i = 9; i < items.Length-13; i++)// vynechani systemovych sloupců
            {
                if((fromXML && (i.Equals(12))) || (i.Equals(14)))
                {
                    continue;
                }
                else
                {
                    // object.Equals on boxed values requires the same type as well as the same
                    // value, so Int32 0 against Int64 0 counts as a difference. DBNull equals
                    // DBNull.
                    if (!(items[i].Equals(items2[i]))) return false;
                }
            }
            if(!fromXML)
            {
                // Index 18 is DIC_JOIN in Table's layout, while NewRow's value is read from
                // position 15.
                if (!(items[18].Equals(items2[15]))) return false;
            }
            return true;
        }
        /// <summary>
        /// Case-insensitive ordinal match of the type text to P, Ž or S. Any other text, including
        /// the empty string a DBNull gives, yields an empty string.
        /// </summary>
        private string GetTypeOfSubject(string DIC, string TypOsoby)
        {
            if (TypOsoby.Equals("Právnická osoba", StringComparison.OrdinalIgnoreCase)) return "P";
            else if (TypOsoby.Equals("Fyzická osoba", StringComparison.OrdinalIgnoreCase)) return "Ž";
            else if (TypOsoby.Equals("Skupinová registrace", StringComparison.OrdinalIgnoreCase)) return "S";
            else return "";
        }

        /// <summary>
        /// Repeats AddOrUpdate's lookup without the DIC_ORIGINAL alternative and the PRECTENO
        /// condition. It returns null rather than an empty array when nothing matches, so callers
        /// must test for null.
        /// </summary>
        public DataRow[] Find(string DIC,string Nazev, bool SkupinovySubjekt)
        {
            DataRow[] Row = null;
            if (!SkupinovySubjekt)
            {
                DataRow[] Rows = Table.Find(string.Format("(DIC = '{0}' OR DIC_JOIN = '{0}') AND (HISTORIE = 0 OR HISTORIE IS NULL)", DIC));
                if (Rows.Length != 0)
                {
                    Row = Rows;                    
                }
            }
            else
            {
                DataRow[] Rows = Table.Find(string.Format("NAZEV = '{1}' AND (DIC = '{0}' OR DIC_JOIN = '{0}') AND (HISTORIE = 0 OR HISTORIE IS NULL)", DIC, Nazev.Replace("'", "''")));
                if (Rows.Length != 0)
                {
                    Row = Rows;
                }
            }
            return Row;
        }

        /// <summary>
        /// Takes MAX over all rows, history rows included, so a new ID lands above every loaded ID.
        /// An empty table yields DBNull and thus 0, and the (int) unboxing requires ID to be stored
        /// as Int32.
        /// </summary>
        public int ComputeLastUserEventID()
        {
            object Result = Table.Compute("MAX(ID)", "");

            if (Result != null && Result != DBNull.Value)
            {
                return (int)Result;
            }
            else return 0;
        }

        /// <summary>
        /// Counts current rows added after StartID. For example, with StartID 100, rows 101
        /// (HISTORIE 0), 102 (HISTORIE 1) and 103 (HISTORIE null) give 2.
        /// </summary>
        public int ComputeNewEventsCount(int StartID)
        {
            object Result = Table.Compute("COUNT(ID)", string.Format("ID > {0} And (HISTORIE = 0 OR HISTORIE IS NULL)", StartID));

            if (Result != null && Result != DBNull.Value)
            {
                return (int)Result;
            }
            else return 0;
        }
        

        /// <summary>
        /// Writes Table first, then the two watched-subject views, all under the connection lock.
        /// If one adapter throws, the later ones do not run. Each adapter picks insert, update or
        /// delete by row state and accepts the rows it writes, so a second Update does not repeat
        /// them.
        /// </summary>
        public void Update()
        {
            lock(MyConnection)
            {
                Adapter.Update(Table);
                AdapterNotInVysledky.Update(TableNotInVysledky);
                AdapterInVysledky.Update(TableInVysledky);
            }
            // Rebuild is called on each of the three tables after all writes and outside the lock.
            Table.Rebuild();
            TableNotInVysledky.Rebuild();
            TableInVysledky.Rebuild();            
        }

        /// <summary>
        /// Empties only the in-memory Table. Rows are removed rather than marked deleted, so a
        /// later Update does not delete them in the database, and LastID keeps its value, so new
        /// IDs continue above the old maximum.
        /// </summary>
        public void Clear()
        {
            Table.Clear();
            Table.Rebuild();
        }
    }
}
