/*
 * Describes the two tables of the filter database and locates that database. Each TablesDefinition
 * property builds a new MdbTableClass on every read, so a caller can change the result without
 * affecting later reads. The Filtry class caches the path it gets from DatabasePath and wraps it,
 * with its constant Username and Password, in a new MdbDatabaseClass on every GetThisDatabase
 * call.
 */
using System;
using Monitoring;
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases.Filtry;

namespace Monitoring.Databases.Filtry
{
    public static class TablesDefinition
    {
        /// <summary> Filtry </summary>
        public static MdbObjectType.MdbTableClass Filtry
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "Filtry";

                // ID, SKUPINA, TYP and ZOBRAZOVAT are all integer columns, and each one is passed
                // size 0.
                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("SKUPINA", DataType.Type.Integer, 0, false, false));
                _table.Columns.Add(new MdbColumnClass("TYP", DataType.Type.Integer, 0, false, false));
                _table.Columns.Add(new MdbColumnClass("ZOBRAZOVAT", DataType.Type.Integer, 0, false, true));

                return _table;
            }
        }

        /// <summary> Skupiny </summary>
        public static MdbObjectType.MdbTableClass Skupiny
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "Skupiny";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, false, true));
                // NAZEV is the only text column in this file and the only one given a size, 255.
                _table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Text, 255, false, false));

                return _table;
            }
        }
    }

    class Filtry
    {
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            return new MdbObjectType.MdbDatabaseClass(Filtry.Path, Filtry.Username, Filtry.Password, false);
        }

        private static string PathValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.Filtry);
    }
}
