using System;
using System.Data;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Úprava seznamů (uživatelů) modulu. Seznam, který má skupiny, nelze smazat.
    /// </summary>
    public class MonitoredUsers : ListEditor
    {
        public MonitoredUsers(Module.ModuleType module) : base(module, "Seznamy subjektů")
        {
        }

        private string Table { get { return "UZIVATELE" + ModuleLists.Suffix(module); } }

        protected override DataTable LoadItems()
        {
            return ModuleLists.Users(module);
        }

        protected override void Add(string name)
        {
            ModuleLists.NonQuery(module, "INSERT INTO " + Table + " (NAZEV) VALUES (?)", name);
        }

        protected override void Rename(int id, string name)
        {
            ModuleLists.NonQuery(module, "UPDATE " + Table + " SET NAZEV = ? WHERE ID = ?", name, id);
        }

        protected override void Delete(int id)
        {
            DatabaseResult count = ModuleLists.Database(module).ExecuteScalar("SELECT COUNT(*) FROM SKUPINY" + ModuleLists.Suffix(module) + " WHERE ID_UZIVATEL = " + id);
            if (count.State == DatabaseResult.StateEnum.Ok && Convert.ToInt32(count.Result) > 0)
            {
                MessageBox.Show(this, "Seznam obsahuje skupiny. Nejprve je smažte.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            ModuleLists.NonQuery(module, "DELETE FROM " + Table + " WHERE ID = ?", id);
        }
    }
}
