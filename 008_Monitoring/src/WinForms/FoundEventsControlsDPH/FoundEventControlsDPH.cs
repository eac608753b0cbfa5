using Monitoring.DBEntityFW.EntityFW.Core;
using Monitoring.DBEntityFW.EntityFW.Service;
using Monitoring.Module.Config;
using Monitoring.Module.ConfigLog;
using Monitoring.Module.CustomClass;
using Monitoring.Module.UploadFile;
using Monitoring.Module.WToDB;
using Monitoring.WinForms.CommonControls;
using Monitoring.WinForms.EventControl;
using Monitoring.WinForms.FoundEvents;
using Monitoring.WinForms.FoundEvents.ControlsHistory;
using Monitoring.WinForms.FoundEvents.ControlsHistory.FullText;
using Monitoring.WinForms.FoundEvents.ControlsHistory.SubjectDetail;
using Monitoring.WinForms.PrihlaskyLikvidaciLVI.EventControl;
using Monitoring.WinForms.Tags;
using System.ComponentModel.DataAnnotations;
using System.Windows.Forms;

namespace Monitoring.WinForms.FoundEventsControlsDPH
{
    public class FoundEventControlsDPH
    {
        public FoundEventControlsDPH()
        {

        }
        /// <summary>
        /// Kind of view data type; NotSet (0) is the value MainMenu takes when no default is asked
        /// for.
        /// </summary>
        public enum InsViewDataTypeEnum
        {
            NotSet = 0,
            Data = 1,
            Subj = 2
        }

    }
}
