using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Chooses event types to add to the filter of an export profile. It offers the types found in
    /// the results (Vysledky: TYP, TYPTEXT) that the profile does not filter yet.
    /// </summary>
    public class EventTypeSelector : ModuleItemSelector
    {
        private readonly List<EventType> offered = new List<EventType>();

        public EventTypeSelector(List<EventType> existing, int profileId)
            : base("Přidat typy událostí")
        {
            DatabaseResult result = MdbDatabase.MonitoringMdbClient.Execute("SELECT TYP, TYPTEXT FROM Vysledky ORDER BY TYP", MonitoringDatabase.Vysledky);
            if (result.State != DatabaseResult.StateEnum.Ok)
                return;
            foreach (DataRow row in ((DataTable)result.Result).Rows)
            {
                int type = Convert.ToInt32(row["TYP"]);
                if (existing.Exists(t => t.EVENT_TYPE == type) || offered.Exists(t => t.EVENT_TYPE == type))
                    continue;
                offered.Add(new EventType(0, profileId, type, row["TYPTEXT"].ToString()));
                checkedListBox1.Items.Add(string.Format("{0} - {1}", type, row["TYPTEXT"]));
            }
        }

        public List<EventType> GetAdedEventTypes()
        {
            List<EventType> added = new List<EventType>();
            foreach (int index in checkedListBox1.CheckedIndices)
                added.Add(offered[index]);
            return added;
        }
    }

    /// <summary>
    /// Chooses case states to add to the filter of an export profile, from the code list of case
    /// states (StavRizeni: NAZEV, POPIS) without those the profile filters already.
    /// </summary>
    public class CaseStateSelector : ModuleItemSelector
    {
        private readonly List<CaseState> offered = new List<CaseState>();

        public CaseStateSelector(List<CaseState> existing, int profileId)
            : base("Přidat stavy řízení")
        {
            DatabaseResult result = MdbDatabase.MonitoringMdbClient.Execute("SELECT NAZEV, POPIS FROM StavRizeni ORDER BY POPIS", MonitoringDatabase.Vysledky);
            if (result.State != DatabaseResult.StateEnum.Ok)
                return;
            foreach (DataRow row in ((DataTable)result.Result).Rows)
            {
                string state = row["NAZEV"].ToString();
                if (existing.Exists(s => s.STATE == state))
                    continue;
                offered.Add(new CaseState(state, row["POPIS"].ToString()));
                checkedListBox1.Items.Add(row["POPIS"].ToString());
            }
        }

        public List<CaseState> GetAdedEventTypes()
        {
            List<CaseState> added = new List<CaseState>();
            foreach (int index in checkedListBox1.CheckedIndices)
                added.Add(offered[index]);
            return added;
        }
    }

    /// <summary>A list of items to tick, with OK and Storno.</summary>
    public class ModuleItemSelector : Form
    {
        internal CheckedListBox checkedListBox1;
        internal Button button1;
        internal Button button2;

        public ModuleItemSelector(string title)
        {
            this.checkedListBox1 = new CheckedListBox();
            this.button1 = new Button();
            this.button2 = new Button();
            Panel panel1 = new Panel();
            this.SuspendLayout();
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Dock = DockStyle.Fill;
            this.checkedListBox1.IntegralHeight = false;
            panel1.Dock = DockStyle.Bottom;
            panel1.Height = 40;
            panel1.Padding = new Padding(0, 8, 0, 0);
            this.button1.DialogResult = DialogResult.OK;
            this.button1.Dock = DockStyle.Right;
            this.button1.Text = "Přidat";
            this.button1.Width = 100;
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.Dock = DockStyle.Right;
            this.button2.Text = "Storno";
            this.button2.Width = 100;
            panel1.Controls.Add(this.button1);
            panel1.Controls.Add(this.button2);
            this.Controls.Add(this.checkedListBox1);
            this.Controls.Add(panel1);
            this.AcceptButton = this.button1;
            this.CancelButton = this.button2;
            this.ClientSize = new Size(460, 420);
            this.Font = new Font("Arial", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Padding = new Padding(10);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Monitoring obchodních partnerů - " + title;
            this.ResumeLayout(false);
        }
    }
}
