/*
 * Copies monitored groups and subjects from one module's database into another's. Each
 * ImportFromXtoY method first calls CreateGroupsFromAnotherModule, which makes sure every selected
 * source group has a target group with the same name. With the account system, the group's user
 * must also have a target row of the same name. The method then re-reads the target groups into a
 * DataTable keyed by name and reads the source subjects of the chosen groups. Each subject goes to
 * the target module's import adapter with the ID of its matching target group.
 * AppSettings.AccountSystem decides at every step whether rows are keyed by user name and group
 * name or by group name alone. Progress goes out through PercentChanged, the adapter's counts
 * collect in Imported, and a licence-limit notice is either shown over Window or left in Warning.
 */
using System;
using System.Collections.Generic;

namespace Monitoring
{
    /// <summary>
    /// Callers get results only through this instance's members: PercentChanged while an import
    /// runs, and Imported and Warning after it returns.
    /// </summary>
    public class ImportFromAnotherModule
    {
        public delegate void PercentChangedHandler(int Percent);
        /// <summary>
        /// Raised synchronously on whichever thread runs the import, each time the integer percent
        /// of visited source rows changes. Tracking starts at 0, so every value raised lies between
        /// 1 and 100. No Invoke is done for this event, so handlers that touch controls must
        /// marshal to the UI thread themselves.
        /// </summary>
        public event PercentChangedHandler PercentChanged;

		/// <summary>
		/// Holds the sum of the values returned by the adapter's AddOrUpdate. Most import methods
		/// set it to 0 on entry, so read it only after the call has returned.
		/// </summary>
		public int Imported = 0;
		/// <summary>
		/// Set to the licence-limit text only when Window is null. Nothing here clears it, so text
		/// from an earlier run stays until the caller resets it.
		/// </summary>
		public string Warning = "";

		/// <summary>
		/// Owner of the licence-limit message box. When it is set, the box is shown through
		/// Window.Invoke, which runs on the window's UI thread and blocks the import thread until
		/// the user closes the box.
		/// </summary>
		public System.Windows.Forms.Form Window = null;

		/// <summary>
		/// The window is optional; passing null sends the licence notice to Warning instead of a
		/// dialog.
		/// </summary>
		public ImportFromAnotherModule(System.Windows.Forms.Form window = null)
		{
			Window = window;
		}

		/// <summary>
		/// Ensures every selected source group, and with the account system its owning user, exists
		/// in the target tables. It creates missing rows by name. The four table names are spliced
		/// into the SQL as given, and FromGroups holds source group IDs. Matching is by NAZEV only,
		/// so IDs never carry over between databases. The first failed statement throws, and rows
		/// already inserted before it stay in place.
		/// </summary>
		public void CreateGroupsFromAnotherModule(MonitoringDatabaseHandler FromDatabase, string FromTableUziv, string FromTableSkup, MonitoringDatabaseHandler ToDatabase, string ToTableUziv, string ToTableSkup, System.Collections.Generic.List<int> FromGroups)
		{
			// The builder is given ", " as its separator and one decimal string per group ID; its
			// result is used as the body of an SQL IN (...) list.
			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in FromGroups)
			{
				builder.AddString(string.Format("{0}", item));
			}
			// When the built string is empty, both source queries drop the WHERE clause and read
			// every group of the source module.
			var _substituted = builder.BuildString();
			DatabaseResult result;

			// With the account system, each group comes with its owner's name through the
			// ID_UZIVATEL join. Without it, UZIVATEL is returned as an empty string, so the loop
			// can read the same two columns in both modes.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				result = FromDatabase.Execute("SELECT TBL1.NAZEV AS SKUPINA, TBL2.NAZEV AS UZIVATEL FROM " + FromTableSkup + " AS TBL1 INNER JOIN " + FromTableUziv + " AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID " + (_substituted.Length > 0 ? " WHERE TBL1.ID IN (" + _substituted + ")" : ""));
			else
				result = FromDatabase.Execute("SELECT NAZEV AS SKUPINA, '' AS UZIVATEL FROM " + FromTableSkup + (_substituted.Length > 0 ? " WHERE ID IN (" + _substituted + ")" : ""));
			// The database error text is appended when the result carries an exception; otherwise
			// the message ends after the prefix.
			if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + (result.Exception != null ? result.Exception.Message : ""));

