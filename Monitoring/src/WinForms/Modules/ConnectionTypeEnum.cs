namespace Monitoring.WinForms.Modules
{
    /// <summary>
    /// PRIPOJENI_TYP_SPOJENI of a database profile: how ConnectToDatabase reaches the other database.
    /// </summary>
    public enum ConnectionTypeEnum
    {
        OleDb = 0,
        Odbc = 1,
        /// <summary>SqlConnection on the profile's own PRIPOJENI_VLASTNI string.</summary>
        OwnConnectionString = 2
    }
}
