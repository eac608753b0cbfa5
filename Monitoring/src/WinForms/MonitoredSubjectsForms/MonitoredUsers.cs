/*
 * Edits the lists of a module, stored in UZIVATELE plus the module suffix. Loading goes through
 * ModuleLists.Users, which reads the same table that Table names. Delete is refused while SKUPINY
 * rows of the module reference the list through ID_UZIVATEL.
 */
using System.Data;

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

        protected override string Table { get { return "UZIVATELE" + ModuleLists.Suffix(module); } }

        protected override string DependentCount(int id)
        {
            return "SELECT COUNT(*) FROM SKUPINY" + ModuleLists.Suffix(module) + " WHERE ID_UZIVATEL = " + id;
        }

        protected override string DependentMessage { get { return "Seznam obsahuje skupiny. Nejprve je smažte."; } }

        protected override DataTable LoadItems()
        {
            return ModuleLists.Users(module);
        }

        protected override void Add(string name)
        {
            // Only NAZEV is supplied; the ID is not given here.
            ModuleLists.NonQuery(module, "INSERT INTO " + Table + " (NAZEV) VALUES (?)", name);
        }
    }
}
