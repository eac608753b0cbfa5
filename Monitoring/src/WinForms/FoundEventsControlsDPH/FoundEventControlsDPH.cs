/*
 * Holds InsViewDataTypeEnum, which MainMenu keeps as InsViewType: NotSet by default, Data when
 * constructed with Default true.
 */
using System.Windows.Forms;

namespace Monitoring.WinForms.FoundEventsControlsDPH
{
    public class FoundEventControlsDPH
    {
        public FoundEventControlsDPH()
        {

        }
        public enum InsViewDataTypeEnum
        {
            NotSet = 0,
            Data = 1,
            Subj = 2
        }

    }
}
