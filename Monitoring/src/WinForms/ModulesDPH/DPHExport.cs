/*
 * Builds the settings screen for exporting DPH results, with three kinds of profile: to a file or
 * by e-mail, to another database, and of bank accounts to another database. Each ProfileKind takes
 * its table, next-ID lookup, delete and update from its own adapter, and the database and accounts
 * kinds also get a command builder from ConnectToDatabase. Fields shared by all three kinds are
 * added first. The file kind then gets its file, e-mail and SMTP fields. The two database kinds
 * get connection fields and the table, ID and DIČ columns, then their own columns, and finally the
 * delete-previous options. The kinds are registered in the order file, database, accounts, and
 * Inicialize hooks licence changes.
 */
using System.Collections.Generic;
using Monitoring.Adapters;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.WinForms.Modules;

namespace Monitoring.WinForms.ModulesDPH
{
    /// <summary>
    /// Settings of the DPH export of the VAT payers' results: to a file or by e-mail
    /// (MIRModuleExportFileMailProfilesDPH), to another database (MIRModuleExportDatabaseProfilesDPH),
    /// and of the payers' bank accounts to another database (MIRModuleExportDatabaseUctyProfilesDPH),
    /// run by the events update.
    /// </summary>
    public class DPHExport : ModuleProfileScreen
    {
        public DPHExport()
            : base("Export výsledků", Properties.Resources.DPH_background, Properties.Resources.monitoring,
                  () => Licences.DPHModuleExport, () => Licences.DPHModuleExportDPHKey, () => Licences.DPHModuleExportMaximumProfiles, "DME1", "VerifyDPHModuleKey")
        {
            // Three separate adapters, one per profile table; each ProfileKind below uses only its
            // own adapter.
            MIRModuleExportFileMailProfilesDPHAdapter fileAdapter = new MIRModuleExportFileMailProfilesDPHAdapter();
            MIRModuleExportDatabaseProfilesDPHAdapter databaseAdapter = new MIRModuleExportDatabaseProfilesDPHAdapter();
            MIRModuleExportDatabaseUctyProfilesDPHAdapter accountsAdapter = new MIRModuleExportDatabaseUctyProfilesDPHAdapter();
            ProfileKind file = new ProfileKind { Title = "Export do souboru/emailu", Table = fileAdapter.Table, MaxID = () => fileAdapter.GetMaxID, Delete = fileAdapter.Delete, Update = fileAdapter.Update };
            ProfileKind database = new ProfileKind { Title = "Export do databáze", Table = databaseAdapter.Table, MaxID = () => databaseAdapter.GetMaxID, Delete = databaseAdapter.Delete, Update = databaseAdapter.Update,
                Command = ConnectToDatabase.createCommandExportDPH };
            ProfileKind accounts = new ProfileKind { Title = "Export bankovních účtů do databáze", Table = accountsAdapter.Table, MaxID = () => accountsAdapter.GetMaxID, Delete = i => accountsAdapter.Delete(i), Update = accountsAdapter.Update,
                Command = ConnectToDatabase.createCommandExportUctyDPH };
            foreach (ProfileKind kind in new[] { file, database, accounts })
            {
                // Every kind starts with EXPORT_WHEN set to 0, and its first field is the
                // export-when choice.
                kind.Defaults["EXPORT_WHEN"] = 0;
                kind.Fields.Add(ExportWhen());
                // These three Info fields show NEXT_EXPORT, LAST_EXPORT and LAST_ID through the
                // given format strings; the two times are shown as day.month.year and
                // hours:minutes.
                kind.Fields.Add(Info("Příští export:", "NEXT_EXPORT", "{0:dd.MM.yyyy HH:mm}"));
                kind.Fields.Add(Info("Poslední export:", "LAST_EXPORT", "{0:dd.MM.yyyy HH:mm}"));
                kind.Fields.Add(Info("Poslední exportované ID:", "LAST_ID", "{0}"));
                // Without the account system, no list field is shown and UZIVATEL is preset to 1;
                // the group lookup below is added in both cases.
                if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                    kind.Fields.Add(Lookup("Seznam:", "UZIVATEL", "SELECT ID, NAZEV FROM UZIVATELEDPH ORDER BY NAZEV", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password, true));
                else
                    kind.Defaults["UZIVATEL"] = 1;
                kind.Fields.Add(Lookup("Skupina:", "SKUPINA", "SELECT ID, NAZEV FROM SKUPINYDPH ORDER BY NAZEV", SledovaneSubjektyDBDPH.Path, SledovaneSubjektyDBDPH.Password, true));
            }
            // TYPE 0 matches the first entry of the Typ exportu choice, so a new profile starts as
            // a file export.
            file.Defaults["TYPE"] = 0;
            // Each Choice pairs its labels with stored values by position; FORMAT stores the
            // strings XML and CSV, while TYPE, EXPORT_WHICH_EVENTS and EMAIL_SMTP store 0 or 1.
            // The file fields and the e-mail and SMTP fields all sit in one list for this kind.
            file.Fields.AddRange(new[] {
                Choice("Typ exportu:", "TYPE", new[] { "Export do souboru", "Odeslání emailem" }, new object[] { 0, 1 }),
                Choice("Formát souboru:", "FORMAT", new[] { "XML", "CSV" }, new object[] { "XML", "CSV" }),
                Edit("Soubor:", "FILEPATH"),
                Choice("Exportovat:", "EXPORT_WHICH_EVENTS", new[] { "Všechny události", "Pouze nové události" }, new object[] { 0, 1 }),
                Edit("Odesílatel:", "EMAIL_FROM"), Edit("Příjemci:", "EMAIL_TO"), Edit("Předmět:", "EMAIL_SUBJECT"),
                Check("Přiložit kompletní historii", "EMAIL_ATT_VSE"), Check("Přiložit přírůstky", "EMAIL_ATT_PRIRUSTKY"),
                Memo("Začátek zprávy:", "EMAIL_MESSAGESTART"), Check("Neodesílat tělo zprávy", "EMAIL_DONTSENDBODY"),
                Check("Neodesílat, pokud nejsou nové události", "EMAIL_DONTSENDIFNOEVENTS"),
                Choice("SMTP server:", "EMAIL_SMTP", new[] { "syleLin SMTP server", "Vlastní SMTP server" }, new object[] { 0, 1 }),
                Edit("Adresa SMTP serveru:", "EMAIL_SMTP_ADDRESS"), Edit("Port:", "EMAIL_SMTP_PORT"), Check("Použít SSL", "EMAIL_SMTP_SSL"),
                Edit("Uživatelské jméno:", "EMAIL_SMTP_USERNAME"), Password("Heslo:", "EMAIL_SMTP_PASSWORD") });
            // The two database kinds share the same connection defaults, connection fields and
            // first three locked columns, so these come before the columns each kind adds.
            foreach (ProfileKind kind in new[] { database, accounts })
            {
                kind.Defaults["PW"] = "Admin";
                kind.Defaults["PRIPOJENI_TYP_SPOJENI"] = 0;
                kind.Defaults["PRIPOJENI_TYP_SERVERU"] = 1;
                kind.Fields.AddRange(Connection());
                kind.Fields.AddRange(Locked(Edit("Tabulka:", "DOTAZ_TABULKA"), Edit("Sloupec ID:", "DOTAZ_SLOUPEC_ID"), Edit("Sloupec DIČ:", "DOTAZ_SLOUPEC_DIC")));
            }
            // Result columns for the database kind only, ending with a single custom command.
            database.Fields.AddRange(Locked(Edit("Sloupec název:", "DOTAZ_SLOUPEC_NAZEV"), Edit("Sloupec celkový stav:", "DOTAZ_SLOUPEC_CELKOVY_STAV"),
                Edit("Sloupec adresa:", "DOTAZ_SLOUPEC_ADRESA"), Edit("Sloupec systém:", "DOTAZ_SLOUPEC_SYSTEM"), Edit("Sloupec poznámka:", "DOTAZ_SLOUPEC_POZNAMKA"),
                Edit("Sloupec plátce DPH:", "DOTAZ_SLOUPEC_PLATCE_DPH"), Edit("Sloupec nespolehlivý plátce:", "DOTAZ_SLOUPEC_NESPOLEHLIVY_PLATCE"),
                Edit("Sloupec datum zveřejnění:", "DOTAZ_SLOUPEC_DATUM_ZVEREJNENI"), Edit("Sloupec typ osoby:", "DOTAZ_SLOUPEC_TYP_OSOBY"),
                Edit("Sloupec poslední aktualizace:", "DOTAZ_SLOUPEC_POSL_AKTUALIZACE"), Edit("Sloupec uživatel / skupina:", "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"),
                Memo("Vlastní příkaz:", "DOTAZ_VLASTNI")));
            // Account columns for the accounts kind; besides the custom command, it has separate
            // custom INSERT and UPDATE commands.
            accounts.Fields.AddRange(Locked(Edit("Sloupec účet:", "DOTAZ_SLOUPEC_UCET"), Edit("Sloupec předčíslí:", "DOTAZ_SLOUPEC_PREDCISLI"),
                Edit("Sloupec číslo účtu:", "DOTAZ_SLOUPEC_CISLO"), Edit("Sloupec kód banky:", "DOTAZ_SLOUPEC_KODBANKY"),
                Edit("Sloupec datum zveřejnění:", "DOTAZ_SLOUPEC_DATUMZVEREJNENI"), Edit("Sloupec datum ukončení zveřejnění:", "DOTAZ_SLOUPEC_DATUMZVEREJNENIUKONCENI"),
                Edit("Sloupec poslední aktualizace:", "DOTAZ_SLOUPEC_POSL_AKTUALIZACE"), Edit("Sloupec uživatel / skupina:", "DOTAZ_SLOUPEC_UZIVATEL_SKUPINA"),
                Memo("Vlastní příkaz:", "DOTAZ_VLASTNI"), Memo("Vlastní příkaz INSERT:", "DOTAZ_VLASTNI_INSERT"), Memo("Vlastní příkaz UPDATE:", "DOTAZ_VLASTNI_UPDATE")));
            // Added last, so the delete-previous check and its column field follow all other
            // fields in both database kinds.
            foreach (ProfileKind kind in new[] { database, accounts })
                kind.Fields.AddRange(Locked(Check("Smazat předchozí záznamy", "SMAZAT_PREDCHOZI"), Edit("Sloupec pro smazání předchozích:", "SMAZAT_PREDCHOZI_SLOUPEC")));
            // Kinds are added after every field list is complete, in the order file, database,
            // accounts.
            Kinds.Add(file);
            Kinds.Add(database);
            Kinds.Add(accounts);
            // Reruns apply on every DPHModuleExportChanged event, ignoring its active and maximum
            // arguments.
            Inicialize(apply => Licences.DPHModuleExportChanged += (active, maximum) => apply());
        }
    }
}
