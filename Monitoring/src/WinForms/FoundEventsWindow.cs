/*
 * Base form for the result windows of the monitoring modules, plus the three module windows
 * derived from it. A subclass registers its database tables on the grid, passes its state objects
 * to SetStates and overrides Query. ReloadData clears the shared Conditions list and the grid
 * parameters, lets Query rebuild both through Like, GroupAndUser and And, optionally wraps the
 * query in a column sort and starts retrieval. The toolbar and the Filter dialog edit the same
 * state objects that Query reads, and each change ends in ReloadData. Export sends PDF to a report
 * generator and CSV or XML to the module's ExportDialog override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Společný základ oken nalezených výsledků modulů: mřížka MdbDataView s dotazem modulu, který
    /// zúží stav okna (druh zobrazení, jen nepřečtené, filtry, fulltext a řazení: třídy
    /// FoundEventsControls*) na řádky v tabulce Temp mřížky, počet řádků a export těchto řádků do
    /// CSV, XML (dialog exportu modulu) a PDF. Zavřené okno se jen skryje, hlavní okno ho otevírá znovu.
    /// </summary>
    public class FoundEventsWindow : Form
    {
        public MdbDataView mdbDataView1;
        public TextBox FullText;
        public Label Count;
        public ComboBox ViewType;
        public CheckBox OnlyUnread;
        public CheckBox OnlySelected;
        /// <summary>
        /// Set after the first Shown event; until then ReloadData does nothing unless the form is
        /// already visible, so the first load happens in OnShown.
        /// </summary>
        public bool AlreadyShown = false;
        /// <summary>
        /// Column sort applied by ReloadData; SetStates also appends it as the last state object,
        /// so it gets its own tab in the Filter dialog.
        /// </summary>
        public FoundEventsControls.Others Sort = new FoundEventsControls.Others(true);
        protected readonly ResultWindows Parent;
        /// <summary>
        /// Held as object and read only through MenuProperty, so each module's menu must expose an
        /// enum property ViewType and a bool property ViewOnlyUnRead.
        /// </summary>
        private object Menu;
        private object[] States;
        /// <summary>
        /// Filled by And in the same order as the grid's SqlParameters; because the ? placeholders
        /// are positional, the two lists must grow together.
        /// </summary>
        private readonly List<string> Conditions = new List<string>();

        public FoundEventsWindow(ResultWindows parent, string title)
        {
            Parent = parent;
            Text = "Nalezené výsledky – " + title;
            Icon = Properties.Resources.monitoring;
            Font = new Font("Arial", 10.25f);
            Size = new Size(1000, 640);
            StartPosition = FormStartPosition.CenterScreen;

            // WrapContents false keeps all toolbar controls on one row inside the 40 pixel strip.
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(5, 5, 5, 0), WrapContents = false };
            FullText = new TextBox { Width = 170 };
            // Only Enter reloads; typing alone leaves the grid unchanged, and Query reads the box
            // text on the next reload.
            FullText.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) ReloadFullText(); };
            ViewType = new ComboBox { Width = 170, DropDownStyle = ComboBoxStyle.DropDownList };
            OnlyUnread = new CheckBox { Text = "Jen nepřečtené", AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
            Button filters = new Button { Text = "Filtr…", AutoSize = true };
            filters.Click += (s, e) => ShowFilters();
            Button export = new Button { Text = "Export…", AutoSize = true };
            export.Click += (s, e) => ChooseExport();
            OnlySelected = new CheckBox { Text = "jen vybrané", AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
            Count = new Label { AutoSize = true, Margin = new Padding(3, 7, 3, 3) };
            top.Controls.AddRange(new Control[] { new Label { Text = "Hledat:", AutoSize = true, Margin = new Padding(3, 7, 3, 3) }, FullText, ViewType, OnlyUnread, filters, export, OnlySelected, Count });

            mdbDataView1 = new MdbDataView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, BackgroundColor = Color.White, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            mdbDataView1.TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder;
            // Runs after each completed load, so the count reflects the rows of the latest query.
            mdbDataView1.DataLoaded += () => Count.Text = "Počet výsledků: " + mdbDataView1.Rows.Count;
            // Řazení podle sloupce (Others) běží v dotazu, aby řádky v Temp šly v pořadí mřížky
            mdbDataView1.ColumnHeaderMouseClick += (s, e) =>
            {
                // DataPropertyName is the source column name that ReloadData later puts into the
                // bracketed ORDER BY.
                string column = mdbDataView1.Columns[e.ColumnIndex].DataPropertyName;
                // The order toggles only when the same column is clicked while ascending: clicking
                // NAZEV gives ASC, again DESC, again ASC; clicking any other column starts at ASC.
                Sort.SortOrder = Sort.SortColumn == column && Sort.SortOrder == "ASC" ? "DESC" : "ASC";
                Sort.SortColumn = column;
                ReloadData();
            };
            // The grid is added before the toolbar so that docking places the top strip first and
            // the grid fills only the remaining area.
            Controls.Add(mdbDataView1);
            Controls.Add(top);
        }

        /// <summary>Stav okna: menu modulu (druh zobrazení, jen nepřečtené …) a jeho filtry, které dialog Filtr nastavuje.</summary>
        protected void SetStates(object menu, params object[] states)
        {
            Menu = menu;
            // The order is the menu, then the module's filter objects, then Sort; the Filter
            // dialog shows one tab per entry in this order.
            States = new[] { menu }.Concat(states).Concat(new object[] { Sort }).ToArray();
            // Fills the combo with every value of the menu's ViewType enum type, read by
            // reflection.
            ViewType.Items.AddRange(Enum.GetValues(MenuProperty("ViewType").PropertyType).Cast<object>().ToArray());
            // The current value is selected before the change handler is attached, so this initial
            // selection does not trigger a reload.
            ViewType.SelectedItem = MenuProperty("ViewType").GetValue(menu);
            // Both handlers write the toolbar value back into the menu object before reloading,
            // because Query reads the menu and not the controls.
            ViewType.SelectedIndexChanged += (s, e) => { MenuProperty("ViewType").SetValue(Menu, ViewType.SelectedItem); ReloadData(); };
            OnlyUnread.CheckedChanged += (s, e) => { MenuProperty("ViewOnlyUnRead").SetValue(Menu, OnlyUnread.Checked); ReloadData(); };
        }

        /// <summary>
        /// TypeDescriptor looks the property up by name on the runtime type; an unknown name gives
        /// null, so callers depend on the menu having that property.
        /// </summary>
        private PropertyDescriptor MenuProperty(string name) => TypeDescriptor.GetProperties(Menu)[name];

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Only the first showing loads data; showing the form again after it was hidden keeps
            // the grid as it was.
            if (!AlreadyShown) ReloadData();
            AlreadyShown = true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only a close by the user is cancelled and turned into Hide, which keeps the window
            // and its state for reopening; other reasons, such as application exit, close it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        /// <summary>Načte výsledky znovu z databáze výsledků, zúžené stavem okna.</summary>
        public void ReloadData()
        {
            // Before the first showing, state changes made by code do not query the database.
            if (!AlreadyShown && !Visible) return;
            // Both lists are cleared together so that Query rebuilds the conditions and the
            // parameters from the current state in matching order.
            Conditions.Clear();
            mdbDataView1.SqlParameters.Clear();
            // The base Query returns the current SqlQuery unchanged; the module windows build a
            // new one.
            string query = Query();
            // The sort is used only if the column exists in the grid from the previous load, so a
            // column left over from another view is ignored. With SortColumn CAS and DESC the
            // result is SELECT * FROM (query) AS TBLSORT ORDER BY [CAS] DESC, which overrides the
            // module's own order; any SortOrder other than DESC gives ASC.
            if (Sort.SortColumn.Length > 0 && mdbDataView1.Columns.Contains(Sort.SortColumn))
                query = "SELECT * FROM (" + query + ") AS TBLSORT ORDER BY [" + Sort.SortColumn + "] " + (Sort.SortOrder == "DESC" ? "DESC" : "ASC");
            mdbDataView1.SqlQuery = query;
            mdbDataView1.StartRetrieving();
        }

        public void ActivateFullText(string text)
        {
            // Only sets the text; the search takes effect on the next reload.
            FullText.Text = text;
        }

        /// <summary>Načte znovu jen řádky, které v některém ze sloupců hledání obsahují hledaný text.</summary>
        public void ReloadFullText() => ReloadData();

        /// <summary>Dotaz modulu pro jeho stav; podmínky přidává And a Like, jejich WHERE vrací Where.</summary>
        protected virtual string Query() => mdbDataView1.SqlQuery;

        /// <summary>
        /// The number of ? placeholders in condition must match the number of values, and the call
        /// order fixes the parameter order.
        /// </summary>
        protected void And(string condition, params object[] values)
        {
            Conditions.Add(condition);
            mdbDataView1.SqlParameters.AddRange(values);
        }

        /// <summary>Podmínka, že některý ze sloupců obsahuje text; prázdný text nic nezúží.</summary>
        protected void Like(string text, params string[] columns)
        {
            // Null or empty text adds no condition, so unused search fields never narrow the rows.
            if (string.IsNullOrEmpty(text)) return;
            // Example: text abc with columns A and B gives (A LIKE ? OR B LIKE ?) with two
            // parameters, each %abc%.
            And("(" + string.Join(" OR ", columns.Select(c => c + " LIKE ?")) + ")", columns.Select(c => (object)("%" + text + "%")).ToArray());
        }

        /// <summary>Podmínka skupiny a uživatele filtru subjektů (sloupec skupiny, tabulka skupin modulu); -1 nic nezúží.</summary>
        protected void GroupAndUser(string column, string groups, int skupina, int uzivatel)
        {
            // Each value is applied on its own; with both set, a row must be in the given group
            // and also in a group that belongs to the user.
            if (skupina >= 0) And(column + " = ?", skupina);
            if (uzivatel >= 0) And(column + " IN (SELECT ID FROM " + groups + " WHERE ID_UZIVATEL = ?)", uzivatel);
        }

        /// <summary>Sloupce poznámek subjektu z tabulky table: USERSYS, POZNAMKA a vlastní sloupce modulu.</summary>
        protected static string Notes(string table, Cols columns) => ", " + table + ".USERSYS, " + table + ".POZNAMKA" + string.Concat(columns.Select(c => ", " + table + "." + c.NAME));

        /// <summary>
        /// No conditions give an empty string; two give WHERE c1 AND c2. Query must call this after
        /// all its And calls, because it reads the list at that moment.
        /// </summary>
        protected string Where() => Conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", Conditions);

        /// <summary>Dialog s filtry okna, po potvrzení načte výsledky znovu.</summary>
        private void ShowFilters()
        {
            // Each state object gets a tab, titled with the object's type name, whose PropertyGrid
            // edits that object in place.
            using (Form dialog = new Form { Text = "Filtr výsledků", Size = new Size(460, 520), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                TabControl tabs = new TabControl { Dock = DockStyle.Fill };
                foreach (object state in States)
                {
                    TabPage page = new TabPage(state.GetType().Name);
                    page.Controls.Add(new PropertyGrid { SelectedObject = state, Dock = DockStyle.Fill, ToolbarVisible = false });
                    tabs.TabPages.Add(page);
                }
                Button ok = new Button { Text = "Použít", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(tabs);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                // Any result other than OK returns without reloading; the using block disposes the
                // dialog either way.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
            }
            // Brings the toolbar in line with the menu after editing; the change handlers from
            // SetStates run only when a value actually changes.
            ViewType.SelectedItem = MenuProperty("ViewType").GetValue(Menu);
            OnlyUnread.Checked = (bool)MenuProperty("ViewOnlyUnRead").GetValue(Menu);
            ReloadData();
        }

        private void ChooseExport()
        {
            // FilterIndex is 1-based and follows the order of the Filter string, so the third
            // entry, PDF, selects array index 2.
            using (SaveFileDialog save = new SaveFileDialog { Filter = "CSV (*.csv)|*.csv|XML (*.xml)|*.xml|PDF (*.pdf)|*.pdf" })
                if (save.ShowDialog(this) == DialogResult.OK) Export(save.FileName, new[] { FoundEventsControls.Export.FileType.CSV, FoundEventsControls.Export.FileType.XML, FoundEventsControls.Export.FileType.PDF }[save.FilterIndex - 1]);
        }

        /// <summary>Zapíše řádky mřížky (nebo jen vybrané) do souboru: CSV a XML dialogem exportu modulu, PDF sestavou.</summary>
        public void Export(string path, FoundEventsControls.Export.FileType type)
        {
            // PDF is built from the grid and returns without any module dialog.
            if (type == FoundEventsControls.Export.FileType.PDF)
            {
                try { new FoundEventsControls.ExportToPdf.MdbDataViewToPdf(mdbDataView1).GeneratePdf_Events(path); }
                // Bez programu pro PDF se soubor jen neotevře
                catch (Win32Exception ex) { Program.Logger.Error("ApplicationError", ex); }
                return;
            }
            // CSV when the type is CSV, otherwise XML. The module's override writes the file while
            // creating the dialog, which is then shown modally and disposed.
            using (Form dialog = ExportDialog(type == FoundEventsControls.Export.FileType.CSV, path, OnlySelected.Checked)) dialog.ShowDialog(this);
        }

        /// <summary>Dialog exportu modulu, který už zapisuje do path (CSV, jinak XML).</summary>
        protected virtual Form ExportDialog(bool csv, string path, bool selected) => null;
    }

    /// <summary>
    /// Nalezené události insolvenčního rejstříku podle zobrazení MainMenu (všechny události, subjekty,
    /// události po subjektech) se sloupci, které čte ExportData.
    /// </summary>
    public class FoundEvents : FoundEventsWindow
    {
        /// <summary>
        /// State objects read by Query; SetStates hands them to the Filter dialog, and the toolbar
        /// edits Menu.
        /// </summary>
        public FoundEventsControls.MainMenu Menu = new FoundEventsControls.MainMenu(true);
        public FoundEventsControls.FiltersEvents Events = new FoundEventsControls.FiltersEvents(true);
        public FoundEventsControls.FiltersSubject Subject = new FoundEventsControls.FiltersSubject(true);
        public FoundEventsControls.FullText Search = new FoundEventsControls.FullText(true);

        public FoundEvents(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.IR))
        {
            // The company application type uses a different subject database and, in Query,
            // different name and join columns.
            bool company = AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData;
            // Registers each table the query refers to by name, together with the database it
            // comes from.
            mdbDataView1.ExternalTables.Add(Databases.Vysledky.Vysledky.GetThisDatabase(), Databases.Vysledky.TablesDefinition.Vysledky.Name);
            mdbDataView1.ExternalTables.Add(Databases.Vysledky.Vysledky.GetThisDatabase(), "StavRizeni");
            mdbDataView1.ExternalTables.Add(company ? Databases.DataSubjekty.Subjekty.GetThisDatabase() : Databases.DataSubjekty.Subjekty.GetThisDatabaseFull(), Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase(), "SledovaneSubjekty");
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjekty.SledovaneSubjektyDB.GetThisDatabase(), "Skupiny");
            SetStates(Menu, Events, Subject, Search);
        }

        protected override string Query()
        {
            bool company = AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData;
            // Copies the toolbar text into the search state, so the Filter dialog and the query
            // agree on the searched name.
            Search.Nazev = FullText.Text.Trim();
            Like(Search.Nazev, "TBL2.NAZEVOSOBY", "TBL1.SPISZNACKA", "TBL1.TYPTEXT");
            Like(Search.IC, "TBL2.IC");
            Like(Subject.Nazev, "TBL2.NAZEVOSOBY");
            Like(Subject.IC, "TBL2.IC");
            Like(Subject.SpisZnacka, "TBL1.SPISZNACKA");
            Like(Subject.Poznamka, "TBL3.POZNAMKA");
            GroupAndUser("TBL3.SKUPINA", "Skupiny", Subject.Skupina, Subject.Uzivatel);
            if (Menu.ViewOnlyUnRead) And("TBL1.PRECTENO = 0");
            if (Menu.ViewOnlyWithPDF) And("Len(TBL1.IDDOKUMENT) > 0");
            if (Menu.DontShowSecondaryEvents) And("TBL1.VEDLDOKUMENT = 0");
            if (Menu.DontShowPrihlaskyEvents) And("TBL1.ODDIL <> 'P'");
            // The range covers whole days: from midnight of FromDate inclusive to below midnight
            // of the day after ToDate, so events at any time on ToDate are included.
            if (Events.FromDateFilter) And("TBL1.CAS >= ?", Events.FromDate.Date);
            if (Events.ToDateFilter) And("TBL1.CAS < ?", Events.ToDate.Date.AddDays(1));
            if (Events.Oddil.Length > 0) And("TBL1.ODDIL = ?", Events.Oddil);
            // The numeric state is mapped to its name through StavRizeni, while StavRizeniString
            // matches the name directly; both may apply at once.
            if (Events.StavRizeni >= 0) And("TBL1.DRUHSTAVRIZENI IN (SELECT NAZEV FROM StavRizeni WHERE ID = ?)", Events.StavRizeni);
            if (!string.IsNullOrEmpty(Events.StavRizeniString)) And("TBL1.DRUHSTAVRIZENI = ?", Events.StavRizeniString);
            if (Events.FiltrTypuUdalosti >= 0) And("TBL1.TYP = ?", Events.FiltrTypuUdalosti);
            // Inclusive ID bounds; a negative value disables a bound.
            if (Events.IDFrom >= 0) And("TBL1.ID >= ?", Events.IDFrom);
            if (Events.IDTo >= 0) And("TBL1.ID <= ?", Events.IDTo);

            // Serves as the select list and, in the all-subjects view, also as the GROUP BY list,
            // so the notes columns are grouped too.
            string subject = "TBL1.SPISZNACKA, TBL2.NAZEVOSOBY, TBL2.IC, TBL2.RC" + (Menu.ShowPoznamky ? Notes("TBL3", Poznamky.notes.MIR) : "");
            // TBL2 reduces Subjekty to one debtor row per file mark, taking the maximum name, IC
            // and RC when there are several. Monitored subjects join by IC in the company type,
            // otherwise by IDENTIFIKATOR against either IC or RC. Where is called here, after
            // every condition above has been added, and comes before any GROUP BY or ORDER BY.
            string from = " FROM (Vysledky AS TBL1 LEFT JOIN (SELECT SPISZNACKA, MAX(" + (company ? "NAZEVOSOBY" : "OSOBA") + ") AS NAZEVOSOBY, MAX(IC) AS IC, MAX(RC) AS RC FROM Subjekty WHERE DRUHROLEVRIZENI = 'DLUŽNÍK' GROUP BY SPISZNACKA) AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA)" +
                " LEFT JOIN SledovaneSubjekty AS TBL3 ON " + (company ? "TBL2.IC = TBL3.IC" : "(TBL1.IDENTIFIKATOR = TBL3.IC OR TBL1.IDENTIFIKATOR = TBL3.RC)") + Where();
            switch (Menu.ViewType)
            {
                // One row per subject with the highest state name, ordered so that the subject
                // with the newest event comes first.
                case FoundEventsControls.MainMenu.ViewTypeEnum.AllSubjects:
                    return "SELECT " + subject + ", MAX(TBL1.DRUHSTAVRIZENI) AS STAV" + from + " GROUP BY " + subject + " ORDER BY MAX(TBL1.MYID) DESC";
                // Every event is listed under its subject, sorted by name, then file mark, newest
                // event first.
                case FoundEventsControls.MainMenu.ViewTypeEnum.SubjectsEventsGroup:
                    return "SELECT " + subject + ", TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.CAS, TBL1.DRUHSTAVRIZENI AS STAV, TBL1.DATUMPRAVNIMOCI AS DPM, TBL1.VEDLDOKUMENT AS VD" + from + " ORDER BY TBL2.NAZEVOSOBY, TBL1.SPISZNACKA, TBL1.MYID DESC";
                default:
                    return "SELECT TBL1.ID, " + subject + ", TBL1.TYPTEXT AS POPISUDALOSTI, TBL1.IDDOKUMENT AS PDF, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHSTAVRIZENI AS STAV, TBL1.DATUMPRAVNIMOCI, TBL1.VEDLDOKUMENT" + from + " ORDER BY TBL1.MYID DESC";
            }
        }

        protected override Form ExportDialog(bool csv, string path, bool selected)
        {
            // The export form is built for the current view and notes setting, writes the file at
            // once and is returned only to be shown.
            FoundEventsControls.ExportData export = new FoundEventsControls.ExportData(mdbDataView1, Menu.ViewType, Menu.ShowPoznamky) { ExportSelected = selected };
            if (csv) export.SaveCSV(path); else export.SaveXML(path);
            return export;
        }
    }

    /// <summary>
    /// Nalezení plátci DPH podle zobrazení MainMenu (subjekty, nespolehliví plátci, neplátci, účty)
    /// se sloupci, které čte ExportDataDPH, se skupinou a hashem rychlého importu; LoadGroup
    /// (-1 = všechny) a LoadHash (prázdný = všechny) omezí zobrazené řádky.
    /// </summary>
    public class FoundEventsDPH : FoundEventsWindow
    {
        /// <summary>
        /// -1 shows every group; any other value shows only subjects of that group.
        /// </summary>
        public int LoadGroup = -1;
        /// <summary>
        /// Empty shows every row; otherwise only subjects whose monitored record has this HASH.
        /// </summary>
        public string LoadHash = "";
        public FoundEventsControlsDPH.MainMenu Menu = new FoundEventsControlsDPH.MainMenu(true);
        public FoundEventsControlsDPH.FiltersEvents Events = new FoundEventsControlsDPH.FiltersEvents(true);
        public FoundEventsControlsDPH.FiltersSubject Subject = new FoundEventsControlsDPH.FiltersSubject(true);
        public FoundEventsControlsDPH.FullText Search = new FoundEventsControlsDPH.FullText(true);

        public FoundEventsDPH(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.DPH))
        {
            mdbDataView1.ExternalTables.Add(Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase(), Databases.VysledkyDPH.TablesDefinition.SubjektyDPH.Name);
            mdbDataView1.ExternalTables.Add(Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase(), "UctyDPH");
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase(), Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH.Name);
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase(), "SkupinyDPH");
            // Both queries select HASH, and the column is hidden again after every load.
            mdbDataView1.DataLoaded += () => mdbDataView1.Columns["HASH"].Visible = false;
            mdbDataView1.CellDoubleClick += (s, e) =>
            {
                // A double-click on the header row has RowIndex -1 and is ignored.
                if (e.RowIndex < 0) return;
                DataGridViewRow row = mdbDataView1.Rows[e.RowIndex];
                // Reads DIC and SKUPINA, which both queries select (SKUPINA is an alias of
                // ID_SKUPINY); each double-click opens a new detail dialog.
                new FoundPlatceDPH().ShowPlatceDPH(row.Cells["DIC"].Value.ToString(), row.Cells["SKUPINA"].Value.ToString());
            };
            SetStates(Menu, Events, Subject, Search);
        }

        /// <summary>Načte výsledky znovu a omezí je na LoadGroup a LoadHash.</summary>
        public void ReloadDataGrid() => ReloadData();

        protected override string Query()
        {
            // Relies on the enum order: every view value from AccountsAll through
            // AccountsNotMonitored counts as an account view.
            bool accounts = Menu.ViewType >= FoundEventsControlsDPH.MainMenu.ViewTypeEnum.AccountsAll && Menu.ViewType <= FoundEventsControlsDPH.MainMenu.ViewTypeEnum.AccountsNotMonitored;
            Search.Nazev = FullText.Text.Trim();
            Like(Search.Nazev, "TBL1.DIC", "TBL1.NAZEV");
            Like(Search.DIC, "TBL1.DIC");
            Like(Search.IC, "TBL2.IC");
            Like(Subject.Nazev, "TBL1.NAZEV");
            Like(Subject.DIC, "TBL1.DIC");
            Like(Subject.IC, "TBL2.IC");
            GroupAndUser("TBL1.ID_SKUPINY", "SkupinyDPH", Subject.Skupina, Subject.Uzivatel);
            // LoadGroup and LoadHash narrow the rows on top of the group settings from the Filter
            // dialog.
            if (LoadGroup >= 0) And("TBL1.ID_SKUPINY = ?", LoadGroup);
            if (LoadHash.Length > 0) And("TBL2.HASH = ?", LoadHash);
            // The history and read flags come from the accounts table in account views and from
            // the subjects table otherwise.
            if (!Menu.ShowHistory) And(accounts ? "TBL3.HISTORIE <> 1" : "TBL1.HISTORIE <> 1");
            if (Menu.ViewOnlyUnRead) And(accounts ? "TBL3.PRECTENO = 0" : "TBL1.PRECTENO = 0");
            if (Events.FromDateFilter) And("TBL1.CAS >= ?", Events.FromDate.Date);
            if (Events.ToDateFilter) And("TBL1.CAS < ?", Events.ToDate.Date.AddDays(1));
            if (Menu.ViewType == FoundEventsControlsDPH.MainMenu.ViewTypeEnum.NotRealiblePayerDPH) And("TBL1.NESPOLEHLIVY_PLATCE = 'ANO'");
            if (Menu.ViewType == FoundEventsControlsDPH.MainMenu.ViewTypeEnum.NotPayerDPH) And("TBL1.PLATCE_DPH = 'NE'");
            // Stav účtu: 1 v pořádku, 3 nezveřejněný a 4 s ukončenou platností (oba monitorované)
            if (Menu.ViewType == FoundEventsControlsDPH.MainMenu.ViewTypeEnum.AccountsInvalid) And("TBL3.CELKOVY_STAV IN (3, 4)");
            if (Menu.ViewType == FoundEventsControlsDPH.MainMenu.ViewTypeEnum.AccountsNotMonitored) And("TBL3.MONITOROVANY = 0");

            string notes = Menu.ShowPoznamky ? Notes("TBL2", Poznamky.notes.MNP) : "";
            // Monitored subjects must match on both the original DIC and the group, so the same
            // DIC in two groups stays separate.
            string subjects = "SubjektyDPH AS TBL1 LEFT JOIN SledovaneSubjektyDPH AS TBL2 ON (TBL1.DIC_ORIGINAL = TBL2.DIC_ORIGINAL AND TBL1.ID_SKUPINY = TBL2.SKUPINA)";
            // Account rows come from UctyDPH inner-joined to their subject, so accounts without a
            // subject row are not listed; the subject conditions above still apply to them.
            if (accounts)
                return "SELECT TBL3.ID, TBL1.DIC, TBL1.NAZEV, TBL3.UCET, TBL3.DATUMZVEREJNENI, TBL3.DATUMZVEREJNENIUKONCENI, TBL3.CELKOVY_STAV_TEXT, TBL1.ID_SKUPINY AS SKUPINA, TBL2.HASH" + notes +
                    " FROM UctyDPH AS TBL3 INNER JOIN (" + subjects + ") ON TBL3.ID_COMPANY = TBL1.ID" + Where() + " ORDER BY TBL3.ID DESC";
            return "SELECT TBL1.ID, TBL2.IC, TBL1.DIC, TBL1.NAZEV, TBL1.TYP_SUBJEKTU, TBL1.CELKOVY_STAV, TBL1.CELKOVY_STAV_UCTY, TBL1.PLATCE_DPH, TBL1.NESPOLEHLIVY_PLATCE_TEXT, TBL1.NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI, TBL2.LAST_UPDATE, TBL1.ADRESA, TBL1.TYP, TBL1.CAS, TBL1.ID_SKUPINY AS SKUPINA, TBL2.HASH" + notes +
                " FROM " + subjects + Where() + " ORDER BY TBL1.ID DESC";
        }

        protected override Form ExportDialog(bool csv, string path, bool selected)
        {
            // The last argument is true only in the full-text view.
            FoundEventsControlsDPH.ExportDataDPH export = new FoundEventsControlsDPH.ExportDataDPH(mdbDataView1, Menu.ViewType, Menu.ShowPoznamky, Menu.ViewType == FoundEventsControlsDPH.MainMenu.ViewTypeEnum.FullText) { ExportSelected = selected };
            if (csv) export.SaveCSV(path); else export.SaveXML(path);
            return export;
        }
    }

    /// <summary>
    /// Nalezení dlužníci zdravotních pojišťoven podle zobrazení MainMenu (všichni, s dluhem, bez
    /// dluhu) se sloupci, které čte ExportDataZP.
    /// </summary>
    public class FoundEventsZP : FoundEventsWindow
    {
        public FoundEventsControlsZP.MainMenu Menu = new FoundEventsControlsZP.MainMenu(true);
        public FoundEventsControlsZP.FiltersSubject Subject = new FoundEventsControlsZP.FiltersSubject(true);
        public FoundEventsControlsZP.FullText Search = new FoundEventsControlsZP.FullText(true);

        public FoundEventsZP(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.ZP))
        {
            mdbDataView1.ExternalTables.Add(Databases.VysledkyZP.VysledkyZP.GetThisDatabase(), Databases.VysledkyZP.TablesDefinition.VysledkyZP.Name);
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.GetThisDatabase(), "SledovaneSubjektyZP");
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.GetThisDatabase(), "SkupinyZP");
            SetStates(Menu, Subject, Search);
        }

        protected override string Query()
        {
            Search.Nazev = FullText.Text.Trim();
            // The toolbar text is searched in IC, name and address.
            Like(Search.Nazev, "TBL1.IC", "TBL1.NAZEV", "TBL1.ADRESA");
            Like(Search.IC, "TBL1.IC");
            Like(Subject.Nazev, "TBL1.NAZEV");
            Like(Subject.IC, "TBL1.IC");
            Like(Subject.Adresa, "TBL1.ADRESA");
            // The group filters use the monitored subject's group, so results without a matching
            // monitored row drop out when a group or user is set.
            GroupAndUser("TBL2.SKUPINA", "SkupinyZP", Subject.Skupina, Subject.Uzivatel);
            if (Menu.ViewOnlyUnRead) And("TBL1.PRECTENO = 0");
            // STATUS <> 'DEBTOR' is not true for a NULL STATUS in SQL, so rows without a status
            // appear in neither of these two views.
            if (Menu.ViewType == FoundEventsControlsZP.MainMenu.ViewTypeEnum.SubjectsWithRecord) And("TBL1.STATUS = 'DEBTOR'");
            if (Menu.ViewType == FoundEventsControlsZP.MainMenu.ViewTypeEnum.SubjectsWithoutRecord) And("TBL1.STATUS <> 'DEBTOR'");
            string notes = Menu.ShowPoznamky ? Notes("TBL2", Poznamky.notes.MZP) : "";
            // Results join monitored subjects by IC; the notes columns come from that join.
            return "SELECT TBL1.ID, TBL1.IC, TBL1.NAZEV, TBL1.ADRESA, TBL1.DLUH, TBL1.TYP, TBL1.STATUS" + notes + " FROM VysledkyZP AS TBL1 LEFT JOIN SledovaneSubjektyZP AS TBL2 ON TBL1.IC = TBL2.IC" + Where() + " ORDER BY TBL1.ID DESC";
        }

        protected override Form ExportDialog(bool csv, string path, bool selected)
        {
            FoundEventsControlsZP.ExportDataZP export = new FoundEventsControlsZP.ExportDataZP(mdbDataView1, Menu.ViewType, Menu.ShowPoznamky, false) { ExportSelected = selected };
            if (csv) export.SaveCSV(path); else export.SaveXML(path);
            return export;
        }
    }
}
