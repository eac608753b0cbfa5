/*
 * Holds event filter settings as mutable properties: two local-time date bounds, each paired with
 * an on/off flag, a text value, two integer selectors and an integer ID range. The constructor
 * gives each of these a fixed starting value.
 */
using System;

namespace Monitoring.WinForms.FoundEventsControls
{
    public class FiltersEvents
    {
        #region Constructor

        public FiltersEvents(bool Default = false)
        {
            // Both branches assign the same values, so either Default argument yields the same
            // object state.
            if (!Default)
            {
                this.FromDateFilter = false;
                // DateTime.Now is read separately for each date, so FromDate and ToDate can differ
                // by a few ticks.
                this.FromDate = DateTime.Now;
                this.ToDateFilter = false;
                this.ToDate = DateTime.Now;
                this.Oddil = string.Empty;
                this.StavRizeni = -1;
                this.FiltrTypuUdalosti = -1;
                this.IDFrom = -1;
                this.IDTo = -1;
             }
            else
            {
                this.FromDateFilter = false;
                this.FromDate = DateTime.Now;
                this.ToDateFilter = false;
                this.ToDate = DateTime.Now;
                this.Oddil = string.Empty;
                this.StavRizeni = -1;
                this.FiltrTypuUdalosti = -1;
                this.IDFrom = -1;
                this.IDTo = -1;
            }
        }

        #endregion

        #region Properties

        public bool     FromDateFilter { get; set; }
        public DateTime FromDate { get; set; }
        public bool     ToDateFilter { get; set; }
        public DateTime ToDate { get; set; }
        public string   Oddil { get; set; }
        public int      StavRizeni { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts as null.
        /// </summary>
        public string   StavRizeniString { get; set; }
        public int      FiltrTypuUdalosti { get; set; }
        public int      IDFrom { get; set; }
        public int      IDTo { get; set; }

        #endregion
    }
}
