/*
 * Shows a modal detail window for one insolvency file mark: the active debtor's name, identifier,
 * address and latest state, the groups tracking that identifier, the events of sections A, B, C, D
 * and P in five tabbed grids, and a dated history of states. Call the constructor first, then
 * ShowSpisZn. ShowSpisZn fills every control before ShowDialog raises Load. In full-text mode it
 * first copies matching event rows from each data file into VysledkyFullText, and every query then
 * reads that table instead of Vysledky. Window size and position are restored from the static
 * WindowSize settings in Load and written back by the Resize and LocationChanged handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Common;
using Monitoring.DatabasesIR;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Modal form; the data is loaded by ShowSpisZn before ShowDialog, so the grids are already
    /// filled when Load runs.
    /// </summary>
    public class FoundSpisZn : Form
    {
        /// <summary>
        /// Client width captured in Load before any restored size is applied; Resize measures every
        /// later width change against it, and while it is 0 Resize leaves the panels alone.
        /// </summary>
        private int BaseWidth = 0;
        /// <summary>
        /// Client height captured in Load; it pairs with BaseWidth as the origin for the Resize
        /// deltas.
        /// </summary>
        private int BaseHeight = 0;
        /// <summary>
        /// Designer width of panel5; Resize adds the form's width change to it.
        /// </summary>
        private int Panel5Width = 0;
        /// <summary>
        /// Designer width of panel3; Resize adds the form's width change to it.
        /// </summary>
        private int Panel3Width = 0;
        /// <summary>
        /// Designer height of panel3; Resize adds the form's height change to it.
        /// </summary>
        private int Panel3Height = 0;
        /// <summary>
        /// Stays false until Load finishes, so the size and position set in Load (and the
        /// ClientSize set by InitializeComponent) are not written back into WindowSize by Resize or
        /// LocationChanged.
        /// </summary>
        private bool isLoaded = false;

        /// <summary>
        /// Selects the table suffix used by every query ("" or "FullText") and makes ShowSpisZn run
        /// insertSpisZnToVysledky first.
        /// </summary>
        private bool isFullText = false;

        /// <summary>
        /// The flag is stored after InitializeComponent, so the designer-wired handlers cannot see
        /// it during construction; it must be set before ShowSpisZn is called.
        /// </summary>
        public FoundSpisZn(bool FullText)
        {
            InitializeComponent();
            this.isFullText = FullText;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Hara becomes O''Hara. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string Value)
        {
            return Value == null ? "" : Value.Replace("'", "''");
        }

        /// <summary>
        /// Sizes are recorded before WindowSize is applied, so the deltas in Resize are taken from
        /// the designer layout. For example, if the designer client width is 884 and the restored
        /// size gives 1084, widthChange is 200 and panel5 grows from 378 to 578.
        /// </summary>
        private void FoundSpisZn_Load(object sender, EventArgs e)
        {
            BaseWidth = this.ClientRectangle.Width;
            BaseHeight = this.ClientRectangle.Height;

            Panel5Width = panel5.Width;
            Panel3Width = panel3.Width;
            Panel3Height = panel3.Height;

            // A maximized window keeps the designer ClientSize as the base for Resize.
            if (WindowSize.FOUNDSPISZN_FULLSCREEN)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {

                this.Width = (int)WindowSize.FOUNDSPISZN_WIDTH;
                this.Height = (int)WindowSize.FOUNDSPISZN_HEIGHT;

                // The position is restored only when this check passes; otherwise the designer's
                // StartPosition of CenterParent applies.
                if (WindowSize.FOUNDSPISZN_X > -1 && WindowSize.FOUNDSPISZN_X > -1)
                {
                    this.SetDesktopLocation(WindowSize.FOUNDSPISZN_X, WindowSize.FOUNDSPISZN_Y);
                }
            }

            // Set last, so the Width, Height and location changes above do not overwrite the
            // stored settings.
            isLoaded = true;
        }

        /// <summary>
        /// The full-text copy has to run before ShowSpisZnFce, because in full-text mode
        /// ShowSpisZnFce reads the rows that the copy has just inserted. An exception from the copy
        /// propagates, and the dialog is then never shown.
        /// </summary>
        public DialogResult ShowSpisZn(string SpisZnacka)
        {
            if(this.isFullText == true)
                insertSpisZnToVysledky(SpisZnacka);

            ShowSpisZnFce(SpisZnacka);

            return ShowDialog();
        }

        /// <summary>
        /// Same sequence as the other overload, but the dialog is shown modal to the given owner
        /// window.
        /// </summary>
        public DialogResult ShowSpisZn(string SpisZnacka, IWin32Window owner)
        {
            if (this.isFullText == true)
                insertSpisZnToVysledky(SpisZnacka);

            ShowSpisZnFce(SpisZnacka);

            return ShowDialog(owner);
        }

        /// <summary>
        /// Runs one subject query, one tracking-group query, five section queries and one
        /// state-history query, all keyed by the same file mark. Each result is used only when its
        /// State is Ok. On any other state that part of the window keeps its designer text, or an
        /// empty grid, while the remaining queries still run.
        /// </summary>
        private void ShowSpisZnFce(string SpisZnacka)
        {
            this.Text = SpisZnacka;
            // Changes the caption of the identifier row to suit the application type; any other
            // type keeps the designer caption.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                label5.Text = "Identifikační číslo (IČ):";
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                label5.Text = "Identifikátor:";
            else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                label5.Text = "Rodné číslo (RČ):";

            // Filled from the subject row below; it is also the key for the tracking-group query,
            // which runs with '' when no identifier is found.
            string IC = "";

            DatabaseResult subjektResult = null;
            
            // Column positions are read by index below: 0 name, 1 IC, 3 state text, 5 MESTO, 6
            // ULICE, 7 CISLOPOPISNE, 8 PSC, 9 RC. The state text comes from a subquery that takes
            // Last(DRUHSTAVRIZENI) over the non-empty states ordered by ID and maps it through
            // StavRizeni.NAZEV to POPIS. Only ACTIVE rows with the debtor role are returned.
            if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
            {
                subjektResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT NAZEVOSOBY AS NAZEVOSOBY, IC, ADRESA, (SELECT TOP 1 CStr(POPIS) FROM StavRizeni WHERE NAZEV = 
(SELECT Last(DRUHSTAVRIZENI) AS STAV 
 FROM (SELECT ID, DRUHSTAVRIZENI 
 FROM Vysledky" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + @"' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null ORDER BY ID))) AS DRUHSTAVRIZENI, JMENO, MESTO, ULICE, CISLOPOPISNE, PSC, RC FROM Subjekty AS TBL1
WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK'", MonitoringDatabase.Vysledky);
            }
            else
            {
                // Same query over SubjektyFull; OSOBA is aliased to NAZEVOSOBY so that the column
                // indexes used below match the first branch.
                subjektResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT OSOBA AS NAZEVOSOBY, IC, ADRESA, (SELECT TOP 1 CStr(POPIS) FROM StavRizeni WHERE NAZEV = 
(SELECT Last(DRUHSTAVRIZENI) AS STAV 
 FROM (SELECT ID, DRUHSTAVRIZENI 
 FROM Vysledky" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + @"' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null ORDER BY ID))) AS DRUHSTAVRIZENI, JMENO, MESTO, ULICE, CISLOPOPISNE, PSC, RC FROM SubjektyFull AS TBL1
WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And STATE = 'ACTIVE' And DRUHROLEVRIZENI = 'DLUŽNÍK'", MonitoringDatabase.Vysledky);
            }

            // When this query fails, the subject labels and the group list stay unfilled, but the
            // event grids below are still loaded.
            if (subjektResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)subjektResult.Result)
                {
                    // Only the first returned row is shown, even when several active debtor rows
                    // share the file mark.
                    if(Table.Rows.Count > 0)
                    {
                        _01_SPISOVA_ZNACKA.Text = SpisZnacka;
                        // Index 3 holds the description of the latest state, or an empty value
                        // when StavRizeni has no matching name.
                        _02_STAV.Text = Table.Rows[0].ItemArray[3].ToString();
                        _03_NAZEV_SUBJEKTU.Text = Table.Rows[0].ItemArray[0].ToString();
                        // The subject name replaces the file mark that was set as the window title
                        // at the start of the method.
                        this.Text = _03_NAZEV_SUBJEKTU.Text;
                        label1.Text = _03_NAZEV_SUBJEKTU.Text;

                        // The order of the AddString calls sets the order of the address parts:
                        // ULICE, CISLOPOPISNE, MESTO, PSC. The separator is the string passed to
                        // the constructor.
                        Common.StringBuilder adr = new Common.StringBuilder(", ");

                        adr.AddString(Table.Rows[0].ItemArray[6].ToString());
                        adr.AddString(Table.Rows[0].ItemArray[7].ToString());
                        adr.AddString(Table.Rows[0].ItemArray[5].ToString());
                        adr.AddString(Table.Rows[0].ItemArray[8].ToString());

                        // Branches are tried in order. CompanyData uses only column 1 (IC).
                        // FullData and FullDataExtended use IC when it is non-empty, otherwise
                        // column 9 (RC). PrivateData uses only RC. For example, a FullData row
                        // with an empty IC and a filled RC yields the RC. When no branch matches,
                        // IC stays "".
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData && Table.Rows[0].ItemArray[1].ToString().Length > 0)
                            IC = Table.Rows[0].ItemArray[1].ToString();
                        else if ((AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended) && Table.Rows[0].ItemArray[1].ToString().Length > 0)
                            IC = Table.Rows[0].ItemArray[1].ToString();
                        else if ((AppSettings.AppType == AppSettings.AppTypeEnum.FullData || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended) && Table.Rows[0].ItemArray[9].ToString().Length > 0)
                            IC = Table.Rows[0].ItemArray[9].ToString();
                        else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData && Table.Rows[0].ItemArray[9].ToString().Length > 0)
                            IC = Table.Rows[0].ItemArray[9].ToString();

                        // _04_IC_LinkClicked later reads this text to decide which search
                        // parameter to fill.
                        _04_IC.Text = IC;
                        _05_ADRESA.Text = adr.BuildString();

                        // label10 is created with Visible = false, so this caption shows only if
                        // something makes the label visible.
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithOutAccountSystem)
                            label10.Text = "Skupina";

                        // Holds keys already shown, "user-group" with the account system or
                        // "group" without it, so each combination is listed once.
                        ArrayList arroad = new ArrayList();

                        string uzivateljmeno = "";
                        string skupinanazev = "";

                        string sql = "";
                        // Both queries select SledovaneSubjekty rows for this IC and inner-join
                        // them to their group. The account-system variant also joins the group's
                        // owning user, so rows without a matching group or user are dropped.
                        if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                            sql = @"SELECT TBL1.*, TBL2.ID AS UZIVATEL_ID, TBL2.NAZEV AS UZIVATEL_TEXT FROM 
(SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM 
(SELECT * FROM SledovaneSubjekty WHERE IC = '" + SqlText(IC) + @"') AS TBL1
INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID) AS TBL1
INNER JOIN Uzivatele AS TBL2 ON TBL1.ID_UZIVATEL = TBL2.ID";
                        else
                            sql = @"SELECT TBL1.IC, TBL1.POZNAMKA, TBL1.USERSYS, TBL2.ID AS SKUPINA_ID, TBL2.NAZEV AS SKUPINA_TEXT, TBL2.ID_UZIVATEL FROM 
(SELECT * FROM SledovaneSubjekty WHERE IC = '" + SqlText(IC) + @"') AS TBL1
INNER JOIN Skupiny AS TBL2 ON TBL1.SKUPINA = TBL2.ID";

                        DatabaseResult skupinyResult = MdbDatabase.MonitoringMdbClient.Execute(sql, MonitoringDatabase.Vysledky);
                        if (skupinyResult.State == DatabaseResult.StateEnum.Ok)
                        {
                            foreach (DataRow Row in ((DataTable)skupinyResult.Result).Rows)
                            {
                                // Reset on every row, so a repeated or null pair adds a line built
                                // from empty strings rather than a copy of the previous row's
                                // names.
                                uzivateljmeno = "";
                                skupinanazev = "";
                                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                                {
                                    if (Row["UZIVATEL_TEXT"] != DBNull.Value && !arroad.Contains(String.Format("{0}-{1}", Row["UZIVATEL_TEXT"].ToString(), Row["SKUPINA_TEXT"].ToString())))
                                    {
                                        uzivateljmeno = Row["UZIVATEL_TEXT"].ToString();
                                        skupinanazev = Row["SKUPINA_TEXT"].ToString();
                                        arroad.Add(String.Format("{0}-{1}", Row["UZIVATEL_TEXT"].ToString(), Row["SKUPINA_TEXT"].ToString()));
                                    }
                                }
                                else
                                {
                                    if (Row["SKUPINA_TEXT"] != DBNull.Value && !arroad.Contains(String.Format("{0}", Row["SKUPINA_TEXT"].ToString())))
                                    {
                                        skupinanazev = Row["SKUPINA_TEXT"].ToString();
                                        arroad.Add(String.Format("{0}", Row["SKUPINA_TEXT"].ToString()));
                                    }
                                }

                                // The line reads "user (group)". Without the account system the
                                // user part stays empty, so a line reads " (group)".
                                dataGridView2.Rows.Add(new object[]
                                {
                                        String.Format("{0} ({1})", uzivateljmeno, skupinanazev)
                                });
                            }
                        }
                    }
                }
            }

            // Only rows with a non-empty state are taken. LIKE '%A%' matches any ODDIL value
            // containing A, so a row whose ODDIL holds several letters appears in several tabs.
            // MYID gives the insertion order, and the grid is re-sorted after filling.
            DatabaseResult oddilAResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT CAS, TypTEXT AS POPIS, IDDOKUMENT AS PDF, PORADIVODDILU AS PORADI, DATUMPRAVNIMOCI AS DPM, VEDLDOKUMENT AS VD FROM VYSLEDKY" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null "  + @" And ODDIL LIKE '%A%' ORDER BY MYID", MonitoringDatabase.Vysledky);
            if (oddilAResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)oddilAResult.Result)
                {
                    foreach(DataRow Row in Table.Rows)
                    {
                        // The local is named after its type; it refers to this section's grid, and
                        // the new row is then addressed as the last row.
                        DataGridView DataGridView = _01_RIZENI_PRED_UPADKEM;
                        DataGridView.Rows.Add();

                        // PORADI is stored as an int so the sort on column 0 is numeric (2 before
                        // 10, not after). Convert.ToInt32 and Convert.ToDateTime throw on empty or
                        // non-numeric text, and the exception leaves ShowSpisZnFce.
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[0].Value = Convert.ToInt32(Row["PORADI"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[1].Value = Convert.ToDateTime(Row["CAS"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[2].Value = Row["POPIS"].ToString();

                            // Column 3 shows a clock icon, with the date in the tooltip, when
                            // DATUMPRAVNIMOCI is filled. It shows a documents icon when
                            // VEDLDOKUMENT equals "1". Otherwise the column's default blank image
                            // stays.
                            if (Row["DPM"].ToString().Length > 0)
                            {

                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_clock;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je nabytí právní moci\nudálosti již zveřejněné\nv tomto oddíle a pořadí.\n({0})", Row["DPM"].ToString());


                            }
                            else if (Row["VD"].ToString().Equals("1"))
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_documents;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je vedlejší dokument\nk události již zveřejněné\nv tomto oddíle a pořadí.");
                            }


                        // Column 4 is the link column; its text is passed to Process.Start when
                        // clicked.
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[4].Value = Row["PDF"].ToString();
                    }

                    // Re-sorts by the order within the section, replacing the MYID order of the
                    // query.
                    _01_RIZENI_PRED_UPADKEM.Sort(_01_RIZENI_PRED_UPADKEM.Columns[0], ListSortDirection.Ascending);

                    // The tab caption shows the number of rows returned for this section.
                    _01.Text = String.Format("Řízení před úpadkem ({0})", Table.Rows.Count);
                }
            }

            // Section B, loaded the same way as section A.
            DatabaseResult oddilBResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT CAS, TypTEXT AS POPIS, IDDOKUMENT AS PDF, PORADIVODDILU AS PORADI, DATUMPRAVNIMOCI AS DPM, VEDLDOKUMENT AS VD FROM VYSLEDKY" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null " + @" And ODDIL LIKE '%B%' ORDER BY MYID", MonitoringDatabase.Vysledky);
            if (oddilBResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)oddilBResult.Result)
                {
                    foreach (DataRow Row in Table.Rows)
                    {
                        DataGridView DataGridView = _02_RIZENI_PO_UPADKU;
                        DataGridView.Rows.Add();

                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[0].Value = Convert.ToInt32(Row["PORADI"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[1].Value = Convert.ToDateTime(Row["CAS"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[2].Value = Row["POPIS"].ToString();

                            if (Row["DPM"].ToString().Length > 0)
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_clock;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je nabytí právní moci\nudálosti již zveřejněné\nv tomto oddíle a pořadí.\n({0})", Row["DPM"].ToString());

                            }
                            else if (Row["VD"].ToString().Equals("1"))
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_documents;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je vedlejší dokument\nk události již zveřejněné\nv tomto oddíle a pořadí.");
                            }


                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[4].Value = Row["PDF"].ToString();
                    }

                    _02_RIZENI_PO_UPADKU.Sort(_02_RIZENI_PO_UPADKU.Columns[0], ListSortDirection.Ascending);

                    _02.Text = String.Format("Řízení po úpadku ({0})", Table.Rows.Count);

                    // When section B has events, its tab (index 1) is brought to the front instead
                    // of the first tab.
                    if (Table.Rows.Count > 0)
                    {
                        HISTORYIR.SelectTab(1);
                    }
                }
            }

            // Section C, loaded the same way as section A.
            DatabaseResult oddilCResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT CAS, TypTEXT AS POPIS, IDDOKUMENT AS PDF, PORADIVODDILU AS PORADI, DATUMPRAVNIMOCI AS DPM, VEDLDOKUMENT AS VD FROM VYSLEDKY" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null " + @" And ODDIL LIKE '%C%' ORDER BY MYID", MonitoringDatabase.Vysledky);
            if (oddilCResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)oddilCResult.Result)
                {
                    foreach (DataRow Row in Table.Rows)
                    {
                        DataGridView DataGridView = _03_INCIDENCNI_SPORY;
                        DataGridView.Rows.Add();

                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[0].Value = Convert.ToInt32(Row["PORADI"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[1].Value = Convert.ToDateTime(Row["CAS"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[2].Value = Row["POPIS"].ToString();

                            if (Row["DPM"].ToString().Length > 0)
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_clock;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je nabytí právní moci\nudálosti již zveřejněné\nv tomto oddíle a pořadí.\n({0})", Row["DPM"].ToString());

                            }
                            else if (Row["VD"].ToString().Equals("1"))
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_documents;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je vedlejší dokument\nk události již zveřejněné\nv tomto oddíle a pořadí.");
                            }


                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[4].Value = Row["PDF"].ToString();
                    }

                    _03_INCIDENCNI_SPORY.Sort(_03_INCIDENCNI_SPORY.Columns[0], ListSortDirection.Ascending);

                    _03.Text = String.Format("Incidenční spory ({0})", Table.Rows.Count);
                }
            }

            // Section D, loaded the same way as section A.
            DatabaseResult oddilDResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT CAS, TypTEXT AS POPIS, IDDOKUMENT AS PDF, PORADIVODDILU AS PORADI, DATUMPRAVNIMOCI AS DPM, VEDLDOKUMENT AS VD FROM VYSLEDKY" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null " + @" And ODDIL LIKE '%D%' ORDER BY MYID", MonitoringDatabase.Vysledky);
            if (oddilDResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)oddilDResult.Result)
                {
                    foreach (DataRow Row in Table.Rows)
                    {
                        DataGridView DataGridView = _04_OSTATNI;
                        DataGridView.Rows.Add();

                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[0].Value = Convert.ToInt32(Row["PORADI"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[1].Value = Convert.ToDateTime(Row["CAS"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[2].Value = Row["POPIS"].ToString();


                            if (Row["DPM"].ToString().Length > 0)
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_clock;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je nabytí právní moci\nudálosti již zveřejněné\nv tomto oddíle a pořadí.\n({0})", Row["DPM"].ToString());

                            }
                            else if (Row["VD"].ToString().Equals("1"))
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_documents;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je vedlejší dokument\nk události již zveřejněné\nv tomto oddíle a pořadí.");
                            }


                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[4].Value = Row["PDF"].ToString();
                    }

                    _04_OSTATNI.Sort(_04_OSTATNI.Columns[0], ListSortDirection.Ascending);

                    _04.Text = String.Format("Ostatní ({0})", Table.Rows.Count);
                }
            }

            // Section P, loaded the same way as section A.
            DatabaseResult oddilPResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT CAS, TypTEXT AS POPIS, IDDOKUMENT AS PDF, PORADIVODDILU AS PORADI, DATUMPRAVNIMOCI AS DPM, VEDLDOKUMENT AS VD FROM VYSLEDKY" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 And Not DRUHSTAVRIZENI Is Null " + @" And ODDIL LIKE '%P%' ORDER BY MYID", MonitoringDatabase.Vysledky);
            if (oddilPResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)oddilPResult.Result)
                {
                    foreach (DataRow Row in Table.Rows)
                    {
                        DataGridView DataGridView = _05_PRIHLASKY_POHLEDAVKY;
                        DataGridView.Rows.Add();

                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[0].Value = Convert.ToInt32(Row["PORADI"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[1].Value = Convert.ToDateTime(Row["CAS"].ToString());
                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[2].Value = Row["POPIS"].ToString();

                            if (Row["DPM"].ToString().Length > 0)
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_clock;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je nabytí právní moci\nudálosti již zveřejněné\nv tomto oddíle a pořadí.\n({0})", Row["DPM"].ToString());

                            }
                            else if (Row["VD"].ToString().Equals("1"))
                            {


                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].Value = Properties.Resources.icon_documents;
                                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[3].ToolTipText = String.Format("Toto je vedlejší dokument\nk události již zveřejněné\nv tomto oddíle a pořadí.");
                            }

                        DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[4].Value = Row["PDF"].ToString();
                    }

                    _05_PRIHLASKY_POHLEDAVKY.Sort(_05_PRIHLASKY_POHLEDAVKY.Columns[0], ListSortDirection.Ascending);

                    _05.Text = String.Format("Přihlášky pohledávky ({0})", Table.Rows.Count);
                }
            }


            // Groups the events by state and takes First(CAS) as that state's date. The LEFT JOIN
            // to StavRizeni keeps states that have no description, which then show empty text. The
            // rows are ordered by that date.
            DatabaseResult stavyResult = MdbDatabase.MonitoringMdbClient.Execute(@"SELECT TBL2.POPIS AS DRUHSTAVRIZENI, TBL1.DATUM FROM 
(SELECT DRUHSTAVRIZENI, First(CAS) AS DATUM FROM Vysledky" + (isFullText ? "FullText" : "") + @" WHERE SPISZNACKA = '" + SqlText(SpisZnacka) + "' And Len(DRUHSTAVRIZENI) > 0 GROUP BY DRUHSTAVRIZENI) AS TBL1 LEFT JOIN StavRizeni AS TBL2 ON TBL1.DRUHSTAVRIZENI = TBL2.NAZEV ORDER BY TBL1.DATUM", MonitoringDatabase.Vysledky);
            if (stavyResult.State == DatabaseResult.StateEnum.Ok)
            {
                using (DataTable Table = (DataTable)stavyResult.Result)
                {
                    foreach (DataRow Row in Table.Rows)
                    {
                       
                        string stav = Row["DRUHSTAVRIZENI"].ToString();
                        // The time is dropped; for example 7 March 2015 14:30 becomes
                        // "07.03.2015".
                        string datum = String.Format("{0:dd.MM.yyyy}", Convert.ToDateTime(Row["DATUM"].ToString()));

                        dataGridView1.Rows.Add(new object[]
                        {
                            datum,
                            stav
                        });
                    }
                }
            }
        }

        private void FoundSpisZn_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }

        /// <summary>
        /// Reacts only to clicks in a link-type column (column 4). The cell text, a document
        /// address, is handed to Process.Start, which opens it with the system's default handler.
        /// </summary>
        private void _01_RIZENI_PRED_UPADKEM_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_01_RIZENI_PRED_UPADKEM.Columns[e.ColumnIndex].CellType == typeof(DataGridViewLinkCell))
            {
                string SearchIndex = _01_RIZENI_PRED_UPADKEM.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                Process.Start(SearchIndex);
            }
        }

        /// <summary>
        /// Same link handling for the section B grid.
        /// </summary>
        private void _02_RIZENI_PO_UPADKU_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_02_RIZENI_PO_UPADKU.Columns[e.ColumnIndex].CellType == typeof(DataGridViewLinkCell))
            {
                string SearchIndex = _02_RIZENI_PO_UPADKU.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                Process.Start(SearchIndex);
            }
        }

        /// <summary>
        /// Same link handling for the section C grid.
        /// </summary>
        private void _03_INCIDENCNI_SPORY_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_03_INCIDENCNI_SPORY.Columns[e.ColumnIndex].CellType == typeof(DataGridViewLinkCell))
            {
                string SearchIndex = _03_INCIDENCNI_SPORY.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                Process.Start(SearchIndex);
            }
        }

        /// <summary>
        /// Same link handling for the section D grid.
        /// </summary>
        private void _04_OSTATNI_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_04_OSTATNI.Columns[e.ColumnIndex].CellType == typeof(DataGridViewLinkCell))
            {
                string SearchIndex = _04_OSTATNI.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                Process.Start(SearchIndex);
            }
        }

        /// <summary>
        /// Same link handling for the section P grid.
        /// </summary>
        private void _05_PRIHLASKY_POHLEDAVKY_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_05_PRIHLASKY_POHLEDAVKY.Columns[e.ColumnIndex].CellType == typeof(DataGridViewLinkCell))
            {
                string SearchIndex = _05_PRIHLASKY_POHLEDAVKY.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();

                Process.Start(SearchIndex);
            }
        }

        private void FoundSpisZn_Resize(object sender, EventArgs e)
        {

            // BaseWidth is 0 until Load runs, so resizes raised earlier (such as the ClientSize
            // set in InitializeComponent) do not move the panels.
            if (BaseWidth > 0 && BaseHeight > 0)
            {
                int widthChange = this.ClientRectangle.Width - BaseWidth;
                int heightChange = this.ClientRectangle.Height - BaseHeight;

                // panel5 stretches only horizontally. panel3 stretches both ways; for example, a
                // height 100 larger than the base makes panel3 100 taller than its designer
                // height.
                panel5.Size = new Size(Panel5Width + widthChange, panel5.Height);
                panel3.Size = new Size(Panel3Width + widthChange, Panel3Height + heightChange);
            }

            // The outer window size, not the client size, is saved, matching how Load restores
            // Width and Height.
            if (isLoaded)
            {
                WindowSize.FOUNDSPISZN_WIDTH = this.Width;
                WindowSize.FOUNDSPISZN_HEIGHT = this.Height;
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so Escape reaches the form even while a grid
        /// or link has focus; Handled stops further processing of the key.
        /// </summary>
        private void FoundSpisZn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Saved only after Load, so the position set by SetDesktopLocation during loading is not
        /// stored again.
        /// </summary>
        private void FoundSpisZn_LocationChanged(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                WindowSize.FOUNDSPISZN_X = this.Location.X;
                WindowSize.FOUNDSPISZN_Y = this.Location.Y;
            }
        }

        private void FoundSpisZn_SizeChanged(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Maximized)
            {
                WindowSize.FOUNDSPISZN_FULLSCREEN = false;
            }
            else
            {
                WindowSize.FOUNDSPISZN_FULLSCREEN = false;
            }
        }

        /// <summary>
        /// CompanyData always searches by the ic parameter. Other types test the text with IsIC and
        /// then IsRC and fill the matching parameter. Text matching neither opens nothing.
        /// </summary>
        private void _04_IC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if(AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                System.Diagnostics.Process.Start(String.Format("https://isir.justice.cz/isir/ueu/vysledek_lustrace.do?nazev_osoby=&vyhledat_pouze_podle_zacatku=on&podpora_vyhledat_pouze_podle_zacatku=true&jmeno_osoby=&ic={0}&datum_narozeni=&rc=&mesto=&cislo_senatu=&bc_vec=&rocnik=&id_osoby_puvodce=&druh_stav_konkursu=&datum_stav_od=&datum_stav_do=&aktualnost=AKTUALNI_I_UKONCENA&druh_kod_udalost=&datum_akce_od=&datum_akce_do=&nazev_osoby_f=&rowsAtOnce=50&captcha_answer=&spis_znacky_datum=&spis_znacky_obdobi=14DNI", _04_IC.Text));
            else
            {
                if(Common.BusinessLogic.IsIC(_04_IC.Text))
                    System.Diagnostics.Process.Start(String.Format("https://isir.justice.cz/isir/ueu/vysledek_lustrace.do?nazev_osoby=&vyhledat_pouze_podle_zacatku=on&podpora_vyhledat_pouze_podle_zacatku=true&jmeno_osoby=&ic={0}&datum_narozeni=&rc=&mesto=&cislo_senatu=&bc_vec=&rocnik=&id_osoby_puvodce=&druh_stav_konkursu=&datum_stav_od=&datum_stav_do=&aktualnost=AKTUALNI_I_UKONCENA&druh_kod_udalost=&datum_akce_od=&datum_akce_do=&nazev_osoby_f=&rowsAtOnce=50&captcha_answer=&spis_znacky_datum=&spis_znacky_obdobi=14DNI", _04_IC.Text));
                else if(Common.BusinessLogic.IsRC(_04_IC.Text))
                    System.Diagnostics.Process.Start(String.Format("https://isir.justice.cz/isir/ueu/vysledek_lustrace.do?nazev_osoby=&vyhledat_pouze_podle_zacatku=on&podpora_vyhledat_pouze_podle_zacatku=true&jmeno_osoby=&ic=&datum_narozeni=&rc={0}&mesto=&cislo_senatu=&bc_vec=&rocnik=&id_osoby_puvodce=&druh_stav_konkursu=&datum_stav_od=&datum_stav_do=&aktualnost=AKTUALNI_I_UKONCENA&druh_kod_udalost=&datum_akce_od=&datum_akce_do=&nazev_osoby_f=&rowsAtOnce=50&captcha_answer=&spis_znacky_datum=&spis_znacky_obdobi=14DNI", _04_IC.Text));
            }
        }

        private void _01_SPISOVA_ZNACKA_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Splits the label text into case number and year. For "INS 1234/2015" (13
            // characters), Substring(4, 13 - 9) gives "1234" and the last 4 characters give
            // "2015", so the 9 covers a 4-character prefix, the slash and the 4-digit year. Text
            // shorter than 9 characters throws ArgumentOutOfRangeException.
            System.Diagnostics.Process.Start(String.Format("https://isir.justice.cz/isir/ueu/vysledek_lustrace.do?nazev_osoby=&vyhledat_pouze_podle_zacatku=on&podpora_vyhledat_pouze_podle_zacatku=true&jmeno_osoby=&ic=&datum_narozeni=&rc=&mesto=&cislo_senatu=&bc_vec={0}&rocnik={1}&id_osoby_puvodce=&druh_stav_konkursu=&datum_stav_od=&datum_stav_do=&aktualnost=AKTUALNI_I_UKONCENA&druh_kod_udalost=&datum_akce_od=&datum_akce_do=&nazev_osoby_f=&rowsAtOnce=50&captcha_answer=&spis_znacky_datum=&spis_znacky_obdobi=14DNI", _01_SPISOVA_ZNACKA.Text.Substring(4, _01_SPISOVA_ZNACKA.Text.Length - 9), _01_SPISOVA_ZNACKA.Text.Substring(_01_SPISOVA_ZNACKA.Text.Length - 4)));
        }

        /// <summary>
        /// For each data file, copies the event rows whose file mark belongs to an ACTIVE debtor
        /// with this mark into VysledkyFullText, with PRECTENO set to '0'. The LEFT JOIN on ROWID
        /// with the IS NULL filter skips rows already copied, so reopening the same file mark adds
        /// no duplicates.
        /// </summary>
        private void insertSpisZnToVysledky(string SPISZNACKA)
        {
            foreach (MdbObjectType.MdbDatabaseClass Database in DatabasesIR.DataFiles.GetDatabases())
            {
                FileInfo Info = new FileInfo(Database.Path);
                // The file name minus its last 4 characters is used as the source table name; for
                // example abc.mdb gives abc.
                string TableName = Info.Name.Substring(0, Info.Name.Length - 4);

                DatabaseResult InsertResult = null;

                if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData)
                {
                    // The file mark is concatenated into the text before String.Format runs, so a
                    // brace in it would be read as a format item. {0} becomes the per-file table
                    // name.
                    InsertResult = MdbClient.doExecuteNonQuery(String.Format(@"INSERT INTO VysledkyFullText (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM 
(SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM 
(SELECT SPISZNACKA FROM (SELECT * FROM Subjekty WHERE SPISZNACKA = '" + SqlText(SPISZNACKA) + @"') WHERE DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3
INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM VysledkyFullText) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL",
                     TableName), Databases.Vysledky.Vysledky.Path, Databases.Vysledky.Vysledky.Password);

                }
                else
                {
                    // Same insert, but the debtor check reads SubjektyFull instead of Subjekty.
                    InsertResult = MdbClient.doExecuteNonQuery(String.Format(@"INSERT INTO VysledkyFullText (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT, PRECTENO) SELECT TBL1.ID, TBL1.ROWID, TBL1.SPISZNACKA, TBL1.TYP, TBL1.TYPTEXT, TBL1.IDDOKUMENT, TBL1.CAS, TBL1.ODDIL, TBL1.PORADIVODDILU, TBL1.DRUHROLEVRIZENI, TBL1.DATUMPRAVNIMOCI, TBL1.DRUHSTAVRIZENI, TBL1.IDOSOBYPUVODCE, TBL1.POZNAMKA, TBL1.VEDLDOKUMENT, TBL1.PRECTENO FROM (SELECT * FROM 
(SELECT TBL4.ID, TBL4.ROWID, TBL4.SPISZNACKA, TBL4.TYP, TBL4.TYPTEXT, TBL4.IDDOKUMENT, TBL4.CAS, TBL4.ODDIL, TBL4.PORADIVODDILU, TBL4.DRUHROLEVRIZENI, TBL4.DATUMPRAVNIMOCI, TBL4.DRUHSTAVRIZENI, TBL4.IDOSOBYPUVODCE, TBL4.POZNAMKA, TBL4.VEDLDOKUMENT, '0' AS PRECTENO FROM 
(SELECT SPISZNACKA FROM (SELECT * FROM SubjektyFull WHERE SPISZNACKA = '" + SqlText(SPISZNACKA) + @"') WHERE DRUHROLEVRIZENI = 'DLUŽNÍK' And STATE = 'ACTIVE') AS TBL3
INNER JOIN {0} AS TBL4 ON TBL3.SPISZNACKA = TBL4.SPISZNACKA)) AS TBL1 LEFT JOIN (SELECT ROWID FROM VysledkyFullText) AS TBL2 ON TBL1.ROWID = TBL2.ROWID WHERE TBL2.ROWID IS NULL",
                     TableName), Databases.Vysledky.Vysledky.Path, Databases.Vysledky.Vysledky.Password);
                }

                // Rewrites IDDOKUMENT values that start with the first address prefix to the
                // second one, keeping the text after the prefix. It runs over the whole table once
                // per data file, and before the insert's result is checked.
                DatabaseResult UpdateResult = MdbClient.doExecuteNonQuery("UPDATE VysledkyFullText SET IDDOKUMENT = 'https://isir.justice.cz:8443/isir_public_ws/doc/Document?idDokument=' & RIGHT(IDDOKUMENT, LEN(IDDOKUMENT) - LEN('https://isir.justice.cz:8443/isir_ws/doc/Document?idDokument=')) WHERE LEFT(IDDOKUMENT, 61)= 'https://isir.justice.cz:8443/isir_ws/doc/Document?idDokument='", Databases.Vysledky.Vysledky.Path, Databases.Vysledky.Vysledky.Password);
                if (UpdateResult.State != DatabaseResult.StateEnum.Ok)
                    throw new Exception(String.Format("Nelze aktualizovat URL ve výsledcích: {0}", UpdateResult.Exception.Message));


                // On an insert error the connection to the results file is closed first, then the
                // original exception is rethrown; ShowSpisZn does not catch it.
                if (InsertResult.State == DatabaseResult.StateEnum.Error)
                {
                    OledbConnectionClass.Close(Databases.Vysledky.Vysledky.Path);
                    throw InsertResult.Exception;
                }

                // The connection is closed after each file, so every loop iteration opens it
                // again.
                OledbConnectionClass.Close(Databases.Vysledky.Vysledky.Path);
 
                
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer components container when there is one, then lets Form release the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a header (panel4), a top area (panel7) with the subject, state,
        /// state-history and group panels, and a filling area (panel8) with the tab control. Every
        /// event grid has five columns in this order: order, date, description, icon, link. The
        /// fill code and the click handlers rely on those indexes. It also wires the Load, Resize,
        /// SizeChanged, LocationChanged and KeyDown handlers.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle14 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle15 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle16 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle17 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle18 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle19 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle20 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle21 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle22 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle23 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle24 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle25 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle26 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle27 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle28 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle29 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle30 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle31 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle32 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle33 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle34 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle35 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle36 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle37 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle38 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle39 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle40 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle41 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle42 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle43 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle44 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle45 = new DataGridViewCellStyle();
            this.panel1 = new Panel();
            this._02_STAV = new Label();
            this._01_SPISOVA_ZNACKA = new LinkLabel();
            this.label7 = new Label();
            this.label2 = new Label();
            this.panel2 = new Panel();
            this._06_SKUPINA = new Label();
            this.label10 = new Label();
            this._05_ADRESA = new Label();
            this._04_IC = new LinkLabel();
            this._03_NAZEV_SUBJEKTU = new Label();
            this.label6 = new Label();
            this.label5 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.panel3 = new Panel();
            this.HISTORYIR = new TabControl();
            this._01 = new TabPage();
            this._01_RIZENI_PRED_UPADKEM = new DataGridView();
            this.PORADI = new DataGridViewTextBoxColumn();
            this.CAS = new DataGridViewTextBoxColumn();
            this.POPIS = new DataGridViewTextBoxColumn();
            this.TypeIcon = new DataGridViewImageColumn();
            this.PDF = new DataGridViewLinkColumn();
            this._02 = new TabPage();
            this._02_RIZENI_PO_UPADKU = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.TypeIcon2 = new DataGridViewImageColumn();
            this.dataGridViewLinkColumn1 = new DataGridViewLinkColumn();
            this._03 = new TabPage();
            this._03_INCIDENCNI_SPORY = new DataGridView();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            this.TypeIcon3 = new DataGridViewImageColumn();
            this.dataGridViewLinkColumn2 = new DataGridViewLinkColumn();
            this._04 = new TabPage();
            this._04_OSTATNI = new DataGridView();
            this.dataGridViewTextBoxColumn9 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new DataGridViewTextBoxColumn();
            this.TypeIcon4 = new DataGridViewImageColumn();
            this.dataGridViewLinkColumn3 = new DataGridViewLinkColumn();
            this._05 = new TabPage();
            this._05_PRIHLASKY_POHLEDAVKY = new DataGridView();
            this.dataGridViewTextBoxColumn13 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn14 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn16 = new DataGridViewTextBoxColumn();
            this.TypeIcon5 = new DataGridViewImageColumn();
            this.dataGridViewLinkColumn4 = new DataGridViewLinkColumn();
            this.panel5 = new Panel();
            this.dataGridView1 = new DataGridView();
            this.D = new DataGridViewTextBoxColumn();
            this.STAV = new DataGridViewTextBoxColumn();
            this.label8 = new Label();
            this.panel4 = new Panel();
            this.panel6 = new Panel();
            this.label1 = new Label();
            this.panel7 = new Panel();
            this.panel9 = new Panel();
            this.dataGridView2 = new DataGridView();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.label9 = new Label();
            this.panel8 = new Panel();
            this.dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.HISTORYIR.SuspendLayout();
            this._01.SuspendLayout();
            ((ISupportInitialize)(this._01_RIZENI_PRED_UPADKEM)).BeginInit();
            this._02.SuspendLayout();
            ((ISupportInitialize)(this._02_RIZENI_PO_UPADKU)).BeginInit();
            this._03.SuspendLayout();
            ((ISupportInitialize)(this._03_INCIDENCNI_SPORY)).BeginInit();
            this._04.SuspendLayout();
            ((ISupportInitialize)(this._04_OSTATNI)).BeginInit();
            this._05.SuspendLayout();
            ((ISupportInitialize)(this._05_PRIHLASKY_POHLEDAVKY)).BeginInit();
            this.panel5.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel4.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel9.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.panel8.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.White;
            this.panel1.Controls.Add(this._02_STAV);
            this.panel1.Controls.Add(this._01_SPISOVA_ZNACKA);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new Point(8, 157);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(465, 70);
            this.panel1.TabIndex = 8;
            // 
            // _02_STAV
            // 
            this._02_STAV.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._02_STAV.Location = new Point(162, 33);
            this._02_STAV.Name = "_02_STAV";
            this._02_STAV.Size = new Size(300, 30);
            this._02_STAV.TabIndex = 0;
            this._02_STAV.Text = "<není zadáno>";
            this._02_STAV.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _01_SPISOVA_ZNACKA
            // 
            this._01_SPISOVA_ZNACKA.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._01_SPISOVA_ZNACKA.Location = new Point(162, 3);
            this._01_SPISOVA_ZNACKA.Name = "_01_SPISOVA_ZNACKA";
            this._01_SPISOVA_ZNACKA.Size = new Size(300, 30);
            this._01_SPISOVA_ZNACKA.TabIndex = 0;
            this._01_SPISOVA_ZNACKA.TabStop = true;
            this._01_SPISOVA_ZNACKA.Text = "<není zadáno>";
            this._01_SPISOVA_ZNACKA.TextAlign = ContentAlignment.MiddleLeft;
            this._01_SPISOVA_ZNACKA.LinkClicked += new LinkLabelLinkClickedEventHandler(this._01_SPISOVA_ZNACKA_LinkClicked);
            // 
            // label7
            // 
            this.label7.Font = new Font("Calibri", 8.5F);
            this.label7.Location = new Point(10, 35);
            this.label7.Name = "label7";
            this.label7.Size = new Size(146, 30);
            this.label7.TabIndex = 0;
            this.label7.Text = "Stav insolvenčního řízení:";
            this.label7.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Font = new Font("Calibri", 8.5F);
            this.label2.Location = new Point(10, 5);
            this.label2.Name = "label2";
            this.label2.Size = new Size(146, 30);
            this.label2.TabIndex = 0;
            this.label2.Text = "Spisová značka:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this._06_SKUPINA);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this._05_ADRESA);
            this.panel2.Controls.Add(this._04_IC);
            this.panel2.Controls.Add(this._03_NAZEV_SUBJEKTU);
            this.panel2.Controls.Add(this.label6);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new Point(8, 14);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(465, 127);
            this.panel2.TabIndex = 8;
            // 
            // _06_SKUPINA
            // 
            this._06_SKUPINA.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._06_SKUPINA.Location = new Point(162, 93);
            this._06_SKUPINA.Name = "_06_SKUPINA";
            this._06_SKUPINA.Size = new Size(300, 30);
            this._06_SKUPINA.TabIndex = 2;
            this._06_SKUPINA.Text = "<není zadáno>";
            this._06_SKUPINA.TextAlign = ContentAlignment.MiddleLeft;
            this._06_SKUPINA.Visible = false;
            // 
            // label10
            // 
            this.label10.Font = new Font("Calibri", 8.5F);
            this.label10.Location = new Point(10, 95);
            this.label10.Name = "label10";
            this.label10.Size = new Size(146, 30);
            this.label10.TabIndex = 1;
            this.label10.Text = "Seznam (Skupina):";
            this.label10.TextAlign = ContentAlignment.MiddleLeft;
            this.label10.Visible = false;
            // 
            // _05_ADRESA
            // 
            this._05_ADRESA.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._05_ADRESA.Location = new Point(162, 63);
            this._05_ADRESA.Name = "_05_ADRESA";
            this._05_ADRESA.Size = new Size(300, 30);
            this._05_ADRESA.TabIndex = 0;
            this._05_ADRESA.Text = "<není zadáno>";
            this._05_ADRESA.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _04_IC
            // 
            this._04_IC.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._04_IC.Location = new Point(162, 33);
            this._04_IC.Name = "_04_IC";
            this._04_IC.Size = new Size(300, 30);
            this._04_IC.TabIndex = 0;
            this._04_IC.TabStop = true;
            this._04_IC.Text = "<není zadáno>";
            this._04_IC.TextAlign = ContentAlignment.MiddleLeft;
            this._04_IC.LinkClicked += new LinkLabelLinkClickedEventHandler(this._04_IC_LinkClicked);
            // 
            // _03_NAZEV_SUBJEKTU
            // 
            this._03_NAZEV_SUBJEKTU.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this._03_NAZEV_SUBJEKTU.Location = new Point(162, 3);
            this._03_NAZEV_SUBJEKTU.Name = "_03_NAZEV_SUBJEKTU";
            this._03_NAZEV_SUBJEKTU.Size = new Size(300, 30);
            this._03_NAZEV_SUBJEKTU.TabIndex = 0;
            this._03_NAZEV_SUBJEKTU.Text = "<není zadáno>";
            this._03_NAZEV_SUBJEKTU.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label6
            // 
            this.label6.Font = new Font("Calibri", 8.5F);
            this.label6.Location = new Point(10, 65);
            this.label6.Name = "label6";
            this.label6.Size = new Size(146, 30);
            this.label6.TabIndex = 0;
            this.label6.Text = "Sídlo společnosti:";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label5
            // 
            this.label5.Font = new Font("Calibri", 8.5F);
            this.label5.Location = new Point(10, 35);
            this.label5.Name = "label5";
            this.label5.Size = new Size(146, 30);
            this.label5.TabIndex = 0;
            this.label5.Text = "Identifikační číslo (IČ):";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Font = new Font("Calibri", 8.5F);
            this.label4.Location = new Point(10, 5);
            this.label4.Name = "label4";
            this.label4.Size = new Size(146, 30);
            this.label4.TabIndex = 0;
            this.label4.Text = "Název subjektu:";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.BackColor = Color.Transparent;
            this.label3.Dock = DockStyle.Top;
            this.label3.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label3.Location = new Point(15, 0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(854, 30);
            this.label3.TabIndex = 0;
            this.label3.Text = "Historie insolvenčního řízení:";
            this.label3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel3
            // 
            this.panel3.BackColor = Color.Transparent;
            this.panel3.Controls.Add(this.HISTORYIR);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new Padding(15, 0, 15, 15);
            this.panel3.Size = new Size(884, 382);
            this.panel3.TabIndex = 9;
            // 
            // HISTORYIR
            // 
            this.HISTORYIR.Controls.Add(this._01);
            this.HISTORYIR.Controls.Add(this._02);
            this.HISTORYIR.Controls.Add(this._03);
            this.HISTORYIR.Controls.Add(this._04);
            this.HISTORYIR.Controls.Add(this._05);
            this.HISTORYIR.Dock = DockStyle.Fill;
            this.HISTORYIR.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.HISTORYIR.Location = new Point(15, 30);
            this.HISTORYIR.Name = "HISTORYIR";
            this.HISTORYIR.SelectedIndex = 0;
            this.HISTORYIR.Size = new Size(854, 337);
            this.HISTORYIR.TabIndex = 1;
            // 
            // _01
            // 
            this._01.BackColor = Color.White;
            this._01.Controls.Add(this._01_RIZENI_PRED_UPADKEM);
            this._01.Location = new Point(4, 27);
            this._01.Name = "_01";
            this._01.Size = new Size(846, 306);
            this._01.TabIndex = 0;
            this._01.Text = "Řízení před úpadkem";
            // 
            // _01_RIZENI_PRED_UPADKEM
            // 
            this._01_RIZENI_PRED_UPADKEM.AllowUserToAddRows = false;
            this._01_RIZENI_PRED_UPADKEM.AllowUserToDeleteRows = false;
            this._01_RIZENI_PRED_UPADKEM.AllowUserToResizeRows = false;
            this._01_RIZENI_PRED_UPADKEM.BackgroundColor = Color.White;
            this._01_RIZENI_PRED_UPADKEM.BorderStyle = BorderStyle.None;
            this._01_RIZENI_PRED_UPADKEM.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this._01_RIZENI_PRED_UPADKEM.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this._01_RIZENI_PRED_UPADKEM.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._01_RIZENI_PRED_UPADKEM.Columns.AddRange(new DataGridViewColumn[] {
            this.PORADI,
            this.CAS,
            this.POPIS,
            this.TypeIcon,
            this.PDF});
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.White;
            dataGridViewCellStyle2.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle2.ForeColor = Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = Color.Black;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this._01_RIZENI_PRED_UPADKEM.DefaultCellStyle = dataGridViewCellStyle2;
            this._01_RIZENI_PRED_UPADKEM.Dock = DockStyle.Fill;
            this._01_RIZENI_PRED_UPADKEM.GridColor = SystemColors.GradientActiveCaption;
            this._01_RIZENI_PRED_UPADKEM.Location = new Point(0, 0);
            this._01_RIZENI_PRED_UPADKEM.Name = "_01_RIZENI_PRED_UPADKEM";
            this._01_RIZENI_PRED_UPADKEM.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this._01_RIZENI_PRED_UPADKEM.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this._01_RIZENI_PRED_UPADKEM.RowHeadersVisible = false;
            dataGridViewCellStyle4.Font = new Font("Arial", 9.75F);
            this._01_RIZENI_PRED_UPADKEM.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this._01_RIZENI_PRED_UPADKEM.RowTemplate.Height = 36;
            this._01_RIZENI_PRED_UPADKEM.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._01_RIZENI_PRED_UPADKEM.Size = new Size(846, 306);
            this._01_RIZENI_PRED_UPADKEM.TabIndex = 0;
            this._01_RIZENI_PRED_UPADKEM.CellContentClick += new DataGridViewCellEventHandler(this._01_RIZENI_PRED_UPADKEM_CellContentClick);
            // 
            // PORADI
            // 
            this.PORADI.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.Format = "N0";
            dataGridViewCellStyle5.NullValue = null;
            this.PORADI.DefaultCellStyle = dataGridViewCellStyle5;
            this.PORADI.FillWeight = 29.34272F;
            this.PORADI.HeaderText = "";
            this.PORADI.Name = "PORADI";
            this.PORADI.ReadOnly = true;
            this.PORADI.ToolTipText = "Pořadí v oddílu";
            this.PORADI.Width = 50;
            // 
            // CAS
            // 
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.Format = "g";
            dataGridViewCellStyle6.NullValue = null;
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle6.SelectionForeColor = Color.Black;
            this.CAS.DefaultCellStyle = dataGridViewCellStyle6;
            this.CAS.FillWeight = 77.15864F;
            this.CAS.HeaderText = "Datum";
            this.CAS.Name = "CAS";
            this.CAS.ReadOnly = true;
            this.CAS.ToolTipText = "Datum zveřejnění události";
            this.CAS.Width = 120;
            // 
            // POPIS
            // 
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.POPIS.DefaultCellStyle = dataGridViewCellStyle7;
            this.POPIS.FillWeight = 263.2421F;
            this.POPIS.HeaderText = "Popis události";
            this.POPIS.Name = "POPIS";
            this.POPIS.ReadOnly = true;
            this.POPIS.ToolTipText = "Popis události";
            this.POPIS.Width = 370;
            // 
            // TypeIcon
            // 
            this.TypeIcon.HeaderText = "";
            this.TypeIcon.Image = Properties.Resources.blank;
            this.TypeIcon.Name = "TypeIcon";
            this.TypeIcon.ReadOnly = true;
            this.TypeIcon.ToolTipText = "Tento sloupec určuje,\nzda se jedná o\nvedlejší dokument,\nnabytí právní moci.";
            this.TypeIcon.Width = 30;
            // 
            // PDF
            // 
            this.PDF.FillWeight = 65.95644F;
            this.PDF.HeaderText = "PDF dokument";
            this.PDF.Name = "PDF";
            this.PDF.ReadOnly = true;
            this.PDF.ToolTipText = "Odkaz na PDF dokument události";
            this.PDF.Width = 250;
            // 
            // _02
            // 
            this._02.BackColor = Color.White;
            this._02.Controls.Add(this._02_RIZENI_PO_UPADKU);
            this._02.Location = new Point(4, 27);
            this._02.Name = "_02";
            this._02.Size = new Size(846, 306);
            this._02.TabIndex = 1;
            this._02.Text = "Řízení po úpadku";
            // 
            // _02_RIZENI_PO_UPADKU
            // 
            this._02_RIZENI_PO_UPADKU.AllowUserToAddRows = false;
            this._02_RIZENI_PO_UPADKU.AllowUserToDeleteRows = false;
            this._02_RIZENI_PO_UPADKU.AllowUserToResizeRows = false;
            this._02_RIZENI_PO_UPADKU.BackgroundColor = Color.White;
            this._02_RIZENI_PO_UPADKU.BorderStyle = BorderStyle.None;
            this._02_RIZENI_PO_UPADKU.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.BackColor = SystemColors.Control;
            dataGridViewCellStyle8.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle8.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.True;
            this._02_RIZENI_PO_UPADKU.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this._02_RIZENI_PO_UPADKU.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._02_RIZENI_PO_UPADKU.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn4,
            this.TypeIcon2,
            this.dataGridViewLinkColumn1});
            dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = Color.White;
            dataGridViewCellStyle9.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle9.ForeColor = Color.Black;
            dataGridViewCellStyle9.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle9.SelectionForeColor = Color.Black;
            dataGridViewCellStyle9.WrapMode = DataGridViewTriState.False;
            this._02_RIZENI_PO_UPADKU.DefaultCellStyle = dataGridViewCellStyle9;
            this._02_RIZENI_PO_UPADKU.Dock = DockStyle.Fill;
            this._02_RIZENI_PO_UPADKU.GridColor = SystemColors.GradientActiveCaption;
            this._02_RIZENI_PO_UPADKU.Location = new Point(0, 0);
            this._02_RIZENI_PO_UPADKU.Name = "_02_RIZENI_PO_UPADKU";
            this._02_RIZENI_PO_UPADKU.ReadOnly = true;
            dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle10.BackColor = SystemColors.Control;
            dataGridViewCellStyle10.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle10.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = DataGridViewTriState.True;
            this._02_RIZENI_PO_UPADKU.RowHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this._02_RIZENI_PO_UPADKU.RowHeadersVisible = false;
            dataGridViewCellStyle11.Font = new Font("Arial", 9.75F);
            this._02_RIZENI_PO_UPADKU.RowsDefaultCellStyle = dataGridViewCellStyle11;
            this._02_RIZENI_PO_UPADKU.RowTemplate.Height = 36;
            this._02_RIZENI_PO_UPADKU.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._02_RIZENI_PO_UPADKU.Size = new Size(846, 306);
            this._02_RIZENI_PO_UPADKU.TabIndex = 1;
            this._02_RIZENI_PO_UPADKU.CellContentClick += new DataGridViewCellEventHandler(this._02_RIZENI_PO_UPADKU_CellContentClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            dataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle12.Format = "N0";
            dataGridViewCellStyle12.NullValue = null;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewTextBoxColumn1.HeaderText = "";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.ToolTipText = "Pořadí v oddílu";
            this.dataGridViewTextBoxColumn1.Width = 50;
            // 
            // dataGridViewTextBoxColumn2
            // 
            dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle13.Format = "g";
            dataGridViewCellStyle13.NullValue = null;
            dataGridViewCellStyle13.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle13.SelectionForeColor = Color.Black;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewTextBoxColumn2.HeaderText = "Datum";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.ToolTipText = "Datum zveřejnění události";
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // dataGridViewTextBoxColumn4
            // 
            dataGridViewCellStyle14.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle14;
            this.dataGridViewTextBoxColumn4.HeaderText = "Popis události";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.ToolTipText = "Popis události";
            this.dataGridViewTextBoxColumn4.Width = 370;
            // 
            // TypeIcon2
            // 
            this.TypeIcon2.HeaderText = "";
            this.TypeIcon2.Image = Properties.Resources.blank;
            this.TypeIcon2.Name = "TypeIcon2";
            this.TypeIcon2.ReadOnly = true;
            this.TypeIcon2.ToolTipText = "Tento sloupec určuje,\nzda se jedná o\nvedlejší dokument,\nnabytí právní moci.";
            this.TypeIcon2.Width = 30;
            // 
            // dataGridViewLinkColumn1
            // 
            this.dataGridViewLinkColumn1.HeaderText = "PDF dokument";
            this.dataGridViewLinkColumn1.Name = "dataGridViewLinkColumn1";
            this.dataGridViewLinkColumn1.ReadOnly = true;
            this.dataGridViewLinkColumn1.ToolTipText = "Odkaz na PDF dokument události";
            this.dataGridViewLinkColumn1.Width = 250;
            // 
            // _03
            // 
            this._03.Controls.Add(this._03_INCIDENCNI_SPORY);
            this._03.Location = new Point(4, 27);
            this._03.Name = "_03";
            this._03.Size = new Size(846, 306);
            this._03.TabIndex = 2;
            this._03.Text = "Incidenční spory";
            this._03.UseVisualStyleBackColor = true;
            // 
            // _03_INCIDENCNI_SPORY
            // 
            this._03_INCIDENCNI_SPORY.AllowUserToAddRows = false;
            this._03_INCIDENCNI_SPORY.AllowUserToDeleteRows = false;
            this._03_INCIDENCNI_SPORY.AllowUserToResizeRows = false;
            this._03_INCIDENCNI_SPORY.BackgroundColor = Color.White;
            this._03_INCIDENCNI_SPORY.BorderStyle = BorderStyle.None;
            this._03_INCIDENCNI_SPORY.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle15.BackColor = SystemColors.Control;
            dataGridViewCellStyle15.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle15.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle15.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = DataGridViewTriState.True;
            this._03_INCIDENCNI_SPORY.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle15;
            this._03_INCIDENCNI_SPORY.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._03_INCIDENCNI_SPORY.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6,
            this.dataGridViewTextBoxColumn8,
            this.TypeIcon3,
            this.dataGridViewLinkColumn2});
            dataGridViewCellStyle16.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle16.BackColor = Color.White;
            dataGridViewCellStyle16.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle16.ForeColor = Color.Black;
            dataGridViewCellStyle16.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle16.SelectionForeColor = Color.Black;
            dataGridViewCellStyle16.WrapMode = DataGridViewTriState.False;
            this._03_INCIDENCNI_SPORY.DefaultCellStyle = dataGridViewCellStyle16;
            this._03_INCIDENCNI_SPORY.Dock = DockStyle.Fill;
            this._03_INCIDENCNI_SPORY.GridColor = SystemColors.GradientActiveCaption;
            this._03_INCIDENCNI_SPORY.Location = new Point(0, 0);
            this._03_INCIDENCNI_SPORY.Name = "_03_INCIDENCNI_SPORY";
            this._03_INCIDENCNI_SPORY.ReadOnly = true;
            dataGridViewCellStyle17.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle17.BackColor = SystemColors.Control;
            dataGridViewCellStyle17.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle17.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle17.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle17.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle17.WrapMode = DataGridViewTriState.True;
            this._03_INCIDENCNI_SPORY.RowHeadersDefaultCellStyle = dataGridViewCellStyle17;
            this._03_INCIDENCNI_SPORY.RowHeadersVisible = false;
            dataGridViewCellStyle18.Font = new Font("Arial", 9.75F);
            this._03_INCIDENCNI_SPORY.RowsDefaultCellStyle = dataGridViewCellStyle18;
            this._03_INCIDENCNI_SPORY.RowTemplate.Height = 36;
            this._03_INCIDENCNI_SPORY.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._03_INCIDENCNI_SPORY.Size = new Size(846, 306);
            this._03_INCIDENCNI_SPORY.TabIndex = 1;
            this._03_INCIDENCNI_SPORY.CellContentClick += new DataGridViewCellEventHandler(this._03_INCIDENCNI_SPORY_CellContentClick);
            // 
            // dataGridViewTextBoxColumn5
            // 
            dataGridViewCellStyle19.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle19.Format = "N0";
            dataGridViewCellStyle19.NullValue = null;
            this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle19;
            this.dataGridViewTextBoxColumn5.HeaderText = "";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.ToolTipText = "Pořadí v oddílu";
            this.dataGridViewTextBoxColumn5.Width = 50;
            // 
            // dataGridViewTextBoxColumn6
            // 
            dataGridViewCellStyle20.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle20.Format = "g";
            dataGridViewCellStyle20.NullValue = null;
            dataGridViewCellStyle20.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle20.SelectionForeColor = Color.Black;
            this.dataGridViewTextBoxColumn6.DefaultCellStyle = dataGridViewCellStyle20;
            this.dataGridViewTextBoxColumn6.HeaderText = "Datum";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.ToolTipText = "Datum zveřejnění události";
            this.dataGridViewTextBoxColumn6.Width = 120;
            // 
            // dataGridViewTextBoxColumn8
            // 
            dataGridViewCellStyle21.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn8.DefaultCellStyle = dataGridViewCellStyle21;
            this.dataGridViewTextBoxColumn8.HeaderText = "Popis události";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.ReadOnly = true;
            this.dataGridViewTextBoxColumn8.ToolTipText = "Popis události";
            this.dataGridViewTextBoxColumn8.Width = 370;
            // 
            // TypeIcon3
            // 
            this.TypeIcon3.HeaderText = "";
            this.TypeIcon3.Image = Properties.Resources.blank;
            this.TypeIcon3.Name = "TypeIcon3";
            this.TypeIcon3.ReadOnly = true;
            this.TypeIcon3.ToolTipText = "Tento sloupec určuje,\nzda se jedná o\nvedlejší dokument,\nnabytí právní moci.";
            this.TypeIcon3.Width = 30;
            // 
            // dataGridViewLinkColumn2
            // 
            this.dataGridViewLinkColumn2.HeaderText = "PDF dokument";
            this.dataGridViewLinkColumn2.Name = "dataGridViewLinkColumn2";
            this.dataGridViewLinkColumn2.ReadOnly = true;
            this.dataGridViewLinkColumn2.ToolTipText = "Odkaz na PDF dokument události";
            this.dataGridViewLinkColumn2.Width = 250;
            // 
            // _04
            // 
            this._04.Controls.Add(this._04_OSTATNI);
            this._04.Location = new Point(4, 27);
            this._04.Name = "_04";
            this._04.Size = new Size(846, 306);
            this._04.TabIndex = 3;
            this._04.Text = "Ostatní";
            this._04.UseVisualStyleBackColor = true;
            // 
            // _04_OSTATNI
            // 
            this._04_OSTATNI.AllowUserToAddRows = false;
            this._04_OSTATNI.AllowUserToDeleteRows = false;
            this._04_OSTATNI.AllowUserToResizeRows = false;
            this._04_OSTATNI.BackgroundColor = Color.White;
            this._04_OSTATNI.BorderStyle = BorderStyle.None;
            this._04_OSTATNI.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle22.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle22.BackColor = SystemColors.Control;
            dataGridViewCellStyle22.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle22.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle22.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle22.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle22.WrapMode = DataGridViewTriState.True;
            this._04_OSTATNI.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle22;
            this._04_OSTATNI.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._04_OSTATNI.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn9,
            this.dataGridViewTextBoxColumn10,
            this.dataGridViewTextBoxColumn12,
            this.TypeIcon4,
            this.dataGridViewLinkColumn3});
            dataGridViewCellStyle23.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle23.BackColor = Color.White;
            dataGridViewCellStyle23.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle23.ForeColor = Color.Black;
            dataGridViewCellStyle23.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle23.SelectionForeColor = Color.Black;
            dataGridViewCellStyle23.WrapMode = DataGridViewTriState.False;
            this._04_OSTATNI.DefaultCellStyle = dataGridViewCellStyle23;
            this._04_OSTATNI.Dock = DockStyle.Fill;
            this._04_OSTATNI.GridColor = SystemColors.GradientActiveCaption;
            this._04_OSTATNI.Location = new Point(0, 0);
            this._04_OSTATNI.Name = "_04_OSTATNI";
            this._04_OSTATNI.ReadOnly = true;
            dataGridViewCellStyle24.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle24.BackColor = SystemColors.Control;
            dataGridViewCellStyle24.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle24.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle24.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle24.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle24.WrapMode = DataGridViewTriState.True;
            this._04_OSTATNI.RowHeadersDefaultCellStyle = dataGridViewCellStyle24;
            this._04_OSTATNI.RowHeadersVisible = false;
            dataGridViewCellStyle25.Font = new Font("Arial", 9.75F);
            this._04_OSTATNI.RowsDefaultCellStyle = dataGridViewCellStyle25;
            this._04_OSTATNI.RowTemplate.Height = 36;
            this._04_OSTATNI.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._04_OSTATNI.Size = new Size(846, 306);
            this._04_OSTATNI.TabIndex = 1;
            this._04_OSTATNI.CellContentClick += new DataGridViewCellEventHandler(this._04_OSTATNI_CellContentClick);
            // 
            // dataGridViewTextBoxColumn9
            // 
            dataGridViewCellStyle26.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle26.Format = "N0";
            dataGridViewCellStyle26.NullValue = null;
            this.dataGridViewTextBoxColumn9.DefaultCellStyle = dataGridViewCellStyle26;
            this.dataGridViewTextBoxColumn9.HeaderText = "";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.ReadOnly = true;
            this.dataGridViewTextBoxColumn9.ToolTipText = "Pořadí v oddílu";
            this.dataGridViewTextBoxColumn9.Width = 50;
            // 
            // dataGridViewTextBoxColumn10
            // 
            dataGridViewCellStyle27.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle27.Format = "g";
            dataGridViewCellStyle27.NullValue = null;
            dataGridViewCellStyle27.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle27.SelectionForeColor = Color.Black;
            this.dataGridViewTextBoxColumn10.DefaultCellStyle = dataGridViewCellStyle27;
            this.dataGridViewTextBoxColumn10.HeaderText = "Datum";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.ReadOnly = true;
            this.dataGridViewTextBoxColumn10.ToolTipText = "Datum zveřejnění události";
            this.dataGridViewTextBoxColumn10.Width = 120;
            // 
            // dataGridViewTextBoxColumn12
            // 
            dataGridViewCellStyle28.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn12.DefaultCellStyle = dataGridViewCellStyle28;
            this.dataGridViewTextBoxColumn12.HeaderText = "Popis události";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.ReadOnly = true;
            this.dataGridViewTextBoxColumn12.ToolTipText = "Popis události";
            this.dataGridViewTextBoxColumn12.Width = 370;
            // 
            // TypeIcon4
            // 
            this.TypeIcon4.HeaderText = "";
            this.TypeIcon4.Image = Properties.Resources.blank;
            this.TypeIcon4.Name = "TypeIcon4";
            this.TypeIcon4.ReadOnly = true;
            this.TypeIcon4.ToolTipText = "Tento sloupec určuje,\nzda se jedná o\nvedlejší dokument,\nnabytí právní moci.";
            this.TypeIcon4.Width = 30;
            // 
            // dataGridViewLinkColumn3
            // 
            this.dataGridViewLinkColumn3.HeaderText = "PDF dokument";
            this.dataGridViewLinkColumn3.Name = "dataGridViewLinkColumn3";
            this.dataGridViewLinkColumn3.ReadOnly = true;
            this.dataGridViewLinkColumn3.ToolTipText = "Odkaz na PDF dokument události";
            this.dataGridViewLinkColumn3.Width = 250;
            // 
            // _05
            // 
            this._05.Controls.Add(this._05_PRIHLASKY_POHLEDAVKY);
            this._05.Location = new Point(4, 27);
            this._05.Name = "_05";
            this._05.Size = new Size(846, 306);
            this._05.TabIndex = 4;
            this._05.Text = "Přihlášky pohledávky";
            this._05.UseVisualStyleBackColor = true;
            // 
            // _05_PRIHLASKY_POHLEDAVKY
            // 
            this._05_PRIHLASKY_POHLEDAVKY.AllowUserToAddRows = false;
            this._05_PRIHLASKY_POHLEDAVKY.AllowUserToDeleteRows = false;
            this._05_PRIHLASKY_POHLEDAVKY.AllowUserToResizeRows = false;
            this._05_PRIHLASKY_POHLEDAVKY.BackgroundColor = Color.White;
            this._05_PRIHLASKY_POHLEDAVKY.BorderStyle = BorderStyle.None;
            this._05_PRIHLASKY_POHLEDAVKY.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle29.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle29.BackColor = SystemColors.Control;
            dataGridViewCellStyle29.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle29.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle29.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle29.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle29.WrapMode = DataGridViewTriState.True;
            this._05_PRIHLASKY_POHLEDAVKY.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle29;
            this._05_PRIHLASKY_POHLEDAVKY.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._05_PRIHLASKY_POHLEDAVKY.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn13,
            this.dataGridViewTextBoxColumn14,
            this.dataGridViewTextBoxColumn16,
            this.TypeIcon5,
            this.dataGridViewLinkColumn4});
            dataGridViewCellStyle30.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle30.BackColor = Color.White;
            dataGridViewCellStyle30.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle30.ForeColor = Color.Black;
            dataGridViewCellStyle30.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle30.SelectionForeColor = Color.Black;
            dataGridViewCellStyle30.WrapMode = DataGridViewTriState.False;
            this._05_PRIHLASKY_POHLEDAVKY.DefaultCellStyle = dataGridViewCellStyle30;
            this._05_PRIHLASKY_POHLEDAVKY.Dock = DockStyle.Fill;
            this._05_PRIHLASKY_POHLEDAVKY.GridColor = SystemColors.GradientActiveCaption;
            this._05_PRIHLASKY_POHLEDAVKY.Location = new Point(0, 0);
            this._05_PRIHLASKY_POHLEDAVKY.Name = "_05_PRIHLASKY_POHLEDAVKY";
            this._05_PRIHLASKY_POHLEDAVKY.ReadOnly = true;
            dataGridViewCellStyle31.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle31.BackColor = SystemColors.Control;
            dataGridViewCellStyle31.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle31.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle31.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle31.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle31.WrapMode = DataGridViewTriState.True;
            this._05_PRIHLASKY_POHLEDAVKY.RowHeadersDefaultCellStyle = dataGridViewCellStyle31;
            this._05_PRIHLASKY_POHLEDAVKY.RowHeadersVisible = false;
            dataGridViewCellStyle32.Font = new Font("Arial", 9.75F);
            this._05_PRIHLASKY_POHLEDAVKY.RowsDefaultCellStyle = dataGridViewCellStyle32;
            this._05_PRIHLASKY_POHLEDAVKY.RowTemplate.Height = 36;
            this._05_PRIHLASKY_POHLEDAVKY.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._05_PRIHLASKY_POHLEDAVKY.Size = new Size(846, 306);
            this._05_PRIHLASKY_POHLEDAVKY.TabIndex = 1;
            this._05_PRIHLASKY_POHLEDAVKY.CellContentClick += new DataGridViewCellEventHandler(this._05_PRIHLASKY_POHLEDAVKY_CellContentClick);
            // 
            // dataGridViewTextBoxColumn13
            // 
            dataGridViewCellStyle33.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle33.Format = "N0";
            dataGridViewCellStyle33.NullValue = null;
            this.dataGridViewTextBoxColumn13.DefaultCellStyle = dataGridViewCellStyle33;
            this.dataGridViewTextBoxColumn13.HeaderText = "";
            this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            this.dataGridViewTextBoxColumn13.ReadOnly = true;
            this.dataGridViewTextBoxColumn13.ToolTipText = "Pořadí v oddílu";
            this.dataGridViewTextBoxColumn13.Width = 50;
            // 
            // dataGridViewTextBoxColumn14
            // 
            dataGridViewCellStyle34.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle34.Format = "g";
            dataGridViewCellStyle34.NullValue = null;
            dataGridViewCellStyle34.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle34.SelectionForeColor = Color.Black;
            this.dataGridViewTextBoxColumn14.DefaultCellStyle = dataGridViewCellStyle34;
            this.dataGridViewTextBoxColumn14.HeaderText = "Datum";
            this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            this.dataGridViewTextBoxColumn14.ReadOnly = true;
            this.dataGridViewTextBoxColumn14.ToolTipText = "Datum zveřejnění události";
            this.dataGridViewTextBoxColumn14.Width = 120;
            // 
            // dataGridViewTextBoxColumn16
            // 
            dataGridViewCellStyle35.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn16.DefaultCellStyle = dataGridViewCellStyle35;
            this.dataGridViewTextBoxColumn16.HeaderText = "Popis události";
            this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            this.dataGridViewTextBoxColumn16.ReadOnly = true;
            this.dataGridViewTextBoxColumn16.ToolTipText = "Popis události";
            this.dataGridViewTextBoxColumn16.Width = 370;
            // 
            // TypeIcon5
            // 
            this.TypeIcon5.HeaderText = "";
            this.TypeIcon5.Image = Properties.Resources.blank;
            this.TypeIcon5.Name = "TypeIcon5";
            this.TypeIcon5.ReadOnly = true;
            this.TypeIcon5.ToolTipText = "Tento sloupec určuje,\nzda se jedná o\nvedlejší dokument,\nnabytí právní moci.";
            this.TypeIcon5.Width = 30;
            // 
            // dataGridViewLinkColumn4
            // 
            this.dataGridViewLinkColumn4.HeaderText = "PDF dokument";
            this.dataGridViewLinkColumn4.Name = "dataGridViewLinkColumn4";
            this.dataGridViewLinkColumn4.ReadOnly = true;
            this.dataGridViewLinkColumn4.ToolTipText = "Odkaz na PDF dokument události";
            this.dataGridViewLinkColumn4.Width = 250;
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.White;
            this.panel5.Controls.Add(this.dataGridView1);
            this.panel5.Controls.Add(this.label8);
            this.panel5.Location = new Point(491, 16);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(378, 138);
            this.panel5.TabIndex = 10;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.White;
            this.dataGridView1.BorderStyle = BorderStyle.None;
            this.dataGridView1.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle36.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle36.BackColor = SystemColors.Control;
            dataGridViewCellStyle36.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle36.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle36.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle36.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle36.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle36;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.D,
            this.STAV});
            dataGridViewCellStyle37.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle37.BackColor = Color.White;
            dataGridViewCellStyle37.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle37.ForeColor = Color.Black;
            dataGridViewCellStyle37.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle37.SelectionForeColor = Color.Black;
            dataGridViewCellStyle37.WrapMode = DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle37;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.GridColor = Color.White;
            this.dataGridView1.Location = new Point(0, 30);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            dataGridViewCellStyle38.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle38.BackColor = SystemColors.Control;
            dataGridViewCellStyle38.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle38.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle38.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle38.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle38.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle38;
            this.dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle39.Font = new Font("Calibri", 10.25F);
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle39;
            this.dataGridView1.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            this.dataGridView1.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            this.dataGridView1.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.White;
            this.dataGridView1.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new Size(378, 108);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // D
            // 
            dataGridViewCellStyle40.BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle40.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle40.ForeColor = Color.Black;
            dataGridViewCellStyle40.Padding = new Padding(5, 0, 0, 0);
            dataGridViewCellStyle40.SelectionBackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle40.SelectionForeColor = Color.Black;
            this.D.DefaultCellStyle = dataGridViewCellStyle40;
            this.D.HeaderText = "DATUM";
            this.D.Name = "D";
            this.D.ReadOnly = true;
            this.D.Width = 90;
            // 
            // STAV
            // 
            dataGridViewCellStyle41.BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle41.Font = new Font("Calibri", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle41.ForeColor = Color.Black;
            dataGridViewCellStyle41.SelectionBackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle41.SelectionForeColor = Color.Black;
            this.STAV.DefaultCellStyle = dataGridViewCellStyle41;
            this.STAV.HeaderText = "STAV";
            this.STAV.Name = "STAV";
            this.STAV.ReadOnly = true;
            this.STAV.Width = 258;
            // 
            // label8
            // 
            this.label8.BackColor = Color.White;
            this.label8.Dock = DockStyle.Top;
            this.label8.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label8.Location = new Point(0, 0);
            this.label8.Name = "label8";
            this.label8.Size = new Size(378, 30);
            this.label8.TabIndex = 0;
            this.label8.Text = "Historie stavů insolvenčního řízení:";
            this.label8.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel4
            // 
            this.panel4.BackgroundImage = Properties.Resources.MIR_background;
            this.panel4.BackgroundImageLayout = ImageLayout.Stretch;
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Location = new Point(0, 0);
            this.panel4.Margin = new Padding(3, 4, 3, 4);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(884, 38);
            this.panel4.TabIndex = 7;
            // 
            // panel6
            // 
            this.panel6.BackColor = Color.Black;
            this.panel6.Dock = DockStyle.Bottom;
            this.panel6.Location = new Point(0, 37);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(884, 1);
            this.panel6.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label1.ForeColor = Color.Black;
            this.label1.Location = new Point(19, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(215, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = "Detail nalezeného subjektu";
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.panel9);
            this.panel7.Controls.Add(this.panel2);
            this.panel7.Controls.Add(this.panel5);
            this.panel7.Controls.Add(this.panel1);
            this.panel7.Dock = DockStyle.Top;
            this.panel7.Location = new Point(0, 38);
            this.panel7.Name = "panel7";
            this.panel7.Size = new Size(884, 242);
            this.panel7.TabIndex = 11;
            // 
            // panel9
            // 
            this.panel9.BackColor = Color.White;
            this.panel9.Controls.Add(this.dataGridView2);
            this.panel9.Controls.Add(this.label9);
            this.panel9.Location = new Point(488, 157);
            this.panel9.Name = "panel9";
            this.panel9.Size = new Size(378, 70);
            this.panel9.TabIndex = 11;
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AllowUserToResizeColumns = false;
            this.dataGridView2.AllowUserToResizeRows = false;
            this.dataGridView2.BackgroundColor = Color.White;
            this.dataGridView2.BorderStyle = BorderStyle.None;
            this.dataGridView2.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle42.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle42.BackColor = SystemColors.Control;
            dataGridViewCellStyle42.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle42.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle42.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle42.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle42.WrapMode = DataGridViewTriState.True;
            this.dataGridView2.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle42;
            this.dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.ColumnHeadersVisible = false;
            this.dataGridView2.Columns.AddRange(new DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn3});
            dataGridViewCellStyle43.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle43.BackColor = Color.White;
            dataGridViewCellStyle43.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle43.ForeColor = Color.Black;
            dataGridViewCellStyle43.SelectionBackColor = SystemColors.GradientActiveCaption;
            dataGridViewCellStyle43.SelectionForeColor = Color.Black;
            dataGridViewCellStyle43.WrapMode = DataGridViewTriState.False;
            this.dataGridView2.DefaultCellStyle = dataGridViewCellStyle43;
            this.dataGridView2.Dock = DockStyle.Fill;
            this.dataGridView2.GridColor = Color.White;
            this.dataGridView2.Location = new Point(0, 30);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.ReadOnly = true;
            dataGridViewCellStyle44.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle44.BackColor = SystemColors.Control;
            dataGridViewCellStyle44.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            dataGridViewCellStyle44.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle44.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle44.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle44.WrapMode = DataGridViewTriState.True;
            this.dataGridView2.RowHeadersDefaultCellStyle = dataGridViewCellStyle44;
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            this.dataGridView2.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            this.dataGridView2.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.White;
            this.dataGridView2.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.dataGridView2.RowTemplate.Height = 24;
            this.dataGridView2.Size = new Size(378, 40);
            this.dataGridView2.TabIndex = 2;
            // 
            // dataGridViewTextBoxColumn3
            // 
            dataGridViewCellStyle45.BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle45.ForeColor = Color.Black;
            dataGridViewCellStyle45.Padding = new Padding(5, 0, 0, 0);
            dataGridViewCellStyle45.SelectionBackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(242)))), ((int)(((byte)(221)))));
            dataGridViewCellStyle45.SelectionForeColor = Color.Black;
            this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle45;
            this.dataGridViewTextBoxColumn3.HeaderText = "Seznam (Skupina)";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 360;
            // 
            // label9
            // 
            this.label9.BackColor = Color.White;
            this.label9.Dock = DockStyle.Top;
            this.label9.Font = new Font("Calibri", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.label9.Location = new Point(0, 0);
            this.label9.Name = "label9";
            this.label9.Size = new Size(378, 30);
            this.label9.TabIndex = 0;
            this.label9.Text = "Seznam (Skupina):";
            this.label9.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.panel3);
            this.panel8.Dock = DockStyle.Fill;
            this.panel8.Location = new Point(0, 280);
            this.panel8.Name = "panel8";
            this.panel8.Size = new Size(884, 382);
            this.panel8.TabIndex = 12;
            // 
            // dataGridViewTextBoxColumn7
            // 
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            // 
            // FoundSpisZn
            // 
            this.AutoScaleDimensions = new SizeF(7F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(884, 662);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.panel4);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Icon = Properties.Resources.monitoring;
            this.KeyPreview = true;
            this.Margin = new Padding(3, 4, 3, 4);
            this.MinimumSize = new Size(900, 700);
            this.Name = "FoundSpisZn";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Detail nalezeného subjektu";
            this.FormClosing += new FormClosingEventHandler(this.FoundSpisZn_FormClosing);
            this.Load += new EventHandler(this.FoundSpisZn_Load);
            this.LocationChanged += new EventHandler(this.FoundSpisZn_LocationChanged);
            this.SizeChanged += new EventHandler(this.FoundSpisZn_SizeChanged);
            this.KeyDown += new KeyEventHandler(this.FoundSpisZn_KeyDown);
            this.Resize += new EventHandler(this.FoundSpisZn_Resize);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.HISTORYIR.ResumeLayout(false);
            this._01.ResumeLayout(false);
            ((ISupportInitialize)(this._01_RIZENI_PRED_UPADKEM)).EndInit();
            this._02.ResumeLayout(false);
            ((ISupportInitialize)(this._02_RIZENI_PO_UPADKU)).EndInit();
            this._03.ResumeLayout(false);
            ((ISupportInitialize)(this._03_INCIDENCNI_SPORY)).EndInit();
            this._04.ResumeLayout(false);
            ((ISupportInitialize)(this._04_OSTATNI)).EndInit();
            this._05.ResumeLayout(false);
            ((ISupportInitialize)(this._05_PRIHLASKY_POHLEDAVKY)).EndInit();
            this.panel5.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel7.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView2)).EndInit();
            this.panel8.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Header panel; its label1 is overwritten with the subject name when a subject row is
        /// found.
        /// </summary>
        private Panel panel4;
        private Panel panel6;
        private Label label1;
        private Panel panel1;
        private Panel panel2;
        /// <summary>
        /// Holds the file mark; the link handler splits it into case number and year.
        /// </summary>
        private LinkLabel _01_SPISOVA_ZNACKA;
        private Label label2;
        private Label _05_ADRESA;
        /// <summary>
        /// Holds the IC or RC chosen by ShowSpisZnFce; the link handler decides from it which
        /// search parameter to fill.
        /// </summary>
        private LinkLabel _04_IC;
        private Label _03_NAZEV_SUBJEKTU;
        private Label label6;
        private Label label5;
        private Label label4;
        /// <summary>
        /// Shows the description of the latest state from the subject query.
        /// </summary>
        private Label _02_STAV;
        private Label label7;
        private Label label3;
        /// <summary>
        /// The panel whose size Resize adjusts in both directions from Panel3Width and
        /// Panel3Height.
        /// </summary>
        private Panel panel3;
        /// <summary>
        /// Tab order matches the five sections A, B, C, D and P; tab index 1 is selected when
        /// section B has rows.
        /// </summary>
        private TabControl HISTORYIR;
        private TabPage _01;
        private TabPage _03;
        private TabPage _04;
        private TabPage _05;
        private DataGridView _03_INCIDENCNI_SPORY;
        private DataGridView _04_OSTATNI;
        private DataGridView _05_PRIHLASKY_POHLEDAVKY;
        private TabPage _02;
        private DataGridView _02_RIZENI_PO_UPADKU;
        /// <summary>
        /// The panel whose width Resize adjusts; it holds the state-history grid.
        /// </summary>
        private Panel panel5;
        /// <summary>
        /// State-history grid with two columns: the formatted date and the state text.
        /// </summary>
        private DataGridView dataGridView1;
        private Label label8;
        private DataGridViewTextBoxColumn D;
        private DataGridViewTextBoxColumn STAV;
        /// <summary>
        /// Section A grid; column 0 holds int values so the sort after filling is numeric.
        /// </summary>
        private DataGridView _01_RIZENI_PRED_UPADKEM;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewImageColumn TypeIcon2;
        private DataGridViewLinkColumn dataGridViewLinkColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewImageColumn TypeIcon3;
        private DataGridViewLinkColumn dataGridViewLinkColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private DataGridViewImageColumn TypeIcon4;
        private DataGridViewLinkColumn dataGridViewLinkColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn13;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn14;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn16;
        private DataGridViewImageColumn TypeIcon5;
        private DataGridViewLinkColumn dataGridViewLinkColumn4;
        private Panel panel7;
        private Panel panel8;
        private DataGridViewTextBoxColumn PORADI;
        private DataGridViewTextBoxColumn CAS;
        private DataGridViewTextBoxColumn POPIS;
        private DataGridViewImageColumn TypeIcon;
        private DataGridViewLinkColumn PDF;
        /// <summary>
        /// Created hidden by the designer; ShowSpisZnFce never writes to it.
        /// </summary>
        private Label _06_SKUPINA;
        private Label label10;
        private Panel panel9;
        /// <summary>
        /// One-column list of the tracking users and groups, filled from the group query.
        /// </summary>
        private DataGridView dataGridView2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private Label label9;
    }
}
