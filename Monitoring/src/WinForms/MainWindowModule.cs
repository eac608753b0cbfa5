/*
 * Lays out the shared module panel as four docked strips: a header with the title and status
 * labels, a row of buttons, a search row, and a read-only grid that fills the rest. The header and
 * button row are protected so subclasses can add their own controls. Each MonitoringButton sits in
 * a panel that follows the button's size.
 */
using System.Drawing;
using System.Windows.Forms;
using Monitoring.Framework.Controls;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Společný vzhled panelu modulu v hlavním okně (IR, DPH, ZP): stav databáze a poslední/další
    /// aktualizace nahoře, tlačítka spuštění aktualizace a importu, odkaz na nalezené výsledky,
    /// fulltextové hledání a mřížka posledních 100 nepřečtených výsledků.
    /// </summary>
    public class MainWindowModule : UserControl
    {
        /// <summary>
        /// label3, label7, label10 and label5 are created without text and only placed; label7 and
        /// label10 sit beside the last-update and next-update captions.
        /// </summary>
        public Label label3;
        public Label label5;
        public Label label7;
        public Label label10;
        public Label label11;
        public LinkLabel linkLabel1;
        public Button ShowFoundEvents;
        public MonitoringButton RunEventsUpdate;
        public MonitoringButton ImportIdentifiers;
        public Panel RunEventsUpdateContainer;
        public Panel ImportIdentifiersContainer;
        public TextBox FullText;
        public MdbDataView mdbDataView1;
        /// <summary>
        /// Protected so derived panels, such as the DPH one, can add their icon, state panel or
        /// extra buttons.
        /// </summary>
        protected Panel top;
        protected FlowLayoutPanel buttons;

        public MainWindowModule(string title, string gridTitle)
        {
            top = new Panel { Dock = DockStyle.Top, Height = 110 };
            Label caption = new Label { Text = title, Font = new Font("Arial", 14f, FontStyle.Bold), Location = new Point(10, 8), AutoSize = true };
            label3 = new Label { Location = new Point(12, 40), AutoSize = true };
            Label label6 = new Label { Text = "Poslední aktualizace:", Location = new Point(12, 64), AutoSize = true };
            label7 = new Label { Location = new Point(170, 64), AutoSize = true };
            label11 = new Label { Text = "Další aktualizace:", Location = new Point(12, 86), AutoSize = true };
            label10 = new Label { Location = new Point(170, 86), AutoSize = true };
            label5 = new Label { Location = new Point(420, 86), AutoSize = true, ForeColor = Color.Gray };
            top.Controls.AddRange(new Control[] { caption, label3, label6, label7, label11, label10, label5 });

            // Buttons flow left to right from the left padding, in the order they are added.
            buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, Padding = new Padding(8, 4, 0, 0) };
            RunEventsUpdate = new MonitoringButton { Value = "Spustit aktualizaci", BackColor = Color.White };
            RunEventsUpdateContainer = Container(RunEventsUpdate);
            ImportIdentifiers = new MonitoringButton { Value = "Import identifikátorů", BackColor = Color.White };
            ImportIdentifiersContainer = Container(ImportIdentifiers);
            ShowFoundEvents = new Button { Text = "Zobrazit nalezené výsledky", AutoSize = true, Height = 36 };
            buttons.Controls.AddRange(new Control[] { RunEventsUpdateContainer, ImportIdentifiersContainer, ShowFoundEvents });

            Panel search = new Panel { Dock = DockStyle.Top, Height = 34 };
            linkLabel1 = new LinkLabel { Text = gridTitle, Location = new Point(10, 8), AutoSize = true };
            Label find = new Label { Text = "Hledat:", Location = new Point(420, 8), AutoSize = true };
            FullText = new TextBox { Location = new Point(480, 5), Width = 250 };
            search.Controls.AddRange(new Control[] { linkLabel1, find, FullText });

            // Read-only and without the new-row line, so the grid only shows rows, and a click
            // selects the whole row.
            mdbDataView1 = new MdbDataView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, BackgroundColor = Color.White, SelectionMode = DataGridViewSelectionMode.FullRowSelect };

            // WinForms docks the last added control first. So top ends up topmost, buttons and
            // search follow below it, and the Fill grid, added first, takes the space left over.
            Controls.Add(mdbDataView1);
            Controls.Add(search);
            Controls.Add(buttons);
            Controls.Add(top);
        }

        /// <summary>A panel that keeps the size of its button, which grows with its text and extensions.</summary>
        private static Panel Container(MonitoringButton button)
        {
            Panel container = new Panel { Size = button.Size };
            container.Controls.Add(button);
            // A plain Panel does not resize with its child, so without this handler a grown button
            // would be cut off at the panel edge.
            button.SizeChanged += (s, e) => container.Size = button.Size;
            return container;
        }
    }
}
