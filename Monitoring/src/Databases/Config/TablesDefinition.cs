/*
 * Describes the layout of 28 database tables as in-memory table objects, with one static read-only
 * property per table. Each getter creates a new MdbObjectType.MdbTableClass and sets its Name. It
 * then appends MdbColumnClass entries in a fixed order, each with a column name, an
 * MdbDatabase.DataType.Type, an optional width and nullability or primary-key flags, and returns
 * the table. No state is kept between reads, so the properties can be read in any order and any
 * number of times. Many tables share column layouts, repeated under MIR, DPH, ZP and Central name
 * parts.
 */
using System;

namespace Monitoring.Databases.Config
{
    /// <summary>
    /// The class has no fields; every member is a get-only static property that builds its result
    /// from scratch. Each read calls new MdbTableClass() and new MdbColumnClass for every column,
    /// so no table or column object is reused from an earlier read. A caller that edits a returned
    /// table therefore affects only that instance, and reading the property again yields the
    /// definition exactly as written here.
    /// </summary>
    public static class TablesDefinition
    {
        /// <summary>
        /// Defines the Registration table with 27 columns. Every column passes NotNull: true, and
        /// none passes PrimaryKey, so this definition marks no column as the row key. Text columns
        /// are given without a width, while each Varchar column carries its maximum width as the
        /// third constructor argument.
        /// </summary>
        public static MdbObjectType.MdbTableClass Registration
        {
            get
            {
                // The table object is created and named before any column is added. The name is a
                // string literal, not taken from the property name, so renaming the property
                // leaves the stored table name unchanged, and changing the literal points the
                // definition at a different table.
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "Registration";

                // ID is a Long column declared NotNull. Unlike the ID columns of Contacts,
                // Licences and the profile tables further down, it is given no PrimaryKey
                // argument.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // The identity and contact fields below are all Text and all required. Column
                // names are literal strings, so any query written against this table must spell
                // them exactly as they appear here.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SubjectType", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UserName", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Password", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Email", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Company", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FirstName", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LastName", MdbDatabase.DataType.Type.Text, NotNull: true));
                // The three Adress_ columns split an address into street, city and postal code.
                // Code reading or writing them must use the Adress_ prefix exactly as spelled in
                // these literals.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Adress_Street", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Adress_City", MdbDatabase.DataType.Type.Text, NotNull: true));
                // The Varchar widths here are upper limits: 6 characters for the postal code, 9
                // for IC and 14 for DIC. A value one character longer than its width does not fit
                // the declared column, for example a 7-character postal code.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Adress_PostalCode", MdbDatabase.DataType.Type.Varchar, 6, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IC", MdbDatabase.DataType.Type.Varchar, 9, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DIC", MdbDatabase.DataType.Type.Varchar, 14, NotNull: true));
                // The Person_ columns form a second set of first name, last name and email beside
                // the ones above, plus a phone number. One Registration row therefore carries two
                // independent name and email sets.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Person_FirstName", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Person_LastName", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Person_Email", MdbDatabase.DataType.Type.Text, NotNull: true));
                // Person_PhoneNumber is the only phone column in this table and is limited to 30
                // characters.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Person_PhoneNumber", MdbDatabase.DataType.Type.Varchar, 30, NotNull: true));
                // Verified and Blocked are the only YesNo columns in the whole file. Settings, by
                // contrast, keeps its on and off options as Long values, so the two tables store
                // flags differently.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Verified", MdbDatabase.DataType.Type.YesNo, NotNull: true));
                // VerificationCode and LicenceCode are Text without a width, unlike the
                // width-limited Varchar columns around them.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("VerificationCode", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Blocked", MdbDatabase.DataType.Type.YesNo, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LicenceCode", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MotherboardID", MdbDatabase.DataType.Type.Varchar, 100, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ApplicationVersion", MdbDatabase.DataType.Type.Varchar, 10, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ApplicationType", MdbDatabase.DataType.Type.Varchar, 10, NotNull: true));
                // Credit is stored as a Long number and is required, like every other column in
                // this table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Credit", MdbDatabase.DataType.Type.Long, NotNull: true));
                
                // The two columns after the blank line follow the same rule as those above: both
                // are Varchar with a fixed width (20 and 100) and both are NotNull.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("BlockedByPassword", MdbDatabase.DataType.Type.Varchar, 20, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("HashVerification", MdbDatabase.DataType.Type.Varchar, 100, NotNull: true));

                // The fully populated table is returned to the caller; nothing is cached, so the
                // next read repeats all 27 Add calls.
                return result;
            }
        }


