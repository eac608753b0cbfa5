/*
 * Loads the Filtry rows of one group into an in-memory DataTable when constructed, then lets
 * callers set the ZOBRAZOVAT value of an event type in that table. AddOrUpdate edits the rows
 * already there for that type or appends a new one, and Dispose releases the table.
 */
using Monitoring.Databases.Filtry;
using System;
using System.Linq;

namespace Monitoring.WinForms.FoundEventsControls
{
    class FilterEventTypeClass : IDisposable
    {
        OleDbDataAdapter DA = null;
        int MyGroupValue = 0;
        System.Data.DataTable MyDataTableValue = null;
        public FilterEventTypeClass(int GroupID)
        {
            DA = new OleDbDataAdapter();
            OleDbCommand Command = new OleDbCommand();
            // GroupID is formatted straight into the SQL text, so group 3 gives "... WHERE SKUPINA
            // = 3" and only that group's rows are loaded.
            Command.CommandText = string.Format("SELECT ID, TYP, ZOBRAZOVAT, SKUPINA FROM Filtry WHERE SKUPINA = {0}", GroupID);
            Command.CommandType = System.Data.CommandType.Text;
            Command.Connection = OledbConnectionClass.Connect(Monitoring.Databases.Filtry.Filtry.Path, Monitoring.Databases.Filtry.Filtry.Password);

            IsNew = false;
            MyGroupValue = GroupID;
            MyName = string.Empty;
            MyDataTableValue = new System.Data.DataTable();

            DA.SelectCommand = Command;
            // Fill runs the query once, here; the table is not reloaded afterwards.
            DA.Fill(MyDataTableValue);
        }
        public bool IsNew { get; set; }
        public int MyGroup
        {
            get
            {
                return MyGroupValue;
            }
        }
        public string MyName { get; set; }

        public System.Data.DataTable MyDataTable
        {
            get
            {
                return MyDataTableValue;
            }
        }

        public void AddOrUpdate(int Typ, int Zobrazovat)
        {
            // A type such as 5 becomes "TYP = 5"; if several rows match, each one is updated.
            System.Data.DataRow[] rows = MyDataTableValue.Select(string.Format("TYP = {0}", Typ));
            if(rows != null && rows.Length > 0)
            {
                foreach(System.Data.DataRow row in rows)
                {
                    row["SKUPINA"] = MyGroup;
                    row["ZOBRAZOVAT"] = Zobrazovat;
                }
            }
            else
            {
                // The new row gets no ID value here, only TYP, ZOBRAZOVAT and SKUPINA.
                System.Data.DataRow Row = MyDataTableValue.NewRow();
                Row["TYP"] = Typ;
                Row["ZOBRAZOVAT"] = Zobrazovat;
                Row["SKUPINA"] = MyGroupValue;
                MyDataTableValue.Rows.Add(Row);
            }
        }
        public void Dispose()
        {
            MyDataTableValue.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
