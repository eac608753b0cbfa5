/*
 * Locates the user-messages database and describes its single Messages table. MessagesForUser
 * caches the path from DatabasePath when the class is first used, and GetThisDatabase returns a
 * new MdbDatabaseClass on every call. TablesDefinition.Messages builds a fresh six-column
 * MdbTableClass on every read.
 */
using System;
using System.IO;
using Monitoring;
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases.MessagesForUser;

namespace Monitoring.Databases.MessagesForUser
{
    public class MessagesForUser 
    {
        public static string Path { get { return PathValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }
        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            return new MdbObjectType.MdbDatabaseClass(MessagesForUser.Path, MessagesForUser.Username, MessagesForUser.Password, false);
        }

        /// <summary>
        /// This initializer runs before Path first reads the field, so DatabasePath is asked for
        /// the path once and the result is reused.
        /// </summary>
        private static string PathValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.MessagesForUser);
    }

    /// <summary> Seznam tabulek </summary>
    public static class TablesDefinition
    {
        /// <summary> Zpravy pro uzivatele </summary>
        public static MdbObjectType.MdbTableClass Messages
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "Messages";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                // HASHSTRING, FROM and SUBJECT are Memo columns with size 0, SENT is DateTime and
                // READFLAG is Integer; no column in this table has a nonzero size.
                _table.Columns.Add(new MdbColumnClass("HASHSTRING", DataType.Type.Memo, 0, false, false));
                _table.Columns.Add(new MdbColumnClass("SENT", DataType.Type.DateTime, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("FROM", DataType.Type.Memo, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SUBJECT", DataType.Type.Memo, 0, false, false));
                _table.Columns.Add(new MdbColumnClass("READFLAG", DataType.Type.Integer, 0, false, false));

                return _table;
            }
        }
    }
}
