// Stand-in for the COM libraries JRO (Microsoft Jet and Replication Objects) and DAO (Microsoft DAO
// Object Library): compacting a database into a new file, as the Jet engine does.
using JetStandIn;

namespace JRO
{
    public class JetEngine
    {
        /// <summary>Both arguments are connection strings; the engine type they name is not needed here.</summary>
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            Jet.Compact(Jet.ParseConnectionString(SourceConnection)["Data Source"], Jet.ParseConnectionString(Destconnection)["Data Source"]);
        }
    }

    public class JetEngineClass : JetEngine { }
}

namespace DAO
{
    public class DBEngine
    {
        public void CompactDatabase(string SrcName, string DstName, object DstLocale = null, object Options = null, object SrcLocale = null)
        {
            Jet.Compact(SrcName, DstName);
        }
    }

    public class DBEngineClass : DBEngine { }
}
