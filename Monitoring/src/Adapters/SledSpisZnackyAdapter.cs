/*
 * Brings the SledovaneSpisZnacky table in the SledovaneSubjektyDB database in line with a list of
 * SPISZNACKA and IC pairs. The constructor loads every row, keys the table on SPISZNACKA and sets
 * each row to SLEDOVAT 0 with SLEDOVANODO at the current time; callers pass each wanted pair to
 * AddOrUpdate and finish with Update. Rows never passed are saved with SLEDOVAT 0, passed rows get
 * SLEDOVAT 1 and a null SLEDOVANODO, and new SPISZNACKA values are inserted.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Monitoring.Databases.SledovaneSubjekty;
using MdbObjectType;

namespace Monitoring.Adapters
{
    class SledSpisZnackyAdapter
    {
        DataTable Table = null;
        OleDbDataAdapter Adapter = null;
        OleDbConnection Connection = null;
        
        public SledSpisZnackyAdapter()
        {
            MdbTableClass cTable = TablesDefinition.SledovaneSpisZnacky;
            this.Connection = OledbConnectionClass.Connect(SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password);

            this.Adapter = new OleDbDataAdapter("SELECT SPISZNACKA, IC, SLEDOVAT, SLEDOVANOOD, SLEDOVANODO FROM SledovaneSpisZnacky", Connection);

            // insert command
            this.Adapter.InsertCommand = new OleDbCommand();
            // SLEDOVAT and SLEDOVANOOD are set in the SQL itself, so a new row is stored with '1'
            // and the database's current time.
            this.Adapter.InsertCommand.CommandText = "INSERT INTO SledovaneSpisZnacky (SPISZNACKA, IC, SLEDOVAT, SLEDOVANOOD) VALUES(?, ?, '1', Now())";
            this.Adapter.InsertCommand.Connection = this.Connection;
            this.Adapter.InsertCommand.Parameters.Add("SPISZNACKA", cTable.GetColumn("SPISZNACKA").GetOledbType, cTable.GetColumn("SPISZNACKA").Length, "SPISZNACKA");
            this.Adapter.InsertCommand.Parameters.Add("IC", cTable.GetColumn("IC").GetOledbType, cTable.GetColumn("IC").Length, "IC");
            this.Adapter.InsertCommand.Parameters.Add("SLEDOVAT", cTable.GetColumn("SLEDOVAT").GetOledbType, cTable.GetColumn("SLEDOVAT").Length, "SLEDOVAT");
            this.Adapter.InsertCommand.Parameters.Add("SLEDOVANOOD", cTable.GetColumn("SLEDOVANOOD").GetOledbType, cTable.GetColumn("SLEDOVANOOD").Length, "SLEDOVANOOD");

            // update command
            this.Adapter.UpdateCommand = new OleDbCommand();
            // SPISZNACKA goes last to match the WHERE placeholder after the four SET placeholders.
            this.Adapter.UpdateCommand.CommandText = "UPDATE SledovaneSpisZnacky SET IC = ?, SLEDOVAT = ?, SLEDOVANOOD = ?, SLEDOVANODO = ? WHERE SPISZNACKA = ?";
            this.Adapter.UpdateCommand.Connection = this.Connection;
            this.Adapter.UpdateCommand.Parameters.Add("IC", cTable.GetColumn("IC").GetOledbType, cTable.GetColumn("IC").Length, "IC");
            this.Adapter.UpdateCommand.Parameters.Add("SLEDOVAT", cTable.GetColumn("SLEDOVAT").GetOledbType, cTable.GetColumn("SLEDOVAT").Length, "SLEDOVAT");
            this.Adapter.UpdateCommand.Parameters.Add("SLEDOVANOOD", cTable.GetColumn("SLEDOVANOOD").GetOledbType, cTable.GetColumn("SLEDOVANOOD").Length, "SLEDOVANOOD");
            this.Adapter.UpdateCommand.Parameters.Add("SLEDOVANODO", cTable.GetColumn("SLEDOVANODO").GetOledbType, cTable.GetColumn("SLEDOVANODO").Length, "SLEDOVANODO");
            this.Adapter.UpdateCommand.Parameters.Add("SPISZNACKA", cTable.GetColumn("SPISZNACKA").GetOledbType, cTable.GetColumn("SPISZNACKA").Length, "SPISZNACKA");

            // delete command
            this.Adapter.DeleteCommand = new OleDbCommand();
            this.Adapter.DeleteCommand.CommandText = "DELETE FROM SledovaneSpisZnacky WHERE SPISZNACKA = ?";
            this.Adapter.DeleteCommand.Connection = this.Connection;
            this.Adapter.DeleteCommand.Parameters.Add("SPISZNACKA", cTable.GetColumn("SPISZNACKA").GetOledbType, cTable.GetColumn("SPISZNACKA").Length, "SPISZNACKA");

            this.Table = new DataTable();
            this.Adapter.Fill(this.Table);
            // The key lets AddOrUpdate look rows up with Rows.Find, and is set after Fill so the
            // column exists.
            this.Table.PrimaryKey = new DataColumn[1] { this.Table.Columns["SPISZNACKA"] };

            // Every loaded row starts at SLEDOVAT 0 with SLEDOVANODO set to construction time and
            // is made Modified so Update writes it even if AddOrUpdate never touches it; the guard
            // keeps SetModified, which accepts only Unchanged or Added rows, off rows already
            // Modified.
            foreach (DataRow r in this.Table.Rows)
            {
                r["SLEDOVAT"] = 0;
                r["SLEDOVANODO"] = DateTime.Now;
                if (!r.RowState.Equals(DataRowState.Modified))
                    r.SetModified();
            }
        }

        /// <summary>
        /// Prida (pokud nebyla jiz pridana - pouze nastavi atribut SLEDOVAT) cislo spisu a IC do databaze
        /// </summary>
        public void AddOrUpdate(string SpisZnacka, string IC)
        {
            // Find also matches rows added by an earlier call, so a SPISZNACKA passed twice keeps
            // one row with the last IC.
            DataRow row = this.Table.Rows.Find(SpisZnacka);
            if (row == null)
            {
                //new spis
                row = this.Table.NewRow();
                row["SPISZNACKA"] = SpisZnacka;
                row["SLEDOVAT"] = 1;
                row["IC"] = IC;
                this.Table.Rows.Add(row);
            }
            else
            {
                //opened spis
                row["IC"] = IC;
                row["SLEDOVAT"] = 1;
            }
        }

        /// <summary>
        /// Provede zmeny do databaze
        /// </summary>
        public void Update()
        {
            foreach (DataRow r in this.Table.Rows)
            {
                // Example: loaded A and B, then AddOrUpdate for B and C, gives A updated with
                // SLEDOVAT 0 and the construction time, B updated with SLEDOVAT 1 and null, and C
                // inserted.
                if (r["SLEDOVAT"].Equals(1))
                    r["SLEDOVANODO"] = DBNull.Value;
            }
            this.Adapter.Update(this.Table);
        }
    }
}
