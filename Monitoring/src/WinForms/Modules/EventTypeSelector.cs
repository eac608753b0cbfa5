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

    /// <summary>A list of items to tick, with Přidat and Storno.</summary>
    public class ModuleItemSelector : ModuleDialog
    {
        internal CheckedListBox checkedListBox1;

        public ModuleItemSelector(string title)
            : base(title, "Přidat", new Size(460, 420))
        {
            this.checkedListBox1 = new CheckedListBox();
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Dock = DockStyle.Fill;
            this.checkedListBox1.IntegralHeight = false;
            this.button1.DialogResult = DialogResult.OK;
            this.Controls.Add(this.checkedListBox1);
            this.Controls.SetChildIndex(this.checkedListBox1, 0);
        }
    }
}
