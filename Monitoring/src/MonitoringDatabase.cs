/*
 * Gathers every database the program uses into one static class, giving each a
 * MonitoringDatabasePattern that pairs its file path with its password. Each pattern is built from
 * the Path and Password static members of a class in one of the imported namespaces, so callers
 * reach a database's connection details through one name such as MonitoringDatabase.Vysledky. The
 * fields are filled by the static initializer when the class is first used. Both the fields and
 * the pattern properties stay writable, so a caller can point a database elsewhere at run time.
 */
using Monitoring.Databases.Config;
using Monitoring.Databases.DataSubjekty;
using Monitoring.Databases.EventsUpdateLog;
using Monitoring.Databases.Filtry;
using Monitoring.Databases.HistorieSouboruDPH;
using Monitoring.Databases.MessagesForUser;
using Monitoring.Databases.SledovaneSubjekty;
using Monitoring.Databases.SledovaneSubjektyCentral;
using Monitoring.Databases.SledovaneSubjektyDPH;
using Monitoring.Databases.SledovaneSubjektyZP;
using Monitoring.Databases.Uctovani;
using Monitoring.Databases.Vysledky;
using Monitoring.Databases.VysledkyDPH;
using Monitoring.Databases.VysledkyZP;

/// <summary>
/// Each field holds the strings its source members had when the initializer ran, so later
/// reassignment of those source members does not reach an already built pattern.
/// </summary>
public static class MonitoringDatabase
{
    public static MonitoringDatabasePattern Config = new MonitoringDatabasePattern(Monitoring.Databases.Config.Config.Path, Monitoring.Databases.Config.Config.Password);
    public static MonitoringDatabasePattern DataSubjekty = new MonitoringDatabasePattern(Monitoring.Databases.DataSubjekty.Subjekty.Path, Monitoring.Databases.DataSubjekty.Subjekty.Password);
    /// <summary>
    /// Differs from DataSubjekty only in taking PathFull instead of Path; both share the same
    /// password.
    /// </summary>
    public static MonitoringDatabasePattern DataSubjektyFull = new MonitoringDatabasePattern(Monitoring.Databases.DataSubjekty.Subjekty.PathFull, Monitoring.Databases.DataSubjekty.Subjekty.Password);
    public static MonitoringDatabasePattern SledovaneSubjekty = new MonitoringDatabasePattern(Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Path, Monitoring.Databases.SledovaneSubjekty.SledovaneSubjektyDB.Password);
    public static MonitoringDatabasePattern SledovaneSubjektyDPH = new MonitoringDatabasePattern(Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Path, Monitoring.Databases.SledovaneSubjektyDPH.SledovaneSubjektyDBDPH.Password);
    public static MonitoringDatabasePattern SledovaneSubjektyZP = new MonitoringDatabasePattern(Monitoring.Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Path, Monitoring.Databases.SledovaneSubjektyZP.SledovaneSubjektyDBZP.Password);
    public static MonitoringDatabasePattern SledovaneSubjektyCentral = new MonitoringDatabasePattern(Monitoring.Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Path, Monitoring.Databases.SledovaneSubjektyCentral.SledovaneSubjektyDBCentral.Password);
    public static MonitoringDatabasePattern MessagesForUser = new MonitoringDatabasePattern(Monitoring.Databases.MessagesForUser.MessagesForUser.Path, Monitoring.Databases.MessagesForUser.MessagesForUser.Password);
    public static MonitoringDatabasePattern Vysledky = new MonitoringDatabasePattern(Monitoring.Databases.Vysledky.Vysledky.Path, Monitoring.Databases.Vysledky.Vysledky.Password);
    public static MonitoringDatabasePattern VysledkyDPH = new MonitoringDatabasePattern(Monitoring.Databases.VysledkyDPH.VysledkyDPH.Path, Monitoring.Databases.VysledkyDPH.VysledkyDPH.Password);
    public static MonitoringDatabasePattern Uctovani = new MonitoringDatabasePattern(Monitoring.Databases.Uctovani.Uctovani.Path, Monitoring.Databases.Uctovani.Uctovani.Password);
    public static MonitoringDatabasePattern Filtry = new MonitoringDatabasePattern(Monitoring.Databases.Filtry.Filtry.Path, Monitoring.Databases.Filtry.Filtry.Password);
    public static MonitoringDatabasePattern EventsUpdateLog = new MonitoringDatabasePattern(Monitoring.Databases.EventsUpdateLog.EventsUpdateLog.Path, Monitoring.Databases.EventsUpdateLog.EventsUpdateLog.Password);
    public static MonitoringDatabasePattern VysledkyZP = new MonitoringDatabasePattern(Monitoring.Databases.VysledkyZP.VysledkyZP.Path, Monitoring.Databases.VysledkyZP.VysledkyZP.Password);
    public static MonitoringDatabasePattern HistorieSouboruDPH = new MonitoringDatabasePattern(Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Path, Monitoring.Databases.HistorieSouboruDPH.HistorieSouboruDPH.Password);
}

/// <summary>
/// Holds the path and password of one database; both start as the constructor arguments and can be
/// replaced through the properties.
/// </summary>
public class MonitoringDatabasePattern
{
    private string PathValue = "";
    private string PasswordValue = "";

    /// <summary>
    /// Stores the arguments as given, so a null path or password stays null until a setter replaces
    /// it.
    /// </summary>
    public MonitoringDatabasePattern(string Path, string Password)
    {
        this.PathValue = Path;
        this.PasswordValue = Password;
    }

    public string Path
    {
        get { return PathValue; }
        set { PathValue = value; }
    }
    /// <summary>
    /// The password is kept as plain text next to the path and handed back unchanged by the getter.
    /// </summary>
    public string Password
    {
        get { return PasswordValue; }
        set { PasswordValue = value; }
    }
}
