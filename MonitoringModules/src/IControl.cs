using System.Collections;
using System.Data;

namespace MonitoringModules
{
    /// <summary>
    /// Controller of a register parser plug-in (ADISREGParser.Control), as the main program calls it.
    /// </summary>
    public interface IControl
    {
        IParser parser { get; set; }

        IParserXML parserXML { get; set; }

        string DataFolder { get; set; }

        string DataFilePath { get; set; }

        string AdisURL { get; set; }

        void MainCyclus(ArrayList inputDIC, bool Recovery, string RecoveryPath);

        void MainCyclusXML(ArrayList inputDIC, bool Recovery, string RecoveryPath);

        string[] CreateURL();

        DataTable CreateUctyDataTable();
    }
}
