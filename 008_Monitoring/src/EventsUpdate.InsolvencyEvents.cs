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
		/// Downloads new insolvency events in pages, starting after the highest stored ROWID, until
		/// the server returns an empty page or a non-Ok state. The data files are downloaded first
		/// if none exist locally, because the events are stored into them.
		/// </summary>
		private static void DownloadInsolvencyEvents()
		{
			int num;
			if (DataFiles.GetDataFiles().Length == 0)
			{
				EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.DownloadingMirDataFiles;
				EventsUpdate.DownloadDataFiles("GetDataInfo");
				EventsUpdate.PercentFinishedSet = -1;
			}
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.DownloadingNewEvents_MIR;
			bool flag = true;
			AdapterDataFile adapterDataFile = null;
			int num1 = 0;
			int num2 = 0;
			DateTime now = DateTime.Now;
			double num4 = 0;
			string str = "";
			int num5 = 0;
			while (flag)
			{
				if (adapterDataFile == null)
				{
					adapterDataFile = new AdapterDataFile();
				}
				if (num5 == 0)
				{
					num5 = AdapterDataFile.ComputeLastEventID();
				}
				// The total is fetched only once, on the first page, and is used as the
				// denominator for progress. A total of zero makes the percentage text non-numeric,
				// and double.Parse would then throw.
				if (num1 == 0)
				{
					XmlWebServiceMessage xmlWebServiceMessage = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataService.asmx/GetInsolvencyEventsCount"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&LastID=", num5.ToString()), true));
					if (xmlWebServiceMessage.State != XmlWebServiceMessage.StateEnum.Ok || !Number.IsNumber(xmlWebServiceMessage.Message))
					{
						throw new Exception("Nelze ověřit počet událostí ke stáhnutí.");
					}
					num1 = Convert.ToInt32(xmlWebServiceMessage.Message);
				}
				XmlWebServiceMessage xmlWebServiceMessage1 = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataService.asmx/GetInsolvencyEvents"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&LastID=", num5.ToString()), true));
				if (xmlWebServiceMessage1.State == XmlWebServiceMessage.StateEnum.Ok)
				{
					checked
					{
						using (DataTable dataTable = Monitoring.EventsUpdate.ParseMyPaidEventsToDataTable(xmlWebServiceMessage1.Message))
						{
							if (dataTable.Rows.Count == 0)
							{
								flag = false;
							}
							else
							{
								foreach (DataRow row in dataTable.Rows)
								{
									num2++;
									num = Convert.ToInt32(row["ID"]);
									int num6 = Convert.ToInt32(row["ROWID"]);
									string str1 = row["SPISZNACKA"].ToString();
									int num7 = Convert.ToInt32(row["TYP"]);
									string str2 = row["TYPTEXT"].ToString();
									string str3 = row["IDDOKUMENT"].ToString();
									DateTime dateTime = Convert.ToDateTime(row["CAS"]);
									string str4 = row["ODDIL"].ToString();
									int num8 = Convert.ToInt32(row["PORADIVODDILU"]);
									string str5 = row["DRUHROLEVRIZENI"].ToString();
									string str6 = row["DATUMPRAVNIMOCI"].ToString();
									string str7 = row["DRUHSTAVRIZENI"].ToString();
									string str8 = row["IDOSOBYPUVODCE"].ToString();
									string str9 = row["POZNAMKA"].ToString();
									adapterDataFile.Add(num, num6, str1, num7, str2, str3, dateTime, str4, num8, str5, str6, str7, str8, str9, row["VEDLDOKUMENT"].ToString());
									string str10 = string.Format("{0:0.00}", (double)num2 * (double)100 / (double)num1);
									// The next request continues from the last ROWID received, so
									// each page has to arrive in ascending ROWID order.
									num5 = Convert.ToInt32(row["ROWID"]);
									if (!str10.Equals(str))
									{
										EventsUpdate.PercentFinishedSet = double.Parse(str10);
										str = str10;
									}
								}
							}
						}
						xmlWebServiceMessage1 = null;
						// The new last ID is reported before the page is saved locally. If the
						// update fails, the local store stays one page behind what was reported.
						EventsUpdate.ReportStatsToServer(string.Concat("LastMirIsirID>", num5.ToString()));
						// Each page is written and then the adapter is cleared, so memory holds
						// one page at a time. The next page resumes from num5, not from
						// ComputeLastEventID again.
						adapterDataFile.Update();
						adapterDataFile.Clear();
						GC.Collect();
						string str11 = string.Format("{0:0.00}", (double)num2 * (double)100 / (double)num1);
						EventsUpdate.PercentFinishedSet = double.Parse(str11);
					}
				}
				else
				{
					flag = false;
				}
			}
			EventsUpdate.PercentFinishedSet = 100;
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.WritingNewEvents_MIR;
		}

		/// <summary>
		/// Matches the downloaded events in every data file against the watched subjects, writes
		/// new matches to VYSLEDKY and then assigns them to watch groups. Returns the number of
		/// rows inserted. The sum has overflow checking. Any failed INSERT closes the results
		/// connection and rethrows.
		/// </summary>
		private static int FindNewInsolvencyEvents()
		{
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.FindingInsolvencyEvents_MIR;
			int count = 0;
			int num = 0;
			MdbObjectType.MdbDatabaseClass[] databases = DataFiles.GetDatabases();
			// Highest result ID before matching. The counts at the end take only rows above it, so
			// they report just what this run added. An empty table leaves it at 0.
			DatabaseResult databaseResult = MdbClient.doExecuteScalar("SELECT MAX(MYID) FROM VYSLEDKY", Vysledky.Path, Vysledky.Password);
			if (databaseResult.State == DatabaseResult.StateEnum.Ok && databaseResult.Result != DBNull.Value)
			{
				num = Convert.ToInt32(databaseResult.Result);
			}

			// Every data file is linked into the results database under its file name without the
			// four-character extension. The INSERTs below refer to that linked name through {0},
			// so linking has to finish first, after the connections to each file are closed.
			for (int i = 0; i < databases.Length; i++)
			{
				MdbObjectType.MdbDatabaseClass mdbDatabase = databases[i];
				OledbConnectionClass.Close(mdbDatabase.Path);
				AdodbConnections.Close(mdbDatabase.Path);
				string name = new FileInfo(mdbDatabase.Path).Name;
				string str = name.Substring(0, name.Length - 4);
				MdbDatabaseManager.LinkTable(mdbDatabase, "DATA", Vysledky.GetThisDatabase(), str);
			}

			for (int j = 0; j < databases.Length; j++)
			{
				MdbObjectType.MdbDatabaseClass mdbDatabase1 = databases[j];
				string name1 = new FileInfo(mdbDatabase1.Path).Name;
				string str1 = name1.Substring(0, name1.Length - 4);
				string str2 = "";
				string str3 = "";
				string str4 = "";
				string str5 = "";
				if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
				{
					string str6 = "SELECT * FROM SKUPINY";
					DatabaseResult databaseResult1 = MdbClient.Execute(str6, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
					if (databaseResult1.State == DatabaseResult.StateEnum.Ok)
					{
						DataTable dataTable = ((DataTable)databaseResult1.Result).Copy();
						foreach (DataRow dataRow in dataTable.Rows)
						{
							StringBuilder stringBuilder = new StringBuilder(" AND ");
							StringBuilder stringBuilder1 = new StringBuilder(" OR ");
							if (dataRow["COMPARE_NAZEV"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.NAZEVOSOBY = TBL2.NAZEV");
							}
							if (dataRow["COMPARE_JMENO"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.JMENO = TBL2.JMENO");
							}
							if (dataRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.NAZEVOSOBY = TBL2.PRIJMENI");
							}
							if (dataRow["COMPARE_IC"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.IC = TBL2.IC");
								stringBuilder1.AddString("(Len(TBL1.IC) = 8 And TBL1.IC <> '00000000')");
							}
							if (dataRow["COMPARE_RC"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.RC = TBL2.RC");
								stringBuilder1.AddString("(Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10)");
							}
							if (dataRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
							{
								stringBuilder.AddString("TBL1.DATUMNAROZENI = TBL2.DATUMNAROZENI");
							}
							// When no identifier comparison is chosen, only the group filter
							// applies. Otherwise at least one compared identifier has to be well
							// formed, which keeps blank or all-zero IC values from joining every
							// record.
							str5    = stringBuilder1.BuildString().Length <= 0 ? "TBL2.SKUPINA = " + dataRow["ID"].ToString() : "(" + stringBuilder1.BuildString() + ") AND TBL2.SKUPINA = " + dataRow["ID"].ToString();
							// A group with no compare flags set gets no join condition and is
							// skipped entirely.
							if (stringBuilder.BuildString().Length == 0)
							{
								continue;
							}
							DatabaseResult databaseResult2 = null;
							// One INSERT per watch group, filtered to that group by TBL2.SKUPINA
							// and by the OR guard. The LEFT JOIN on ROWID skips events already in
							// VYSLEDKY, so rerunning the update does not duplicate results. Only
							// debtor rows ('DLUŽNÍK') of active watches are matched.
							databaseResult2 = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + stringBuilder.BuildString() + ") WHERE " + str5 + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", str1), Vysledky.Path, Vysledky.Password);
							if (databaseResult2.State == DatabaseResult.StateEnum.Failed)
							{
								OledbConnectionClass.Close(Vysledky.Path);
								throw databaseResult2.Exception;
							}
							count = checked(count + Convert.ToInt32(databaseResult2.Result));
						}
					}
					OledbConnectionClass.Close(Vysledky.Path);
				}
				else
				{
					if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
					{
						str2 = "TBL1.IC = TBL2.IC";
						str5 = "Len(TBL1.IC) = 8 And TBL1.IC <> '00000000'";
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
					{
						str2 = "TBL1.IC = TBL2.IC";
						str5 = "((Len(TBL1.IC) = 8 And TBL1.IC <> '00000000'))";
						// In FullData, RC is compared against the watched IC column, so watched
						// persons keep their RC in that column too.
						str3 = "TBL1.RC = TBL2.IC";
						str4 = "((Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10))";
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
					{
						str2 = "TBL1.RC = TBL2.IC";
						str5 = "Len(TBL1.RC) >= 9 And Len(TBL1.RC) <= 10";
					}
					DatabaseResult databaseResult3 = null;
					if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
					{
						databaseResult3 = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM Subjekty AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + str2 + ") WHERE " + str5 + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", str1), Vysledky.Path, Vysledky.Password);
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
					{
						// In FullData two passes are made, one by IC with TYPDATA 0 and one by RC
						// with TYPDATA 1. The duplicate check keys on ROWID plus TYPDATA, so the
						// same event can be stored once per identifier kind.
						databaseResult3 = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO, TYPDATA, IDENTIFIKATOR) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO, TBL1.TYPDATA, TBL1.IDENTIFIKATOR FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO, '0' AS TYPDATA, TBL3.IC AS IDENTIFIKATOR FROM (SELECT SPISZNACKA, TBL1.IC FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + str2 + ") WHERE " + str5 + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID, TYPDATA FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID AND CInt(TBL1.TYPDATA) = TBL2.TYPDATA WHERE TBL2.ROWID IS NULL", str1), Vysledky.Path, Vysledky.Password);
						if (databaseResult3.State == DatabaseResult.StateEnum.Failed)
						{
							OledbConnectionClass.Close(Vysledky.Path);
							throw databaseResult3.Exception;
						}
						else
						{
							databaseResult3 = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO, TYPDATA, IDENTIFIKATOR) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO, TBL1.TYPDATA, TBL1.IDENTIFIKATOR FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO, '1' AS TYPDATA, TBL3.RC AS IDENTIFIKATOR FROM (SELECT SPISZNACKA, TBL1.RC FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + str3 + ") WHERE " + str4 + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID, TYPDATA FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID AND CInt(TBL1.TYPDATA) = TBL2.TYPDATA WHERE TBL2.ROWID IS NULL", str1), Vysledky.Path, Vysledky.Password);
						}
					}
					else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
					{
						databaseResult3 = MdbClient.doExecuteNonQuery(string.Format("INSERT INTO VYSLEDKY (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM (SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM (SELECT SPISZNACKA FROM (SELECT * FROM SubjektyFull AS TBL1 INNER JOIN SledovaneSubjekty AS TBL2 ON " + str2 + ") WHERE " + str5 + " And DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3 INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM Vysledky) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL", str1), Vysledky.Path, Vysledky.Password);
					}
					if (databaseResult3.State == DatabaseResult.StateEnum.Failed)
					{
						OledbConnectionClass.Close(Vysledky.Path);
						throw databaseResult3.Exception;
					}
					OledbConnectionClass.Close(Vysledky.Path);
					count = checked(count + Convert.ToInt32(databaseResult3.Result));
				}
				// Progress is measured on files already started, so it reaches 100 only when the
				// caller sets it.
				EventsUpdate.PercentFinishedSet = checked((j * 100) / databases.Length);
			}
			EventsUpdate.EventsUpdateState = EventsUpdate.EventsUpdateStateEnum.Running_MIR;
			// Group links are added by IC through Subjekty and by RC through SubjektyFull. The
			// LEFT JOIN keeps existing result-group pairs from being inserted twice.
			if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
			{
				DatabaseResult databaseResult4 = MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) SELECT TMP.ID, TMP.SKUPINA FROM (SELECT VYSL.MYID AS ID, SLED.SKUPINA FROM ((Vysledky AS VYSL INNER JOIN Subjekty AS SUBJ ON SUBJ.SPISZNACKA = VYSL.SPISZNACKA) INNER JOIN SledovaneSubjekty SLED ON SLED.IC = SUBJ.IC)) TMP LEFT JOIN VysledkySkupiny AS SK ON SK.ID_VYSLEDEK = TMP.ID AND TMP.SKUPINA = SK.ID_SKUPINA WHERE SK.ID IS NULL", Vysledky.Path, Vysledky.Password);
				if (databaseResult4.State != DatabaseResult.StateEnum.Ok)
				{
					throw databaseResult4.Exception;
				}
			}
			if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData || AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
			{
				DatabaseResult databaseResult5 = MdbClient.ExecuteNonQuery("INSERT INTO VysledkySkupiny (ID_VYSLEDEK, ID_SKUPINA) SELECT TMP.ID, TMP.SKUPINA FROM (SELECT VYSL.MYID AS ID, SLED.SKUPINA FROM ((Vysledky AS VYSL INNER JOIN SubjektyFull AS SUBJ ON SUBJ.SPISZNACKA = VYSL.SPISZNACKA) INNER JOIN SledovaneSubjekty SLED ON SLED.IC = SUBJ.RC)) TMP LEFT JOIN VysledkySkupiny AS SK ON SK.ID_VYSLEDEK = TMP.ID AND TMP.SKUPINA = SK.ID_SKUPINA WHERE SK.ID IS NULL", Vysledky.Path, Vysledky.Password);
				if (databaseResult5.State != DatabaseResult.StateEnum.Ok)
				{
					throw databaseResult5.Exception;
				}
			}
			DatabaseResult databaseResult6 = MdbClient.doExecuteScalar(string.Format("SELECT COUNT(*) FROM VYSLEDKY WHERE MYID > {0}", num), Vysledky.Path, Vysledky.Password);
			if (databaseResult6.State == DatabaseResult.StateEnum.Ok && databaseResult6.Result != DBNull.Value)
			{
				EventsUpdate.CountOfFoundEventsMIR = Convert.ToInt32(databaseResult6.Result);
			}
			// Counts only the new rows of these four event types, which are taken as new
			// insolvency filings.
			DatabaseResult databaseResult7 = MdbClient.doExecuteScalar(string.Format("SELECT COUNT(*) FROM VYSLEDKY WHERE MYID > {0} AND (TYP = 5 OR TYP = 6 OR TYP = 185 OR TYP = 410)", num), Vysledky.Path, Vysledky.Password);
			if (databaseResult7.State == DatabaseResult.StateEnum.Ok && databaseResult7.Result != DBNull.Value)
			{
				EventsUpdate.CountOfFoundEventsNewInsolvencyMIR = Convert.ToInt32(databaseResult7.Result);
			}

			return count;
		}

		/// <summary>
		/// Downloads every file listed by Method, unzips it to a .dat file and deletes the zip.
		/// Downloading.txt marks that a download is in progress. It is removed only on success, so
		/// an exception leaves it in place.
		/// </summary>
		private static void DownloadDataFiles(string Method)
		{
			File.Create(string.Concat(ApplicationFolders.CommonApplicationData.ApplicationData, "\\Downloading.txt")).Dispose();
			XmlWebServiceMessage xmlWebServiceMessage = new XmlWebServiceMessage(Communications.PostRequestWebService(string.Concat(Communications.Server_syleLin, "DataFiles.asmx/", Method), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH), true));
			if (xmlWebServiceMessage.State == XmlWebServiceMessage.StateEnum.Ok)
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(xmlWebServiceMessage.Message);
				int num = 0;
				int count = checked(xmlDocument.DocumentElement.ChildNodes.Count);
				string str = "";
				foreach (XmlNode childNode in xmlDocument.DocumentElement.ChildNodes)
				{
					// Each file has an equal share of 100 percent, for example 25 with four files.
					// An empty list skips the loop, so the division by zero never runs.
					double num1 = 100 / Convert.ToDouble(count);
					EventsUpdate.PercentFinishedSet = (double)num * num1;
					string innerText = childNode.ChildNodes[0].InnerText;
					WebResponse webResponse = Communications.PostRequestResponse(string.Concat(Communications.Server_syleLin, "DataFiles.asmx/GetFile"), string.Concat("UserName=", Registration.UserName, "&HASH=", syleLinServer.HASH, "&File=", innerText), true);
					// The FULLDATA\ prefix, 9 characters, is kept in the request; the file goes without it
					// into the full data folder, where the full subject database lives.
					string folder = innerText.StartsWith("FULLDATA\\", StringComparison.CurrentCultureIgnoreCase) ? ApplicationFolders.CommonApplicationData.ApplicationDataFull : ApplicationFolders.CommonApplicationData.ApplicationData;
					innerText = (!innerText.StartsWith("FULLDATA\\", StringComparison.CurrentCultureIgnoreCase) ? innerText : innerText.Substring(9));
					long contentLength = webResponse.ContentLength;
					long num2 = 0L;
					string str1 = string.Format("{0}\\{1}.zip", folder, innerText);
					// The server-supplied name could carry ".." or a rooted path. Both target
					// paths are resolved and have to stay under the data folder, or the file is
					// refused.
					if (!EventsUpdate.IsInsideFolder(folder, str1) || !EventsUpdate.IsInsideFolder(folder, string.Format("{0}\\{1}.dat", folder, innerText)))
					{
						webResponse.Close();
						throw new Exception(string.Concat("Neplatný název souboru: ", innerText));
					}
					if (File.Exists(str1))
					{
						File.Delete(str1);
					}
					using (FileStream fileStream = new FileStream(str1, FileMode.CreateNew))
					{
						byte[] numArray = new byte[16384];
						using (Stream responseStream = webResponse.GetResponseStream())
						{
							while (true)
							{
								int num3 = responseStream.Read(numArray, 0, 16384);
								if (num3.Equals(0))
								{
									break;
								}
								num2 = checked(num2 + num3);
								// Overall percent equals the finished files' share plus this
								// file's fraction of its share. For file 2 of 4 at half done that
								// is 25 + 12.5 = 37.5. An unknown ContentLength of -1 makes this
								// value negative.
								double num4 = Convert.ToDouble(num2) / Convert.ToDouble(contentLength) * (num1 / (double)100) * (double)100 + (double)num * num1;
								// Progress is only pushed when the one-decimal text changes, which
								// limits update events.
								if (!str.Equals(string.Format("{0:0.0}", num4)))
								{
									EventsUpdate.PercentFinishedSet = num4;
									str = string.Format("{0:0.0}", num4);
								}
								fileStream.Write(numArray, 0, num3);
							}
						}
						fileStream.Close();
					}
					try
					{
						EventsUpdate.unzipDataFile(str1, innerText, string.Format("{0}\\{1}.dat", folder, innerText));
						File.Delete(str1);
					}
					catch (IOException ex1)
					{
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
					}
					catch (Exception exception)
					{
						throw exception;
					}
					num = checked(num + 1);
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
			// The trailing backslash stops a sibling such as "Data2" from passing as inside
			// "Data".
			string root = Path.GetFullPath(string.Concat(folder, "\\"));
			return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Extracts the entry Name.dat from the zip to ExtractTo, replacing any existing file. Open
		/// database connections to the target are closed first so it can be deleted. A missing
		/// entry makes GetEntry return null, and GetInputStream then fails.
		/// </summary>
		public static void unzipDataFile(string ZipPath, string Name, string ExtractTo)
		{
			AdodbConnections.Close(ExtractTo); OledbConnectionClass.Close(ExtractTo);
			ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipPath);
			ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = zipFile.GetEntry(string.Concat(Name, ".dat"));
			using (Stream inputStream = zipFile.GetInputStream(zipEntry))
			{
				if (File.Exists(ExtractTo)) File.Delete(ExtractTo);
				using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(ExtractTo, FileMode.CreateNew)))
				{
					byte[] numArray = new byte[16384];
					while (true)
					{
						int num = inputStream.Read(numArray, 0, 16384);
						if (num == 0)
						{
							break;
						}
						binaryWriter.Write(numArray, 0, num);
					}
					binaryWriter.Close();
				}
				inputStream.Close();
			}
			zipFile.Close();
			zipEntry = null;
			zipFile = null;
			// Forcing collection releases the zip and database handles, so the files can be
			// deleted or reopened right after.
			GC.Collect();
		}

		/// <summary>
		/// Builds a &lt;values&gt; document with one &lt;value&gt; element per ID, in list order.
		/// </summary>
		private static XmlDocument GetVysledkyReturnXml(List<int> List)
		{
			XmlDocument xmlDocument = new XmlDocument();
			XmlNode xmlNodes = xmlDocument.CreateXmlDeclaration("1.0", "utf8", null);
			xmlDocument.AppendChild(xmlNodes);
			XmlNode xmlNodes1 = xmlDocument.CreateElement("values");
			foreach (int num in List)
			{
				XmlNode xmlNodes2 = xmlDocument.CreateElement("value");
				xmlNodes2.InnerText = num.ToString();
				xmlNodes1.AppendChild(xmlNodes2);
			}
			xmlDocument.AppendChild(xmlNodes1);
			return xmlDocument;
		}

		/// <summary>
		/// Splits the list into chunks of at most MaxInOneList items, in order. Integer division
		/// sizes the array as Count / Max + 1, so an exact multiple gets a trailing empty list:
		/// 2000 items at 1000 give three lists, the last one empty. An empty input gives one empty
		/// list. MaxInOneList of zero throws on the division.
		/// </summary>
		private static List<int>[] SplitListInt32(List<int> List, int MaxInOneList = 1000)
		{
			checked
			{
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
