/*
 * Holds subject filter values: four strings and two integers, all publicly settable. The
 * constructor starts every string empty and both integers at -1, and either value of the Default
 * argument produces that same state.
 */
namespace Monitoring.WinForms.FoundEventsControls
{
    public class FiltersSubject
    {
        #region Constructor

        public FiltersSubject(bool Default = false)
        {
            if (!Default)
            {
                // Empty strings rather than null let callers read Length or compare right after
                // construction without a null check.
                this.Nazev = string.Empty;
                this.IC    = string.Empty;
                this.SpisZnacka = string.Empty;
                this.Skupina = -1;
                this.Uzivatel = -1;
                this.Poznamka = string.Empty;
            }
            else
            {
                this.Nazev = string.Empty;
                this.IC = string.Empty;
                this.SpisZnacka = string.Empty;
                this.Skupina = -1;
                this.Uzivatel = -1;
                this.Poznamka = string.Empty;
            }
        }

        #endregion

        #region Properties

        public string Nazev { get; set; }
        public string IC { get; set; }
        public string SpisZnacka { get; set; }
        public int Skupina { get; set; }
        public int Uzivatel { get; set; }
        public string Poznamka { get; set; }

        #endregion
    }
}
