/*
 * Maps each logical database or data file to its full path under the shared application-data
 * folders. LoadPaths fills the static TableOfPaths with NAME/VALUE rows, and GetPath returns the
 * VALUE of the row whose NAME equals a PathType member name, ignoring case. The per-database
 * classes call GetPath from their static field initializers, so the first such call fills the
 * table.
 */
using System.Data;
using MdbDatabase;
using MdbObjectType;

namespace Monitoring.Databases
{
    internal class DatabasePath
    {
        /// <summary>
        /// Two text columns: NAME holds a PathType member name and VALUE holds the full path. It is
        /// shared by every caller.
        /// </summary>
        public static DataTable TableOfPaths = new DataTable();
        private static bool Loaded = false;
        #region Load Items
        /// <summary>
        /// Repeat calls add nothing because of the column and row checks. The lock keeps two
        /// concurrent loaders from both finding an empty table and adding every row twice.
        /// </summary>
        public static void LoadPaths()
        {
            lock (TableOfPaths)
            {
                // Columns are added only to an empty schema, since adding "NAME" a second time
                // would throw a DuplicateNameException.
                if (TableOfPaths.Columns.Count == 0)
                {
                    TableOfPaths.Columns.Add("NAME");
                    TableOfPaths.Columns.Add("VALUE");
                }

                // Any existing row counts as a loaded table. Row order does not matter because
                // GetPath matches by name.
                if (TableOfPaths.Rows.Count == 0)
                {
                    TableOfPaths.Rows.Add(new object[] { "SledovaneSubjekty", ApplicationFolders.CommonApplicationData.UserData + @"\SledovaneSubjekty.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "Subjekty", ApplicationFolders.CommonApplicationData.ApplicationData + @"\DATASUBJECTS.dat" });
                    TableOfPaths.Rows.Add(new object[] { "SubjektyFull", ApplicationFolders.CommonApplicationData.ApplicationDataFull + @"\DATASUBJECTS.dat" });
                    TableOfPaths.Rows.Add(new object[] { "DataZP", ApplicationFolders.CommonApplicationData.ApplicationDataZP + @"\DataZP.dat" });
                    TableOfPaths.Rows.Add(new object[] { "Config", ApplicationFolders.CommonApplicationData.UserData + @"\Config.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "MessagesForUser", ApplicationFolders.CommonApplicationData.UserData + @"\MessagesForUser.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "Vysledky", ApplicationFolders.CommonApplicationData.UserData + @"\Vysledky.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "Uctovani", ApplicationFolders.CommonApplicationData.UserData + @"\Uctovani.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "Ukoly", ApplicationFolders.CommonApplicationData.UserData + @"\Ukoly.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "Filtry", ApplicationFolders.CommonApplicationData.UserData + @"\Filtry.mdb" });
                    // NAME matches the enum member EventUpdateLog, while the file on disk is
                    // EventsUpdateLog.mdb in the Log folder.
                    TableOfPaths.Rows.Add(new object[] { "EventUpdateLog", ApplicationFolders.CommonApplicationData.Log + @"\EventsUpdateLog.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "SledovaneSubjektyDPH", ApplicationFolders.CommonApplicationData.UserData + @"\SledovaneSubjektyDPH.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "VysledkyDPH", ApplicationFolders.CommonApplicationData.UserData + @"\VysledkyDPH.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "VysledkyZP", ApplicationFolders.CommonApplicationData.UserData + @"\VysledkyZP.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "SledovaneSubjektyZP", ApplicationFolders.CommonApplicationData.UserData + @"\SledovaneSubjektyZP.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "SledovaneSubjektyCentral", ApplicationFolders.CommonApplicationData.UserData + @"\SledovaneSubjektyCentral.mdb" });
                    TableOfPaths.Rows.Add(new object[] { "HistorieSouboruDPH", ApplicationFolders.CommonApplicationData.UserData + @"\HistorieSouboruDPH.mdb" });
                }
            }
        }
        /// <summary>
        /// Member names must equal NAME values, because GetPath compares ToString() results. Each
        /// of the 17 members has a row. Numeric values are not used.
        /// </summary>
        public enum PathType
        {
            SledovaneSubjekty
            , Subjekty
            , SubjektyFull
            , Config
            , MessagesForUser
            , Vysledky
            , Uctovani
            , Ukoly
            , Filtry
            , EventUpdateLog
            , SledovaneSubjektyDPH
            , VysledkyDPH
            , SledovaneSubjektyZP
            , DataZP
            , VysledkyZP
            , SledovaneSubjektyCentral
            , HistorieSouboruDPH
        }
        #endregion
        #region Get Items
        /// <summary>
        /// Scans the rows in order. For PathType.Config, "config" equals "Config" lowered, which
        /// gives UserData + "\Config.mdb".
        /// </summary>
        public static string GetPath(PathType Type)
        {
            if (!Loaded)
            {
                LoadPaths();
            }
            foreach (DataRow Row in TableOfPaths.Rows)
            {
                if (((string)Row[TableOfPaths.Columns["NAME"]]).ToLower() == Type.ToString().ToLower())
                {
                    return (string)Row[TableOfPaths.Columns["VALUE"]];
                }
            }
            // Reached only for a value without a row, such as an integer cast outside the defined
            // members, whose ToString() yields digits.
            return "";
        }
        /// <summary>
        /// Returns its argument unchanged, with no loading or lookup.
        /// </summary>
        public static string GetPath(string AbsolutePath)
        {
            return AbsolutePath;
        }
        #endregion
    }
}
