/*
 * Imports into the current module the identifiers of chosen groups from another source. The
 * constructor builds one Source per possible origin, gives an import action only to the sources
 * allowed for the current module, and lists those in SourceBox. Choosing a source refills
 * GroupsBox from that source's group table and keeps groupIds in step with it. OK collects the ids
 * of the ticked groups and runs the chosen source's Import through a new ImportFromAnotherModule
 * bound to this dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms
{
    /// <summary>
    /// Import identifikátorů do aktuálního modulu z globálního adresáře nebo z jiného modulu
    /// (ImportFromAnotherModule): vybere se zdroj a jeho skupiny.
    /// </summary>
    public class ImportFrom : MonitoringDialog
    {
        /// <summary>
        /// One entry of SourceBox: the database and group table to read, plus the import call for
        /// the current module; ToString gives the text the ComboBox shows.
        /// </summary>
        private class Source
        {
            public string Name;
            public MonitoringDatabasePattern Database;
            public string Groups;
            public Action<ImportFromAnotherModule, List<int>> Import;
            public override string ToString() => Name;
        }

        public ComboBox SourceBox;
        public CheckedListBox GroupsBox;
        /// <summary>
        /// Group ids in the same order as the GroupsBox items, so a checked index i maps to
        /// groupIds[i].
        /// </summary>
        private readonly List<int> groupIds = new List<int>();

        public ImportFrom() : base("Import identifikátorů – " + Module.CurrentModuleName, 520, 360)
        {
            Source central = new Source { Name = "Globální adresář", Database = MonitoringDatabase.SledovaneSubjektyCentral, Groups = "SkupinyCentral" };
            Source ir = new Source { Name = Module.GetCurrentModuleName(Module.ModuleType.IR), Database = MonitoringDatabase.SledovaneSubjekty, Groups = "Skupiny" };
            Source dph = new Source { Name = Module.GetCurrentModuleName(Module.ModuleType.DPH), Database = MonitoringDatabase.SledovaneSubjektyDPH, Groups = "SkupinyDPH" };
            Source zp = new Source { Name = Module.GetCurrentModuleName(Module.ModuleType.ZP), Database = MonitoringDatabase.SledovaneSubjektyZP, Groups = "SkupinyZP" };
            SourceBox = AddField("Importovat z:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 16);
            // The current module's own source is not listed. In the DPH case only the global
            // source is offered, and for any other module SourceBox stays empty.
            if (Module.CurrentModule == Module.ModuleType.IR)
            {
                central.Import = (i, g) => i.ImportFromCentraltoIR(g);
                dph.Import = (i, g) => i.ImportFromDPHtoIR(g);
                zp.Import = (i, g) => i.ImportFromZPtoIR(g);
                SourceBox.Items.AddRange(new object[] { central, dph, zp });
            }
            else if (Module.CurrentModule == Module.ModuleType.DPH)
            {
                central.Import = (i, g) => i.ImportFromCentraltoDPH(g);
                SourceBox.Items.Add(central);
            }
            else if (Module.CurrentModule == Module.ModuleType.ZP)
            {
                central.Import = (i, g) => i.ImportFromCentraltoZP(g);
                ir.Import = (i, g) => i.ImportFromIRtoZP(g);
                dph.Import = (i, g) => i.ImportFromDPHtoZP(g);
                SourceBox.Items.AddRange(new object[] { central, ir, dph });
            }
            Controls.Add(new Label { Text = "Skupiny:", Location = new Point(16, 54), AutoSize = true });
            GroupsBox = new CheckedListBox { Location = new Point(16, 76), Size = new Size(488, 220), CheckOnClick = true };
            Controls.Add(GroupsBox);
            // The handler is attached after GroupsBox exists and before the first selection, so
            // selecting index 0 on the next line already fills the groups; the Count guard keeps
            // an empty list from throwing.
            SourceBox.SelectedIndexChanged += (s, e) => LoadGroups();
            if (SourceBox.Items.Count > 0) SourceBox.SelectedIndex = 0;
            OK.Click += (s, e) => RunImport();
        }

        private void LoadGroups()
        {
            Source source = (Source)SourceBox.SelectedItem;
            // Both lists are cleared together so their indexes stay aligned.
            GroupsBox.Items.Clear();
            groupIds.Clear();
            foreach (DataRow row in Query(source.Database, "SELECT ID, NAZEV FROM " + source.Groups + " ORDER BY NAZEV").Rows)
            {
                groupIds.Add(Convert.ToInt32(row["ID"]));
                GroupsBox.Items.Add(row["NAZEV"].ToString());
            }
        }

        public void RunImport()
        {
            List<int> groups = new List<int>();
            foreach (int index in GroupsBox.CheckedIndices) groups.Add(groupIds[index]);
            // Without a selected source, or with no group ticked, the method returns and shows no
            // message.
            if (SourceBox.SelectedItem == null || groups.Count == 0) return;
            Cursor = Cursors.WaitCursor;
            try
            {
                ((Source)SourceBox.SelectedItem).Import(new ImportFromAnotherModule(this), groups);
                MessageBox.Show(this, "Import identifikátorů byl dokončen.", "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Monitoring obchodních partnerů", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached after both the success message and the error message, so the wait cursor is
            // reset in either case.
            Cursor = Cursors.Default;
        }
    }
}
