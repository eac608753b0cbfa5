using System;

namespace Monitoring.Framework.Controls
{
    /// <summary>
    /// Databázové připojení pro mdb data view
    /// </summary>
    public class MdbDataViewTempDB
    {

        /// <summary>
        /// Databázové připojení pro mdb data view
        /// </summary>
        public MdbDataViewTempDB()
        {
            // Both parts are created up front so callers never see null here.
            Database = new MdbDataViewTempDataBase();
            TablesDefinition = new MdbDataViewTempDataBaseTB();
        }

        public MdbDataViewTempDataBase Database { get; set; }

        public MdbDataViewTempDataBaseTB TablesDefinition { get; set; }

        /// <summary>
        /// Dočasná databáze pro mdb data view
        /// </summary>
        public class MdbDataViewTempDataBase
        {
            /// <summary>
            /// Cesta k databází
            /// </summary>
            public string Path { get { return PathValue; } set { PathValue = value; } }

            /// <summary>
            /// Prostý text uživatele databáze
            /// </summary>
            public string Username { get { return ""; } }

            /// <summary>
            /// Heslo k databázi
            /// </summary>
            public string Password { get { return ""; } }

            /// <summary>
            /// Získá strukturu
            /// </summary>
            /// <returns></returns>
            public MdbObjectType.MdbDatabaseClass GetThisDatabase()
            {
                // The last argument passes false to MdbDatabaseClass.
                return new MdbObjectType.MdbDatabaseClass(
                    Path,
                    Username,
                    Password,
                    false
                );
            }

            /// <summary>
            /// Cesta db
            /// </summary>
            private string PathValue = string.Empty;
        }

        /// <summary>
        /// Describes the single "Temp" table used by the view.
        /// </summary>
        public class MdbDataViewTempDataBaseTB
        {
            public MdbObjectType.MdbTableClass Temp
            {
                get
                {
                    // Each read builds a new table definition, so changes made to a returned
                    // instance are not kept.
                    MdbObjectType.MdbTableClass xTable = new MdbObjectType.MdbTableClass();
                    xTable.Name = "Temp";

                    // ID is an integer marked by both flags, which ROWIDENTIFIER leaves unset.
                    xTable.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Integer, 0, true, true));
                    xTable.Columns.Add(new MdbObjectType.MdbColumnClass("ROWIDENTIFIER", MdbDatabase.DataType.Type.Integer, 0, false, false));

                    return xTable;
                }
            }
        }
    }
}
