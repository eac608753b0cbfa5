/*
 * Loads the UctyDPH bank-account table from an OLE DB database into an indexed in-memory table,
 * merges incoming account rows into it as inserts, in-place updates, history closures or
 * deletions, and writes the changes back through one data adapter. AddOrUpdate normalises the
 * account number, finds live rows (HISTORIE 0 or null) with the same DIC, group and account, and
 * hands each to UpdateRow, MakeHistory or CreateNewAnotherService. The choice depends on FromAdis
 * and on whether the row came from the caller's source, where DOWNLOAD_FROM is 1 for fromXML and 0
 * otherwise. With FromAdis 2, matched rows are not changed but copied into TempUctyFromSledovane
 * under a DIC_group_UCET_IBAN_source key; later merges that touch the same key remove those
 * copies, and Update(true, ...) turns the remaining ones into closed history plus new rows before
 * saving. New IDs come from LastID, seeded once from MAX(ID), so they stay unique only while rows
 * are added through this instance.
 */
using Common;
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Monitoring.DatabasesIR
{
    /// <summary>
    /// Keeps one connection, one adapter and the public Table together for the instance's lifetime;
    /// Table is the object the adapter writes back, so edits other code makes to its rows are also
    /// saved by the next Update.
    /// </summary>
    class AdapterUctyDPH
    {
        /// <summary>
        /// Fills Table from the SELECT; its insert, update and delete commands are built by the
        /// prepare methods and bind parameters to Table columns by name through SourceColumn.
        /// </summary>
        private OleDbDataAdapter Adapter = null;

        /// <summary>
        /// Live rows are those with HISTORIE 0 or null; every Table.Find filter in this class adds
        /// that condition, and the indexes created in the constructor cover the columns those
        /// filters use.
        /// </summary>
        public CommonDataTable.DataTableIndexed Table = null;

        /// <summary>
        /// Highest ID handed out so far; each insert increments it first and then uses it, so with
        /// MAX(ID) 57 at load the next three inserts get 58, 59 and 60.
        /// </summary>
        private int LastID = 0;

        /// <summary>
        /// Staging table for FromAdis 2: one row per UNIQUE key, with ID_ORIGINAL pointing at the
        /// Table row it was copied from and CELKOVY_STAV holding that row's status at copy time; it
        /// is emptied at the end of Update(true, ...).
        /// </summary>
        private CommonDataTable.DataTableIndexed TempUctyFromSledovane = null;

        /// <summary>
        /// Also serves as the lock object around Adapter.Update.
        /// </summary>
        private OleDbConnection MyConnection = null;
        /// <summary>
        /// Fill must run before the primary key, the indexes and the commands are set up, because
        /// the commands read each column's DataType and MaxLength from the filled schema, and
        /// LastID is computed from the loaded rows.
        /// </summary>
        public AdapterUctyDPH()
		{
            MyConnection = OledbConnectionClass.Connect(Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
            Adapter = new OleDbDataAdapter("SELECT ID, ID_COMPANY, DIC, UCET, PREDCISLI, CISLO, KODBANKY, DATUMZVEREJNENI, DATUMZVEREJNENIUKONCENI, CELKOVY_STAV, CELKOVY_STAV_TEXT, MONITOROVANY, HISTORIE, HISTORIE_OD, HISTORIE_DO, IBAN, DOWNLOAD_FROM, ID_SKUPINY FROM UctyDPH", MyConnection);
            Table = new CommonDataTable.DataTableIndexed();
            // Fill on this new, empty table creates its columns from the SELECT schema in the
            // listed order, which CompareRows depends on because it compares columns by position.
            this.Adapter.Fill(this.Table);
            Table.TableName = "UctyDPH";
            // The ID primary key is what Rows.Find(ID_ORIGINAL) in Update searches.
            Table.PrimaryKey = new DataColumn[] { this.Table.Columns["ID"] };
            Table.CreateIndex("DIC");
            Table.CreateIndex("ID_SKUPINY");
            Table.CreateIndex("UCET");
            Table.CreateIndex("IBAN");
            Table.CreateIndex("HISTORIE");
            Table.CreateIndex("DOWNLOAD_FROM");
            this.prepareInsertCommand();
			this.prepareUpdateCommand();
			this.prepareDeleteCommand();
			// Yields 0 when the table is empty, so the first inserted row then gets ID 1.
			LastID = ComputeLastUserUcetID();

			// Columns mirror a subset of UctyDPH by name, so a staged row can be passed as NewRow
			// to CreateNewAnotherService, which reads DIC, PREDCISLI, CISLO, KODBANKY and the two
			// date columns from it.
			TempUctyFromSledovane = new CommonDataTable.DataTableIndexed();
			TempUctyFromSledovane.Columns.Add("UNIQUE", typeof(string));
			TempUctyFromSledovane.Columns.Add("ID_ORIGINAL", typeof(int));
			TempUctyFromSledovane.Columns.Add("ID_COMPANY", typeof(int));
			TempUctyFromSledovane.Columns.Add("DIC", typeof(string));
			TempUctyFromSledovane.Columns.Add("UCET", typeof(string));
            TempUctyFromSledovane.Columns.Add("IBAN", typeof(string));
            TempUctyFromSledovane.Columns.Add("PREDCISLI", typeof(string));
			TempUctyFromSledovane.Columns.Add("CISLO", typeof(string));
			TempUctyFromSledovane.Columns.Add("KODBANKY", typeof(string));
			TempUctyFromSledovane.Columns.Add("DATUMZVEREJNENI", typeof(DateTime));
			TempUctyFromSledovane.Columns.Add("DATUMZVEREJNENIUKONCENI", typeof(DateTime));
			TempUctyFromSledovane.Columns.Add("DOWNLOAD_FROM", typeof(int));
			TempUctyFromSledovane.Columns.Add("ID_SKUPINY", typeof(int));
			TempUctyFromSledovane.Columns.Add("CELKOVY_STAV", typeof(int));
			// Keyed by the composite UNIQUE string so Rows.Find can look up a staged copy by DIC,
			// group, UCET, IBAN and source; adding a second row with the same key is rejected by
			// the DataTable with a ConstraintException.
			TempUctyFromSledovane.PrimaryKey = new DataColumn[] { TempUctyFromSledovane.Columns["UNIQUE"] };
		}
		/// <summary>
		/// OLE DB binds ? placeholders by position, so param must list the columns in exactly the
		/// order of the INSERT column list; the p names play no part in binding, and each
		/// SourceColumn makes the adapter read that column from every Added row.
		/// </summary>
		private void prepareInsertCommand()
		{
            this.Adapter.InsertCommand = new OleDbCommand();
            this.Adapter.InsertCommand.CommandTimeout = 30;
            this.Adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            this.Adapter.InsertCommand.Connection = this.Adapter.SelectCommand.Connection;
            // PRECTENO is written as a literal '0' and has no parameter, so the 18 placeholders
            // match the 18 entries of param.
            Adapter.InsertCommand.CommandText = "INSERT INTO UctyDPH (ID, ID_COMPANY, DIC, UCET, IBAN, PREDCISLI, CISLO, KODBANKY, DATUMZVEREJNENI, DATUMZVEREJNENIUKONCENI, CELKOVY_STAV, CELKOVY_STAV_TEXT, MONITOROVANY, HISTORIE, HISTORIE_OD, HISTORIE_DO, DOWNLOAD_FROM, ID_SKUPINY, PRECTENO) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, '0')";
            this.Adapter.InsertCommand.Parameters.Clear();
            string[] param = new String[] { "ID", "ID_COMPANY", "DIC", "UCET", "IBAN", "PREDCISLI", "CISLO", "KODBANKY", "DATUMZVEREJNENI", "DATUMZVEREJNENIUKONCENI", "CELKOVY_STAV", "CELKOVY_STAV_TEXT", "MONITOROVANY", "HISTORIE", "HISTORIE_OD", "HISTORIE_DO", "DOWNLOAD_FROM", "ID_SKUPINY"  };
            int i = 0;
            for (int j = 0; j < param.Length; j++)
            {
                i++;
                // The OleDbType comes from the column's .NET type through OleDbDataType, and the
                // size from the column's MaxLength, which DataColumn reports as -1 for non-string
                // columns.
                this.Adapter.InsertCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[param[j]].DataType), Table.Columns[param[j]].MaxLength, param[j]);
            }
        }
		/// <summary>
		/// ID comes last in param because it fills the WHERE placeholder; ID_COMPANY, DIC, UCET and
		/// IBAN are not in the SET list, so edits to those columns on a Modified row are not
		/// written.
		/// </summary>
		private void prepareUpdateCommand()
		{
			this.Adapter.UpdateCommand = new OleDbCommand();
			this.Adapter.UpdateCommand.CommandTimeout = 30;
			this.Adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
			this.Adapter.UpdateCommand.Connection = this.Adapter.SelectCommand.Connection;
			Adapter.UpdateCommand.CommandText = "UPDATE UctyDPH SET PREDCISLI = ?, CISLO = ?, KODBANKY = ?, DATUMZVEREJNENI = ?, DATUMZVEREJNENIUKONCENI = ?, CELKOVY_STAV = ?, CELKOVY_STAV_TEXT = ?, MONITOROVANY = ?, HISTORIE = ?, HISTORIE_OD = ?, HISTORIE_DO = ?, DOWNLOAD_FROM = ?, ID_SKUPINY = ? WHERE ID = ?";
			this.Adapter.UpdateCommand.Parameters.Clear();
			string[] param = new String[] { "PREDCISLI", "CISLO", "KODBANKY", "DATUMZVEREJNENI", "DATUMZVEREJNENIUKONCENI", "CELKOVY_STAV", "CELKOVY_STAV_TEXT", "MONITOROVANY", "HISTORIE", "HISTORIE_OD", "HISTORIE_DO", "DOWNLOAD_FROM" ,"ID_SKUPINY", "ID" };
			int i = 0;
			for (int j = 0; j < param.Length; j++)
			{
				i++;
                this.Adapter.UpdateCommand.Parameters.Add("p" + j, OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[param[j]].DataType), Table.Columns[param[j]].MaxLength, param[j]);
            }
		}
		/// <summary>
		/// Deletes by ID alone; the single parameter reads the ID column of each Deleted row.
		/// </summary>
		private void prepareDeleteCommand()
		{
			this.Adapter.DeleteCommand = new OleDbCommand();
			this.Adapter.DeleteCommand.CommandTimeout = 30;
			this.Adapter.DeleteCommand.CommandType = System.Data.CommandType.Text;
			this.Adapter.DeleteCommand.Connection = this.Adapter.SelectCommand.Connection;
			Adapter.DeleteCommand.CommandText = "DELETE FROM UctyDPH WHERE ID = ?";
			this.Adapter.DeleteCommand.Parameters.Clear();
			string[] param = new String[] { "ID" };
			int i = 0;
			for (int j = 0; j < param.Length; j++)
			{
				i++;
				// This parameter is named from i, which is already 1 here, while the other
				// commands use j; since binding is positional the name has no effect.
				this.Adapter.DeleteCommand.Parameters.Add(new OleDbParameter("p" + i, System.Data.OleDb.OleDbType.VarWChar, 100, param[j]));
			}
		}
		/// <summary>
		/// Merges one incoming account row. It first derives PREDCISLI, CISLO, KODBANKY, UCET and
		/// IBAN and writes the three parts back into NewRow, so the caller's row is changed too;
		/// then it looks up live rows for the same DIC, ID_SKUPINY and account and acts on them.
		/// FromAdis 1 changes Table directly, 2 stages copies in TempUctyFromSledovane, 3 deletes
		/// matches.
		/// </summary>
		public void AddOrUpdate(DataRow NewRow, int FromAdis, Boolean fromXML, int ID_SKUPINY)
		{
			string UCET = "";
			string IBAN = "";
			String PREDCISLI = NewRow["PREDCISLI"].ToString();
			string CISLO = NewRow["CISLO"].ToString();
            string KODBANKY = NewRow["KODBANKY"].ToString();
            // When CISLO holds an IBAN, the parts are cut at fixed positions after spaces are
            // removed: characters 4-7 bank code, 8-13 prefix, 14-23 number. For example "CZ00 1234
            // 0000 0012 3456 7890" gives KODBANKY "1234", PREDCISLI "000000", CISLO "1234567890";
            // fewer than 24 characters makes Substring throw.
            if (CommonDPH.IsIBAN(CISLO))
            {
                string Edited = CISLO.Replace(" ", "");
                PREDCISLI = Edited.Substring(8, 6);
                CISLO = Edited.Substring(14, 10);
                KODBANKY = Edited.Substring(4, 4);
                IBAN = Edited;
                // UCET takes one of three forms: prefix-number/bank when the prefix passes
                // IsPredcisli, number/bank when HasPredcisli accepts the number, otherwise
                // number/bank with a literal 000000- prefix; the same choice recurs in both
                // branches below.
                if (CommonDPH.IsPredcisli(PREDCISLI))
                    UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                else
                {
                    if (CommonDPH.HasPredcisli(CISLO))
                    {
                        UCET = CISLO + "/" + KODBANKY;
                    }
                    else
                    {
                        UCET = "000000-" + CISLO + "/" + KODBANKY;
                    }
                }
            }
            else
            {
                // Account written as text in CISLO, such as "19-123457/0100": the part before the
                // first '-' becomes the prefix, or 000000 when it fails IsPredcisli or there is no
                // '-'; the rest is split at the first '/' into number and bank code, each passed
                // through its Validate method when its Is check succeeds.
                String Ucet = CISLO;
                if (CommonDPH.IsUcet(Ucet))
                {
                    if (Ucet.Contains("-"))
                    {
                        if (CommonDPH.IsPredcisli(Ucet.Substring(0, Ucet.IndexOf("-"))))
                            PREDCISLI = CommonDPH.ValidatePredcisli(Ucet.Substring(0, Ucet.IndexOf("-")));
                        else
                            PREDCISLI = "000000";
                        Ucet = Ucet.Substring(Ucet.IndexOf("-") + 1);
                    }
                    else
                    {
                        PREDCISLI = "000000";
                    }
                    // A part that fails its check keeps the value it had from NewRow, so the
                    // combined check just below decides whether the account is usable.
                    if (CommonDPH.IsCislo(Ucet.Substring(0, Ucet.IndexOf("/"))))
                        CISLO = CommonDPH.ValidateCislo(Ucet.Substring(0, Ucet.IndexOf("/")));

                    if (CommonDPH.IsKodBanky(Ucet.Substring(Ucet.IndexOf("/") + 1)))
                        KODBANKY = CommonDPH.ValidateKodBanky(Ucet.Substring(Ucet.IndexOf("/") + 1));

                    if (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))
                    {
                        if (CommonDPH.IsPredcisli(PREDCISLI))
                            UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                        else
                        {
                            if (CommonDPH.HasPredcisli(CISLO))
                            {
                                UCET = CISLO + "/" + KODBANKY;
                            }
                            else
                            {
                                UCET = "000000-" + CISLO + "/" + KODBANKY;
                            }
                        }
                    }
                    else
                    {
                        // With UCET empty and the same CISLO/KODBANKY check already failed, the
                        // merge condition further down is false, so Table is left unchanged and
                        // only NewRow's parts are rewritten.
                        UCET = "";
                    }
                }
                else
                {
                    // Separate columns: each part is validated on its own, and a missing or
                    // invalid prefix becomes 000000.
                    if (CommonDPH.IsPredcisli(PREDCISLI))
                        PREDCISLI = CommonDPH.ValidatePredcisli(PREDCISLI);
                    else
                        PREDCISLI = "000000";

                    if (CommonDPH.IsCislo(CISLO))
                        CISLO = CommonDPH.ValidateCislo(CISLO);

                    if (CommonDPH.IsKodBanky(KODBANKY))
                        KODBANKY = CommonDPH.ValidateKodBanky(KODBANKY);

                    if (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY))
                    {
                        if (CommonDPH.IsPredcisli(PREDCISLI))
                            UCET = PREDCISLI + "-" + CISLO + "/" + KODBANKY;
                        else
                        {
                            if (CommonDPH.HasPredcisli(CISLO))
                            {
                                UCET = CISLO + "/" + KODBANKY;
                            }
                            else
                            {
                                UCET = "000000-" + CISLO + "/" + KODBANKY;
                            }
                        }
                    }
                    else
                    {
                        // Unrecognised input: the raw CISLO text becomes UCET and the parts are
                        // cleared, so a non-empty CISLO still passes the merge condition and is
                        // matched by UCET text alone, while an empty one skips the merge.
                        UCET = CISLO;
                        IBAN = "";
                        PREDCISLI = "";
                        CISLO = "";
                        KODBANKY = "";
                    }
				}
			}
			// The normalised parts must be in NewRow because CompareRows and the insert helpers
			// read them from NewRow rather than from the locals.
			NewRow["PREDCISLI"] = PREDCISLI;
			NewRow["CISLO"] = CISLO;
			NewRow["KODBANKY"] = KODBANKY;
			if (UCET.Length > 0 || (CommonDPH.IsCislo(CISLO) && CommonDPH.IsKodBanky(KODBANKY)))
			{
				System.Data.DataRow[] FindingRows = null;
				System.Data.DataRow[] OtherRows = null;

				String DownloadFromPart1 = "";
				String DownloadFromPart2 = "";
				// Only FromAdis 2 splits the search by source: FindingRows gets rows with the
				// caller's DOWNLOAD_FROM and OtherRows those with the other value. In the other
				// modes both parts are empty, so both arrays hold the same full set of live
				// matches.
				if (FromAdis == 2)
				{
					DownloadFromPart1 = String.Format("DOWNLOAD_FROM = {0} AND ", fromXML ? "1" : "0");
					DownloadFromPart2 = String.Format("DOWNLOAD_FROM = {0} AND ", fromXML ? "0" : "1");
				}

				// Ascending order for the non-XML source (0) and descending for XML (1) put rows
				// from the caller's source before rows from the other one, which the loop below
				// relies on. With an IBAN known, the filter also matches rows stored under the
				// same IBAN but a differently written UCET.
				if (!fromXML)
				{
					if (IBAN.Length > 0)
					{
                        FindingRows = this.Table.Find(String.Format("DIC = '{0}' AND (UCET = '{2}' OR IBAN = '{3}') AND ID_SKUPINY = '{1}' AND " + DownloadFromPart1 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET, IBAN), "DOWNLOAD_FROM ASC");
                        OtherRows = this.Table.Find(String.Format("DIC = '{0}' AND (UCET = '{2}' OR IBAN = '{3}') AND ID_SKUPINY = '{1}' AND " + DownloadFromPart2 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET, IBAN), "DOWNLOAD_FROM ASC");
                    }
                    else
                    {
                        FindingRows = this.Table.Find(String.Format("DIC = '{0}' AND UCET = '{2}' AND ID_SKUPINY = '{1}' AND " + DownloadFromPart1 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET), "DOWNLOAD_FROM ASC");
                        OtherRows = this.Table.Find(String.Format("DIC = '{0}' AND UCET = '{2}' AND ID_SKUPINY = '{1}' AND " + DownloadFromPart2 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET), "DOWNLOAD_FROM ASC");
                    }
                }
				else
				{
					if (IBAN.Length > 0)
					{
                        FindingRows = this.Table.Find(String.Format("DIC = '{0}' AND (UCET = '{2}' OR IBAN = '{3}') AND ID_SKUPINY = '{1}' AND " + DownloadFromPart1 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET, IBAN), "DOWNLOAD_FROM DESC");
                        OtherRows = this.Table.Find(String.Format("DIC = '{0}' AND (UCET = '{2}' OR IBAN = '{3}') AND ID_SKUPINY = '{1}' AND " + DownloadFromPart2 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET, IBAN), "DOWNLOAD_FROM DESC");
                    }
                    else
                    {
                        FindingRows = this.Table.Find(String.Format("DIC = '{0}' AND UCET = '{2}' AND ID_SKUPINY = '{1}' AND " + DownloadFromPart1 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET), "DOWNLOAD_FROM DESC");
                        OtherRows = this.Table.Find(String.Format("DIC = '{0}' AND UCET = '{2}' AND ID_SKUPINY = '{1}' AND " + DownloadFromPart2 + "(HISTORIE = 0 OR HISTORIE IS NULL)", NewRow["DIC"], ID_SKUPINY, UCET), "DOWNLOAD_FROM DESC");
                    }
				}
				// No live match: any staged copy whose key is built from the new values and the
				// caller's source is dropped, and a new row is prepared.
				if (FindingRows.Length == 0)
				{
					DataRow FindRowInTemp = null;
					if(TempUctyFromSledovane.Rows.Count > 0)
						FindRowInTemp =	TempUctyFromSledovane.Rows.Find(String.Format("{0}_{1}_{2}_{3}_{4}", NewRow["DIC"], ID_SKUPINY, UCET, IBAN, (fromXML ? "1" : "0")));
					if (FindRowInTemp != null)
					{
						TempUctyFromSledovane.RemoveRow(FindRowInTemp);
					}
                    DataRow InsertingRow = this.Table.NewRow();
                    // LastID is incremented here even when the row ends up not being added.
                    InsertingRow["ID"] = this.LastID = this.LastID + 1;
                    InsertingRow["ID_COMPANY"] = 0;
                    InsertingRow["DIC"] = NewRow["DIC"];
                    InsertingRow["UCET"] = UCET;
                    InsertingRow["IBAN"] = IBAN;
                    InsertingRow["PREDCISLI"] = PREDCISLI;
                    InsertingRow["CISLO"] = CISLO;
                    InsertingRow["KODBANKY"] = KODBANKY;
                    InsertingRow["DATUMZVEREJNENI"] = NewRow["DATUMZVEREJNENI"];
                    InsertingRow["DATUMZVEREJNENIUKONCENI"] = NewRow["DATUMZVEREJNENIUKONCENI"];
                    InsertingRow["HISTORIE"] = 0;
                    InsertingRow["HISTORIE_OD"] = DateTime.Now;
                    InsertingRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
                    InsertingRow["ID_SKUPINY"] = ID_SKUPINY;
                    // Initial status by mode: 1 gives unmonitored status 2, turned into status 0
                    // just below when an end date is present; 2 gives monitored status 3; with 3
                    // neither status nor MONITOROVANY is set.
                    if (FromAdis == 1)
					{
						InsertingRow["MONITOROVANY"] = 0;
						InsertingRow["CELKOVY_STAV"] = 2;
                        InsertingRow["CELKOVY_STAV_TEXT"] = "Nesledovaný";
					}
					else if (FromAdis == 2)
					{
						InsertingRow["MONITOROVANY"] = 1;
						InsertingRow["CELKOVY_STAV"] = 3;
						InsertingRow["CELKOVY_STAV_TEXT"] = "Nezveřejněný, monitorovaný";
					}
                    if (FromAdis == 1 && NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
                    {
                        InsertingRow["CELKOVY_STAV"] = 0;
                        InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, nesledovaný";
                    }
                    // With FromAdis 3 neither condition holds, so no row is added. With FromAdis 2
                    // and a live row from the other source, nothing is inserted; the first such
                    // row is staged instead, keyed with its own DOWNLOAD_FROM but stored with the
                    // caller's, and Update(true, ...) later creates its replacement.
                    if (FromAdis == 1 || (FromAdis == 2 && OtherRows.Length == 0))
					{
						Table.Rows.Add(InsertingRow);
                    }
					else if (FromAdis == 2 && OtherRows.Length != 0)
					{
						DataRow OldRow = TempUctyFromSledovane.NewRow();
						OldRow["UNIQUE"] = String.Format("{0}_{1}_{2}_{3}_{4}", OtherRows[0]["DIC"], ID_SKUPINY, OtherRows[0]["UCET"], OtherRows[0]["IBAN"], OtherRows[0]["DOWNLOAD_FROM"]);
						OldRow["ID_ORIGINAL"] = OtherRows[0]["ID"];
                        OldRow["ID_COMPANY"] = OtherRows[0]["ID_COMPANY"];
						OldRow["DIC"] = OtherRows[0]["DIC"];
						OldRow["UCET"] = OtherRows[0]["UCET"];
                        OldRow["IBAN"] = OtherRows[0]["IBAN"];
                        OldRow["PREDCISLI"] = OtherRows[0]["PREDCISLI"];
						OldRow["CISLO"] = OtherRows[0]["CISLO"];
						OldRow["KODBANKY"] = OtherRows[0]["KODBANKY"];
						OldRow["DATUMZVEREJNENI"] = OtherRows[0]["DATUMZVEREJNENI"];
						OldRow["DATUMZVEREJNENIUKONCENI"] = OtherRows[0]["DATUMZVEREJNENIUKONCENI"];
						OldRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
						OldRow["CELKOVY_STAV"] = OtherRows[0]["CELKOVY_STAV"];
						OldRow["ID_SKUPINY"] = ID_SKUPINY;
						TempUctyFromSledovane.Rows.Add(OldRow);
					}
				}
				else
				{
					// SameSource is set false when a same-source row equal to NewRow is updated
					// and back to true when a same-source row differs; rows from the other source
					// are only handled while it is true. FoundOtherSource is false only when the
					// first row in sort order comes from the other source.
					Boolean SameSource = true;
					Boolean FoundOtherSource = true;
					if (FindingRows[0]["DOWNLOAD_FROM"].ToString().Equals("0") && fromXML)
						FoundOtherSource = false;
					if (FindingRows[0]["DOWNLOAD_FROM"].ToString().Equals("1") && !fromXML)
						FoundOtherSource = false;
					for (Int32 Index = 0; Index < FindingRows.Length; Index++)
                    {
						DataRow Row = FindingRows[Index];
                        Boolean SameServiceLater = false;
                        // A row counts as the caller's source when its DOWNLOAD_FROM text is "0"
                        // for a non-XML call or "1" for an XML call.
                        if ((Row["DOWNLOAD_FROM"].ToString().Equals("0") && !fromXML))
                            SameServiceLater = true;
                        if (Row["DOWNLOAD_FROM"].ToString().Equals("1") && fromXML)
                            SameServiceLater = true;

                        if (SameServiceLater)
						{
                            // An empty prefix is stored as 000000 on both rows before comparing,
                            // so empty and zero prefixes compare equal; this also writes into the
                            // Table row and marks it Modified.
                            if (Row["PREDCISLI"].ToString().Length == 0) Row["PREDCISLI"] = "000000";
                            if (NewRow["PREDCISLI"].ToString().Length == 0) NewRow["PREDCISLI"] = "000000";
                            if (CompareRows(Row, NewRow, FromAdis))
							{
								SameSource = false;
								UpdateRow(Row, NewRow, ID_SKUPINY, fromXML, FromAdis);
							}
							else
							{
								// Změna bez shody zdroje, vytvoříme historii a nový záznam
								SameSource = true;
								// Pokud apriorní řádek nebyl stejný
								Boolean CreateNew = true;
								// A Deleted previous row is skipped because reading its current
								// values throws; when the previous row already equals NewRow, the
								// history step inserts no second copy.
								if (Index > 0 && FindingRows[Index - 1].RowState != DataRowState.Deleted)
								{
									if (CompareRows(FindingRows[Index - 1], NewRow, FromAdis))
										CreateNew = false;
								}
								MakeHistory(UCET, IBAN, Row, NewRow, ID_SKUPINY, fromXML, FromAdis, CreateNew);
							}
						}
						else
						{
                            if (Row["PREDCISLI"].ToString().Length == 0) Row["PREDCISLI"] = "000000";
                            if (NewRow["PREDCISLI"].ToString().Length == 0) NewRow["PREDCISLI"] = "000000";
                            if (CompareRows(Row, NewRow, FromAdis))
							{
								// Máme i jiný zdroj, pokud shoda, provedeme pokud ještě nebylo provedeno
								if (SameSource)
								{
									if (FoundOtherSource)
										MakeHistory(UCET, IBAN, Row, NewRow, ID_SKUPINY, fromXML, FromAdis, false);
									else
										UpdateRow(Row, NewRow, ID_SKUPINY, fromXML, FromAdis);
								}
							}
							else
							{
								// Máme i jiný zdroj, pokud není shoda, zkontrolujeme jeho stav, pokud je shoda se stav, provedeme nový provedeme pokud ještě nebylo provedeno
								if (SameSource)
                                {
                                    Boolean CreateNew = true;
                                    // Looks ahead: if the next row already equals NewRow, no new
                                    // row is created for this one.
                                    if (FindingRows.Length > 1 && Index < (FindingRows.Length - 1) && FindingRows[Index + 1].RowState != DataRowState.Deleted)
                                    {
                                        if (CompareRows(FindingRows[Index + 1], NewRow, FromAdis))
                                            CreateNew = false;
                                    }
                                    // Pokud tady už není šance na shodu, musíme vytvořit
                                    if (CreateNew)
										CreateNewAnotherService(UCET, IBAN, Row, NewRow, ID_SKUPINY, fromXML);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Applies a match equal to NewRow. FromAdis 1 refreshes the row's parts and dates, makes
		/// it live and moves it to the caller's source and group; 2 stages a copy and leaves the
		/// row alone; 3 deletes it. The staged key is looked up before DOWNLOAD_FROM is
		/// overwritten, because the key embeds the row's stored source.
		/// </summary>
		private void UpdateRow(DataRow FindingRow, DataRow NewRow, int ID_SKUPINY, Boolean fromXML, int FromAdis)
		{
			if (FromAdis == 1)
			{
				DataRow FindRowInTemp = null;
				if (TempUctyFromSledovane.Rows.Count > 0)
					FindRowInTemp = TempUctyFromSledovane.Rows.Find(String.Format("{0}_{1}_{2}_{3}_{4}", FindingRow["DIC"], ID_SKUPINY, FindingRow["UCET"], FindingRow["IBAN"], FindingRow["DOWNLOAD_FROM"]));
				FindingRow["PREDCISLI"] = NewRow["PREDCISLI"];
				FindingRow["CISLO"] = NewRow["CISLO"];
				FindingRow["KODBANKY"] = NewRow["KODBANKY"];
				FindingRow["DATUMZVEREJNENI"] = NewRow["DATUMZVEREJNENI"];
				FindingRow["DATUMZVEREJNENIUKONCENI"] = NewRow["DATUMZVEREJNENIUKONCENI"];
				FindingRow["HISTORIE"] = 0;
                // HISTORIE_OD keeps its first value and is only set when empty.
                if (FindingRow["HISTORIE_OD"] == DBNull.Value || FindingRow["HISTORIE_OD"].ToString().Length == 0)
                    FindingRow["HISTORIE_OD"] = DateTime.Now;
				FindingRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
				FindingRow["ID_SKUPINY"] = ID_SKUPINY;
				// A staged copy whose saved status was 2 promotes the row to monitored status 1;
				// the copy is removed either way.
				if (FindRowInTemp != null)
				{
					if (FindRowInTemp["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(FindRowInTemp["CELKOVY_STAV"]) == 2)
					{
						FindingRow["MONITOROVANY"] = 1;
						FindingRow["CELKOVY_STAV"] = 1;
                        FindingRow["CELKOVY_STAV_TEXT"] = "V pořádku";
                    }
					TempUctyFromSledovane.RemoveRow(FindRowInTemp);
				}
			}
			else if (FromAdis == 2)
			{
				// ID_ORIGINAL links the copy back to this row, while its DOWNLOAD_FROM is the
				// caller's source rather than the row's.
				DataRow OldRow = TempUctyFromSledovane.NewRow();
				OldRow["UNIQUE"] = String.Format("{0}_{1}_{2}_{3}_{4}", FindingRow["DIC"], ID_SKUPINY, FindingRow["UCET"], FindingRow["IBAN"], FindingRow["DOWNLOAD_FROM"]);
				OldRow["ID_ORIGINAL"] = FindingRow["ID"];
				OldRow["ID_COMPANY"] = FindingRow["ID_COMPANY"];
				OldRow["DIC"] = FindingRow["DIC"];
				OldRow["UCET"] = FindingRow["UCET"];
                OldRow["IBAN"] = FindingRow["IBAN"];
                OldRow["PREDCISLI"] = FindingRow["PREDCISLI"];
				OldRow["CISLO"] = FindingRow["CISLO"];
				OldRow["KODBANKY"] = FindingRow["KODBANKY"];
				OldRow["DATUMZVEREJNENI"] = FindingRow["DATUMZVEREJNENI"];
				OldRow["DATUMZVEREJNENIUKONCENI"] = FindingRow["DATUMZVEREJNENIUKONCENI"];
				OldRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
				OldRow["CELKOVY_STAV"] = FindingRow["CELKOVY_STAV"];
				OldRow["ID_SKUPINY"] = ID_SKUPINY;
				TempUctyFromSledovane.Rows.Add(OldRow);
			}
			else if (FromAdis == 3)
			{
				FindingRow.Delete();
			}
		}
		/// <summary>
		/// Handles a match that differs from NewRow. FromAdis 1 removes any staged copy, optionally
		/// inserts the new state, then retires the old row; 2 stages a copy; 3 deletes the row.
		/// CreateNew is false when a neighbouring row already holds the new state.
		/// </summary>
		private void MakeHistory(string UCET, string IBAN, DataRow FindingRow, DataRow NewRow, int ID_SKUPINY, Boolean fromXML, int FromAdis, Boolean CreateNew)
		{
			if (FromAdis == 1)
			{
				DataRow FindRowInTemp = null;
				if(TempUctyFromSledovane.Rows.Count > 0)
					FindRowInTemp = TempUctyFromSledovane.Rows.Find(String.Format("{0}_{1}_{2}_{3}_{4}", FindingRow["DIC"], ID_SKUPINY, FindingRow["UCET"], FindingRow["IBAN"], FindingRow["DOWNLOAD_FROM"]));
                if (FindRowInTemp != null)
                {
                    TempUctyFromSledovane.RemoveRow(FindRowInTemp);
                }
                if (CreateNew)
				{
					DataRow InsertingRow = this.Table.NewRow();
					InsertingRow["ID"] = this.LastID = this.LastID + 1;
					InsertingRow["ID_COMPANY"] = 0;
					InsertingRow["DIC"] = NewRow["DIC"];
					InsertingRow["UCET"] = UCET;
                    InsertingRow["IBAN"] = IBAN;
                    InsertingRow["PREDCISLI"] = NewRow["PREDCISLI"];
					InsertingRow["CISLO"] = NewRow["CISLO"];
					InsertingRow["KODBANKY"] = NewRow["KODBANKY"];
					InsertingRow["DATUMZVEREJNENI"] = NewRow["DATUMZVEREJNENI"];
					InsertingRow["DATUMZVEREJNENIUKONCENI"] = NewRow["DATUMZVEREJNENIUKONCENI"];
					InsertingRow["HISTORIE"] = 0;
					InsertingRow["HISTORIE_OD"] = DateTime.Now;
					InsertingRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
					InsertingRow["ID_SKUPINY"] = ID_SKUPINY;
					// The new row's status follows the old row's: statuses 1, 3 and 4 become
					// monitored status 1, or 4 when NewRow has an end date; statuses 2 and 0
					// become unmonitored 2, or 0 with an end date; a null or other status leaves
					// both unset. An old status 3 with a new end date gives 4.
					if (FindingRow["CELKOVY_STAV"] != DBNull.Value && (Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 1 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 3 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 4))
					{
						InsertingRow["MONITOROVANY"] = 1;
						InsertingRow["CELKOVY_STAV"] = 1;
						InsertingRow["CELKOVY_STAV_TEXT"] = "V pořádku";
						if (NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
						{
							InsertingRow["CELKOVY_STAV"] = 4;
							InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, sledovaný";
						}
					}
					else if (FindingRow["CELKOVY_STAV"] != DBNull.Value && (Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 2 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 0))
					{
						InsertingRow["MONITOROVANY"] = 0;
						InsertingRow["CELKOVY_STAV"] = 2;
						InsertingRow["CELKOVY_STAV_TEXT"] = "Nesledovaný";
						if (NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
						{
							InsertingRow["CELKOVY_STAV"] = 0;
							InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, nesledovaný";
						}
					}
					Table.Rows.Add(InsertingRow);
				}
				// Retiring comes after the insert because the insert reads FindingRow's status,
				// which a Deleted row no longer exposes. A row with status 3 is deleted outright;
				// any other is kept as history with HISTORIE 1 and HISTORIE_DO now.
				if (FindingRow["CELKOVY_STAV"] != DBNull.Value && FindingRow["CELKOVY_STAV"].ToString().Equals("3"))
				{
					FindingRow.Delete();
				}
				else
				{
					FindingRow["HISTORIE"] = 1;
					FindingRow["HISTORIE_DO"] = DateTime.Now;
				}
			}
			else if (FromAdis == 2)
			{
				DataRow OldRow = TempUctyFromSledovane.NewRow();
				OldRow["UNIQUE"] = String.Format("{0}_{1}_{2}_{3}_{4}", FindingRow["DIC"], ID_SKUPINY, FindingRow["UCET"], FindingRow["IBAN"], FindingRow["DOWNLOAD_FROM"]);
				OldRow["ID_ORIGINAL"] = FindingRow["ID"];
				OldRow["ID_COMPANY"] = FindingRow["ID_COMPANY"];
				OldRow["DIC"] = FindingRow["DIC"];
				OldRow["UCET"] = FindingRow["UCET"];
                OldRow["IBAN"] = FindingRow["IBAN"];
                OldRow["PREDCISLI"] = FindingRow["PREDCISLI"];
				OldRow["CISLO"] = FindingRow["CISLO"];
				OldRow["KODBANKY"] = FindingRow["KODBANKY"];
				OldRow["DATUMZVEREJNENI"] = FindingRow["DATUMZVEREJNENI"];
				OldRow["DATUMZVEREJNENIUKONCENI"] = FindingRow["DATUMZVEREJNENIUKONCENI"];
				OldRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
				OldRow["CELKOVY_STAV"] = FindingRow["CELKOVY_STAV"];
				OldRow["ID_SKUPINY"] = ID_SKUPINY;
				TempUctyFromSledovane.Rows.Add(OldRow);
			}
			else if (FromAdis == 3)
			{
				FindingRow.Delete();
			}
		}
		/// <summary>
		/// Inserts a new live row from NewRow. With Remove true, the default used from AddOrUpdate,
		/// it drops the staged copy for FindingRow's key and derives the status from FindingRow as
		/// MakeHistory does; with Remove false, used from Update, the staging table is untouched
		/// and the row gets monitored status 3, or 4 when NewRow has an end date.
		/// </summary>
		private void CreateNewAnotherService(string UCET, string IBAN, DataRow FindingRow, DataRow NewRow, int ID_SKUPINY, Boolean fromXML, Boolean Remove = true)
		{
			DataRow InsertingRow = this.Table.NewRow();
			InsertingRow["ID"] = this.LastID = this.LastID + 1;
			InsertingRow["ID_COMPANY"] = 0;
			InsertingRow["DIC"] = NewRow["DIC"];
			InsertingRow["UCET"] = UCET;
            InsertingRow["IBAN"] = IBAN;
            InsertingRow["PREDCISLI"] = NewRow["PREDCISLI"];
			InsertingRow["CISLO"] = NewRow["CISLO"];
			InsertingRow["KODBANKY"] = NewRow["KODBANKY"];
			InsertingRow["DATUMZVEREJNENI"] = NewRow["DATUMZVEREJNENI"];
			InsertingRow["DATUMZVEREJNENIUKONCENI"] = NewRow["DATUMZVEREJNENIUKONCENI"];
			InsertingRow["HISTORIE"] = 0;
			InsertingRow["HISTORIE_OD"] = DateTime.Now;
			InsertingRow["DOWNLOAD_FROM"] = fromXML ? 1 : 0;
			InsertingRow["ID_SKUPINY"] = ID_SKUPINY;

			if (Remove)
			{
				DataRow FindRowInTemp = null;
				if(TempUctyFromSledovane.Rows.Count > 0)
					FindRowInTemp = TempUctyFromSledovane.Rows.Find(String.Format("{0}_{1}_{2}_{3}_{4}", FindingRow["DIC"], ID_SKUPINY, FindingRow["UCET"], FindingRow["IBAN"], FindingRow["DOWNLOAD_FROM"]));
				if (FindRowInTemp != null)
				{
					TempUctyFromSledovane.RemoveRow(FindRowInTemp);
				}
				if (FindingRow["CELKOVY_STAV"] != DBNull.Value && (Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 1 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 3 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 4))
				{
					InsertingRow["MONITOROVANY"] = 1;
					InsertingRow["CELKOVY_STAV"] = 1;
					InsertingRow["CELKOVY_STAV_TEXT"] = "V pořádku";
					if (NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
					{
						InsertingRow["CELKOVY_STAV"] = 4;
						InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, sledovaný";
					}
				}
				else if (FindingRow["CELKOVY_STAV"] != DBNull.Value && (Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 2 || Convert.ToInt32(FindingRow["CELKOVY_STAV"]) == 0))
				{
					InsertingRow["MONITOROVANY"] = 0;
					InsertingRow["CELKOVY_STAV"] = 2;
					InsertingRow["CELKOVY_STAV_TEXT"] = "Nesledovaný";
					if (NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
					{
						InsertingRow["CELKOVY_STAV"] = 0;
						InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, nesledovaný";
					}
				}
			}
			else
			{
				InsertingRow["MONITOROVANY"] = 1;
				InsertingRow["CELKOVY_STAV"] = 3;
				InsertingRow["CELKOVY_STAV_TEXT"] = "Nezveřejněný, monitorovaný";
				if (NewRow["DATUMZVEREJNENIUKONCENI"] != DBNull.Value && NewRow["DATUMZVEREJNENIUKONCENI"].ToString().Length > 0)
				{
					InsertingRow["CELKOVY_STAV"] = 4;
					InsertingRow["CELKOVY_STAV_TEXT"] = "S ukončenou platností, sledovaný";
				}
			}
			Table.Rows.Add(InsertingRow);
        }
		/// <summary>
		/// Compares by position, not name: OldRow column i against NewRow column i-1 for i from 4
		/// to Columns.Count-10, so NewRow must have its columns one place earlier than UctyDPH.
		/// With the 18-column SELECT this covers PREDCISLI through DATUMZVEREJNENIUKONCENI; each
		/// added SELECT column widens the range by one. Dates are skipped only for FromAdis 2 and
		/// 3.
		/// </summary>
		private bool CompareRows(DataRow OldRow, DataRow NewRow, int FromAdis)
		{
			// DATUMZVEREJNENI = 7 ; DATUMZVEREJNENIUKONCENI = 8 - Nesmí být porovnáván
            for (int i = 4; i < OldRow.Table.Columns.Count - 9; i++)
				if ((FromAdis.Equals(2) || FromAdis.Equals(3)) && (i.Equals(7) || i.Equals(8)))
					continue;
				else if (!OldRow[i].Equals(NewRow[i - 1]))
					return false;
			return true;
		}
		/// <summary>
		/// Summarises the live accounts of one DIC and group into Row's CELKOVY_STAV_UCTY text and
		/// STAV_UCTY code. C1 counts monitored status 4 with an end date, C2 monitored status 4
		/// without one, C3 status 3, C4 status 2, C5 status 1; status 0 or null is counted nowhere,
		/// and no live rows gives code 0.
		/// </summary>
		public void SetSubjectStatus(String DIC, String SKUPINA, DataRow Row)
		{
            int C1 = 0, C2 = 0, C3 = 0, C4 = 0, C5 = 0;
            DataRow[] UctyDPH = Table.Find(String.Format("DIC = '{0}' AND ID_SKUPINY = '{1}' AND (HISTORIE = 0 OR HISTORIE IS NULL)", DIC, SKUPINA), "ID ASC");
            if (UctyDPH.Length == 0)
            {
                Row["CELKOVY_STAV_UCTY"] = "Žádné účty ke sledování";
                Row["STAV_UCTY"] = 0;
            }
            else
            {
                foreach (DataRow Ucet in UctyDPH)
                {
                    if (Ucet["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(Ucet["CELKOVY_STAV"]) == 4 && Ucet["MONITOROVANY"] != DBNull.Value && Convert.ToInt32(Ucet["MONITOROVANY"]) == 1 && Ucet["DATUMZVEREJNENIUKONCENI"] != DBNull.Value)
                        C1++;
                    else if (Ucet["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(Ucet["CELKOVY_STAV"]) == 4 && Ucet["MONITOROVANY"] != DBNull.Value && Convert.ToInt32(Ucet["MONITOROVANY"]) == 1)
                        C2++;
                    if (Ucet["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(Ucet["CELKOVY_STAV"]) == 1)
                        C5++;
                    if (Ucet["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(Ucet["CELKOVY_STAV"]) == 2)
                        C4++;
                    if (Ucet["CELKOVY_STAV"] != DBNull.Value && Convert.ToInt32(Ucet["CELKOVY_STAV"]) == 3)
                        C3++;
                }
                string TextCelkemSDPH = "";
                string TextCelkemURD = "";
                string TextCelkemNesledovanySDPH = "";
                string TextCelkemNezverejneno = "";
                string TextCelkemVPoradku = "";
                // Czech plural forms: a count of 1 takes the singular, 2 to 4 the second form,
                // anything else including 0 and 5 or more the genitive plural, so C5 of 5 gives "5
                // účtů v pořádku".
                if (C5 == 1) TextCelkemVPoradku = "účet v pořádku"; else { if (C5 == 2 || C5 == 3 || C5 == 4) TextCelkemVPoradku = "účty v pořádku"; else TextCelkemVPoradku = "účtů v pořádku"; }
                if (C2 == 1) TextCelkemSDPH = "neplatný účet"; else { if (C2 == 2 || C2 == 3 || C2 == 4) TextCelkemSDPH = "neplatné účty"; else TextCelkemSDPH = "neplatných účtů"; }
                if (C1 == 1) TextCelkemURD = "účet s ukončenou platností"; else { if (C1 == 2 || C1 == 3 || C1 == 4) TextCelkemURD = "účty s ukončenou platností"; else TextCelkemURD = "účtů s ukončenou platností"; }
                if (C4 == 1) TextCelkemNesledovanySDPH = "nemonitorovaný účet"; else { if (C4 == 2 || C4 == 3 || C4 == 4) TextCelkemNesledovanySDPH = "nemonitorované účty"; else TextCelkemNesledovanySDPH = "nemonitorovaných účtů"; }
                if (C3 == 1) TextCelkemNezverejneno = "nezveřejněný účet"; else { if (C3 == 2 || C3 == 3 || C3 == 4) TextCelkemNezverejneno = "nezveřejněné účty"; else TextCelkemNezverejneno = "nezveřejněných účtů"; }
                Common.StringBuilder Builder = new Common.StringBuilder(", ");
                bool StavNekdeNastal = false;
                // Problem parts go in a fixed order, unpublished, invalid, ended; only these three
                // set StavNekdeNastal.
                if (C3 > 0)
                {
                    Builder.AddString(String.Format("{0} {1}", C3, TextCelkemNezverejneno));
                    StavNekdeNastal = true;
                }
                if (C2 > 0)
                {
                    Builder.AddString(String.Format("{0} {1}", C2, TextCelkemSDPH));
                    StavNekdeNastal = true;
                }
                if (C1 > 0)
                {
                    Builder.AddString(String.Format("{0} {1}", C1, TextCelkemURD));
                    StavNekdeNastal = true;
                }
                // Added when no row is fine, invalid, ended or unpublished, that is when only
                // unmonitored or status-0 rows exist.
                if (C5 == 0 && C2 == 0 && C1 == 0 && C3 == 0)
                {
                    Builder.AddString(String.Format("Žádné účty ke sledování"));
                }
                if (C4 > 0)
                {
                    Builder.AddString(String.Format("{0} {1}", C4, TextCelkemNesledovanySDPH));
                }
                if (C5 > 0 && C2 == 0 && C1 == 0 && C3 == 0 && C4 == 0)
                {
                    Builder.AddString(String.Format("V pořádku"));
                }
                // With fine accounts present, their count goes after the problem parts when any
                // were added, otherwise first; C5 of 3 and C4 of 1 give the parts "3 účty v
                // pořádku" then "1 nemonitorovaný účet".
                if (C5 == 0)
                {
                    Row["CELKOVY_STAV_UCTY"] = Builder.BuildString();
                }
                else
                {
                    Common.StringBuilder Builder2 = new Common.StringBuilder(", ");
                    if (StavNekdeNastal)
                    {
                        Builder2.AddString(Builder.BuildString());
                        Builder2.AddString(String.Format("{0} {1}", C5, TextCelkemVPoradku));
                    }
                    else
                    {
                        Builder2.AddString(String.Format("{0} {1}", C5, TextCelkemVPoradku));
                        Builder2.AddString(Builder.BuildString());
                    }
                    Row["CELKOVY_STAV_UCTY"] = Builder2.BuildString();
                }
                // Code 1 means only fine accounts, 2 fine plus unmonitored, 3 any invalid, ended
                // or unpublished, 4 none of those and no fine ones; the example above gives 2.
                if (C5 > 0 && C2 == 0 && C1 == 0 && C3 == 0 && C4 == 0)
                    Row["STAV_UCTY"] = 1;
                else
                if (C5 > 0 && C2 == 0 && C1 == 0 && C3 == 0 && C4 > 0)
                    Row["STAV_UCTY"] = 2;
                else
                if (C5 >= 0 && (C2 > 0 || C1 > 0 || C3 > 0) && C4 >= 0)
                    Row["STAV_UCTY"] = 3;
                else
                if (C5 == 0 && C2 == 0 && C1 == 0 && C3 == 0 && C4 >= 0)
                    Row["STAV_UCTY"] = 4;
                else
                    Row["STAV_UCTY"] = 1;
            }
        }
		/// <summary>
		/// Live rows for one DIC and group, in no set order.
		/// </summary>
		public System.Data.DataRow[] Find(String DIC, String ID_SKUPINY)
		{
			System.Data.DataRow[] FindedRows = Table.Find(String.Format("DIC = '{0}' AND ID_SKUPINY = '{1}' AND (HISTORIE = 0 OR HISTORIE IS NULL)", DIC, ID_SKUPINY));
			return FindedRows;
		}
		/// <summary>
		/// The unboxing cast requires ID to be Int32 in the filled schema; MAX over an empty table
		/// returns DBNull, which gives 0.
		/// </summary>
		public int ComputeLastUserUcetID()
		{
			object LastIDUcet = Table.Compute("MAX(ID)", "");
			if (LastIDUcet != null && LastIDUcet != DBNull.Value)
			{
				return (int)LastIDUcet;
			}
			else
				return 0;
		}
		/// <summary>
		/// Saves Table. With lastUpdate true it first resolves each staged copy, looking up its
		/// source row by ID_ORIGINAL and skipping the copy when that row is gone. SameService is
		/// the DOWNLOAD_FROM value of the run and also serves as fromXML, with 1 meaning XML.
		/// </summary>
		public void Update(bool lastUpdate, int SameService)
		{
			if (lastUpdate == true)
			{
				foreach (DataRow item in TempUctyFromSledovane.Rows)
				{
					DataRow OldRow = Table.Rows.Find(item["ID_ORIGINAL"]);
					if (OldRow != null)
					{
						// Source row from the same source: unless its status is 3 it is closed as
						// history and a replacement is built from the copy with both dates
						// cleared, so the replacement gets monitored status 3. From the other
						// source, the row stays and a replacement is added unless the copy's saved
						// status is 3.
						if (OldRow["DOWNLOAD_FROM"] != DBNull.Value && Convert.ToInt32(OldRow["DOWNLOAD_FROM"]) == SameService)
						{
							if (!OldRow["CELKOVY_STAV"].ToString().Equals("3"))
							{
								OldRow["HISTORIE"] = 1;
								OldRow["HISTORIE_DO"] = DateTime.Now;
								item["DATUMZVEREJNENI"] = DBNull.Value;
								item["DATUMZVEREJNENIUKONCENI"] = DBNull.Value;
								// Remove false keeps CreateNewAnotherService away from
								// TempUctyFromSledovane, whose Rows are being enumerated here;
								// removing a row mid-loop would make the foreach throw.
								CreateNewAnotherService(item["UCET"].ToString(), item["IBAN"].ToString(), OldRow, item, Convert.ToInt32(item["ID_SKUPINY"]), SameService == 1 ? true : false, false);
							}
						}
						else
						{
							item["DATUMZVEREJNENI"] = DBNull.Value;
							item["DATUMZVEREJNENIUKONCENI"] = DBNull.Value;
							if (!item["CELKOVY_STAV"].ToString().Equals("3"))
								CreateNewAnotherService(item["UCET"].ToString(), item["IBAN"].ToString(), OldRow, item, Convert.ToInt32(item["ID_SKUPINY"]), SameService == 1 ? true : false, false);
						}
					}
				}
				// Staged copies are discarded after the pass, so the next run starts with an empty
				// staging table.
				TempUctyFromSledovane.Clear();
				TempUctyFromSledovane.Rebuild();
			}
			// The lock serialises this write with other code locking the same connection object;
			// Adapter.Update runs the commands for each changed row and by default accepts the
			// changes, so deleted rows leave Table.
			lock (MyConnection)
			{
				this.Adapter.Update(this.Table);
			}
			// Runs after the write, once accepted deletions have left Table.
			Table.Rebuild();		
		}
		/// <summary>
		/// Empties the in-memory table only: DataTable.Clear removes rows without marking them
		/// Deleted, so a later Update deletes nothing in the database, and LastID is not reset.
		/// </summary>
		public void Clear()
		{
            this.Table.Clear();
			Table.Rebuild();
		}
    }
}
