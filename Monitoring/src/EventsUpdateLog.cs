using System;

namespace Monitoring
{
    /// <summary>
    /// Records the finished runs of the events update in EventsUpdateLog.mdb and tells the main
    /// window the time of the last update of each module (an empty text: never updated; null: the
    /// time could not be read).
    /// </summary>
    public static class EventsUpdateLog
    {
        public delegate void LastUpdateChangedDelegate(string DT);
        public delegate void LastUpdateChangedDPHDelegate(string DT);
        public delegate void LastUpdateChangedZPDelegate(string DT);

        public static event LastUpdateChangedDelegate LastUpdateChanged;
        public static event LastUpdateChangedDPHDelegate LastUpdateChangedDPH;
        public static event LastUpdateChangedZPDelegate LastUpdateChangedZP;

        /// <summary>
        /// MAX(DATUM) of a log table (EventsUpdateLog, EventsUpdateLogZP); null or DBNull when no
        /// run is logged. A failed query throws.
        /// </summary>
        internal static object LastDate(string Table)
        {
            DatabaseResult result = DBMonitoring.EventsUpdateLog.ExecuteScalar("SELECT MAX(DATUM) FROM " + Table);
            if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            return result.Result;
        }

        /// <summary>Logs a finished insolvency (MIR) update.</summary>
        public static void AddUpdateToLog()
        {
            string DT = Add("EventsUpdateLog", true);
            LastUpdateChanged?.Invoke(DT);
        }

        /// <summary>Logs a finished ZP update when Updated; tells the window the last time either way.</summary>
        public static void AddUpdateToLogZP(bool Updated)
        {
            string DT = Add("EventsUpdateLogZP", Updated);
            LastUpdateChangedZP?.Invoke(DT);
        }

        /// <summary>
        /// A DPH run writes its own row of EventsUpdateLogDPH (with its hash and type); this only
        /// tells the window the time of the last DPH update, also when the run found today's update
        /// done (Updated false).
        /// </summary>
        public static void AddUpdateToLogDPH(bool Updated, int ExplicitRun)
        {
            LoadLastUpdateTimeDPH();
        }

        public static void LoadLastUpdateTimeDPH()
        {
            string DT;
            try { DT = EventsUpdate.LastUpdateDPH; }
            catch (Exception) { DT = null; }
            LastUpdateChangedDPH?.Invoke(DT);
        }

        /// <summary>Tells the window the time of the last update of each module, as at the start.</summary>
        public static void Initialize()
        {
            LastUpdateChanged?.Invoke(LastDateText("EventsUpdateLog"));
            LastUpdateChangedZP?.Invoke(LastDateText("EventsUpdateLogZP"));
            LoadLastUpdateTimeDPH();
        }

        /// <summary>Adds a row dated now when Updated; returns the table's last date as the window shows it.</summary>
        private static string Add(string Table, bool Updated)
        {
            if (Updated)
            {
                DatabaseResult result = DBMonitoring.EventsUpdateLog.ExecuteNonQuery("INSERT INTO " + Table + " (DATUM) VALUES (Now())");
                if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            }
            return LastDateText(Table);
        }

        private static string LastDateText(string Table)
        {
            try
            {
                object last = LastDate(Table);
                return last == null || last == DBNull.Value ? "" : last.ToString();
            }
            catch (Exception) { return null; }
        }
    }
}
