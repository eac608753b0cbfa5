/*
 * Builds and runs export statements from monitoring results, and imports ZP subjects from CSV
 * files or external databases. doCommand reads result rows and fills each row's POZNAMKA, SYSTEM
 * and UZIVATEL_SKUPINA with text gathered from matching group rows. It then turns each row into
 * one SQL statement, either from a %COLUMN% template or as an INSERT, and runs all the statements
 * on the given command after the loop. Modul1_ZP_Start and Modul2_ZP_Start walk their profile
 * tables up to the licensed profile count and check that each profile's group exists. They feed
 * each record to ImportAdapter.AddOrUpdate with a per-row licence flag, call Update once, and
 * report the count of new identifiers through ProblemInModule. Shared static state is written
 * along the way: EventsUpdateState in both importers, and DokoncenoModul4, ExportFailedModul4 and
 * Database_DBIndex in doCommand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading;
using System.Windows.Forms;
using Common;
using Communication;
using Monitoring.Adapters;
using Monitoring.Databases.SledovaneSubjekty;
using ADISREGParser;
using Monitoring.WinForms.Modules;



namespace Monitoring
{
    public partial class EventsUpdate
	{
		/// <summary>
		/// Runs Command against the Vysledky database and turns each returned row into a statement
		/// for DbCommand. The profile row supplies DOTAZ_VLASTNI, DOTAZ_TABULKA, the
		/// DOTAZ_SLOUPEC_* mappings and PRIPOJENI_TYP_SPOJENI. SkupinaID is used only in the
		/// FullDataExtended branch to pick SKUPINY settings rows. Exceptions from ExecuteNonQuery
		/// are not caught here and reach the caller.
		/// </summary>
		public static void doCommand(IDbCommand DbCommand, string Command, DataRow row, string SkupinaID)
		{
			// Získání nastavení pro Moduly dotazu
			string Dotaz = "";
			// Collects one statement per result row; nothing is executed until every row has been
			// processed.
			List<string> Dotazy = new List<string>();
			StringBuilder POZNAMKA_builder = null;
			StringBuilder USERSYS_builder = null;
			StringBuilder UZIVATEL_SKUPINA_builder = null;
			// These lists remember the texts already appended for the current row, so a value
			// shared by several matching group rows is written once; they are cleared at the end
			// of each row.
			List<string> AddedPoznamka = new List<string>();
			List<string> AddedUsersys = new List<string>();
			List<string> AddedUserSkupina = new List<string>();
			// The builders are created with ", ", and the Length > 0 checks below treat an empty
			// BuildString result as nothing collected, in which case the row's column is left
			// unchanged.
			POZNAMKA_builder = new StringBuilder(", ");
			USERSYS_builder = new StringBuilder(", ");
			UZIVATEL_SKUPINA_builder = new StringBuilder(", ");

			// Získání dat z tabulky
			DatabaseResult DatabaseResult = MdbDatabase.MonitoringMdbClient.Execute(Command, MonitoringDatabase.Vysledky);
			// A failed query goes to the else branch, which reports a warning and sets
			// DokoncenoModul4 = 1 and ExportFailedModul4 = true.
			if (DatabaseResult.State == DatabaseResult.StateEnum.OK)
			{
				using (DataTable DtTable = (DataTable) DatabaseResult.Result)
				{
					// An empty result sets DokoncenoModul4 = 1 and executes nothing.
					if (DtTable.Rows.Count > 0)
					{
						DateTime Before = DateTime.Now;

						// SKUPINY is read once per call rather than once per row; only the
						// FullDataExtended branch reads it.
						string SQLSkupiny = string.Format("SELECT * FROM SKUPINY");
						DatabaseResult SkupinyDatabaseResult = MdbClient.Execute(SQLSkupiny, SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);
						// A load error is only reported and processing continues; the
						// FullDataExtended branch checks State before it touches TableSkupiny.
						if (SkupinyDatabaseResult.State == DatabaseResult.StateEnum.ERROR)
						{
							EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, EventsUpdate.ModuleProblemSeverityEnum.Error, string.Format("Aplikace nemůže načíst skupiny subjektů"));
						}
						
						DataTable TableSkupiny = (DataTable)SkupinyDatabaseResult.Result;

						bool IsTableSkupinyUpdated = true;
						foreach (DataRow RowData in DtTable.Rows)
						{
							DateTime Now1 = DateTime.Now;

							DataRow[] RowSkupiny = null;

							// Each AppType branch chooses the group rows that belong to the
							// current result row. CompanyData matches skupinyTableList by IC and
							// maps each entry's INDEX to a row of SkupinyTableModul4, so INDEX
							// must be a row position in that table.
							if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
							{
								// Omezím si IC na databázi
								List<SkupinaStruct> skupinyStructs = skupinyTableList.FindAll(c => c.IC.Equals(RowData["IC"]));
								RowSkupiny = new DataRow[skupinyStructs.Count];
								for (int i = 0; i < skupinyStructs.Count; i++)
								{
									RowSkupiny[i] = SkupinyTableModul4.Rows[skupinyStructs[i].INDEX];
								}
								skupinyStructs = null;
							}
							else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
							{
								DateTime Now2 = DateTime.Now;

								// FullData matches on IC, or on RC when the row has one. The
								// length check keeps a row with an empty RC from matching every
								// entry whose RC is also empty; for IC "123" and RC "" only the IC
								// comparison can succeed.
								List<SkupinaStruct> skupinyStructs = skupinyTableList.FindAll(c => c.IC.Equals(RowData["IC"].ToString()) || (RowData["RC"].ToString().Length > 0 && c.RC.Equals(RowData["RC"].ToString())));
								RowSkupiny = new DataRow[skupinyStructs.Count];
								for (int i = 0; i < skupinyStructs.Count; i++)
								{
									RowSkupiny[i] = SkupinyTableModul4.Rows[skupinyStructs[i].INDEX];
								}
								skupinyStructs = null;
							}
							else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
							{
								// With a null SkupinyTableModul4 the ?. yields null, which the
								// loop below treats as no groups.
								RowSkupiny = SkupinyTableModul4?.Select(string.Format("IC = '{0}'", RowData["IC"]));
							}
							else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
							{
								// Each SKUPINY row with the given ID names the fields to compare
								// through COMPARE_* flags equal to "1". The chosen conditions are
								// joined by " AND "; for example, COMPARE_IC and COMPARE_RC both
								// set give IC = '..' AND RC = '..'. Apostrophes in NAZEV and JMENO
								// are doubled so that they survive inside the quoted literal.
								if (SkupinyDatabaseResult.State == DatabaseResult.StateEnum.OK)
								{
									// Načtu pouze nastavení, u které ID souhlasí a porovnání zadá
									DataRow[] rows = TableSkupiny.Select(string.Format("ID = {0}", SkupinaID));
									if (rows != null)
									{
										foreach (DataRow rowSkupina in rows)
										{
											StringBuilder SkupinaCommand = new StringBuilder(" AND ");

											if (rowSkupina["COMPARE_NAZEV"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("NAZEV = '{0}'", RowData["NAZEV"].ToString().Replace("'", "''")));
											if (rowSkupina["COMPARE_JMENO"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("JMENO = '{0}'", RowData["JMENO"].ToString().Replace("'", "''")));
											if (rowSkupina["COMPARE_PRIJMENI"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("PRIJMENI = '{0}'", RowData["NAZEV"].ToString().Replace("'", "''")));
											if (rowSkupina["COMPARE_IC"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("IC = '{0}'", RowData["IC"]));
											if (rowSkupina["COMPARE_RC"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("RC = '{0}'", RowData["RC"]));
											if (rowSkupina["COMPARE_DATUMNAROZENI"].ToString().Equals("1")) SkupinaCommand.AddString(string.Format("DATUMNAROZENI = '{0}'", RowData["DATUMNAROZENI"]));

											// Pokud není co porovnávat, pak nechci skupiny
											if (SkupinaCommand.BuildString().Length == 0)
											{
												// A settings row with no flag set contributes no
												// filter and is skipped.
												continue;
											}

											// When several settings rows qualify, RowSkupiny keeps
											// the result of the last one that had a flag set.
											RowSkupiny = SkupinyTableModul4?.Select(SkupinaCommand.BuildString());
											SkupinaCommand.Clear();
											SkupinaCommand = null;
										}
									}
									rows = null;
								}
							}
							
							// A null RowSkupiny, from an unmatched AppType or a null table,
							// becomes an empty loop, so the builders stay empty for this row.
							foreach (DataRow rowSkupina in RowSkupiny ?? new DataRow[0])
							{
								// Pokud nebyla skupina přidána , tak ji přidáme
								if (!rowSkupina["POZNAMKA"].Equals(DBNull.Value) && AddedPoznamka.Find(c => c.Equals(rowSkupina["POZNAMKA"].ToString())) == null)
								{
									POZNAMKA_builder.AddString(rowSkupina["POZNAMKA"].ToString());
									AddedPoznamka.Add(rowSkupina["POZNAMKA"].ToString());
								}
								if (!rowSkupina["USERSYS"].Equals(DBNull.Value) && AddedUsersys.Find(c => c.Equals(rowSkupina["USERSYS"])) == null)
								{
									USERSYS_builder.AddString(rowSkupina["USERSYS"].ToString());
									AddedUsersys.Add(rowSkupina["USERSYS"].ToString());
								}
								// With the account system on, the displayed text is "A (B)" for
								// user A and group B, and the duplicate key is "A-B"; without it,
								// only SKUPINA_TEXT is used for both.
								if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
								{
									if (!rowSkupina["UZIVATEL_TEXT"].Equals(DBNull.Value) && AddedUserSkupina.Find(c => c.Equals(string.Format("{0}-{1}", rowSkupina["UZIVATEL_TEXT"].ToString(), rowSkupina["SKUPINA_TEXT"].ToString()))) == null)
									{
										UZIVATEL_SKUPINA_builder.AddString(string.Format("{0} ({1})", rowSkupina["UZIVATEL_TEXT"].ToString(), rowSkupina["SKUPINA_TEXT"].ToString()));
										AddedUserSkupina.Add(string.Format("{0}-{1}", rowSkupina["UZIVATEL_TEXT"].ToString(), rowSkupina["SKUPINA_TEXT"].ToString()));
									}
								}
								else
								{
									if (!rowSkupina["SKUPINA_TEXT"].Equals(DBNull.Value) && AddedUserSkupina.Find(c => c.Equals(rowSkupina["SKUPINA_TEXT"])) == null)
									{
										UZIVATEL_SKUPINA_builder.AddString(string.Format("{0}", rowSkupina["SKUPINA_TEXT"].ToString()));
										AddedUserSkupina.Add(string.Format("{0}", rowSkupina["SKUPINA_TEXT"].ToString()));
									}
								}
							}

							// The gathered texts go into POZNAMKA, SYSTEM (fed from USERSYS) and
							// UZIVATEL_SKUPINA, so the result table must contain those columns.
							if (POZNAMKA_builder.BuildString().Length > 0)
							{
								RowData["POZNAMKA"] = POZNAMKA_builder.BuildString();
							}

							if (USERSYS_builder.BuildString().Length > 0)
							{
								RowData["SYSTEM"] = USERSYS_builder.BuildString();
							}

							if (UZIVATEL_SKUPINA_builder.BuildString().Length > 0)
							{
								RowData["UZIVATEL_SKUPINA"] = UZIVATEL_SKUPINA_builder.BuildString();
							}

							// Pokud je definován vlastní dotaz, pak ho rozdělim
							if (row["DOTAZ_VLASTNI"] != DBNull.Value && row["DOTAZ_VLASTNI"].ToString().Length > 0)
							{
								// The template is re-read for every row, because the replacements
								// below consume its placeholders.
								Dotaz = row["DOTAZ_VLASTNI"].ToString();
							}

							// Prohledám Moduly a vytvořím dotaz
							if (Dotaz.Length > 0)
							{
								// Each result column NAME is looked up as %NAME% in the template.
								// An empty or DBNull value becomes the bare word NULL; otherwise
								// the value is inserted with apostrophes removed and without added
								// quotes, so any quoting must come from the template itself. For
								// example, a value of O'Neil for %NAZEV% inside '%NAZEV%' gives
								// 'ONeil'.
								foreach (DataColumn column in DtTable.Columns)
								{
									// Hladani parametru
									OleDbCommandBuilder betterConvert = new OleDbCommandBuilder();
									// Jestli v dotazu je parametr <DatabaseColumnname>
									if (Dotaz.Contains("%" + column.ColumnName + "%"))
									{
										// Kontrola jestli vubec nejaky parametr je
										if (RowData[column.ColumnName] == DBNull.Value || RowData[column.ColumnName].ToString().Length == 0)
										{
											// Je prazdny
											Dotaz = Dotaz.Replace("%" + column.ColumnName + "%", "NULL");
										}
										else
										{
											Dotaz = Dotaz.Replace("%" + column.ColumnName + "%", RowData[column.ColumnName].ToString().Replace("'", ""));
										}
									}
								}
								Dotazy.Add(Dotaz);
								// Cleared so that the next row starts again from DOTAZ_VLASTNI.
								Dotaz = null;
							}
							else
							{
								// INSERT mode: a profile column DOTAZ_SLOUPEC_X holds the target
								// column name for result column X. Column names and values are
								// appended in the same order, so their positions line up. For
								// example, DOTAZ_SLOUPEC_IC = ICO with an IC value of 123 adds ICO
								// to the columns and '123' to the values.
								StringBuilder sloupce = new StringBuilder(", ");
								StringBuilder hodnoty = new StringBuilder(", ");

								foreach (DataColumn column in adapterProfily.Table.Columns)
								{
									if (column.ColumnName.StartsWith("DOTAZ_SLOUPEC_"))
									{
										string NazevSloupce = column.ColumnName.Replace("DOTAZ_SLOUPEC_", "");
										if (row[column.ColumnName] != DBNull.Value && row[column.ColumnName].ToString().Length > 0)
										{
											if (DtTable.Columns.Contains(NazevSloupce))
											{
												sloupce.AddString(row[column.ColumnName].ToString());

												// Hodnota nemusí být definována
												if (RowData[NazevSloupce] == DBNull.Value || RowData[NazevSloupce].ToString().Length == 0)
												{
													hodnoty.AddString("NULL");
												}
												else
												{
													hodnoty.AddString("'" + RowData[NazevSloupce].ToString().Replace("'", "") + "'");
												}
											}
										}
									}
								}

								// Without DOTAZ_TABULKA no statement is produced for the row, and
								// the warning and DokoncenoModul4 = 1 repeat for each row.
								if (row["DOTAZ_TABULKA"] != DBNull.Value && row["DOTAZ_TABULKA"].ToString().Length > 0)
								{
									Dotazy.Add(string.Format("INSERT INTO {0} ({1}) VALUES({2})", row["DOTAZ_TABULKA"], sloupce.BuildString(), hodnoty.BuildString()));

									sloupce.Clear();
									sloupce = null;

									hodnoty.Clear();
									hodnoty = null;
								}
								else
								{
									DokoncenoModul4 = 1;
									EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ConnectionCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("V nastavení modulu nebyl zadán název tabulky."));
								}
							}

							// Per-row reset: fresh builders and cleared duplicate lists, so the
							// next row receives only its own group texts. TableSkupiny still holds
							// the SKUPINY table after Result is cleared, so later rows can go on
							// filtering it.
							SkupinyDatabaseResult.Result = null;
							POZNAMKA_builder.Clear();
							POZNAMKA_builder = null;
							USERSYS_builder.Clear();
							POZNAMKA_builder = null;
							UZIVATEL_SKUPINA_builder.Clear();
							UZIVATEL_SKUPINA_builder = null;
							POZNAMKA_builder = new StringBuilder(", ");
							USERSYS_builder = new StringBuilder(", ");
							UZIVATEL_SKUPINA_builder = new StringBuilder(", ");
							AddedPoznamka.Clear();
							AddedUsersys.Clear();
							AddedUserSkupina.Clear();

							// After the loop this holds the ID of the last processed row;
							// Convert.ToInt32 throws if ID is not integer text.
							Database_DBIndex = Convert.ToInt32(RowData["ID"].ToString());
							IsTableSkupinyUpdated = false;
						}

						// Typ spojení
						if (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]).Equals(0))
						{
							StringBuilder dotazy = new StringBuilder(";");
							foreach (string Dotaz1 in Dotazy) dotazy.AddString(Dotaz1);
							if (dotazy.BuildString().Length > 0)
							{
								DbCommand.CommandText = dotazy.BuildString();
								DbCommand.ExecuteNonQuery();
							}
							dotazy.Clear();
							dotazy = null;
						}
						// Typ spojení
						else if (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]).Equals(1))
						{
							foreach (string Dotaz1 in Dotazy)
							{
								DbCommand.CommandText = Dotaz1;
								DbCommand.ExecuteNonQuery();
							}
						}

						Dotazy.Clear();
						Dotazy = null;
					}
					else
					{
						DokoncenoModul4 = 1;
					}
				}

				// Dealokace
				DatabaseResult = null;

				// Smazu data
				GC.Collect();
			}
			else
			{
				EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.MDBCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleExportDatabaseMIR, EventsUpdate.ModuleProblemSeverityEnum.Warning, "Nepodařilo se vykonat Dotaz nad databází.");
				DokoncenoModul4 = 1;
				ExportFailedModul4 = true;
			}
		}

		/// <summary>
		/// Imports subjects from the file profiles of the ZP module. A CSV profile is parsed
		/// according to STRUKTURA_CSV and its rows are added to the import adapter; XML profiles
		/// are passed over, and other extensions produce a warning.
		/// </summary>
		private static void Modul1_ZP_Start()
		{
			EventsUpdateState = EventsUpdateStateEnum.Modul1_ZP;

			ZPModuleImportFileProfilesAdapter adapter = new ZPModuleImportFileProfilesAdapter();
			int CurrentProfileCount = 0;
			foreach (DataRow row in adapter.Table.Rows)
			{
				// Every profile counts toward the licence limit, including XML and unusable ones,
				// so with a limit of 2 the third row of the table is never read.
				if (CurrentProfileCount >= Licences.ZPModuleImportMaximumProfiles) break;
				CurrentProfileCount++;

				ImportOfSubjectsZP importOfSubjectsZP = new ImportOfSubjectsZP();

				// The extension is taken from the last three characters, compared without case, so
				// "data.CSV" counts as csv; names of four characters or fewer are skipped without
				// any message.
				if (row["SOUBOR"].ToString().Length > 4)
				{
					string NazevSouboru = row["SOUBOR"].ToString();
					if (NazevSouboru.Substring(NazevSouboru.Length - 3).ToLower() == "csv")
					{
						// STRUKTURA_CSV is split on ';'. Fields 0 to 4 are column numbers for IC,
						// NAZEV, ADRESA, USERSYS and POZNAMKA, field 5 is the group ID, and field
						// 7 is a JSON list of note columns. The header flag is field 6 when there
						// are at least 8 fields, otherwise the last field.
						string[] Settings = row["STRUKTURA_CSV"].ToString().Split(';');
						importOfSubjectsZP.FileTypeZP = FileTypeEnumZP.CSV;
						importOfSubjectsZP.Csv.CsvSettings.Path = NazevSouboru;
						importOfSubjectsZP.Csv.CsvSettings.UseSplitter = true;
						importOfSubjectsZP.Csv.CsvSettings.Splitter = ';';
						importOfSubjectsZP.Csv.CsvSettings.UseTextQuantifier = false;
						bool value;
						// For example, "0;1;2;3;4;7;true;[5,6]" has 8 fields, so "true" is read
						// from field 6 and IsFirstRowColumnName becomes false; an unparseable flag
						// also gives false.
						if (bool.TryParse(Settings[Settings.Length >= 8 ? 6 : Settings.Length - 1], out value))
						{
							// Pokud je hodnota true, tak CSV nemá hlavičku => false
							// Pokud je hodnota false, tak CSV má hlavičku => true
							importOfSubjectsZP.Csv.CsvSettings.IsFirstRowColumnName = !value;
						}
						else
						{
							importOfSubjectsZP.Csv.CsvSettings.IsFirstRowColumnName = false;
						}
						double valueDouble;
						// Values are parsed as double and truncated, so "2.0" gives 2; anything
						// unparseable gives -1.
						if (double.TryParse(Settings[0], out valueDouble))
						{
							importOfSubjectsZP.Csv.Column_1_IC = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.Csv.Column_1_IC = -1;
						}
						if (double.TryParse(Settings[1], out valueDouble))
						{
							importOfSubjectsZP.Csv.Column_2_NAZEV = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.Csv.Column_2_NAZEV = -1;
						}
						if (double.TryParse(Settings[2], out valueDouble))
						{
							importOfSubjectsZP.Csv.Column_3_ADRESA = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.Csv.Column_3_ADRESA = -1;
						}
						if (double.TryParse(Settings[3], out valueDouble))
						{
							importOfSubjectsZP.Csv.Column_4_USERSYS = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.Csv.Column_4_USERSYS = -1;
						}
						if (double.TryParse(Settings[4], out valueDouble))
						{
							importOfSubjectsZP.Csv.Column_5_POZNAMKA = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.Csv.Column_5_POZNAMKA = -1;
						}
						if (double.TryParse(Settings[5], out valueDouble))
						{
							importOfSubjectsZP.IDSkupinySubjektu = (int)valueDouble;
						}
						else
						{
							importOfSubjectsZP.IDSkupinySubjektu = -1;
						}
						if (Settings.Length >= 8)
						{
							importOfSubjectsZP.Csv.notesMapping = JsonHelper.JsonDeserialize<List<int>>(Settings[7]);
						}
						else
						{
							importOfSubjectsZP.Csv.notesMapping = new List<int>();
						}

						// The import runs only when the group exists for the ZP module; otherwise
						// a warning names the profile and the group.
						if (CheckExistSkupina(importOfSubjectsZP.IDSkupinySubjektu, Module.ModuleType.ZP))
						{
							try
							{
								// The rows are read through the names IC, NAZEV, ADRESA, USERSYS,
								// POZNAMKA, RC, JMENO, PRIJMENI and DATUMNAROZENI, plus every note
								// NAME in Poznamky.notes.MZP, so the table from GetDataTable must
								// contain all of these columns.
								importOfSubjectsZP.Csv.ReloadFile(0);
								DataTable Table = importOfSubjectsZP.Csv.GetDataTable();

								int Count = 0;
								foreach (DataRow RowData in Table.Rows)
								{
									// The licence flag is recomputed for every row from the
									// adapter's current row count compared with
									// MZPMaximumIdentifiers.
									bool Flag = (importOfSubjectsZP.ImportAdapter.DT.Rows.Count < Licences.MZPMaximumIdentifiers);

									List<string> NoteList = new List<string>();
									foreach (Col NOTE in Poznamky.notes.MZP)
									{
										NoteList.Add(RowData[NOTE.NAME].ToString());
									}

									// A result of 1 counts as a new identifier and -1 is reported
									// as a bad IC format; any other result is neither counted nor
									// reported.
									int Added = importOfSubjectsZP.ImportAdapter.AddOrUpdate(RowData["IC"].ToString(), RowData["NAZEV"].ToString(), RowData["ADRESA"].ToString(), RowData["USERSYS"].ToString(), RowData["POZNAMKA"].ToString(), RowData["RC"].ToString(), RowData["JMENO"].ToString(), RowData["PRIJMENI"].ToString(), RowData["DATUMNAROZENI"].ToString(), importOfSubjectsZP.IDSkupinySubjektu.ToString(), Flag, NoteList);
									if (Added == 1)
									{
										Count++;
									}
									else if (Added == -1)
									{
										// špatný formát IČO
										EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.BadIdentifierFormat, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportFileZP, EventsUpdate.ModuleProblemSeverityEnum.Information, string.Format("IČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", RowData["IC"].ToString()));
									}
								}

								// Update runs once, after all rows; an exception earlier in the
								// try skips it and is reported with the FileNotFound category
								// whatever its cause.
								importOfSubjectsZP.ImportAdapter.Update();

								EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ImportedSubjects, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportFileZP, EventsUpdate.ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", Count));
							}
							catch (ThreadAbortException ex)
							{
								// A thread abort is passed on before the general catch can report
								// it as a file problem.
								throw ex;
							}
							catch (Exception ex)
							{
								EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.FileNotFound, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportFileZP, EventsUpdate.ModuleProblemSeverityEnum.Error, ex.Message);
							}
						}
						else
						{
							EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.SkupinaNotExist, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportFileZP, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", row["NAZEV"], importOfSubjectsZP.IDSkupinySubjektu));
						}
					}
					// XML soubor
					else if (NazevSouboru.Substring(NazevSouboru.Length - 3).ToLower() == "xml")
					{
						// XML profiles are left alone, but they were already counted toward the
						// profile limit.
						continue;
					}
					else
					{
						EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.BadFileType, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportFileZP, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("Nebyl zadán správný typ souboru."));
					}
				}
			}
		}

		/// <summary>
		/// Imports subjects for the ZP module from external databases, one profile at a time, up to
		/// the licensed profile count. For each profile it connects, optionally runs
		/// SQL_TRANSACTION, fills a table from the profile's query and adds every row that has a
		/// non-empty IC.
		/// </summary>
		private static void Modul2_ZP_Start()
		{
			EventsUpdateState = EventsUpdateStateEnum.Modul2_ZP;

			ZPModuleImportDatabaseProfilesAdapter adapter = new ZPModuleImportDatabaseProfilesAdapter();
			int CurrentProfileCount = 0;
			foreach (DataRow row in adapter.Table.Rows)
			{
				if (CurrentProfileCount >= Licences.ZPModuleImportMaximumProfiles) break;
				CurrentProfileCount++;

				// SKUPINA must be non-null and must name an existing ZP group; otherwise a warning
				// is written and the profile is skipped.
				if (row["SKUPINA"] != DBNull.Value && CheckExistSkupina(Convert.ToInt32(row["SKUPINA"]), Module.ModuleType.ZP))
				{
					ImportOfSubjectsZP importOfSubjectsZP = new ImportOfSubjectsZP();

					// Vytvoření potřebných objektů
					try
					{
						// Vytvoření potřebných objektů k připojení a dotazování nad databází
						IDbConnection dbConnection = null;
						IDbCommand dbCommand = null;
						IDbDataAdapter dbDataAdapter = null;
						// Type 0 uses OleDb and type 1 uses ODBC, both built from the profile row;
						// type 2 uses a SqlConnection with the PRIPOJENI_VLASTNI string. Any other
						// value leaves dbConnection null, so the Open call fails and the outer
						// catch reports that no connection was made. Failures after Open go to the
						// inner catch instead.
						switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
						{
							case 0: dbConnection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), row);
								dbCommand = new OleDbCommand();
								dbDataAdapter = new OleDbDataAdapter();
								break;
							case 1: dbConnection = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), row);
								dbCommand = new OdbcCommand();
								dbDataAdapter = new OdbcDataAdapter();
								break;
							case 2: dbConnection = new SqlConnection(row["PRIPOJENI_VLASTNI"].ToString());
								dbCommand = new SqlCommand();
								dbDataAdapter = new SqlDataAdapter();
								break;
						}
						// Připojím databázi
						dbConnection.Open();
						IDbTransaction dbTransaction = null;
						try
						{
							// Nastavení objektů pro připojení k dané databázi
							dbCommand.Connection = dbConnection;
							// The main select later runs without a transaction.
							dbCommand.Transaction = null;

							// Pokud se nachází v transakci, pak smazu data
							if (row["SQL_TRANSACTION"].ToString().Length > 0)
							{
								// The SQL_TRANSACTION statement runs and commits in its own
								// transaction before the select. dbTransaction is nulled after
								// Commit, so the inner catch rolls back only a failure between
								// BeginTransaction and Commit.
								dbTransaction = dbConnection.BeginTransaction();

								// Vytvoření dotazu
								dbCommand.CommandText = row["SQL_TRANSACTION"].ToString();
								dbCommand.Transaction = dbTransaction;

								// Provedení dotazu
								dbCommand.ExecuteNonQuery();

								// Zpracovaní transakce
								dbTransaction.Commit();
								dbTransaction = null;
							}

							// Vytvoření dotazu
							dbCommand.CommandText = ConnectToDatabase.createCommand(row, false, false);

							// Získání výsledku
							DataSet DtSet = new DataSet();
							// The profile's select fills a new DataSet, and only its first table
							// is used.
							dbDataAdapter.SelectCommand = dbCommand;
							dbDataAdapter.Fill(DtSet);
							DataTable DtTable = DtSet.Tables[0];

							// Processing
							int Count = 0;
							List<int> indexes = new List<int>();
							// Column positions for the MZP notes are resolved once. For example,
							// with three notes and a result containing NOTE_0 and NOTE_2, the list
							// is [p0, -1, p2], and note 1 gets "" in every row.
							for (int i = 0; i < Poznamky.notes.MZP.Count; i++)
							{
								indexes.Add(DtTable.Columns.Contains("NOTE_" + i.ToString()) ? DtTable.Columns.IndexOf(DtTable.Columns["NOTE_" + i.ToString()]) : -1);
							}
							foreach (DataRow RowData in DtTable.Rows)
							{
								// Inicializace řetězců
								string IC = "";
								// All fields default to "", so a column missing from the result is
								// passed on as an empty string.
								string NAZEV = "";
								string ADRESA = "";
								string USERSYS = "";
								string POZNAMKA = "";
								string RC = "";
								string JMENO = "";
								string PRIJMENI = "";
								string DATUMNAROZENI = "";

								if (DtTable.Columns.Contains("IC")) IC = RowData["IC"].ToString();
								if (DtTable.Columns.Contains("NAZEV")) NAZEV = RowData["NAZEV"].ToString();
								if (DtTable.Columns.Contains("ADRESA")) ADRESA = RowData["ADRESA"].ToString();
								if (DtTable.Columns.Contains("USERSYS")) USERSYS = RowData["USERSYS"].ToString();
								if (DtTable.Columns.Contains("POZNAMKA")) POZNAMKA = RowData["POZNAMKA"].ToString();
								if (DtTable.Columns.Contains("RC")) RC = RowData["RC"].ToString();
								if (DtTable.Columns.Contains("JMENO")) JMENO = RowData["JMENO"].ToString();
								if (DtTable.Columns.Contains("PRIJMENI")) PRIJMENI = RowData["PRIJMENI"].ToString();
								if (DtTable.Columns.Contains("DATUMNAROZENI")) DATUMNAROZENI = RowData["DATUMNAROZENI"].ToString();

								// Pokud není IČ prázdný, pak vložím do databáze
								if (!IC.Equals(""))
								{
									// The licence flag is recomputed per row from the adapter's
									// current row count, as in the file import.
									bool Flag = (importOfSubjectsZP.ImportAdapter.DT.Rows.Count < Licences.MZPMaximumIdentifiers);

									List<string> RowList = new List<string>();
									foreach (int i in indexes) RowList.Add((i > -1) ? RowData[i].ToString() : "");
									// The group ID is passed as the text of the profile's SKUPINA.
									int Added = importOfSubjectsZP.ImportAdapter.AddOrUpdate(IC, NAZEV, ADRESA, USERSYS, POZNAMKA, RC, JMENO, PRIJMENI, DATUMNAROZENI, row["SKUPINA"].ToString(), Flag, RowList);
									if (Added == 1)
									{
										Count++;
									}
									else if (Added == -1)
									{
										// špatný formát IČO
										EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.BadIdentifierFormat, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportDatabaseZP, EventsUpdate.ModuleProblemSeverityEnum.Information, string.Format("IČ: {0} se nepodařilo importovat, kvůli špatnému formátu.", IC));
									}
								}
							}

							// Ukončím editaci
							importOfSubjectsZP.ImportAdapter.Update();

							// Uzavřu připojení
							dbConnection.Close();

							EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ImportedSubjects, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportDatabaseZP, EventsUpdate.ModuleProblemSeverityEnum.Information, string.Format("Importováno {0} nových identifikátorů.", Count));
						}
						catch (ThreadAbortException ex)
						{
							throw ex;
						}
						catch (Exception ex)
						{
							// A rollback failure is ignored so that the original error can still
							// be reported.
							if (dbTransaction != null)
							{
								try { dbTransaction.Rollback(); }
								catch (Exception) { }
							}
							EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ConnectionCommandProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportDatabaseZP, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("Nepodařilo se provést dotaz na databázi: " + ex.Message));
						}
						finally
						{
							// The connection is disposed on success and on failure alike.
							dbConnection.Dispose();
						}
					}
					catch (ThreadAbortException ex)
					{
						throw ex;
					}
					catch (Exception ex)
					{
						// Errors raised before the inner try, such as an unknown connection type
						// or a failed Open, end up here.
						EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.ConnectionProblem, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportDatabaseZP, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("Spojení nebylo navázáno: " + ex.Message));
					}
				}
				else
				{
					// A profile with no group, or with a group that does not exist, is reported
					// and skipped.
					EventsUpdate.ProblemInModule(EventsUpdate.ModuleProblemEnum.SkupinaNotExist, EventsUpdate.ModuleProblemModuleNameEnum.ModuleImportDatabaseZP, EventsUpdate.ModuleProblemSeverityEnum.Warning, string.Format("V profilu {0} je vyplněna skupina {1}, která neexistuje.", row["NAZEV"], row["SKUPINA"]));
				}
			}
		}
    }
} 
