/*
 * Parses the register's HTML result page. GetSourceOfPage fetches the source for a URL and POST
 * body. GetHTMLStucture turns that source into a table that ParseSubject and ParseDPH take,
 * together with the source and an XML document of constants, to fill the company, registration and
 * account tables.
 */
using System.Data;
using System.Net;
using System.Xml;

namespace MonitoringModules
{
    /// <summary>
    /// Parser of the register's HTML result page.
    /// </summary>
    public interface IParser
    {
        DataTable company { get; set; }

        DataTable registrace { get; set; }

        DataTable ucty { get; set; }

        HttpWebResponse SourceResponse { get; set; }

        string GetSourceOfPage(string web, string post);

        DataTable GetHTMLStucture(string sourceOfPage);

        string GetTitle(DataRow row, string sourceOfPage);

        void ParseSubject(DataRow[] rows, DataTable html, string sourceOfPage, XmlDocument constants);

        void ParseDPH(DataRow[] rows, DataTable html, string sourceOfPage, XmlDocument constants);
    }
}
