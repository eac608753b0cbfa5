/*
 * Runs a generic profile editor. A subclass constructor fills Kinds with ProfileKind entries whose
 * Fields come from the protected factory methods, then calls Inicialize. Inicialize builds one
 * editor panel per kind, wires the profile list and applies the licence. The list is flat across
 * kinds, and the private index table maps each list position to a kind and a row of that kind's
 * DataTable. Each field edit writes straight into the selected DataRow unless loading is set;
 * nothing is stored until Uložit calls every kind's Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings screen of a module whose profiles are edited field by field: the screens that
    /// ModuleSettings opens and no file holds (MIRImportFile, DPHExport, ZPImport). Like the other
    /// module screens it lists the profiles of one or more kinds (each kind a table in Config.mdb
    /// through its adapter) in one list, edits the selected one, keeps everything in memory until
    /// Uložit, and stays disabled without the module licence, where only the activation key can be
    /// entered.
    /// </summary>
    public class ModuleProfileScreen : Form
    {
        /// <summary>One kind of profile: its adapter's table and calls, and its fields.</summary>
        protected class ProfileKind
        {
            public string Title;
            public DataTable Table;
            /// <summary>
            /// Read at each add; the new profile's ID is one more than its result.
            /// </summary>
            public Func<int> MaxID;
            /// <summary>
            /// Takes the row's position in Table, not its ID.
            /// </summary>
            public Action<int> Delete;
            public Action Update;
            /// <summary>
            /// The column shown in the profile list and overwritten on rename.
            /// </summary>
            public string NameColumn = "NAME";
            /// <summary>Values a new or copied profile starts with (besides ID and name).</summary>
            public Dictionary<string, object> Defaults = new Dictionary<string, object>();
            /// <summary>The statement for "Otestovat připojení" (false) and "Zobrazit příkaz" (true); null for a kind without a database.</summary>
            public Func<DataRow, bool, string> Command;
            public List<Field> Fields = new List<Field>();
            /// <summary>
            /// All editors sit in panel5, and ShowKind keeps only the current kind's visible.
            /// </summary>
            internal Panel Editor;
            /// <summary>
            /// The views disabled while the profile is locked.
            /// </summary>
            internal List<Control> Locked = new List<Control>();
            /// <summary>
            /// Element [0] is the lock/unlock button and [1] the change-password button. It stays
            /// null for a kind without locked fields, and LoadProfile tests for that before calling
            /// Lock.
            /// </summary>
            internal Button[] Lock;
        }

        /// <summary>A control bound to one column of the profile row.</summary>
        protected class Field
        {
            public string Caption;
            /// <summary>
            /// Null for controls stored through another field, such as the CSV column slots and the
            /// import group; LoadProfile skips these.
            /// </summary>
            public string Column;
            public Control Control;
            /// <summary>What the editor shows, when more than the bound control.</summary>
            public Control View;
            /// <summary>
            /// Receives the raw column value, which may be DBNull.
            /// </summary>
            public Action<object> Load;
            /// <summary>
            /// A null result is stored as DBNull.
            /// </summary>
            public Func<object> Value;
            /// <summary>Connection fields sit behind the profile password.</summary>
            public bool Locked;
        }

        protected readonly List<ProfileKind> Kinds = new List<ProfileKind>();
        /// <summary>
        /// One row per list entry: KIND is the position in Kinds and ROW the position in that
        /// kind's Table.Rows.
        /// </summary>
        private readonly DataTable index = new DataTable();
        private ProfileKind kind;
        /// <summary>
        /// Null until the first selection; the stores in Bind and CsvFile ignore edits until then.
        /// </summary>
        private DataRow row;
        /// <summary>
        /// True while LoadProfile pushes values into the controls, so their change events neither
        /// write back nor mark the screen changed.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// Makes closing ask before discarding edits.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// Set by Uložit and Storno so that FormClosing does not ask again.
        /// </summary>
        private bool dontAsk = false;
        /// <summary>
        /// One flag for the whole screen; it returns to false each time a profile of a lockable
        /// kind is loaded.
        /// </summary>
        private bool unlocked = false;
        private readonly Func<bool> licensed;
        private readonly Func<string> licenceKey;
        private readonly Func<int> maximumProfiles;
        /// <summary>
        /// Keys not starting with it are refused before the licence service is called.
        /// </summary>
        private readonly string keyPrefix;
        /// <summary>
        /// The web method name appended to the licence service path.
        /// </summary>
        private readonly string keyService;

        internal Profiles profiles1;
        internal ActivationKey16 activationKey161;
        internal Panel panel3;
        internal Panel panel5;
        internal Button button1;
        internal Button button2;
        private Label label1;
        private Panel header;
        private Panel keyPanel;

        protected ModuleProfileScreen(string title, Image background, Icon icon, Func<bool> licensed, Func<string> licenceKey, Func<int> maximumProfiles, string keyPrefix, string keyService)
        {
            this.licensed = licensed;
            this.licenceKey = licenceKey;
            this.maximumProfiles = maximumProfiles;
            this.keyPrefix = keyPrefix;
            this.keyService = keyService;
            // The index columns exist before ReloadProfiles adds rows.
            index.Columns.Add("KIND", typeof(int));
            index.Columns.Add("ROW", typeof(int));
            // The form is built here, but the list and editors wait for Inicialize, because Kinds
            // is still empty at this point.
            InitializeComponent(title, background, icon);
        }

        /// <summary>
        /// Builds the list and the editors once the subclass has declared its kinds, applies the
        /// licence and selects the first profile.
        /// </summary>
        protected void Inicialize(Action<Action> licenceChanged)
        {
            // Several kinds need the list variant with a kind combo box, so that a new profile can
            // be given a kind.
            if (Kinds.Count > 1)
                profiles1 = new ModulesDPH.ProfilesDPH();
            else
                profiles1 = new Profiles();
            profiles1.BackColor = Color.WhiteSmoke;
            profiles1.Dock = DockStyle.Fill;
            profiles1.ProfileSelectionChanged += profiles1_ProfileSelectionChanged;
            // The editor is hidden while the list collects the new profile's name.
            profiles1.ProfileStartAdded += () => panel5.Hide();
            profiles1.ProfileAdded += name => AddProfile(name, false);
            profiles1.ProfileAddedCopy += name => AddProfile(name, true);
            profiles1.ProfileNameChanged += profiles1_ProfileNameChanged;
            profiles1.ProfileDeleted += profiles1_ProfileDeleted;
            panel3.Controls.Add(profiles1);
            ModulesDPH.ProfilesDPH typed = profiles1 as ModulesDPH.ProfilesDPH;
            if (typed != null)
            {
                // Makes room for the kind combo box.
                panel3.Height = 153;
                foreach (ProfileKind k in Kinds)
                    typed.comboBox2.Items.Add(k.Title);
                typed.comboBox2.SelectedIndex = 0;
                // Choosing a kind in the combo switches the current kind, which AddProfile uses
                // for a new profile.
                typed.TypeSelectionChanged += ShowKind;
            }
            // Every editor must exist before ShowKind, which sets the Visible of each.
            foreach (ProfileKind k in Kinds)
                BuildEditor(k);
            ShowKind(0);

            ApplyLicence();
            // ApplyLicence runs now and again at each licence change.
            licenceChanged(ApplyLicence);
            ReloadProfiles();
            profiles1.SelectFirstProfile();
            // With no profiles the editor stays disabled.
            panel5.Enabled = profiles1.ProfilesCount > 0;
        }

        private void ApplyLicence()
        {
            // Without the licence only the key panel stays usable. When licensed, panel5 is left
            // as it was, and a selection enables it.
            if (licensed())
            {
                activationKey161.FillKEY(licenceKey());
                profiles1.SetMaxmimumProfiles(maximumProfiles());
                panel3.Enabled = true;
            }
            else
            {
                panel3.Enabled = false;
                panel5.Enabled = false;
            }
        }

        /// <summary>The list shows the profiles of every kind, kind by kind, in table order.</summary>
        private void ReloadProfiles()
        {
            // The whole list is rebuilt, because deletions shift the row positions that index
            // holds.
            index.Clear();
            profiles1.ClearProfiles();
            for (int k = 0; k < Kinds.Count; k++)
            {
                for (int r = 0; r < Kinds[k].Table.Rows.Count; r++)
                {
                    profiles1.AddProfile(Kinds[k].Table.Rows[r][Kinds[k].NameColumn].ToString());
                    // For example, kind 0 with two rows and kind 1 with one row give index rows
                    // (0,0), (0,1) and (1,0), so list entry 2 is kind 1, row 0.
                    index.Rows.Add(k, r);
                }
            }
        }

        private void ShowKind(int k)
        {
            kind = Kinds[k];
            foreach (ProfileKind other in Kinds)
                other.Editor.Visible = other == kind;
        }

        private void profiles1_ProfileSelectionChanged(int profileIndex)
        {
            // Positions that have no index row are ignored.
            if (profileIndex >= index.Rows.Count)
                return;
            int k = (int)index.Rows[profileIndex]["KIND"];
            ModulesDPH.ProfilesDPH typed = profiles1 as ModulesDPH.ProfilesDPH;
            if (typed != null)
                typed.comboBox2.SelectedIndex = k;
            ShowKind(k);
            // The row is kept by reference, so every later field store writes into this profile.
            row = kind.Table.Rows[(int)index.Rows[profileIndex]["ROW"]];
            panel5.Show();
            panel5.Enabled = true;
            LoadProfile();
        }

        private void LoadProfile()
        {
            loading = true;
            foreach (Field f in kind.Fields)
            {
                // Fields without a column are filled by the field that owns their storage; the CSV
                // slots are filled by the STRUKTURA_CSV loader.
                if (f.Column != null)
                    f.Load(row[f.Column]);
            }
            if (kind.Lock != null)
                Lock(false);
            loading = false;
        }

        /// <summary>
        /// A new profile is added to the kind chosen in the list, a copy to the kind of the
        /// selected profile; each gets the next ID and starts unscheduled, with the default password.
        /// </summary>
        private void AddProfile(string name, bool copy)
        {
            changed = true;
            panel5.Show();
            panel5.Enabled = true;
            DataRow added = kind.Table.NewRow();
            if (copy)
                added.ItemArray = row.ItemArray;
            foreach (KeyValuePair<string, object> value in kind.Defaults)
                added[value.Key] = value.Value;
            // For example, a MaxID of 7 gives the new profile ID 8.
            added["ID"] = kind.MaxID() + 1;
            added[kind.NameColumn] = name;
            kind.Table.Rows.Add(added);
            // The new row is last in its table, so its index entry uses the table's new last
            // position. The row is not selected here.
            index.Rows.Add(Kinds.IndexOf(kind), kind.Table.Rows.Count - 1);
        }

        private void profiles1_ProfileNameChanged(int profileIndex, string name)
        {
            changed = true;
            DataRow entry = index.Rows[profileIndex];
            // The list position is resolved through index to the kind's table row before the name
            // column is set.
            Kinds[(int)entry["KIND"]].Table.Rows[(int)entry["ROW"]][Kinds[(int)entry["KIND"]].NameColumn] = name;
        }

        private void profiles1_ProfileDeleted(int profileIndex)
        {
            changed = true;
            DataRow entry = index.Rows[profileIndex];
            // Removal goes through the kind's own call, then the list and index are rebuilt from
            // the tables.
            Kinds[(int)entry["KIND"]].Delete((int)entry["ROW"]);
            ReloadProfiles();
            if (profiles1.ProfilesCount == 0)
                panel5.Enabled = false;
        }

        #region Fields

        private Field Bind(string caption, string column, Control control, Action<object> load, Func<object> value)
        {
            Field f = new Field { Caption = caption, Column = column, Control = control, Load = load, Value = value };
            // The closure reads row when the event fires, so it always writes to the profile
            // selected at that moment.
            EventHandler store = (sender, e) =>
            {
                if (loading || row == null)
                    return;
                changed = true;
                if (f.Column != null)
                    row[f.Column] = f.Value() ?? DBNull.Value;
            };
            // The event depends on the control: SelectedIndexChanged for combos, CheckedChanged
            // for check boxes, and TextChanged for text boxes, rich text boxes and labels.
            if (control is ComboBox)
                ((ComboBox)control).SelectedIndexChanged += store;
            else if (control is CheckBox)
                ((CheckBox)control).CheckedChanged += store;
            else
                control.TextChanged += store;
            return f;
        }

        protected Field Edit(string caption, string column)
        {
            TextBox box = new TextBox();
            // A null column shows as an empty box, because DBNull converts to an empty string.
            return Bind(caption, column, box, v => box.Text = v.ToString(), () => box.Text);
        }

        protected Field Password(string caption, string column)
        {
            Field f = Edit(caption, column);
            ((TextBox)f.Control).PasswordChar = '*';
            return f;
        }

        protected Field Memo(string caption, string column)
        {
            RichTextBox box = new RichTextBox();
            return Bind(caption, column, box, v => box.Text = v.ToString(), () => box.Text);
        }

        /// <summary>A check box stored as 1 or 0.</summary>
        protected Field Check(string caption, string column)
        {
            CheckBox box = new CheckBox { Text = caption };
            // DBNull or any value other than 1 shows unchecked, so a stored 2 reads as unchecked.
            return Bind("", column, box, v => box.Checked = v != DBNull.Value && Convert.ToInt32(v) == 1, () => box.Checked ? 1 : 0);
        }

        /// <summary>A choice of items, each stored as its value; a stored value not listed shows the first item.</summary>
        protected Field Choice(string caption, string column, string[] items, object[] values)
        {
            ComboBox box = ModuleLayout.List(new ComboBox(), items);
            // Values are compared as strings, so a stored "30" matches the int 30. A stored 45 is
            // not found; FindIndex gives -1 and Math.Max turns that into item 0.
            return Bind(caption, column, box,
                v => box.SelectedIndex = Math.Max(0, Array.FindIndex(values, x => x.ToString() == v.ToString())),
                () => box.SelectedIndex < 0 ? null : values[box.SelectedIndex]);
        }

        /// <summary>The export intervals in minutes, as in the other export screens.</summary>
        protected Field ExportWhen()
        {
            // The values are minutes: 1440 is one day and 10080 seven days.
            return Choice("Exportovat:", "EXPORT_WHEN", new[] { "Neexportovat", "Každých 30 minut", "Každou hodinu", "Každé 2 hodiny", "Každé 4 hodiny", "Každých 12 hodin",
                "Jednou denně", "Každých 32 hodin", "Každé 2 dny", "Každé 3 dny", "Každé 4 dny", "Každých 5 dní", "Každých 6 dní", "Jednou týdně" },
                new object[] { 0, 30, 60, 120, 240, 720, 1440, 1920, 2880, 4320, 5760, 7200, 8640, 10080 });
        }

        /// <summary>The connection type and server type of a database profile (see ConnectionTypeEnum, ConnectToDatabase.DbType).</summary>
        protected Field[] Connection()
        {
            // The connection type values 0 to 2 are the cases of CheckConnection; server types are
            // stored from 1.
            Field[] fields = {
                Choice("Typ připojení:", "PRIPOJENI_TYP_SPOJENI", ModuleLayout.ConnectionTypes, new object[] { 0, 1, 2 }),
                Choice("Typ serveru:", "PRIPOJENI_TYP_SERVERU", ModuleLayout.ServerTypes, new object[] { 1, 2, 3, 4, 5, 6 }),
                Edit("Adresa serveru (soubor):", "PRIPOJENI_ADRESA"), Edit("Databáze:", "PRIPOJENI_DATABAZE"),
                Edit("Uživatelské jméno:", "PRIPOJENI_UZIV_JMENO"), Password("Heslo:", "PRIPOJENI_HESLO"),
                Memo("Vlastní připojovací řetězec:", "PRIPOJENI_VLASTNI") };
            // All seven connection fields are disabled until the profile is unlocked.
            return Locked(fields);
        }

        /// <summary>A read-only value (next and last export, last ID).</summary>
        protected Field Info(string caption, string column, string format)
        {
            Label label = new Label();
            // Load fires TextChanged only while loading is set, so the label never writes back.
            // Its Value returns the row's own value unchanged.
            return Bind(caption, column, label, v => label.Text = v == DBNull.Value ? "" : string.Format(format, v), () => label.Text.Length == 0 ? null : row[column]);
        }

        /// <summary>
        /// A group or list (user) of the module's monitored subjects, stored as its ID; "Vše" (-1)
        /// first where the profile may take all of them.
        /// </summary>
        protected Field Lookup(string caption, string column, string sql, string path, string password, bool all)
        {
            // The query runs once, when the field is built, so the items stay fixed for the life
            // of the screen.
            ComboBox box = ModuleLayout.List(new ComboBox());
            List<object> ids = new List<object>();
            if (all)
            {
                box.Items.Add("Vše");
                ids.Add(-1);
            }
            DatabaseResult result = MdbClient.Execute(sql, path, password);
            // When the query fails, the box holds only "Vše" or nothing.
            if (result.State == DatabaseResult.StateEnum.Ok)
            {
                foreach (DataRow r in ((DataTable)result.Result).Rows)
                {
                    box.Items.Add(r["NAZEV"].ToString());
                    ids.Add(r["ID"]);
                }
            }
            // A stored ID that is not listed shows "Vše" when it is offered, and otherwise no
            // selection, which stores null.
            return Bind(caption, column, box,
                v => box.SelectedIndex = Math.Max(all ? 0 : -1, ids.FindIndex(x => x.ToString() == v.ToString())),
                () => box.SelectedIndex < 0 ? null : ids[box.SelectedIndex]);
        }

        /// <summary>
        /// A CSV file (column SOUBOR) and which of its header's columns holds each value, stored in
        /// STRUKTURA_CSV as the import reads it: the column indexes of the five basic values, the
        /// group's ID, whether the first row is imported too, the indexes of the extended values,
        /// and the note columns as a JSON list. Indexes are 0-based, -1 for none. The group field
        /// has no column of its own.
        /// </summary>
        protected Field[] CsvFile(Field group, string[] extendedColumns)
        {
            // The slots are ordered as the five basic columns, the extended columns, then three
            // note columns. mapped counts the first two groups, giving 5 or 9.
            string[] columns = { "IČ", "název", "adresa", "systém", "poznámka" };
            int mapped = columns.Length + extendedColumns.Length;
            TextBox file = new TextBox();
            Button browse = new Button { Text = "Procházet...", Width = 100, Dock = DockStyle.Right };
            Panel filePanel = new Panel { Height = 26 };
            file.Dock = DockStyle.Fill;
            filePanel.Controls.Add(file);
            filePanel.Controls.Add(browse);
            CheckBox firstRow = new CheckBox { Text = "Importovat i první řádek souboru (soubor nemá záhlaví)" };
            List<ComboBox> slots = new List<ComboBox>();
            // With no extended columns, IČ in file column 0, no other columns mapped, group 3 and
            // the box unchecked, this gives 0;-1;-1;-1;-1;3;False;, followed by the JSON list of
            // the three note indexes.
            Func<object> structure = () =>
            {
                List<string> parts = new List<string>();
                List<int> notes = new List<int>();
                for (int i = 0; i < slots.Count; i++)
                {
                    // The group ID and first-row flag go right after the five basic indexes. This
                    // holds even without extended columns, because the note slots follow.
                    if (i == columns.Length)
                    {
                        parts.Add((group.Value() ?? -1).ToString());
                        parts.Add(firstRow.Checked.ToString());
                    }
                    if (i < mapped)
                        parts.Add((slots[i].SelectedIndex - 1).ToString());
                    else
                        notes.Add(slots[i].SelectedIndex - 1);
                }
                parts.Add(JsonHelper.JsonSerializer(notes));
                return string.Join(";", parts.ToArray());
            };
            // Reads only the file's first line, in the system default encoding, and splits it on
            // semicolons with quotes stripped. Every slot is refilled and reset to "Nevybráno".
            Action header = () =>
            {
                string[] names = new string[0];
                if (File.Exists(file.Text))
                {
                    using (StreamReader reader = new StreamReader(file.Text, Encoding.Default))
                        names = (reader.ReadLine() ?? "").Split(';');
                }
                foreach (ComboBox slot in slots)
                {
                    slot.Items.Clear();
                    slot.Items.Add("Nevybráno");
                    foreach (string name in names)
                        slot.Items.Add(name.Replace("\"", ""));
                    slot.SelectedIndex = 0;
                }
            };
            Action<object> load = v =>
            {
                string[] parts = v.ToString().Split(';');
                // Part 5 is the group, part 6 the flag, and part i from 7 on fills slot i-2. With
                // mapped 5 the loop stops after part 6.
                for (int i = 0; i < parts.Length && i < mapped + 2; i++)
                {
                    int column;
                    ComboBox slot = slots[i < columns.Length ? i : Math.Max(0, i - 2)];
                    if (i == columns.Length)
                        group.Load(parts[i]);
                    else if (i == columns.Length + 1)
                        firstRow.Checked = parts[i].ToLower() == "true";
                    else if (int.TryParse(parts[i], out column) && column + 1 < slot.Items.Count)
                        slot.SelectedIndex = column + 1;
                }
                // The notes list is taken from the last part, wherever it falls.
                if (parts[parts.Length - 1].StartsWith("["))
                {
                    List<int> notes = JsonHelper.JsonDeserialize<List<int>>(parts[parts.Length - 1]);
                    for (int i = 0; i < notes.Count && mapped + i < slots.Count; i++)
                    {
                        // Each note slot takes its index only when the header has that column.
                        if (notes[i] + 1 < slots[mapped + i].Items.Count)
                            slots[mapped + i].SelectedIndex = notes[i] + 1;
                    }
                }
            };
            EventHandler store = (sender, e) =>
            {
                if (loading || row == null)
                    return;
                changed = true;
                row["STRUKTURA_CSV"] = structure();
            };
            // The slots get their items here, and only for an existing file. LoadProfile loads
            // SOUBOR before STRUKTURA_CSV, so the slots are filled before their indexes are set.
            file.TextChanged += (sender, e) => { if (File.Exists(file.Text)) header(); };
            browse.Click += (sender, e) =>
            {
                OpenFileDialog dialog = new OpenFileDialog { Filter = "CSV soubory (*.csv)|*.csv" };
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    file.Text = dialog.FileName;
            };
            List<Field> fields = new List<Field>();
            Field path = Bind("Soubor CSV:", "SOUBOR", file, v => file.Text = v.ToString(), () => file.Text);
            // The editor shows the text box together with its browse button.
            path.View = filePanel;
            fields.Add(path);
            ((ComboBox)group.Control).SelectedIndexChanged += store;
            fields.Add(group);
            firstRow.CheckedChanged += store;
            // This field carries STRUKTURA_CSV, so LoadProfile hands it the whole string. Its
            // control is not passed through Bind, which is why the check box is wired to store
            // above.
            fields.Add(new Field { Caption = "", Column = "STRUKTURA_CSV", Control = firstRow, Load = load, Value = structure });
            List<string> captions = new List<string>(columns);
            captions.AddRange(extendedColumns);
            for (int i = 1; i <= 3; i++)
                captions.Add("další poznámka " + i);
            foreach (string caption in captions)
            {
                ComboBox slot = ModuleLayout.List(new ComboBox());
                slot.SelectedIndexChanged += store;
                slots.Add(slot);
                // Slot fields have no column; they are stored only through STRUKTURA_CSV.
                fields.Add(new Field { Caption = "Sloupec " + caption + ":", Control = slot });
            }
            return fields.ToArray();
        }

        /// <summary>Puts the fields behind the profile password.</summary>
        protected Field[] Locked(params Field[] fields)
        {
            foreach (Field f in fields)
                f.Locked = true;
            return fields;
        }

        #endregion

        /// <summary>
        /// One table of the kind's fields; a database kind's connection and statement fields
        /// follow its lock, password, test and command buttons and stay disabled until unlocked.
        /// </summary>
        private void BuildEditor(ProfileKind k)
        {
            k.Editor = new Panel { Dock = DockStyle.Fill, Visible = false };
            TableLayoutPanel table = ModuleLayout.Table(k.Editor, 230);
            bool buttons = false;
            foreach (Field f in k.Fields)
            {
                // The button bar is inserted once, before the first locked field, and spans both
                // columns.
                if (f.Locked && !buttons)
                {
                    buttons = true;
                    Button unlock = new Button(), password = new Button(), test = new Button(), command = new Button();
                    unlock.Click += (sender, e) => UnlockSetting();
                    password.Click += (sender, e) => ChangePassword();
                    test.Click += CheckConnection;
                    // A kind with locked fields must set Command, since this button and
                    // CheckConnection call it.
                    command.Click += (sender, e) => MessageBox.Show(kind.Command(row, true), "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Panel bar = ModuleLayout.Buttons(unlock, password, test, command);
                    table.RowCount++;
                    table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                    table.Controls.Add(bar, 0, table.RowCount - 1);
                    table.SetColumnSpan(bar, 2);
                    bar.Dock = DockStyle.Fill;
                    k.Lock = new Button[] { unlock, password };
                }
                Control view = f.View ?? f.Control;
                ModuleLayout.Row(table, f.Caption, view);
                // Views are only collected here; LoadProfile's Lock(false) disables them.
                if (f.Locked)
                    k.Locked.Add(view);
            }
            panel5.Controls.Add(k.Editor);
        }

        /// <summary>The profile password unlocks the connection settings; locking needs none.</summary>
        private void UnlockSetting()
        {
            if (!unlocked)
            {
                // The password is checked against the selected row's PW, and only DialogResult.Yes
                // unlocks.
                PasswordChecker checker = new PasswordChecker(row["PW"].ToString());
                if (checker.ShowDialog(this) != DialogResult.Yes)
                    return;
            }
            // Toggles the lock. Locking again needs no password.
            Lock(!unlocked);
        }

        private void Lock(bool open)
        {
            unlocked = open;
            foreach (Control c in kind.Locked)
                c.Enabled = open;
            kind.Lock[0].Text = open ? "Zamknout" : "Odemknout";
            // The change-password button is shown only while unlocked.
            kind.Lock[1].Visible = open;
        }

        private void ChangePassword()
        {
            PasswordChange change = new PasswordChange(row["PW"].ToString());
            if (change.ShowDialog(this) == DialogResult.Yes)
            {
                changed = true;
                // The new password goes into the row and is stored with Uložit.
                row["PW"] = change.NewPassword;
            }
        }

        /// <summary>
        /// Opens the connection the profile describes and runs its statement once, reporting as
        /// the other module screens do.
        /// </summary>
        private void CheckConnection(object sender, EventArgs e)
        {
            try
            {
                IDbConnection conn = null;
                IDbCommand comm = null;
                // The case values 0, 1 and 2 are the values of the PRIPOJENI_TYP_SPOJENI field
                // from Connection.
                switch (Convert.ToInt32(row["PRIPOJENI_TYP_SPOJENI"]))
                {
                    case 0:
                        conn = ConnectToDatabase.createConnectionOleDb(new OleDbConnection(), row);
                        comm = new OleDbCommand();
                        break;
                    case 1:
                        conn = ConnectToDatabase.createConnectionOdbc(new OdbcConnection(), row);
                        comm = new OdbcCommand();
                        break;
                    case 2:
                        conn = new SqlConnection(row["PRIPOJENI_VLASTNI"].ToString());
                        comm = new SqlCommand();
                        break;
                }
                // An opening failure goes to the outer catch. Failures after this point mean the
                // connection worked but the statement did not.
                conn.Open();
                try
                {
                    comm.Connection = conn;
                    comm.CommandText = kind.Command(row, false);
                    // An empty statement only tests the connection; a scalar result is discarded.
                    if (comm.CommandText.Length > 0)
                        comm.ExecuteScalar();
                    conn.Close();
                    MessageBox.Show("Úspěšně připojeno k databázi.", "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Spojení navázáno, ale nepodařilo se provést dotaz na databázi. {0}", ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Spojení nebylo navázáno. {0}", ex.Message), "Otestování připojení k databázi.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>Uložit: every kind's profiles go to Config.mdb.</summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // Set first so that Close does not ask about unsaved changes.
            dontAsk = true;
            foreach (ProfileKind k in Kinds)
                k.Update();
            Close();
        }

        /// <summary>Storno</summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Storno asks even when nothing changed.
            if (MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            dontAsk = true;
            Close();
        }

        private void ModuleProfileScreen_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the window any other way asks only when something changed.
            if (!dontAsk && changed && MessageBox.Show("Opravdu chcete ukončit správu modulů bez uložení?", "Monitoring obchodních partnerů", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                e.Cancel = true;
        }

        /// <summary>
        /// Only a key of this module is sent to the licence server; an accepted key reloads the
        /// licences, which raises the licence change.
        /// </summary>
        private void activationKey161_VerifyKey(string KEY)
        {
            if (!KEY.StartsWith(keyPrefix))
            {
                MessageBox.Show(this, "aktivační klíč není aktivačním klíčem pro tento modul", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Sends the key, the registered user name and its hash to the module's verification
            // method.
            Common.XmlWebServiceMessage answer = new Common.XmlWebServiceMessage(Communications.PostRequestWebService(Communications.Server_syleLin + "licver.asmx/" + keyService, string.Format("KEY={0}&USERNAME={1}&HASH={2}", KEY, Registration.UserName, Registration.PassWord), false));
            if (answer.State == Common.XmlWebServiceMessage.StateEnum.Success)
            {
                Registration.DownloadLicences(true);
                MessageBox.Show("aktivační klíč byl úspěšně aktivován.", "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string reason = "";
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(answer.Message);
                XmlNode node = xdoc.SelectSingleNode("/results/verification");
                // A message that is not XML, or has no verification node, leaves reason empty and
                // falls to the server error message.
                reason = node == null ? "" : node.InnerText;
            }
            catch (XmlException)
            {
            }
            string message;
            switch (reason)
            {
                case "NoLongerValid": message = "Platnost aktivačního klíče již vypršela. Kontaktujte prosím společnost syleLin."; break;
                case "Blocked": message = "Aktivační klíč byl zablokován, nelze použít."; break;
                case "NotKeyOfMir": message = "Aktivační klíč není klíčem aplikace Monitoring."; break;
                case "UserNotFound": message = "Registrovaný uživatel nebyl nalezen."; break;
                case "OtherLicenceKeyAlreadyUsed": message = "K vámi zaregistrovanému účtu byl již licenční klíč použit. Kontaktujte prosím společnost syleLin."; break;
                case "KeyOfAnotherUser": message = "Zadaný klíč byl přiřazen k jinému účtu, Nelze použít. Pro více informací kontaktujte společnost syleLin."; break;
                default: message = "Chyba serveru. Aktivační klíč nelze ověřit."; break;
            }
            MessageBox.Show(this, message, "Monitoring", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Docking follows reverse order of adding. The buttons and key panel settle at the bottom,
        /// the header above panel3 at the top, and panel5, added first, fills the rest.
        /// </summary>
        private void InitializeComponent(string title, Image background, Icon icon)
        {
            this.header = new Panel();
            this.label1 = new Label();
            this.panel3 = new Panel();
            this.panel5 = new Panel();
            this.keyPanel = new Panel();
            this.activationKey161 = new ActivationKey16();
            this.button1 = new Button();
            this.button2 = new Button();
            Panel buttons = new Panel();
            this.SuspendLayout();
            // header
            this.header.BackgroundImage = background;
            this.header.BackgroundImageLayout = ImageLayout.Stretch;
            this.header.BackColor = Color.FromArgb(64, 64, 64);
            this.header.Dock = DockStyle.Top;
            this.header.Height = 60;
            this.label1.BackColor = Color.Transparent;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("Arial", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label1.ForeColor = Color.White;
            this.label1.Padding = new Padding(12, 0, 0, 0);
            this.label1.Text = title;
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.header.Controls.Add(this.label1);
            // panel3: the profiles
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Height = 107;
            // panel5: the editor of the selected profile
            this.panel5.Dock = DockStyle.Fill;
            this.panel5.Enabled = false;
            // keyPanel: the module's activation key
            this.keyPanel.Dock = DockStyle.Bottom;
            this.keyPanel.Height = 45;
            this.activationKey161.BackColor = Color.Transparent;
            this.activationKey161.Dock = DockStyle.Fill;
            this.activationKey161.VerifyKey += new ActivationKey16.VerifyKeyDelegate(this.activationKey161_VerifyKey);
            this.keyPanel.Controls.Add(this.activationKey161);
            // buttons
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 44;
            buttons.Padding = new Padding(8);
            this.button2.Dock = DockStyle.Right;
            this.button2.Text = "Uložit";
            this.button2.Width = 120;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.button1.Dock = DockStyle.Right;
            this.button1.Text = "Storno";
            this.button1.Width = 120;
            this.button1.Click += new EventHandler(this.button1_Click);
            buttons.Controls.Add(this.button2);
            buttons.Controls.Add(this.button1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.header);
            this.Controls.Add(this.keyPanel);
            this.Controls.Add(buttons);
            this.BackColor = Color.WhiteSmoke;
            this.ClientSize = new Size(800, 760);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Icon = icon;
            this.MinimumSize = new Size(700, 600);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Monitoring obchodních partnerů - " + title;
            this.FormClosing += new FormClosingEventHandler(this.ModuleProfileScreen_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
