/*
 * Defines the schemas of the SledovaneSubjekty, Skupiny, Uzivatele, SledovaneSpisZnacky and
 * ImportFromCentralGroups tables, building a new MdbTableClass on every property read.
 * SledovaneSubjekty has twelve fixed columns, followed by one column for each entry of
 * Poznamky.notes.MIR. Its shape therefore depends on what that collection holds at the moment of
 * the read. GetPoznamkyColumns lists ID, DATATYPE, NAME and TEXT_NAME. Two of these names match
 * the fields read from each MIR entry.
 */
using System;
using System.Collections.Generic;
using MdbObjectType;
using Monitoring;
using MdbDatabase;

namespace Monitoring.Databases.SledovaneSubjekty
{
    public static class TablesDefinition
    {
        public static MdbObjectType.MdbTableClass SledovaneSubjekty
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "SledovaneSubjekty";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, false, true));
                // IC and RC are text of size 10, NAZEV 255, JMENO and PRIJMENI 200 and
                // DATUMNAROZENI 50, while ADRESA, POZNAMKA and USERSYS are Text passed size 0.
                _table.Columns.Add(new MdbColumnClass("IC", DataType.Type.Text, 10, false, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Text, 255, false, true));
                _table.Columns.Add(new MdbColumnClass("ADRESA", DataType.Type.Text, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("POZNAMKA", DataType.Type.Text, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("USERSYS", DataType.Type.Text, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SKUPINA", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("RC", DataType.Type.Text, 10, false, true));
                _table.Columns.Add(new MdbColumnClass("JMENO", DataType.Type.Text, 200, false, true));
                _table.Columns.Add(new MdbColumnClass("PRIJMENI", DataType.Type.Text, 200, false, true));
                _table.Columns.Add(new MdbColumnClass("DATUMNAROZENI", DataType.Type.Text, 50, false, true));
                _table.Columns.Add(new MdbColumnClass("AKTUALIZOVANO_ZE_SOUBORU", DataType.Type.Integer, 0, false, true));


                // Appends one column per Col entry after the twelve fixed ones, taking its name
                // from NAME and its type from the numeric code in DATATYPE; an empty collection
                // leaves only the fixed columns.
                foreach (Col item in Poznamky.notes.MIR)
                {
                    MdbColumnClass column = new MdbColumnClass();
                    column.Name = item.NAME;
                    // int.Parse throws for null, non-numeric or out-of-range text, and the
                    // exception leaves the getter, so one bad entry means no table is returned at
                    // all, not a table missing one column.
                    int dataType = int.Parse(item.DATATYPE);
                    switch (dataType)
                    {
                        case 0: column.Type = DataType.Type.Integer; break;
                        case 1: column.Type = DataType.Type.Text; break;
                        case 2: column.Type = DataType.Type.Memo; break;
                        case 3: column.Type = DataType.Type.DateTime; break;
                        // Codes 0 to 3 map to Integer, Text, Memo and DateTime; any other number,
                        // for example 7 or -1, falls back to Text.
                        default: column.Type = DataType.Type.Text; break;
                    }
                    // Both flags are set explicitly here, but no size is assigned, so these
                    // columns keep whatever size the parameterless constructor gives.
                    column.Index = false;
                    column.AutoIncrement = false;
                    _table.Columns.Add(column);
                }

                return _table;
            }
        }

        public static List<MdbColumnClass> GetPoznamkyColumns
        {
            get
            {
                // Returns a plain list, not an MdbTableClass, so no table name comes with it; NAME
                // is limited to 15 characters and TEXT_NAME to 30.
                List<MdbColumnClass> list = new List<MdbColumnClass>();

                list.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                list.Add(new MdbColumnClass("DATATYPE", DataType.Type.Text, 20, false, true));
                list.Add(new MdbColumnClass("NAME", DataType.Type.Text, 15, false, true));
                list.Add(new MdbColumnClass("TEXT_NAME", DataType.Type.Text, 30, false, true));

                return list;
            }
        }

        public static MdbObjectType.MdbTableClass Skupiny
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "Skupiny";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("ID_UZIVATEL", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Memo, 0, false, true));

                // The six integer COMPARE_ columns are named after the SledovaneSubjekty columns
                // NAZEV, JMENO, PRIJMENI, IC, RC and DATUMNAROZENI.
                _table.Columns.Add(new MdbColumnClass("COMPARE_NAZEV", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_JMENO", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_PRIJMENI", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_IC", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_RC", DataType.Type.Integer, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("COMPARE_DATUMNAROZENI", DataType.Type.Integer, 0, false, true));

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass Uzivatele
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "Uzivatele";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("NAZEV", DataType.Type.Memo, 0, false, true));

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass SledovaneSpisZnacky
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "SledovaneSpisZnacky";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                _table.Columns.Add(new MdbColumnClass("SPISZNACKA", DataType.Type.Text, 100, false, true));
                // IC here is limited to 8 characters, while the IC column of SledovaneSubjekty
                // allows 10.
                _table.Columns.Add(new MdbColumnClass("IC", DataType.Type.Text, 8, false, true));
                _table.Columns.Add(new MdbColumnClass("SLEDOVAT", DataType.Type.Integer, 0, false, true));
                // SLEDOVANOOD and SLEDOVANODO are the only DateTime columns among this file's
                // fixed schemas.
                _table.Columns.Add(new MdbColumnClass("SLEDOVANOOD", DataType.Type.DateTime, 0, false, true));
                _table.Columns.Add(new MdbColumnClass("SLEDOVANODO", DataType.Type.DateTime, 0, false, true));

                return _table;
            }
        }

        public static MdbObjectType.MdbTableClass ImportFromCentralGroups
        {
            get
            {
                MdbTableClass _table = new MdbTableClass();
                _table.Name = "ImportFromCentralGroups";

                _table.Columns.Add(new MdbColumnClass("ID", DataType.Type.Integer, 0, true, true));
                // SKUPINA is text of up to 100 characters, unlike the integer SKUPINA column of
                // SledovaneSubjekty.
                _table.Columns.Add(new MdbColumnClass("SKUPINA", DataType.Type.Text, 100, false, true));

                return _table;
            }
        }
    }
}
