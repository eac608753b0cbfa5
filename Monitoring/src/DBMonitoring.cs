/*
 * Provides one MonitoringDatabaseHandler per database, each bound to the path and password exposed
 * by the matching Databases class, so callers can run queries without passing credentials. Static
 * field initializers create the handlers once, before any of them is read, and all callers share
 * them. MonitoringDatabaseHandler only forwards Execute, ExecuteNonQuery and ExecuteScalar to
 * MdbClient together with its stored path and password.
 */
using Common;
using Monitoring.Databases.Config;
using Monitoring.Databases.DataSubjekty;
using Monitoring.Databases.Filtry;
using Monitoring.Databases.MessagesForUser;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyCentral;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.Databases.Vysledky;
using Monitoring.Databases.VysledkyDPH;
using Monitoring.Databases.VysledkyZP;
using Monitoring.Databases.EventsUpdateLog;

namespace Monitoring
{
    class DBMonitoring
    {
        /// <summary>
        /// Path and password are read once, at initialization; later changes to the source
        /// properties do not reach this handler.
        /// </summary>
        static MonitoringDatabaseHandler ConfigValue = new MonitoringDatabaseHandler(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);        
        public static MonitoringDatabaseHandler Config
        {
            get { return ConfigValue; }
        }
        
        /// <summary>
        /// DataSubjekty and DataSubjektyFull share Subjekty.Password but use Subjekty.Path and
        /// Subjekty.PathFull respectively.
        /// </summary>
        static MonitoringDatabaseHandler DataSubjektyValue = new MonitoringDatabaseHandler(Subjekty.Path, Subjekty.Password);        
        public static MonitoringDatabaseHandler DataSubjekty
        {
            get { return DataSubjektyValue; }
        }
        static MonitoringDatabaseHandler DataSubjektyFullValue = new MonitoringDatabaseHandler(Subjekty.PathFull, Subjekty.Password);        
        public static MonitoringDatabaseHandler DataSubjektyFull
        {
            get { return DataSubjektyFullValue; }
        }

        /// <summary>
        /// The four SledovaneSubjekty handlers are independent databases, each with its own path
        /// and password class.
        /// </summary>
        static MonitoringDatabaseHandler SledovaneSubjektyValue = new MonitoringDatabaseHandler(SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);        
        public static MonitoringDatabaseHandler SledovaneSubjekty
        {
            get { return SledovaneSubjektyValue; }
        }

        static MonitoringDatabaseHandler SledovaneSubjektyDPHValue = new MonitoringDatabaseHandler(SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password);        
        public static MonitoringDatabaseHandler SledovaneSubjektyDPH
        {
            get { return SledovaneSubjektyDPHValue; }
        }

        static MonitoringDatabaseHandler SledovaneSubjektyZPValue = new MonitoringDatabaseHandler(SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
        public static MonitoringDatabaseHandler SledovaneSubjektyZP
        {
            get { return SledovaneSubjektyZPValue; }
        }

        static MonitoringDatabaseHandler SledovaneSubjektyCentralValue = new MonitoringDatabaseHandler(SledovaneSubjektyDBCentral.Path, SledovaneSubjektyDBCentral.Password);
        public static MonitoringDatabaseHandler SledovaneSubjektyCentral
        {
            get { return SledovaneSubjektyCentralValue; }
        }

        static MonitoringDatabaseHandler MessagesForUserValue = new MonitoringDatabaseHandler(Monitoring.Databases.MessagesForUser.MessagesForUser.Path, Monitoring.Databases.MessagesForUser.MessagesForUser.Password);        
        public static MonitoringDatabaseHandler MessagesForUser
        {
            get { return MessagesForUserValue; }
        }

        /// <summary>
        /// Vysledky, VysledkyDPH and VysledkyZP follow the same pattern as the SledovaneSubjekty
        /// handlers, one database each.
        /// </summary>
        static MonitoringDatabaseHandler VysledkyValue = new MonitoringDatabaseHandler(Monitoring.Databases.Vysledky.Vysledky.Path, Monitoring.Databases.Vysledky.Vysledky.Password);        
        public static MonitoringDatabaseHandler Vysledky
        {
            get { return VysledkyValue; }
        }

        static MonitoringDatabaseHandler VysledkyDPHValue = new MonitoringDatabaseHandler(Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);        
        public static MonitoringDatabaseHandler VysledkyDPH
        {
            get { return VysledkyDPHValue; }
        }

        static MonitoringDatabaseHandler VysledkyZPValue = new MonitoringDatabaseHandler(Monitoring.Databases.VysledkyZP.VysledkyZP.Path, Monitoring.Databases.VysledkyZP.VysledkyZP.Password);
        public static MonitoringDatabaseHandler VysledkyZP
        {
            get { return VysledkyZPValue; }
        }

        static MonitoringDatabaseHandler FiltryValue = new MonitoringDatabaseHandler(Monitoring.Databases.Filtry.Filtry.Path, Monitoring.Databases.Filtry.Filtry.Password);        
        public static MonitoringDatabaseHandler Filtry
        {
            get { return FiltryValue; }
        }

        static MonitoringDatabaseHandler EventsUpdateLogValue = new MonitoringDatabaseHandler(Monitoring.Databases.EventsUpdateLog.EventsUpdateLog.Path, Monitoring.Databases.EventsUpdateLog.EventsUpdateLog.Password);        
        public static MonitoringDatabaseHandler EventsUpdateLog
        {
            get { return EventsUpdateLogValue; }
        }
    }

    /// <summary>
    /// Holds the connection details of one database and adds them to every query call; it keeps no
    /// connection or other state of its own.
    /// </summary>
    public class MonitoringDatabaseHandler
    {
        /// <summary>
        /// These are public, mutable fields, and the handlers in DBMonitoring are shared, so
        /// assigning a new value retargets every caller of that handler.
        /// </summary>
        public string DataBasePath;
        public string DataBasePassword;

        public MonitoringDatabaseHandler(string DataBasePath, string DataBasePassword)
        {
            this.DataBasePath = DataBasePath;
            this.DataBasePassword = DataBasePassword;
        }

        /// <summary>
        /// Returns MdbClient's DatabaseResult unchanged; Settings reads the Result of the same
        /// MdbClient.Execute as a DataTable.
        /// </summary>
        public DatabaseResult Execute(string query)
        {
            return MdbClient.Execute(query, DataBasePath, DataBasePassword);
        }

        /// <summary>
        /// Query text is passed through verbatim, so callers must quote and escape their values
        /// themselves.
        /// </summary>
        public DatabaseResult ExecuteNonQuery(string query)
        {
            return MdbClient.ExecuteNonQuery(query, DataBasePath, DataBasePassword);
        }

        public DatabaseResult ExecuteScalar(string query)
        {
            return MdbClient.ExecuteScalar(query, DataBasePath, DataBasePassword);
        }
    }
}