			// Reads target users with one row per distinct name; Min(ID) picks the lowest ID when
			// a name repeats, so the name can serve as a unique key. This query runs in both
			// modes, but its table is consulted only under the account system.
			DatabaseResult resultzpcv = ToDatabase.Execute("SELECT Min(ID) AS ID, NAZEV AS UZIVATEL FROM " + ToTableUziv + " GROUP BY NAZEV");
			if (resultzpcv.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + (resultzpcv.Exception != null ? resultzpcv.Exception.Message : ""));
			DatabaseResult resultSubjects = null;
			// Reads target groups, one row per (user name, group name) or per group name, again
			// with Min(ID). The subquery is needed because ID comes from the groups table while
			// UZIVATEL comes from the users table.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				resultSubjects = ToDatabase.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL1.ID, TBL2.NAZEV AS UZIVATEL, TBL1.NAZEV AS SKUPINA FROM " + ToTableSkup + " AS TBL1 INNER JOIN " + ToTableUziv + " AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID) AS TABLE1 GROUP BY UZIVATEL, SKUPINA");
			else
				resultSubjects = ToDatabase.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM " + ToTableSkup + " GROUP BY NAZEV");
			if (resultSubjects.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + resultSubjects.Exception.Message);
			var dtzpcv = (System.Data.DataTable)resultzpcv.Result;
			var dtSubjects = (System.Data.DataTable)resultSubjects.Result;
			// The primary keys make Rows.Find usable for name lookups. DataTable refuses a key
			// whose values repeat, which the GROUP BY in both queries rules out.
			dtzpcv.PrimaryKey = new System.Data.DataColumn[] { dtzpcv.Columns["UZIVATEL"] };
			// The key layout follows the mode: two columns (UZIVATEL, SKUPINA) with the account
			// system, only SKUPINA without it. Every Find below passes its values in that same
			// order.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				dtSubjects.PrimaryKey = new System.Data.DataColumn[] { dtSubjects.Columns["UZIVATEL"], dtSubjects.Columns["SKUPINA"] };
			else
				dtSubjects.PrimaryKey = new System.Data.DataColumn[] { dtSubjects.Columns["SKUPINA"] };
			// Each source row is one group with its user name. Lookups hit the in-memory tables,
			// and newly inserted rows are added to them, so a name pair repeated in a later row is
			// found rather than inserted a second time.
			foreach (System.Data.DataRow dr in ((System.Data.DataTable)result.Result).Rows)
			{
				// Remains 0 when the account system is off, since groups are then inserted without
				// ID_UZIVATEL.
				int userid = 0;
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				{
					// Looks the user up by name only; a target user with the same name but any ID
					// counts as present.
					System.Data.DataRow row = dtzpcv.Rows.Find(dr["UZIVATEL"]);
					if (row == null)
					{
						// Single quotes in the name are doubled to keep it inside the SQL string
						// literal; a name a'b is sent as 'a''b'.
						DatabaseResult insertresult = ToDatabase.ExecuteScalar(string.Format("INSERT INTO " + ToTableUziv + " (NAZEV) VALUES('{0}')", dr["UZIVATEL"].ToString().Replace("'", "''")));
						if (insertresult.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (insertresult.Exception != null ? insertresult.Exception.Message : ""));
						// The insert result is only checked for failure, so the new user's ID is
						// read back as the highest ID in the target users table.
						DatabaseResult resultmaxuser = ToDatabase.ExecuteScalar("SELECT MAX(ID) FROM " + ToTableUziv);
						if (resultmaxuser.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (resultmaxuser.Exception != null ? resultmaxuser.Exception.Message : ""));
						// Caches the new user with that ID so later source rows for the same user
						// reuse it.
						System.Data.DataRow newrow = dtzpcv.NewRow();
						newrow["UZIVATEL"] = dr["UZIVATEL"];
						newrow["ID"] = System.Convert.ToInt32(resultmaxuser.Result);
						userid = System.Convert.ToInt32(resultmaxuser.Result);
						dtzpcv.Rows.Add(newrow);
					}
					else
					{
						// An existing user's lowest ID (from the Min(ID) query) becomes the owner
						// of any group inserted next.
						userid = System.Convert.ToInt32(row["ID"]);
					}
				}
				System.Data.DataRow rowgroup = null;
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				{
					// Values go in PrimaryKey column order: user name first, then group name.
					rowgroup = dtSubjects.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					if (rowgroup == null)
					{
						// ID_UZIVATEL is written as a quoted literal of the user ID found or
						// created above, and the group name gets the same quote doubling as the
						// user name.
						DatabaseResult insertresult = ToDatabase.ExecuteScalar(string.Format("INSERT INTO " + ToTableSkup + " (NAZEV, ID_UZIVATEL) VALUES('{0}', '{1}')", dr["SKUPINA"].ToString().Replace("'", "''"), userid));
						if (insertresult.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (insertresult.Exception != null ? insertresult.Exception.Message : ""));
						// As with users, the new group's ID is read back as the table's highest ID
						// and cached under its (user name, group name) key, so a repeated pair in
						// a later row is a hit.
						DatabaseResult resultmaxskup = ToDatabase.ExecuteScalar("SELECT MAX(ID) FROM " + ToTableSkup);
						if (resultmaxskup.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (resultmaxskup.Exception != null ? resultmaxskup.Exception.Message : ""));
						System.Data.DataRow newrow = dtSubjects.NewRow();
						newrow["UZIVATEL"] = dr["UZIVATEL"];
						newrow["SKUPINA"] = dr["SKUPINA"];
						newrow["ID"] = System.Convert.ToInt32(resultmaxskup.Result);
						dtSubjects.Rows.Add(newrow);
					}
				}
				else
				{
					// Without the account system, groups match on name alone, so two selected
					// source groups with the same name end up as one target group.
					rowgroup = dtSubjects.Rows.Find(new object[] { dr["SKUPINA"] });
					if (rowgroup == null)
					{
						// Only NAZEV is written; in this mode the group has no owning user.
						DatabaseResult insertresult = ToDatabase.ExecuteScalar(string.Format("INSERT INTO " + ToTableSkup + " (NAZEV) VALUES('{0}')", dr["SKUPINA"].ToString().Replace("'", "''"), userid));
						if (insertresult.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (insertresult.Exception != null ? insertresult.Exception.Message : ""));
						DatabaseResult resultmaxskup = ToDatabase.ExecuteScalar("SELECT MAX(ID) FROM " + ToTableSkup);
						if (resultmaxskup.State == DatabaseResult.StateEnum.Failed) throw new Exception("Nepodařilo se importovat subjekty. Chyba: " + (resultmaxskup.Exception != null ? resultmaxskup.Exception.Message : ""));

						// Cached under its name so the same name in a later source row does not
						// cause a second insert.
						System.Data.DataRow newrow = dtSubjects.NewRow();
						newrow["SKUPINA"] = dr["SKUPINA"];
						newrow["ID"] = System.Convert.ToInt32(resultmaxskup.Result);
						dtSubjects.Rows.Add(newrow);
					}
				}
			}

		}

		/// <summary>
		/// Copies subjects of the selected groups from SledovaneSubjektyCentral, with
		/// SkupinyCentral and UzivateleCentral, into the SledovaneSubjekty database through
		/// ImportOfSubjectsIR. Skupiny holds group IDs from SkupinyCentral. The licence limit
		/// applied is Licences.MirMaximumIdentifiers.
		/// </summary>
		public void ImportFromCentraltoIR(List<int> Skupiny)
		{
			// Cleared so the total covers this run only.
			Imported = 0;

			// The same ID list that CreateGroupsFromAnotherModule builds for itself, rebuilt here
			// to limit the subject query to those groups.
			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Must run before the target groups are read below. Otherwise a subject whose group is
			// new to the target fails the lookup and the import stops with an exception.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyCentral, "UzivateleCentral", "SkupinyCentral", DBMonitoring.SledovaneSubjekty, "Uzivatele", "Skupiny", Skupiny);

			DatabaseResult resultsubjekty = null;
			System.Data.DataTable dtsubjekty = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				// Reads the target groups after the creation step, one row per (user name, group
				// name) with its lowest ID. This gives the same columns and key as the lookup
				// table inside CreateGroupsFromAnotherModule.
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM Uzivatele AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				// Two-column key, so Find below takes the user name and the group name in that
				// order.
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["UZIVATEL"], dtsubjekty.Columns["SKUPINA"] };

				// Reads each subject of the selected groups with its group name and owning user
				// name. The inner join to UzivateleCentral leaves out subjects whose group's
				// ID_UZIVATEL matches no user, and an empty ID list removes the group filter.
				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleCentral AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				// Without the account system, target groups are keyed by name alone and UZIVATEL
				// is an empty string.
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM Skupiny GROUP BY NAZEV");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["SKUPINA"] };

				// Same subject columns without the user join, with UZIVATEL as an empty string so
				// both branches yield the same column set.
				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			// One adapter serves the whole run. The row count of its DT is what the licence checks
			// compare against, and Update is called on it once after the loop.
			ImportOfSubjectsIR import = new ImportOfSubjectsIR();
			// Holds the last percent raised. Starting at 0 means no event fires until at least one
			// whole percent of the rows has been visited.
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// Rows whose IC is NULL or empty are skipped: nothing is imported for them and no
				// progress is raised. If the last rows are skipped, the final event can stay below
				// 100.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						// Maps the subject onto the target group with the same user name and group
						// name; the source group's own ID plays no part.
						rowgroup = dtsubjekty.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjekty.Rows.Find(dr["SKUPINA"]);
					}
					// A missing target group throws and ends the import before Update runs on the
					// adapter.
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// When the adapter's DT already holds at least Licences.MirMaximumIdentifiers
					// rows, this row is passed with insert set to false. With a limit of 100 and
					// 100 rows in DT, the subject goes to AddOrUpdate with insert = false.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers) insert = false;
					// Arguments go in this order: IC, NAZEV, ADRESA, USERSYS, POZNAMKA, four empty
					// strings, the target group ID as text, the insert flag and null. The returned
					// number is added to Imported.
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					// The percent counts every row visited, including skipped ones. With 3 rows
					// the values are 33, 66 and 100; with 250 rows the first row gives 0 and the
					// third gives 1. Rows.Count is at least 1 inside the loop, so the division is
					// never by zero.
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					// An event is raised only when the integer value changes, so one run raises at
					// most 100 events.
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
            // Checked once more after Update, so the notice appears whenever DT has reached the
            // limit, even if no row in this run was refused.
            if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers)
            {
				// With an owner window, the notice is a modal warning box over it. Otherwise the
				// same text is left in Warning for the caller to show.
				if (Window != null)
				{
                    Window.Invoke ( (System.Windows.Forms.MethodInvoker) ( () =>  {
                        System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						}));
				}
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}

		}

		/// <summary>
		/// Same flow as ImportFromCentraltoIR, with a different target: SledovaneSubjektyDPH, with
		/// UzivateleDPH and SkupinyDPH, through ImportOfSubjectsDPH. Rows are kept by DIC rather
		/// than IC, bank account columns from UctyCentral are carried along, and the limit is
		/// Licences.MDPHMaximumIdentifiers.
		/// </summary>
		public void ImportFromCentraltoDPH(List<int> Skupiny)
		{
			Imported = 0;

			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Creates any missing DPH users and groups first, so the lookup table read next covers
			// every selected Central group.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyCentral, "UzivateleCentral", "SkupinyCentral", DBMonitoring.SledovaneSubjektyDPH, "UzivateleDPH", "SkupinyDPH", Skupiny);

			DatabaseResult resultsubjekty = null;
			System.Data.DataTable dtsubjekty = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				// Reads the DPH target groups keyed by (user name, group name) with their lowest
				// IDs.
				resultsubjekty = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM UzivateleDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["UZIVATEL"], dtsubjekty.Columns["SKUPINA"] };

				// Also selects ID and DIC, and LEFT JOINs UctyCentral on the subject ID. A subject
				// with two account rows comes back twice and reaches AddOrUpdate twice. A subject
				// with no account comes back once, with NULL in UCET, PREDCISLI, CISLO and
				// KODBANKY.
				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.*, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY FROM (SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.ID, TBL1.IC, TBL1.DIC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleCentral AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID) AS TBL1 LEFT JOIN UctyCentral AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				// Name-only group table for the DPH target when the account system is off.
				resultsubjekty = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM SkupinyDPH GROUP BY NAZEV");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["SKUPINA"] };

				// Same account join as the account-system branch, without user names.
				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.*, TBL2.UCET, TBL2.PREDCISLI, TBL2.CISLO, TBL2.KODBANKY FROM (SELECT TBL1.ID, TBL1.IC, TBL1.DIC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL1 LEFT JOIN UctyCentral AS TBL2 ON TBL1.ID = TBL2.ID_SUBJEKTU");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsDPH import = new ImportOfSubjectsDPH();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// DIC decides here: a subject with an IC but no DIC is skipped, while one with a
				// DIC but no IC is imported with an empty IC.
				if (dr["DIC"] != DBNull.Value && dr["DIC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjekty.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjekty.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));
					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// Checked against Licences.MDPHMaximumIdentifiers, the DPH module's own limit.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MDPHMaximumIdentifiers) insert = false;
					// The DPH adapter takes IC and DIC first and the group ID before the four
					// account fields. NULL account columns from the LEFT JOIN reach it as empty
					// strings, because DBNull.ToString returns an empty string.
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["DIC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), skupina.ToString(), dr["UCET"].ToString(), dr["PREDCISLI"].ToString(), dr["CISLO"].ToString(), dr["KODBANKY"].ToString(), insert, "", null);
					// Same integer percent as the other imports, counted over all rows of the
					// joined result, so extra account rows also move the progress.
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
			// End-of-run notice once the DPH adapter's DT has reached its limit.
			if (import.ImportAdapter.DT.Rows.Count >= Licences.MDPHMaximumIdentifiers)
			{
                if (Window != null)
                {
                    Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
                        System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					}));
                }
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}

		}

		/// <summary>
		/// Copies Central subjects into SledovaneSubjektyZP, with UzivateleZP and SkupinyZP,
		/// through ImportOfSubjectsZP, limited by Licences.MZPMaximumIdentifiers. The queries and
		/// row handling match ImportFromCentraltoIR; only the target tables and adapter differ.
		/// </summary>
		public void ImportFromCentraltoZP(List<int> Skupiny)
		{
			Imported = 0;

			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Ensures the ZP tables contain every selected Central group, and under the account
			// system its user, before they are read.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyCentral, "UzivateleCentral", "SkupinyCentral", DBMonitoring.SledovaneSubjektyZP, "UzivateleZP", "SkupinyZP", Skupiny);

			DatabaseResult resultsubjekty = null;
			System.Data.DataTable dtsubjekty = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				// Reads the ZP target groups after creation, keyed by (user name, group name) with
				// the lowest ID of each pair.
				resultsubjekty = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM UzivateleZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["UZIVATEL"], dtsubjekty.Columns["SKUPINA"] };

				// Source query identical to the IR import's: IC, NAZEV, ADRESA, POZNAMKA, USERSYS,
				// group name and user name for the selected Central groups.
				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleCentral AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				resultsubjekty = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM SkupinyZP GROUP BY NAZEV");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["SKUPINA"] };

				result = DBMonitoring.SledovaneSubjektyCentral.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyCentral AS TBL1 INNER JOIN SkupinyCentral AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsZP import = new ImportOfSubjectsZP();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// Subjects without an IC are skipped and raise no progress.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjekty.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjekty.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// Limit check against Licences.MZPMaximumIdentifiers, evaluated before each
					// row on the adapter's current DT count.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers) insert = false;
					// The ZP adapter takes the same argument layout as the IR adapter: five
					// subject fields, four empty strings, the group ID as text, the insert flag
					// and null.
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
            // After Update, a DT that has reached the ZP limit produces the notice.
            if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers)
            {
				if (Window != null)
				{
					Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
						System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					}));
				}
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}
		}

		/// <summary>
		/// Copies from the SledovaneSubjekty database, with Uzivatele and Skupiny, into the ZP
		/// tables through ImportOfSubjectsZP. Skupiny here holds group IDs from Skupiny, not from
		/// Central.
		/// </summary>
		public void ImportFromIRtoZP(System.Collections.Generic.List<int> Skupiny)
		{
			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Source tables for group creation are Uzivatele and Skupiny of SledovaneSubjekty; the
			// target is again UzivateleZP and SkupinyZP.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjekty, "Uzivatele", "Skupiny", DBMonitoring.SledovaneSubjektyZP, "UzivateleZP", "SkupinyZP", Skupiny);

			DatabaseResult resultsubjektyZP = null;
			System.Data.DataTable dtsubjektyZP = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				resultsubjektyZP = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM UzivateleZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjektyZP.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjektyZP.Exception.Message);
				dtsubjektyZP = (System.Data.DataTable)resultsubjektyZP.Result;
				dtsubjektyZP.PrimaryKey = new System.Data.DataColumn[] { dtsubjektyZP.Columns["UZIVATEL"], dtsubjektyZP.Columns["SKUPINA"] };

				// Same query shape as the Central source, run against SledovaneSubjekty, Skupiny
				// and Uzivatele, so rows carry the same column names.
				result = DBMonitoring.SledovaneSubjekty.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjekty AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN Uzivatele AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				resultsubjektyZP = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM SkupinyZP GROUP BY NAZEV");
				if (resultsubjektyZP.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjektyZP.Exception.Message);
				dtsubjektyZP = (System.Data.DataTable)resultsubjektyZP.Result;
				dtsubjektyZP.PrimaryKey = new System.Data.DataColumn[] { dtsubjektyZP.Columns["SKUPINA"] };

				// Name-only variant, with UZIVATEL as an empty string to fit the single-column
				// SKUPINA key.
				result = DBMonitoring.SledovaneSubjekty.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjekty AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsZP import = new ImportOfSubjectsZP();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// As in the other IC-based imports, subjects without an IC are neither imported
				// nor counted in progress.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjektyZP.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjektyZP.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// Limit is Licences.MZPMaximumIdentifiers, because the rows go to the ZP
					// adapter.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers) insert = false;
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
			if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers)
			{
				if (Window != null)
				{
					Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
						System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
					}));
				}
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}
		}

		/// <summary>
		/// Copies from SledovaneSubjektyDPH, with UzivateleDPH and SkupinyDPH, into the ZP tables.
		/// Skupiny holds DPH group IDs. Neither DIC nor account columns are read, so only the
		/// fields the ZP adapter takes are carried over.
		/// </summary>
		public void ImportFromDPHtoZP(System.Collections.Generic.List<int> Skupiny)
		{
			Imported = 0;

			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Creates ZP users and groups named after the selected DPH groups before the lookup
			// table is read.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyDPH, "UzivateleDPH", "SkupinyDPH", DBMonitoring.SledovaneSubjektyZP, "UzivateleZP", "SkupinyZP", Skupiny);

			DatabaseResult resultsubjektyZP = null;
			System.Data.DataTable dtsubjektyZP = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				resultsubjektyZP = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM UzivateleZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjektyZP.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjektyZP.Exception.Message);
				dtsubjektyZP = (System.Data.DataTable)resultsubjektyZP.Result;
				dtsubjektyZP.PrimaryKey = new System.Data.DataColumn[] { dtsubjektyZP.Columns["UZIVATEL"], dtsubjektyZP.Columns["SKUPINA"] };

				// Reads DPH subjects of the selected groups with group and user names; the inner
				// join to UzivateleDPH drops subjects whose group has no matching user.
				result = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleDPH AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				resultsubjektyZP = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM SkupinyZP GROUP BY NAZEV");
				if (resultsubjektyZP.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjektyZP.Exception.Message);
				dtsubjektyZP = (System.Data.DataTable)resultsubjektyZP.Result;
				dtsubjektyZP.PrimaryKey = new System.Data.DataColumn[] { dtsubjektyZP.Columns["SKUPINA"] };

				// Without the account system, only the group join is made and UZIVATEL is an empty
				// string.
				result = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsZP import = new ImportOfSubjectsZP();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// IC decides here even though the source is the DPH module, so DPH subjects
				// without an IC are left out.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjektyZP.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjektyZP.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// Same ZP licence limit as the other imports into ZP.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers) insert = false;
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
			// Notice after Update once the ZP adapter's DT has reached its limit.
			if (import.ImportAdapter.DT.Rows.Count >= Licences.MZPMaximumIdentifiers)
			{
				if (Window != null)
				{
					Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
					System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				}));
				}
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}
		}

		/// <summary>
		/// Copies from the DPH tables into SledovaneSubjekty through ImportOfSubjectsIR, with
		/// Skupiny holding DPH group IDs and Licences.MirMaximumIdentifiers as the limit.
		/// </summary>
		public void ImportFromDPHtoIR(System.Collections.Generic.List<int> Skupiny)
		{
			Imported = 0;

			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Target user and group tables are Uzivatele and Skupiny, filled from UzivateleDPH and
			// SkupinyDPH by name.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyDPH, "UzivateleDPH", "SkupinyDPH", DBMonitoring.SledovaneSubjekty, "Uzivatele", "Skupiny", Skupiny);

			DatabaseResult resultsubjekty = null;
			System.Data.DataTable dtsubjekty = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM Uzivatele AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["UZIVATEL"], dtsubjekty.Columns["SKUPINA"] };

				// Same DPH source query as in ImportFromDPHtoZP; only the target differs.
				result = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleDPH AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM Skupiny GROUP BY NAZEV");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["SKUPINA"] };

				result = DBMonitoring.SledovaneSubjektyDPH.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyDPH AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsIR import = new ImportOfSubjectsIR();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// IC filter as in the other IR imports; DIC is not read by this method.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjekty.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjekty.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// Limit for the IR adapter, checked before each row.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers) insert = false;
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
			// Notice after Update once DT holds at least Licences.MirMaximumIdentifiers rows.
			if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers)
			{
                if (Window != null)
                {
                    Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
                        System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }));
                }
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}
		}

		/// <summary>
		/// Copies from SledovaneSubjektyZP, with UzivateleZP and SkupinyZP, into SledovaneSubjekty
		/// through ImportOfSubjectsIR. Skupiny holds ZP group IDs, and the limit is
		/// Licences.MirMaximumIdentifiers.
		/// </summary>
		public void ImportFromZPtoIR(System.Collections.Generic.List<int> Skupiny)
		{
			Imported = 0;

			Common.StringBuilder builder = new Common.StringBuilder(", ");
			foreach (var item in Skupiny)
			{
				builder.AddString(string.Format("{0}", item));
			}
			var _substituted = builder.BuildString();

			// Group creation runs from the ZP tables into Uzivatele and Skupiny before the target
			// lookup is read.
			CreateGroupsFromAnotherModule(DBMonitoring.SledovaneSubjektyZP, "UzivateleZP", "SkupinyZP", DBMonitoring.SledovaneSubjekty, "Uzivatele", "Skupiny", Skupiny);

			DatabaseResult resultsubjekty = null;
			System.Data.DataTable dtsubjekty = null;

			DatabaseResult result = null;
			System.Data.DataTable dt = null;
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, UZIVATEL, SKUPINA FROM (SELECT TBL2.ID, TBL1.NAZEV AS UZIVATEL, TBL2.NAZEV AS SKUPINA FROM Uzivatele AS TBL1 INNER JOIN Skupiny AS TBL2 ON TBL1.ID = TBL2.ID_UZIVATEL) AS TABLE1 GROUP BY Uzivatel, Skupina");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["UZIVATEL"], dtsubjekty.Columns["SKUPINA"] };

				// Reads the selected ZP groups' subjects with group and user names, in the same
				// columns as the other sources.
				result = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT TBL4.*, TBL3.NAZEV AS UZIVATEL FROM (SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, TBL2.ID_UZIVATEL FROM SledovaneSubjektyZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : "") + ") AS TBL4 INNER JOIN UzivateleZP AS TBL3 ON TBL4.ID_UZIVATEL = TBL3.ID");
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			else
			{
				resultsubjekty = DBMonitoring.SledovaneSubjekty.Execute("SELECT Min(ID) AS ID, '' AS UZIVATEL, NAZEV AS SKUPINA FROM Skupiny GROUP BY NAZEV");
				if (resultsubjekty.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + resultsubjekty.Exception.Message);
				dtsubjekty = (System.Data.DataTable)resultsubjekty.Result;
				dtsubjekty.PrimaryKey = new System.Data.DataColumn[] { dtsubjekty.Columns["SKUPINA"] };

				result = DBMonitoring.SledovaneSubjektyZP.Execute("SELECT TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.NAZEV AS SKUPINA, '' AS UZIVATEL FROM SledovaneSubjektyZP AS TBL1 INNER JOIN SkupinyZP AS TBL2 ON TBL1.SKUPINA = TBL2.ID " + (_substituted.Length > 0 ? "WHERE TBL2.ID IN (" + _substituted + ")" : ""));
				if (result.State == DatabaseResult.StateEnum.Failed) throw new System.Exception("Nepodařilo se importovat subjekty. Chyba: " + result.Exception.Message);
				dt = (System.Data.DataTable)result.Result;
			}
			ImportOfSubjectsIR import = new ImportOfSubjectsIR();
			int OldPercent = 0;
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				System.Data.DataRow dr = dt.Rows[i];
				// Rows without an IC are skipped here too.
				if (dr["IC"] != DBNull.Value && dr["IC"].ToString().Length > 0)
				{
					int skupina = 0;
					System.Data.DataRow rowgroup = null;
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
					{
						rowgroup = dtsubjekty.Rows.Find(new object[] { dr["UZIVATEL"], dr["SKUPINA"] });
					}
					else
					{
						rowgroup = dtsubjekty.Rows.Find(dr["SKUPINA"]);
					}
					if (rowgroup == null) throw new Exception(string.Format("Nelze vyhledat importovanou skupinu {0}, subjekt: {1}.", dr["SKUPINA"], dr["ID"]));

					skupina = System.Convert.ToInt32(rowgroup["ID"]);
					bool insert = true;
					// IR limit, since the rows go to ImportOfSubjectsIR.
					if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers) insert = false;
					Imported += import.ImportAdapter.AddOrUpdate(dr["IC"].ToString(), dr["NAZEV"].ToString(), dr["ADRESA"].ToString(), dr["USERSYS"].ToString(), dr["POZNAMKA"].ToString(), "", "", "", "", skupina.ToString(), insert, null);
					int NewPercent = ((i + 1) * 100) / dt.Rows.Count;
					if (!OldPercent.Equals(NewPercent))
					{
						OldPercent = NewPercent;
						if (PercentChanged != null) PercentChanged(OldPercent);
					}
				}
			}
			import.ImportAdapter.Update();
			// Final check after Update; reaching the limit shows the box over Window or fills
			// Warning.
			if (import.ImportAdapter.DT.Rows.Count >= Licences.MirMaximumIdentifiers)
			{
                if (Window != null)
                {
                    Window.Invoke((System.Windows.Forms.MethodInvoker)(() => {
                        System.Windows.Forms.MessageBox.Show(Window, "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.", "Monitoring obchodních partnerů", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }));
                }
				else Warning = "Maximální počet sledovaných identifikátorů byl dosažen. Pro rozšíření počtu prosím kontaktujte syleLin.";
			}
		}
    }
}
