/*
 * Base for a three-page import wizard. Page 0 collects the file, a one-character separator, the
 * header flag and the target group. The first Next validates these, calls LoadFile to parse the
 * file and fill the mapping, and shows page 1 with MappingStep. The second Next calls the
 * subclass's Import with the selected group's id and shows the four counts on page 2. Subclasses
 * supply Csv and Import and add mapping fields in their constructors; ReadFile, Count and Notes
 * are shared helpers for them. ShowPage keeps the page index, the visible panel and the buttons in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Průvodce importem subjektů ze souboru CSV do skupiny modulu: 1. soubor a skupina,
    /// 2. přiřazení sloupců, 3. výsledek. Čtení a zápis dělá třída ImportOfSubjects* daného modulu.
    /// </summary>
    public abstract class ImportWizardBase : Form
    {
        private readonly Module.ModuleType module;
        /// <summary>
        /// The three pages are panels stacked at the same place; page holds the index of the
        /// visible one.
        /// </summary>
        private readonly Panel[] pages = new Panel[3];
        private int page;
        private readonly TextBox textBoxFile;
        private readonly TextBox textBoxSplitter;
        private readonly CheckBox checkBoxHeader;
        private readonly ComboBox comboBoxGroup;
        private readonly Label labelResult;
        private readonly Button buttonBack;
        private readonly Button buttonNext;
        private DataTable groups;

        protected ImportWizardBase(Module.ModuleType module)
        {
            this.module = module;
            ModuleLists.Dialog(this, "Import subjektů ze souboru", 800, 490);

            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = new Panel { Location = new Point(0, 0), Size = new Size(800, 440), Visible = i == 0 };
                this.Controls.Add(pages[i]);
            }
            Panel first = pages[0];
            first.Controls.Add(new Label { Text = "Soubor CSV se subjekty:", Location = new Point(20, 20), Size = new Size(400, 18) });
            textBoxFile = new TextBox { Location = new Point(20, 42), Size = new Size(480, 24) };
            Button browse = new Button { Text = "Procházet...", Location = new Point(510, 40), Size = new Size(110, 28) };
            browse.Click += (sender, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "CSV Soubor (*.csv)|*.csv|Všechny soubory (*.*)|*.*" })
                    if (dialog.ShowDialog(this) == DialogResult.OK) textBoxFile.Text = dialog.FileName;
            };
            first.Controls.Add(new Label { Text = "Oddělovač sloupců:", Location = new Point(20, 85), Size = new Size(150, 18) });
            // MaxLength keeps the separator to one character. Next also rejects an empty
            // separator, since it reads Text[0].
            textBoxSplitter = new TextBox { Text = ";", Location = new Point(175, 82), Size = new Size(30, 24), MaxLength = 1 };
            checkBoxHeader = new CheckBox { Text = "První řádek obsahuje názvy sloupců", Checked = true, Location = new Point(20, 115), Size = new Size(400, 22) };
            first.Controls.Add(new Label { Text = "Importovat do skupiny:", Location = new Point(20, 155), Size = new Size(150, 18) });
            comboBoxGroup = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(175, 152), Size = new Size(300, 24) };
            first.Controls.AddRange(new Control[] { textBoxFile, browse, textBoxSplitter, checkBoxHeader, comboBoxGroup });

            labelResult = new Label { Location = new Point(20, 20), Size = new Size(600, 200) };
            pages[2].Controls.Add(labelResult);

            // Back starts disabled. ShowPage enables it only on page 1, so the result page cannot
            // return to the mapping.
            buttonBack = new Button { Text = "< Zpět", Location = new Point(452, 450), Size = new Size(105, 30), Enabled = false };
            buttonNext = new Button { Text = "Další >", Location = new Point(562, 450), Size = new Size(105, 30) };
            Button buttonClose = new Button { Text = "Zavřít", DialogResult = DialogResult.Cancel, Location = new Point(682, 450), Size = new Size(105, 30) };
            buttonBack.Click += (sender, e) => ShowPage(page - 1);
            buttonNext.Click += (sender, e) => Next();
            this.Controls.AddRange(new Control[] { buttonBack, buttonNext, buttonClose });
            this.CancelButton = buttonClose;

            // Loaded once. The combo index equals the row index, which Next uses to find the group
            // id.
            groups = ModuleLists.Query(module, "SELECT ID, NAZEV FROM SKUPINY" + ModuleLists.Suffix(module) + " ORDER BY NAZEV");
            foreach (DataRow row in groups.Rows) comboBoxGroup.Items.Add(row["NAZEV"].ToString());
            if (comboBoxGroup.Items.Count > 0) comboBoxGroup.SelectedIndex = 0;
        }

        /// <summary>
        /// A field initializer, so the mapping exists before any subclass constructor body adds
        /// fields to it.
        /// </summary>
        protected readonly ColumnMapping mapping = new ColumnMapping();

        /// <summary>Csv třídy ImportOfSubjects* modulu.</summary>
        protected abstract object Csv { get; }

        /// <summary>Nastaví čtení souboru a načte jeho ukázku (názvy sloupců).</summary>
        protected virtual void LoadFile(string path, char splitter, bool header)
        {
            // Runs on every pass from page 0, so choosing another file and going back reparses it.
            // Reload then resets the mapping choices to the name-based preselection. The column
            // list is read from the Csv's Table dynamically.
            ReadFile(Csv, path, splitter, header);
            mapping.Reload(((dynamic)Csv).Table.Columns);
        }

        /// <summary>Krok s přiřazením sloupců souboru k údajům subjektu.</summary>
        protected virtual Control MappingStep { get { return mapping; } }

        /// <summary>Importuje soubor do skupiny; vrací počty přidaných, aktualizovaných, chybných a odmítnutých (limit licence).</summary>
        protected abstract int[] Import(string group);

        private void ShowPage(int index)
        {
            // Only the page at index is shown. Next stays enabled on pages 0 and 1, and its text
            // changes to announce the import on page 1.
            page = index;
            for (int i = 0; i < pages.Length; i++) pages[i].Visible = i == index;
            buttonBack.Enabled = index == 1;
            buttonNext.Enabled = index < 2;
            buttonNext.Text = index == 1 ? "Importovat" : "Další >";
        }

        private void Next()
        {
            if (page == 0)
            {
                // A missing file, no selected group or an empty separator keeps the wizard on page
                // 0.
                if (!File.Exists(textBoxFile.Text) || comboBoxGroup.SelectedIndex < 0 || textBoxSplitter.Text.Length != 1)
                {
                    MessageBox.Show(this, "Vyberte existující soubor, oddělovač sloupců a skupinu.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                LoadFile(textBoxFile.Text, textBoxSplitter.Text[0], checkBoxHeader.Checked);
                // The mapping control is added to page 1 only the first time, so repeated passes
                // do not add it twice.
                if (!pages[1].Controls.Contains(MappingStep))
                {
                    MappingStep.Location = new Point(7, 5);
                    pages[1].Controls.Add(MappingStep);
                }
                ShowPage(1);
            }
            else
            {
                Cursor = Cursors.WaitCursor;
                // The group id is passed as the text of the selected row's ID.
                int[] counts = Import(groups.Rows[comboBoxGroup.SelectedIndex]["ID"].ToString());
                Cursor = Cursors.Default;
                // The line about licence refusals is appended only when counts[3] is above zero.
                labelResult.Text = string.Format("Import je dokončen.\n\nPřidáno subjektů: {0}\nAktualizováno subjektů: {1}\nŘádků s neplatným identifikátorem: {2}", counts[0], counts[1], counts[2])
                    + (counts[3] > 0 ? string.Format("\nNepřidáno kvůli maximálnímu počtu identifikátorů licence: {0}", counts[3]) : "");
                ShowPage(2);
            }
        }

        /// <summary>Nastaví čtení souboru CSV třídy ImportOfSubjects* (její Csv) a načte jeho ukázku.</summary>
        protected static void ReadFile(dynamic csv, string path, char splitter, bool header)
        {
            // The path, separator mode, separator and header flag are all set on CsvSettings
            // before ReloadFile reads the file.
            csv.CsvSettings.Path = path;
            csv.CsvSettings.UseSplitter = true;
            csv.CsvSettings.Splitter = splitter;
            csv.CsvSettings.IsFirstRowColumnName = header;
            csv.ReloadFile(0);
        }

        /// <summary>Započte výsledek AddOrUpdate (1 přidán, 0 aktualizován, -1 neplatný).</summary>
        protected static void Count(int[] counts, int result, bool add)
        {
            // Worked cases: result 1 counts as added and -1 as invalid. Any other result counts as
            // updated when add is true and as refused when add is false.
            if (result == 1) counts[0]++;
            else if (result == -1) counts[2]++;
            else if (add) counts[1]++;
            else counts[3]++;
        }

        /// <summary>Hodnoty poznámek řádku v pořadí seznamu poznámek modulu.</summary>
        protected static List<string> Notes(DataRow row, List<Col> notes)
        {
            // Values are read by each note's NAME column, so the row must contain every note
            // column in the list.
            List<string> values = new List<string>();
            foreach (Col column in notes) values.Add(row[column.NAME].ToString());
            return values;
        }
    }
}
