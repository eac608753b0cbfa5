/*
 * Lets the user link each subject field to a column of the loaded file. AddField appends a
 * labelled drop-down and remembers its preferred column names. Reload fills every drop-down with
 * "(nezadáno)" followed by the file's columns and preselects a name match. The indexer turns the
 * choice into a zero-based column index. Fields must be added before Reload, and callers address
 * them by the position AddField returns.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Krok průvodce importem: ke každému údaji subjektu sloupec souboru, "(nezadáno)" = žádný.
    /// Sloupce se předvyberou podle názvu (MonitoringLists.COLUMN_*_VALUES).
    /// </summary>
    public class ColumnMapping : UserControl
    {
        private readonly List<ComboBox> boxes = new List<ComboBox>();
        /// <summary>
        /// Parallel to boxes, one entry per field. A null entry means the field gets no automatic
        /// preselection.
        /// </summary>
        private readonly List<List<string>> names = new List<List<string>>();

        public ColumnMapping()
        {
            this.Size = new Size(620, 410);
            this.AutoScroll = true;
            this.Controls.Add(new Label { Text = "Přiřaďte sloupce souboru k údajům subjektu:", Location = new Point(10, 5), Size = new Size(500, 18) });
        }

        /// <summary>Přidá údaj; vrací jeho pořadí pro indexer.</summary>
        public int AddField(string label, List<string> columnNames = null)
        {
            // Rows are 30 px apart, starting below the caption. AutoScroll lets a long list of
            // fields scroll.
            int top = 32 + boxes.Count * 30;
            this.Controls.Add(new Label { Text = label, Location = new Point(10, top + 3), Size = new Size(170, 18) });
            ComboBox box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(185, top), Size = new Size(300, 24) };
            this.Controls.Add(box);
            boxes.Add(box);
            names.Add(columnNames);
            return boxes.Count - 1;
        }

        /// <summary>Naplní nabídky sloupci souboru.</summary>
        public void Reload(DataColumnCollection columns)
        {
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].Items.Clear();
                boxes[i].Items.Add("(nezadáno)");
                // Each reload resets the choice to "(nezadáno)" before any match, so choices from
                // a previous file do not carry over.
                boxes[i].SelectedIndex = 0;
                foreach (DataColumn column in columns)
                {
                    boxes[i].Items.Add(column.ColumnName);
                    // Every matching column moves the selection, so when several columns match,
                    // the last one in file order stays selected.
                    if (names[i] != null && MonitoringLists.ListContains(names[i], column.ColumnName))
                        boxes[i].SelectedIndex = boxes[i].Items.Count - 1;
                }
            }
        }

        /// <summary>Index sloupce souboru přiřazeného údaji, -1 = nepřiřazen.</summary>
        public int this[int field]
        {
            // Subtracting 1 removes the "(nezadáno)" entry. Example: the entry at position 3 maps
            // to column 2, and position 0 maps to -1.
            get { return boxes[field].SelectedIndex - 1; }
        }
    }
}
