/*
 * Keeps the whole Subjekty table in memory and writes changes back to the database through OleDb.
 * The application type decides the source database, whether the RC column is included, and which
 * column is the primary key used by Rows.Find. Callers stage rows with the two AddOrUpdate
 * overloads and with Delete, which renames and marks a row instead of removing it. They then call
 * Update, which clamps out-of-range dates and writes Added and Modified rows. The ROWID and AI
 * counters are seeded in the constructor from the loaded data; they number new rows and the TEMPID
 * of rows changed by the DataRow overload and by Delete.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using Monitoring.Databases.DataSubjekty;
using System.Text.RegularExpressions;
using System.Globalization;
using Common;

namespace Monitoring.DatabasesIR
{
    internal class AdapterSubjekty
    {
        /// <summary>
        /// Every read advances the counter first, so after seeding with 41 the next read gives 42
        /// and the one after 43; reads are never repeatable.
        /// </summary>
        private int AutoIncrement
        {
            get { AI++; return AI; }
            set { AI = value; }
        }

        OleDbDataAdapter Adapter = null;
        public DataTable Table = null;
        /// <summary>
        /// Set, together with PrimaryKeyError, when the chosen column cannot become the primary
        /// key, for instance because loaded rows hold duplicate or null values in it. The
        /// constructor then returns before preparing commands or seeding counters, so callers
        /// should check PrimaryKeyError before using the instance.
        /// </summary>
        public Exception PrimaryKeyException = null;
        int AI = 0;
        /// <summary>
        /// Highest ROWID handed out so far; new rows from the DataRow overload of AddOrUpdate take
        /// the next value.
        /// </summary>
        int ROWID = 0;
        public bool PrimaryKeyError = false;

        public AdapterSubjekty()
        {
            // CompanyData reads from Subjekty.Path and leaves out RC; every other type reads from
            // PathFull including RC, and the insert and update commands follow the same split.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                Adapter = new OleDbDataAdapter("SELECT ROWID, UNIKATNIIDENTIFIKATOR, ID, SPISZNACKA, DRUHSTAVRIZENI, CAS, IC, DIC, DRUHROLEVRIZENI, IDOSOBY, DRUHOSOBY, DRUHSPRAVCE, OSOBA, NAZEVOSOBY, DRUHPRAVNIFORMA, JMENO, TITULPRED, TITULZA, DATUMNAROZENI, IDADRESY, DRUHADRESY, DATUMPOBYTOD, DATUMPOBYTDO, ADRESA, MESTO, ULICE, CISLOPOPISNE, PSC, OKRES, ZEME, TELEFON, FAX, CASZAPISU, TEMPID, STATE FROM Subjekty", OledbConnectionClass.Connect(Monitoring.Databases.DataSubjekty.Subjekty.Path, Monitoring.Databases.DataSubjekty.Subjekty.Password));
            else
                Adapter = new OleDbDataAdapter("SELECT ROWID, UNIKATNIIDENTIFIKATOR, ID, SPISZNACKA, DRUHSTAVRIZENI, CAS, IC, RC, DIC, DRUHROLEVRIZENI, IDOSOBY, DRUHOSOBY, DRUHSPRAVCE, OSOBA, NAZEVOSOBY, DRUHPRAVNIFORMA, JMENO, TITULPRED, TITULZA, DATUMNAROZENI, IDADRESY, DRUHADRESY, DATUMPOBYTOD, DATUMPOBYTDO, ADRESA, MESTO, ULICE, CISLOPOPISNE, PSC, OKRES, ZEME, TELEFON, FAX, CASZAPISU, TEMPID, STATE FROM Subjekty", OledbConnectionClass.Connect(Monitoring.Databases.DataSubjekty.Subjekty.PathFull, Monitoring.Databases.DataSubjekty.Subjekty.Password));
            Table = new DataTable();
            Adapter.Fill(Table);
            Table.TableName = "Subjekty";
            // In CompanyData mode rows are keyed by ROWID, otherwise by the identifier built in
            // GetUI; any value passed to Rows.Find must belong to the chosen column.
            DataColumn[] pk = new DataColumn[1];
            if(AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                pk[0] = Table.Columns["ROWID"];
            } 
            else
            {
                pk[0] = Table.Columns["UNIKATNIIDENTIFIKATOR"];
            }
            try
            {
                Table.PrimaryKey = pk;
            }
            catch (Exception e)
            {
                PrimaryKeyException = e;
                PrimaryKeyError = true;
                return;
            }
            prepareInsertCommand();
            prepareUpdateCommand();
            // Seeding is skipped for an empty table, so numbering starts at ROWID 1 and TEMPID 1.
            if (Table.Rows.Count > 0)
            {
                ROWID = Convert.ToInt32(Table.Compute("MAX(ROWID)", ""));
                object num = Table.Compute("MAX(TEMPID)", "");
                // When TEMPID is null in every row, Compute returns DBNull and the counter stays
                // at 0.
                if (num != null && num != DBNull.Value)
                {
                    AutoIncrement = Convert.ToInt32(num);
                }
            }
        }

        /// <summary>
        /// The column list must match the INSERT column order one for one, since OleDb binds ?
        /// markers by position; each parameter reads its value from the same-named column of an
        /// added row.
        /// </summary>
        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            string[] colsUpdate = null;
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                Adapter.InsertCommand.CommandText = "INSERT INTO Subjekty (ROWID, UNIKATNIIDENTIFIKATOR, ID, SPISZNACKA, DRUHSTAVRIZENI, CAS, IC, DIC, DRUHROLEVRIZENI, IDOSOBY, DRUHOSOBY, DRUHSPRAVCE, OSOBA, NAZEVOSOBY, DRUHPRAVNIFORMA, JMENO, TITULPRED, TITULZA, DATUMNAROZENI, IDADRESY, DRUHADRESY, DATUMPOBYTOD, DATUMPOBYTDO, ADRESA, MESTO, ULICE, CISLOPOPISNE, PSC, OKRES, ZEME, TELEFON, FAX, CASZAPISU, TEMPID, STATE) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                Adapter.InsertCommand.Parameters.Clear();
                colsUpdate = new string[] { "ROWID", "UNIKATNIIDENTIFIKATOR", "ID", "SPISZNACKA", "DRUHSTAVRIZENI", "CAS", "IC", "DIC", "DRUHROLEVRIZENI", "IDOSOBY", "DRUHOSOBY", "DRUHSPRAVCE", "OSOBA", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "DATUMNAROZENI", "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "ADRESA", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX", "CASZAPISU", "TEMPID", "STATE" };
            } else
            {
                Adapter.InsertCommand.CommandText = "INSERT INTO Subjekty (ROWID, UNIKATNIIDENTIFIKATOR, ID, SPISZNACKA, DRUHSTAVRIZENI, CAS, IC, RC, DIC, DRUHROLEVRIZENI, IDOSOBY, DRUHOSOBY, DRUHSPRAVCE, OSOBA, NAZEVOSOBY, DRUHPRAVNIFORMA, JMENO, TITULPRED, TITULZA, DATUMNAROZENI, IDADRESY, DRUHADRESY, DATUMPOBYTOD, DATUMPOBYTDO, ADRESA, MESTO, ULICE, CISLOPOPISNE, PSC, OKRES, ZEME, TELEFON, FAX, CASZAPISU, TEMPID, STATE) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                Adapter.InsertCommand.Parameters.Clear();
                colsUpdate = new string[] { "ROWID", "UNIKATNIIDENTIFIKATOR", "ID", "SPISZNACKA", "DRUHSTAVRIZENI", "CAS", "IC", "RC", "DIC", "DRUHROLEVRIZENI", "IDOSOBY", "DRUHOSOBY", "DRUHSPRAVCE", "OSOBA", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "DATUMNAROZENI", "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "ADRESA", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX", "CASZAPISU", "TEMPID", "STATE" };
            }
            for (int i = 0; i < colsUpdate.Length; i++)
            {
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[colsUpdate[i]].DataType), Table.Columns[colsUpdate[i]].MaxLength, colsUpdate[i]);
            }
        }

        /// <summary>
        /// Parameters follow the SET order and end with ROWID for the WHERE clause, so rows are
        /// located by ROWID in both modes and UNIKATNIIDENTIFIKATOR can be rewritten, as
        /// DeleteSubject does.
        /// </summary>
        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();
            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;
            string[] colsUpdate = null;
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                Adapter.UpdateCommand.CommandText = "UPDATE Subjekty SET IDOSOBY = ?, ID = ?, SPISZNACKA = ?, DRUHSTAVRIZENI = ?, CAS = ?, IC = ?, DIC = ?, DRUHROLEVRIZENI = ?, DRUHOSOBY = ?, DRUHSPRAVCE = ?, OSOBA = ?, NAZEVOSOBY = ?, DRUHPRAVNIFORMA = ?, JMENO = ?, TITULPRED = ?, TITULZA = ?, DATUMNAROZENI = ?, IDADRESY = ?, DRUHADRESY = ?, DATUMPOBYTOD = ?, DATUMPOBYTDO = ?, ADRESA = ?, MESTO = ?, ULICE = ?, CISLOPOPISNE = ?, PSC = ?, OKRES = ?, ZEME = ?, TELEFON = ?, FAX = ?, CASZAPISU = ?, TEMPID = ?, STATE = ?, UNIKATNIIDENTIFIKATOR = ? WHERE ROWID = ?";
                Adapter.UpdateCommand.Parameters.Clear();
                colsUpdate = new string[] { "IDOSOBY", "ID", "SPISZNACKA", "DRUHSTAVRIZENI", "CAS", "IC", "DIC", "DRUHROLEVRIZENI", "DRUHOSOBY", "DRUHSPRAVCE", "OSOBA", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "DATUMNAROZENI", "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "ADRESA", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX", "CASZAPISU", "TEMPID", "STATE", "UNIKATNIIDENTIFIKATOR", "ROWID" };
            } else
            {
                Adapter.UpdateCommand.CommandText = "UPDATE Subjekty SET IDOSOBY = ?, ID = ?, SPISZNACKA = ?, DRUHSTAVRIZENI = ?, CAS = ?, IC = ?, RC = ?, DIC = ?, DRUHROLEVRIZENI = ?, DRUHOSOBY = ?, DRUHSPRAVCE = ?, OSOBA = ?, NAZEVOSOBY = ?, DRUHPRAVNIFORMA = ?, JMENO = ?, TITULPRED = ?, TITULZA = ?, DATUMNAROZENI = ?, IDADRESY = ?, DRUHADRESY = ?, DATUMPOBYTOD = ?, DATUMPOBYTDO = ?, ADRESA = ?, MESTO = ?, ULICE = ?, CISLOPOPISNE = ?, PSC = ?, OKRES = ?, ZEME = ?, TELEFON = ?, FAX = ?, CASZAPISU = ?, TEMPID = ?, STATE = ?, UNIKATNIIDENTIFIKATOR = ? WHERE ROWID = ?";
                Adapter.UpdateCommand.Parameters.Clear();
                colsUpdate = new string[] { "IDOSOBY", "ID", "SPISZNACKA", "DRUHSTAVRIZENI", "CAS", "IC", "RC", "DIC", "DRUHROLEVRIZENI", "DRUHOSOBY", "DRUHSPRAVCE", "OSOBA", "NAZEVOSOBY", "DRUHPRAVNIFORMA", "JMENO", "TITULPRED", "TITULZA", "DATUMNAROZENI", "IDADRESY", "DRUHADRESY", "DATUMPOBYTOD", "DATUMPOBYTDO", "ADRESA", "MESTO", "ULICE", "CISLOPOPISNE", "PSC", "OKRES", "ZEME", "TELEFON", "FAX", "CASZAPISU", "TEMPID", "STATE", "UNIKATNIIDENTIFIKATOR", "ROWID" };
            }
            for (int i = 0; i < colsUpdate.Length; i++)
            {
                Adapter.UpdateCommand.Parameters.Add("p" + i.ToString(), OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[colsUpdate[i]].DataType), Table.Columns[colsUpdate[i]].MaxLength, colsUpdate[i]);
            }
        }



        /// <summary>
        /// Looks the row up by the subject's ROWID value, which matches the key only in CompanyData
        /// mode. A null value leaves a column as it was, an empty string stores DBNull, and any
        /// other string is converted to the column type by the DataRow; MESTO given as an empty
        /// string is cleared, while null keeps it.
        /// </summary>
        public void AddOrUpdate(ClassSubjekt Subjekt)
        {
            DataRow dr = Table.Rows.Find(Subjekt.Value[ClassSubjekt.PolozkaEnum.ROWID]);
            bool NewRow = false;
            if (dr == null)
            {
                dr = Table.NewRow();
                NewRow = true;
            }
            foreach (DataColumn dc in dr.Table.Columns)
            {
                string value = Subjekt.Value[dc.ColumnName];
                if (value != null)
                {
                    if (value.Length > 0)
                    {
                        dr[dc] = value;
                    } else
                    {
                        dr[dc] = DBNull.Value;
                    }
                }
            }
            // A new row joins the table only after all columns are filled, so its key is already
            // set when Rows.Add checks it.
            if (NewRow)
            {
                Table.Rows.Add(dr);
            }
        }

        public void AddOrUpdate(DataRow Result, DataRow Poznamka)
        {
            // The identifier combines Poznamka's IDOSOBY with Result's SPISZNACKA, so the same
            // person under two SPISZNACKA values gives two rows.
            string uniqueIdentifier = GetUniqueIdentifier(Poznamka["IDOSOBY"].ToString(), Result["SPISZNACKA"].ToString());
            DataRow dr = Table.Rows.Find(uniqueIdentifier);
            bool NewRow = false;
            if (dr == null)
            {
                dr = Table.NewRow();
                NewRow = true;
                // A new row takes the next ROWID after the highest seen; with a loaded maximum of
                // 500 the first new row gets 501.
                ROWID += 1;
                dr["ROWID"] = ROWID;
                dr["UNIKATNIIDENTIFIKATOR"] = uniqueIdentifier;
            }
            dr["ID"] = Result["ID"].ToString();
            dr["SPISZNACKA"] = Result["SPISZNACKA"].ToString();
            dr["CAS"] = Result["CAS"].ToString();
            // Every Result column with a same-named table column is then copied as is, replacing
            // the text just set for ID, SPISZNACKA and CAS with the raw values.
            foreach (DataColumn dc in Result.Table.Columns)
            {
                if (dr.Table.Columns.Contains(dc.ColumnName))
                {
                    dr[dc.ColumnName] = Result[dc];
                }
            }

            // Poznamka is applied after Result, so its non-empty values win and its empty values
            // leave the Result value in place. Date and Int32 columns are converted from the
            // source value; other columns are copied, with special handling for the name columns,
            // RC and IC.
            foreach (DataColumn dc in Poznamka.Table.Columns)
            {
                if (dr.Table.Columns.Contains(dc.ColumnName))
                {
                    if (Poznamka[dc.ColumnName].ToString().Length > 0)
                    {
                        if (dr.Table.Columns[dc.ColumnName].DataType == typeof(DateTime) && Poznamka[dc].ToString().Length > 0)
                        {
                            dr[dc.ColumnName] = Convert.ToDateTime(Poznamka[dc]);
                        }
                        else if (dr.Table.Columns[dc.ColumnName].DataType == typeof(Int32) && Poznamka[dc].ToString().Length > 0)
                        {
                            dr[dc.ColumnName] = Convert.ToInt32(Poznamka[dc]);
                        }
                        else
                        {
                            // OSOBA is built from the two name columns in Poznamka's column order:
                            // NAZEVOSOBY A then JMENO B gives A B, while JMENO first and
                            // NAZEVOSOBY after leaves only A.
                            if (dc.ColumnName.Equals("NAZEVOSOBY"))
                            {
                                dr["OSOBA"] = Poznamka[dc].ToString();
                                dr[dc.ColumnName] = Poznamka[dc];
                            }else if (dc.ColumnName.Equals("JMENO"))
                            {
                                dr["OSOBA"] = dr["OSOBA"]?.ToString() + " " + Poznamka[dc].ToString();
                                dr[dc.ColumnName] = Poznamka[dc];
                            } else if (dc.ColumnName.Equals("RC"))
                            {
                                dr[dc.ColumnName] = BusinessLogic.ValidateRC(Poznamka[dc].ToString());
                            }
                            else if (dc.ColumnName.Equals("IC"))
                            {
                                dr[dc.ColumnName] = BusinessLogic.ValidateIC(Poznamka[dc].ToString());
                            }
                            else
                            {
                                dr[dc.ColumnName] = Poznamka[dc];
                            }
                        }
                        // Poznamka must have an IC column, since this comparison reads it after
                        // every non-empty Poznamka value.
                        if (!dr["IC"].ToString().Equals(Poznamka["IC"]))
                        {
                            dr["IC"] = Poznamka["IC"].ToString();
                        }
                    }
                }
            }
            // Each call stamps the row with a fresh TEMPID and marks it ACTIVE, whether the row
            // was new or found.
            dr["TEMPID"] = AutoIncrement;
            dr["STATE"] = "ACTIVE";
            if (NewRow)
            {
                Table.Rows.Add(dr);
            }
        }

        /// <summary>
        /// The row stays in the table and only its identifier is renamed, which frees the original
        /// identifier; a later AddOrUpdate for the same person and SPISZNACKA therefore creates a
        /// new row with a new ROWID.
        /// </summary>
        private void DeleteSubject(int ID, string IDOSOBY, string SPISZNACKA)
        {
            string uniqueIdentifier = GetUniqueIdentifier(IDOSOBY, SPISZNACKA);
            DataRow dr = Table.Rows.Find(uniqueIdentifier);
            if (dr != null)
            {
                // The column lookup falls back to a case-insensitive match, so idOsoby reads
                // IDOSOBY, and the comparison ignores letter case.
                if (dr["idOsoby"].ToString().ToLower() == IDOSOBY.ToLower())
                {
                    int additionalID = 0;
                    // Finds the first free suffix: if identifier -- SMAZANO1 already exists from
                    // an earlier deletion, the row becomes identifier -- SMAZANO2.
                    while (true)
                    {
                        additionalID += 1;
                        DataRow exist = Table.Rows.Find(uniqueIdentifier + " -- SMAZANO" + additionalID.ToString());
                        if (exist == null)
                        {
                            break;
                        }
                    }
                    dr["UNIKATNIIDENTIFIKATOR"] = (uniqueIdentifier + " -- SMAZANO" + additionalID.ToString());
                    // The row keeps its ROWID, so Update writes these changes as an UPDATE located
                    // by ROWID.
                    dr["ID"] = ID;
                    dr["STATE"] = "DELETED";
                    dr["TEMPID"] = AutoIncrement;
                }
            }
        }

        public void Delete(int ID, string IDOSOBY, string SPISZNACKA)
        {
            DeleteSubject(ID, IDOSOBY, SPISZNACKA);
        }

        /// <summary>
        /// Date values before year 1900 or after the start of 2100, such as DateTime.MinValue, are
        /// replaced with DBNull first; this also marks an unchanged row as modified, so it is
        /// written too. The adapter then inserts Added rows and updates Modified ones.
        /// </summary>
        public void Update()
        {
            foreach (DataRow dr in Table.Rows)
            {
                foreach (DataColumn dc in Table.Columns)
                {
                    if (dc.DataType == typeof(DateTime))
                    {
                        DateTime? d = null;
                        if (dr[dc] != null && dr[dc] != System.DBNull.Value)
                        {
                            d = (DateTime)dr[dc];
                            if (d < new DateTime(1900, 1, 1, 0, 0, 0) || d > new DateTime(2100, 1, 1, 0, 0, 0))
                            {
                                dr[dc] = System.DBNull.Value;
                            }
                        }
                    }
                }
            }
            Adapter.Update(Table);
        }


        /// <summary>
        /// The instance cannot be used after this, since Table and Adapter are null; GC.Collect
        /// forces a collection right after releasing them.
        /// </summary>
        public void Close()
        {
            Table.Dispose();
            Table = null;
            Adapter.Dispose();
            Adapter = null;
            GC.Collect();
        }

        /// <summary>
        /// Public entry to GetUI; the same identifier is used for lookups in AddOrUpdate and
        /// DeleteSubject.
        /// </summary>
        public string GetUniqueIdentifier(string IDOSOBY, string SPISZNACKA)
        {
            return GetUI(IDOSOBY, SPISZNACKA);
        }

        /// <summary>
        /// Removes accents by decomposing to FormD and dropping nonspacing marks, then deletes
        /// every character outside ASCII letters and digits; SPISZNACKA is kept as given. IDOSOBY
        /// Ab-č 1 with SPISZNACKA SZ gives SZ -- Abc1.
        /// </summary>
        private string GetUI (string IDOSOBY, string SPISZNACKA)
        {
            string IDO = IDOSOBY;
            var normalizedString = IDO.Normalize(NormalizationForm.FormD);
            var stringChars = normalizedString.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray();
            IDO = new string(stringChars);
            IDO = new Regex("[^a-zA-Z0-9]").Replace(IDO, "");
            return SPISZNACKA + " -- " + IDO;
        }
    }
}
