namespace Monitoring.Databases.Vysledky
{
    /// <summary>
    /// Columns of the found events as the export queries name them (VYSLEDKY joined with the
    /// subjects, POPISUDALOSTI, PDF and STAV being aliases of those queries).
    /// </summary>
    public static class Columns
    {
        public const string SPISZNACKA = "SPISZNACKA";
        public const string IC = "IC";
        public const string RC = "RC";
        public const string NAZEVOSOBY = "NAZEVOSOBY";
        public const string JMENO = "JMENO";
        public const string DATUMNAROZENI = "DATUMNAROZENI";
        public const string TYP = "TYP";
        public const string POPISUDALOSTI = "POPISUDALOSTI";
        public const string PDF = "PDF";
        public const string CAS = "CAS";
        public const string ODDIL = "ODDIL";
        public const string PORADIVODDILU = "PORADIVODDILU";
        public const string STAV = "STAV";
        public const string UPADEK = "UPADEK";
        public const string DATUMPRAVNIMOCI = "DATUMPRAVNIMOCI";
        public const string VEDLDOKUMENT = "VEDLDOKUMENT";
    }
}
