/*
 * Edits the groups of one list (listId) of a module, stored in SKUPINY plus the module suffix.
 * Loads and inserts are scoped by ID_UZIVATEL = listId. Delete is refused while SledovaneSubjekty
 * rows with the same suffix point to the group through SKUPINA.
 */
using System.Data;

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
            // Assigned after the base constructor has run; LoadItems first runs on Load, when the
            // field is already set.
            this.listId = listId;
        }

        protected override string Table { get { return "SKUPINY" + ModuleLists.Suffix(module); } }

        protected override string DependentCount(int id)
        {
            return "SELECT COUNT(*) FROM SledovaneSubjekty" + ModuleLists.Suffix(module) + " WHERE SKUPINA = " + id;
        }

        protected override string DependentMessage { get { return "Skupina obsahuje monitorované subjekty. Nejprve je smažte nebo přesuňte."; } }

        protected override DataTable LoadItems()
        {
            return ModuleLists.Query(module, "SELECT ID, NAZEV FROM " + Table + " WHERE ID_UZIVATEL = " + listId + " ORDER BY NAZEV");
        }

        protected override void Add(string name)
        {
            // New groups are tied to listId, the same filter LoadItems uses, so they appear after
            // the reload.
            ModuleLists.NonQuery(module, "INSERT INTO " + Table + " (ID_UZIVATEL, NAZEV) VALUES (?, ?)", listId, name);
        }
    }
}
