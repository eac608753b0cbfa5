/*
 * Pads a string with a filler on one side until it reaches a wanted length.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

static class Strings
{
    public enum Doplnit
    {
        Zleva,
        Zprava
    }

    public static string ValidateString(string Vychozi, string Znak, int CelkovaDelka,
                                       Doplnit Doplnit = Doplnit.Zleva)
    {

        // Strings already long enough come back unchanged. For example, "7","0",3 gives "007", but
        // "7","ab",4 gives "abab7".
        while (Vychozi.Length < CelkovaDelka)
        {
            if (Doplnit == Doplnit.Zleva)
            {
                Vychozi = Znak + Vychozi;
            }
            else
            {
                Vychozi = Vychozi + Znak;
            }
        }
        return Vychozi;
    }

}