        /// <summary>
        /// Defines the Settings table with 23 required columns. Apart from iDominoServer (Text) and
        /// three Varchar columns, every column is a Long. As in Registration, ID is given no
        /// PrimaryKey argument.
        /// </summary>
        public static MdbObjectType.MdbTableClass Settings
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "Settings";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // iDominoServer is the only Text column in Settings, so it has no width limit. The
                // three Varchar columns that follow are capped at 10, 20 and 20 characters.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("iDominoServer", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("CurrentModule", MdbDatabase.DataType.Type.Varchar, 10, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("CurrentAppType", MdbDatabase.DataType.Type.Varchar, 20, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("AccountSystem", MdbDatabase.DataType.Type.Varchar, 20, NotNull: true));
                // Four numbered MIR_Module columns and Import/Export pairs for DPH and ZP are all
                // Long. Each Import/Export pair is two separate columns, so the import and export
                // values can differ.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Module1", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Module2", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Module3", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Module4", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DPH_ModuleImport", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DPH_ModuleExport", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ZP_ModuleImport", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ZP_ModuleExport", MdbDatabase.DataType.Type.Long, NotNull: true));

                // This group keeps timing and on/off options as Long numbers: an interval, an
                // hour, a day and two columns whose names end in Disable. None uses the YesNo type
                // that Registration uses for its flags.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Actualization_Interval", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MIR_Automatic_Actualization_Disable", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DPH_Actualization_Hour", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DPH_Actualization_FromHTML_Disable", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DPH_Actualization_FromHTML_Day", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Export_Encoding is held as a Long, so the encoding is stored as a number rather
                // than as a name.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Export_Encoding", MdbDatabase.DataType.Type.Long, NotNull: true));
                // Three AutomaticImportFromCentralTo columns, one each for Mir, Mdph and Mzp, are
                // Long values. ShowMirDetailWindow follows the same pattern.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("AutomaticImportFromCentralToMir", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("AutomaticImportFromCentralToMdph", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("AutomaticImportFromCentralToMzp", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ShowMirDetailWindow", MdbDatabase.DataType.Type.Long, NotNull: true));


