/*
 * Turns a profile DataRow into database access objects. Two builders fill the connection string of
 * an OLE DB or ODBC connection that the caller supplies, and five builders turn the profile's
 * column-mapping cells into SQL text. Every method is static and reads only its arguments, so no
 * state is shared and the calls can come in any order. The connection builders either copy a
 * free-form string from the profile or assemble one per provider from the address, user, password
 * and database cells. The command builders return a custom query when one is set; otherwise they
 * return a SELECT (or an INSERT for the export variants) over the mapped columns, or an empty
 * string when the table or key column is not mapped.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data.OleDb;
using Common;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Holds no fields and every member is static, so no instance is ever needed.
    /// </summary>
    class ConnectToDatabase
    {
        /// <summary>
        /// Integer codes compared with the PRIPOJENI_TYP_SERVERU cell after Convert.ToInt32. The
        /// cast does not validate, so a stored number outside 0–6 matches no case in the switches
        /// below.
        /// </summary>
        public enum DbType : int
        {
            /// <summary>
            /// NotSet has no case in either connection switch. A profile with type 0 and an empty
            /// custom string therefore leaves the connection string as it was on entry.
            /// </summary>
            NotSet = 0,
            MicrosoftSQL = 1,
            MicrosoftAccess = 2,
            MySql = 3,
            OracleDatabase = 4,
            PostgreSQL = 5,
            /// <summary>
            /// Jiny is the one code that forces the custom PRIPOJENI_VLASTNI string to be used,
            /// even when that string is empty.
            /// </summary>
            Jiny = 6,
        }

        /**
         * Vytvoreni pripojeni k databazi
         * 
         * @param profile Detaily o pripojeni
         * @return OleDbConnection Pripojeni s retezcem pro OLEDB
         */
        public static OleDbConnection createConnectionOleDb(OleDbConnection connection, DataRow profile)
        {
            // The custom string is used when the type cell is DBNull, when PRIPOJENI_VLASTNI is
            // non-empty, or when the type is Jiny. Only a set type with an empty custom string
            // reaches the generated branch. A DBNull type makes the left operand true, so
            // Convert.ToInt32 never sees a null here. Example: type 1 with custom "" gives false
            // || false, so the SQLOLEDB string is built; type 1 with non-empty custom text gives
            // true and that text is copied.
            if (!(profile["PRIPOJENI_TYP_SERVERU"] != DBNull.Value && profile["PRIPOJENI_VLASTNI"].ToString().Length <= 0) || Convert.ToInt32(profile["PRIPOJENI_TYP_SERVERU"]) == (int)DbType.Jiny)
            {
                // Copied as is. DBNull converts to an empty string through ToString, so a DBNull
                // type with no custom text leaves an empty connection string.
                connection.ConnectionString = profile["PRIPOJENI_VLASTNI"].ToString();
            }
            else
            {
                // Each cell goes through ToString, so a DBNull cell becomes an empty value for its
                // key rather than dropping the key.
                string server = profile["PRIPOJENI_ADRESA"].ToString();
                string user = profile["PRIPOJENI_UZIV_JMENO"].ToString();
                string password = profile["PRIPOJENI_HESLO"].ToString();
                string database = profile["PRIPOJENI_DATABAZE"].ToString();

                // Reaching this branch guarantees the type cell is not DBNull, but a non-numeric
                // value would still make Convert.ToInt32 throw.
                switch ((DbType)Convert.ToInt32(profile["PRIPOJENI_TYP_SERVERU"]))
                {
                    case DbType.MicrosoftSQL:
                        // Example: server "srv", database "db", user "u", password "p" gives
                        // Provider=SQLOLEDB;Data Source=srv;Initial Catalog=db;User
                        // ID=u;Password=p.
                        connection.ConnectionString = "Provider=SQLOLEDB;Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                        break;
                    case DbType.MicrosoftAccess:
                        connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                        break;
                    case DbType.MySql:
                        connection.ConnectionString = "Provider=MySqlProv;Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                        break;
                    case DbType.OracleDatabase:
                        // The Oracle string has no Initial Catalog, so the database cell is read
                        // but not used for this provider; the server value alone names the target.
                        connection.ConnectionString = "Provider=OraOLEDB.Oracle;Data Source=" + server + ";User ID=" + user + ";Password=" + password;
                        break;
                    case DbType.PostgreSQL:
                        connection.ConnectionString = "Provider=PostgreSQL OLE DB Provider;Data Source=" + server + ";Initial Catalog=" + database + ";User ID=" + user + ";Password=" + password;
                        break;
                }
            }
            // Returns the same object that was passed in, now with its ConnectionString set, so
            // callers may ignore the return value or chain on it.
            return connection;
        }

        /**
         * Vytvoreni pripojeni k databazi
         * 
         * @param profile Detaily o pripojeni
         * @return OdbcConnection Pripojeni s retezcem pro ODBC
         */
        public static OdbcConnection createConnectionOdbc(OdbcConnection connection, DataRow profile)
        {
            // Same selection rule as the OLE DB builder. Custom text is used for a DBNull type,
            // non-empty custom text or type Jiny; generated text is used only for a set type with
            // empty custom text.
            if (!(profile["PRIPOJENI_TYP_SERVERU"] != DBNull.Value && profile["PRIPOJENI_VLASTNI"].ToString().Length <= 0) || Convert.ToInt32(profile["PRIPOJENI_TYP_SERVERU"]) == (int)DbType.Jiny)
            {
                connection.ConnectionString = profile["PRIPOJENI_VLASTNI"].ToString();
            }
            else
            {
                string server = profile["PRIPOJENI_ADRESA"].ToString();
                string user = profile["PRIPOJENI_UZIV_JMENO"].ToString();
                string password = profile["PRIPOJENI_HESLO"].ToString();
                string database = profile["PRIPOJENI_DATABAZE"].ToString();

                // Each case names a specific ODBC driver in braces. That driver has to be
                // installed for the connection to open.
                switch ((DbType)Convert.ToInt32(profile["PRIPOJENI_TYP_SERVERU"]))
                {
                    case DbType.MicrosoftSQL:
                        connection.ConnectionString = "Driver={SQL Server Native Client 10.0};Server=" 
                            + server + ";Database=" + database + ";Uid=" + user + ";Pwd=" + password;
                        break;
                    case DbType.MicrosoftAccess:
                        // For Access the address cell becomes the Dbq file path and the database
                        // cell is ignored. Exclusive=1 is always appended.
                        connection.ConnectionString = "Driver={Microsoft Access Driver (*.mdb, *.accdb)};Dbq=" 
                            + server + ";Exclusive=1;Uid=" + user + ";Pwd=" + password;
                        break;
                    case DbType.MySql:
                        // MySQL uses User/Password keys instead of Uid/Pwd, and adds Option=3 and
                        // a trailing semicolon.
                        connection.ConnectionString = "Driver={MySQL ODBC 3.51 Driver};Server=" + server + ";Database="
                        + database + ";User=" + user + ";Password=" + password + ";Option=3;";
                        break;
                    case DbType.OracleDatabase:
                        // Oracle passes the address as CONNECTSTRING. As in the OLE DB builder,
                        // the database cell is not used.
                        connection.ConnectionString = "Driver={Microsoft ODBC for Oracle};CONNECTSTRING=" 
                            + server + ";uid=" + user + ";pwd=" + password;
                        break;
                    case DbType.PostgreSQL:
                        // The port is fixed at 5432, so a server on another port can only be
                        // reached through the custom string path.
                        connection.ConnectionString = "Driver={PostgreSQL};Server=" + server + ";Port=5432;Database=" 
                            + database + ";Uid=" + user + ";Pwd=" + password + "";
                        break;
                }
            }
            // Returns the caller's connection object. An unmatched type leaves its previous
            // ConnectionString untouched.
            return connection;
        }

        /**
         * Vytvoreni retezce s fieldy tabulky
         * 
         * @param profile            Detaily o sloupcich tabulky
         * @param DPH                Platce DPH
         * @param isExtended         Rozsireny profil
         * @return string            Seznam sloupcu
         */
        public static string createCommand(DataRow profile, Boolean DPH, Boolean isExtended)
        {
            // Builds a SELECT whose columns are aliased to fixed names (IC, NAZEV and so on), so
            // results can be read by alias whatever the source column names are. DPH chooses
            // between two field sets: with DPH the DIC and account columns are read; without it,
            // the optional personal-data columns are read when the schema has them. Every column
            // read directly through the indexer must exist in the profile's table, because DataRow
            // throws ArgumentException for an unknown name.
            string table = profile["DOTAZ_TABULKA"].ToString();
            string columnICO = profile["DOTAZ_SLOUPEC_IC"].ToString();
            // Stays empty when DPH is false, so no DIC alias is emitted in that mode.
            string columnDIC = "";
            if(DPH)
                columnDIC = profile["DOTAZ_SLOUPEC_DIC"].ToString();
            string columnName = profile["DOTAZ_SLOUPEC_NAZEV"].ToString();
            string columnAddress = profile["DOTAZ_SLOUPEC_ADRESA"].ToString();
            string columnSystem = profile["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            string columnNote = profile["DOTAZ_SLOUPEC_POZNAMKA"].ToString();

            //Pouze DPH
            string columnAccount = "";
            // These four stay empty without DPH, so their AS clauses below are skipped in that
            // mode.
            string columnPrePrefix = "";
            string columnNumber = "";
            string columnBankCode = "";
            if (DPH)
            {
                columnAccount = profile["DOTAZ_SLOUPEC_UCET"].ToString();
                columnPrePrefix = profile["DOTAZ_SLOUPEC_PREDCISLI"].ToString();
                columnNumber = profile["DOTAZ_SLOUPEC_CISLO"].ToString();
                columnBankCode = profile["DOTAZ_SLOUPEC_KODBANKY"].ToString();
            }

            // Rozsireni
            string columnBirthID = "";
            string columnSurname = "";
            string columnForename = "";
            string columnBirthDate = "";

            // Personal-data columns are read only without DPH, and only when the profile's table
            // schema contains them. A table lacking those columns still works and leaves the
            // fields empty.
            if (!DPH)
            {
                if(profile.Table.Columns.Contains("DOTAZ_SLOUPEC_RC"))
                    columnBirthID = profile["DOTAZ_SLOUPEC_RC"].ToString();

                if (profile.Table.Columns.Contains("DOTAZ_SLOUPEC_PRIJMENI"))
                    columnSurname = profile["DOTAZ_SLOUPEC_PRIJMENI"].ToString();

                if (profile.Table.Columns.Contains("DOTAZ_SLOUPEC_JMENO"))
                    columnForename = profile["DOTAZ_SLOUPEC_JMENO"].ToString();

                if (profile.Table.Columns.Contains("DOTAZ_SLOUPEC_DATUMNAROZENI"))
                    columnBirthDate = profile["DOTAZ_SLOUPEC_DATUMNAROZENI"].ToString();
            }

            // A non-empty custom query takes precedence over every column mapping and the table
            // name below.
            string custom = profile["DOTAZ_VLASTNI"].ToString();

            //Dalsi poznamky
            List<string> notices = new List<string>();
            // Extra note columns come from a JSON array of strings in DALSI_POZNAMKY, deserialized
            // with JsonHelper. An absent column or empty cell leaves the list empty, so no NOTE_n
            // aliases are produced.
            if (profile.Table.Columns.Contains("DALSI_POZNAMKY") && profile["DALSI_POZNAMKY"].ToString().Length > 0)
            {
                notices = JsonHelper.JsonDeserialize<List<string>>(profile["DALSI_POZNAMKY"].ToString());
            }

            // Gates the generated query; stays false unless the key mapping for the chosen mode is
            // present.
            Boolean useExtendedProfile = false;
            if (!DPH)
            {
                //U PO prazdneho dotazu bez RozsireniProfile
                if ((!isExtended && columnICO.Length > 0))
                {
                    // Without DPH and without the extended profile, the IC column alone enables
                    // the query.
                    useExtendedProfile = true;
                }

                //U PO s RozsireniProfile
                if ((isExtended && (columnICO.Length > 0 || columnBirthID.Length > 0 || columnName.Length > 0 || columnSurname.Length > 0 || columnForename.Length > 0)))
                {
                    // Without DPH but with the extended profile, any one of the IC, birth-number
                    // (RC), name, surname or forename columns enables it. With DPH, only a mapped
                    // DIC column enables it and isExtended is not consulted.
                    useExtendedProfile = true;
                }
            }

            //U FO nebo PO s DIC
            if (DPH && columnDIC.Length > 0)
                useExtendedProfile = true;


            //Vlastni Dotaz
            if (custom.Length > 0)
            {
                // Returned verbatim, even when the table name is empty or no key column is mapped.
                return custom;
            }
            //Standard Dotaz
            else if (table.Length > 0 & useExtendedProfile)
            {
                // The builder is given ", " at construction. Each AddString call below hands it
                // one "column AS alias" fragment in the order of these if-blocks, and BuildString
                // supplies the text placed after SELECT.
                StringBuilder columns = new StringBuilder(", ");

                if (columnICO.Length > 0)
                    columns.AddString(columnICO + " AS IC");

                if (columnDIC.Length > 0)
                    columns.AddString(columnDIC + " AS DIC");

                if (columnName.Length > 0)
                    columns.AddString(columnName + " AS NAZEV");

                if (columnAddress.Length > 0)
                    columns.AddString(columnAddress + " AS ADRESA");

                if (columnSystem.Length > 0)
                    columns.AddString(columnSystem + " AS USERSYS");

                if (columnNote.Length > 0)
                    columns.AddString(columnNote + " AS POZNAMKA");

                //---------    Pouze DPH   ---------
                if (columnAccount.Length > 0)
                    columns.AddString(columnAccount + " AS UCET");

                if (columnPrePrefix.Length > 0)
                    columns.AddString(columnPrePrefix + " AS PREDCISLI");

                if (columnNumber.Length > 0)
                    columns.AddString(columnNumber + " AS CISLO");

                if (columnBankCode.Length > 0)
                    columns.AddString(columnBankCode + " AS KODBANKY");

                //---------    Rozsireni   ---------
                if (columnBirthID.Length > 0)
                    columns.AddString(columnBirthID + " AS RC");

                if (columnSurname.Length > 0)
                    columns.AddString(columnSurname + " AS PRIJMENI");

                if (columnForename.Length > 0)
                    columns.AddString(columnForename + " AS JMENO");

                if (columnBirthDate.Length > 0)
                    columns.AddString(columnBirthDate + " AS DATUMNAROZENI");

                // Notes are aliased by position: a list ["A","B"] adds "A AS NOTE_0" and "B AS
                // NOTE_1". Reordering the JSON array therefore renames the result columns.
                for (int i = 0; i < notices.Count; i++)
                {
                    columns.AddString(notices[i] + " AS NOTE_" + i.ToString());
                }


                // Example: DPH false, isExtended false, table "FIRMY", IC column "ICO", name
                // column "NAZ", everything else empty. The fragments "ICO AS IC" and "NAZ AS
                // NAZEV" go to the builder, and the text becomes SELECT, the built list, then FROM
                // FIRMY.
                return String.Format("SELECT {0} FROM {1}", columns.BuildString(), table);
            }
            else
            {
                // An empty string means no query: either the table name is empty or no key column
                // enabled the generated form.
                return "";
            }
        }

        /**
         * Vytvoreni retezce s fieldy tabulky
         * 
         * @param profile            Detaily o sloupcich tabulky
         * @param insert             True -> Insert, False -> Select
         * @return string            Seznam sloupcu
         */
        public static string createCommandExport(DataRow profile, Boolean insert)
        {
            // Export variant keyed by the IC column. It yields either a SELECT of the mapped
            // columns or an INSERT whose values are quoted tokens of the form '%column%'. All
            // sixteen column cells, plus the table and custom cells, are read unconditionally, so
            // the profile's table must define every one of them. Unlike createCommand, no AS
            // aliases are added, so result columns keep the profile's names.
            string table = profile["DOTAZ_TABULKA"].ToString();

            string columnID = profile["DOTAZ_SLOUPEC_ID"].ToString();
            string columnSpisZnacka = profile["DOTAZ_SLOUPEC_SPIS_ZNACKA"].ToString();
            string columnICO = profile["DOTAZ_SLOUPEC_IC"].ToString();
            string columnRC = profile["DOTAZ_SLOUPEC_RC"].ToString();
            string columnName = profile["DOTAZ_SLOUPEC_NAZEV"].ToString();
            string columnAddress = profile["DOTAZ_SLOUPEC_ADRESA"].ToString();
            string columnSystem = profile["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            string columnNote = profile["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
            string columnDatum = profile["DOTAZ_SLOUPEC_DATUM_A_CAS"].ToString();
            string columnTypUdalosti = profile["DOTAZ_SLOUPEC_TYP_UDALOSTI"].ToString();
            string columnPopisUdalosti = profile["DOTAZ_SLOUPEC_POPIS_UDALOSTI"].ToString();
            string columnPdfDocument = profile["DOTAZ_SLOUPEC_PDF_DOKUMENT"].ToString();
            string columnOdilV = profile["DOTAZ_SLOUPEC_ODDIL"].ToString();
            string columnPoradiV = profile["DOTAZ_SLOUPEC_PORADI_V_ODDILU"].ToString();
            string columnDatumPrM = profile["DOTAZ_SLOUPEC_DATUM_PR_MOCI"].ToString();
            string columnStavR = profile["DOTAZ_SLOUPEC_STAV_RIZENI"].ToString();

            string custom = profile["DOTAZ_VLASTNI"].ToString();

            // Only the IC column enables the generated statement; the other fifteen mappings are
            // optional.
            Boolean useExtendedProfile = false;

            //U nahravaneho ICO
            if (columnICO.Length > 0)
                useExtendedProfile = true;

            //Vlastni Dotaz

            if (custom.Length > 0)
            {
                // With a custom query, an insert request returns it verbatim while a select
                // request returns an empty string. Custom text is therefore only ever used as the
                // insert statement.
                if (insert)
                {
                    return custom;
                }
                else
                {
                    return "";
                }
            }
            //Standard Dotaz
            else if (table.Length > 0  & useExtendedProfile)
            {
                // The two builders are filled in lockstep: every mapped column adds one entry to
                // each, so the column list and value list keep equal length and matching
                // positions.
                StringBuilder columns = new StringBuilder(", ");
                StringBuilder values = new StringBuilder(", ");

                if (columnID.Length > 0)
                {
                    columns.AddString(columnID);
                    // The value is the column's own name wrapped as '%name%' in single quotes, not
                    // data; for a column "IC" the fragment is '%IC%'.
                    values.AddString("'%" + columnID + "%'");
                }

                if (columnSpisZnacka.Length > 0)
                {
                    columns.AddString(columnSpisZnacka);
                    values.AddString("'%" + columnSpisZnacka + "%'");
                }

                if (columnICO.Length > 0)
                {
                    columns.AddString(columnICO);
                    values.AddString("'%" + columnICO + "%'");
                }

                if (columnRC.Length > 0)
                {
                    columns.AddString(columnRC);
                    values.AddString("'%" + columnRC + "%'");
                }

                if (columnName.Length > 0)
                {
                    columns.AddString(columnName);
                    values.AddString("'%" + columnName + "%'");
                }

                if (columnAddress.Length > 0)
                {
                    columns.AddString(columnAddress);
                    values.AddString("'%" + columnAddress + "%'");
                }

                if (columnSystem.Length > 0)
                {
                    columns.AddString(columnSystem);
                    values.AddString("'%" + columnSystem + "%'");
                }

                if (columnNote.Length > 0)
                {
                    columns.AddString(columnNote);
                    values.AddString("'%" + columnNote + "%'");
                }


                if (columnDatum.Length > 0)
                {
                    columns.AddString(columnDatum);
                    values.AddString("'%" + columnDatum + "%'");
                }

                if (columnTypUdalosti.Length > 0)
                {
                    columns.AddString(columnTypUdalosti);
                    values.AddString("'%" + columnTypUdalosti + "%'");
                }

                if (columnPopisUdalosti.Length > 0)
                {
                    columns.AddString(columnPopisUdalosti);
                    values.AddString("'%" + columnPopisUdalosti + "%'");
                }

                if (columnPdfDocument.Length > 0)
                {
                    columns.AddString(columnPdfDocument);
                    values.AddString("'%" + columnPdfDocument + "%'");
                }

                if (columnOdilV.Length > 0)
                {
                    columns.AddString(columnOdilV);
                    values.AddString("'%" + columnOdilV + "%'");
                }

                if (columnPoradiV.Length > 0)
                {
                    columns.AddString(columnPoradiV);
                    values.AddString("'%" + columnPoradiV + "%'");
                }

                if (columnDatumPrM.Length > 0)
                {
                    columns.AddString(columnDatumPrM);
                    values.AddString("'%" + columnDatumPrM + "%'");
                }

                if (columnStavR.Length > 0)
                {
                    columns.AddString(columnStavR);
                    values.AddString("'%" + columnStavR + "%'");
                }

                // Example: table "T", ID column "ID", IC column "IC". The column fragments ID and
                // IC and the value fragments '%ID%' and '%IC%' feed INSERT INTO T (...) VALUES
                // (...), while the SELECT form uses only the column fragments.
                if (!insert)
                {
                    return String.Format("SELECT {0} FROM {1}", columns.BuildString(), table);
                }
                else
                {
                    // Column and value lists come from separate builders. Removing a mapping from
                    // only one of them would misalign the INSERT positions.
                    return String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, columns.BuildString(), values.BuildString());
                }
                    
            }
            else
            {
                // Empty when the table name or the IC mapping is missing and no custom query
                // exists.
                return "";
            }
        }

        /**
         * Vytvoreni retezce s fieldy tabulky
         * 
         * @param profile               Detaily o sloupcich tabulky
         * @param insert                True -> Insert, False -> Select
         * @return string               Seznam sloupcu
         */
        public static string createCommandExportDPH(DataRow profile, Boolean insert)
        {
            // Same SELECT/INSERT scheme as the IC-keyed export, but keyed by the DIC column. Its
            // twelve column cells are read unconditionally and must all exist in the profile's
            // table.
            string table = profile["DOTAZ_TABULKA"].ToString();

            string columnID = profile["DOTAZ_SLOUPEC_ID"].ToString();
            string columnDIC = profile["DOTAZ_SLOUPEC_DIC"].ToString();
            string columnName = profile["DOTAZ_SLOUPEC_NAZEV"].ToString();
            string columnCelkovyStav = profile["DOTAZ_SLOUPEC_CELKOVY_STAV"].ToString();
            string columnAddress = profile["DOTAZ_SLOUPEC_ADRESA"].ToString();
            string columnSystem = profile["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            string columnNote = profile["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
            string columnPlatceDPH = profile["DOTAZ_SLOUPEC_PLATCE_DPH"].ToString();
            string columnNesplolehlivyPlatce = profile["DOTAZ_SLOUPEC_NESPOLEHLIVY_PLATCE"].ToString();
            string columnDatumZverejneni = profile["DOTAZ_SLOUPEC_DATUM_ZVEREJNENI"].ToString();
            string columnTypOsoby = profile["DOTAZ_SLOUPEC_TYP_OSOBY"].ToString();
            string columnLastUpdate = profile["DOTAZ_SLOUPEC_POSL_AKTUALIZACE"].ToString();

            string custom = profile["DOTAZ_VLASTNI"].ToString();

            // The DIC column is the only enabling mapping here; an IC mapping plays no part in
            // this method.
            Boolean useExtendedProfile = false;
            if(columnDIC.Length > 0)
                useExtendedProfile = true;


            //Vlastni Dotaz

            if (custom.Length > 0)
            {
                // As in the other exports, a custom query serves only the insert form, and a
                // select request with custom text returns empty.
                if (insert)
                {
                    return custom;
                }
                else
                {
                    return "";
                }
            }
            //Standard Dotaz
            else if (table.Length > 0 & useExtendedProfile)
            {
                // Columns and values are appended in pairs in this fixed order, so the INSERT
                // lists line up position by position.
                StringBuilder columns = new StringBuilder(", ");
                StringBuilder values = new StringBuilder(", ");

                if (columnID.Length > 0)
                {
                    columns.AddString(columnID);
                    // Each value token is the column name in the '%name%' form; for an ID column
                    // "ID" it is '%ID%'.
                    values.AddString("'%" + columnID + "%'");
                }

                if (columnDIC.Length > 0)
                {
                    columns.AddString(columnDIC);
                    values.AddString("'%" + columnDIC + "%'");
                }

                if (columnName.Length > 0)
                {
                    columns.AddString(columnName);
                    values.AddString("'%" + columnName + "%'");
                }

                if (columnCelkovyStav.Length > 0)
                {
                    columns.AddString(columnCelkovyStav);
                    values.AddString("'%" + columnCelkovyStav + "%'");
                }
                
                if (columnAddress.Length > 0)
                {
                    columns.AddString(columnAddress);
                    values.AddString("'%" + columnAddress + "%'");
                }

                if (columnSystem.Length > 0)
                {
                    columns.AddString(columnSystem);
                    values.AddString("'%" + columnSystem + "%'");
                }

                if (columnNote.Length > 0)
                {
                    columns.AddString(columnNote);
                    values.AddString("'%" + columnNote + "%'");
                }

                if (columnPlatceDPH.Length > 0)
                {
                    columns.AddString(columnPlatceDPH);
                    values.AddString("'%" + columnPlatceDPH + "%'");
                }

                if (columnNesplolehlivyPlatce.Length > 0)
                {
                    columns.AddString(columnNesplolehlivyPlatce);
                    values.AddString("'%" + columnNesplolehlivyPlatce + "%'");
                }

                if (columnDatumZverejneni.Length > 0)
                {
                    columns.AddString(columnDatumZverejneni);
                    values.AddString("'%" + columnDatumZverejneni + "%'");
                }

                if (columnTypOsoby.Length > 0)
                {
                    columns.AddString(columnTypOsoby);
                    values.AddString("'%" + columnTypOsoby + "%'");
                }

                if (columnLastUpdate.Length > 0)
                {
                    columns.AddString(columnLastUpdate);
                    values.AddString("'%" + columnLastUpdate + "%'");
                }

                // Both forms share the same column order; only INSERT uses the value builder.
                if (!insert)
                {
                    return String.Format("SELECT {0} FROM {1}", columns.BuildString(), table);
                }
                else
                {
                    return String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, columns.BuildString(), values.BuildString());
                }
                    
            }
            else
            {
                // Empty when the table name or the DIC mapping is missing and no custom query
                // exists.
                return "";
            }
        }

        /**
         * Vytvoreni retezce s fieldy tabulky
         * 
         * @param profile         Detaily o sloupcich tabulky
         * @param insert          True -> Insert, False -> Select
         * @return string         Seznam sloupcu
         */
        public static string createCommandExportUctyDPH(DataRow profile, Boolean insert)
        {
            // Variant keyed by DIC with account-related mappings; its nine column cells must all
            // exist in the profile's table. Its keys DOTAZ_SLOUPEC_DATUMZVEREJNENI and
            // DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI have no underscore, unlike the
            // DATUM_ZVEREJNENI key read by createCommandExportDPH. The two profile tables
            // therefore need differently named columns.
            string table = profile["DOTAZ_TABULKA"].ToString();

            string columnID = profile["DOTAZ_SLOUPEC_ID"].ToString();
            string columnDIC = profile["DOTAZ_SLOUPEC_DIC"].ToString();
            string columnUcet = profile["DOTAZ_SLOUPEC_UCET"].ToString();
            string columnPrefix = profile["DOTAZ_SLOUPEC_PREDCISLI"].ToString();
            string columnCislo = profile["DOTAZ_SLOUPEC_CISLO"].ToString();
            string columnKodBanky = profile["DOTAZ_SLOUPEC_KODBANKY"].ToString();
            string columnDatumZverejneni = profile["DOTAZ_SLOUPEC_DATUMZVEREJNENI"].ToString();
            string columnDatumZverejneniUkonceni = profile["DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"].ToString();
            string columnLastUpdate = profile["DOTAZ_SLOUPEC_POSL_AKTUALIZACE"].ToString();

            string custom = profile["DOTAZ_VLASTNI"].ToString();

            Boolean useExtendedProfile = false;
            // A mapped DIC column is required for the generated statement; all account columns are
            // optional.
            if (columnDIC.Length > 0)useExtendedProfile = true;


            //Vlastni Dotaz

            if (custom.Length > 0)
            {
                // Custom text is returned only for the insert request; a select request with
                // custom text yields an empty string.
                if (insert)
                {
                    return custom;
                }
                else
                {
                    return "";
                }
            }
            //Standard Dotaz
            else if (table.Length > 0 & useExtendedProfile)
            {
                // Same paired builders: each mapped column contributes one column entry and one
                // '%name%' value entry at the same position.
                StringBuilder columns = new StringBuilder(", ");
                StringBuilder values = new StringBuilder(", ");

                if (columnID.Length > 0)
                {
                    columns.AddString(columnID);
                    values.AddString("'%" + columnID + "%'");
                }

                if (columnDIC.Length > 0)
                {
                    columns.AddString(columnDIC);
                    values.AddString("'%" + columnDIC + "%'");
                }

                if (columnUcet.Length > 0)
                {
                    columns.AddString(columnUcet);
                    values.AddString("'%" + columnUcet + "%'");
                }

                if (columnPrefix.Length > 0)
                {
                    columns.AddString(columnPrefix);
                    values.AddString("'%" + columnPrefix + "%'");
                }

                if (columnCislo.Length > 0)
                {
                    columns.AddString(columnCislo);
                    values.AddString("'%" + columnCislo + "%'");
                }

                if (columnKodBanky.Length > 0)
                {
                    columns.AddString(columnKodBanky);
                    values.AddString("'%" + columnKodBanky + "%'");
                }

                if (columnDatumZverejneni.Length > 0)
                {
                    columns.AddString(columnDatumZverejneni);
                    values.AddString("'%" + columnDatumZverejneni + "%'");
                }

                if (columnDatumZverejneniUkonceni.Length > 0)
                {
                    columns.AddString(columnDatumZverejneniUkonceni);
                    values.AddString("'%" + columnDatumZverejneniUkonceni + "%'");
                }

                if (columnLastUpdate.Length > 0)
                {
                    columns.AddString(columnLastUpdate);
                    values.AddString("'%" + columnLastUpdate + "%'");
                }

                // Example: table "U", DIC column "D", account column "A". The column fragments D
                // and A and the value fragments '%D%' and '%A%' give INSERT INTO U (...) VALUES
                // (...), while SELECT uses just D and A.
                if (!insert)
                {
                    return String.Format("SELECT {0} FROM {1}", columns.BuildString(), table);
                }
                else
                {
                    return String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, columns.BuildString(), values.BuildString());
                }
            }
            else
            {
                // Empty when the table name or the DIC mapping is missing and no custom query
                // exists.
                return "";
            }
        }


        /**
         * Vytvoreni retezce s fieldy tabulky
         * 
         * @param profile               Detaily o sloupcich tabulky
         * @param insert                True -> Insert, False -> Select
         * @return string               Seznam sloupcu
         */
        public static string createCommandExportZP(DataRow profile, Boolean insert)
        {
            // Variant keyed by IC, like createCommandExport, but with eight column mappings
            // including DLUH and TYP. All eight must exist in the profile's table, because each is
            // read through the indexer without a schema check.
            string table = profile["DOTAZ_TABULKA"].ToString();

            string columnID = profile["DOTAZ_SLOUPEC_ID"].ToString();
            string columnICO = profile["DOTAZ_SLOUPEC_IC"].ToString();
            string columnName = profile["DOTAZ_SLOUPEC_NAZEV"].ToString();
            string columnAddress = profile["DOTAZ_SLOUPEC_ADRESA"].ToString();
            string columnSystem = profile["DOTAZ_SLOUPEC_SYSTEM"].ToString();
            string columnNote = profile["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
            string columnDluh = profile["DOTAZ_SLOUPEC_DLUH"].ToString();
            string columnTyp = profile["DOTAZ_SLOUPEC_TYP"].ToString();

            string custom = profile["DOTAZ_VLASTNI"].ToString();

            // Only a mapped IC column enables the generated statement; the other seven mappings
            // are optional.
            Boolean useExtendedProfile = false;

            //U nahravaneho ICO
            if (columnICO.Length > 0)
                useExtendedProfile = true;

            //Vlastni Dotaz

            if (custom.Length > 0)
            {
                // A custom query is used only for insert; a select request with custom text yields
                // an empty string.
                if (insert)
                {
                    return custom;
                }
                else
                {
                    return "";
                }
            }
            //Standard Dotaz
            else if (table.Length > 0 & useExtendedProfile)
            {
                // Paired builders take one entry each per mapped column, keeping column and value
                // positions aligned for the INSERT.
                StringBuilder columns = new StringBuilder(", ");
                StringBuilder values = new StringBuilder(", ");

                if (columnID.Length > 0)
                {
                    columns.AddString(columnID);
                    values.AddString("'%" + columnID + "%'");
                }

                if (columnICO.Length > 0)
                {
                    columns.AddString(columnICO);
                    values.AddString("'%" + columnICO + "%'");
                }

                if (columnName.Length > 0)
                {
                    columns.AddString(columnName);
                    values.AddString("'%" + columnName + "%'");
                }

                if (columnAddress.Length > 0)
                {
                    columns.AddString(columnAddress);
                    values.AddString("'%" + columnAddress + "%'");
                }

                if (columnSystem.Length > 0)
                {
                    columns.AddString(columnSystem);
                    values.AddString("'%" + columnSystem + "%'");
                }

                if (columnNote.Length > 0)
                {
                    columns.AddString(columnNote);
                    values.AddString("'%" + columnNote + "%'");
                }

                if (columnDluh.Length > 0)
                {
                    columns.AddString(columnDluh);
                    values.AddString("'%" + columnDluh + "%'");
                }

                if (columnTyp.Length > 0)
                {
                    columns.AddString(columnTyp);
                    values.AddString("'%" + columnTyp + "%'");
                }

                // Returns a SELECT of the column list, or an INSERT with '%name%' tokens; no
                // aliases are applied in either form.
                if (!insert)
                {
                    return String.Format("SELECT {0} FROM {1}", columns.BuildString(), table);
                }
                else
                {
                    return String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, columns.BuildString(), values.BuildString());
                }

            }
            else
            {
                // Empty when the table name or the IC mapping is missing and no custom query
                // exists.
                return "";
            }
        }
    }
}
