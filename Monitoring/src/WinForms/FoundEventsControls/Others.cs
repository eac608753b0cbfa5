/*
 * Holds a sort column and a sort order as plain strings. The constructor starts both empty under
 * either Default argument, and nothing here checks what text they hold.
 */
namespace Monitoring.WinForms.FoundEventsControls
{
    public class Others
    {
        #region Constructor

        public Others(bool Default = false)
        {
            if (!Default)
            {
                this.SortColumn = string.Empty;
                this.SortOrder =  string.Empty;
            }
            else
            {
                this.SortColumn = string.Empty;
                this.SortOrder = string.Empty;
            }
        }

        #endregion

        #region Properties
        
        public string SortColumn { get; set; }
        public string SortOrder { get; set; }

        #endregion
    }
}
