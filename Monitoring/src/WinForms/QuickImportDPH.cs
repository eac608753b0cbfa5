/*
 * Imports the VAT numbers (DIČ) from one column of a CSV or Excel file into a chosen VAT group,
 * for a quick batch check. The constructor loads the groups and builds the options. The OK handler
 * calls Import and closes the dialog only if the import did not throw. Import tags every imported
 * row with a new Hash and records GroupID, so the caller can read both fields afterwards to run
 * the check on just this batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Rychlé prověření plátců DPH ze souboru CSV nebo Excel: DIČ ze zvoleného sloupce se importují
    /// do skupiny s hashem tohoto importu (Hash); aktualizace DPH pak prověří jen je.
    /// </summary>
    public class QuickImportDPH : MonitoringDialog
    {
        public string FN_NAME = "";
        public string Hash = "";
        public int GroupID = 0;
        public CheckBox CHECK_ADIS_HTML;
        public ComboBox Group;
        public NumericUpDown DicColumn;
        public CheckBox FirstRowIsHeader;
        private readonly string filePath;
        /// <summary>
        /// Group IDs in the same order as the names in Group.Items, so a selected index maps
        /// straight to its ID.
        /// </summary>
        private readonly List<int> groupIds = new List<int>();

        public QuickImportDPH(string filePath) : base("Rychlé prověření plátců DPH", 560, 230)
        {
            this.filePath = filePath;
            FN_NAME = Path.GetFileName(filePath);
            Controls.Add(new Label { Text = "Soubor: " + FN_NAME, Location = new Point(16, 12), AutoSize = true });
            Group = AddField("Skupina:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 40);
            foreach (DataRow row in Query(MonitoringDatabase.SledovaneSubjektyDPH, "SELECT ID, NAZEV FROM SkupinyDPH ORDER BY ID").Rows)
            {
                groupIds.Add(Convert.ToInt32(row["ID"]));
                Group.Items.Add(row["NAZEV"].ToString());
            }
            // With no groups defined, nothing is selected and the OK handler returns without
            // importing.
            if (Group.Items.Count > 0) Group.SelectedIndex = 0;
            DicColumn = AddField("Sloupec s DIČ:", new NumericUpDown { Minimum = 1, Maximum = 100, Value = 1 }, 74);
            FirstRowIsHeader = AddField("První řádek je záhlaví:", new CheckBox(), 106);
            CHECK_ADIS_HTML = AddField("Prověřit také na webu ADIS:", new CheckBox(), 136);
            // OK does not close the dialog by itself. The handler sets DialogResult only after a
            // successful import, so a failure leaves the dialog open with an error message.
            OK.DialogResult = DialogResult.None;
            OK.Click += (s, e) =>
            {
                if (Group.SelectedIndex < 0) return;
                try
                {
                    Import();
                    DialogResult = DialogResult.OK;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Soubor se nepodařilo importovat.\n" + ex.Message, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
        }

        /// <summary>
        /// Imports the VAT numbers of the file into the chosen group with a new hash, within the
        /// licence's identifier limit.
        /// </summary>
        public void Import()
        {
            GroupID = groupIds[Group.SelectedIndex];
            // A new 32-hex-digit value with no hyphens for each import, which marks this batch
            // apart from earlier ones.
            Hash = Guid.NewGuid().ToString("N");
            ImportOfSubjectsDPH import = new ImportOfSubjectsDPH();
            DataTable rows;
            // The extension is compared in lower case, so ".CSV" also counts. Any extension other
            // than .csv goes to the Excel branch.
            if (Path.GetExtension(filePath).ToLower() == ".csv")
            {
                import.FileType = FileTypeEnumDPH.CSV;
                import.Csv.CsvSettings.Path = filePath;
                import.Csv.CsvSettings.UseSplitter = true;
                import.Csv.CsvSettings.Splitter = ';';
                import.Csv.CsvSettings.IsFirstRowColumnName = FirstRowIsHeader.Checked;
                import.Csv.Column_6_DIC = (int)DicColumn.Value - 1;
                import.Csv.ReloadFile(0);
                rows = import.Csv.GetDataTable();
            }
            else
            {
                // Only ".xls" gives XLS; every other extension, unknown ones included, is read as
                // XLSX.
                FileTypeEnum type = Path.GetExtension(filePath).ToLower() == ".xls" ? FileTypeEnum.XLS : FileTypeEnum.XLSX;
                import.FileType = type == FileTypeEnum.XLS ? FileTypeEnumDPH.XLS : FileTypeEnumDPH.XLSX;
                import.Xls.XlsSettings.Path = filePath;
                import.Xls.XlsSettings.SheetPage = 0;
                import.Xls.XlsSettings.IsFirstRowColumnName = FirstRowIsHeader.Checked;
                import.Xls.Column_6_DIC = (int)DicColumn.Value - 1;
                import.Xls.ReloadFile(0, type);
                rows = import.Xls.GetDataTable();
            }
            List<string> notes = new List<string>();
            // One empty note for each column in Poznamky.notes.MNP.
            foreach (Col column in Poznamky.notes.MNP) notes.Add("");
            foreach (DataRow row in rows.Rows)
            {
                // The limit is checked against the rows the adapter already holds before each row
                // is added. With a limit of 100 and 100 rows held, every further row is passed
                // with false. Spaces are stripped from the DIČ, so "CZ 123 456" becomes
                // "CZ123456".
                bool withinLimit = import.ImportAdapter.DT.Rows.Count < Licences.MDPHMaximumIdentifiers;
                import.ImportAdapter.AddOrUpdate("", row["DIC"].ToString().Replace(" ", ""), "", "", "", "", GroupID.ToString(), "", "", "", "", withinLimit, Hash, notes);
            }
            import.ImportAdapter.Update();
        }
    }
}
