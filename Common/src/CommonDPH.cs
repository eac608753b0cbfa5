using System;
using System.Text.RegularExpressions;

/// <summary>
/// Objekt pro DPH
/// </summary>
public class CommonDPH
{
    public static string ValidateDIC(string OriginalDIC)
    {
        if (OriginalDIC.Length > 0)
        {
            // Every "CZ" in any letter case is removed, not only a leading one. Input of just "CZ"
            // becomes "CZ00000000", which IsDIC rejects.
            OriginalDIC = OriginalDIC.Replace("CZ", "").Replace("Cz", "").Replace("cZ", "").Replace("cz", "");
            // Padding is on the left up to 8 digits; longer values stay as they are, e.g. "cz1234"
            // gives "CZ00001234".
            while (OriginalDIC.Length < 8)
                OriginalDIC = "0" + OriginalDIC;
            return "CZ" + OriginalDIC;
        }
        else
            return "";
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází DIČ (CZ a 8 až 10 cifer, ne samé nuly)
    /// </summary>
    /// <remarks>
    /// CZ12234 is false
    /// CZ00000000 is false
    /// 
    /// CZ12234449 true
    /// CZ1223444999 true
    /// 
    /// </remarks>
    /// <param name="DIC">Testované číslo</param>
    /// <returns>true -> číslo, false není číslo</returns>
    public static bool IsDIC(string DIC)
    {
        // The second pattern rejects all-zero numbers, so "CZ00000000" fails although it fits the
        // first. IgnoreCase lets a "cz" prefix pass.
        return (Regex.IsMatch(DIC, "^CZ[0-9]{8,10}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(DIC, "^CZ[0]{8,10}$", RegexOptions.IgnoreCase));
    }

    /// <summary>
    /// Metoda validuje na vstupu zaslané předčíslí (max 6 cifer)
    /// </summary>
    /// <remarks>
    /// 1 -> 000001
    /// 00002 -> 000002
    /// </remarks>
    /// <param name="OriginalPredcisli">Neplatné předčíslí</param>
    /// <returns>Vrací korektní tvar předčíslí.</returns>
    public static string ValidatePredcisli(string OriginalPredcisli)
    {
        if (OriginalPredcisli.Length > 0)
        {
            // Values longer than 6 are returned unchanged; IsPredcisli bounds the length.
            while (OriginalPredcisli.Length < 6)
                OriginalPredcisli = "0" + OriginalPredcisli;
            return OriginalPredcisli;
        }
        else
            return "";
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází číslo (ne samé nuly), přičemž předčíslí je max 6 cifer 
    /// </summary>
    /// <remarks>
    /// 000000 is false
    /// 1234567 is false
    /// 
    /// 1 is true
    /// 723223 is true
    /// </remarks>
    /// <param name="Predcisli">Testované číslo</param>
    /// <returns>true -> číslo, false není číslo</returns>
    public static bool IsPredcisli(string Predcisli)
    {
        return (Regex.IsMatch(Predcisli, "^[0-9]{1,6}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(Predcisli, "^[0]{1,6}$", RegexOptions.IgnoreCase));
    }

    /// <summary>
    /// Metoda validuje na vstupu zaslané číslo podle formátu čísla účtu (max 10 cifer)
    /// </summary>
    /// <remarks>
    /// 1 -> 0000000001
    /// 00002 -> 0000000002
    /// </remarks>
    /// <param name="OriginalCislo">Neplatné číslo</param>
    /// <returns>Vrací korektní tvar čísla.</returns>
    public static string ValidateCislo(string OriginalCislo)
    {
        // Null input throws here. An empty string reaches the else branch and returns "".
        if (OriginalCislo.Contains("-"))
        {
            // Only the first two parts of the split are used, so anything after a second "-" is
            // dropped. With a "-" present, the split always yields at least two parts.
            string[] castiCisla = OriginalCislo.Split('-');
            string predcisli = castiCisla[0];
            string cislo = castiCisla[1];

            // An invalid prefix is dropped, so "0-123" returns "0000000123" with no prefix.
            if (IsPredcisli(predcisli))
                predcisli = ValidatePredcisli(predcisli);
            else
                predcisli = "";

            if (IsCislo(cislo))
            {
                if (cislo.Length > 0)
                {
                    while (cislo.Length < 10)
                        cislo = "0" + cislo;
                }
            }
            else
                cislo = "";

            // Example: "12-345" gives "000012-0000000345".
            if (predcisli.Length > 0)
                return predcisli + "-" + cislo;
            else
                return cislo;
        }
        else
        {
            // Without a "-" the input is only padded to 10, not validated.
            if (OriginalCislo.Length > 0)
            {
                while (OriginalCislo.Length < 10)
                    OriginalCislo = "0" + OriginalCislo;
                return OriginalCislo;
            }
            else
                return "";
        }
    }
    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází celé číslo s předčíslím
    /// </summary>
    /// <remarks>
    /// 723223      -> false
    /// 000000-21   -> true
    /// 132-123     -> true
    /// </remarks>
    /// <param name="Cislo">Testované číslo</param>
    /// <returns>true -> obsahuje předčíslí, false -> neobsahuje předčíslí </returns>
    public static bool HasPredcisli(string Cislo)
    {
        return (Regex.IsMatch(Cislo, "^[0-9]{1,6}\\-[0-9]{1,10}$", RegexOptions.IgnoreCase));
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází celé číslo, jehož předčíslí je max 6 cifer a číslo max 10 cifer
    /// </summary>
    /// <remarks>
    /// 723223      -> true
    /// 002223      -> true
    /// 000000-21   -> true
    /// 000000      -> false
    /// </remarks>
    /// <param name="Cislo">Testované číslo</param>
    /// <returns>true -> číslo|číslo s předčíslí , false => není číslo</returns>
    public static bool IsCislo(string Cislo)
    {
        return ((Regex.IsMatch(Cislo, "^[0-9]{1,10}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(Cislo, "^[0]{1,10}$", RegexOptions.IgnoreCase))
    || (Regex.IsMatch(Cislo, "^[0-9]{1,6}\\-[0-9]{1,10}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(Cislo, "^[0]{1,6}\\-[0]{1,10}$", RegexOptions.IgnoreCase)));
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází UCET
    /// </summary>
    /// <remarks>
    /// 0001231/2312      - true
    /// CZ121223          - false
    /// </remarks>
    /// <param name="Cislo">Testované číslo</param>
    /// <returns>true -> účet, false -> není účet</returns>
    public static bool IsUcet(string Cislo)
    {
        // The prefix is optional and the bank code takes 1 to 4 digits. Any string accepted by
        // IsIBAN also counts as an account.
        return (Regex.IsMatch(Cislo, "^([0-9]{1,6}-)?[0-9]{1,10}/[0-9]{1,4}$", RegexOptions.IgnoreCase)) || IsIBAN(Cislo);
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází UCET bez oddělovače předčíslí
    /// </summary>
    /// <remarks>
    /// 0001231/2312      - false
    /// 0000001231/2312   - true
    /// </remarks>
    /// <param name="Cislo">Testované číslo</param>
    /// <returns>true -> číslo účtu</returns>
    public static bool IsUcetBezOddelovacePredcisli(string Cislo)
    {
        // 10 to 16 digits is a prefix (up to 6) and number (10) written together, so
        // "0001231/2312" with 7 digits fails.
        return Regex.IsMatch(Cislo, "^[0-9]{10,16}/[0-9]{1,4}$", RegexOptions.IgnoreCase);
    }


    /// <summary>
    /// Metoda validuje na vstupu zaslaný kód banky (max 4 čísla)
    /// </summary>
    /// <remarks>
    /// 1 -> 0001
    /// 02 -> 0002
    /// </remarks>
    /// <param name="OriginalKodBanky">Neplatný kód banky</param>
    /// <returns>Vrací korektní tvar kódu banky</returns>
    public static string ValidateKodBanky(string OriginalKodBanky)
    {
        if (OriginalKodBanky.Length > 0)
        {
            while (OriginalKodBanky.Length < 4)
                OriginalKodBanky = "0" + OriginalKodBanky;
            return OriginalKodBanky;
        }
        else
            return "";
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází číslo (ne samé nuly), přičemž kód banky je max 4 čísla
    /// </summary>
    /// <remarks>
    /// 0   -> false
    /// 100 -> true
    /// </remarks>
    /// <param name="KodBanky">Testované číslo</param>
    /// <returns>true -> číslo, false není číslo</returns>
    public static bool IsKodBanky(string KodBanky)
    {
        return (Regex.IsMatch(KodBanky, "^[0-9]{1,4}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(KodBanky, "^[0]{1,4}$", RegexOptions.IgnoreCase));
    }

    /// <summary>
    /// Metoda testuje, zda se na vstupu nachází bankovní IBAN
    /// </summary>
    /// <remarks>
    /// CZ7626342        -> false
    /// CZ12 3456 7890 1234 5678 9012 -> true
    /// </remarks>
    /// <param name="IBAN">Testovaný IBAN</param>
    /// <returns>true -> IBAN, false -> není IBAN</returns>
    public static bool IsIBAN(string IBAN)
    {
        // Spaces are removed before both tests, so grouped input with "CZ" and 22 digits passes.
        // Only the format is tested.
        return (Regex.IsMatch(IBAN.Replace(" ", ""), "^CZ[0-9]{22}$", RegexOptions.IgnoreCase) && !Regex.IsMatch(IBAN.Replace(" ", ""), "^CZ[0]{22}$", RegexOptions.IgnoreCase));
    }
}
