/*
 * Holds the shared static state of EventsUpdate: delegate types for state, percent, payment,
 * restart and ADIS notifications; enums naming modules, problem kinds, severities and run states;
 * and the fields that track the run. Every field is static, so all code in the class reads and
 * writes one shared copy. The fields cover the current state, the module and progress, the running
 * flags per module, the found-event counters, the DPH adapters and tables, and per-profile cursors
 * for module 3 and module 4 exports.
 */
using System;
using System.Collections.Generic;
namespace Monitoring
{
	public partial class EventsUpdate
	{
		public delegate void UpdateAdisNeededHandler();

		public delegate void ApplicationRestartNeededHandler(string Reason, string RestartParams);
		/// <summary>
		/// Holds the last exception per module (MIR, DPH, ZP). Each starts null.
		/// </summary>
		public static Exception latestMirException = null;
		public static Exception latestDphException = null;
		public static Exception latestZpException = null;
		private static Module.ModuleType TypeOfModuleValue = Module.ModuleType.IR;
		public static List<CommonErrorInfo> CommonErrors = new List<CommonErrorInfo>();
		public static string StateText = "";
		/// <summary>
		/// Each name pairs a step (file or database import, email-file or database export) with a
		/// module suffix. Only DPH has the extra ExportDatabaseUcty step.
		/// </summary>
		public enum ModuleProblemModuleNameEnum
		{
			ModuleImportFileMIR,
			ModuleImportDatabaseMIR,
			ModuleExportEmailFileMIR,
			ModuleExportDatabaseMIR,
			ModuleImportFileDPH,
			ModuleImportDatabaseDPH,
			ModuleExportEmailFileDPH,
			ModuleExportDatabaseDPH,
			ModuleExportDatabaseUctyDPH,
			ModuleImportFileZP,
			ModuleImportDatabaseZP,
			ModuleExportEmailFileZP,
			ModuleExportDatabaseZP
		}
		public enum ModuleProblemEnum
		{
			FileNotFound,
			BadIdentifierFormat,
			BadFileType,
			ImportedSubjects,
			ConnectionProblem,
			ConnectionCommandProblem,
			SkupinaNotExist,
			SendEmailProblem,
			MoreThanMaximumProfiles,
			MDBCommandProblem
		}
		/// <summary>
		/// Underlying values follow declaration order, so Information is 0, Warning 1 and Error 2.
		/// This lets severities be compared numerically.
		/// </summary>
		public enum ModuleProblemSeverityEnum
		{
			Information,
			Warning,
			Error
		}
		public delegate void EventsUpdateStateChangedDelegate(EventsUpdate.EventsUpdateStateEnum e);
		/// <summary>
		/// Most states carry a module suffix (_MIR, _DPH, _ZP) that ties them to one module.
		/// Finished, ErrorCommon and the ImportingFromCentral pairs are not tied to one module run.
		/// The default value 0 is Started.
		/// </summary>
		public enum EventsUpdateStateEnum
		{
			Started,
			NotStarted_MIR,
			Started_MIR,
			Modul1_MIR,
			Modul2_MIR,
			Modul3_MIR,
			Modul4_MIR,
			UpdatingInsolvencySubjectDatabase_MIR_DataFiles,
			UpdatingInsolvencySubjectDatabase_MIR,
			Running_MIR,
			Downloading_MIR,
			Writing_MIR,
			DownloadingMirDataFiles,
			DownloadingNewEvents_MIR,
			WritingNewEvents_MIR,
			RunningControlSystem_MIR,
			FindingInsolvencyEvents_MIR,
			Stopped_MIR,
			Finished_MIR,
			Started_DPH,
			Modul1_DPH,
			Modul2_DPH,
			Modul3_DPH,
			Modul4_DPH,
			Running_DPH,
			Downloading_DPH,
			Writing_DPH,
			FindingDPHEvents_DPH,
			Stopped_DPH,
			Finished_DPH,
			MNP_TodayAlraedyFinished,
			Started_ZP,
			Running_ZP,
			DownloadingNewEvents_ZP,
			FindingNewEvents_ZP,
			Stopped_ZP,
			Finished_ZP,
			Modul1_ZP,
			Modul2_ZP,
			Modul3_ZP,
			Modul4_ZP,
			ImportingFromCentralToIR,
			ImportingFromCentralToIRFinished,
			ImportingFromCentralToDPH,
			ImportingFromCentralToDPHFinished,
			ImportingFromCentralToZP,
			ImportingFromCentralToZPFinished,
			Finished,
			ErrorCommon,
			ErrorMIR,
			ErrorDPH,
			ErrorZP
		}

		private static PaymentClass PaymentReturnValue = null;

