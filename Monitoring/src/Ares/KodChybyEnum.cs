namespace Ares
{
    using System.Collections.Concurrent;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    /// <summary>
    /// Kód chyby.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum KodChybyEnum
    {
        [System.Runtime.Serialization.EnumMember(Value = @"OBECNA_CHYBA")]
        OBECNA_CHYBA = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"CHYBA_VSTUPU")]
        CHYBA_VSTUPU = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"NENALEZENO")]
        NENALEZENO = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"NENI_IMPLEMENTOVANO")]
        NENI_IMPLEMENTOVANO = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"NEPRIHLASENY_UZIVATEL")]
        NEPRIHLASENY_UZIVATEL = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"NENI_OPRAVNENI")]
        NENI_OPRAVNENI = 5,
    }
}
