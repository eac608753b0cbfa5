/*
 * Edits the export profiles of one monitoring module in a dialog and keeps the edits in two
 * adapter tables until Save writes both back. The constructor wires change handlers on the file,
 * e-mail and database editor controls. Selecting a profile in the list resolves its position
 * through the IndexesOfProfiles map to one adapter row. That row is copied into the visible editor
 * while loading is raised, and later control edits write straight into the same row through
 * CurrentProfileRow. User and group combo boxes are filled from the monitored-subjects database,
 * and the Users and Groups tables turn their positions into IDs. A few actions take effect at once
 * instead of waiting for Save: resetting the last ID, testing a connection and verifying an
 * activation key.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Monitoring.Adapters;
using Monitoring.Databases.Config;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.WinForms.MonitoredSubjectsForms;
using Monitoring.WinForms.ModulesDPH;

namespace Monitoring.WinForms.Modules
{
	/// <summary>
	/// Settings form for the export profiles of this module. Each profile lives in one of two
	/// adapter tables, file/e-mail or database, and the profile list on screen shows both tables in
	/// one sequence.
	/// </summary>
	public class ZPExport : Form
	{
		/// <summary>
		/// Holds the file/e-mail profile rows (TYPE_OF_TABLE 0). The handlers edit its Table in
		/// place, Delete removes rows when a profile is deleted, and only the Save button calls
		/// Update.
		/// </summary>
		private ZPModuleExportFileMailProfilesAdapter adapter;
		/// <summary>
		/// Holds the database profile rows (TYPE_OF_TABLE 1). Besides the shared schedule, user and
		/// group columns, these rows carry connection settings, query column names and the PW
		/// column checked when the connection tab is unlocked.
		/// </summary>
		private ZPModuleExportDatabaseProfilesAdapter adapterDB;

		/// <summary>
		/// Maps a position in the combined profile list to its source table and row. TYPE_OF_TABLE
		/// is 0 for the file/e-mail adapter and 1 for the database adapter. INDEX_IN_TABLE is the
		/// row index inside that adapter's table.
		/// </summary>
		private DataTable IndexesOfProfiles;
		/// <summary>
		/// Profile list control. It raises the selection, add, copy, delete, rename and type events
		/// handled below, and its comboBox2 chooses which of the two adapters a new profile goes
		/// into.
		/// </summary>
		private ProfilesDPH profiles1;

		private Panel panel1;

		private Panel panel2;

		private Label label2;

		/// <summary>
		/// Holds the profile list. It is disabled together with panel5 when the module has no
		/// licence.
		/// </summary>
		private Panel panel3;

		private Panel panel4;

		/// <summary>
		/// Container of both editors: panel17 for file/e-mail and exportDatabaseGUI1 for database.
		/// Its Enabled state decides whether any profile can be edited, and the designer creates it
		/// disabled.
		/// </summary>
		private Panel panel5;

		private Panel panel6;

		/// <summary>
		/// Shows the stored licence key and raises VerifyKey when a new key is entered.
		/// </summary>
		private ActivationKey16 activationKey161;

		private Label label3;

		/// <summary>
		/// Resolves the selected profile through TypeIndex and ProfileIndex, so both must be set to
		/// a valid pair before any handler writes through it. While ProfileIndex is -1, indexing
		/// the rows throws.
		/// </summary>
		private DataRow CurrentProfileRow
		{
			get
			{
				if (TypeIndex == 0)
				{
					return adapter.Table.Rows[ProfileIndex];
				}
				return adapterDB.Table.Rows[ProfileIndex];
			}
		}

		/// <summary>
		/// Set by profile edits so closing the form asks before discarding unsaved changes.
		/// </summary>
		private bool changed = false;

		/// <summary>
		/// True while a profile is being copied into the controls. Handlers that check it skip
		/// writing back, so filling a control does not overwrite the row it was read from.
		/// </summary>
		private bool loading = false;

		/// <summary>
		/// Separate from the isResetting flags of the child editors, which guard the other
		/// handlers. Only the two radio button handlers read this one.
		/// </summary>
		private bool isResetting = false;

		/// <summary>
		/// Set by the save and cancel buttons so FormClosing does not ask a second time.
		/// </summary>
		private bool dontAsk = false;

		/// <summary>
		/// Whether the database connection tab has been unlocked with the profile password during
		/// this session.
		/// </summary>
		private bool unlock = false;

		private Panel panel7;

		private Label label4;

		private RadioButton radioButton2;

		private RadioButton radioButton1;

		private Panel panel8;

		/// <summary>
		/// File export settings, shown while radio button 1 is checked. Its isResetting flag guards
		/// the file handlers and both radio handlers.
		/// </summary>
		private ExportFileGUI exportFileGUI1;

		private Panel panel9;

		private Panel panel11;

		private Button button2;

		private Panel panel10;

		private Button button1;

		private Panel panel12;

		/// <summary>
		/// Hosts the type radio buttons and the scrolling file/e-mail editor. It shares panel5 with
		/// exportDatabaseGUI1, and the selection handlers keep exactly one of the two visible.
		/// </summary>
		private Panel panel13;

		private PictureBox pictureBox1;

		/// <summary>
		/// E-mail export settings, shown while radio button 2 is checked. loadProfile raises its
		/// isLoading flag around the SMTP fields, and its isResetting flag guards every e-mail
		/// handler.
		/// </summary>
		private ExportEmailGUI exportEmailGUI1;

		/// <summary>
		/// Database ID of the group at position IDGroup in Groups. It is -1 when "Vše" is selected,
		/// because that row is stored with ID -1.
		/// </summary>
		public int GroupID = 0;

		/// <summary>
		/// Database ID of the selected user, or -1 for "Vše". Without an account system several
		/// handlers force it to 1. With an account system, reloadGroups filters the group list by
		/// it.
		/// </summary>
		public int UserID = 0;

		/// <summary>
		/// Rebuilt by every successful reloadGroups call, in the same order as both group combo
		/// boxes, so a combo box index is also a row index here. The ID primary key lets the load
		/// methods find a stored group with Rows.Find.
		/// </summary>
		public DataTable Groups = null;

		/// <summary>
		/// Rebuilt by every successful reloadUsers call. It is keyed by ID so the load methods can
		/// turn a stored UZIVATEL into a combo box position.
		/// </summary>
		public DataTable Users = null;

		/// <summary>
		/// Combo box positions, not database IDs. GroupID and UserID hold the IDs of the rows at
		/// those positions.
		/// </summary>
		private int IDGroup = -1;

		/// <summary>
		/// Position of the selected user in the user combo boxes. It starts at -1 and is set by the
		/// user combo box handlers.
		/// </summary>
		private int IDUser = -1;

		/// <summary>
		/// 0 selects the file/e-mail adapter and 1 the database adapter. It picks the table used by
		/// CurrentProfileRow, by new and copied profiles and by deletes, and it is set by profile
		/// selection and by the type combo box.
		/// </summary>
		private int TypeIndex = -1;

		/// <summary>
		/// Row index inside the adapter chosen by TypeIndex, not a position in the combined list.
		/// </summary>
		private int ProfileIndex = -1;

		/// <summary>
		/// Schedule, user and group settings for file/e-mail profiles. The database editor has its
		/// own instance at exportDatabaseGUI1.exportBaseSettings1, with a parallel set of handlers.
		/// </summary>
		private ExportBaseSettings exportBaseSettings1;

		private Panel panel14;

		private Panel panel15;

		private Panel panel16;

		private Panel panel17;

		/// <summary>
		/// Database export editor. Its text boxes map to PRIPOJENI_* and DOTAZ_* columns through
		/// the exportTextBox handlers, and UnlockSetting enables its tabControl1.
		/// </summary>
		private ExportDatabaseZPGUI exportDatabaseGUI1;

		private Label label1;

		private IContainer components = null;

		/// <summary>
		/// Builds the controls, wires the handlers, creates the position map and the adapters,
		/// applies the licence and fills the list, all while loading is raised. The order matters.
		/// The map must exist before the first profile is selected, and the adapters must exist
		/// before reloadIndexOfProfiles reads their tables.
		/// </summary>
		public ZPExport()
		{
			// Keeps handlers fired by InitializeComponent and by the first profile selection from
			// writing into profile rows.
			loading = true;
			InitializeComponent();
			// Without an account system, panel29 is hidden in both base-settings instances so the
			// two editors look alike.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
			{
				exportBaseSettings1.panel29.Visible = false;
				exportDatabaseGUI1.exportBaseSettings1.panel29.Visible = false;
			}
			// The file/e-mail base settings and the database base settings are separate control
			// instances. Each gets its own handler set, and each handler writes to
			// CurrentProfileRow.
			exportBaseSettings1.LinkLabel2.Click += resetNextExport;
			exportBaseSettings1.LinkLabel1.Click += resetExportLastID;
			exportBaseSettings1.ComboBox1.SelectedIndexChanged += exportWhenChanged;
			exportBaseSettings1.comboBox6.SelectedIndexChanged += EmailComboBox6_SelectedIndexChanged;
			exportBaseSettings1.comboBox7.SelectedIndexChanged += EmailComboBox7_SelectedIndexChanged;

			// Each file editor input writes one column of the current row: the path text, the
			// format string and the event choice.
			exportFileGUI1.TextBox17.TextChanged += new EventHandler(filePathChanged);
			exportFileGUI1.FileTypeChanged += FileTypeChanged;
			exportFileGUI1.ExportWhichEvents += ExportWhichEvents;

			// Each e-mail control writes one column of the current row. Check boxes store 1 or 0,
			// and the SMTP server combo box stores its index.
			exportEmailGUI1.EmailFrom.TextChanged += EmailFrom_TextChanged;
			exportEmailGUI1.EmailTo.TextChanged += EmailTo_TextChanged;
			exportEmailGUI1.EmailSubject.TextChanged += EmailSubject_TextChanged;
			exportEmailGUI1.EmailAttVse.CheckedChanged += EmailAttVse_CheckedChanged;
			exportEmailGUI1.EmailAttPrirustky.CheckedChanged += EmailAttPrirustky_CheckedChanged;
			exportEmailGUI1.EmailMessageStart.TextChanged += EmailMessageStart_TextChanged;
			exportEmailGUI1.EmailDontSentBody.CheckedChanged += EmailDontSentBody_CheckedChanged;
			exportEmailGUI1.EmailDontSentIfNoEvents.CheckedChanged += EmailDontSentIfNoEvents_CheckedChanged;
			exportEmailGUI1.SMTP_Server.SelectedIndexChanged += SMTP_Server_SelectedIndexChanged;
			exportEmailGUI1.SMTP_Custom_ServerAddress.TextChanged += SMTP_Custom_ServerAddress_TextChanged;
			exportEmailGUI1.SMTP_Custom_ServerPort.TextChanged += SMTP_Custom_ServerPort_TextChanged;
			exportEmailGUI1.SMTP_Custom_SSL.CheckedChanged += SMTP_Custom_SSL_CheckedChanged;
			exportEmailGUI1.SMTP_Custom_UserName.TextChanged += SMTP_Custom_UserName_TextChanged;
			exportEmailGUI1.SMTP_Custom_Password.TextChanged += SMTP_Custom_Password_TextChanged;

			// The same schedule, user and group handlers as above, wired to the database editor's
			// own base settings. They are followed by the password, unlock, connection test,
			// command preview and column text handlers.
			exportDatabaseGUI1.exportBaseSettings1.LinkLabel2.Click += resetNextExportDB;
			exportDatabaseGUI1.exportBaseSettings1.LinkLabel1.Click += resetExportLastIDDB;
			exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndexChanged += exportWhenChangedDB;
			exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndexChanged += DBComboBox6_SelectedIndexChanged;
			exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndexChanged += DBComboBox7_SelectedIndexChanged;
			exportDatabaseGUI1.button1.Click += ChangePassword;
			exportDatabaseGUI1.button2.Click += UnlockSetting;
			exportDatabaseGUI1.button3.Click += CheckConnection;
			exportDatabaseGUI1.textBox1.TextChanged += exportTextBox1_TextChanged;
			exportDatabaseGUI1.textBox2.TextChanged += exportTextBox2_TextChanged;
			exportDatabaseGUI1.textBox3.TextChanged += exportTextBox3_TextChanged;
			exportDatabaseGUI1.textBox4.TextChanged += exportTextBox4_TextChanged;
			exportDatabaseGUI1.textBox6.TextChanged += exportTextBox6_TextChanged;
			exportDatabaseGUI1.textBox7.TextChanged += exportTextBox7_TextChanged;
			exportDatabaseGUI1.textBox8.TextChanged += exportTextBox8_TextChanged;
			exportDatabaseGUI1.textBox9.TextChanged += exportTextBox9_TextChanged;
            exportDatabaseGUI1.textBox10.TextChanged += exportTextBox10_TextChanged;
			exportDatabaseGUI1.textBox11.TextChanged += exportTextBox11_TextChanged;
			exportDatabaseGUI1.textBox12.TextChanged += exportTextBox12_TextChanged;
			exportDatabaseGUI1.textBox13.TextChanged += exportTextBox13_TextChanged;
			exportDatabaseGUI1.textBox15.TextChanged += exportTextBox15_TextChanged;
			exportDatabaseGUI1.textBox16.TextChanged += exportTextBox16_TextChanged;
			exportDatabaseGUI1.textBox20.TextChanged += exportTextBox20_TextChanged;
			exportDatabaseGUI1.textBox21.TextChanged += exportTextBox21_TextChanged;
			exportDatabaseGUI1.richTextBox1.TextChanged += exportRichTextBox1_TextChanged;
			exportDatabaseGUI1.richTextBox3.TextChanged += exportRichTextBox3_TextChanged;
			exportDatabaseGUI1.comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
			exportDatabaseGUI1.comboBox2.SelectedIndexChanged += comboBox2_SelectedIndexChanged;
			exportDatabaseGUI1.button4.Click += ShowCommand;
			// Built before reloadIndexOfProfiles and SelectFirstProfile, because selecting a
			// profile reads this table.
			IndexesOfProfiles = new DataTable();
			// ID is the position in the combined list and the primary key. Positions come from the
			// row count at insert time, so after a rebuild they run 0, 1, 2 without gaps.
			IndexesOfProfiles.Columns.Add("ID", typeof(int));
			IndexesOfProfiles.Columns.Add("TYPE_OF_TABLE", typeof(int));
			IndexesOfProfiles.Columns.Add("INDEX_IN_TABLE", typeof(int));
			IndexesOfProfiles.PrimaryKey = new DataColumn[1]
			{
				IndexesOfProfiles.Columns["ID"]
			};
			// Item order must match TYPE_OF_TABLE: index 0 is file/e-mail and index 1 is database.
			// ProfileSelectionChanged assigns TypeIndex straight to SelectedIndex.
			profiles1.comboBox2.Items.Add("Export do souboru/emailu");
			profiles1.comboBox2.Items.Add("Export do databáze");
			profiles1.comboBox2.SelectedIndex = 0;
			adapter = new ZPModuleExportFileMailProfilesAdapter();
			adapterDB = new ZPModuleExportDatabaseProfilesAdapter();
			// Without a licence, the profile list and the editor stay disabled. The adapters are
			// still created so the form can load.
			if (Licences.ZPModuleExport)
			{
				// The key box shows the stored key, and the profile list is limited to the
				// licensed number of profiles.
				activationKey161.FillKEY(Licences.ZPModuleExportZPKey);
				profiles1.SetMaxmimumProfiles(Licences.ZPModuleExportMaximumProfiles);
			}
			else
			{
				panel3.Enabled = false;
				panel5.Enabled = false;
			}
			// Reacts to licence changes while the form is open, for example after a key has been
			// activated below.
			Licences.ZPModuleExportChanged += Licences_DPHModuleExportChanged;
			// Fills the list and the map from the loaded adapter tables, file/e-mail profiles
			// first.
			reloadIndexOfProfiles();
			profiles1.SelectFirstProfile();
			// With no profiles there is no row to bind the editor to, so it stays disabled.
			if (profiles1.ProfilesCount == 0)
			{
				panel5.Enabled = false;
			}
			else
			{
				panel5.Enabled = true;
			}
			// Cleared last, so the handlers guarded by loading begin writing only after the form
			// has been fully set up.
			loading = false;
		}

		/// <summary>
		/// Licence change callback. The parameters are not used; the current state is read again
		/// from Licences.
		/// </summary>
		private void Licences_DPHModuleExportChanged(bool active, int maximumProfiles)
		{
			// Refreshes the key box and the profile limit the same way the constructor does.
			if (Licences.ZPModuleExport)
			{
				activationKey161.FillKEY(Licences.ZPModuleExportZPKey);
				profiles1.SetMaxmimumProfiles(Licences.ZPModuleExportMaximumProfiles);
				panel3.Enabled = true;
				// The editor stays disabled after activation until a profile is selected or added.
				panel5.Enabled = false;
			}
			else
			{
				// Losing the licence disables the list and the editor. Rows already edited stay in
				// the adapter tables, and the Save button can still write them.
				panel3.Enabled = false;
				panel5.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilds the combined list with every file/e-mail profile first, then every database
		/// profile. With 2 file rows and 1 database row, the IDs are 0, 1 and 2, with types 0, 0, 1
		/// and indexes 0, 1, 0. It must run again after any delete, because the row indexes shift.
		/// </summary>
		private void reloadIndexOfProfiles()
		{
			// The map and the list are cleared together so that list positions and map IDs both
			// start again at 0.
			IndexesOfProfiles.Clear();
			profiles1.ClearProfiles();
			for (int i = 0; i < adapter.Table.Rows.Count; i++)
			{
				profiles1.AddProfile(adapter.Table.Rows[i]["NAME"].ToString());
				DataRow indexRow = IndexesOfProfiles.NewRow();
				// Using the row count as ID lets the database loop continue the numbering where
				// the file loop stopped, instead of restarting at 0.
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = 0;
				indexRow["INDEX_IN_TABLE"] = i;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
			for (int j = 0; j < adapterDB.Table.Rows.Count; j++)
			{
				profiles1.AddProfile(adapterDB.Table.Rows[j]["NAME"].ToString());
				DataRow indexRow = IndexesOfProfiles.NewRow();
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = 1;
				indexRow["INDEX_IN_TABLE"] = j;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
		}

		/// <summary>
		/// Fills both user combo boxes with "Vše" (ID -1) first, then the users in name order, then
		/// an action item for adding a user. Users keeps the same order, so a combo box index is
		/// also a row index in Users.
		/// </summary>
		private void reloadUsers(int IDGroup, int IDUser)
		{
			// Both user combo boxes are cleared and filled with the same items, so one position
			// means the same user in either editor.
			exportBaseSettings1.comboBox7.Items.Clear();
			exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Clear();
			// Users are sorted by name. This order fixes the positions in both combo boxes and in
			// Users.
			DatabaseResult databaseResult = MdbClient.Execute("SELECT ID, NAZEV FROM UZIVATELEZP ORDER BY NAZEV", SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password);
			if (databaseResult.State == DatabaseResult.StateEnum.ResultFilled)
			{
				using (DataTable dataTable = (DataTable)databaseResult.Result)
				{
					// A new Users table replaces the old one on each successful call. Positions
					// taken from the old table, such as IDUser, are not remapped.
					Users = new DataTable();
					Users.Columns.Add("ID", typeof(int));
					Users.Columns.Add("NAZEV", typeof(string));
					Users.PrimaryKey = new DataColumn[1]
					{
						Users.Columns["ID"]
					};
					exportBaseSettings1.comboBox7.Items.Add("Vše");
					exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add("Vše");
					DataRow dataRow = Users.NewRow();
					dataRow["ID"] = -1;
					dataRow["NAZEV"] = "Vše";
					Users.Rows.Add(dataRow);
					foreach (DataRow row in dataTable.Rows)
					{
						exportBaseSettings1.comboBox7.Items.Add(row["NAZEV"].ToString());
						exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add(row["NAZEV"].ToString());
						DataRow userRow = Users.NewRow();
						userRow["ID"] = row["ID"];
						userRow["NAZEV"] = row["NAZEV"];
						Users.Rows.Add(userRow);
					}
					// The action item comes last and has no Users row, so its index equals
					// Users.Rows.Count. The user handlers open the user manager for it and reload
					// the list before they read Users.
					exportBaseSettings1.comboBox7.Items.Add("Přidat uživatele");
					exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Add("Přidat uživatele");
					// Only the combo box of the active profile type gets a selection. The IDUser
					// parameter shadows the field of the same name.
					if (TypeIndex == 0)
					{
						// The requested index is used only when more than one user exists and the
						// index is in range. Otherwise "Vše" is selected.
						if (dataTable.Rows.Count > 1 && IDUser < exportBaseSettings1.comboBox7.Items.Count && IDUser > -1)
						{
							// For example, with three users the items are "Vše", the three names
							// and the action item, so Items.Count is 5. A request for index 2
							// selects the second user by name and reads UserID from Users row 2.
							exportBaseSettings1.comboBox6.Enabled = true;
							exportBaseSettings1.comboBox7.SelectedIndex = IDUser;
							UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
						}
						else
						{
							// With an account system and at most one user, group selection is
							// disabled.
							if (dataTable.Rows.Count <= 1 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
							{
								exportBaseSettings1.comboBox6.Enabled = false;
							}
							else
							{
								exportBaseSettings1.comboBox6.Enabled = true;
							}
							exportBaseSettings1.comboBox7.SelectedIndex = 0;
						}
					}
					else if (dataTable.Rows.Count > 1 && IDUser < exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count && IDUser > -1)
					{
						exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;
						exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = IDUser;
						UserID = Convert.ToInt32(Users.Rows[IDUser]["ID"]);
					}
					else
					{
						if (dataTable.Rows.Count <= 1 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
						{
							exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = false;
						}
						else
						{
							exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;
						}
						exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = 0;
					}
					return;
				}
			}
			// Reached only when the query did not fill a result.
			MessageBox.Show(databaseResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Same layout as reloadUsers: "Vše" (ID -1), then groups, then an action item for adding a
		/// group. With an account system, only the groups of the current UserID are listed, so
		/// UserID must be set before this runs.
		/// </summary>
		private void reloadGroups(int IDGroup, int IDUser)
		{
			exportBaseSettings1.comboBox6.Items.Clear();
			exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Clear();
			DatabaseResult databaseResult = null;
			// With an account system, only groups whose ID_UZIVATEL equals UserID are read. When
			// "Vše" is the selected user, UserID is -1 and the filter uses -1.
			databaseResult = ((AppSettings.AccountSystem != AppSettings.AccountSystemEnum.WithAccountSystem) ? MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYZP ORDER BY NAZEV"), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password) : MdbClient.Execute(string.Format("SELECT ID, NAZEV FROM SKUPINYZP WHERE ID_UZIVATEL = {0} ORDER BY NAZEV", UserID), SledovaneSubjektyDBZP.Path, SledovaneSubjektyDBZP.Password));
			if (databaseResult.State == DatabaseResult.StateEnum.ResultFilled)
			{
				using (DataTable dataTable = (DataTable)databaseResult.Result)
				{
					Groups = new DataTable();
					Groups.Columns.Add("ID", typeof(int));
					Groups.Columns.Add("NAZEV", typeof(string));
					Groups.PrimaryKey = new DataColumn[1]
					{
						Groups.Columns["ID"]
					};
					exportBaseSettings1.comboBox6.Items.Add("Vše");
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add("Vše");
					DataRow dataRow = Groups.NewRow();
					dataRow["ID"] = -1;
					dataRow["NAZEV"] = "Vše";
					Groups.Rows.Add(dataRow);
					foreach (DataRow row in dataTable.Rows)
					{
						exportBaseSettings1.comboBox6.Items.Add(row["NAZEV"].ToString());
						exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add(row["NAZEV"].ToString());
						DataRow groupRow = Groups.NewRow();
						groupRow["ID"] = row["ID"];
						groupRow["NAZEV"] = row["NAZEV"];
						Groups.Rows.Add(groupRow);
					}
					exportBaseSettings1.comboBox6.Items.Add("Přidat novou skupinu");
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Add("Přidat novou skupinu");
					// Both combo boxes get the same selection, unlike reloadUsers, which sets only
					// the active type's combo box.
					if (dataTable.Rows.Count > 0 && IDGroup < exportBaseSettings1.comboBox6.Items.Count && IDGroup > -1)
					{
						// For example, with groups A and B and IDGroup 2, both combo boxes select
						// B and GroupID becomes B's ID. Every caller here passes -1, so the else
						// branches run.
						exportBaseSettings1.comboBox6.SelectedIndex = IDGroup;
						GroupID = Convert.ToInt32(Groups.Rows[IDGroup]["ID"]);
					}
					else
					{
						// Setting index 0 on the freshly cleared list raises
						// EmailComboBox6_SelectedIndexChanged. That handler sets GroupID to the
						// "Vše" ID -1 and, when loading is false, writes it to SKUPINA.
						exportBaseSettings1.comboBox6.SelectedIndex = 0;
					}
					if (dataTable.Rows.Count > 0 && IDGroup < exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count && IDGroup > -1)
					{
						exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = IDGroup;
						GroupID = Convert.ToInt32(Groups.Rows[IDGroup]["ID"]);
					}
					else
					{
						exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = 0;
					}
					return;
				}
			}
			MessageBox.Show(databaseResult.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Save. CheckNeededColumns may let the user cancel, and then nothing is written and the
		/// form stays open.
		/// </summary>
		private void button2_Click(object sender, EventArgs e)
		{
			if (CheckNeededColumns())
			{
				dontAsk = true;
				// Both adapters are written, whichever profile type was edited.
				adapter.Update();
				adapterDB.Update();
				Close();
			}
		}

		/// <summary>
		/// Cancel asks on every click, even when changed is false. Only No keeps the form open.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No)
			{
				dontAsk = true;
				Close();
			}
		}

		/// <summary>
		/// Asks only for edits made outside the save and cancel buttons, such as closing the window
		/// directly.
		/// </summary>
		private void DPHExport_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Only renames, adds, copies and deletes set changed. Edits made through the detail
			// controls do not set it, so those edits alone close without this prompt.
			if (!dontAsk && changed && MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The index comes from the combined list. The row is looked up in IndexesOfProfiles, and
		/// TypeIndex and ProfileIndex are set before the matching editor is loaded. An index
		/// outside the table leaves the state unchanged.
		/// </summary>
		private void profiles1_ProfileSelectionChanged(int profileIndex)
		{
			loading = true;
			DataRow dataRow = null;
			// The map is read by row position. Position and the ID column agree because
			// reloadIndexOfProfiles and the add handlers both take the ID from the row count.
			if (IndexesOfProfiles.Rows.Count > profileIndex)
			{
				dataRow = IndexesOfProfiles.Rows[profileIndex];
			}
			if (dataRow != null)
			{
				TypeIndex = Convert.ToInt32(dataRow["TYPE_OF_TABLE"]);
				ProfileIndex = Convert.ToInt32(dataRow["INDEX_IN_TABLE"]);
				profiles1.comboBox2.SelectedIndex = TypeIndex;
				if (TypeIndex == 0)
				{
					panel17.Visible = true;
					exportDatabaseGUI1.Visible = false;
					// Only the file/e-mail branch enables panel5 here. The database branch leaves
					// panel5 as it was.
					panel5.Enabled = true;
					loadProfile();
				}
				else
				{
					panel17.Visible = false;
					exportDatabaseGUI1.Visible = true;
					SettingDB_nacist();
				}
			}
			// loadProfile and SettingDB_nacist both clear loading when they finish, so the flag is
			// already false after either call.
			loading = false;
		}

		/// <summary>
		/// Changes only the visible editor. No profile row is created or switched here.
		/// </summary>
		private void profiles1_TypeSelectionChanged(int typeIndex)
		{
			// Only TypeIndex changes here, not ProfileIndex. CurrentProfileRow therefore points at
			// the same row index in the other table until a profile is selected again.
			TypeIndex = typeIndex;
			if (typeIndex == 0)
			{
				profiles1.comboBox2.SelectedIndex = 0;
				panel17.Visible = true;
				exportDatabaseGUI1.Visible = false;
			}
			else
			{
				profiles1.comboBox2.SelectedIndex = 1;
				panel17.Visible = false;
				exportDatabaseGUI1.Visible = true;
			}
		}

		/// <summary>
		/// Ignored while loading so that filling the list does not rename rows. The change flag is
		/// still set.
		/// </summary>
		private void profiles1_ProfileNameChanged(int profileIndex, string name)
		{
			changed = true;
			if (!loading)
			{
				if (TypeIndex == 0)
				{
					// TypeIndex and ProfileIndex of the current selection choose the row. The
					// profileIndex argument is not read.
					adapter.Table.Rows[ProfileIndex]["NAME"] = name;
				}
				else
				{
					adapterDB.Table.Rows[ProfileIndex]["NAME"] = name;
				}
			}
		}

		/// <summary>
		/// The new row goes into the table of the current TypeIndex and is appended to the index
		/// map. Its combined position equals the current count only while new rows are added after
		/// all existing ones.
		/// </summary>
		private void profiles1_ProfileAdded(string name)
		{
			panel5.Show();
			changed = true;
			panel5.Enabled = true;
			// The type cannot be switched after adding, because the new row already belongs to one
			// table.
			profiles1.comboBox2.Enabled = false;
			if (TypeIndex == 0)
			{
				// New ID is the maximum existing ID plus one. For example, IDs 3 and 7 give 8.
				int maxID = adapter.GetMaxID;
				// Rows.Add() appends a row with the table's column defaults. Only ID, NAME and
				// EXPORT_WHEN are filled in below.
				adapter.Table.Rows.Add();
				adapter.Table.Rows[adapter.Table.Rows.Count - 1]["ID"] = maxID + 1;
				adapter.Table.Rows[adapter.Table.Rows.Count - 1]["NAME"] = name;
				// 0 matches the first export interval item.
				adapter.Table.Rows[adapter.Table.Rows.Count - 1]["EXPORT_WHEN"] = 0;
				// For example, with 2 file rows and 1 database row, a new file profile gets map ID
				// 3, type 0 and index 2. After the next reloadIndexOfProfiles it moves to position
				// 2, and the database profile moves to 3.
				DataRow indexRow = IndexesOfProfiles.NewRow();
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = TypeIndex;
				indexRow["INDEX_IN_TABLE"] = adapter.Table.Rows.Count - 1;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
			else
			{
				int maxID = adapterDB.GetMaxID;
				adapterDB.Table.Rows.Add();
				adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["ID"] = maxID + 1;
				adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["NAME"] = name;
				adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["EXPORT_WHEN"] = 0;
				// A new database profile gets a default password for unlocking its connection
				// settings.
				adapterDB.Table.Rows[adapterDB.Table.Rows.Count - 1]["PW"] = "Admin";
				DataRow indexRow = IndexesOfProfiles.NewRow();
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = TypeIndex;
				indexRow["INDEX_IN_TABLE"] = adapterDB.Table.Rows.Count - 1;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
		}

		/// <summary>
		/// Copies every column of the selected profile, then replaces the ID, the name, the
		/// schedule and, for database profiles, the password. It needs a valid CurrentProfileRow
		/// and the same TypeIndex as that row.
		/// </summary>
		private void profiles1_ProfileAddedCopy(string name)
		{
			changed = true;
			panel5.Enabled = true;
			profiles1.comboBox2.Enabled = false;
			if (TypeIndex == 0)
			{
				int maxID = adapter.GetMaxID;
				// NewRow gives a detached row with the table's schema, so every source column can
				// be copied by name before the row is added.
				DataRow newProfileRow = adapter.Table.NewRow();
				foreach (DataColumn column in adapter.Table.Columns)
				{
					newProfileRow[column.ColumnName] = CurrentProfileRow[column.ColumnName];
				}
				newProfileRow["ID"] = maxID + 1;
				newProfileRow["NAME"] = name;
				// Values such as LAST_ID, LAST_EXPORT and NEXT_EXPORT are copied as they are. Only
				// the columns overwritten here differ from the source.
				newProfileRow["EXPORT_WHEN"] = 0;
				adapter.Table.Rows.Add(newProfileRow);
				DataRow indexRow = IndexesOfProfiles.NewRow();
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = TypeIndex;
				indexRow["INDEX_IN_TABLE"] = adapter.Table.Rows.Count - 1;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
			else
			{
				int maxID = adapterDB.GetMaxID;
				// The copy also takes the connection and query settings. The password is replaced
				// with the default that new database profiles receive.
				DataRow newProfileRow = adapterDB.Table.NewRow();
				foreach (DataColumn column in adapterDB.Table.Columns)
				{
					newProfileRow[column.ColumnName] = CurrentProfileRow[column.ColumnName];
				}
				newProfileRow["ID"] = maxID + 1;
				newProfileRow["NAME"] = name;
				newProfileRow["EXPORT_WHEN"] = 0;
				newProfileRow["PW"] = "Admin";
				adapterDB.Table.Rows.Add(newProfileRow);
				DataRow indexRow = IndexesOfProfiles.NewRow();
				indexRow["ID"] = IndexesOfProfiles.Rows.Count;
				indexRow["TYPE_OF_TABLE"] = TypeIndex;
				indexRow["INDEX_IN_TABLE"] = adapterDB.Table.Rows.Count - 1;
				IndexesOfProfiles.Rows.Add(indexRow);
			}
		}

		/// <summary>
		/// The profileIndex argument is not used. ProfileIndex from the current selection decides
		/// which row is removed, and the index map is rebuilt afterwards because the later rows
		/// shift down.
		/// </summary>
		private void profiles1_ProfileDeleted(int profileIndex)
		{
			changed = true;
			loading = true;
			// Delete receives the row index inside the adapter's own table, not the list position.
			if (TypeIndex == 0)
			{
				adapter.Delete(ProfileIndex);
				if (profiles1.ProfilesCount == 0)
				{
					panel5.Enabled = false;
					// loading is raised at this point, so Reset and Clear_Form run without the
					// guarded text handlers writing the emptied values into a row.
					Reset();
				}
			}
			else
			{
				adapterDB.Delete(ProfileIndex);
				if (profiles1.ProfilesCount == 0)
				{
					Clear_Form();
					panel5.Enabled = false;
				}
			}
			// After the rebuild, TypeIndex and ProfileIndex still hold the deleted row's values
			// until another profile is selected.
			reloadIndexOfProfiles();
			loading = false;
		}

		/// <summary>
		/// isResetting stops the radio button handlers from writing TYPE into the profile row while
		/// both buttons are cleared.
		/// </summary>
		private void Reset()
		{
			isResetting = true;
			exportBaseSettings1.reset();
			exportFileGUI1.reset();
			exportEmailGUI1.reset();
			// The radio handlers return early during the reset, so the file and e-mail editors
			// keep whatever visibility they had.
			radioButton1.Checked = false;
			radioButton1.BackColor = Color.Transparent;
			radioButton1.ForeColor = Color.Black;
			radioButton2.Checked = false;
			radioButton2.BackColor = Color.Transparent;
			radioButton2.ForeColor = Color.Black;
			isResetting = false;
		}

		/// <summary>
		/// Copies the selected file/e-mail profile into the controls. The loading flag and the
		/// child isLoading flag stop the change handlers from writing the values back.
		/// </summary>
		private void loadProfile()
		{
			loading = true;
			Reset();

			// Without an account system, every profile is fixed to user 1 and the row is updated
			// to match.
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
			{
				UserID = 1;
				CurrentProfileRow["UZIVATEL"] = UserID;
			}

            // Passing -1 selects "Vše" in the user combo box. The stored user is selected further
            // down, after the other fields have been filled.
            reloadUsers(IDGroup, -1);

			// TYPE is compared as a string, so a numeric value in the column matches neither
			// branch and both radio buttons stay unchecked.
			if (CurrentProfileRow["TYPE"].Equals("0"))
			{
				// Checking a button raises its handler, which does not check loading. The handler
				// switches the visible editor between file and e-mail.
				radioButton1.Checked = true;
			}
			else if (CurrentProfileRow["TYPE"].Equals("1"))
			{
				radioButton2.Checked = true;
			}
            // Turns the stored interval into a combo box index. exportWhenChanged does the
            // reverse, so the two tables must stay in step. For example, 1440 maps to index 6.
            // Unknown values fall back to index 0.
            int exportWhenIndex = 0;
            switch (CurrentProfileRow["EXPORT_WHEN"].ToString())
            {
                case "0":
                    exportWhenIndex = 0;
                    break;
                case "30":
                    exportWhenIndex = 1;
                    break;
                case "60":
                    exportWhenIndex = 2;
                    break;
                case "120":
                    exportWhenIndex = 3;
                    break;
                case "240":
                    exportWhenIndex = 4;
                    break;
                case "720":
                    exportWhenIndex = 5;
                    break;
                case "1440":
                    exportWhenIndex = 6;
                    break;
                case "1920":
                    exportWhenIndex = 7;
                    break;
                case "2880":
                    exportWhenIndex = 8;
                    break;
                case "4320":
                    exportWhenIndex = 9;
                    break;
                case "5760":
                    exportWhenIndex = 10;
                    break;
                case "7200":
                    exportWhenIndex = 11;
                    break;
                case "8640":
                    exportWhenIndex = 12;
                    break;
                case "10080":
                    exportWhenIndex = 13;
                    break;
                default:
                    exportWhenIndex = 0;
                    break;
            }
            // When the assignment raises exportWhenChanged, that handler checks only its reset
            // flag and writes the matching interval back to the row. An interval missing from the
            // table is therefore stored as 0.
            exportBaseSettings1.ComboBox1.SelectedIndex = exportWhenIndex;
			// The labels are replaced only for non-empty values. Otherwise they keep the text left
			// by exportBaseSettings1.reset.
			if (CurrentProfileRow["NEXT_EXPORT"] != null && CurrentProfileRow["NEXT_EXPORT"] != DBNull.Value)
			{
				// "yyy" gives the year with at least three digits, for example 2024 prints as
				// 2024.
				exportBaseSettings1.label2.Text = $"{Convert.ToDateTime(CurrentProfileRow["NEXT_EXPORT"]):dd.MM.yyy HH:mm}";
			}
			if (CurrentProfileRow["LAST_EXPORT"] != null && CurrentProfileRow["LAST_EXPORT"] != DBNull.Value)
			{
				exportBaseSettings1.label3.Text = $"{Convert.ToDateTime(CurrentProfileRow["LAST_EXPORT"]):dd.MM.yyy HH:mm}";
			}
			if (CurrentProfileRow["LAST_ID"] != null && CurrentProfileRow["LAST_ID"] != DBNull.Value)
			{
				exportBaseSettings1.label4.Text = $"{Convert.ToInt32(CurrentProfileRow["LAST_ID"])}";
			}

            if (CurrentProfileRow["FORMAT"] != null && CurrentProfileRow["FORMAT"] != DBNull.Value)
            {
                if (CurrentProfileRow["FORMAT"].ToString().Equals("CSV"))
                {
                    // CSV checks RadioButton2 and XML checks RadioButton1. Any other stored format
                    // leaves both buttons as the reset left them.
                    exportFileGUI1.RadioButton2.Checked = true;
                }
                else if (CurrentProfileRow["FORMAT"].ToString().Equals("XML"))
                {
                    exportFileGUI1.RadioButton1.Checked = true;
                }
            }
            if (CurrentProfileRow["FILEPATH"] != null && CurrentProfileRow["FILEPATH"] != DBNull.Value)
            {
                // Setting the text raises filePathChanged, which writes the same path back to
                // FILEPATH.
                exportFileGUI1.TextBox17.Text = $"{CurrentProfileRow["FILEPATH"]}";
            }
            if (CurrentProfileRow["EXPORT_WHICH_EVENTS"] != null && CurrentProfileRow["EXPORT_WHICH_EVENTS"] != DBNull.Value)
            {
                if (CurrentProfileRow["EXPORT_WHICH_EVENTS"].ToString().Equals("0"))
                {
                    exportFileGUI1.RadioButton3.Checked = true;
                }
                else if (CurrentProfileRow["EXPORT_WHICH_EVENTS"].ToString().Equals("1"))
                {
                    exportFileGUI1.RadioButton4.Checked = true;
                }
            }

			// isLoading is set only around the SMTP fields.
			exportEmailGUI1.isLoading = true;
			// DBNull falls back to the first SMTP choice. A stored number is used directly as the
			// index, so it has to be within the SMTP_Server items.
			exportEmailGUI1.SMTP_Server.SelectedIndex = ((CurrentProfileRow["EMAIL_SMTP"] == DBNull.Value) ? 0 : Convert.ToInt32(CurrentProfileRow["EMAIL_SMTP"]));
			// A default sender is put in for SMTP option 0. The stored EMAIL_FROM set below
			// replaces it once isLoading is off.
			if (exportEmailGUI1.SMTP_Server.SelectedIndex == 0)
			{
				exportEmailGUI1.EmailFrom.Text = "info@mailer.example";
			}
			// The handlers wired in the constructor check only isResetting, so each assignment
			// also writes its value back into the row.
			exportEmailGUI1.SMTP_Custom_ServerAddress.Text = CurrentProfileRow["EMAIL_SMTP_ADDRESS"].ToString();
			exportEmailGUI1.SMTP_Custom_ServerPort.Text = CurrentProfileRow["EMAIL_SMTP_PORT"].ToString();
			// SSL is on only for a stored 1. DBNull and any other number give false, and the check
			// boxes below follow the same rule.
			exportEmailGUI1.SMTP_Custom_SSL.Checked = ((CurrentProfileRow["EMAIL_SMTP_SSL"] == DBNull.Value) ? false : ((Convert.ToInt32(CurrentProfileRow["EMAIL_SMTP_SSL"]) == 1) ? true : false));
			exportEmailGUI1.SMTP_Custom_UserName.Text = CurrentProfileRow["EMAIL_SMTP_USERNAME"].ToString();
			exportEmailGUI1.SMTP_Custom_Password.Text = CurrentProfileRow["EMAIL_SMTP_PASSWORD"].ToString();
			exportEmailGUI1.isLoading = false;
			exportEmailGUI1.EmailFrom.Text = CurrentProfileRow["EMAIL_FROM"].ToString();
			exportEmailGUI1.EmailTo.Text = CurrentProfileRow["EMAIL_TO"].ToString();
			exportEmailGUI1.EmailSubject.Text = CurrentProfileRow["EMAIL_SUBJECT"].ToString();
			exportEmailGUI1.EmailAttVse.Checked = ((CurrentProfileRow["EMAIL_ATT_VSE"] == DBNull.Value) ? false : ((Convert.ToInt32(CurrentProfileRow["EMAIL_ATT_VSE"]) == 1) ? true : false));
			exportEmailGUI1.EmailAttPrirustky.Checked = ((CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"] == DBNull.Value) ? false : ((Convert.ToInt32(CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"]) == 1) ? true : false));
			exportEmailGUI1.EmailMessageStart.Text = CurrentProfileRow["EMAIL_MESSAGESTART"].ToString();
			exportEmailGUI1.EmailDontSentBody.Checked = ((CurrentProfileRow["EMAIL_DONTSENDBODY"] == DBNull.Value) ? false : ((Convert.ToInt32(CurrentProfileRow["EMAIL_DONTSENDBODY"]) == 1) ? true : false));
			exportEmailGUI1.EmailDontSentIfNoEvents.Checked = ((CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"] == DBNull.Value) ? false : ((Convert.ToInt32(CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"]) == 1) ? true : false));

			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				// Checked against the combo box size before selecting. If the stored user is no
				// longer listed, the selection is cleared.
				if (CurrentProfileRow["UZIVATEL"] != DBNull.Value && Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < exportBaseSettings1.comboBox7.Items.Count)
				{
					// Rows.Find searches the ID key of Users. For a stored ID that is not listed,
					// IndexOf returns -1 and passes the size check, and the null branch then
					// clears the selection. For example, the second user by name sits at position
					// 2.
					DataRow dataRow = Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]));
					if (dataRow != null)
					{
						exportBaseSettings1.comboBox7.SelectedIndex = Users.Rows.IndexOf(dataRow);
					}
					else
					{
						exportBaseSettings1.comboBox7.SelectedIndex = -1;
					}
				}
			}
			// The same check for the stored group.
			if (CurrentProfileRow["SKUPINA"] != DBNull.Value && Groups.Rows.IndexOf(Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"]))) < exportBaseSettings1.comboBox6.Items.Count)
			{
				// By this point Groups has been rebuilt, because the user combo box handler calls
				// reloadGroups whenever the user selection changes.
				DataRow groupRow = Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"]));
				if (groupRow != null)
				{
					// Selecting raises EmailComboBox6_SelectedIndexChanged. It updates GroupID and
					// IDGroup, but does not write SKUPINA because loading is still true.
					exportBaseSettings1.comboBox6.SelectedIndex = Groups.Rows.IndexOf(groupRow);
				}
				else
				{
					exportBaseSettings1.comboBox6.SelectedIndex = -1;
				}
			}
			loading = false;
		}

		/// <summary>
		/// Radio button 1 is the file export (TYPE 0). It shows the file settings and hides the
		/// e-mail settings.
		/// </summary>
		private void radioButton1_CheckedChanged(object sender, EventArgs e)
		{
			if (exportFileGUI1.isResetting || isResetting)
			{
				return;
			}

			if (radioButton1.Checked)
			{
				CurrentProfileRow["TYPE"] = 0;
				// The checked button is highlighted, and the other one gets back the plain colours
				// that Reset also uses.
				radioButton1.BackColor = Color.Orange;
				radioButton1.ForeColor = Color.White;
				radioButton2.BackColor = Color.Transparent;
				radioButton2.ForeColor = Color.Black;
				exportFileGUI1.Visible = true;
				exportEmailGUI1.Visible = false;
			}
		}

		/// <summary>
		/// Radio button 2 is the e-mail export (TYPE 1).
		/// </summary>
		private void radioButton2_CheckedChanged(object sender, EventArgs e)
		{
			if (exportFileGUI1.isResetting || isResetting)
			{
				return;
			}

			if (radioButton2.Checked)
			{
				// Mirror of radioButton1_CheckedChanged: it writes TYPE 1, swaps the highlight and
				// shows the e-mail editor instead of the file editor.
				CurrentProfileRow["TYPE"] = 1;
				radioButton2.BackColor = Color.Orange;
				radioButton2.ForeColor = Color.White;
				radioButton1.BackColor = Color.Transparent;
				radioButton1.ForeColor = Color.Black;
				exportFileGUI1.Visible = false;
				exportEmailGUI1.Visible = true;
			}
		}

		/// <summary>
		/// Clearing NEXT_EXPORT leaves the next run time empty in the profile row.
		/// </summary>
		private void resetNextExport(object sender, EventArgs e)
		{
			if (!exportBaseSettings1.isResetting)
			{
				// The cleared value stays in memory, like other row edits, until Save calls
				// adapter.Update.
				CurrentProfileRow["NEXT_EXPORT"] = DBNull.Value;
				exportBaseSettings1.label2.Text = "";
			}
		}

		/// <summary>
		/// Deletes this profile's sent-record markers from the configuration database right away,
		/// outside the Save button. LAST_ID is set to 0 only if the delete succeeds.
		/// </summary>
		private void resetExportLastID(object sender, EventArgs e)
		{
			if (!exportBaseSettings1.isResetting)
			{
				// This DELETE runs at once against the configuration database, and Cancel does not
				// undo it. The profile ID is converted to an int before it is put into the
				// statement.
				DatabaseResult databaseResult = MdbClient.ExecuteNonQuery($"DELETE FROM ZPModuleExportFileMailSledIdent WHERE PROFILE_ID = {Convert.ToInt32(CurrentProfileRow["ID"])}", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
				if (databaseResult.State == DatabaseResult.StateEnum.NotSuccess)
				{
					MessageBox.Show("Nepodařilo se resetovat Poslední ID. " + databaseResult.Exception.Message);
				}
				else
				{
					// LAST_ID itself changes only in memory and still needs Save to be stored.
					CurrentProfileRow["LAST_ID"] = 0;
					exportBaseSettings1.label4.Text = "0";
				}
			}
		}

		/// <summary>
		/// Combo box index to interval value, the reverse of the table in loadProfile. Index 6
		/// gives 1440, and any index outside 0 to 13 gives 0.
		/// </summary>
		private void exportWhenChanged(object sender, EventArgs e)
		{
			if (!exportBaseSettings1.isResetting)
			{
				// For example, index 3 stores 120 and index 13 stores 10080. A SelectedIndex of -1
				// falls to the default and stores 0.
				int value = 0;
				switch (exportBaseSettings1.ComboBox1.SelectedIndex)
				{
					case 0:
						value = 0;
						break;
					case 1:
						value = 30;
						break;
					case 2:
						value = 60;
						break;
					case 3:
						value = 120;
						break;
					case 4:
						value = 240;
						break;
					case 5:
						value = 720;
						break;
					case 6:
						value = 1440;
						break;
					case 7:
						value = 1920;
						break;
					case 8:
						value = 2880;
						break;
					case 9:
						value = 4320;
						break;
					case 10:
						value = 5760;
						break;
					case 11:
						value = 7200;
						break;
					case 12:
						value = 8640;
						break;
					case 13:
						value = 10080;
						break;
					default:
						value = 0;
						break;
				}
				CurrentProfileRow["EXPORT_WHEN"] = value;
			}
		}

		/// <summary>
		/// Copies the path text into FILEPATH on each change, skipped only while the file editor
		/// resets itself.
		/// </summary>
		private void filePathChanged(object sender, EventArgs e)
		{
			if (!exportFileGUI1.isResetting)
			{
				CurrentProfileRow["FILEPATH"] = exportFileGUI1.TextBox17.Text;
			}
		}

		/// <summary>
		/// Stores the format string raised by the file editor in FORMAT without changing it.
		/// loadProfile recognises CSV and XML.
		/// </summary>
		private void FileTypeChanged(string fileType)
		{
			if (!exportFileGUI1.isResetting)
			{
				CurrentProfileRow["FORMAT"] = fileType;
			}
		}

		/// <summary>
		/// Stores the event choice in EXPORT_WHICH_EVENTS. loadProfile maps 0 and 1 back to the two
		/// radio buttons.
		/// </summary>
		private void ExportWhichEvents(int type)
		{
			if (!exportFileGUI1.isResetting)
			{
				CurrentProfileRow["EXPORT_WHICH_EVENTS"] = type;
			}
		}

		/// <summary>
		/// Wired to the file editor's Load event in InitializeComponent, and does nothing.
		/// </summary>
		private void exportFileGUI1_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Moves focus to the scrolling container, so the mouse wheel scrolls it.
		/// </summary>
		private void exportFileGUI1_MouseHover(object sender, EventArgs e)
		{
			panel8.Focus();
		}

		/// <summary>
		/// The e-mail text handlers copy their control's text into one column on every change,
		/// skipped only while the e-mail editor resets itself.
		/// </summary>
		private void EmailFrom_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_FROM"] = exportEmailGUI1.EmailFrom.Text;
			}
		}

		private void EmailTo_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_TO"] = exportEmailGUI1.EmailTo.Text;
			}
		}

		private void EmailSubject_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SUBJECT"] = exportEmailGUI1.EmailSubject.Text;
			}
		}

		/// <summary>
		/// The check box handlers store 1 for checked and 0 for unchecked, which matches the test
		/// for 1 in loadProfile.
		/// </summary>
		private void EmailAttVse_CheckedChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_ATT_VSE"] = (exportEmailGUI1.EmailAttVse.Checked ? 1 : 0);
			}
		}

		private void EmailAttPrirustky_CheckedChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_ATT_PRIRUSTKY"] = (exportEmailGUI1.EmailAttPrirustky.Checked ? 1 : 0);
			}
		}

		private void EmailMessageStart_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_MESSAGESTART"] = exportEmailGUI1.EmailMessageStart.Text;
			}
		}

		private void EmailDontSentBody_CheckedChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_DONTSENDBODY"] = (exportEmailGUI1.EmailDontSentBody.Checked ? 1 : 0);
			}
		}

		private void EmailDontSentIfNoEvents_CheckedChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_DONTSENDIFNOEVENTS"] = (exportEmailGUI1.EmailDontSentIfNoEvents.Checked ? 1 : 0);
			}
		}

		/// <summary>
		/// Stores the combo box index as the SMTP choice. loadProfile reads it back as an index.
		/// </summary>
		private void SMTP_Server_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP"] = exportEmailGUI1.SMTP_Server.SelectedIndex;
			}
		}

		private void SMTP_Custom_ServerAddress_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP_ADDRESS"] = exportEmailGUI1.SMTP_Custom_ServerAddress.Text;
			}
		}

		private void SMTP_Custom_ServerPort_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP_PORT"] = exportEmailGUI1.SMTP_Custom_ServerPort.Text;
			}
		}

		private void SMTP_Custom_SSL_CheckedChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP_SSL"] = (exportEmailGUI1.SMTP_Custom_SSL.Checked ? 1 : 0);
			}
		}

		private void SMTP_Custom_UserName_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP_USERNAME"] = exportEmailGUI1.SMTP_Custom_UserName.Text;
			}
		}

		private void SMTP_Custom_Password_TextChanged(object sender, EventArgs e)
		{
			if (!exportEmailGUI1.isResetting)
			{
				CurrentProfileRow["EMAIL_SMTP_PASSWORD"] = exportEmailGUI1.SMTP_Custom_Password.Text;
			}
		}

		/// <summary>
		/// Choosing the last item opens the group manager. The list is then rebuilt and a group is
		/// selected again, so that item itself is never stored.
		/// </summary>
		private void EmailComboBox6_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The action item is always last, so with no groups it sits at index 1.
			if (exportBaseSettings1.comboBox6.SelectedIndex == exportBaseSettings1.comboBox6.Items.Count - 1)
			{
				MonitoredGroups monitoredGroups = null;
				// Without an account system the group manager is opened for user 1. With an
				// account system it is opened for the current UserID.
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
				{
					UserID = 1;
					monitoredGroups = new MonitoredGroups(Module.ModuleType.ZP, UserID);
				}
				else
				{
					monitoredGroups = new MonitoredGroups(Module.ModuleType.ZP, UserID);
				}
				monitoredGroups.ShowDialog(this);
				// Rebuilding the list selects "Vše", which raises this handler again inside the
				// current call. The code below then reads the new selection.
				reloadGroups(-1, IDUser);
			}
			// Writes to the profile only outside loading. GroupID and IDGroup are updated either
			// way.
			if (exportBaseSettings1.comboBox6.SelectedIndex >= 0)
			{
				// Group rows and combo box items line up, so the index reads the group ID
				// directly. "Vše" gives -1.
				GroupID = Convert.ToInt32(Groups.Rows[exportBaseSettings1.comboBox6.SelectedIndex]["ID"]);
				IDGroup = exportBaseSettings1.comboBox6.SelectedIndex;
				if (!loading)
				{
					CurrentProfileRow["SKUPINA"] = GroupID;
				}
			}
		}

		/// <summary>
		/// The last item opens the user manager. After any change, the groups are reloaded for the
		/// selected user.
		/// </summary>
		private void EmailComboBox7_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (exportBaseSettings1.comboBox7.SelectedIndex == exportBaseSettings1.comboBox7.Items.Count - 1)
			{
				MonitoredUsers monitoredUsers = null;
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
				{
					monitoredUsers = new MonitoredUsers(Module.ModuleType.ZP);
				}
				else
				{
					monitoredUsers = new MonitoredUsers(Module.ModuleType.ZP);
				}
				monitoredUsers.ShowDialog(this);
				// reloadUsers selects "Vše" again, which re-enters this handler before the code
				// below runs.
				reloadUsers(IDGroup, -1);
			}
			if (exportBaseSettings1.comboBox7.SelectedIndex >= 0)
			{
				UserID = Convert.ToInt32(Users.Rows[exportBaseSettings1.comboBox7.SelectedIndex]["ID"]);
				IDUser = exportBaseSettings1.comboBox7.SelectedIndex;
				// With an account system, "Vše" (index 0) disables group selection.
				if (exportBaseSettings1.comboBox7.SelectedIndex == 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				{
					exportBaseSettings1.comboBox6.Enabled = false;
				}
				else
				{
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
					{
						// Without an account system, every selection including "Vše" ends with
						// UserID 1, so the profile is always stored with user 1.
						UserID = 1;
					}
					exportBaseSettings1.comboBox6.Enabled = true;
				}
				if (!loading)
				{
					CurrentProfileRow["UZIVATEL"] = UserID;
				}
			}
			// Runs on every change of the user selection, so the group list always matches UserID.
			reloadGroups(-1, IDUser);
		}

		/// <summary>
		/// Copies the selected database profile into the database controls. Empty text columns
		/// leave the cleared controls untouched.
		/// </summary>
		private void SettingDB_nacist()
		{
			loading = true;
			// Unlike loadProfile, only the database editor is cleared here. The file/e-mail
			// controls and the radio buttons are left untouched.
			Clear_Form();
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
			{
				UserID = 1;
				CurrentProfileRow["UZIVATEL"] = UserID;
			}
			// As in loadProfile, -1 selects "Vše". Because TypeIndex is 1, reloadUsers sets the
			// selection in the database editor's combo box.
			reloadUsers(IDGroup, -1);
			int value = 0;
			// Same interval table as loadProfile and exportWhenChangedDB. For example, a stored
			// 240 selects index 4.
			switch (CurrentProfileRow["EXPORT_WHEN"].ToString())
			{
				case "0":
					value = 0;
					break;
				case "30":
					value = 1;
					break;
				case "60":
					value = 2;
					break;
				case "120":
					value = 3;
					break;
				case "240":
					value = 4;
					break;
				case "720":
					value = 5;
					break;
				case "1440":
					value = 6;
					break;
				case "1920":
					value = 7;
					break;
				case "2880":
					value = 8;
					break;
				case "4320":
					value = 9;
					break;
				case "5760":
					value = 10;
					break;
				case "7200":
					value = 11;
					break;
				case "8640":
					value = 12;
					break;
				case "10080":
					value = 13;
					break;
				default:
					value = 0;
					break;
			}
			// When this raises exportWhenChangedDB, that handler checks only its reset flag and
			// writes the interval back to the row.
			exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndex = value;
			if (CurrentProfileRow["NEXT_EXPORT"] != null && CurrentProfileRow["NEXT_EXPORT"] != DBNull.Value)
			{
				exportDatabaseGUI1.exportBaseSettings1.label2.Text = $"{Convert.ToDateTime(CurrentProfileRow["NEXT_EXPORT"]):dd.MM.yyy HH:mm}";
			}
			if (CurrentProfileRow["LAST_EXPORT"] != null && CurrentProfileRow["LAST_EXPORT"] != DBNull.Value)
			{
				exportDatabaseGUI1.exportBaseSettings1.label3.Text = $"{Convert.ToDateTime(CurrentProfileRow["LAST_EXPORT"]):dd.MM.yyy HH:mm}";
			}
			if (CurrentProfileRow["LAST_ID"] != null && CurrentProfileRow["LAST_ID"] != DBNull.Value)
			{
				exportDatabaseGUI1.exportBaseSettings1.label4.Text = $"{Convert.ToInt32(CurrentProfileRow["LAST_ID"])}";
			}
			// A missing connection type defaults to index 0 and is written to the row. Stored
			// values are used only while in range.
			if (CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] == DBNull.Value)
			{
				exportDatabaseGUI1.comboBox2.SelectedIndex = 0;
				CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = 0;
			}
			else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"].ToString(), out double result) && exportDatabaseGUI1.comboBox2.Items.Count >= (int)result)
			{
				// The stored value may be text or a number. It is parsed as a double and
				// truncated, so a stored 1 selects index 1, and a value that does not parse leaves
				// the selection as it was.
				exportDatabaseGUI1.comboBox2.SelectedIndex = (int)result;
			}
			// The server type is stored 1-based, and the combo box index is the stored value minus
			// 1. For example, stored 2 selects index 1. A missing value selects index 0 and stores
			// 1.
			if (CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] == DBNull.Value)
			{
				exportDatabaseGUI1.comboBox1.SelectedIndex = 0;
				CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
			}
			else if (double.TryParse(CurrentProfileRow["PRIPOJENI_TYP_SERVERU"].ToString(), out double result))
			{
				// A stored value larger than the item count resets the row to 1. A value that does
				// not parse leaves comboBox1 at the -1 set by Clear_Form.
				if (exportDatabaseGUI1.comboBox1.Items.Count >= (int)result)
				{
					exportDatabaseGUI1.comboBox1.SelectedIndex = (int)result - 1;
				}
				else
				{
					exportDatabaseGUI1.comboBox1.SelectedIndex = 0;
					CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = 1;
				}
			}
			// DBNull converts to an empty string, so missing columns also leave the boxes empty.
			// The exportTextBox handlers do not write back here because loading is true.
			if (!CurrentProfileRow["PRIPOJENI_ADRESA"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox1.Text = CurrentProfileRow["PRIPOJENI_ADRESA"].ToString();
			}
			if (!CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox3.Text = CurrentProfileRow["PRIPOJENI_DATABAZE"].ToString();
			}
			if (!CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox2.Text = CurrentProfileRow["PRIPOJENI_UZIV_JMENO"].ToString();
			}
			if (!CurrentProfileRow["PRIPOJENI_HESLO"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox4.Text = CurrentProfileRow["PRIPOJENI_HESLO"].ToString();
			}
			if (!CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString().Equals(""))
			{
				exportDatabaseGUI1.richTextBox1.Text = CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_TABULKA"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox6.Text = CurrentProfileRow["DOTAZ_TABULKA"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_ID"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox12.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ID"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox8.Text = CurrentProfileRow["DOTAZ_SLOUPEC_IC"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox21.Text = CurrentProfileRow["DOTAZ_SLOUPEC_RC"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox10.Text = CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox11.Text = CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox7.Text = CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox9.Text = CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_DLUH"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox13.Text = CurrentProfileRow["DOTAZ_SLOUPEC_DLUH"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_TYP"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox15.Text = CurrentProfileRow["DOTAZ_SLOUPEC_TYP"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_STATUS_TEXT"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox16.Text = CurrentProfileRow["DOTAZ_SLOUPEC_STATUS_TEXT"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_VLASTNI"].ToString().Equals(""))
			{
				exportDatabaseGUI1.richTextBox3.Text = CurrentProfileRow["DOTAZ_VLASTNI"].ToString();
			}
			if (!CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString().Equals(""))
			{
				exportDatabaseGUI1.textBox20.Text = CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"].ToString();
			}
			if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
			{
				// Same user and group lookup as in loadProfile, applied to the database editor's
				// combo boxes.
				if (CurrentProfileRow["UZIVATEL"] != DBNull.Value && Users.Rows.IndexOf(Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]))) < exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count)
				{
					DataRow dataRow = Users.Rows.Find(Convert.ToInt32(CurrentProfileRow["UZIVATEL"]));
					if (dataRow != null)
					{
						exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = Users.Rows.IndexOf(dataRow);
					}
					else
					{
						exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex = -1;
					}
				}
			}
			if (CurrentProfileRow["SKUPINA"] != DBNull.Value && Groups.Rows.IndexOf(Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"]))) < exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count)
			{
				DataRow groupRow = Groups.Rows.Find(Convert.ToInt32(CurrentProfileRow["SKUPINA"]));
				if (groupRow != null)
				{
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = Groups.Rows.IndexOf(groupRow);
				}
				else
				{
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex = -1;
				}
			}
			loading = false;
		}

		/// <summary>
		/// Clears the database editor controls. Call it only while loading is true, or the text
		/// handlers write the empty values into the current row.
		/// </summary>
		private void Clear_Form()
		{
			// comboBox2 is not cleared here, so the connection type stays selected until
			// SettingDB_nacist sets it.
			exportDatabaseGUI1.exportBaseSettings1.reset();
			exportDatabaseGUI1.textBox1.Text = "";
			exportDatabaseGUI1.textBox2.Text = "";
			exportDatabaseGUI1.textBox3.Text = "";
			exportDatabaseGUI1.textBox4.Text = "";
			exportDatabaseGUI1.richTextBox1.Text = "";
			exportDatabaseGUI1.textBox6.Text = "";
			exportDatabaseGUI1.textBox7.Text = "";
			exportDatabaseGUI1.textBox8.Text = "";
			exportDatabaseGUI1.textBox9.Text = "";
			exportDatabaseGUI1.textBox10.Text = "";
			exportDatabaseGUI1.textBox11.Text = "";
			exportDatabaseGUI1.textBox12.Text = "";
			exportDatabaseGUI1.textBox13.Text = "";
			exportDatabaseGUI1.textBox15.Text = "";
			exportDatabaseGUI1.textBox16.Text = "";
			exportDatabaseGUI1.textBox20.Text = "";
			exportDatabaseGUI1.textBox21.Text = "";
			// Index -1 raises comboBox1_SelectedIndexChanged. With at least one item, -1 is not
			// the last index, so groupBox1 ends up enabled.
			exportDatabaseGUI1.comboBox1.SelectedIndex = -1;
			exportDatabaseGUI1.richTextBox3.Text = "";
		}

		/// <summary>
		/// Database-editor counterpart of resetNextExport. The cleared value waits for Save like
		/// other row edits.
		/// </summary>
		private void resetNextExportDB(object sender, EventArgs e)
		{
			if (!exportDatabaseGUI1.exportBaseSettings1.isResetting)
			{
				CurrentProfileRow["NEXT_EXPORT"] = DBNull.Value;
				exportDatabaseGUI1.exportBaseSettings1.label2.Text = "";
			}
		}

		/// <summary>
		/// Same as resetExportLastID, but for the table of the database profiles.
		/// </summary>
		private void resetExportLastIDDB(object sender, EventArgs e)
		{
			if (!exportDatabaseGUI1.exportBaseSettings1.isResetting)
			{
				DatabaseResult databaseResult = MdbClient.ExecuteNonQuery($"DELETE FROM ZPModuleExportDatabaseSledIdent WHERE PROFILE_ID = {Convert.ToInt32(CurrentProfileRow["ID"])}", Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
				if (databaseResult.State == DatabaseResult.StateEnum.NotSuccess)
				{
					MessageBox.Show("Nepodařilo se resetovat Poslední ID. " + databaseResult.Exception.Message);
				}
				else
				{
					CurrentProfileRow["LAST_ID"] = 0;
					exportDatabaseGUI1.exportBaseSettings1.label4.Text = "0";
				}
			}
		}

		/// <summary>
		/// Same interval table as exportWhenChanged, applied to the database editor's own
		/// ComboBox1. For example, index 1 stores 30.
		/// </summary>
		private void exportWhenChangedDB(object sender, EventArgs e)
		{
			if (!exportDatabaseGUI1.exportBaseSettings1.isResetting)
			{
				int value = 0;
				switch (exportDatabaseGUI1.exportBaseSettings1.ComboBox1.SelectedIndex)
				{
					case 0:
						value = 0;
						break;
					case 1:
						value = 30;
						break;
					case 2:
						value = 60;
						break;
					case 3:
						value = 120;
						break;
					case 4:
						value = 240;
						break;
					case 5:
						value = 720;
						break;
					case 6:
						value = 1440;
						break;
					case 7:
						value = 1920;
						break;
					case 8:
						value = 2880;
						break;
					case 9:
						value = 4320;
						break;
					case 10:
						value = 5760;
						break;
					case 11:
						value = 7200;
						break;
					case 12:
						value = 8640;
						break;
					case 13:
						value = 10080;
						break;
					default:
						value = 0;
						break;
				}
				CurrentProfileRow["EXPORT_WHEN"] = value;
			}
		}

		/// <summary>
		/// The database text handlers write into CurrentProfileRow only outside loading.
		/// </summary>
		private void exportTextBox1_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_ADRESA"] = exportDatabaseGUI1.textBox1.Text;
			}
		}

		private void exportTextBox2_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_UZIV_JMENO"] = exportDatabaseGUI1.textBox2.Text;
			}
		}

		private void exportTextBox3_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_DATABAZE"] = exportDatabaseGUI1.textBox3.Text;
			}
		}

		private void exportTextBox4_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_HESLO"] = exportDatabaseGUI1.textBox4.Text;
			}
		}

		private void exportTextBox6_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_TABULKA"] = exportDatabaseGUI1.textBox6.Text;
			}
		}

		private void exportTextBox7_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_SYSTEM"] = exportDatabaseGUI1.textBox7.Text;
			}
		}

		private void exportTextBox8_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_IC"] = exportDatabaseGUI1.textBox8.Text;
			}
		}

		private void exportTextBox9_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_POZNAMKA"] = exportDatabaseGUI1.textBox9.Text;
			}
		}

		private void exportTextBox10_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_NAZEV"] = exportDatabaseGUI1.textBox10.Text;
			}
		}

		private void exportTextBox11_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_ADRESA"] = exportDatabaseGUI1.textBox11.Text;
			}
		}

		private void exportTextBox12_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_ID"] = exportDatabaseGUI1.textBox12.Text;
			}
		}

		private void exportTextBox13_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_DLUH"] = exportDatabaseGUI1.textBox13.Text;
			}
		}

		private void exportTextBox15_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_TYP"] = exportDatabaseGUI1.textBox15.Text;
			}
		}

		private void exportTextBox16_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_STATUS_TEXT"] = exportDatabaseGUI1.textBox16.Text;
			}
		}

		private void exportTextBox20_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"] = exportDatabaseGUI1.textBox20.Text;
			}
		}

		private void exportTextBox21_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_SLOUPEC_RC"] = exportDatabaseGUI1.textBox21.Text;
			}
		}

		/// <summary>
		/// Custom connection text. For connection type 2, CheckConnection uses it as the SqlClient
		/// connection string without changes.
		/// </summary>
		private void exportRichTextBox1_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_VLASTNI"] = exportDatabaseGUI1.richTextBox1.Text;
			}
		}

		/// <summary>
		/// Custom query text. A non-empty value makes CheckNeededColumns drop the table and IČ
		/// column checks and search for "IC" instead.
		/// </summary>
		private void exportRichTextBox3_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["DOTAZ_VLASTNI"] = exportDatabaseGUI1.richTextBox3.Text;
			}
		}

		/// <summary>
		/// Stores the index plus 1, which matches the 1-based reading in SettingDB_nacist. The last
		/// server type disables groupBox1.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				CurrentProfileRow["PRIPOJENI_TYP_SERVERU"] = exportDatabaseGUI1.comboBox1.SelectedIndex + 1;
			}
			// The groupBox1 state follows the selection even while loading, so loading a profile
			// with the last server type also disables it.
			if (exportDatabaseGUI1.comboBox1.SelectedIndex == exportDatabaseGUI1.comboBox1.Items.Count - 1)
			{
				exportDatabaseGUI1.groupBox1.Enabled = false;
			}
			else
			{
				exportDatabaseGUI1.groupBox1.Enabled = true;
			}
		}

		/// <summary>
		/// The connection type is stored as the plain index. CheckConnection treats 0 as OLE DB, 1
		/// as ODBC and 2 as SqlClient.
		/// </summary>
		private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// Because this writes only outside loading, the default 0 for a missing value is
				// written by SettingDB_nacist itself.
				CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"] = exportDatabaseGUI1.comboBox2.SelectedIndex;
			}
		}

		/// <summary>
		/// Database-editor twin of EmailComboBox6_SelectedIndexChanged. It shares GroupID, IDGroup,
		/// UserID and the Groups table with the file/e-mail handlers.
		/// </summary>
		private void DBComboBox6_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex == exportDatabaseGUI1.exportBaseSettings1.comboBox6.Items.Count - 1)
			{
				MonitoredGroups monitoredGroups = null;
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
				{
					UserID = 1;
					monitoredGroups = new MonitoredGroups(Module.ModuleType.ZP, UserID);
				}
				else
				{
					monitoredGroups = new MonitoredGroups(Module.ModuleType.ZP, UserID);
				}
				monitoredGroups.ShowDialog(this);
				reloadGroups(-1, IDUser);
			}
			if (exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex >= 0)
			{
				GroupID = Convert.ToInt32(Groups.Rows[exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex]["ID"]);
				IDGroup = exportDatabaseGUI1.exportBaseSettings1.comboBox6.SelectedIndex;
				if (!loading)
				{
					CurrentProfileRow["SKUPINA"] = GroupID;
				}
			}
		}

		/// <summary>
		/// Database-editor twin of EmailComboBox7_SelectedIndexChanged. It reads the database
		/// editor's combo boxes and the same Users table.
		/// </summary>
		private void DBComboBox7_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex == exportDatabaseGUI1.exportBaseSettings1.comboBox7.Items.Count - 1)
			{
				MonitoredUsers monitoredUsers = null;
				if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
				{
					monitoredUsers = new MonitoredUsers(Module.ModuleType.ZP);
				}
				else
				{
					monitoredUsers = new MonitoredUsers(Module.ModuleType.ZP);
				}
				monitoredUsers.ShowDialog(this);
				reloadUsers(IDGroup, -1);
			}
			if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex >= 0)
			{
				UserID = Convert.ToInt32(Users.Rows[exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex]["ID"]);
				IDUser = exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex;
				if (exportDatabaseGUI1.exportBaseSettings1.comboBox7.SelectedIndex == 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
				{
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = false;
				}
				else
				{
					if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
					{
						UserID = 1;
					}
					exportDatabaseGUI1.exportBaseSettings1.comboBox6.Enabled = true;
				}
				if (!loading)
				{
					CurrentProfileRow["UZIVATEL"] = UserID;
				}
			}
			reloadGroups(-1, IDUser);
		}

		/// <summary>
		/// Shows the insert form of the export command built from the selected database profile.
		/// CheckConnection runs the form built with insert set to false.
		/// </summary>
		private void ShowCommand(object sender, EventArgs e)
		{
			MessageBox.Show(ConnectToDatabase.createCommandExportZP(CurrentProfileRow, insert: true), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Toggles the lock on the connection tab. Unlocking needs the profile password checked by
		/// PasswordChecker. Locking needs nothing.
		/// </summary>
		private void UnlockSetting(object sender, EventArgs e)
		{
			if (!unlock)
			{
				// The checker receives the stored PW of the selected profile, and only a Yes
				// result unlocks the tab.
				PasswordChecker passwordChecker = new PasswordChecker(CurrentProfileRow["PW"].ToString());
				if (passwordChecker.ShowDialog(this) == DialogResult.Yes)
				{
					exportDatabaseGUI1.tabControl1.Enabled = true;
					exportDatabaseGUI1.button1.Visible = true;
					exportDatabaseGUI1.button2.Text = "Zamknout";
					// unlock belongs to the form, not to a profile, so the tab stays unlocked when
					// another database profile is selected.
					unlock = true;
				}
			}
			else
			{
				exportDatabaseGUI1.tabControl1.Enabled = false;
				exportDatabaseGUI1.button1.Visible = false;
				exportDatabaseGUI1.button2.Text = "Odemknout";
				unlock = false;
			}
		}

		/// <summary>
		/// The new password is kept only in the row and is saved together with the rest by the Save
		/// button.
		/// </summary>
		private void ChangePassword(object sender, EventArgs e)
		{
			// The dialog receives the current password, and only a Yes result replaces it.
			PasswordChange passwordChange = new PasswordChange(CurrentProfileRow["PW"].ToString());
			if (passwordChange.ShowDialog(this) == DialogResult.Yes)
			{
				CurrentProfileRow["PW"] = passwordChange.NewPassword;
			}
		}

		/// <summary>
		/// Opens a connection of the stored type and runs the export command once. The outer catch
		/// reports a failed connection, and the inner catch reports a failed query on an open
		/// connection.
		/// </summary>
		private void CheckConnection(object sender, EventArgs e)
		{
			try
			{
				IDbConnection dbConnection = null;
				IDbCommand dbCommand = null;
				// A type outside 0 to 2 leaves dbConnection null, and the outer catch reports it
				// as a failed connection.
				switch (Convert.ToInt32(CurrentProfileRow["PRIPOJENI_TYP_SPOJENI"]))
				{
					case 0:
						dbConnection = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), CurrentProfileRow);
						dbCommand = new OleDbCommand();
						break;
					case 1:
						dbConnection = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), CurrentProfileRow);
						dbCommand = new OdbcCommand();
						break;
					case 2:
						// Type 2 uses the custom connection text as it is. Types 0 and 1 let
						// ConnectToDatabase build the connection from the row.
						dbConnection = new SqlConnection(CurrentProfileRow["PRIPOJENI_VLASTNI"].ToString());
						dbCommand = new SqlCommand();
						break;
				}
				dbConnection.Open();
				try
				{
					dbCommand.Connection = dbConnection;
					dbCommand.Transaction = null;
					// insert: false requests the command used for the test. ShowCommand displays
					// the form built with insert: true.
					dbCommand.CommandText = ConnectToDatabase.createCommandExportZP(CurrentProfileRow, insert: false);
					// With an empty command the query is skipped and the success message still
					// appears, so the test then shows only that Open succeeded.
					if (!dbCommand.CommandText.Equals(""))
					{
						// ExecuteScalar runs the command once, and its result is not used.
						dbCommand.ExecuteScalar();
						dbConnection.Close();
					}
					MessageBox.Show("Úspěšně připojeno k databázi.", "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				catch (Exception ex)
				{
					MessageBox.Show(string.Format("Spojení navázáno, ale nepodařilo se provést dotaz na databázi. {0}", ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			catch (Exception ex2)
			{
				MessageBox.Show(string.Format("Spojení nebylo navázáno. {0}", ex2.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Checks every database profile. Without a custom query, a table and an IČ column are
		/// required. With a custom query, its text must contain "IC", in any letter case. Any
		/// problems are listed and the user decides whether to save anyway.
		/// </summary>
		private bool CheckNeededColumns()
		{
			string errors = "";
			foreach (DataRow row in adapterDB.Table.Rows)
			{
				string profileErrors = "";
				// For example, a custom query "select ic from t" passes, and so does any text with
				// "ic" inside another word, because the check is a plain substring search.
				if (row["DOTAZ_VLASTNI"].ToString().Equals(""))
				{
					if (row["DOTAZ_TABULKA"].ToString().Length == 0)
					{
						profileErrors += "- Nebyl zadán název tabulky.\n";
					}
					if (row["DOTAZ_SLOUPEC_IC"].ToString().Length == 0)
					{
						profileErrors += "- Nebyl zadán sloupec IČ.\n";
					}
				}
				else if (row["DOTAZ_VLASTNI"].ToString().IndexOf("IC", StringComparison.OrdinalIgnoreCase) < 0)
				{
					profileErrors += "- Nebyl zadán sloupec DIČ.\n";
				}
				if (profileErrors.Length > 0)
				{
					// Messages are grouped under each profile's name, with a blank line between
					// profiles.
					errors = errors + "Profil: " + row["NAME"].ToString() + "\n" + profileErrors + "\n";
				}
			}
			if (errors.Length > 0)
			{
				if (MessageBox.Show("Opravdu chcete uložit správu modulů?\n\nByly nalezeny následující chyby:\n\n" + errors, "Monitoring obchodních partnerů - Nesprávně nastavené profily", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				{
					return false;
				}
				// Answering Yes, or having no errors at all, lets the save go ahead.
				return true;
			}
			return true;
		}

		/// <summary>
		/// Keys without the module's prefix are rejected before any request. A valid key is
		/// confirmed by the web service, and then the licences are downloaded again, which raises
		/// ZPModuleExportChanged.
		/// </summary>
		private void activationKey161_VerifyKey(string KEY)
		{
			// The prefix comparison is case-sensitive.
			if (!KEY.StartsWith("ZME1"))
			{
				MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// The key, the registered user name and Registration.PassWord are posted as form
			// fields to the licence verification service.
			Common.XmlWebServiceMessage xmlWebServiceMessage = new Common.XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "licver.asmx/VerifyZPModuleKey", $"KEY={KEY}&USERNAME={Registration.UserName}&HASH={Registration.PassWord}", false));
			if (xmlWebServiceMessage.State == Common.XmlWebServiceMessage.StateEnum.OK)
			{
				Registration.DownloadLicences(showWindow: true);
				MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else
			{
				string result = "";
				XmlDocument xmlDocument = new XmlDocument();
				// A reply that is not OK is parsed as XML, and the text of /results/verification
				// chooses the message.
				xmlDocument.LoadXml(xmlWebServiceMessage.Message);
				// Each known verification code becomes a message. An unknown code shows an empty
				// message.
				switch (xmlDocument.SelectSingleNode("/results/verification").InnerText)
				{
					case "NoLongerValid":
						result = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin.";
						break;
					case "Blocked":
						result = "Aktivační klíč byl zablokován, nelze použít.";
						break;
					case "NotVerified":
						result = "Chyba serveru. Aktivační klíč nelze ověřit.";
						break;
					case "NotKeyOfMir":
						result = "Aktivační klíč není klíčem aplikace Monitoring.";
						break;
					case "ServerError":
						result = "Na serveru se vyskytly potíže. Opakujte prosím akci nebo konatktujte společnost syleLin.";
						break;
					case "UserNotFound":
						result = "Registrovaný uživatel nebyl nalezen.";
						break;
					case "OtherLicenceKeyAlreadyUsed":
						result = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin.";
						break;
					case "KeyOfAnotherUser":
						result = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin.";
						break;
				}
				MessageBox.Show(this, result, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Wired to the form's Load event, and does nothing. All setup happens in the constructor.
		/// </summary>
		private void ZPExport_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The editor is hidden while a new profile is being named. ProfileAdded shows it again.
		/// </summary>
		private void profiles1_ProfileStartAdded()
		{
			panel5.Hide();
		}

		/// <summary>
		/// Disposes the designer components container when disposing. The base Form handles its
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docks the header, the activation key panel, the profile list, the editor panel5 that
		/// holds both editors, and the Save/Cancel bar. It also wires the profile list, button,
		/// radio, Load and FormClosing events used above. panel5 starts disabled, and the file and
		/// e-mail editors start hidden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZPExport));
            panel1 = new System.Windows.Forms.Panel();
            panel12 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            panel13 = new System.Windows.Forms.Panel();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            panel3 = new System.Windows.Forms.Panel();
            profiles1 = new Monitoring.WinForms.ModulesDPH.ProfilesDPH();
            panel4 = new System.Windows.Forms.Panel();
            panel11 = new System.Windows.Forms.Panel();
            button2 = new System.Windows.Forms.Button();
            panel10 = new System.Windows.Forms.Panel();
            button1 = new System.Windows.Forms.Button();
            panel5 = new System.Windows.Forms.Panel();
            panel17 = new System.Windows.Forms.Panel();
            panel8 = new System.Windows.Forms.Panel();
            exportEmailGUI1 = new Monitoring.WinForms.Modules.ExportEmailGUI();
            exportFileGUI1 = new Monitoring.WinForms.Modules.ExportFileGUI();
            exportBaseSettings1 = new Monitoring.WinForms.Modules.ExportBaseSettings();
            panel9 = new System.Windows.Forms.Panel();
            panel7 = new System.Windows.Forms.Panel();
            radioButton2 = new System.Windows.Forms.RadioButton();
            radioButton1 = new System.Windows.Forms.RadioButton();
            label4 = new System.Windows.Forms.Label();
            panel14 = new System.Windows.Forms.Panel();
            exportDatabaseGUI1 = new Monitoring.WinForms.Modules.ExportDatabaseZPGUI();
            panel6 = new System.Windows.Forms.Panel();
            activationKey161 = new Monitoring.WinForms.ActivationKey16();
            label3 = new System.Windows.Forms.Label();
            panel15 = new System.Windows.Forms.Panel();
            panel16 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            panel12.SuspendLayout();
            panel2.SuspendLayout();
            panel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            panel11.SuspendLayout();
            panel10.SuspendLayout();
            panel5.SuspendLayout();
            panel17.SuspendLayout();
            panel8.SuspendLayout();
            panel7.SuspendLayout();
            panel6.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackgroundImage = global::Monitoring.Properties.Resources.ZP_background;
            panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            panel1.Controls.Add(panel12);
            panel1.Controls.Add(panel13);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(784, 62);
            panel1.TabIndex = 4;
            // 
            // panel12
            // 
            panel12.BackColor = System.Drawing.Color.Transparent;
            panel12.Controls.Add(panel2);
            panel12.Controls.Add(label1);
            panel12.Dock = System.Windows.Forms.DockStyle.Fill;
            panel12.Location = new System.Drawing.Point(62, 0);
            panel12.Name = "panel12";
            panel12.Size = new System.Drawing.Size(722, 62);
            panel12.TabIndex = 1;
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.Transparent;
            panel2.Controls.Add(label2);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.ForeColor = System.Drawing.Color.White;
            panel2.Location = new System.Drawing.Point(0, 34);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(722, 23);
            panel2.TabIndex = 2;
            // 
            // label2
            // 
            label2.Dock = System.Windows.Forms.DockStyle.Top;
            label2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Bold);
            label2.ForeColor = System.Drawing.Color.Black;
            label2.Location = new System.Drawing.Point(0, 0);
            label2.Name = "label2";
            label2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            label2.Size = new System.Drawing.Size(722, 23);
            label2.TabIndex = 0;
            label2.Text = "Modul automatický export výsledků";
            // 
            // label1
            // 
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Dock = System.Windows.Forms.DockStyle.Top;
            label1.Font = new System.Drawing.Font("Arial", 13F, System.Drawing.FontStyle.Bold);
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(0, 0);
            label1.Name = "label1";
            label1.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            label1.Size = new System.Drawing.Size(722, 34);
            label1.TabIndex = 0;
            label1.Text = "Monitoring dlužníků zdravotních pojišťoven";
            // 
            // panel13
            // 
            panel13.BackColor = System.Drawing.Color.Transparent;
            panel13.Controls.Add(pictureBox1);
            panel13.Dock = System.Windows.Forms.DockStyle.Left;
            panel13.Location = new System.Drawing.Point(0, 0);
            panel13.Name = "panel13";
            panel13.Padding = new System.Windows.Forms.Padding(5);
            panel13.Size = new System.Drawing.Size(62, 62);
            panel13.TabIndex = 3;
            // 
            // pictureBox1
            // 
            pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            pictureBox1.Image = global::Monitoring.Properties.Resources.zp_icon_64;
            pictureBox1.Location = new System.Drawing.Point(5, 5);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(52, 52);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // panel3
            // 
            panel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            panel3.Controls.Add(profiles1);
            panel3.Dock = System.Windows.Forms.DockStyle.Top;
            panel3.Location = new System.Drawing.Point(0, 131);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(784, 153);
            panel3.TabIndex = 1;
            // 
            // profiles1
            // 
            profiles1.BackColor = System.Drawing.Color.WhiteSmoke;
            profiles1.Dock = System.Windows.Forms.DockStyle.Fill;
            profiles1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            profiles1.Location = new System.Drawing.Point(0, 0);
            profiles1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            profiles1.Name = "profiles1";
            profiles1.Size = new System.Drawing.Size(784, 153);
            profiles1.TabIndex = 1;
            profiles1.ProfileSelectionChanged += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileSelectionChangedHandler(profiles1_ProfileSelectionChanged);
            profiles1.ProfileDeleted += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileDeletedHandler(profiles1_ProfileDeleted);
            profiles1.ProfileStartAdded += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileStartHandler(profiles1_ProfileStartAdded);
            profiles1.ProfileAdded += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileAddedHandler(profiles1_ProfileAdded);
            profiles1.ProfileAddedCopy += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileAddedCopyHandler(profiles1_ProfileAddedCopy);
            profiles1.ProfileNameChanged += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.ProfileNameChangedHandler(profiles1_ProfileNameChanged);
            profiles1.TypeSelectionChanged += new Monitoring.WinForms.ModulesDPH.ProfilesDPH.TypeSelectionChangedHandler(profiles1_TypeSelectionChanged);
            // 
            // panel4
            // 
            panel4.BackColor = System.Drawing.Color.WhiteSmoke;
            panel4.Controls.Add(panel11);
            panel4.Controls.Add(panel10);
            panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel4.Location = new System.Drawing.Point(0, 600);
            panel4.Name = "panel4";
            panel4.Padding = new System.Windows.Forms.Padding(10, 13, 10, 13);
            panel4.Size = new System.Drawing.Size(784, 62);
            panel4.TabIndex = 3;
            // 
            // panel11
            // 
            panel11.Controls.Add(button2);
            panel11.Dock = System.Windows.Forms.DockStyle.Right;
            panel11.Location = new System.Drawing.Point(566, 13);
            panel11.Name = "panel11";
            panel11.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            panel11.Size = new System.Drawing.Size(130, 36);
            panel11.TabIndex = 1;
            // 
            // button2
            // 
            button2.Dock = System.Windows.Forms.DockStyle.Fill;
            button2.Location = new System.Drawing.Point(0, 0);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(120, 36);
            button2.TabIndex = 1;
            button2.Text = "Uložit";
            button2.UseVisualStyleBackColor = true;
            button2.Click += new System.EventHandler(button2_Click);
            // 
            // panel10
            // 
            panel10.Controls.Add(button1);
            panel10.Dock = System.Windows.Forms.DockStyle.Right;
            panel10.Location = new System.Drawing.Point(696, 13);
            panel10.Name = "panel10";
            panel10.Size = new System.Drawing.Size(78, 36);
            panel10.TabIndex = 2;
            // 
            // button1
            // 
            button1.Dock = System.Windows.Forms.DockStyle.Fill;
            button1.Location = new System.Drawing.Point(0, 0);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(78, 36);
            button1.TabIndex = 1;
            button1.Text = "Storno";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(button1_Click);
            // 
            // panel5
            // 
            panel5.Controls.Add(panel17);
            panel5.Controls.Add(exportDatabaseGUI1);
            panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            panel5.Enabled = false;
            panel5.Location = new System.Drawing.Point(0, 284);
            panel5.Name = "panel5";
            panel5.Size = new System.Drawing.Size(784, 316);
            panel5.TabIndex = 2;
            // 
            // panel17
            // 
            panel17.Controls.Add(panel8);
            panel17.Controls.Add(panel9);
            panel17.Controls.Add(panel7);
            panel17.Controls.Add(panel14);
            panel17.Dock = System.Windows.Forms.DockStyle.Fill;
            panel17.Location = new System.Drawing.Point(0, 0);
            panel17.Name = "panel17";
            panel17.Size = new System.Drawing.Size(784, 316);
            panel17.TabIndex = 3;
            // 
            // panel8
            // 
            panel8.AutoScroll = true;
            panel8.Controls.Add(exportEmailGUI1);
            panel8.Controls.Add(exportFileGUI1);
            panel8.Controls.Add(exportBaseSettings1);
            panel8.Dock = System.Windows.Forms.DockStyle.Fill;
            panel8.Location = new System.Drawing.Point(0, 37);
            panel8.Name = "panel8";
            panel8.Size = new System.Drawing.Size(784, 279);
            panel8.TabIndex = 4;
            // 
            // exportEmailGUI1
            // 
            exportEmailGUI1.BackColor = System.Drawing.Color.Transparent;
            exportEmailGUI1.Dock = System.Windows.Forms.DockStyle.Top;
            exportEmailGUI1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            exportEmailGUI1.Location = new System.Drawing.Point(0, 317);
            exportEmailGUI1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            exportEmailGUI1.MinimumSize = new System.Drawing.Size(650, 658);
            exportEmailGUI1.Name = "exportEmailGUI1";
            exportEmailGUI1.Size = new System.Drawing.Size(763, 658);
            exportEmailGUI1.TabIndex = 3;
            exportEmailGUI1.Visible = false;
            // 
            // exportFileGUI1
            // 
            exportFileGUI1.AutoSize = true;
            exportFileGUI1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            exportFileGUI1.BackColor = System.Drawing.Color.Transparent;
            exportFileGUI1.Dock = System.Windows.Forms.DockStyle.Top;
            exportFileGUI1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            exportFileGUI1.Location = new System.Drawing.Point(0, 206);
            exportFileGUI1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            exportFileGUI1.Name = "exportFileGUI1";
            exportFileGUI1.Size = new System.Drawing.Size(763, 111);
            exportFileGUI1.TabIndex = 2;
            exportFileGUI1.Visible = false;
            exportFileGUI1.Load += new System.EventHandler(exportFileGUI1_Load);
            exportFileGUI1.MouseHover += new System.EventHandler(exportFileGUI1_MouseHover);
            // 
            // exportBaseSettings1
            // 
            exportBaseSettings1.BackColor = System.Drawing.Color.Transparent;
            exportBaseSettings1.Dock = System.Windows.Forms.DockStyle.Top;
            exportBaseSettings1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            exportBaseSettings1.Location = new System.Drawing.Point(0, 0);
            exportBaseSettings1.Name = "exportBaseSettings1";
            exportBaseSettings1.Size = new System.Drawing.Size(763, 206);
            exportBaseSettings1.TabIndex = 1;
            // 
            // panel9
            // 
            panel9.BackColor = System.Drawing.Color.Gray;
            panel9.Dock = System.Windows.Forms.DockStyle.Top;
            panel9.Location = new System.Drawing.Point(0, 36);
            panel9.Name = "panel9";
            panel9.Size = new System.Drawing.Size(784, 1);
            panel9.TabIndex = 3;
            // 
            // panel7
            // 
            panel7.Controls.Add(radioButton2);
            panel7.Controls.Add(radioButton1);
            panel7.Controls.Add(label4);
            panel7.Dock = System.Windows.Forms.DockStyle.Top;
            panel7.Location = new System.Drawing.Point(0, 1);
            panel7.Name = "panel7";
            panel7.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
            panel7.Size = new System.Drawing.Size(784, 35);
            panel7.TabIndex = 2;
            // 
            // radioButton2
            // 
            radioButton2.Dock = System.Windows.Forms.DockStyle.Left;
            radioButton2.Location = new System.Drawing.Point(346, 5);
            radioButton2.Name = "radioButton2";
            radioButton2.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            radioButton2.Size = new System.Drawing.Size(158, 30);
            radioButton2.TabIndex = 3;
            radioButton2.TabStop = true;
            radioButton2.Text = "Exportovat do emailu";
            radioButton2.UseVisualStyleBackColor = true;
            radioButton2.CheckedChanged += new System.EventHandler(radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            radioButton1.BackColor = System.Drawing.Color.Transparent;
            radioButton1.Dock = System.Windows.Forms.DockStyle.Left;
            radioButton1.Location = new System.Drawing.Point(180, 5);
            radioButton1.Name = "radioButton1";
            radioButton1.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            radioButton1.Size = new System.Drawing.Size(166, 30);
            radioButton1.TabIndex = 2;
            radioButton1.TabStop = true;
            radioButton1.Text = "Exportovat do souboru";
            radioButton1.UseVisualStyleBackColor = false;
            radioButton1.CheckedChanged += new System.EventHandler(radioButton1_CheckedChanged);
            // 
            // label4
            // 
            label4.Dock = System.Windows.Forms.DockStyle.Left;
            label4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            label4.Location = new System.Drawing.Point(10, 5);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(170, 30);
            label4.TabIndex = 0;
            label4.Text = "Vyberte typ exportu:";
            label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel14
            // 
            panel14.BackColor = System.Drawing.Color.Gray;
            panel14.Dock = System.Windows.Forms.DockStyle.Top;
            panel14.Location = new System.Drawing.Point(0, 0);
            panel14.Name = "panel14";
            panel14.Size = new System.Drawing.Size(784, 1);
            panel14.TabIndex = 1;
            // 
            // exportDatabaseGUI1
            // 
            exportDatabaseGUI1.AutoSize = true;
            exportDatabaseGUI1.Dock = System.Windows.Forms.DockStyle.Fill;
            exportDatabaseGUI1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            exportDatabaseGUI1.Location = new System.Drawing.Point(0, 0);
            exportDatabaseGUI1.Name = "exportDatabaseGUI1";
            exportDatabaseGUI1.Size = new System.Drawing.Size(784, 316);
            exportDatabaseGUI1.TabIndex = 4;
            // 
            // panel6
            // 
            panel6.BackColor = System.Drawing.SystemColors.Info;
            panel6.Controls.Add(activationKey161);
            panel6.Controls.Add(label3);
            panel6.Dock = System.Windows.Forms.DockStyle.Top;
            panel6.Location = new System.Drawing.Point(0, 62);
            panel6.Name = "panel6";
            panel6.Size = new System.Drawing.Size(784, 68);
            panel6.TabIndex = 5;
            // 
            // activationKey161
            // 
            activationKey161.BackColor = System.Drawing.Color.Transparent;
            activationKey161.Dock = System.Windows.Forms.DockStyle.Fill;
            activationKey161.Location = new System.Drawing.Point(0, 23);
            activationKey161.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            activationKey161.Name = "activationKey161";
            activationKey161.Size = new System.Drawing.Size(784, 45);
            activationKey161.TabIndex = 0;
            activationKey161.VerifyKey += new Monitoring.WinForms.ActivationKey16.VerifyKeyDelegate(activationKey161_VerifyKey);
            // 
            // label3
            // 
            label3.Dock = System.Windows.Forms.DockStyle.Top;
            label3.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            label3.Location = new System.Drawing.Point(0, 0);
            label3.Name = "label3";
            label3.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            label3.Size = new System.Drawing.Size(784, 23);
            label3.TabIndex = 0;
            label3.Text = "Aktivační klíč modulu:";
            label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // panel15
            // 
            panel15.BackColor = System.Drawing.Color.Gray;
            panel15.Dock = System.Windows.Forms.DockStyle.Top;
            panel15.Location = new System.Drawing.Point(0, 130);
            panel15.Name = "panel15";
            panel15.Size = new System.Drawing.Size(784, 1);
            panel15.TabIndex = 2;
            // 
            // panel16
            // 
            panel16.BackColor = System.Drawing.Color.Gray;
            panel16.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel16.Location = new System.Drawing.Point(0, 599);
            panel16.Name = "panel16";
            panel16.Size = new System.Drawing.Size(784, 1);
            panel16.TabIndex = 3;
            // 
            // ZPExport
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(784, 662);
            Controls.Add(panel16);
            Controls.Add(panel5);
            Controls.Add(panel4);
            Controls.Add(panel3);
            Controls.Add(panel15);
            Controls.Add(panel6);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(550, 650);
            Name = "ZPExport";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Monitoring dlužníků zdravotních pojišťoven - Modul automatický export výsledků";
            Load += new System.EventHandler(ZPExport_Load);
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(DPHExport_FormClosing);
            panel1.ResumeLayout(false);
            panel12.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel13.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            panel3.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel11.ResumeLayout(false);
            panel10.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            panel17.ResumeLayout(false);
            panel8.ResumeLayout(false);
            panel8.PerformLayout();
            panel7.ResumeLayout(false);
            panel6.ResumeLayout(false);
            ResumeLayout(false);

        }
	}
}
