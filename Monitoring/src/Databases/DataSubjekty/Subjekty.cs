/*
 * Resolves the paths of two database files through DatabasePath, using the Subjekty and
 * SubjektyFull path types. GetThisDatabase and GetThisDatabaseFull build a new MdbDatabaseClass on
 * each call.
 */
using System.IO;
using Monitoring;
using MdbDatabase;


namespace Monitoring.Databases.DataSubjekty
{
    public class Subjekty
    {
        public static string Path { get { return PathValue; } }
        public static string PathFull { get { return PathFullValue; } }
        public static string Username { get { return ""; } }
        public static string Password { get { return ""; } }

        public static MdbObjectType.MdbDatabaseClass GetThisDatabase()
        {
            return new MdbObjectType.MdbDatabaseClass(Subjekty.Path, Subjekty.Username, Subjekty.Password, false);
        }

        public static MdbObjectType.MdbDatabaseClass GetThisDatabaseFull()
        {
            return new MdbObjectType.MdbDatabaseClass(Subjekty.PathFull, Subjekty.Username, Subjekty.Password, false);
        }

        /// <summary>
        /// These initializers run before Path or PathFull first reads them, so each path is looked
        /// up once and then reused by every later call.
        /// </summary>
        private static string PathValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.Subjekty);
        private static string PathFullValue = Monitoring.Databases.DatabasePath.GetPath(Monitoring.Databases.DatabasePath.PathType.SubjektyFull);
    }
}
