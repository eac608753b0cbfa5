/*
 * Loads the subjects marked as unreliable VAT payers ('ANO') that have no SMS sent yet, are not
 * historical, and sit in a watched group whose SEND_SMS is 1. Callers can then change rows in
 * Table and write back only the ODESLANA_SMS flag with Update. The SKUPINA column carries the
 * group's ID from SkupinyDPH, so one subject appears once per matching group.
 */
using System.Data.OleDb;
using System.Data;
using CommonDataTable;
using Monitoring.Databases.VysledkyDPH;
using Common;

namespace Monitoring.DatabasesIR
{
    class AdapterSubjektyDPH_SMS
    {
        OleDbDataAdapter Adapter = null;
        public DataTableIndexed Table = null;
        public AdapterSubjektyDPH_SMS()
        {
            Adapter = new OleDbDataAdapter("SELECT TBL1.ID, TBL1.DIC, TBL1.NAZEV, TBL1.ODESLANA_SMS, TBL2.ID AS SKUPINA FROM (SELECT TBL1.ID, TBL1.DIC, TBL1.NAZEV, TBL1.ODESLANA_SMS, TBL2.SKUPINA FROM SubjektyDPH AS TBL1 INNER JOIN SledovaneSubjektyDPH AS TBL2 ON TBL1.DIC_JOIN = TBL2.DIC AND TBL1.ID_SKUPINY = TBL2.SKUPINA WHERE TBL1.NESPOLEHLIVY_PLATCE = 'ANO' And (TBL1.ODESLANA_SMS IS NULL OR TBL1.ODESLANA_SMS <> 1) And (TBL1.HISTORIE = 0 OR TBL1.HISTORIE IS NULL)) AS TBL1 INNER JOIN SkupinyDPH AS TBL2 ON TBL1.SKUPINA = TBL2.ID WHERE TBL2.SEND_SMS = 1", OledbConnectionClass.Connect(VysledkyDPH.Path,VysledkyDPH.Password));
            Table = new DataTableIndexed();
            Adapter.Fill(Table);
            Table.TableName = "SubjektyDPH";

            // The update command binds its parameters by source column name, so it has to exist
            // before Update is called; it does not depend on the key or indexes set below.
            prepareUpdateCommand();

            // ID and SKUPINA together form the key because the same subject row can come back for
            // several groups; setting the key throws if the filled data holds a duplicate pair.
            DataColumn[] Key = { Table.Columns["ID"], Table.Columns["SKUPINA"] };
            Table.PrimaryKey = Key;
            Table.CreateIndex("DIC");
            Table.CreateIndex("NAZEV");
            Table.CreateIndex("SKUPINA");
        }

        private void prepareUpdateCommand()
        {
            Adapter.UpdateCommand = new OleDbCommand();

            Adapter.UpdateCommand.CommandTimeout = 30;
            Adapter.UpdateCommand.CommandType = System.Data.CommandType.Text;
            Adapter.UpdateCommand.Connection = Adapter.SelectCommand.Connection;
            // Rows are matched by DIC, not by ID, so writing one changed row sets the flag on
            // every SubjektyDPH row with that DIC.
            Adapter.UpdateCommand.CommandText = "UPDATE SubjektyDPH SET ODESLANA_SMS = ? WHERE DIC = ?";
            Adapter.UpdateCommand.Parameters.Clear();

            string[] FieldNames = { "ODESLANA_SMS", "DIC" };

            int ii = 0;
            for (int i = 0; i < FieldNames.Length; i++)
            {
                ii++;
                Adapter.UpdateCommand.Parameters.Add("p" + ii.ToString(), OleDbType.VarWChar, 100, FieldNames[i]);
            }
        }

        public void Update()
        {
            // Only rows changed since the fill are written, because the adapter has no insert or
            // delete command.
            Adapter.Update(Table);
        }
    }
}
