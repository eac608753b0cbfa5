using System;

namespace Monitoring.WinForms.FoundEventsControlsDPH
{
    public class MainMenu
    {
        /// <summary>
        /// Default only changes InsViewType: false leaves NotSet, true gives Data. Every other
        /// setting is the same either way, and the bool properties not set here start as false.
        /// </summary>
        public MainMenu(bool Default = false)
        {
            if (Default == false)
            {
                this.InsViewType = FoundEventControlsDPH.InsViewDataTypeEnum.NotSet;
                this.ViewOnlyUnRead = false;
                this.ViewType = ViewTypeEnum.AllSujectsDPH;
            }
            else
            {
                this.InsViewType = FoundEventControlsDPH.InsViewDataTypeEnum.Data;
                this.ViewOnlyUnRead = false;
                this.ViewType = ViewTypeEnum.AllSujectsDPH;
            }
        }

        /// <summary>
        /// NotSet means no view data type is chosen; the default constructor picks Data instead,
        /// and both constructors set this value.
        /// </summary>
        public FoundEventControlsDPH.InsViewDataTypeEnum InsViewType { get; set; }
        public bool ViewOnlyUnRead { get; set; }
        public ViewTypeEnum ViewType { get; set; }
        public bool ViewOnlyWithPDF { get; set; }
        public bool DontShowSecondaryEvents { get; set; }
        public bool DontShowPrihlaskyEvents { get; set; }
        public bool ShowPoznamky { get; set; }

        public bool ShowHistory { get; set; }
        public bool ShowQuickImport { get; set; }
        /// <summary>
        /// The order of members gives their numeric values, starting from 0 with AllSujectsDPH, so
        /// putting a new member between existing ones shifts the values of every member after it.
        /// </summary>
        public enum ViewTypeEnum
        {
            /// <summary>
            /// zobrazi se všechny subjekt nalezene na dph
            /// </summary>
            AllSujectsDPH,
            /// <summary>
            /// zobrazi se detail a nalezené události na daném subjektu
            /// </summary>
            AllSubjectsDPHDetail,
            /// <summary>
            /// zobrazi se všechny subjekty, které jsou nespolehlivé
            /// </summary>
            NotRealiblePayerDPH,
            NotPayerDPH,
            AccountsAll,
            AccountsInvalid,
            AccountsNotMonitored,
            FullText
        }
    }
    public class FiltersSubject
    {
        /// <summary>
        /// Both branches give the same values, so Default has no effect: text filters start empty
        /// and every selection starts at -1, which the comments below call not selected.
        /// </summary>
        public FiltersSubject(bool Default = false)
        {
            if (Default == false)
            {
                this.Nazev = string.Empty;
                this.DIC = string.Empty;
                this.IC = string.Empty;
                this.Skupina = -1;
                this.Uzivatel = -1;
                // Typ is a string, so "-1" is the text value and not the number; the comment on
                // Typ gives the meanings of -1, 0 and 1.
                this.Typ = "-1";
            }
            else
            {
                this.Nazev = string.Empty;
                this.DIC = string.Empty;
                this.IC = string.Empty;
                this.Skupina = -1;
                this.Uzivatel = -1;
                this.Typ = "-1";
            }
        }

        /// <summary>
        /// Nazev na hledání
        /// </summary>
        public string Nazev { get; set; }
        /// <summary>
        /// IC na hledání
        /// </summary>
        public string IC { get; set; }
        /// <summary>
        /// DIC na hledání
        /// </summary>
        public string DIC { get; set; }
        /// <summary>
        /// Id skupiny podle které se má hledát
        /// </summary>
        public int Skupina { get; set; }
        /// <summary>
        /// Id uživatele podle kterého se má hledat
        /// </summary>
        public int Uzivatel { get; set; }
        /// <summary>
        /// Typ subjektu podle kterého se má hledat ( -1 = nevybraný, 0 = fyzická osoba, 1 = právnická osoba )
        /// </summary>
        public string Typ { get; set; }
    }
    /// <summary>
    /// Data potřebná pro filtr nalezených událostí
    /// </summary>
    public class FiltersEvents
    {
        /// <summary>
        /// Both branches give the same values. The date flags start false, so FromDate and ToDate
        /// only take effect once their flag is set to true, even though both already hold the
        /// current time.
        /// </summary>
        public FiltersEvents(bool Default = false)
        {
            if (Default == false)
            {
                this.FromDateFilter = false;
                // DateTime.Now is read separately for each date, so FromDate and ToDate can differ
                // by a few ticks.
                this.FromDate = DateTime.Now;
                this.ToDateFilter = false;
                this.ToDate = DateTime.Now;
                this.Oddil = string.Empty;
                this.StavRizeni = -1;
                // -1 lies outside the documented values 1 and 0, so it stands for no event type
                // chosen.
                this.FiltrTypuUdalosti = -1;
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
            }
        }

        /// <summary>
        /// Zda se ma filtrovat od zadaneho data ( true = filtruj, false = nefiltruj )
        /// </summary>
        public bool FromDateFilter { get; set; }
        /// <summary>
        /// Zadané datum od kdy se filtruje
        /// </summary>
        public DateTime FromDate { get; set; }
        /// <summary>
        /// zda se ma filtrovat do zadaneho data ( true = filtruj, false = nefiltruj )
        /// </summary>
        public bool ToDateFilter { get; set; }
        /// <summary>
        /// Zadané datum do kdy se filtruje
        /// </summary>
        public DateTime ToDate { get; set; }
        /// <summary>
        /// Zadaný oddil který se ma filtrovat
        /// </summary>
        public string Oddil { get; set; }
        /// <summary>
        /// Zadaný stav rizeni ( id z tabulky STAV )
        /// </summary>
        public int StavRizeni { get; set; }

        /// <summary>
        /// Not set by either constructor, so it stays null until something assigns it, unlike the
        /// other strings here.
        /// </summary>
        public string StavRizeniString { get; set; }
        /// <summary>
        /// Zadaný typ udalosti ( 1 = ISIN, 0 = SPIS )
        /// </summary>
        public int FiltrTypuUdalosti { get; set; }

    }

    public class FullText
    {
        /// <summary>
        /// Both branches give the same values: every search text starts as an empty string, never
        /// null.
        /// </summary>
        public FullText(bool Default = false)
        {
            if (Default == false)
            {
                this.Nazev = string.Empty;
                this.DIC = string.Empty;
                this.IC = string.Empty;
            }
            else
            {
                this.Nazev = string.Empty;
                this.DIC = string.Empty;
                this.IC = string.Empty;
            }
        }

        /// <summary>
        /// Nazev na hledání
        /// </summary>
        public string Nazev { get; set; }
        /// <summary>
        /// IC na hledání
        /// </summary>
        public string IC { get; set; }
        /// <summary>
        /// DIC na hledání
        /// </summary>
        public string DIC { get; set; }
    }
}
