using System.Windows.Forms;
using Common;

namespace Monitoring.WinForms.FoundEventsControls
{
    public class Export
    {
        public Export() { }

        /// <summary>
        /// The work of an export thread; a failure (a query error, a file that already exists) is
        /// logged and handed to failed, for the dialog to show, instead of ending the program.
        /// </summary>
        public static System.Threading.ThreadStart Catching(System.Threading.ThreadStart export, System.Action<System.Exception> failed)
        {
            return () =>
            {
                try { export(); }
                catch (System.Exception ex)
                {
                    Program.Logger.Error("ApplicationError", ex);
                    failed(ex);
                }
            };
        }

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
