/*
 * Describes the file of monitored subjects: its path, empty credentials, and the table and column
 * names used in queries against it. The path is resolved once through DatabasePath when the class
 * is initialized. GetThisDatabase wraps that path in a new MdbDatabaseClass on each call.
 */
using MdbDatabase;
using MdbObjectType;
using Monitoring.Databases;
using System;
using System.Windows.Forms;

namespace Monitoring.Databases.SledovaneSubjekty
{
    internal class SledovaneSubjektyDB
    {
        /// <summary>
        /// Evaluated once at type initialization, so later changes to DatabasePath's table never
        /// reach Path.
        /// </summary>
        private static String PathValue = DatabasePath.GetPath(DatabasePath.PathType.SledovaneSubjekty);

        public static String Path { get { return PathValue; } }
        public static String Username { get { return ""; } }
        public static String Password { get { return ""; } }

        /// <summary>
        /// Builds a fresh MdbDatabaseClass from Path and the empty Username and Password, so
        /// callers do not share an instance.
        /// </summary>
        public static MdbDatabaseClass GetThisDatabase()
        {
            return new MdbDatabaseClass(Path, Username, Password, false);
        }

        /// <summary>Table names of the file, as the queries write them.</summary>
        public static class Tables
        {
            public const string SKUPINY = "Skupiny";
        }

        /// <summary>Column names of the groups (Skupiny) and of the monitored subjects (SledovaneSubjekty).</summary>
        public static class Columns
        {
            /// <summary>
            /// Each COMPARE_ name is a SEZNAM column name with a COMPARE_ prefix, so the two sets
            /// line up one to one, six each.
            /// </summary>
            public static class SKUPINY
            {
                public const string ID = "ID";
                public const string COMPARE_NAZEV = "COMPARE_NAZEV";
                public const string COMPARE_JMENO = "COMPARE_JMENO";
                public const string COMPARE_PRIJMENI = "COMPARE_PRIJMENI";
                public const string COMPARE_IC = "COMPARE_IC";
                public const string COMPARE_RC = "COMPARE_RC";
                public const string COMPARE_DATUMNAROZENI = "COMPARE_DATUMNAROZENI";
            }

            public static class SEZNAM
            {
                public const string NAZEV = "NAZEV";
                public const string JMENO = "JMENO";
                public const string PRIJMENI = "PRIJMENI";
                public const string IC = "IC";
                public const string RC = "RC";
                public const string DATUMNAROZENI = "DATUMNAROZENI";
            }
        }
    }
}
