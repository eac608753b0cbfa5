/*
 * Appends event rows to a rolling set of data files, each holding at most maxEventsPerFile rows in
 * its DATA table. The constructor picks the newest file, or asks DataFiles for a new one when none
 * exists or the newest is full. It then loads the DATA schema into an in-memory table and binds a
 * parameterised insert to it. Add stages rows in that table, and once the count reaches the limit
 * it flushes them with Update and switches to a fresh file. Staged rows are written only when
 * Update is called.
 */
using Common;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;

namespace Monitoring.DatabasesIR
{
    class AdapterDataFile
    {
        /// <summary>
        /// Path of the file rows are currently written to; ComputeEventsCount and the connection
        /// built in reloadAdapter both read it, so it must be set first.
        /// </summary>
        string myDataFile;
        OleDbDataAdapter Adapter = null;
        DataTable Table = null;
        /// <summary>
        /// Rows already in the file plus rows staged by Add since the last reload; compared with
        /// maxEventsPerFile to decide a rollover.
        /// </summary>
        int eventsCount = 0;

        int maxEventsPerFile = 1000000;
        public AdapterDataFile()
        {
            reloadAdapter();
        }

        /// <summary>
        /// A new file is requested when there is none or the newest already holds maxEventsPerFile
        /// rows, so starting up against a full file does not keep appending to it.
        /// </summary>
        private void reloadAdapter()
        {
            myDataFile = DataFiles.GetLatestFilePath();
            if (myDataFile == null || (myDataFile != null) && ( ComputeEventsCount() >= maxEventsPerFile))
            {
                DataFiles.CreateNewFilePath();
                myDataFile = DataFiles.GetLatestFilePath();
            }
            // Counted after a possible switch, so a brand-new file starts at 0 and a partly filled
            // one continues from its stored count.
            eventsCount = ComputeEventsCount();
            // TOP 1 keeps Fill light: only column types and sizes are needed for the insert
            // parameters, and the at most one loaded row stays unchanged, so Update does not write
            // it back.
            Adapter = new OleDbDataAdapter("SELECT TOP 1 ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT FROM DATA", OledbConnectionClass.Connect(myDataFile, ""));
            Table = new DataTable();
            Adapter.Fill(Table);
            Table.TableName = "DATA";
            prepareInsertCommand();
        }

        /// <summary>
        /// Each ? is positional, so colsInsert must list columns in the INSERT order; each
        /// parameter takes its type and size from the filled Table and its value from the
        /// same-named column of each added row, so this must run after Fill.
        /// </summary>
        private void prepareInsertCommand()
        {
            Adapter.InsertCommand = new OleDbCommand();
            Adapter.InsertCommand.CommandTimeout = 30;
            Adapter.InsertCommand.CommandType = CommandType.Text;
            Adapter.InsertCommand.Connection = Adapter.SelectCommand.Connection;
            Adapter.InsertCommand.CommandText = "INSERT INTO DATA (ID, ROWID, SPISZNACKA, TYP, TYPTEXT, IDDOKUMENT, CAS, ODDIL, PORADIVODDILU, DRUHROLEVRIZENI, DATUMPRAVNIMOCI, DRUHSTAVRIZENI, IDOSOBYPUVODCE, POZNAMKA, VEDLDOKUMENT) VALUES(?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
            Adapter.InsertCommand.Parameters.Clear();
            string[] colsInsert = { "ID", "ROWID", "SPISZNACKA", "TYP", "TYPTEXT", "IDDOKUMENT", "CAS", "ODDIL", "PORADIVODDILU", "DRUHROLEVRIZENI", "DATUMPRAVNIMOCI", "DRUHSTAVRIZENI", "IDOSOBYPUVODCE", "POZNAMKA", "VEDLDOKUMENT" };
            for (int i = 0; i < colsInsert.Length; i++)
            {
                Adapter.InsertCommand.Parameters.Add("p" + i.ToString(), OleDbDataType.GetOleDbTypeFromSystemType(Table.Columns[colsInsert[i]].DataType), Table.Columns[colsInsert[i]].MaxLength, colsInsert[i]);
            }
        }
        public void Add(int ID, int ROWID, string SPISZNACKA, int TYP, string TYPTEXT, string IDDOKUMENT, DateTime CAS, string ODDIL, int PORADIVODDILU, string DRUHROLEVRIZENI, string DATUMPRAVNIMOCI, string DRUHSTAVRIZENI, string IDOSOBYPUVODCE, string POZNAMKA, string VEDLDOKUMENT)
        {
            // With the limit of 1000000, the call that finds eventsCount at 1000000 first writes
            // the staged rows to the old file, then reloads, which creates a new file because the
            // old one now counts 1000000.
            if (eventsCount >= maxEventsPerFile)
            {
                Update();
                reloadAdapter();
            }
            eventsCount += 1;
            DataRow dr = Table.NewRow();
            dr["ID"] = ID;
            dr["ROWID"] = ROWID;
            dr["SPISZNACKA"] = SPISZNACKA;
            dr["TYP"] = TYP;
            dr["TYPTEXT"] = TYPTEXT;
            dr["IDDOKUMENT"] = IDDOKUMENT;
            dr["CAS"] = CAS;
            dr["ODDIL"] = ODDIL;
            dr["PORADIVODDILU"] = PORADIVODDILU;
            dr["DRUHROLEVRIZENI"] = DRUHROLEVRIZENI;
            dr["DATUMPRAVNIMOCI"] = DATUMPRAVNIMOCI;
            dr["DRUHSTAVRIZENI"] = DRUHSTAVRIZENI;
            dr["IDOSOBYPUVODCE"] = IDOSOBYPUVODCE;
            // VEDLDOKUMENT must not be null; any text other than True, in any letter case, is
            // stored as 0.
            if (VEDLDOKUMENT.Equals("True", StringComparison.InvariantCultureIgnoreCase))
            {
                dr["VEDLDOKUMENT"] = 1;
            }
            else
            {
                dr["VEDLDOKUMENT"] = 0;
            }
            Table.Rows.Add(dr);
        }

        /// <summary>
        /// Takes the highest ROWID over all data files whose names contain DATAFILE followed by
        /// three digits, or 0 when none has rows; files with maxima 120 and 340 give 340. A file
        /// with an empty DATA table yields DBNull and is skipped.
        /// </summary>
        public static int ComputeLastEventID()
        {
            FileInfo[] datafiles = (DataFiles.GetDataFiles());
            int numMax = 0;
            foreach (FileInfo fi in datafiles)
            {
                if (!Regex.IsMatch(fi.Name, @"DATAFILE[0-9]{3}.dat"))
                {
                    continue;
                }
                OleDbCommand com = new OleDbCommand("SELECT MAX(ROWID) FROM DATA", OledbConnectionClass.Connect(fi.FullName, ""));
                object num = com.ExecuteScalar();
                if (num == null || num == (System.DBNull.Value))
                {
                    continue;
                }
                if (Convert.ToInt32(num) > numMax) numMax = Convert.ToInt32(num);
            }
            return numMax;
        }

        public int ComputeEventsCount()
        {
            OleDbCommand com = new OleDbCommand("SELECT COUNT(ROWID) FROM DATA", OledbConnectionClass.Connect(myDataFile, ""));
            object num = com.ExecuteScalar();
            if (num == null || num == (System.DBNull.Value)) return 0;
            return Convert.ToInt32(num);
        }
        public void Update()
        {
            // Only rows added since the last Fill are sent, through the insert command.
            Adapter.Update(Table);
        }
        public void Clear()
        {
            // Rows staged but not yet written by Update are discarded.
            Table.Clear();
        }

    }
}
