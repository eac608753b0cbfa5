/*
 * Reads version and last-update timestamps from MDB database files with scalar queries, running a
 * fresh query on every property read. Each property returns null or an empty string when the query
 * state is not OK or the value is null or DBNull.
 */
using System;
using MdbDatabase;
using Monitoring.DatabasesIR;
namespace Monitoring
{
	internal class EventDatabase
	{
		public static string DatabaseVersion
		{
			get
			{
				// GetLatestFilePath is called here and again for the query. If it returns null, no
				// query runs and the property returns a fixed user-facing message instead of a
				// date.
				if (DataFiles.GetLatestFilePath() != null)
				{
					DatabaseResult databaseResult = MdbClient.doExecuteScalar("SELECT MAX(CAS) AS C FROM DATA", DataFiles.GetLatestFilePath(), "");
					// MAX over an empty table yields DBNull, so that case falls through to the
					// empty string below, not the message.
					if (databaseResult.State == DatabaseResult.StateEnum.OK && databaseResult.Result != DBNull.Value && databaseResult.Result != null)
					{
						DateTime d = Convert.ToDateTime(databaseResult.Result);
						// The colon in a custom date format is the culture's time separator, so
						// the exact text can differ between cultures.
						return $"{d:yyyMMdd:HHmm}";
					}
					return string.Empty;
				}
				return "nebyla nalezena žádná data, proveďte aktualizaci";
			}
		}

		public static DateTime? DatabaseVersionDateTime
		{
			get
			{
				DatabaseResult databaseResult = null;
				// The AppType picks the file: CompanyData queries DataSubjekty, and every other
				// type queries DataSubjektyFull.
				databaseResult = ((AppSettings.AppType != AppSettings.AppTypeEnum.CompanyData) ? MonitoringMdbClient.ExecuteScalar("SELECT MAX(CAS) AS VER FROM Subjekty", MonitoringDatabase.DataSubjektyFull) : MonitoringMdbClient.ExecuteScalar("SELECT MAX(CAS) AS VER FROM Subjekty", MonitoringDatabase.DataSubjekty));
				if (databaseResult.State == DatabaseResult.StateEnum.OK && databaseResult.Result != DBNull.Value && databaseResult.Result != null)
				{
					// Converting through ToString means the string is parsed with the current
					// culture's date rules.
					return Convert.ToDateTime(databaseResult.Result.ToString());
				}
				return null;
			}
		}

		public static DateTime? LastUpdate
		{
			get
			{
				DatabaseResult databaseResult = MonitoringMdbClient.ExecuteScalar("SELECT MAX(DATUM) FROM EventsUpdateLog", MonitoringDatabase.EventsUpdateLog);
				if (databaseResult.State == DatabaseResult.StateEnum.OK && databaseResult.Result != DBNull.Value && databaseResult.Result != null)
				{
					return Convert.ToDateTime(databaseResult.Result.ToString());
				}
				return null;
			}
		}

		public static DateTime? LastUpdateZP
		{
			get
			{
				// Returns the DATUM of the row with the highest ID, not the largest DATUM. It
				// reads table EventsUpdateLogZP from the same EventsUpdateLog database that
				// LastUpdate uses.
				DatabaseResult databaseResult = MonitoringMdbClient.ExecuteScalar("SELECT TOP 1 DATUM FROM EventsUpdateLogZP ORDER BY ID DESC", MonitoringDatabase.EventsUpdateLog);
				if (databaseResult.State == DatabaseResult.StateEnum.OK && databaseResult.Result != DBNull.Value && databaseResult.Result != null)
				{
					return Convert.ToDateTime(databaseResult.Result.ToString());
				}
				return null;
			}
		}
		public EventDatabase()
		{
		}
	}
}
