/*
 * Builds the settings screen for importing ZP identifiers, with two kinds of profile: import from
 * a CSV file and import from another database. Each kind is a ProfileKind whose table, next-ID
 * lookup, delete and update come from its own adapter, and whose field list is assembled here. The
 * list lookup is added to both kinds only under the account system; the group lookup, CSV settings
 * and database connection and column fields are then added per kind. Both kinds are registered in
 * Kinds before Inicialize is called.
 */
using Monitoring.Adapters;
using Monitoring.Databases.SledovaneSubjektyZP;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings of the ZP import of monitored debtors: from a CSV file (ZPModuleImportFileProfiles)
    /// or from another database (ZPModuleImportDatabaseProfiles), run by the events update.
    /// </summary>
    public class ZPImport : ModuleProfileScreen
    {
        /// <summary>
        /// The licence values are passed as lambdas, so the base reads the current Licences value
        /// each time it invokes them rather than a copy taken here.
        /// </summary>
        public ZPImport()
            : base("Import identifikátorů", Properties.Resources.ZP_background, Properties.Resources.monitoring,
                  () => Licences.ZPModuleImport, () => Licences.ZPModuleImportZPKey, () => Licences.ZPModuleImportMaximumProfiles, "ZMI1", "VerifyZPModuleKey")
        {
            // One database path and password serve every lookup query on this screen.
            string path = SledovaneSubjektyDBZP.Path, password = SledovaneSubjektyDBZP.Password;
            // With the account system, the user picks the target list; without it, UZIVATEL is
            // preset to 1 for both kinds.
            bool accounts = AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem;

            ZPModuleImportFileProfilesAdapter fileAdapter = new ZPModuleImportFileProfilesAdapter();
            ProfileKind file = new ProfileKind { Title = "Import identifikátorů ze souboru", Table = fileAdapter.Table, MaxID = () => fileAdapter.GetMaxID, Delete = fileAdapter.Delete, Update = fileAdapter.Update, NameColumn = "NAZEV" };
            ZPModuleImportDatabaseProfilesAdapter databaseAdapter = new ZPModuleImportDatabaseProfilesAdapter();
            // The command ignores its show argument and always passes false for both flags.
            ProfileKind database = new ProfileKind { Title = "Import identifikátorů z databáze", Table = databaseAdapter.Table, MaxID = () => databaseAdapter.GetMaxID, Delete = databaseAdapter.Delete, Update = databaseAdapter.Update, NameColumn = "NAZEV",
                Command = (row, show) => ConnectToDatabase.createCommand(row, false, false) };
            // Connection values preset in Defaults for the database kind only; the file kind sets
            // none of them.
            database.Defaults["PW"] = "Admin";
            database.Defaults["PRIPOJENI_TYP_SPOJENI"] = 0;
            database.Defaults["PRIPOJENI_TYP_SERVERU"] = 1;
            foreach (ProfileKind kind in new[] { file, database })
            {
                if (accounts)
                    kind.Fields.Add(Lookup("Importovat do seznamu:", "UZIVATEL", "SELECT ID, NAZEV FROM UZIVATELEZP ORDER BY NAZEV", path, password, false));
                else
                    kind.Defaults["UZIVATEL"] = 1;
            }
            // The file kind's group lookup is given no column name of its own and is handed to
            // CsvFile together with an empty string array.
            file.Fields.AddRange(CsvFile(Lookup("Importovat do skupiny:", null, "SELECT ID, NAZEV FROM SKUPINYZP ORDER BY NAZEV", path, password, false), new string[0]));
            database.Fields.Add(Lookup("Importovat do skupiny:", "SKUPINA", "SELECT ID, NAZEV FROM SKUPINYZP ORDER BY NAZEV", path, password, false));
            database.Fields.AddRange(Connection());
            database.Fields.AddRange(Locked(Edit("Tabulka:", "DOTAZ_TABULKA"), Edit("Sloupec IČ:", "DOTAZ_SLOUPEC_IC"), Edit("Sloupec název:", "DOTAZ_SLOUPEC_NAZEV"),
                Edit("Sloupec adresa:", "DOTAZ_SLOUPEC_ADRESA"), Edit("Sloupec systém:", "DOTAZ_SLOUPEC_SYSTEM"), Edit("Sloupec poznámka:", "DOTAZ_SLOUPEC_POZNAMKA"),
                Memo("Vlastní dotaz:", "DOTAZ_VLASTNI"), Memo("Příkaz před importem:", "SQL_TRANSACTION")));
            Kinds.Add(file);
            Kinds.Add(database);
            // Inicialize receives a function that subscribes apply to ZPModuleImportChanged, so
            // every licence change reruns apply; the active and maximum arguments are ignored.
            Inicialize(apply => Licences.ZPModuleImportChanged += (active, maximum) => apply());
        }
    }
}
