/*
 * Builds empty DataTable schemas: one table of parsed HTML tags with their start and end positions
 * and nesting LEVEL, and three result tables for company, registration and account data. Each call
 * returns a new table that the caller fills independently. The tags, company and registration
 * tables are keyed on ID, and the account table on DIC plus UCET. The ID_COMPANY columns have no
 * DataRelation or foreign key constraint, so the filling code must keep them consistent.
 */
using System;
using System.Data;

namespace ADISREGParser
{
    public class DataTables
    {
        /// <summary>
        /// MainCyclus filters this table by ID, LEVEL and START_TAG_NAME. Because ID is the primary
        /// key, adding a row with an existing or null ID throws.
        /// </summary>
        public static DataTable CreateTagsDataTable()
        {
            DataTable dtTags = new DataTable();
            dtTags.Columns.Add("ID", typeof(int));
            dtTags.Columns.Add("START_TAG_NAME", typeof(string));
            dtTags.Columns.Add("START_TAG_POSITION", typeof(int));
            dtTags.Columns.Add("END_TAG_NAME", typeof(string));
            dtTags.Columns.Add("END_TAG_POSITION", typeof(int));
            dtTags.Columns.Add("LEVEL", typeof(int));
            // Create Prymary key
            DataColumn[] PrimaryKeyColumns = new DataColumn[1];
            PrimaryKeyColumns[0] = dtTags.Columns["ID"];
            dtTags.PrimaryKey = PrimaryKeyColumns;

            return dtTags;
        }

        public static DataTable CreateCompanyDataTable()
        {
            DataTable dtCompany = new DataTable();
            dtCompany.Columns.Add("ID", typeof(int));
            dtCompany.Columns.Add("DIC", typeof(string));
            dtCompany.Columns.Add("TYP", typeof(string));
            dtCompany.Columns.Add("NALEZENO", typeof(string));
            dtCompany.Columns.Add("NAZEV", typeof(string));
            dtCompany.Columns.Add("ADRESA", typeof(string));
            dtCompany.Columns.Add("FINANCNI_URAD", typeof(string));
            dtCompany.Columns.Add("FINANCNI_URAD_ADRESA", typeof(string));
            dtCompany.Columns.Add("FINANCNI_URAD_DATUM", typeof(string));
            dtCompany.Columns.Add("NESPOLEHLIVY_PLATCE", typeof(string));
            // Only these two company columns are DateTime; the other values, including
            // FINANCNI_URAD_DATUM, are strings.
            dtCompany.Columns.Add("NESPOLEHLIVY_PLATCE_OD", typeof(DateTime));
            dtCompany.Columns.Add("NESPOLEHLIVY_PLATCE_DATUM_ZVEREJNENI", typeof(DateTime));
            dtCompany.Columns.Add("PLATCE_DPH", typeof(string));
            dtCompany.Columns.Add("NESPOLEHLIVY_PLATCE_TEXT", typeof(string));
            dtCompany.Columns.Add("CELKOVY_STAV", typeof(string));
            dtCompany.Columns.Add("DIC_JOIN", typeof(string));
            dtCompany.Columns.Add("DIC_SKUPINOVE", typeof(string));
            dtCompany.Columns.Add("ORIGINAL_XML", typeof(string));
            dtCompany.Columns.Add("DIC_ORIGINAL", typeof(string));

            DataColumn[] PrimaryKeyColumns = new DataColumn[1];
            PrimaryKeyColumns[0] = dtCompany.Columns["ID"];
            dtCompany.PrimaryKey = PrimaryKeyColumns;

            return dtCompany;
        }
        public static DataTable CreateRegistraceDataTable()
        {
            DataTable dtRegistrace = new DataTable();
            dtRegistrace.Columns.Add("ID", typeof(int));
            dtRegistrace.Columns.Add("ID_COMPANY", typeof(int));
            dtRegistrace.Columns.Add("TYP_REGISTRACE", typeof(string));
            dtRegistrace.Columns.Add("DATUM_UCINNOSTI", typeof(DateTime));
            dtRegistrace.Columns.Add("DATUM_ZRUSENI", typeof(DateTime));
            dtRegistrace.Columns.Add("DIC", typeof(string));
            dtRegistrace.Columns.Add("STAV", typeof(string));

            DataColumn[] PrimaryKeyColumns = new DataColumn[1];
            PrimaryKeyColumns[0] = dtRegistrace.Columns["ID"];
            dtRegistrace.PrimaryKey = PrimaryKeyColumns;

            return dtRegistrace;
        }

        public static DataTable CreateUctyDataTable()
        {
            DataTable dtUcty = new DataTable();
            dtUcty.Columns.Add("ID", typeof(int));
            dtUcty.Columns.Add("ID_COMPANY", typeof(int));
            dtUcty.Columns.Add("DIC", typeof(string));
            dtUcty.Columns.Add("PREDCISLI", typeof(string));
            dtUcty.Columns.Add("CISLO", typeof(string));
            dtUcty.Columns.Add("KODBANKY", typeof(string));
            dtUcty.Columns.Add("DATUMZVEREJNENI", typeof(DateTime));
            dtUcty.Columns.Add("DATUMZVEREJNENIUKONCENI", typeof(DateTime));
            dtUcty.Columns.Add("UCET", typeof(string));

            // Composite key: the same UCET may appear under different DIC values, but a repeated
            // DIC and UCET pair throws ConstraintException.
            DataColumn[] PrimaryKeyColumns = new DataColumn[2];
            PrimaryKeyColumns[0] = dtUcty.Columns["DIC"];
            PrimaryKeyColumns[1] = dtUcty.Columns["UCET"];
            dtUcty.PrimaryKey = PrimaryKeyColumns;

            return dtUcty;
        }

    }
}
