using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Společný základ oken nalezených výsledků modulů: mřížka MdbDataView s dotazem modulu,
    /// fulltextové hledání nad načtenými řádky a počet řádků. Zavřené okno se jen skryje, hlavní
    /// okno ho otevírá znovu.
    /// </summary>
    public class FoundEventsWindow : Form
    {
        public MdbDataView mdbDataView1;
        public TextBox FullText;
        public Label Count;
        public bool AlreadyShown = false;
        protected readonly ResultWindows Parent;
        private readonly string[] fullTextColumns;

        public FoundEventsWindow(ResultWindows parent, string title, string[] fullTextColumns)
        {
            Parent = parent;
            this.fullTextColumns = fullTextColumns;
            Text = "Nalezené výsledky – " + title;
            Icon = Properties.Resources.monitoring;
            Font = new Font("Arial", 10.25f);
            Size = new Size(1000, 640);
            StartPosition = FormStartPosition.CenterScreen;

            Panel top = new Panel { Dock = DockStyle.Top, Height = 40 };
            top.Controls.Add(new Label { Text = "Hledat:", Location = new Point(10, 11), AutoSize = true });
            FullText = new TextBox { Location = new Point(70, 8), Width = 300 };
            FullText.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) ReloadFullText(); };
            Count = new Label { Location = new Point(400, 11), AutoSize = true };
            top.Controls.AddRange(new Control[] { FullText, Count });

            mdbDataView1 = new MdbDataView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, BackgroundColor = Color.White, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            mdbDataView1.TemporaryFilesFolder = ApplicationFolders.CommonApplicationData.TemporaryFolder;
            mdbDataView1.DataLoaded += ReloadFullText;
            Controls.Add(mdbDataView1);
            Controls.Add(top);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!AlreadyShown) ReloadData();
            AlreadyShown = true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        /// <summary>Načte výsledky znovu z databáze výsledků.</summary>
        public void ReloadData()
        {
            mdbDataView1.StartRetrieving();
        }

        public void ActivateFullText(string text)
        {
            FullText.Text = text;
        }

        /// <summary>Ukáže jen řádky, které v některém ze sloupců hledání obsahují hledaný text.</summary>
        public void ReloadFullText()
        {
            DataTable data = mdbDataView1.DataSource as DataTable;
            if (data == null) return;
            string text = FullText.Text.Trim().Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            string filter = "";
            if (text.Length > 0)
                foreach (string column in fullTextColumns)
                    filter += (filter.Length > 0 ? " OR " : "") + "CONVERT(" + column + ", 'System.String') LIKE '%" + text + "%'";
            data.DefaultView.RowFilter = AndFilter(filter);
            Count.Text = "Počet výsledků: " + data.DefaultView.Count;
        }

        /// <summary>Další podmínka okna (např. skupina); prázdná bez podmínky.</summary>
        protected virtual string AndFilter(string filter) => filter;
    }

    /// <summary>
    /// Nalezené události insolvenčního rejstříku: všechny záznamy Vysledky s dlužníkem a stavem řízení.
    /// </summary>
    public class FoundEvents : FoundEventsWindow
    {
        public FoundEvents(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.IR), new[] { "DLUZNIK", "SPISZNACKA", "TYPTEXT" })
        {
            bool company = AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData;
            mdbDataView1.ExternalTables.Add(Databases.Vysledky.Vysledky.GetThisDatabase(), Databases.Vysledky.TablesDefinition.Vysledky.Name);
            mdbDataView1.ExternalTables.Add(company ? Databases.DataSubjekty.Subjekty.GetThisDatabase() : Databases.DataSubjekty.Subjekty.GetThisDatabaseFull(), Databases.DataSubjekty.TablesDefinition.Subjekty.Name);
            mdbDataView1.SqlQuery = "SELECT TBL2.DLUZNIK, TBL1.SPISZNACKA, TBL1.TYPTEXT, TBL1.CAS, TBL1.DRUHSTAVRIZENI FROM Vysledky AS TBL1 LEFT JOIN (SELECT SPISZNACKA, MAX(" + (company ? "NAZEVOSOBY" : "OSOBA") + ") AS DLUZNIK FROM Subjekty WHERE DRUHROLEVRIZENI = 'DLUŽNÍK' GROUP BY SPISZNACKA) AS TBL2 ON TBL1.SPISZNACKA = TBL2.SPISZNACKA ORDER BY TBL1.MYID DESC";
        }
    }

    /// <summary>
    /// Nalezení plátci DPH: platné záznamy SubjektyDPH se skupinou a hashem rychlého importu;
    /// LoadGroup (-1 = všechny) a LoadHash (prázdný = všechny) omezí zobrazené řádky.
    /// </summary>
    public class FoundEventsDPH : FoundEventsWindow
    {
        public int LoadGroup = -1;
        public string LoadHash = "";

        public FoundEventsDPH(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.DPH), new[] { "DIC", "NAZEV" })
        {
            mdbDataView1.ExternalTables.Add(Databases.VysledkyDPH.VysledkyDPH.GetThisDatabase(), Databases.VysledkyDPH.TablesDefinition.SubjektyDPH.Name);
            mdbDataView1.ExternalTables.Add(Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.GetThisDatabase(), Databases.SledovaneSubjektyDPH.TablesDefinition.SledovaneSubjektyDPH.Name);
            mdbDataView1.SqlQuery = "SELECT TBL1.DIC, TBL1.NAZEV, TBL1.CELKOVY_STAV, TBL1.CELKOVY_STAV_UCTY, TBL1.CAS, TBL1.ID_SKUPINY AS SKUPINA, TBL2.HASH FROM SubjektyDPH AS TBL1 LEFT JOIN SledovaneSubjektyDPH AS TBL2 ON (TBL1.DIC_ORIGINAL = TBL2.DIC_ORIGINAL AND TBL1.ID_SKUPINY = TBL2.SKUPINA) WHERE TBL1.HISTORIE <> 1 ORDER BY TBL1.ID DESC";
            mdbDataView1.DataLoaded += () => mdbDataView1.Columns["HASH"].Visible = false;
            mdbDataView1.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex < 0) return;
                DataGridViewRow row = mdbDataView1.Rows[e.RowIndex];
                new FoundPlatceDPH().ShowPlatceDPH(row.Cells["DIC"].Value.ToString(), row.Cells["SKUPINA"].Value.ToString());
            };
        }

        /// <summary>Načte výsledky znovu a omezí je na LoadGroup a LoadHash.</summary>
        public void ReloadDataGrid() => ReloadData();

        protected override string AndFilter(string filter)
        {
            string restriction = (LoadGroup >= 0 ? "SKUPINA = " + LoadGroup : "") + (LoadHash.Length > 0 ? (LoadGroup >= 0 ? " AND " : "") + "HASH = '" + LoadHash.Replace("'", "''") + "'" : "");
            if (restriction.Length == 0) return filter;
            return filter.Length == 0 ? restriction : "(" + filter + ") AND " + restriction;
        }
    }

    /// <summary>
    /// Nalezení dlužníci zdravotních pojišťoven: záznamy VysledkyZP.
    /// </summary>
    public class FoundEventsZP : FoundEventsWindow
    {
        public FoundEventsZP(ResultWindows parent) : base(parent, Module.GetCurrentModuleName(Module.ModuleType.ZP), new[] { "IC", "NAZEV", "ADRESA" })
        {
            mdbDataView1.ExternalTables.Add(Databases.VysledkyZP.VysledkyZP.GetThisDatabase(), Databases.VysledkyZP.TablesDefinition.VysledkyZP.Name);
            mdbDataView1.SqlQuery = "SELECT IC, NAZEV, ADRESA, DLUH, TYP, STATUS FROM VysledkyZP ORDER BY ID DESC";
        }
    }
}
