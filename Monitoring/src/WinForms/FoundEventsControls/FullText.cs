/*
 * Holds two string values. Both start as empty strings whichever Default argument the constructor
 * receives, so neither is null until a caller assigns null.
 */
namespace Monitoring.WinForms.FoundEventsControls
{
    public class FullText
    {
        #region Constructor

        public FullText(bool Default = false)
        {
            if (!Default)
            {
                this.Nazev = string.Empty;
                this.IC = string.Empty;
            }
            else
            {
                this.Nazev = string.Empty;
                this.IC = string.Empty;
            }
        }

        #endregion

        #region Properties

        public string Nazev { get; set; }
        public string IC { get; set; }

        #endregion
    }
}
