using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.FoundEventsControls
{
    public class Export
    {
        public Export() { }

        /// <summary>
        /// The numeric values are explicit, so code that stores or compares them keeps its meaning
        /// if members are reordered.
        /// </summary>
        public enum FileType
        {
            XLS = 0,
            ODS = 1,
            XML = 2,
            CSV = 3,
            PDF = 4
        }
    }
}
