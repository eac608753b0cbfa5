/*
 * Rebuilds the subject and bank-account grids of the MonitoredSubjects form from in-memory
 * DataTables and normalises what users type into them. UpdateTableOfSubjectsFilter turns a user, a
 * group and, for the IR module, a search text into a DataTable.Select expression. It then copies
 * the matching rows into that module's grid in positional column order. UpdateTableOfUcty does the
 * same for the accounts of one subject. The two CellEndEdit handlers run after a cell edit: they
 * pass identifier and account fields through BusinessLogic or CommonDPH validators, give new rows
 * an ID from a counter field, and set the row state to ADDED or change it from UNCHANGED to
 * EDITED. The subject fill takes the module as a parameter, while the other methods read
 * Module.CurrentModule.
 */
using Common;
using Communication;
using MdbDatabase;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    public partial class MonitoredSubjects : Form
    {
        /// <summary>
        /// Stores User and Group in the MIR filter fields and calls UpdateAllSubjectsInMemory
        /// before anything is read, so the Select calls below run against refreshed tables. Only
        /// the IR, DPH, ZP and DASHBOARD module types pick a grid and groups table, and grid must
        /// be set by one of them before Rows.Clear.
        /// </summary>
        public void UpdateTableOfSubjectsFilter(string User, string Group, Module.ModuleType typeOfModule, string filterValue)
        {
            MIRFilterCurrentUser = User;
            MIRFilterCurrentGroup = Group;

            UpdateAllSubjectsInMemory();

            DataGridView grid = null;
            DataTable groups = null;

            string filter = "";

            if (typeOfModule == Module.ModuleType.IR)
            {
                grid = monitoredSubjectMIR1.dataGridView1;
                groups = Groups;

                // pokud je zadan filtr
                if (filterValue.Length > 0)
                {
                    // Doubles single quotes so the text can sit inside a quoted literal of the
                    // Select expression, e.g. O'Neil becomes O''Neil.
                    filterValue = filterValue.Replace("\'", "\'\'");
                    // Wraps each *, %, [ and ] in brackets so LIKE matches them literally instead
                    // of as wildcards, e.g. 50% becomes 50[%]. Quote doubling adds no brackets, so
                    // the two steps do not interfere.
                    filterValue = Regex.Replace(filterValue, @"[\*%\[\]]", "[$0]");

                    Common.StringBuilder sb = new Common.StringBuilder(" OR ");
                    // Only string columns of TableOfSubjectsMIR get a clause such as NAZEV LIKE
                    // '%text%'. The clauses go to a builder created with " OR ", so a row matches
                    // when any text column contains the search text.
                    foreach (DataColumn column in TableOfSubjectsMIR.Columns)
                    {
                        if (column.DataType != typeof(string)) continue;
                        sb.AddString(column.ColumnName + " LIKE '%" + filterValue + "%'");
                    }

                    // The parentheses keep the OR chain together when it is later joined to the
                    // group filter with AND, which binds tighter than OR. With no string columns
                    // nothing is added and filter stays empty.
                    if (sb.BuildString().Length > 0) filter = "(" + sb.BuildString() + ")";
                }
            }
            else if (typeOfModule == Module.ModuleType.DPH)
            {
                // DPH, ZP and DASHBOARD get no text filter, so filterValue has no effect for them.
                grid = monitoredSubjectDPH1.dataGridView1;
                groups = GroupsDPH;
            }
            else if (typeOfModule == Module.ModuleType.ZP)
            {
                grid = monitoredSubjectZP1.dataGridView1;
                groups = GroupsZP;
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD)
            {
                grid = monitoredSubjectCentral1.dataGridView1;
                groups = GroupsCentral;
            }

            // Existing grid rows are dropped, and the grid is refilled only from the selected
            // table rows.
            grid.Rows.Clear();

            string filterSkupina = "";

            // An explicit group limits the rows to that one SKUPINA value, with its quotes
            // doubled.
            if (Group.Length > 0)
            {
                filterSkupina = "SKUPINA = '" + Group.Replace("\'", "\'\'")
                    + "'";
            }

            // With no group chosen and the account system on, a non-empty User limits rows to the
            // IDs in the groups table. For example, IDs 3 and 7 give SKUPINA = '3' OR SKUPINA =
            // '7'. With an empty User, or with the account system off, filterSkupina stays empty
            // and no group limit applies.
            if (Group.Length == 0 && AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
            {
                if (User.Length > 0)
                {
                    foreach (DataRow row in groups.Rows)
                    {
                        if (filterSkupina.Length > 0)
                            filterSkupina += " OR SKUPINA = '" + row["ID"]?.ToString() + "'";
                        else
                            filterSkupina += "SKUPINA = '" + row["ID"]?.ToString() + "'";
                    }
                    // 0 = 1 is always false, so an empty groups table shows no rows. An empty
                    // filter would instead show every row.
                    if (filterSkupina.Length == 0) filterSkupina = "0 = 1";
                }
            }

            // Example: group 5 and search text ab give (SKUPINA = '5') AND (IC LIKE '%ab%' OR
            // NAZEV LIKE '%ab%').
            if (filter.Length > 0)
            {
                if (filterSkupina.Length > 0)
                    filterSkupina = "(" + filterSkupina + ") AND " + filter;
                else
                    filterSkupina = filter;
            }

            DataRow[] selectedRows = null;
            System.Collections.Generic.List<Col> notes = null;

            if (typeOfModule == Module.ModuleType.IR)
            {
                // DataTable.Select with an empty expression returns every row of the table.
                selectedRows = TableOfSubjectsMIR.Select(filterSkupina);
                // notes lists extra note columns that are appended after the fixed values.
                // DASHBOARD has none, so notes stays null for it.
                notes = Poznamky.notes.MIR;
            }
            else if (typeOfModule == Module.ModuleType.DPH)
            {
                selectedRows = TableOfSubjectsDPH.Select(filterSkupina);
                notes = Poznamky.notes.MNP;
            }
            else if (typeOfModule == Module.ModuleType.ZP)
            {
                selectedRows = TableOfSubjectsZP.Select(filterSkupina);
                notes = Poznamky.notes.MZP;
            }
            else if (typeOfModule == Module.ModuleType.DASHBOARD)
            {
                selectedRows = TableOfSubjectsCentral.Select(filterSkupina);
            }

            System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
            foreach (DataRow dataRow in selectedRows)
            {
                // Blank group and list names are replaced by a placeholder text. The value is
                // written into the DataRow itself, so the in-memory table keeps the placeholder
                // after this call.
                if (dataRow["SKUPINASTR"] == DBNull.Value || dataRow["SKUPINASTR"] == null || dataRow["SKUPINASTR"].ToString().Length == 0)
                {
                    dataRow["SKUPINASTR"] = "<není zadáno>";
                }

                if (dataRow["SEZNAMSTR"] == DBNull.Value || dataRow["SEZNAMSTR"] == null || dataRow["SEZNAMSTR"].ToString().Length == 0)
                {
                    dataRow["SEZNAMSTR"] = "<není zadáno>";
                }

                // Rows.Add matches values to grid columns by position, so each list must follow
                // that module grid's column order. IR in FullDataExtended adds RC, JMENO, PRIJMENI
                // and DATUMNAROZENI, and DPH and DASHBOARD insert DIC after IC.
                if (typeOfModule == Module.ModuleType.IR)
                {
                    if (AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                    {
                        list = new System.Collections.Generic.List<object>(new object[] {
                        Convert.ToInt32(dataRow["ID"]),
                        dataRow["IC"].ToString(),
                        dataRow["NAZEV"].ToString(),
                        dataRow["ADRESA"].ToString(),
                        dataRow["USERSYS"].ToString(),
                        dataRow["POZNAMKA"].ToString(),
                        dataRow["STATE"].ToString(),
                        dataRow["SEZNAM"].ToString(),
                        dataRow["SEZNAMSTR"].ToString(),
                        dataRow["SKUPINA"].ToString(),
                        dataRow["SKUPINASTR"].ToString(),
                        dataRow["RC"].ToString(),
                        dataRow["JMENO"].ToString(),
                        dataRow["PRIJMENI"].ToString(),
                        dataRow["DATUMNAROZENI"].ToString()
                        });
                    }
                    else
                    {
                        list = new System.Collections.Generic.List<object>(new object[] {
                        Convert.ToInt32(dataRow["ID"]),
                        dataRow["IC"].ToString(),
                        dataRow["NAZEV"].ToString(),
                        dataRow["ADRESA"].ToString(),
                        dataRow["USERSYS"].ToString(),
                        dataRow["POZNAMKA"].ToString(),
                        dataRow["STATE"].ToString(),
                        dataRow["SEZNAM"].ToString(),
                        dataRow["SEZNAMSTR"].ToString(),
                        dataRow["SKUPINA"].ToString(),
                        dataRow["SKUPINASTR"].ToString()
                        });
                    }
                }
                else if (typeOfModule == Module.ModuleType.DPH)
                {
                    list = new System.Collections.Generic.List<object>(new object[] {
                        Convert.ToInt32(dataRow["ID"]),
                        dataRow["IC"].ToString(),
                        dataRow["DIC"].ToString(),
                        dataRow["NAZEV"].ToString(),
                        dataRow["ADRESA"].ToString(),
                        dataRow["USERSYS"].ToString(),
                        dataRow["POZNAMKA"].ToString(),
                        dataRow["STATE"].ToString(),
                        dataRow["SEZNAM"].ToString(),
                        dataRow["SEZNAMSTR"].ToString(),
                        dataRow["SKUPINA"].ToString(),
                        dataRow["SKUPINASTR"].ToString()
                        });
                }
                else if (typeOfModule == Module.ModuleType.ZP)
                {
                    list = new System.Collections.Generic.List<object>(new object[] {
                        Convert.ToInt32(dataRow["ID"]),
                        dataRow["IC"].ToString(),
                        dataRow["NAZEV"].ToString(),
                        dataRow["ADRESA"].ToString(),
                        dataRow["USERSYS"].ToString(),
                        dataRow["POZNAMKA"].ToString(),
                        dataRow["STATE"].ToString(),
                        dataRow["SEZNAM"].ToString(),
                        dataRow["SEZNAMSTR"].ToString(),
                        dataRow["SKUPINA"].ToString(),
                        dataRow["SKUPINASTR"].ToString()
                        });
                }
                else if (typeOfModule == Module.ModuleType.DASHBOARD)
                {
                    list = new System.Collections.Generic.List<object>(new object[] {
                        Convert.ToInt32(dataRow["ID"]),
                        dataRow["IC"].ToString(),
                        dataRow["DIC"].ToString(),
                        dataRow["NAZEV"].ToString(),
                        dataRow["ADRESA"].ToString(),
                        dataRow["USERSYS"].ToString(),
                        dataRow["POZNAMKA"].ToString(),
                        dataRow["STATE"].ToString(),
                        dataRow["SEZNAM"].ToString(),
                        dataRow["SEZNAMSTR"].ToString(),
                        dataRow["SKUPINA"].ToString(),
                        dataRow["SKUPINASTR"].ToString()
                        });
                }

                // Note values follow the fixed values in the order of the notes list. Each is read
                // from the row column named by that Col's NAME.
                if (notes != null)
                {
                    foreach (Col k in notes)
                    {
                        list.Add(dataRow[k.NAME]);
                    }
                }

                grid.Rows.Add(list.ToArray());
            }

            // Sorting after the fill puts rows in NAZEV order whatever the table order was.
            // CountResults then runs for the same module.
            grid.Sort(grid.Columns["NAZEV"], System.ComponentModel.ListSortDirection.Ascending);
            CountResults(typeOfModule);
        }

        /// <summary>
        /// Refills the account grid of the DPH or DASHBOARD module, chosen by Module.CurrentModule,
        /// with accounts whose ID_SUBJEKTU equals ID. An empty ID gives an empty filter and so
        /// lists every account in the table. Other modules leave grid unset.
        /// </summary>
        public void UpdateTableOfUcty(string ID)
        {
            DataGridView grid = null;
            if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                grid = monitoredSubjectDPH1.dataGridView2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                grid = monitoredSubjectCentral1.dataGridView2;
            }

            grid.Rows.Clear();

            string filter = "";

            if (ID.Length > 0)
            {
                filter = "ID_SUBJEKTU = '" + ID.Replace("\'", "\'\'")
                    + "'";
            }

            DataRow[] selectedRows = null;
            if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                selectedRows = TableOfSubjectsDPHUcty.Select(filter);
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                selectedRows = TableOfSubjectsCentralUcty.Select(filter);
            }

            foreach (DataRow dataRow in selectedRows)
            {
                // Eight values in positional order: the row ID, the owning subject ID, the full
                // account text, IBAN, prefix, number, bank code and account state.
                grid.Rows.Add(new object[] {
                                Convert.ToInt32(dataRow["ID"]),
                                Convert.ToInt32(dataRow["ID_SUBJEKTU"]),
                                dataRow["UCET"].ToString(),
                                dataRow["IBAN"].ToString(),
                                dataRow["PREDCISLI"].ToString(),
                                dataRow["CISLO"].ToString(),
                                dataRow["KODBANKY"].ToString(),
                                dataRow["STATEUCTY"].ToString()});
            }
        }

        /// <summary>
        /// Runs after a subject cell edit in the current module's main grid. It sets that module's
        /// change flag and shows its panel3 before the new-row check, so a placeholder edit still
        /// raises the flag. Validation and stamping then apply only to real rows.
        /// </summary>
        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row, which has no data cells to check.
            if (e.RowIndex.Equals(-1)) return;

            DataGridView grid = null;

            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                Zmena = true;

                grid = monitoredSubjectMIR1.dataGridView1;
                monitoredSubjectMIR1.panel3.Visible = true;
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                ZmenaDPH = true;

                grid = monitoredSubjectDPH1.dataGridView1;
                monitoredSubjectDPH1.panel3.Visible = true;
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                ZmenaZP = true;

                grid = monitoredSubjectZP1.dataGridView1;
                monitoredSubjectZP1.panel3.Visible = true;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                ZmenaCentral = true;

                grid = monitoredSubjectCentral1.dataGridView1;
                monitoredSubjectCentral1.panel3.Visible = true;
            }

            // The grid's trailing placeholder row is skipped.
            if (!grid.Rows[e.RowIndex].IsNewRow)
            {
                // validace
                if (e.ColumnIndex == grid.Columns["IC"].Index)
                {
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        // The value length decides which check applies. In CompanyData and
                        // FullDataExtended, a 1 to 7 character value goes through ValidateIC and
                        // longer values are left as typed. In FullData, a value longer than 8
                        // characters goes through ValidateRC and a 1 to 7 character value goes
                        // through ValidateIC. Exactly 8 characters is left unchanged.
                        if (AppSettings.AppType == AppSettings.AppTypeEnum.CompanyData
                            || AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                        {
                            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length > 0
                                && grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length < 8)
                            {
                                grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = BusinessLogic.ValidateIC(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                            }
                        }
                        else if (AppSettings.AppType == AppSettings.AppTypeEnum.FullData)
                        {
                            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length > 8)
                            {
                                grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = BusinessLogic.ValidateRC(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                            }
                            else if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length > 0
                                && grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length < 8)
                            {
                                grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = BusinessLogic.ValidateIC(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                            }
                        }
                        else if (AppSettings.AppType == AppSettings.AppTypeEnum.PrivateData)
                        {
                            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length > 0
                                && grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length < 12)
                            {
                                grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = BusinessLogic.ValidateRC(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                            }
                        }
                    }
                }

                // The RC column exists only in the IR FullDataExtended layout, so the lookup by
                // name is guarded by the same condition that adds RC in the fill.
                if (Module.CurrentModule == Module.ModuleType.IR && AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended)
                {
                    if (e.ColumnIndex == grid.Columns["RC"].Index)
                    {
                        if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                        {
                            grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = BusinessLogic.ValidateRC(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                        }
                    }
                }

                // A null ID marks a row typed in by the user, because the fill always writes ID.
                // The module's counter is incremented before use, so if CounterMIR is 40 the new
                // row gets 41.
                if (grid.Rows[e.RowIndex].Cells["ID"].Value == null)
                {
                    if (Module.CurrentModule == Module.ModuleType.IR)
                    {
                        CounterMIR++;
                        grid.Rows[e.RowIndex].Cells["ID"].Value = CounterMIR;
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                    {
                        CounterDPH++;
                        grid.Rows[e.RowIndex].Cells["ID"].Value = CounterDPH;
                    }
                    if (Module.CurrentModule == Module.ModuleType.ZP)
                    {
                        CounterZP++;
                        grid.Rows[e.RowIndex].Cells["ID"].Value = CounterZP;
                    }
                    if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                    {
                        CounterCentral++;
                        grid.Rows[e.RowIndex].Cells["ID"].Value = CounterCentral;
                    }

                    // ADDED is set before the UNCHANGED check below, so a new row is never turned
                    // into EDITED, even on later edits.
                    grid.Rows[e.RowIndex].Cells["STATE"].Value = "ADDED";

                    if (Module.CurrentModule == Module.ModuleType.IR)
                    {
                        // Combo index n maps to groups row n - 1, e.g. selected index 2 takes row
                        // 1. The group ID is read from that row's first column.
                        grid.Rows[e.RowIndex].Cells["SKUPINA"].Value = Groups.Rows[monitoredSubjectMIR1.comboBox1.SelectedIndex - 1].ItemArray[0];
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DPH)
                    {
                        grid.Rows[e.RowIndex].Cells["SKUPINA"].Value = GroupsDPH.Rows[monitoredSubjectDPH1.comboBox1.SelectedIndex - 1].ItemArray[0];
                    }
                    else if (Module.CurrentModule == Module.ModuleType.ZP)
                    {
                        grid.Rows[e.RowIndex].Cells["SKUPINA"].Value = GroupsZP.Rows[monitoredSubjectZP1.comboBox1.SelectedIndex - 1].ItemArray[0];
                    }
                    else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
                    {
                        grid.Rows[e.RowIndex].Cells["SKUPINA"].Value = GroupsCentral.Rows[monitoredSubjectCentral1.comboBox1.SelectedIndex - 1].ItemArray[0];
                    }
                }

                // Only UNCHANGED becomes EDITED, compared without regard to case. ADDED and EDITED
                // are kept. STATE must be non-null here for ToString to work.
                if (grid.Rows[e.RowIndex].Cells["STATE"].Value.ToString().Equals("UNCHANGED", StringComparison.InvariantCultureIgnoreCase))
                {
                    grid.Rows[e.RowIndex].Cells["STATE"].Value = "EDITED";
                }
            }
        }

        /// <summary>
        /// Runs after a cell edit in the account grid of the DPH or DASHBOARD module. A single part
        /// is normalised by its CommonDPH validator. The UCET cell is parsed into the parts, then
        /// rebuilt from them as prefix-number/bank.
        /// </summary>
        private void dataGridView2_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex.Equals(-1)) return;

            DataGridView grid = null;

            if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                grid = monitoredSubjectDPH1.dataGridView2;
            }
            else if (Module.CurrentModule == Module.ModuleType.DASHBOARD)
            {
                grid = monitoredSubjectCentral1.dataGridView2;
            }

            if (!grid.Rows[e.RowIndex].IsNewRow)
            {
                // validace
                if (e.ColumnIndex == grid.Columns["PREDCISLI"].Index)
                {
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = CommonDPH.ValidatePredcisli(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                    }
                }
                if (e.ColumnIndex == grid.Columns["CISLO"].Index)
                {
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = CommonDPH.ValidateCislo(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                    }
                }
                if (e.ColumnIndex == grid.Columns["KODBANKY"].Index)
                {
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = CommonDPH.ValidateKodBanky(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString());
                    }
                }

                if (e.ColumnIndex == grid.Columns["UCET"].Index)
                {
                    if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null)
                    {
                        // Spaces are removed and written back before parsing, so the cell never
                        // keeps the typed spacing.
                        string valuesFull = grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Replace(" ", "");
                        grid.Rows[e.RowIndex].Cells["UCET"].Value = valuesFull;

                        if (CommonDPH.IsIBAN(valuesFull))
                        {
                            grid.Rows[e.RowIndex].Cells["IBAN"].Value = valuesFull;
                            // The substrings take fixed positions: characters 4 to 7 are the bank
                            // code, 8 to 13 the prefix and 14 to 23 the number. Example:
                            // CZ6508000000192000145399 gives bank code 0800, prefix 000019 and
                            // number 2000145399. The IBAN cell keeps the whole string.
                            grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = valuesFull.Substring(8, 6);
                            grid.Rows[e.RowIndex].Cells["CISLO"].Value = valuesFull.Substring(14, 10);
                            grid.Rows[e.RowIndex].Cells["KODBANKY"].Value = valuesFull.Substring(4, 4);

                            // UCET is rewritten only when the number and bank code pass, and an
                            // invalid prefix becomes 000000. The example above ends as
                            // 000019-2000145399/0800. If either check fails, UCET keeps the
                            // space-stripped IBAN and the parts keep their substrings.
                            if (CommonDPH.IsCislo(grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString())
                                && CommonDPH.IsKodBanky(grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString()))
                            {
                                if (CommonDPH.IsPredcisli(grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString()))
                                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString() + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                                else
                                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "000000" + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                            }
                        }
                        else
                        {
                            string valuesTemp = valuesFull;

                            // An account string is split at '-' into the prefix and at '/' into
                            // number and bank code, e.g. 19-2000145399/0800.
                            if (CommonDPH.IsUcet(valuesTemp))
                            {
                                if (valuesTemp.Contains("-"))
                                {
                                    // Without a '-' the PREDCISLI cell keeps its earlier value.
                                    // With a '-', an invalid prefix is cleared.
                                    if (CommonDPH.IsPredcisli(valuesTemp.Substring(0, valuesFull.IndexOf("-"))))
                                        grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = CommonDPH.ValidatePredcisli(valuesTemp.Substring(0, valuesTemp.IndexOf("-")));
                                    else
                                        grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = "";
                                    valuesTemp = valuesTemp.Substring(valuesTemp.IndexOf("-") + 1);
                                }
                                // The number and bank code cells are overwritten only when the
                                // parsed part is valid. Otherwise they keep their previous value
                                // for the check below.
                                if (CommonDPH.IsCislo(valuesTemp.Substring(0, valuesTemp.IndexOf("/"))))
                                    grid.Rows[e.RowIndex].Cells["CISLO"].Value = CommonDPH.ValidateCislo(valuesTemp.Substring(0, valuesTemp.IndexOf("/")));
                                if (CommonDPH.IsKodBanky(valuesTemp.Substring(valuesTemp.IndexOf("/") + 1)))
                                    grid.Rows[e.RowIndex].Cells["KODBANKY"].Value = CommonDPH.ValidateKodBanky(valuesTemp.Substring(valuesTemp.IndexOf("/") + 1));

                                // If the resulting number or bank code is not valid, the whole
                                // account is cleared, UCET included.
                                if (CommonDPH.IsCislo(grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString())
                                    && CommonDPH.IsKodBanky(grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString()))
                                {
                                    if (grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value != null && CommonDPH.IsPredcisli(grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString()))
                                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString() + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                                    else
                                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "000000" + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                                }
                                else
                                {
                                    grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                                    grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = "";
                                    grid.Rows[e.RowIndex].Cells["CISLO"].Value = "";
                                    grid.Rows[e.RowIndex].Cells["KODBANKY"].Value = "";
                                }
                            }
                            else
                            {
                                // Text that is not an account string does not replace the parts.
                                // Each part is revalidated, and UCET is rebuilt from them when
                                // number and bank code pass. If they fail, the parts are cleared
                                // but UCET keeps the space-stripped text as typed.
                                if (grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value != null && CommonDPH.IsPredcisli(grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString()))
                                    grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = CommonDPH.ValidatePredcisli(grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString());
                                else
                                    grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = "";
                                if (grid.Rows[e.RowIndex].Cells["CISLO"].Value != null && CommonDPH.IsCislo(grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString()))
                                    grid.Rows[e.RowIndex].Cells["CISLO"].Value = CommonDPH.ValidateCislo(grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString());
                                if (grid.Rows[e.RowIndex].Cells["KODBANKY"].Value != null && CommonDPH.IsKodBanky(grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString()))
                                    grid.Rows[e.RowIndex].Cells["KODBANKY"].Value = CommonDPH.ValidateKodBanky(grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString());

                                if (grid.Rows[e.RowIndex].Cells["CISLO"].Value != null && CommonDPH.IsCislo(grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString())
                                    && grid.Rows[e.RowIndex].Cells["KODBANKY"].Value != null && CommonDPH.IsKodBanky(grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString()))
                                {
                                    if (grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value != null && CommonDPH.IsPredcisli(grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString()))
                                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value.ToString() + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                                    else
                                        grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "000000" + "-" + grid.Rows[e.RowIndex].Cells["CISLO"].Value.ToString() + "/" + grid.Rows[e.RowIndex].Cells["KODBANKY"].Value.ToString();
                                }
                                else
                                {
                                    grid.Rows[e.RowIndex].Cells["PREDCISLI"].Value = "";
                                    grid.Rows[e.RowIndex].Cells["CISLO"].Value = "";
                                    grid.Rows[e.RowIndex].Cells["KODBANKY"].Value = "";
                                }
                            }
                        }
                    }
                }

                // A null ID_UCTY marks a user-added account. CounterDPHUcty is shared by the DPH
                // and DASHBOARD grids. ID_SUBJEKTU takes ActualRowID, which ties the new account
                // to the subject held there.
                if (grid.Rows[e.RowIndex].Cells["ID_UCTY"].Value == null)
                {
                    CounterDPHUcty++;
                    grid.Rows[e.RowIndex].Cells["ID_UCTY"].Value = CounterDPHUcty;
                    grid.Rows[e.RowIndex].Cells["ID_SUBJEKTU"].Value = ActualRowID;
                    grid.Rows[e.RowIndex].Cells["STATEUCTY"].Value = "ADDED";
                }

                // The state rule matches the subject grid: only UNCHANGED becomes EDITED, and a
                // new ADDED account stays ADDED.
                if (grid.Rows[e.RowIndex].Cells["STATEUCTY"].Value.ToString().Equals("UNCHANGED", StringComparison.InvariantCultureIgnoreCase))
                {
                    grid.Rows[e.RowIndex].Cells["STATEUCTY"].Value = "EDITED";
                }
            }
        }
    }
}
