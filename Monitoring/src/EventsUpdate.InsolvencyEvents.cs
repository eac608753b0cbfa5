/*
 * Downloads insolvency events and data files from the server and matches the events against
 * watched subjects in the results database. DownloadInsolvencyEvents pages through events after
 * the last known ROWID and writes each page through AdapterDataFile. DownloadDataFiles, which the
 * two subject-database updaters also use, fetches each listed zip and unpacks it with
 * unzipDataFile. FindNewInsolvencyEvents links each data file's DATA table into Vysledky and
 * inserts the matching events, with joins chosen by AppSettings.AppType. Progress goes through the
 * shared EventsUpdateState and PercentFinishedSet, and the found counts go into
 * CountOfFoundEventsMIR and CountOfFoundEventsNewInsolvencyMIR.
 */
using Common;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.Vysledky;
using Monitoring.DatabasesIR;
using MonitoringModules;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Xml;

namespace Monitoring 
{
public partial class EventsUpdate
{
		/// <summary>
		/// Pulls every event newer than the last stored one, one page per request, until the server
		/// returns an empty page or a reply that is not Ok. A failing count request throws, but a
		/// failing page request only ends the loop.
		/// </summary>
		private static void DownloadInsolvencyEvents()
		{
			int eventId;
			// With no local data files yet, the files listed by GetDataInfo are fetched first, and
			// the progress is reset to -1 before the event download starts.
			if (DataFiles.GetDataFiles().Length == 0)
			{
				EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.DownloadingMirDataFiles;
				EventsUpdate.DownloadDataFiles("GetDataInfo");
				EventsUpdate.PercentFinishedSet = -1;
			}
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.DownloadingNewEvents_MIR;
			bool downloadNextPage = true;
			AdapterDataFile adapterDataFile = null;
			int totalCount = 0;
			int downloadedCount = 0;
			DateTime now = DateTime.Now;
			double num4 = 0;
			string lastPercentText = "";
			int lastRowId = 0;
			while (downloadNextPage)
			{
				if (adapterDataFile == null)
				{
					adapterDataFile = new AdapterDataFile();
				}
				// lastRowId is read from the stored data only while it is 0. After the first page
				// it follows the ROWID of the last row received, so a result of 0 here is asked
				// for again on each pass.
				if (lastRowId == 0)
				{
					lastRowId = AdapterDataFile.ComputeLastEventID();
				}
				// The total is requested only while totalCount is 0 and serves only the
				// percentages; it stays fixed while later pages are fetched with higher LastID
				// values. A reply that is not Ok or not a number stops the download with an
				// exception.
				if (totalCount == 0)
				{
					XmlWebServiceMessage countMessage = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataService.asmx/GetInsolvencyEventsCount"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&LastID=", lastRowId.ToString()), true));
					if (countMessage.State != XmlWebServiceMessage.StateEnum.Ok || !Number.IsNumber(countMessage.Message))
					{
						throw new Exception("Nelze ověřit počet událostí ke stáhnutí.");
					}
					totalCount = Convert.ToInt32(countMessage.Message);
				}
				XmlWebServiceMessage eventsMessage = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataService.asmx/GetInsolvencyEvents"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&LastID=", lastRowId.ToString()), true));
				if (eventsMessage.State == XmlWebServiceMessage.StateEnum.Ok)
				{
					// Inside checked, an overflow of downloadedCount throws OverflowException
					// instead of wrapping.
					checked
					{
						using (DataTable dataTable = Monitoring.EventsUpdate.ParseMyPaidEventsToDataTable(eventsMessage.Message))
						{
							// An empty page is the normal end, meaning everything after lastRowId
							// has been fetched. The adapter is still updated and cleared below.
							if (dataTable.Rows.Count == 0)
							{
								downloadNextPage = false;
							}
							else
							{
								foreach (DataRow row in dataTable.Rows)
								{
									downloadedCount++;
									// The table columns are strings, and a column missing from the
									// XML is DBNull. ToString then gives an empty string, but
									// Convert.ToInt32 or Convert.ToDateTime on it throws, so ID,
									// ROWID, TYP, CAS and PORADIVODDILU must be present in every
									// event.
									eventId = Convert.ToInt32(row["ID"]);
									int rowId = Convert.ToInt32(row["ROWID"]);
									string spisZnacka = row["SPISZNACKA"].ToString();
									int typ = Convert.ToInt32(row["TYP"]);
									string typText = row["TYPTEXT"].ToString();
									string idDokument = row["IDDOKUMENT"].ToString();
									DateTime dateTime = Convert.ToDateTime(row["CAS"]);
									string oddil = row["ODDIL"].ToString();
									int poradiVOddilu = Convert.ToInt32(row["PORADIVODDILU"]);
									string druhRoleVRizeni = row["DRUHROLEVRIZENI"].ToString();
									string datumPravniMoci = row["DATUMPRAVNIMOCI"].ToString();
									string druhStavRizeni = row["DRUHSTAVRIZENI"].ToString();
									string idOsobyPuvodce = row["IDOSOBYPUVODCE"].ToString();
									string poznamka = row["POZNAMKA"].ToString();
									adapterDataFile.Add(eventId, rowId, spisZnacka, typ, typText, idDokument, dateTime, oddil, poradiVOddilu, druhRoleVRizeni, datumPravniMoci, druhStavRizeni, idOsobyPuvodce, poznamka, row["VEDLDOKUMENT"].ToString());
									// The percent is formatted to two decimals and pushed only
									// when that text changes. For example, with totalCount 100000,
									// rows 250 to 259 all give "0.25" and trigger a single update.
									string percentText = string.Format("{0:0.00}", (double)downloadedCount * (double)100 / (double)totalCount);
									// Because this is overwritten on every row, the last row of
									// the page decides the LastID of the next request.
									lastRowId = Convert.ToInt32(row["ROWID"]);
									if (!percentText.Equals(lastPercentText))
									{
										EventsUpdate.PercentFinishedSet = double.Parse(percentText);
										lastPercentText = percentText;
									}
								}
							}
						}
						eventsMessage = null;
						// The server is told the last ROWID of this page before the page is
						// written locally.
						EventsUpdate.ReportStatsToServer(string.Concat("LastMirIsirID>", lastRowId.ToString()));
						// Each page is written and then the adapter is cleared, so memory holds
						// one page at a time. The next page resumes from lastRowId, not from
						// ComputeLastEventID again.
						adapterDataFile.Update();
						adapterDataFile.Clear();
						GC.Collect();
						EventsUpdate.PercentFinishedSet = double.Parse(string.Format("{0:0.00}", (double)downloadedCount * (double)100 / (double)totalCount));
					}
				}
				else
				{
					downloadNextPage = false;
				}
			}
			// On either way out of the loop, the progress is forced to 100 and the state moves on
			// to writing.
			EventsUpdate.PercentFinishedSet = 100;
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.WritingNewEvents_MIR;
		}

		/// <summary>
		/// Returns the sum of the insert results over all data files. The found counts are counted
		/// separately and go to the shared fields.
		/// </summary>
		private static int FindNewInsolvencyEvents()
		{
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.FindingInsolvencyEvents_MIR;
			int count = 0;
			// lastResultId is MAX(MYID) taken before any insert, and the final counts take rows
			// with MYID above it. An empty table gives DBNull and leaves it at 0, so every row is
			// then counted.
			int lastResultId = 0;
			MdbObjectType.MdbDatabaseClass[] databases = DataFiles.GetDatabases();
			DatabaseResult databaseResult = MdbClient.doExecuteScalar("SELECT MAX(MYID) FROM VYSLEDKY", Vysledky.Path, Vysledky.Password);
			if (databaseResult.State == DatabaseResult.StateEnum.Ok && databaseResult.Result != DBNull.Value)
			{
				lastResultId = Convert.ToInt32(databaseResult.Result);
			}

			// Connections to each data file are closed before its DATA table is linked into the
			// results database under the file name minus its last four characters; for example,
			// ABC.dat becomes ABC. The queries below use that name as {0}.
			for (int i = 0; i < databases.Length; i++)
			{
				MdbObjectType.MdbDatabaseClass mdbDatabase = databases[i];
				OledbConnectionClass.Close(mdbDatabase.Path);
				AdodbConnections.Close(mdbDatabase.Path);
				string name = new FileInfo(mdbDatabase.Path).Name;
				string linkedTableName = name.Substring(0, name.Length - 4);
				MdbDatabaseManager.LinkTable(mdbDatabase, "DATA", Vysledky.GetThisDatabase(), linkedTableName);
			}

			for (int j = 0; j < databases.Length; j++)
			{
				MdbObjectType.MdbDatabaseClass mdbDatabase = databases[j];
				string name = new FileInfo(mdbDatabase.Path).Name;
				string linkedTableName = name.Substring(0, name.Length - 4);
				string joinCondition = "";
				string rcJoinCondition = "";
				string rcWhereCondition = "";
				string whereCondition = "";
				// FullDataExtended runs one insert per row of SKUPINY, using only the comparisons
				// that group switches on with the value "1".
				if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
				{
					DatabaseResult skupinyResult = MdbClient.Execute("SELECT * FROM SKUPINY", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
					if (skupinyResult.State == DatabaseResult.StateEnum.Ok)
					{
						DataTable dataTable = ((DataTable)skupinyResult.Result).Copy();
						foreach (DataRow dataRow in dataTable.Rows)
						{
							StringBuilder joinConditions = new StringBuilder(" AND ");
							StringBuilder identifierConditions = new StringBuilder(" OR ");
							if (dataRow["COMPARE_NAZEV"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.NAZEVOSOBY = TBL2.NAZEV");
							}
							if (dataRow["COMPARE_JMENO"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.JMENO = TBL2.JMENO");
							}
							if (dataRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.NAZEVOSOBY = TBL2.PRIJMENI");
							}
							// IC and RC matches also require a well-formed identifier: an
							// 8-character IC other than 00000000, or an RC of 9 or 10 characters.
							if (dataRow["COMPARE_IC"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.IC = TBL2.IC");
								identifierConditions.AddString("(Len(TBL1.IC) = 8 And TBL1.IC <> '00000000')");
							}
							if (dataRow["COMPARE_RC"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.RC = TBL2.RC");
								identifierConditions.AddString("(Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10)");
							}
							if (dataRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
							{
								joinConditions.AddString("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI");
							}
							// Any identifier checks are wrapped in parentheses and combined with
							// the group ID, so only watched subjects of this group can match. With
							// no identifier checks, the condition is the group filter alone.
							whereCondition    = identifierConditions.BuildString().Length <= 0 ? "TBL2.SKUPINA = " + dataRow["ID"].ToString() : "(" + identifierConditions.BuildString() + ") AND TBL2.SKUPINA = " + dataRow["ID"].ToString();
							// A group that switches on no comparison would give an empty ON
							// clause, so it is skipped.
							if (joinConditions.BuildString().Length == 0)
							{
								continue;
							}
							DatabaseResult insertResult = null;
							// The innermost select joins subjects with watched subjects and keeps
							// the case marks of debtor-role, ACTIVE rows. The linked file's events
							// with those case marks are left-joined with Vysledky on ROWID, and
							// only those without a match are inserted, as unread (PRECTENO '0').
							// Repeated runs therefore add no ROWID twice.
							insertResult = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + joinConditions.BuildString() + ") WHERE " + whereCondition + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", linkedTableName), Vysledky.Path, Vysledky.Password);
							// On failure the results connection is closed before the exception is
							// rethrown.
							if (insertResult.State == DatabaseResult.StateEnum.Failed)
							{
								OledbConnectionClass.Close(Vysledky.Path);
								throw insertResult.Exception;
							}
							count = checked(count + Convert.ToInt32(insertResult.Result));
						}
					}
					OledbConnectionClass.Close(Vysledky.Path);
				}
				else
				{
					// The other editions each use one fixed comparison: CompanyData by IC,
					// PrivateData by RC against the watched subject's IC column, and FullData by
					// both, as two separate inserts.
					if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
					{
						joinCondition = "TBL1.IC = TBL2.IC";
						whereCondition = "Len(TBL1.IC) = 8 And TBL1.IC <> '00000000'";
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
					{
						joinCondition = "TBL1.IC = TBL2.IC";
						whereCondition = "((Len(TBL1.IC) = 8 And TBL1.IC <> '00000000'))";
						rcJoinCondition = "TBL1.RC = TBL2.IC";
						rcWhereCondition = "((Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10))";
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
					{
						joinCondition = "TBL1.RC = TBL2.IC";
						whereCondition = "Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10";
					}
					DatabaseResult insertResult = null;
					if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
					{
						// CompanyData matches against Subjekty; the other editions match against
						// SubjektyFull.
						insertResult = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM Subjekty AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + joinCondition + ") WHERE " + whereCondition + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", linkedTableName), Vysledky.Path, Vysledky.Password);
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
					{
						// FullData tags each row with TYPDATA '0' and stores the matched IC as
						// IDENTIFIKATOR. Duplicates are judged on ROWID together with TYPDATA,
						// with CInt turning the text '0' into a number for the comparison, so one
						// event can be stored once per identifier kind.
						insertResult = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO, TYPDATA, IDENTIFIKATOR) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO, TBL1.TYPDATA, TBL1.IDENTIFIKATOR FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO, '0' AS TYPDATA, TBL3.IC AS IDENTIFIKATOR FROM (SELECT SPISZNACKA, TBL1.IC FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + joinCondition + ") WHERE " + whereCondition + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID, TYPDATA FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID AND CInt(TBL1.TYPDATA) = TBL2.TYPDATA WHERE TBL2.ROWID IS NULL", linkedTableName), Vysledky.Path, Vysledky.Password);
						if (insertResult.State == DatabaseResult.StateEnum.Failed)
						{
							OledbConnectionClass.Close(Vysledky.Path);
							throw insertResult.Exception;
						}
						else
						{
							count = checked(count + Convert.ToInt32(insertResult.Result));
							// The second insert repeats this for RC matches with TYPDATA '1'. Its
							// result goes through the common failure check below.
							insertResult = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO, TYPDATA, IDENTIFIKATOR) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO, TBL1.TYPDATA, TBL1.IDENTIFIKATOR FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO, '1' AS TYPDATA, TBL3.RC AS IDENTIFIKATOR FROM (SELECT SPISZNACKA, TBL1.RC FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + rcJoinCondition + ") WHERE " + rcWhereCondition + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID, TYPDATA FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID AND CInt(TBL1.TYPDATA) = TBL2.TYPDATA WHERE TBL2.ROWID IS NULL", linkedTableName), Vysledky.Path, Vysledky.Password);
						}
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
					{
						insertResult = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + joinCondition + ") WHERE " + whereCondition + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", linkedTableName), Vysledky.Path, Vysledky.Password);
					}
					if (insertResult.State == DatabaseResult.StateEnum.Failed)
					{
						OledbConnectionClass.Close(Vysledky.Path);
						throw insertResult.Exception;
					}
					OledbConnectionClass.Close(Vysledky.Path);
					count = checked(count + Convert.ToInt32(insertResult.Result));
				}
				// Progress after each file uses integer division by the file count; for example,
				// with 3 files it reads 0, 33 and 66.
				EventsUpdate.PercentFinishedSet = checked((j * 100) / databases.Length);
			}
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Running_MIR;
			// Pairs each result with the group of the watched subject whose IC matches the
			// Subjekty subject of the same case mark, skipping pairs already in VysledkySkupiny.
			if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
			{
				DatabaseResult groupLinkResult = MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) SELECT TMP.ID, TMP.SKUPINA FROM (SELECT VYSL.MYID AS ID, SLED.SKUPINA FROM ((Vysledky AS VYSL INNER JOIN Subjekty AS SUBJ ON SUBJ.SPISZNACKA = VYSL.SPISZNACKA) INNER JOIN SledovaneSubjekty SLED ON SLED.IC = SUBJ.IC)) TMP LEFT JOIN VysledkySkupiny AS SK ON SK.ID_VYSLEDEK = TMP.ID AND TMP.SKUPINA = SK.ID_SKUPINA WHERE SK.ID IS NULL", Vysledky.Path, Vysledky.Password);
				if (groupLinkResult.State != DatabaseResult.StateEnum.Ok)
				{
					throw groupLinkResult.Exception;
				}
			}
			// Does the same by RC through SubjektyFull, so FullData runs both link inserts.
			if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
			{
				DatabaseResult groupLinkResult = MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) SELECT TMP.ID, TMP.SKUPINA FROM (SELECT VYSL.MYID AS ID, SLED.SKUPINA FROM ((Vysledky AS VYSL INNER JOIN SubjektyFull AS SUBJ ON SUBJ.SPISZNACKA = VYSL.SPISZNACKA) INNER JOIN SledovaneSubjekty SLED ON SLED.IC = SUBJ.RC)) TMP LEFT JOIN VysledkySkupiny AS SK ON SK.ID_VYSLEDEK = TMP.ID AND TMP.SKUPINA = SK.ID_SKUPINA WHERE SK.ID IS NULL", Vysledky.Path, Vysledky.Password);
				if (groupLinkResult.State != DatabaseResult.StateEnum.Ok)
				{
					throw groupLinkResult.Exception;
				}
			}
			// Both counts cover only rows added in this run, via MYID above lastResultId. A failed
			// count leaves the field at its earlier value.
			DatabaseResult foundCountResult = MdbClient.doExecuteScalar(string.Format("SELECT COUNT(*) FROM VYSLEDKY WHERE MYID > {0}", lastResultId), Vysledky.Path, Vysledky.Password);
			if (foundCountResult.State == DatabaseResult.StateEnum.Ok && foundCountResult.Result != DBNull.Value)
			{
				EventsUpdate.CountOfFoundEventsMIR = Convert.ToInt32(foundCountResult.Result);
			}
			// The second count keeps only rows with one of the four listed TYP codes.
			DatabaseResult newInsolvencyCountResult = MdbClient.doExecuteScalar(string.Format("SELECT COUNT(*) FROM VYSLEDKY WHERE MYID > {0} AND (TYP = 5 OR TYP = 6 OR TYP = 185 OR TYP = 410)", lastResultId), Vysledky.Path, Vysledky.Password);
			if (newInsolvencyCountResult.State == DatabaseResult.StateEnum.Ok && newInsolvencyCountResult.Result != DBNull.Value)
			{
				EventsUpdate.CountOfFoundEventsNewInsolvencyMIR = Convert.ToInt32(newInsolvencyCountResult.Result);
			}

			return count;
		}

		/// <summary>
		/// Asks the server method named by Method for a list of files, then fetches and unpacks
		/// each one in order. A list reply that is not Ok throws, with the server's message as the
		/// exception text.
		/// </summary>
		private static void DownloadDataFiles(string Method)
		{
			// Downloading.txt marks a download in progress. It is deleted only after the last
			// file, so an exception at any step leaves it in place.
			File.Create(string.Concat(ApplicationFolders.CommonApplicationData.ApplicationData, "\\Downloading.txt")).Dispose();
			XmlWebServiceMessage xmlWebServiceMessage = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataFiles.asmx/", Method), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH), true));
			if (xmlWebServiceMessage.State == XmlWebServiceMessage.StateEnum.Ok)
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(xmlWebServiceMessage.Message);
				int filesDone = 0;
				int count = checked(xmlDocument.DocumentElement.ChildNodes.Count);
				string lastPercentText = "";
				foreach (XmlNode childNode in xmlDocument.DocumentElement.ChildNodes)
				{
					// Each file gets an equal share of 100%; for example, 4 files give 25 each,
					// and progress at the start of a file is filesDone times that share.
					double fileShare = 100 / Convert.ToDouble(count);
					EventsUpdate.PercentFinishedSet = (double)filesDone * fileShare;
					// The first child of each listed element holds the file name without
					// extension, which is sent as File to GetFile.
					string innerText = childNode.ChildNodes[0].InnerText;
					WebResponse webResponse = Communications.PostRequestResponse(string.Concat(Communications.Server_syleLin, "DataFiles.asmx/GetFile"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&File=", innerText), true);
					// The FULLDATA\ prefix, 9 characters, is kept in the request; the file goes without it
					// into the full data folder, where the full subject database lives.
					string folder = innerText.StartsWith("FULLDATA\\", StringComparison.CurrentCultureIgnoreCase) ? ApplicationFolders.CommonApplicationData.ApplicationDataFull : ApplicationFolders.CommonApplicationData.ApplicationData;
					innerText = (!innerText.StartsWith("FULLDATA\\", StringComparison.CurrentCultureIgnoreCase) ? innerText : innerText.Substring(9));
					long contentLength = webResponse.ContentLength;
					long downloadedBytes = 0L;
					string zipPath = string.Format("{0}\\{1}.zip", folder, innerText);
					// Both the .zip and the .dat path must resolve inside the target folder;
					// otherwise the response is closed and the name rejected. A name whose ..\
					// segments lead outside is refused this way.
					if (!EventsUpdate.IsInsideFolder(folder, zipPath) || !EventsUpdate.IsInsideFolder(folder, string.Format("{0}\\{1}.dat", folder, innerText)))
					{
						webResponse.Close();
						throw new Exception(string.Concat("Neplatný název souboru: ", innerText));
					}
					// CreateNew below fails on an existing file, so a leftover zip is removed
					// first.
					if (File.Exists(zipPath))
					{
						File.Delete(zipPath);
					}
					using (FileStream fileStream = new FileStream(zipPath, FileMode.CreateNew))
					{
						byte[] buffer = new byte[16384];
						using (Stream responseStream = webResponse.GetResponseStream())
						{
							while (true)
							{
								int bytesRead = responseStream.Read(buffer, 0, 16384);
								if (bytesRead.Equals(0))
								{
									break;
								}
								downloadedBytes = checked(downloadedBytes + bytesRead);
								// Progress inside a file adds the downloaded fraction of this
								// file's share to the finished files; for example, file 2 of 4
								// half done gives 0.5 × 25 + 25 = 37.5. It is pushed only when the
								// one-decimal text changes.
								double percent = Convert.ToDouble(downloadedBytes) / Convert.ToDouble(contentLength) * (fileShare / (double)100) * (double)100 + (double)filesDone * fileShare;
								if (!lastPercentText.Equals(string.Format("{0:0.0}", percent)))
								{
									EventsUpdate.PercentFinishedSet = percent;
									lastPercentText = string.Format("{0:0.0}", percent);
								}
								fileStream.Write(buffer, 0, bytesRead);
							}
						}
						fileStream.Close();
					}
					try
					{
						EventsUpdate.unzipDataFile(zipPath, innerText, string.Format("{0}\\{1}.dat", folder, innerText));
						// The zip is removed only after a successful extraction.
						File.Delete(zipPath);
					}
					catch (IOException ex1)
					{
						// An IOException while unpacking a subject database asks the host, through
						// ApplicationRestartNeeded, to restart with an argument that unpacks
						// later, and then stops the update. With no handler, or for any other
						// method, the exception is rethrown.
						if (Method.Equals("GetSubjectsInfo", StringComparison.InvariantCultureIgnoreCase))
						{
							if (ApplicationRestartNeeded == null)
							{
								throw ex1;
							}
							ApplicationRestartNeeded("Je potřeba extrahovat stažené soubory subjektů.", "-unzipDataSubjects");
							StopEventsUpdate();
						}
						else if (Method.Equals("GetSubjectsFullInfo", StringComparison.InvariantCultureIgnoreCase))
						{
							if (ApplicationRestartNeeded == null)
							{
								throw ex1;
							}
							ApplicationRestartNeeded("Je potřeba extrahovat stažené soubory subjektů.", "-unzipDataSubjectsFull");
							StopEventsUpdate();
						}
						else
						{
							throw ex1;
						}
					}
					catch (Exception exception)
					{
						throw exception;
					}
					filesDone = checked(filesDone + 1);
				}
				EventsUpdate.PercentFinishedSet = 100;
			}
			else
			{
				throw new Exception(xmlWebServiceMessage.Message);
			}
			File.Delete(string.Concat(ApplicationFolders.CommonApplicationData.ApplicationData, "\\Downloading.txt"));
		}

		/// <summary>
		/// Downloads the insolvency subject database DATASUBJECTS.dat that the server lists for
		/// this user.
		/// </summary>
		private static void UpdateInsolvencyDatabase()
		{
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.UpdatingInsolvencySubjectDatabase_MIR;
			EventsUpdate.DownloadDataFiles("GetSubjectsInfo");
		}

		/// <summary>
		/// The same for the full subject database (FULLDATA\DATASUBJECTS into ApplicationDataFull),
		/// which the editions other than CompanyData use.
		/// </summary>
		private static void UpdateInsolvencyDatabaseFullXML()
		{
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.UpdatingInsolvencySubjectDatabase_MIR;
			EventsUpdate.DownloadDataFiles("GetSubjectsFullInfo");
		}

		/// <summary>
		/// Reads a page of events sent by GetInsolvencyEvents: a root element with one element per
		/// event, whose child elements are the event's columns (ID, ROWID, SPISZNACKA ... VEDLDOKUMENT).
		/// Columns an event does not hold stay empty.
		/// </summary>
		private static DataTable ParseMyPaidEventsToDataTable(string Xml)
		{
			// Columns are added without a type, so every value is a string and callers convert it.
			DataTable table = new DataTable("DATA");
			foreach (string column in new[] { "ID", "ROWID", "SPISZNACKA", "TYP", "TYPTEXT", "IDDOKUMENT", "CAS", "ODDIL", "PORADIVODDILU", "DRUHROLEVRIZENI", "DATUMPRAVNIMOCI", "DRUHSTAVRIZENI", "IDOSOBYPUVODCE", "POZNAMKA", "VEDLDOKUMENT" })
				table.Columns.Add(column);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(Xml);
			foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
			{
				DataRow row = table.NewRow();
				foreach (XmlNode value in node.ChildNodes)
					if (table.Columns.Contains(value.Name)) row[value.Name] = value.InnerText;
				table.Rows.Add(row);
			}
			return table;
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			// The trailing backslash keeps a sibling folder with the same prefix out; for example,
			// C:\Data\ does not prefix C:\DataOld\x.zip. GetFullPath resolves .. segments before
			// the comparison, which ignores case.
			string root = Path.GetFullPath(string.Concat(folder, "\\"));
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		public static void unzipDataFile(string ZipPath, string Name, string ExtractTo)
		{
			// Both connection pools are closed for the target first, so no pooled connection holds
			// the file being replaced.
			AdodbConnections.Close(ExtractTo); OledbConnectionClass.Close(ExtractTo);
			ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipPath);
			// The zip must contain an entry named Name plus .dat.
			ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = zipFile.GetEntry(string.Concat(Name, ".dat"));
			using (Stream inputStream = zipFile.GetInputStream(zipEntry))
			{
				// An existing target is deleted because CreateNew refuses to overwrite.
				if (File.Exists(ExtractTo)) File.Delete(ExtractTo);
				using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(ExtractTo, FileMode.CreateNew)))
				{
					byte[] buffer = new byte[16384];
					while (true)
					{
						int bytesRead = inputStream.Read(buffer, 0, 16384);
						if (bytesRead == 0)
						{
							break;
						}
						binaryWriter.Write(buffer, 0, bytesRead);
					}
					binaryWriter.Close();
				}
				inputStream.Close();
			}
			zipFile.Close();
			zipEntry = null;
			zipFile = null;
			GC.Collect();
		}

		/// <summary>
		/// Builds a document with a declaration and a values root holding one value element per id,
		/// in list order. An empty list gives an empty values element.
		/// </summary>
		private static XmlDocument GetVysledkyReturnXml(List<int> List)
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlNode declaration = xmlDocument.CreateXmlDeclaration("1.0", "utf8", null);
			xmlDocument.AppendChild(declaration);
			XmlNode valuesNode = xmlDocument.CreateElement("values");
			foreach (int id in List)
			{
				XmlNode valueNode = xmlDocument.CreateElement("value");
				valueNode.InnerText = id.ToString();
				valuesNode.AppendChild(valueNode);
			}
			xmlDocument.AppendChild(valuesNode);
			return xmlDocument;
		}

		/// <summary>
		/// Splits List into consecutive chunks of at most MaxInOneList ids, keeping their order.
		/// </summary>
		private static List<int>[] SplitListInt32(List<int> List, int MaxInOneList = 1000)
		{
			checked
			{
				// The array size is the integer quotient plus one. For example, 2500 ids give 3
				// lists of 1000, 1000 and 500, while 2000 ids also give 3 lists, the last one
				// empty. An empty list gives one empty list, and a MaxInOneList of 0 throws
				// DivideByZeroException.
				double count = (double)(List.Count / MaxInOneList);
				List<int>[] nums = new List<int>[unchecked((int)(count + 1))];
				int item = 0;
				for (int i = 0; i < nums.Length; i++)
				{
					int num = 0;
					nums[i] = new List<int>();
					while (num < MaxInOneList && item < List.Count)
					{
						item = item + 1;
						num = num + 1;
						nums[i].Add(List[item - 1]);
					}
				}
				return nums;
			}
		}
}
}
