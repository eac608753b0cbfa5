/*
 * Draws a strip of label tabs and lets a handler veto a switch between them. AddTab appends a
 * label sized to its text to the right of the last one. Clicking a tab or calling SetActiveTab
 * first raises TabChanged with the tab's name, and only then records the index and repaints the
 * highlight. No tab is active until the first SetActiveTab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoringTabView
{
    /// <summary>
    /// Argumenty změny záložky; Cancel = true ponechá původní záložku.
    /// </summary>
    public class TabViewChangedEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Řada záložek (tlačítek) nad oknem. Každá záložka má jméno, které dostane obsluha TabChanged.
    /// </summary>
    public class TabView : UserControl
    {
        public delegate void TabChangedHandler(string TabName, TabViewChangedEventArgs e);

        public event TabChangedHandler TabChanged;

        private readonly List<Label> tabs = new List<Label>();
        /// <summary>
        /// -1 means no tab has been activated yet; AddTab does not change it.
        /// </summary>
        private int activeTab = -1;

        public TabView()
        {
            this.BackColor = Color.FromArgb(64, 64, 64);
            this.Font = new Font("Arial", 10F, FontStyle.Bold);
        }

        public int ActiveTab
        {
            get { return activeTab; }
        }

        public void AddTab(string name, string text)
        {
            Label tab = new Label();
            tab.Name = name;
            tab.Text = text;
            tab.TextAlign = ContentAlignment.MiddleCenter;
            tab.Cursor = Cursors.Hand;
            tab.ForeColor = Color.White;
            // The width is the text width plus 30 pixels: text measuring 120 gives a 150-pixel
            // tab.
            tab.Size = new Size(TextRenderer.MeasureText(text, this.Font).Width + 30, 32);
            // The first tab sits at x = 8 and each later one 2 pixels right of the previous; after
            // a 150-wide first tab, the second starts at 160.
            tab.Location = new Point(tabs.Count == 0 ? 8 : tabs[tabs.Count - 1].Right + 2, 8);
            // The index is looked up when the tab is clicked, not when it is added.
            tab.Click += (sender, e) => SetActiveTab(tabs.IndexOf(tab));
            tabs.Add(tab);
            this.Controls.Add(tab);
        }

        /// <summary>
        /// Přepne na záložku s daným pořadím, pokud to obsluha TabChanged nezruší.
        /// </summary>
        public void SetActiveTab(int index)
        {
            TabViewChangedEventArgs e = new TabViewChangedEventArgs();
            // The event is raised before any state changes, even when index is already active. A
            // handler that sets Cancel leaves activeTab and the colours untouched. An index
            // outside 0..Count-1 throws from the list indexer.
            if (TabChanged != null) TabChanged(tabs[index].Name, e);
            if (e.Cancel) return;

            activeTab = index;
            for (int i = 0; i < tabs.Count; i++)
            {
                // The chosen tab gets inverted colours, and all others are reset, so only one tab
                // is highlighted at a time.
                tabs[i].BackColor = i == index ? Color.White : Color.Transparent;
                tabs[i].ForeColor = i == index ? Color.FromArgb(64, 64, 64) : Color.White;
            }
        }
    }
}
