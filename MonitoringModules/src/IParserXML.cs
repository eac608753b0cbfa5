using System.Data;

namespace MonitoringModules
{
    /// <summary>
    /// Parser of the register's SOAP answer.
    /// </summary>
    public interface IParserXML
    {
        DataTable company { get; set; }

        DataTable ucty { get; set; }

        bool ParseStatus(DataRow row);

        void ParseSubject(DataRow row, string OriginalXML);
    }
}
