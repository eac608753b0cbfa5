using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Tests.Main;
using Monitoring.WinForms;
using Xunit;

namespace Monitoring.Tests.MonitoredSubjectsTests
{
    /// <summary>
    /// The window Monitorované subjekty over the program's databases (MonitoringData), opened as the
    /// main window opens it. The licence server refuses, so a test starts behind the licence check:
    /// the module licences held with the given number of identifiers.
    /// </summary>
    static class SubjectsWindow
    {
        public static void Prepare(MonitoringData data, int maximumIdentifiers = 100)
        {
            Licence(true, maximumIdentifiers);
            Program.culture = new System.Globalization.CultureInfo("cs-CZ", false);
            AppSettings.AppType = AppSettings.AppTypeEnum.CompanyData;
            AppSettings.AccountSystem = AppSettings.AccountSystemEnum.WithOutAccountSystem;
            foreach (string suffix in new[] { "", "DPH", "ZP" })
                Sql(Database(suffix), "DELETE FROM SledovaneSubjekty" + suffix, "DELETE FROM Skupiny" + suffix, "DELETE FROM Uzivatele" + suffix, "DELETE FROM ImportFromCentralGroups" + suffix);
            Sql(DBMonitoring.SledovaneSubjektyDPH, "DELETE FROM UctyDPH");
            Sql(DBMonitoring.SledovaneSubjektyCentral, "DELETE FROM SledovaneSubjektyCentral", "DELETE FROM SkupinyCentral", "DELETE FROM UzivateleCentral", "DELETE FROM UctyCentral");
        }

        static MonitoringDatabaseHandler Database(string suffix)
        {
            return suffix == "DPH" ? DBMonitoring.SledovaneSubjektyDPH : suffix == "ZP" ? DBMonitoring.SledovaneSubjektyZP : DBMonitoring.SledovaneSubjekty;
        }

        /// <summary>The module licences as the licence check leaves them (held, or refused as the server refuses).</summary>
        public static void Licence(bool held, int maximumIdentifiers = 0)
        {
            foreach (string name in new[] { "Mir", "MDPH", "MZP" })
            {
                Set("val" + name + "Licence", held);
                Set("val" + name + "LicenceUntil", DateTime.Now.AddHours(held ? 1 : -24));
                Set("val" + name + "MaximumIdentifiers", maximumIdentifiers);
            }
        }

        static void Set(string field, object value)
        {
            typeof(Licences).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        public static void Sql(MonitoringDatabaseHandler db, params string[] statements)
        {
            foreach (string sql in statements)
            {
                DatabaseResult result = db.ExecuteNonQuery(sql);
                if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            }
        }

        public static string Query(MonitoringDatabaseHandler db, string sql)
        {
            DatabaseResult result = db.Execute(sql);
            if (result.State != DatabaseResult.StateEnum.Ok) throw result.Exception;
            return string.Join(";", ((DataTable)result.Result).Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray)));
        }

        public static MonitoredSubjects Open(Module.ModuleType module)
        {
            Module.CurrentModule = module;
            MonitoredSubjects window = new MonitoredSubjects();
            window.Show();
            Application.DoEvents();
            return window;
        }

        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>The texts of a grid's rows: the values of the given columns joined by spaces, rows by ";", sorted.</summary>
        public static string Rows(DataGridView grid, params string[] columns)
        {
            return string.Join(";", grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                .Select(r => string.Join(" ", columns.Select(c => Convert.ToString(r.Cells[c].Value)))).OrderBy(s => s));
        }

        /// <summary>
        /// Runs the action on the first modal form of type T (or whose type name is T's name) that
        /// opens while the window's code waits on it, then lets the code go on.
        /// </summary>
        public static void WhenShown(string typeName, Action<Form> action)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                if (form == null) return;
                Waiting.Remove(timer);
                timer.Dispose();
                action(form);
            };
            Waiting.Add(timer);
            timer.Start();
        }

        static readonly System.Collections.Generic.List<Timer> Waiting = new System.Collections.Generic.List<Timer>();

        /// <summary>After a test: no answer left waiting, the licences refused again.</summary>
        public static void Reset()
        {
            foreach (Timer timer in Waiting) timer.Dispose();
            Waiting.Clear();
            Licence(false);
            AppSettings.AppType = AppSettings.AppTypeEnum.CompanyData;
            AppSettings.AccountSystem = AppSettings.AccountSystemEnum.WithOutAccountSystem;
        }

        /// <summary>A click on the link, as the user makes it.</summary>
        public static void Click(LinkLabel link)
        {
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>Types a value into a grid cell and leaves it, as the user does.</summary>
        public static void Type(DataGridView grid, DataGridViewRow row, string column, string value)
        {
            grid.CurrentCell = row.Cells[column];
            grid.BeginEdit(true);
            grid.EditingControl.Text = value;
            grid.EndEdit();
            Application.DoEvents();
        }

        /// <summary>The Delete key on the selected rows.</summary>
        public static void Delete(DataGridView grid, DataGridViewRow row)
        {
            grid.CurrentCell = row.Cells[grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index];
            grid.ClearSelection();
            row.Selected = true;
            typeof(DataGridView).GetMethod("ProcessDataGridViewKey", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
        }

        public static DataGridViewRow Row(DataGridView grid, string column, string value)
        {
            return grid.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[column].Value) == value);
        }

        /// <summary>Answers the next message box with its first button (OK, Yes) and hands on its text.</summary>
        public static void WhenMessage(Action<string> text)
        {
            WhenShown("MessageBoxForm", box =>
            {
                text(Field<string>(box, "msgbox_text"));
                Field<Button[]>(box, "buttons")[0].PerformClick();
            });
        }

        public static void Click(Form form, string text)
        {
            All(form).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        public static System.Collections.Generic.IEnumerable<Control> All(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control inner in All(child)) yield return inner;
            }
        }
    }
}
