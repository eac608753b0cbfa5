/*
 * Keeps the VysledkyDPH table in memory and merges new registration results into it. The
 * constructor fills Table and builds insert and update commands from its schema. It also takes the
 * highest existing ID as the start for new IDs and sets up the key and indexes. AddOrUpdate either
 * appends a row with a newly numbered ID or overwrites the state fields of each row matching the
 * same company, DIC and group. Update then writes those inserts and changes in one pass while
 * holding a lock on the connection object.
 */
using System;

namespace Monitoring.DatabasesIR
{
    class AdapterVysledkyDPH
    {
        OleDbDataAdapter Adapter = null;
        CommonDataTable.DataTableIndexed Table = null;
        /// <summary>
        /// Highest ID handed out so far; new rows take the next number from here, not from the
        /// database.
        /// </summary>
        int LastID = 0;
        /// <summary>
        /// Update locks on this object, so two Update calls on this instance do not write at the
        /// same time.
        /// </summary>
        OleDbConnection MyConnection = null;
        public AdapterVysledkyDPH()
        {
            MyConnection = OledbConnectionClass.Connect(Databases.VysledkyDPH.VysledkyDPH.Path, Databases.VysledkyDPH.VysledkyDPH.Password);
            Adapter = new OleDbDataAdapter("SELECT ID, ID_COMPANY, TYP_REGISTRACE, DATUM_UCINNOSTI, DATUM_ZRUSENI, DIC, STAV, CAS, ID_SKUPINY FROM VysledkyDPH ORDER BY ID ASC", MyConnection);
            Table = new CommonDataTable.DataTableIndexed();
            Adapter.Fill(Table);
            Table.TableName = "VysledkyDPH";
            prepareInsertCommand();
            prepareUpdateCommand();

            // Must run after Fill: with 41 as the largest ID, the first inserted row gets 42 and
            // the next gets 43.
            LastID = ComputeLastUserEventID();

            System.Data.DataColumn[] Key = { Table.Columns["ID"] };
            Table.PrimaryKey = Key;
            Table.CreateIndex("ID_COMPANY");
            Table.CreateIndex("DIC");
            Table.CreateIndex("ID_SKUPINY");
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();

            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.InsertCommand.CommandText = "INSERT INTO VysledkyDPH (ID, ID_COMPANY, TYP_REGISTRACE, DATUM_UCINNOSTI, DATUM_ZRUSENI, DIC, STAV, CAS, ID_SKUPINY) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Parameters.Clear();

            string[] FieldNames = { "ID", "ID_COMPANY", "TYP_REGISTRACE", "DATUM_UCINNOSTI", "DATUM_ZRUSENI", "DIC", "STAV", "CAS", "ID_SKUPINY" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                // OLE DB binds the '?' placeholders by position, so the FieldNames order must
                // match the column list in the INSERT text.
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[FieldNames[i]].DataType), Table.Columns[FieldNames[i]].MaxLength, FieldNames[i]);
            }
        }

        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();

            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;
            // Parameter order matters: the six SET columns first, then the WHERE column,
            // matching FieldNames below.
            Adapter.UpdateCommand.CommandText = "UPDATE VysledkyDPH SET TYP_REGISTRACE = ?, DATUM_UCINNOSTI = ?, DATUM_ZRUSENI = ?, STAV = ?, CAS = ?, ID_SKUPINY = ? WHERE ID = ?";
            Adapter.UpdateCommand.Parameters.Clear();

            // ID comes last because it feeds the WHERE clause.
            string[] FieldNames = { "TYP_REGISTRACE", "DATUM_UCINNOSTI", "DATUM_ZRUSENI", "STAV", "CAS", "ID_SKUPINY", "ID" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                Adapter.UpdateCommand.Parameters.Add("p" + ii.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[FieldNames[i]].DataType), Table.Columns[FieldNames[i]].MaxLength, FieldNames[i]);
            }
        }

        public void AddOrUpdate(System.Data.DataRow NewRow, int ID_SKUPINY)
        {
            // Rows matching company, DIC and group are fetched in ascending ID order; an empty
            // result means the triple has not been stored yet.
            System.Data.DataRow[] Rows = Table.Find(string.Format("ID_COMPANY = '{0}' AND DIC = '{1}' AND ID_SKUPINY = '{2}'", NewRow["ID_COMPANY"], NewRow["DIC"], ID_SKUPINY), "ID ASC");
            if (Rows.Length == 0)
            {
                //Insert
                System.Data.DataRow VysledkyDPH = Table.NewRow();
                // The pre-increment both advances LastID and uses the new value, so IDs keep
                // rising within a run.
                VysledkyDPH["ID"] = ++LastID;
                VysledkyDPH["ID_COMPANY"] = NewRow["ID_COMPANY"];
                VysledkyDPH["TYP_REGISTRACE"] = NewRow["TYP_REGISTRACE"];
                VysledkyDPH["DATUM_UCINNOSTI"] = NewRow["DATUM_UCINNOSTI"];
                VysledkyDPH["DATUM_ZRUSENI"] = NewRow["DATUM_ZRUSENI"];
                VysledkyDPH["DIC"] = NewRow["DIC"];
                VysledkyDPH["STAV"] = NewRow["STAV"];
                // CAS records when this process stored the row, not a value taken from the source
                // row.
                VysledkyDPH["CAS"] = DateTime.Now;
                VysledkyDPH["ID_SKUPINY"] = ID_SKUPINY;
                Table.Rows.Add(VysledkyDPH);
            }
            else
            {
                //Update
                foreach (System.Data.DataRow VysledkyDPH in Rows)
                {
                    VysledkyDPH["TYP_REGISTRACE"] = NewRow["TYP_REGISTRACE"];
                    VysledkyDPH["DATUM_UCINNOSTI"] = NewRow["DATUM_UCINNOSTI"];
                    VysledkyDPH["DATUM_ZRUSENI"] = NewRow["DATUM_ZRUSENI"];
                    VysledkyDPH["STAV"] = NewRow["STAV"];
                    VysledkyDPH["CAS"] = DateTime.Now;
                    VysledkyDPH["ID_SKUPINY"] = ID_SKUPINY;
                }
            }
        }

        public int ComputeLastUserEventID()
        {
            // Despite the method's name, this reads the largest ID; an empty table gives DBNull
            // and therefore 0.
            object Value = Table.Compute("MAX(ID)", "");
            if (Value != null && Value != System.DBNull.Value) return (int)Value;
            return 0;
        }

        public void Update()
        {
            lock (MyConnection)
            {
                // Added rows go through the insert command and modified rows through the update
                // command, in one call.
                Adapter.Update(Table);
            }
            // Rebuild runs outside the lock, once the write has finished.
            Table.Rebuild();
        }

        public void Clear()
        {
            // LastID is not reset, so rows added after Clear still continue from the last number
            // handed out.
            Table.Clear();
            Table.Rebuild();
        }
    }
}
