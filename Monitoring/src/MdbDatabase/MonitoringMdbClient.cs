namespace MdbDatabase
{
    /// <summary>
    /// MdbClient's calls on one of the program's databases, named by its path and password pair.
    /// </summary>
    public static class MonitoringMdbClient
    {
        public static DatabaseResult Execute(string Query, MonitoringDatabasePattern Database)
        {
            return MdbClient.Execute(Query, Database.Path, Database.Password);
        }

        public static DatabaseResult ExecuteNonQuery(string Query, MonitoringDatabasePattern Database)
        {
            return MdbClient.ExecuteNonQuery(Query, Database.Path, Database.Password);
        }

        public static DatabaseResult ExecuteScalar(string Query, MonitoringDatabasePattern Database)
        {
            return MdbClient.ExecuteScalar(Query, Database.Path, Database.Password);
        }
    }
}
