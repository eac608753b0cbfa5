/*
 * Maps a module to its database handler and to a table-name suffix, and wraps the queries that the
 * subject-list dialogs run. The suffix is appended to base names, so ZP reads UZIVATELEZP and
 * SKUPINYZP. A module without a case uses the unsuffixed tables in SledovaneSubjekty. Query
 * reports a failure in a message box and returns an empty table, so callers can iterate its rows
 * without checking. NonQuery binds values as positional parameters.
 */
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;

namespace Monitoring.WinForms.MonitoredSubjectsForms
{
    /// <summary>
    /// Seznamy (uživatelé) a skupiny monitorovaných subjektů jednoho modulu, jak je čte okno
    /// Monitorované subjekty: tabulky UZIVATELE/SKUPINY s příponou modulu v jeho databázi.
    /// </summary>
    internal static class ModuleLists
    {
        public static MonitoringDatabaseHandler Database(Module.ModuleType module)
        {
            switch (module)
            {
                case Module.ModuleType.DPH: return DBMonitoring.SledovaneSubjektyDPH;
                case Module.ModuleType.ZP: return DBMonitoring.SledovaneSubjektyZP;
                case Module.ModuleType.DASHBOARD: return DBMonitoring.SledovaneSubjektyCentral;
                // Any module not listed, IR among them, falls back to this handler.
                default: return DBMonitoring.SledovaneSubjekty;
            }
        }

        public static string Suffix(Module.ModuleType module)
        {
            switch (module)
            {
                case Module.ModuleType.DPH: return "DPH";
                case Module.ModuleType.ZP: return "ZP";
                case Module.ModuleType.DASHBOARD: return "Central";
                // Uses the same fallback as Database, so the suffix and the database stay paired
                // for every module.
                default: return "";
            }
        }

        /// <summary>Výsledek dotazu jako tabulka; při chybě hlášení a prázdná tabulka.</summary>
        public static DataTable Query(Module.ModuleType module, string sql)
        {
            DatabaseResult result = Database(module).Execute(sql);
            // The cast assumes Execute puts a DataTable in Result whenever the state is Ok.
            if (result.State == DatabaseResult.StateEnum.Ok) return (DataTable)result.Result;
            MessageBox.Show(result.Exception.Message, "Monitoring obchodních partnerů - chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The replacement table has no rows, so callers that read columns by name in a row
            // loop never reach those reads.
            return new DataTable();
        }

        public static DataTable Users(Module.ModuleType module)
        {
            return Query(module, "SELECT ID, NAZEV FROM UZIVATELE" + Suffix(module) + " ORDER BY NAZEV");
        }

        /// <summary>Skupiny seznamu userId; bez systému seznamů všechny skupiny.</summary>
        public static DataTable Groups(Module.ModuleType module, int userId)
        {
            // Without the account system, userId is ignored and every group of the module is
            // returned.
            string where = AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem ? " WHERE ID_UZIVATEL = " + userId : "";
            return Query(module, "SELECT * FROM SKUPINY" + Suffix(module) + where + " ORDER BY NAZEV");
        }
    
        /// <summary>Vzhled dialogů okna Monitorované subjekty.</summary>
        public static void Dialog(Form form, string title, int width, int height)
        {
            form.Text = "Monitoring obchodních partnerů - " + title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.BackColor = Color.White;
            form.ClientSize = new Size(width, height);
        }

        /// <summary>Příkaz s hodnotami předanými jako parametry (?).</summary>
        public static void NonQuery(Module.ModuleType module, string sql, params object[] values)
        {
            MonitoringDatabaseHandler db = Database(module);
            using (OleDbCommand command = MdbClient.prepareCommand(sql, db.DataBasePath, db.DataBasePassword))
            {
                // OLE DB ignores the parameter names and binds each ? in order, so values must
                // follow the order of the placeholders in sql.
                foreach (object value in values) command.Parameters.AddWithValue("?", value);
                // The connection is opened only if prepareCommand left it closed, and it is closed
                // again after the command.
                if (command.Connection.State != ConnectionState.Open) command.Connection.Open();
                command.ExecuteNonQuery();
                command.Connection.Close();
            }
        }
    }
}