		/// <summary>
		/// One running flag per module. All three start false.
		/// </summary>
		public static bool IsMirRunning = false;
		public static bool IsDphRunning = false;
		public static bool IsZpRunning = false;
		/// <summary>
		/// Starts at NotStarted_MIR, not at the enum's first member, and the module starts as MIR.
		/// </summary>
		private static EventsUpdate.EventsUpdateStateEnum EventsUpdateStateValue = EventsUpdate.EventsUpdateStateEnum.NotStarted_MIR;
		private static EventsUpdate.EventsUpdateModuleEnum EventsUpdateModuleValue = EventsUpdate.EventsUpdateModuleEnum.MIR;
		public static bool IsFocusActivated;

		/// <summary>
		/// Starts at 0.0. It is the kind of value passed through EventsUpdatePercentChangeDelegate.
		/// </summary>
		private static double PercentFinishedValue = 0.0;

		private static System.Threading.Thread EventsUpdateThread = null;

		public static int RunDphModule = 0;
		public static string RunHASH = "";
		public static string LastRunUpdateHASH = "";

		private static bool RunOnlyThisPart = false;
		/// <summary>
		/// Per-module found-event counters. They start at zero and are kept separately, so MIR
		/// new-insolvency events have their own count.
		/// </summary>
		private static int CountOfFoundEventsMIRValue = 0;
		private static int CountOfFoundEventsNewInsolvencyMIRValue = 0;
		private static int CountOfFoundEventsDPHValue = 0;
		private static int CountOfFoundEventsZPValue = 0;

		public static bool DPH_QuickImport = false;
		private static int CountSendToServer = 0;
		private static int Count = 0;
		private static int Counter = 0;
		private static int TotalCount1 = 0;
		private static CommonDataTable.DataTableIndexed DIC = null;
		public enum EventsUpdateModuleEnum
		{
			MIR,
			DPH,
			ZP
		}

		public delegate void EventsUpdatePercentChangeDelegate(double PercentValue);

		public delegate void EventsUpdatePaymentMessageDelegate(PaymentClass e);
		/// <summary>
		/// The DPH adapters, tables and lists start null and must be assigned before any member is
		/// used.
		/// </summary>
		private static Monitoring.DatabasesIR.AdapterSubjektyDPH adapterSubjekty = null;
		private static Monitoring.DatabasesIR.AdapterVysledkyDPH adapterVysledky = null;
		private static Monitoring.DatabasesIR.AdapterUctyDPH adapterUcty = null;
		private static System.Collections.ArrayList DICToReload = null;

		private static Monitoring.DatabasesIR.AdapterLastUpdateDPH adapterLastUpdate = null;

		private static System.Data.DataTable TableSubjektyFromSled = null;
		private static System.Data.DataTable TableUctyFromSled = null;

		private static Monitoring.DatabasesIR.AdapterHistorieSouboryDPH adapterHistorieSoubory = null;
		private static Monitoring.DatabasesIR.AdapterHistorieDICDPH adapterHistorieDIC = null;

		/// <summary>
		/// Starts at -1 rather than 0.
		/// </summary>
		private static int DataFileID = -1;

		/// <summary>
		/// Module 3 state covers a completion counter, a failure flag, XML, CSV and email indexes,
		/// and group tables kept separately for the main and CSV paths.
		/// </summary>
		private static int DokoncenoModul3 = 0;
		// Set when a query or send of the current module 3 profile fails; its LASTIDs then stay.
		private static bool ExportFailedModul3 = false;
		private static int Soubor_DBIndex_XML = 0;
		private static int Soubor_DBIndex_CSV = 0;
		private static int Email_DBIndex = 0;
		private static int OldEmailIndex = 0;

		private static System.Data.DataTable SkupinyTableModul3 = null;

		private static int DokoncenoModul3CSV = 0;
		private static int PocetUdalostiCSV = 0;

		private static System.Data.DataTable SkupinyTableModul3CSV = null;

		/// <summary>
		/// Email-building state for module 3: event counts, sent-email count, sender and
		/// accumulated body text. Each starts at zero or empty.
		/// </summary>
		private static int BodyPocetUdalosti = 0;
		private static int FoundPocetUdalosti = 0;
		private static int EmailsSend = 0;
		private static string Od = "";
		private static string Body = "";

		/// <summary>
		/// Module 4 keeps its own completion counter, failure flag, database index and group table,
		/// apart from module 3.
		/// </summary>
		private static int DokoncenoModul4 = 0;
		// Set when the current module 4 profile's export fails; its LASTIDs then stay.
		private static bool ExportFailedModul4 = false;
		private static int Database_DBIndex = 0;
		private static System.Data.DataTable SkupinyTableModul4 = null;
	}
}
