/*
 * Holds view settings: two enum selections and several boolean switches. The Default argument
 * changes only InsViewType, which is NotSet when false and Data when true; every other value comes
 * out the same either way.
 */
namespace Monitoring.WinForms.FoundEventsControls
{
    public class MainMenu
    {
        #region Constructor

        public MainMenu(bool Default = false)
        {
            if (!Default)
            {
                this.InsViewType = FoundEventControls.InsViewDataTypeEnum.NotSet;
                this.ViewOnlyUnRead = false;
                this.ViewType = ViewTypeEnum.AllEvents;
            }
            else
            {
                this.InsViewType = FoundEventControls.InsViewDataTypeEnum.Data;
                this.ViewOnlyUnRead = false;
                this.ViewType = ViewTypeEnum.AllEvents;
            }
        }

        #endregion

        #region Properties

        public FoundEventControls.InsViewDataTypeEnum InsViewType { get; set; }
        public bool ViewOnlyUnRead { get; set; }
        public ViewTypeEnum ViewType { get; set; }
        /// <summary>
        /// The constructor sets none of these four switches, so each starts false.
        /// </summary>
        public bool ViewOnlyWithPDF { get; set; }
        public bool DontShowSecondaryEvents { get; set; }
        public bool DontShowPrihlaskyEvents { get; set; }
        public bool DontShowSubjectChanges { get; set; }
        public bool ShowPoznamky { get; set; }

        #endregion
        #region Enums

            /// <summary>
            /// AllEvents is listed first, so an unassigned ViewTypeEnum also takes this value.
            /// </summary>
            public enum ViewTypeEnum
        {
            AllEvents,
            AllSubjects,
            SubjectsEventsGroup
        }

        #endregion
    }
}
