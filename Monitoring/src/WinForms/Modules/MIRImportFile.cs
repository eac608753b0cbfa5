/*
 * Declares the one profile kind of the file import screen and hands the rest to
 * ModuleProfileScreen: the adapter's table and calls, the fields in editor order, and the licence
 * getters.
 */
using Monitoring.Adapters;
using Monitoring.Databases.SledovaneSubjekty;

namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// Settings of the MIR module 1: import of monitored subjects from a CSV file into a group,
    /// profiles in MIRModuleImportFileProfiles (run by the events update, Modul1_Start).
    /// </summary>
    public class MIRImportFile : ModuleProfileScreen
    {
        /// <summary>
        /// The licence values are passed as lambdas, so each licence check reads them afresh.
        /// </summary>
        public MIRImportFile()
            : base("Import identifikátorů ze souboru", Properties.Resources.MIR_background, Properties.Resources.monitoring,
                  () => Licences.MirModuleImportFile, () => Licences.MirModuleImportFileKey, () => Licences.MirModuleImportFileMaximumProfiles, "MEXT", "VerifyMirModuleKey")
        {
            MIRModuleImportFileProfilesAdapter adapter = new MIRModuleImportFileProfilesAdapter();
            ProfileKind file = new ProfileKind { Title = "Import ze souboru", Table = adapter.Table, MaxID = () => adapter.GetMaxID, Delete = adapter.Delete, Update = adapter.Update, NameColumn = "NAZEV" };
            // Without the account system, no list field is shown and every new or copied profile
            // gets UZIVATEL 1.
            if (AppSettings.AccountSystem == AppSettings.AccountSystemEnum.WithAccountSystem)
                file.Fields.Add(Lookup("Importovat do seznamu:", "UZIVATEL", "SELECT ID, NAZEV FROM UZIVATELE ORDER BY NAZEV", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password, false));
            else
                file.Defaults["UZIVATEL"] = 1;
            // The group has no column of its own; CsvFile stores its ID inside STRUKTURA_CSV.
            Field group = Lookup("Importovat do skupiny:", null, "SELECT ID, NAZEV FROM SKUPINY ORDER BY NAZEV", SledovaneSubjektyDB.Path, SledovaneSubjektyDB.Password, false);
            file.Fields.AddRange(CsvFile(group, AppSettings.AppType == AppSettings.AppTypeEnum.FullDataExtended
                ? new[] { "RČ", "příjmení", "jméno", "datum narození" } : new string[0]));
            file.Fields.Add(Check("Odebrat sledované subjekty, které v souboru nejsou", "SMAZ_NEIMPORTOVANE"));
            file.Fields.Add(Check("Odebrat i výsledky odebraných subjektů", "SMAZ_NEIMPORTOVANE_VYSLEDKY"));
            Kinds.Add(file);
            // Called last, once Kinds is complete. The licence change event's arguments are
            // ignored and only ApplyLicence reruns.
            Inicialize(apply => Licences.MirModuleImportFileChanged += (active, maximum) => apply());
        }
    }
}
