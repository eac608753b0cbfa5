/*
 * Creates, links, unlinks and compacts Jet database files through COM libraries. ADOX builds
 * catalogs and table links, and JRO compacts files, with DAO as a fallback. Linking and unlinking
 * borrow the target file's connection from AdodbConnections, so they share the pooled connection
 * for that path. Table presence is decided by MdbDatabaseClass.ContainsTable. Create reports
 * failure through an MdbResult, while the link and compact methods let exceptions propagate.
 * Compact replaces the file on disk through a backup and restores it if the swap fails partway.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using MdbDatabase;
using System.IO;
using JRO;
using DAO;
using System.Windows.Forms;
using ADOX;


    public class MdbDatabaseManager
    {

        public static bool Exists(string path)
        {
            // File.Exists returns false rather than throwing for a null, empty or malformed path.
            if (File.Exists(path))
                return true;
            else
                return false;
        }


        public static MdbResult Create(MdbObjectType.MdbDatabaseClass DatabaseValue)
        {
            MdbResult mdbResult = new MdbResult();
            ADOX.CatalogClass catalog = new ADOX.CatalogClass();
            try
            {
                // The password clause is always appended, even when Password is empty. On success
                // the catalog's connection is closed right after creation.
                catalog.Create("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DatabaseValue.Path + ";Jet OLEDB:Database Password=" + DatabaseValue.Password + ";");
                ((ADODB._Connection)((ADODB.Connection)catalog.ActiveConnection)).Close();
                mdbResult.State = CommandTypes.CommandStateEnum.Success;
            }
            catch (Exception ex)
            {
                mdbResult.State = CommandTypes.CommandStateEnum.Error;
                mdbResult.Exception = ex;
            }


            // This runs on both success and failure. On success the connection is already closed,
            // and CloseAdoxConnection swallows the error from closing again or from a null
            // connection.
            CloseAdoxConnection(catalog.ActiveConnection);
            catalog = null;

            return mdbResult;
        }

        /// <summary>
        /// Metoda linkuje tabulky z FromDatabase.FromTable --> ToDatabase.FromTable
        /// </summary>
        /// <param name="FromDatabase">Výchozí databáze</param>
        /// <param name="FromTable">Tabulky z vychozi databaze</param>
        /// <param name="ToDatabase">Cilova databaze</param>
        public static void LinkTable(MdbObjectType.MdbDatabaseClass FromDatabase, string FromTable, MdbObjectType.MdbDatabaseClass ToDatabase)
        {
            LinkTable(FromDatabase, FromTable, ToDatabase, FromTable);
        }
        /// <summary>
        /// Metoda linkuje tabulky z FromDatabase.FromTable --> ToDatabase.ToTable
        /// </summary>
        /// <param name="FromDatabase">Výchozí databáze</param>
        /// <param name="FromTable">Tabulky z vychozi databaze</param>
        /// <param name="ToDatabase">Cilova databaze</param>
        /// <param name="ToTable">Nazev tabulky v cilove databazi</param>
        public static void LinkTable(MdbObjectType.MdbDatabaseClass FromDatabase, string FromTable, MdbObjectType.MdbDatabaseClass ToDatabase, string ToTable)
        {
            ADOX.Catalog catalog = null;

            // A new link is created when the target lacks ToTable. When both tables exist, the
            // existing table is updated. When the source lacks FromTable, nothing is changed.
            if (!ToDatabase.ContainsTable(ToTable) && FromDatabase.ContainsTable(FromTable))
            {
                catalog = new CatalogClass();
                // The connection comes from the shared AdodbConnections pool and is not closed
                // here, so it stays open for later callers.
                catalog.ActiveConnection = AdodbConnections.Connect(ToDatabase.Path, ToDatabase.Password);
                ADOX.Table table = new ADOX.TableClass();
                // ADOX exposes the provider-specific Jet properties below only after ParentCatalog
                // is set, so this assignment must come before them.
                table.ParentCatalog = catalog;
                table.Name = ToTable;

                table.Properties["Jet OLEDB:Create Link"].Value = true;
                table.Properties["Jet OLEDB:Link Datasource"].Value = FromDatabase.Path;

                if (FromDatabase.Password.Length > 0)
                    table.Properties["Jet OLEDB:Link Provider String"].Value = "MS Access;Pwd=" + FromDatabase.Password;

                table.Properties["Jet OLEDB:Remote Table Name"].Value = FromTable;

                // Appending writes the link into the target file. Any provider error raised here
                // is not caught and reaches the caller.
                catalog.Tables.Append(table);

            }
            else
            {

                if (ToDatabase.ContainsTable(ToTable) && FromDatabase.ContainsTable(FromTable))
                {
                    catalog = new CatalogClass();
                    catalog.ActiveConnection = AdodbConnections.Connect(ToDatabase.Path, ToDatabase.Password);
                    ADOX.Table table = catalog.Tables[ToTable];

                    // Each property below is written only when it differs, so a link that already
                    // matches is left untouched.
                    if (!(bool)table.Properties["Jet OLEDB:Create Link"].Value)
                    {
                        table.Properties["Jet OLEDB:Create Link"].Value = true;
                    }

                    // The password is rewritten only when the existing link already has a provider
                    // string and the source has a password. A link created without one keeps none.
                    if (table.Properties["Jet OLEDB:Link Provider String"].Value.ToString().Length > 0 && FromDatabase.Password.Length > 0)
                    {
                        table.Properties["Jet OLEDB:Link Provider String"].Value = "MS Access;Pwd=" + FromDatabase.Password;
                    }

                    // The comparison ignores case, so a path that differs only in letter case is
                    // not rewritten.
                    if (!table.Properties["Jet OLEDB:Link Datasource"].Value.ToString().Equals(FromDatabase.Path, StringComparison.InvariantCultureIgnoreCase))
                    {
                        table.Properties["Jet OLEDB:Link Datasource"].Value = FromDatabase.Path;
                    }


                    if (!table.Properties["Jet OLEDB:Remote Table Name"].Value.ToString().Equals(FromTable, StringComparison.InvariantCultureIgnoreCase))
                    {
                        table.Properties["Jet OLEDB:Remote Table Name"].Value = FromTable;
                    }


                }


            }

        }


        public static void UnLinkTable(MdbObjectType.MdbDatabaseClass FromDatabase, string FromTable)
        {
            ADOX.Catalog catalog = null;
            // Deletes whatever table in FromDatabase has this name, whether or not it is a link.
            if (FromDatabase.ContainsTable(FromTable))
            {
                catalog = new CatalogClass();
                catalog.ActiveConnection = AdodbConnections.Connect(FromDatabase.Path, FromDatabase.Password);

                catalog.Tables.Delete(FromTable);

            }
            // This closes the pooled AdodbConnections entry itself. The entry stays in that list,
            // and Connect reopens it on its next use. Errors from Close propagate, because the
            // finally block is empty.
            if (catalog != null)
            {
                try
                {
                    ((ADODB._Connection)((ADODB.Connection)(catalog.ActiveConnection))).Close();
                }
                finally
                {
                }
            }

            catalog = null;

        }

        /// <summary>
        /// The argument is cast to an ADODB connection. A null value is skipped, and any failure,
        /// including a wrong type or an already closed connection, is swallowed.
        /// </summary>
        public static void CloseAdoxConnection(object ActiveConnection)
        {
            try
            {
                if (ActiveConnection != null)
                {
                    ((ADODB._Connection)((ADODB.Connection)(ActiveConnection))).Close();
                }
            }
            catch (Exception ex)
            {
            }

        }

        public static class Table
        {
            /// <summary>
            /// Returns Ok for any arguments, without reading the table or the path.
            /// </summary>
            public static StateEnum Exists(MdbObjectType.MdbTableClass TableObject, string Path)
            {
                return StateEnum.Ok;
            }
        }

        public enum StateEnum
        {
            Ok, Update, NotExists
        }

        /// <summary>
        /// Metoda kompaktuje DB
        /// </summary>
        /// <param name="path"></param>
        public static void Compact(string path)
        {

            // The last four characters are stripped, as for an ".mdb" extension: "C:\db\data.mdb"
            // gives "C:\db\data.temp.repair" and "C:\db\data.repairbak". A path shorter than four
            // characters throws here, before the try.
            string pathTemp = path.Substring(0, path.Length - 4) + ".temp.repair";
            string pathBak = path.Substring(0, path.Length - 4) + ".repairbak";

            bool tempRenamed = false;
            try
            {
                // Leftovers from an earlier failed run are deleted so that the compact target and
                // the backup name are free.
                if (File.Exists(pathTemp))
                    File.Delete(pathTemp);

                if (File.Exists(pathBak))
                    File.Delete(pathBak);

                bool coolCompress = false;
                Exception CoolEx = null;
                try
                {
                    // JRO is tried first. coolCompress becomes true only when JRO fails, and
                    // CoolEx keeps that first error.
                    string[] db = new string[] { "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Jet OLEDB:Engine Type=4", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pathTemp + ";Jet OLEDB:Engine Type=4" };
                    JetEngineClass jro = new JetEngineClass();
                    jro.CompactDatabase(db[0], db[1]);
                    jro = null;
                }
                catch (Exception ex)
                {
                    coolCompress = true;
                    CoolEx = ex;
                }
                if (coolCompress)
                {
                    try
                    {
                        // If the DAO fallback also fails, the JRO error is rethrown rather than
                        // the DAO one, and the outer catch deletes any partial temp file.
                        DBEngineClass dbe = new DBEngineClass();
                        dbe.CompactDatabase(path, pathTemp);
                    }
                    catch (Exception ex)
                    {
                        //nejde neco, padame.
                        throw CoolEx;
                    }
                }

                // The swap moves the original to the backup, moves the compacted copy into place,
                // then deletes the backup. tempRenamed stays true from the first move until the
                // backup is gone.
                File.Move(path, pathBak);
                tempRenamed = true;
                File.Move(pathTemp, path);
                File.Delete(pathBak);
                tempRenamed = false;

                GC.Collect();

            }
            catch (Exception ex)
            {
                // When the swap fails after the original was moved, anything at path is deleted
                // and the backup is restored. For example, if deleting the backup fails, the
                // compacted file is discarded and the original returns.
                if (tempRenamed)
                {
                    if (File.Exists(path))
                        File.Delete(path);

                    File.Move(pathBak, path);
                }

                // The temp file is deleted on every failure before the error is rethrown.
                if (File.Exists(pathTemp))
                    File.Delete(pathTemp);

                throw ex;
            }
        }
    }
