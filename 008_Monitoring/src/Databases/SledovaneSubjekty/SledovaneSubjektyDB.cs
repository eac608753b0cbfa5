using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System;
using System.Windows.Forms;

namespace Monitoring.Databases.SledovaneSubjekty
{
    /// <summary>
    /// Opens the SledovaneSubjekty file, not the SledovaneSubjektyDPH file, even though it sits in
    /// a file with that name.
    /// </summary>
    internal class SledovaneSubjektyDB
    {
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.SledovaneSubjekty);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        /// <summary>
        /// Returns a new database object on each call.
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }
    }
}
