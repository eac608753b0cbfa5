/*
 * Writes events from the results database as semicolon-separated CSV lines and builds WHERE
 * fragments that restrict queries to a user's groups. doCommandCSV handles one page of an event
 * query. For each event it finds the matching watched-subject group rows in a shared table, merges
 * their notes, users and group names into the line, and writes it. It keeps progress in static
 * fields of EventsUpdate (an event counter, a completion flag and a failure flag), and these
 * persist across calls. CreateGroupWhere filters on a SKUPINA column using the user's groups from
 * a per-module subject database, while CreateGroupIDWhere filters on ID using an in-memory groups
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Communication;
using log4net;
using MdbDatabase;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyDPH;

namespace Monitoring
{
	public partial class EventsUpdate
	{
		/// <summary>
		/// Runs Command against the results database and appends one semicolon-separated line per
		/// returned event to Writer. Returns the MYID of the last written event, or the incoming
		/// index when nothing is written, so a caller can page on from there. Sets
		/// DokoncenoModul3CSV to 1 when the query returns no rows or fails, or when the Top10000
		/// limit is reached.
		/// </summary>
		private static int doCommandCSV(string Command, DataRow row, StreamWriter Writer, int index, bool Top10000, string SkupinaID)
		{
			Common.StringBuilder poznamkyBuilder = null;
			Common.StringBuilder uzivateleBuilder = null;
			Common.StringBuilder skupinyBuilder = null;
			// These lists hold the values already added to the matching builder, so a note, user
			// or group shared by several matched rows appears only once in an event's line; they
			// are cleared after each event.
			ArrayList poznamkyAdded = new ArrayList();
			ArrayList uzivateleAdded = new ArrayList();
			ArrayList skupinyAdded = new ArrayList();
			poznamkyBuilder = new Common.StringBuilder(", ");
			uzivateleBuilder = new Common.StringBuilder(", ");
			skupinyBuilder = new Common.StringBuilder(", ");
			DatabaseResult result = MdbDatabase.MonitoringMdbClient.Execute(Command, MonitoringDatabase.Vysledky);
			if (result.State == DatabaseResult.StateEnum.Success)
			{
				DataTable events = (DataTable)result.Result;
				if (events.Rows.Count > 0)
				{
					foreach (DataRow eventRow in events.Rows)
					{
						DataRow[] groupRows = null;
						if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
						{
							// Quotes are doubled because the value sits inside a DataTable.Select
							// string literal, and an unescaped quote would end the literal early.
							groupRows = Monitoring.EventsUpdate.SkupinyTableModul3CSV?.Select(string.Format("IC = '{0}'", eventRow["IC"].ToString().Replace("'", "''")));
						}
						else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
						{
							// An event matches a group row when that row's IC equals either the
							// event's IC or its RC.
							groupRows = Monitoring.EventsUpdate.SkupinyTableModul3CSV?.Select(string.Format("IC = '{0}' OR IC = '{1}'", eventRow["IC"].ToString().Replace("'", "''"), eventRow["RC"].ToString().Replace("'", "''")));
						}
						else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
						{
							// In this mode the event's RC is compared against the group table's IC
							// column.
							groupRows = Monitoring.EventsUpdate.SkupinyTableModul3CSV?.Select(string.Format("IC = '{0}'", eventRow["RC"].ToString().Replace("'", "''")));
						}
						else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
						{
							int skupinaId;
							// A SkupinaID that does not parse becomes -1, so the query still runs
							// and looks up ID -1 instead of throwing.
							string command = string.Format("SELECT * FROM SKUPINY WHERE ID = {0}", int.TryParse(SkupinaID, out skupinaId) ? skupinaId : -1);
							DatabaseResult groupResult = MdbClient.Execute(command, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
							if (groupResult.State == DatabaseResult.StateEnum.Success)
							{
								DataTable groups = ((DataTable)groupResult.Result).Copy();
								foreach (DataRow groupRow in groups.Rows)
								{
									// Only the columns whose COMPARE_ flag is "1" are joined with
									// AND. For example, flags on IC and RC give "IC = '123' AND RC
									// = '456'".
									Common.StringBuilder filterBuilder = new Common.StringBuilder(" AND ");
									if (groupRow["COMPARE_NAZEV"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("NAZEV = '{0}'", eventRow["NAZEVOSOBY"].ToString().Replace("'", "''")));
									}
									if (groupRow["COMPARE_JMENO"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("JMENO = '{0}'", eventRow["JMENO"].ToString().Replace("'", "''")));
									}
									if (groupRow["COMPARE_PRIJMENI"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("PRIJMENI = '{0}'", eventRow["NAZEVOSOBY"].ToString().Replace("'", "''")));
									}
									if (groupRow["COMPARE_IC"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("IC = '{0}'", eventRow["IC"].ToString().Replace("'", "''")));
									}
									if (groupRow["COMPARE_RC"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("RC = '{0}'", eventRow["RC"].ToString().Replace("'", "''")));
									}
									if (groupRow["COMPARE_DATUMNAROZENI"].ToString().Equals("1"))
									{
										filterBuilder.AddString(string.Format("DATUMNAROZENI = '{0}'", eventRow["DATUMNAROZENI"].ToString().Replace("'", "''")));
									}
									// With every flag off the filter is empty, and Select would
									// treat it as no filter at all. Such a group is skipped so it
									// cannot match every row.
									if (filterBuilder.BuildString().Length == 0)
									{
										continue;
									}
									// Each group with a non-empty filter replaces groupRows, so
									// the rows used below come from the last such group in the
									// query result.
									groupRows = Monitoring.EventsUpdate.SkupinyTableModul3?.Select(filterBuilder.BuildString());
								}
							}
						}
						// There is one builder per configured MIR note. Its position j lines up
						// with Poznamky.notes.MIR[j], and the loop below fills it by that index.
						List<Common.StringBuilder> noteBuilders = new List<Common.StringBuilder>();
						for (int i = 0; i < Poznamky.notes.MIR.Count; i++)
						{
							noteBuilders.Add(new Common.StringBuilder(", "));
						}
						// groupRows stays null when the AppType matches no branch, or when the
						// FullDataExtended lookup fails or finds no usable group; the foreach then
						// sees no rows.
						foreach (DataRow matchRow in groupRows ?? new DataRow[0])
						{
							// POZNAMKA and USERSYS are added only when not null and not yet
							// present for this event.
							if (matchRow["POZNAMKA"] != DBNull.Value && !poznamkyAdded.Contains(matchRow["POZNAMKA"].ToString()))
							{
								poznamkyBuilder.AddString(matchRow["POZNAMKA"].ToString());
								poznamkyAdded.Add(matchRow["POZNAMKA"].ToString());
							}
							if (matchRow["USERSYS"] != DBNull.Value && !uzivateleAdded.Contains(matchRow["USERSYS"].ToString()))
							{
								uzivateleBuilder.AddString(matchRow["USERSYS"].ToString());
								uzivateleAdded.Add(matchRow["USERSYS"].ToString());
							}
							// With the account system on, a group is identified by user plus
							// group, keyed "user-group" and shown as "user (group)". Without it,
							// the group text alone is the key.
							if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
							{
								if (matchRow["UZIVATEL_TEXT"] != DBNull.Value && !skupinyAdded.Contains(string.Format("{0}-{1}", matchRow["UZIVATEL_TEXT"].ToString(), matchRow["SKUPINA_TEXT"].ToString())))
								{
									skupinyBuilder.AddString(string.Format("{0} ({1})", matchRow["UZIVATEL_TEXT"].ToString(), matchRow["SKUPINA_TEXT"].ToString()));
									skupinyAdded.Add(string.Format("{0}-{1}", matchRow["UZIVATEL_TEXT"].ToString(), matchRow["SKUPINA_TEXT"].ToString()));
								}
							}
							else if (matchRow["SKUPINA_TEXT"] != DBNull.Value && !skupinyAdded.Contains(string.Format("{0}", matchRow["SKUPINA_TEXT"].ToString())))
							{
								skupinyBuilder.AddString(string.Format("{0}", matchRow["SKUPINA_TEXT"].ToString()));
								skupinyAdded.Add(string.Format("{0}", matchRow["SKUPINA_TEXT"].ToString()));
							}
							for (int j = 0; j < Poznamky.notes.MIR.Count; j++)
							{
								// Extra note columns are named by each MIR entry's NAME. Empty and
								// null values are skipped, but repeats are not merged.
								if (matchRow[Poznamky.notes.MIR[j].NAME] != DBNull.Value && matchRow[Poznamky.notes.MIR[j].NAME].ToString().Length > 0)
								{
									noteBuilders[j].AddString(matchRow[Poznamky.notes.MIR[j].NAME].ToString());
								}
							}
						}
						// If AppType matches none of the branches, line stays null. string.Concat
						// treats null as empty, so the line then starts at TYP.
						string line = null;
						if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
						{
							// Each field has ";" replaced by "," so the separator stays
							// unambiguous. For example, a name "A;B" is written as "A,B".
							line = eventRow["MYID"].ToString().Replace(";", ",") + ";" + eventRow["SPISZNACKA"].ToString().Replace(";", ",") + ";" + eventRow["IC"].ToString().Replace(";", ",") + ";" + eventRow["NAZEVOSOBY"].ToString().Replace(";", ",") + ";";
						}
						else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
						{
							line = string.Concat(new string[]
							{
								eventRow["MYID"].ToString().Replace(";", ","),
								";",
								eventRow["SPISZNACKA"].ToString().Replace(";", ","),
								";",
								eventRow["IC"].ToString().Replace(";", ","),
								";",
								eventRow["RC"].ToString().Replace(";", ","),
								";",
								eventRow["NAZEVOSOBY"].ToString().Replace(";", ","),
								" ",
								eventRow["JMENO"].ToString().Replace(";", ","),
								";"
							});
						}
						else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
						{
							line = string.Concat(new string[]
							{
								eventRow["MYID"].ToString().Replace(";", ","),
								";",
								eventRow["SPISZNACKA"].ToString().Replace(";", ","),
								";",
								eventRow["RC"].ToString().Replace(";", ","),
								";",
								eventRow["NAZEVOSOBY"].ToString().Replace(";", ","),
								" ",
								eventRow["JMENO"].ToString().Replace(";", ","),
								";"
							});
						}
						// The columns from TYP onwards are common to every AppType and follow the
						// identity columns.
						line = string.Concat(new string[]
						{
							line,
							eventRow["TYP"].ToString().Replace(";", ","),
							";",
							eventRow["POPISUDALOSTI"].ToString().Replace(";", ","),
							";",
							eventRow["PDF"].ToString().Replace(";", ","),
							";",
							eventRow["CAS"].ToString().Replace(";", ","),
							";",
							eventRow["ODDIL"].ToString().Replace(";", ","),
							";",
							eventRow["PORADIVODDILU"].ToString().Replace(";", ","),
							";"
						});
						if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
						{
							line = string.Concat(new string[]
							{
								line,
								eventRow["STAV"].ToString().Replace(";", ","),
								";",
								eventRow["DATUMPRAVNIMOCI"].ToString().Replace(";", ","),
								";",
								eventRow["VEDLDOKUMENT"].ToString().Replace(";", ","),
								";",
								eventRow["UPADEK"].ToString().Replace(";", ","),
								";",
								poznamkyBuilder.BuildString(),
								";",
								uzivateleBuilder.BuildString(),
								";",
								skupinyBuilder.BuildString()
							});
						}
						else
						{
							line = string.Concat(new string[]
							{
								line,
								eventRow["STAV"].ToString().Replace(";", ","),
								";",
								eventRow["DATUMPRAVNIMOCI"].ToString().Replace(";", ","),
								";",
								eventRow["VEDLDOKUMENT"].ToString().Replace(";", ","),
								";",
								eventRow["UPADEK"].ToString().Replace(";", ","),
								";",
								poznamkyBuilder.BuildString(),
								";",
								uzivateleBuilder.BuildString(),
								";",
								skupinyBuilder.BuildString()
							});
						}
						for (int k = 0; k < Poznamky.notes.MIR.Count; k++)
						{
							// The MIR note columns are appended last, each preceded by ";", in the
							// same order as Poznamky.notes.MIR.
							line = line + ";" + noteBuilders[k].BuildString().Replace(";", ",");
						}
						Writer.WriteLine(line);
						// The builders are reset here because they are created outside the event
						// loop; without this, one event's notes and groups would carry into the
						// next line.
						poznamkyBuilder = new Common.StringBuilder(", ");
						uzivateleBuilder = new Common.StringBuilder(", ");
						skupinyBuilder = new Common.StringBuilder(", ");
						poznamkyAdded.Clear();
						uzivateleAdded.Clear();
						skupinyAdded.Clear();
						// index follows the last event written, which is the value returned for
						// the next page.
						index = Convert.ToInt32(eventRow["MYID"]);
						Monitoring.EventsUpdate.PocetUdalostiCSV++;
					}
				}
				else
				{
					Monitoring.EventsUpdate.DokoncenoModul3CSV = 1;
				}
				// The counter is shared across calls. For example, 3000 events gives no stop,
				// while 5000 or 7500 sets the flag. A count of 0 also satisfies the modulo test.
				if (Top10000 && (Monitoring.EventsUpdate.PocetUdalostiCSV % 5000 == 0 || Monitoring.EventsUpdate.PocetUdalostiCSV > 5000))
				{
					Monitoring.EventsUpdate.DokoncenoModul3CSV = 1;
				}
			}
			else
			{
				// On a failed query the flags end the export and mark it failed, and index is
				// returned unchanged.
				Monitoring.EventsUpdate.ProblemInModule(Monitoring.EventsUpdate.ModuleProblemEnum.MDBCommandProblem, Monitoring.EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, Monitoring.EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází CSV.");
				Monitoring.EventsUpdate.DokoncenoModul3CSV = 1;
				Monitoring.EventsUpdate.ExportFailedModul3 = true;
			}
			return index;
		}

		/// <summary>
		/// Returns a WHERE fragment on SKUPINA with a leading space, so it can be appended directly
		/// to a query; an empty string means no group filter.
		/// </summary>
		private static string CreateGroupWhere(int UserID, int GroupID, Module.ModuleType module)
		{
			string text = "";
			if (UserID > -1 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				if (GroupID == -1)
				{
					DatabaseResult databaseResult = null;
					if (module == Module.ModuleType.IR)
					{
						databaseResult = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINY WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
					}
					else if (module == Module.ModuleType.DPH)
					{
						databaseResult = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYDPH WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
					}
					else if (module == Module.ModuleType.ZP)
					{
						databaseResult = MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYZP WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), Monitoring.Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Monitoring.Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
					}
					// Each of the user's groups is ORed in, giving for example " WHERE SKUPINA = 3
					// OR SKUPINA = 7". A user with no groups gets an empty string, which means no
					// filter.
					if (databaseResult.State == DatabaseResult.StateEnum.Success)
					{
						using (DataTable dataTable = (DataTable)databaseResult.Result)
						{
							foreach (DataRow dataRow in dataTable.Rows)
							{
								if (text.Length > 0)
								{
									text = text + " OR SKUPINA = " + dataRow["ID"].ToString();
								}
								else
								{
									text = text + " WHERE SKUPINA = " + dataRow["ID"].ToString();
								}
							}
						}
					}
					else
					{
						// After a failed group query the method still returns an empty string, so
						// the caller's query runs unfiltered.
						Monitoring.EventsUpdate.ProblemInModule(Monitoring.EventsUpdate.ModuleProblemEnum.MDBCommandProblem, Monitoring.EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportEmailFileMIR, Monitoring.EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad Skupinami.");
					}
				}
				else
				{
					text = " WHERE SKUPINA = " + GroupID.ToString();
				}
			}
			else if (GroupID == -1)
			{
				text = "";
			}
			else
			{
				text = " WHERE SKUPINA = " + GroupID.ToString();
			}
			return text;
		}

		/// <summary>
		/// Returns a WHERE fragment on ID for a groups table, drawing the user's group IDs from
		/// skupinyModule instead of querying a database.
		/// </summary>
		private static string CreateGroupIDWhere(int UserID, int GroupID, DataTable skupinyModule)
		{
			string text = "";
			// Without the account system, UserID is ignored. A GroupID of 0 or more selects that
			// group, and any negative value means no filter.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
			{
				if (GroupID >= 0)
				{
					text = " WHERE ID = " + GroupID.ToString();
				}
				return text;
			}
			// With the account system on, a UserID of -1 means all groups. Other negative IDs fall
			// through to the branches below.
			if (UserID == -1)
			{
				text = "";
			}
			else if (GroupID == -1)
			{
				// Matches rows whose UZIVATEL_ID equals the user. For user 5 with groups 2 and 9,
				// the result is " WHERE ID = 2 OR ID = 9".
				DataRow[] groupRows = skupinyModule.Select("UZIVATEL_ID=" + UserID.ToString());
				if (groupRows.Length != 0)
				{
					foreach (DataRow dataRow in groupRows)
					{
						if (text.Length > 0)
						{
							text = text + " OR ID = " + dataRow["ID"].ToString();
						}
						else
						{
							text = text + " WHERE ID = " + dataRow["ID"].ToString();
						}
					}
				}
				else
				{
					// Unlike CreateGroupWhere, a user with no groups gets a restriction to ID -1
					// here rather than an empty fragment that would select every group.
					text = " WHERE ID = -1";
				}
			}
			else
			{
				text = " WHERE ID = " + GroupID.ToString();
			}
			return text;
		}
	}
}
