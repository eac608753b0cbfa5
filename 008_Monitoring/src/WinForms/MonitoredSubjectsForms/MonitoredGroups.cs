using System;
using System.Data;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Úprava skupin jednoho seznamu (ID_UZIVATEL) v modulu. Skupinu se subjekty nelze smazat.
    /// </summary>
    public class MonitoredGroups : ListEditor
    {
        private readonly int listId;

        public MonitoredGroups(Module.ModuleType module, int listId) : base(module, "Skupiny subjektů")
        {
            this.listId = listId;
        }

        private string Table { get { return "SKUPINY" + ModuleLists.Suffix(module); } }

        protected override DataTable LoadItems()
        {
            return ModuleLists.Query(module, "SELECT ID, NAZEV FROM " + Table + " WHERE ID_UZIVATEL = " + listId + " ORDER BY NAZEV");
        }

        protected override void Add(string name)
        {
            ModuleLists.NonQuery(module, "INSERT INTO " + Table + " (ID_UZIVATEL, NAZEV) VALUES (?, ?)", listId, name);
        }

        protected override void Rename(int id, string name)
        {
            ModuleLists.NonQuery(module, "UPDATE " + Table + " SET NAZEV = ? WHERE ID = ?", name, id);
        }

        protected override void Delete(int id)
        {
            DatabaseResult count = ModuleLists.Database(module).ExecuteScalar("SELECT COUNT(*) FROM SledovaneSubjekty" + ModuleLists.Suffix(module) + " WHERE SKUPINA = " + id);
            if (count.State == DatabaseResult.StateEnum.Ok && Convert.ToInt32(count.Result) > 0)
            {
                MessageBox.Show(this, "Skupina obsahuje monitorované subjekty. Nejprve je smažte nebo přesuňte.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModuleLists.NonQuery(module, "DELETE FROM " + Table + " WHERE ID = ?", id);
        }
    }
}