                // Returns the new Settings definition, rebuilt in full on every read.
                return result;
            }
        }


        /// <summary>
        /// Defines Contacts, the first table here whose ID passes PrimaryKey: true. All four
        /// columns are required, and Type, Email and Phone are Text without a width.
        /// </summary>
        public static MdbObjectType.MdbTableClass Contacts
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "Contacts";

                // From here on, every table marks ID as a Long NotNull primary key. Registration
                // and Settings above are the only two that do not.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Type", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Email", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("Phone", MdbDatabase.DataType.Type.Text, NotNull: true));

                return result;
            }
        }
        /// <summary>
        /// Defines Licences with 9 columns. Only ID and APPLICATION_IDENTIFIER are declared
        /// NotNull: true; the rest are passed false, so a licence row can be stored with only those
        /// two values filled in.
        /// </summary>
        public static MdbObjectType.MdbTableClass Licences
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "Licences";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                // APPLICATION_IDENTIFIER is required and limited to 20 characters.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("APPLICATION_IDENTIFIER", MdbDatabase.DataType.Type.Varchar, 20, NotNull: true));
                // LICENCE_NAME and LICENCE_NAME_SUB are optional and allow up to 100 characters
                // each.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LICENCE_NAME", MdbDatabase.DataType.Type.Varchar, 100, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LICENCE_NAME_SUB", MdbDatabase.DataType.Type.Varchar, 100, NotNull: false));                
                // EXPIRATION_DATE uses the Date type. Apart from this column, Date appears only in
                // the NEXT_EXPORT and LAST_EXPORT columns of the export profile tables.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPIRATION_DATE", MdbDatabase.DataType.Type.Date, NotNull: false));
                // MAXIMUM_IDENTIFIERS and MAXIMUM_PROFILES are optional Long values, so a row may
                // leave either limit null.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MAXIMUM_IDENTIFIERS", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("MAXIMUM_PROFILES", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("APP_KEY", MdbDatabase.DataType.Type.Varchar, 50, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("APP_TYPE", MdbDatabase.DataType.Type.Varchar, 50, false));

                // Returns the Licences definition.
                return result;
            }
        }







        /// <summary>
        /// Defines a profile table of 27 columns for file and mail export. ID is the primary key
        /// and NAME (up to 200 characters) is the only other required column. The rest cover
        /// scheduling, output format and path, and email and SMTP settings. The DPH and ZP
        /// file-mail profile tables repeat this list without EXPORT_PERSON_CHANGE, so a column
        /// added here appears in them only if it is added there as well.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailProfiles";

                // ID and NAME are the only NotNull columns; every column after them may be null.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("TYPE", MdbDatabase.DataType.Type.Varchar, 100, false));
                // EXPORT_WHEN is a Long, NEXT_EXPORT and LAST_EXPORT are Date, and LAST_ID is a
                // Long. All are nullable, so a newly created profile can exist before any export
                // time or last ID is recorded.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                // SKUPINA is a Long, while UZIVATEL is Text. The same pair of types recurs in
                // every export profile table in this file.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                // EXPORT_PERSON_CHANGE exists only in this profile table; the file-mail profile
                // tables ending in DPH and the ZP one have no such column.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_PERSON_CHANGE", MdbDatabase.DataType.Type.Long, NotNull: false));
                // FORMAT is capped at 10 characters, while FILEPATH is Text without a limit.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FORMAT", MdbDatabase.DataType.Type.Varchar, 10, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FILEPATH", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHICH_EVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                // EMAIL_FROM is limited to 200 characters. EMAIL_TO and EMAIL_SUBJECT are Text, so
                // a recipient list is not held to that width.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_FROM", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_TO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SUBJECT", MdbDatabase.DataType.Type.Text, NotNull: false));
                // The attachment and send options (EMAIL_ATT_VSE, EMAIL_ATT_PRIRUSTKY,
                // EMAIL_DONTSENDBODY, EMAIL_DONTSENDIFNOEVENTS) are Long values rather than YesNo.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_VSE", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_PRIRUSTKY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_MESSAGESTART", MdbDatabase.DataType.Type.Varchar, 0, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDBODY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDIFNOEVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                // The SMTP group keeps the server address, user name and password as Varchar up to
                // 200 characters. The port and SSL setting are Long, so a port number such as 587
                // is stored as a number.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_ADDRESS", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PORT", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_SSL", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_USERNAME", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PASSWORD", MdbDatabase.DataType.Type.Varchar, 200, false));

                // Returns the 27-column definition.
                return result;
            }
        }
        /// <summary>
        /// Defines a four-column table tied to a profile by PROFILE_ID. PROFILE_ID is a required
        /// Long, the same type as the profile tables' ID, but this definition declares no link to
        /// any profile table.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailEventTypes
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailEventTypes";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                // Each row must carry a PROFILE_ID value, since the column is NotNull.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("TYPE", MdbDatabase.DataType.Type.Long, 200, NotNull: true));
                // TYPE_TEXT is optional and limited to 200 characters, while the three columns
                // before it are required.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("TYPE_TEXT", MdbDatabase.DataType.Type.Varchar, 200, false));

                return result;
            }
        }
        /// <summary>
        /// Defines a four-column table keyed by ID with a PROFILE_ID, in which all four columns are
        /// required. STATE is text up to 50 characters and STATE_TEXT up to 200.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailCaseStates
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailCaseStates";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // STATE holds text here, whereas the TYPE column in the event-type table above is
                // a Long.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STATE", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STATE_TEXT", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));

                return result;
            }
        }


        /// <summary>
        /// Defines the first of nine tables that share one four-column layout: ID as primary key,
        /// PROFILE_ID, IDENTIFIKATOR and LASTID, all required. The others differ from it only in
        /// their names, so a change to this layout has to be repeated in each of the nine to keep
        /// them alike.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailSledIdent
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailSledIdent";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // IDENTIFIKATOR is limited to 50 characters, so a 51-character identifier does not
                // fit the declared width.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                // The column is named LASTID, without an underscore, while the profile tables use
                // LAST_ID. Queries must use the spelling that belongs to each table. It is also
                // NotNull here, whereas LAST_ID in the profile tables is nullable.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                return result;
            }
        }









        /// <summary>
        /// Defines a 9-column import profile table keyed by ID, with NAZEV as the only other
        /// required column. The file and structure columns are Text. The two SMAZ_ columns at the
        /// end are Long; the DPH and ZP import file tables carry only the first seven columns.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleImportFileProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleImportFileProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                // NAZEV is required Text, while SOUBOR, XML_TAG and both STRUKTURA columns are
                // optional Text.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SOUBOR", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("XML_TAG", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_CSV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_XML", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                // The SMAZ_NEIMPORTOVANE pair appears only in the two MIR import profile tables.
                // None of the import tables ending in DPH, nor the ZP ones, has them.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZ_NEIMPORTOVANE", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZ_NEIMPORTOVANE_VYSLEDKY", MdbDatabase.DataType.Type.Long, NotNull: false));

                return result;
            }
        }
        /// <summary>
        /// Defines a 27-column import profile table for database sources. After ID and the required
        /// NAZEV, it has PW, a PRIPOJENI_ group, a DOTAZ_ group, SKUPINA, UZIVATEL, notes and the
        /// SMAZ_ pair. Every column except ID, NAZEV, SKUPINA and the SMAZ_ pair is optional Text.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleImportDatabaseProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleImportDatabaseProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                // PW and the PRIPOJENI_ columns are optional Text without width limits. This same
                // run of columns recurs in every database profile table below.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_TABULKA and the DOTAZ_SLOUPEC_ columns are all optional Text; none of them
                // is typed as Date or Long, even where the name suggests a date.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_IC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // These four DOTAZ_SLOUPEC_ columns (RC, PRIJMENI, JMENO, DATUMNAROZENI) appear
                // only in this import table. The DPH and ZP import database tables do not have
                // them.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_RC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PRIJMENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUMNAROZENI", MdbDatabase.DataType.Type.Text, NotNull: false));

                // SKUPINA is a Long here, matching its type in the export profile tables.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // SQL_TRANSACTION appears only in the three import database profile tables; none
                // of the export database tables has it.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SQL_TRANSACTION", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DALSI_POZNAMKY", MdbDatabase.DataType.Type.Text, NotNull: false));

                // The SMAZ_NEIMPORTOVANE pair is repeated here with the same Long type as in the
                // import file profile table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZ_NEIMPORTOVANE", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZ_NEIMPORTOVANE_VYSLEDKY", MdbDatabase.DataType.Type.Long, NotNull: false));

                // Returns the 27-column definition.
                return result;
            }
        }


        /// <summary>
        /// Defines a 36-column export profile table for database targets. It begins with the same
        /// scheduling columns as the file-mail profiles, then adds PW, the PRIPOJENI_ group and a
        /// long DOTAZ_SLOUPEC_ group. It ends with DALSI_POZNAMKY, and it has no SQL_TRANSACTION or
        /// SMAZ_ columns.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                // EXPORT_WHEN, NEXT_EXPORT and LAST_EXPORT keep the same types as in the file-mail
                // profile tables (Long, Date, Date), so code that handles both kinds of profile
                // can read these columns the same way.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));

                // LAST_ID, SKUPINA and UZIVATEL follow the pattern of the file-mail profiles:
                // Long, Long and Text, all nullable.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_SLOUPEC_ID appears in all four export database profile tables, but in none
                // of the import ones.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ID", MdbDatabase.DataType.Type.Text, NotNull: false));

                // This run of DOTAZ_SLOUPEC_ columns is specific to this MIR export table. The DPH
                // and ZP export tables share only IC, RC, NAZEV, ADRESA, SYSTEM and POZNAMKA with
                // it, and the DPH one lacks IC and RC.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SPIS_ZNACKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_IC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_RC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_SLOUPEC_DATUM_A_CAS and DOTAZ_SLOUPEC_DATUM_PR_MOCI are Text like every
                // other DOTAZ_SLOUPEC_ column, not Date.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUM_A_CAS", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_TYP_UDALOSTI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POPIS_UDALOSTI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PDF_DOKUMENT", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ODDIL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PORADI_V_ODDILU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUM_PR_MOCI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_STAV_RIZENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_VLASTNI sits among the column entries in the Add order, but it is a
                // separate Text column like the rest.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_SLOUPEC_UZIVATEL_SKUPINA is present in all four export database profile
                // tables.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // DALSI_POZNAMKY ends this table. The DPH and ZP export database profile tables do
                // not include it.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DALSI_POZNAMKY", MdbDatabase.DataType.Type.Text, NotNull: false));

                // Returns the 36-column definition.
                return result;
            }
        }



        /// <summary>
        /// Defines a database-export table with the shared four-column layout of ID, PROFILE_ID,
        /// IDENTIFIKATOR (up to 50 characters) and LASTID, all required.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseSledIdent
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseSledIdent";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the four-column definition, identical to the other eight except for its
                // name.
                return result;
            }
        }










        /// <summary>
        /// Defines the DPH file-mail export profile table. Its 26 columns match the MIR file-mail
        /// profile one by one, in the same order and with the same types, except that
        /// EXPORT_PERSON_CHANGE is left out.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailProfilesDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailProfilesDPH";

                // As in the other profile tables, only ID and NAME (up to 200 characters) are
                // required.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("TYPE", MdbDatabase.DataType.Type.Varchar, 100, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                // LAST_ID comes directly after LAST_EXPORT here, because EXPORT_PERSON_CHANGE is
                // not part of this table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FORMAT", MdbDatabase.DataType.Type.Varchar, 10, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FILEPATH", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHICH_EVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_FROM", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_TO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SUBJECT", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_VSE", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_PRIRUSTKY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_MESSAGESTART", MdbDatabase.DataType.Type.Varchar, 0, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDBODY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDIFNOEVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                // The SMTP columns repeat the MIR profile types: Varchar 200 for the address, user
                // name and password, and Long for the port and SSL.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_ADDRESS", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PORT", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_SSL", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_USERNAME", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PASSWORD", MdbDatabase.DataType.Type.Varchar, 200, false));

                // Returns the 26-column definition.
                return result;
            }
        }



        /// <summary>
        /// Defines the DPH file-mail table with the shared four-column layout: ID primary key, then
        /// PROFILE_ID, IDENTIFIKATOR and LASTID, all required.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailSledIdentDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailSledIdentDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the definition, which differs from the other eight four-column tables
                // only by name.
                return result;
            }
        }









        /// <summary>
        /// Defines a 7-column DPH import file profile table. It has the same first seven columns as
        /// the MIR import file profiles, with NAZEV required, but omits the two SMAZ_ columns.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleImportFileProfilesDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleImportFileProfilesDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SOUBOR", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("XML_TAG", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_CSV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_XML", MdbDatabase.DataType.Type.Text, NotNull: false));
                // UZIVATEL is the last column; no SMAZ_ columns follow it in this table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
               

                // Returns the 7-column definition.
                return result;
            }
        }
        /// <summary>
        /// Defines a 26-column DPH import database profile table. Compared with the MIR import
        /// database table, it adds DOTAZ_SLOUPEC_DIC and four account columns, and drops the
        /// RC/PRIJMENI/JMENO/DATUMNAROZENI entries and the SMAZ_ pair.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleImportDatabaseProfilesDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleImportDatabaseProfilesDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_IC", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_SLOUPEC_DIC is inserted between IC and NAZEV. The Add order puts it in
                // that position within the column list.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DIC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                
                // The four columns UCET, PREDCISLI, CISLO and KODBANKY also appear, in the same
                // order, in the DPH Ucty export profile table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UCET", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PREDCISLI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_CISLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_KODBANKY", MdbDatabase.DataType.Type.Text, NotNull: false));

                // SKUPINA (Long), DOTAZ_VLASTNI, SQL_TRANSACTION, UZIVATEL and DALSI_POZNAMKY
                // close the table, matching the tail of the MIR import database table except for
                // the SMAZ_ pair.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SQL_TRANSACTION", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DALSI_POZNAMKY", MdbDatabase.DataType.Type.Text, NotNull: false));
                
                // Returns the 26-column definition.
                return result;
            }
        }


        /// <summary>
        /// Defines a 33-column DPH export database profile table. It shares the scheduling, PW,
        /// PRIPOJENI_, DOTAZ_TABULKA and DOTAZ_SLOUPEC_ID columns with the MIR version, then uses
        /// its own set of DOTAZ_SLOUPEC_ columns and ends with the SMAZAT_PREDCHOZI pair instead of
        /// DALSI_POZNAMKY.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseProfilesDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseProfilesDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                // The scheduling columns keep their usual types: EXPORT_WHEN Long, and NEXT_EXPORT
                // and LAST_EXPORT Date.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));

                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ID", MdbDatabase.DataType.Type.Text, NotNull: false));

                // These DOTAZ_SLOUPEC_ entries, from DIC to POSL_AKTUALIZACE, are all optional
                // Text. Several of them (CELKOVY_STAV, PLATCE_DPH, NESPOLEHLIVY_PLATCE,
                // DATUM_ZVEREJNENI, TYP_OSOBY) appear in no other table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DIC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_CELKOVY_STAV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PLATCE_DPH", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NESPOLEHLIVY_PLATCE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUM_ZVEREJNENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_TYP_OSOBY", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POSL_AKTUALIZACE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // SMAZAT_PREDCHOZI is a Long and SMAZAT_PREDCHOZI_SLOUPEC is Text. The pair
                // appears only in the two DPH export database profile tables.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZAT_PREDCHOZI", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZAT_PREDCHOZI_SLOUPEC", MdbDatabase.DataType.Type.Text, NotNull: false));
                

                // Returns the 33-column definition.
                return result;
            }
        }


        /// <summary>
        /// Defines the DPH database-export table with the shared four-column layout, all required
        /// and keyed by ID.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseSledIdentDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseSledIdentDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // Returns the definition directly after the last Add, with the same four columns
                // as the other eight tables of this layout.
                return result;
            }
        }




        /// <summary>
        /// Defines a 32-column DPH export profile table for account data. It shares the leading
        /// columns and the SMAZAT_PREDCHOZI pair with the other DPH export database profile table.
        /// It differs in its DOTAZ_SLOUPEC_ columns and in having two extra custom-query columns.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseUctyProfilesDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseUctyProfilesDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));

                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ID", MdbDatabase.DataType.Type.Text, NotNull: false));

                // DOTAZ_SLOUPEC_DIC is the only column from the other DPH export table's
                // DOTAZ_SLOUPEC_ set repeated here before the account columns.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DIC", MdbDatabase.DataType.Type.Text, NotNull: false));

                // The four account columns match those of the DPH import database profile table in
                // name, order and type.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UCET", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_PREDCISLI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_CISLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_KODBANKY", MdbDatabase.DataType.Type.Text, NotNull: false));


                // The two DATUMZVEREJNENI columns are written without the underscore used in
                // DOTAZ_SLOUPEC_DATUM_ZVEREJNENI in the other DPH export table, so the names
                // differ between the two tables. Both are Text, not Date.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUMZVEREJNENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI", MdbDatabase.DataType.Type.Text, NotNull: false));

                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POSL_AKTUALIZACE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_VLASTNI_INSERT and DOTAZ_VLASTNI_UPDATE exist only in this table,
                // alongside the plain DOTAZ_VLASTNI that other profile tables also carry.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI_INSERT", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI_UPDATE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // The SMAZAT_PREDCHOZI pair repeats here with the same Long and Text types as in
                // the other DPH export database profile table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZAT_PREDCHOZI", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SMAZAT_PREDCHOZI_SLOUPEC", MdbDatabase.DataType.Type.Text, NotNull: false));


                // Returns the 32-column definition.
                return result;
            }
        }
        /// <summary>
        /// Defines the account-export table with the shared four-column layout: ID primary key,
        /// PROFILE_ID, IDENTIFIKATOR up to 50 characters and LASTID, all required.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseUctySledIdentDPH
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseUctySledIdentDPH";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the four-column definition.
                return result;
            }
        }








        /// <summary>
        /// Defines the ZP file-mail export profile table. Its 26 columns repeat the DPH variant
        /// exactly in order and types, and likewise omit EXPORT_PERSON_CHANGE.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleExportFileMailProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleExportFileMailProfiles";

                // Only ID and NAME are required, as in every export profile table here.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("TYPE", MdbDatabase.DataType.Type.Varchar, 100, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FORMAT", MdbDatabase.DataType.Type.Varchar, 10, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("FILEPATH", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHICH_EVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_FROM", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_TO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SUBJECT", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_VSE", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_ATT_PRIRUSTKY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_MESSAGESTART", MdbDatabase.DataType.Type.Varchar, 0, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDBODY", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_DONTSENDIFNOEVENTS", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_ADDRESS", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PORT", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_SSL", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_USERNAME", MdbDatabase.DataType.Type.Varchar, 200, false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EMAIL_SMTP_PASSWORD", MdbDatabase.DataType.Type.Varchar, 200, false));

                // Returns the 26-column definition.
                return result;
            }
        }



        /// <summary>
        /// Defines the ZP file-mail table with the shared four-column layout, all columns required.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleExportFileMailSledIdent
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleExportFileMailSledIdent";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the four-column definition.
                return result;
            }
        }









        /// <summary>
        /// Defines the ZP import file profile table with the same seven columns as the DPH one: ID,
        /// required NAZEV and five optional Text columns, without the SMAZ_ pair.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleImportFileProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleImportFileProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SOUBOR", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("XML_TAG", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_CSV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("STRUKTURA_XML", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));


                // Returns the 7-column definition.
                return result;
            }
        }
        /// <summary>
        /// Defines a 21-column ZP import database profile table. It contains the first sixteen
        /// columns of the MIR import database table plus SKUPINA, DOTAZ_VLASTNI, SQL_TRANSACTION,
        /// UZIVATEL and DALSI_POZNAMKY. It has none of the extra DOTAZ_SLOUPEC_ entries of the MIR
        /// or DPH versions and no SMAZ_ pair.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleImportDatabaseProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleImportDatabaseProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAZEV", MdbDatabase.DataType.Type.Text, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_IC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // SKUPINA is the only Long column here besides ID; every other non-key column is
                // optional Text.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SQL_TRANSACTION", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DALSI_POZNAMKY", MdbDatabase.DataType.Type.Text, NotNull: false));

                // Returns the 21-column definition.
                return result;
            }
        }


        /// <summary>
        /// Defines a 29-column ZP export database profile table. It shares its leading scheduling,
        /// PW, PRIPOJENI_, DOTAZ_TABULKA and DOTAZ_SLOUPEC_ID columns with the other export
        /// database profiles, then adds its own DOTAZ_SLOUPEC_ set. It has neither DALSI_POZNAMKY
        /// nor the SMAZAT_PREDCHOZI pair.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleExportDatabaseProfiles
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleExportDatabaseProfiles";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NAME", MdbDatabase.DataType.Type.Varchar, 200, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("EXPORT_WHEN", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("NEXT_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_EXPORT", MdbDatabase.DataType.Type.Date, NotNull: false));

                result.Columns.Add(new MdbObjectType.MdbColumnClass("LAST_ID", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("SKUPINA", MdbDatabase.DataType.Type.Long, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("UZIVATEL", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PW", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SPOJENI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_TYP_SERVERU", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_DATABAZE", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_UZIV_JMENO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_HESLO", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PRIPOJENI_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_TABULKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ID", MdbDatabase.DataType.Type.Text, NotNull: false));

                // IC, RC, NAZEV, ADRESA, SYSTEM and POZNAMKA also appear in the MIR export
                // database table. DLUH and TYP appear only here.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_IC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_RC", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_NAZEV", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_ADRESA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_SYSTEM", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_POZNAMKA", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_DLUH", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_TYP", MdbDatabase.DataType.Type.Text, NotNull: false));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_VLASTNI", MdbDatabase.DataType.Type.Text, NotNull: false));
                // DOTAZ_SLOUPEC_UZIVATEL_SKUPINA is the column all four export database profile
                // tables have in common near their end.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_UZIVATEL_SKUPINA", MdbDatabase.DataType.Type.Text, NotNull: false));

                // DOTAZ_SLOUPEC_STATUS_TEXT is the last column and exists only in this table.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("DOTAZ_SLOUPEC_STATUS_TEXT", MdbDatabase.DataType.Type.Text, NotNull: false));



                // Returns the 29-column definition.
                return result;
            }
        }



        /// <summary>
        /// Defines the ZP database-export table with the shared four-column layout: ID primary key,
        /// then PROFILE_ID, IDENTIFIKATOR and LASTID, all required.
        /// </summary>
        public static MdbObjectType.MdbTableClass ZPModuleExportDatabaseSledIdent
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "ZPModuleExportDatabaseSledIdent";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the four-column definition.
                return result;
            }
        }











        /// <summary>
        /// Defines a table whose name ends in Central, using the same four required columns as the
        /// other tables of this layout. Only the table name tells it apart from
        /// MIRModuleExportDatabaseSledIdent.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportDatabaseSledIdentCentral
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportDatabaseSledIdentCentral";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                // LASTID is a required Long here as well, so each row must hold a number in it.
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));

                // Returns the four-column definition.
                return result;
            }
        }






        /// <summary>
        /// Defines the Central counterpart of MIRModuleExportFileMailSledIdent, with the same four
        /// required columns and a different table name.
        /// </summary>
        public static MdbObjectType.MdbTableClass MIRModuleExportFileMailSledIdentCentral
        {
            get
            {
                MdbObjectType.MdbTableClass result = new MdbObjectType.MdbTableClass();
                result.Name = "MIRModuleExportFileMailSledIdentCentral";

                result.Columns.Add(new MdbObjectType.MdbColumnClass("ID", MdbDatabase.DataType.Type.Long, NotNull: true, PrimaryKey: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("PROFILE_ID", MdbDatabase.DataType.Type.Long, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("IDENTIFIKATOR", MdbDatabase.DataType.Type.Varchar, 50, NotNull: true));
                result.Columns.Add(new MdbObjectType.MdbColumnClass("LASTID", MdbDatabase.DataType.Type.Long, NotNull: true));
                // Returns the last definition in the class, built in the same way as every other
                // property.
                return result;
            }
        }
    }


}
