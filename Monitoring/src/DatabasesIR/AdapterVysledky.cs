/*
 * Collects new entries for the Vysledky table and inserts them in one batch. At construction it
 * reads every UserEventID/ID pair into TableOfID, keyed by ID, and every full row into Table. Add
 * skips any ID already in TableOfID and records each new pair there, so an ID is added at most
 * once per instance, even after Clear. ComputeLastUserEventID reports the highest known
 * UserEventID, Update writes the added rows and returns the IDs held in Table, and Clear empties
 * Table only.
 */
using System;
using System.Collections.Generic;

namespace Monitoring.DatabasesIR
{
    class AdapterVysledky
    {
        OleDbDataAdapter Adapter = null;
        System.Data.DataTable Table = null;
        System.Data.DataTable TableOfID = null;
        public AdapterVysledky()
        {
            OleDbDataAdapter AdapterOfID = new OleDbDataAdapter("SELECT UserEventID, ID FROM Vysledky", OledbConnectionClass.Connect(Databases.Vysledky.Vysledky.Path, Databases.Vysledky.Vysledky.Password));
            TableOfID = new System.Data.DataTable();
            AdapterOfID.Fill(TableOfID);

            Adapter = new OleDbDataAdapter("SELECT UserEventID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, CS, VEDLDOKUMENT FROM Vysledky", OledbConnectionClass.Connect(Databases.Vysledky.Vysledky.Path, Databases.Vysledky.Vysledky.Password));
            Table = new System.Data.DataTable();
            Adapter.Fill(Table);
            Table.TableName = "Vysledky";
            // Rows.Find in Add depends on this key, which is set on TableOfID and not on Table.
            System.Data.DataColumn[] Key = { TableOfID.Columns["ID"] };
            TableOfID.PrimaryKey = Key;

            // Runs after Fill because the parameter types and sizes come from the schema that Fill
            // loaded into Table.
            prepareInsertCommand();
        }

        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();

            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = System.Data.CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            // PRECTENO is written as the literal '1' and has no parameter, so the 17 placeholders
            // line up in order with the 17 FieldNames.
            Adapter.InsertCommand.CommandText = "INSERT INTO Vysledky (UserEventID, ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, PRECTENO, CS, VEDLDOKUMENT) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, '1', ?, ?)";
            Adapter.InsertCommand.Parameters.Clear();

            string[] FieldNames = { "UserEventID", "ID", "ROWID", "SPISZNACKA", "TYP", "TYPTEXT", "IDDOKUMENT", "CAS", "ODDIL", "PORADIVODDILU", "DRUHROLEVRIZENI", "DATUMPRAVNIMOCI", "DRUHSTAVRIZENI", "IDOSOBYPUVODCE", "POZNAMKA", "CS", "VEDLDOKUMENT" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                // OLE DB binds the '?' placeholders by position, so only the order of Add calls
                // matters, not the parameter names.
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), Common.OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[FieldNames[i]].DataType), Table.Columns[FieldNames[i]].MaxLength, FieldNames[i]);
            }
        }

        public void Add(int UserEventID, int ID, int ROWID, string SPISZNACKA, int TYP, string TYPTEXT, string IDDOKUMENT, DateTime CAS, string ODDIL, int PORADIVODDILU, string DRUHROLEVRIZENI, string DATUMPRAVNIMOCI, string DRUHSTAVRIZENI, string IDOSOBYPUVODCE, string POZNAMKA, string VEDLDOKUMENT)
        {
            System.Data.DataRow Row = TableOfID.Rows.Find(ID);
            if (Row == null)
            {
                System.Data.DataRow NewRow = Table.NewRow();
                NewRow["UserEventID"] = UserEventID;
                NewRow["ID"] = ID;
                NewRow["ROWID"] = ROWID;
                NewRow["SPISZNACKA"] = SPISZNACKA;
                NewRow["TYP"] = TYP;
                NewRow["TYPTEXT"] = TYPTEXT;
                NewRow["IDDOKUMENT"] = IDDOKUMENT;
                NewRow["CAS"] = CAS;
                NewRow["ODDIL"] = ODDIL;
                NewRow["PORADIVODDILU"] = PORADIVODDILU;
                NewRow["DRUHROLEVRIZENI"] = DRUHROLEVRIZENI;
                NewRow["DATUMPRAVNIMOCI"] = DATUMPRAVNIMOCI;
                NewRow["DRUHSTAVRIZENI"] = DRUHSTAVRIZENI;
                NewRow["IDOSOBYPUVODCE"] = IDOSOBYPUVODCE;
                NewRow["POZNAMKA"] = POZNAMKA;
                // CS is stored as 1 for every new row, whatever the caller holds.
                NewRow["CS"] = 1;
                // Only "True" in any letter case gives 1: "TRUE" gives 1, while "false" or "yes"
                // give 0, and a null VEDLDOKUMENT throws NullReferenceException.
                if (VEDLDOKUMENT.Equals("True", StringComparison.InvariantCultureIgnoreCase)) NewRow["VEDLDOKUMENT"] = 1; else NewRow["VEDLDOKUMENT"] = 0;
                Table.Rows.Add(NewRow);
                // Recording the pair turns a second Add with the same ID into a no-op and lets
                // ComputeLastUserEventID see the new UserEventID before Update runs.
                TableOfID.Rows.Add(UserEventID, ID);
            }
        }

        public int ComputeLastUserEventID()
        {
            object Value = TableOfID.Compute("MAX(UserEventID)", "");
            // An empty TableOfID makes MAX return DBNull, so the result is 0; the unboxing cast
            // needs the column to hold Int32.
            if (Value != null && Value != System.DBNull.Value) return (int)Value;
            return 0;
        }

        public List<int> Update()
        {
            List<int> VYSLEDKY_IDs = new List<int>();
            Adapter.Update(Table);
            // Table still holds the rows loaded at construction unless Clear was called, so the
            // list has their IDs as well as the newly inserted ones.
            foreach (System.Data.DataRow NewRow in Table.Rows)
            {
                VYSLEDKY_IDs.Add(Convert.ToInt32(NewRow["ID"]));
            }
            return VYSLEDKY_IDs;
        }

        public void Clear()
        {
            // TableOfID is left as it is, so IDs already seen stay excluded from later Add calls.
            Table.Clear();
        }

    }
}
