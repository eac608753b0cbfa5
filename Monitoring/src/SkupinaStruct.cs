/*
 * Holds an integer INDEX and two strings, IC and RC, all assigned together by the constructor.
 */
using System.Windows.Forms;
using System.Data.OleDb;
using MdbDatabase;

#region CHS SCRIPTS

internal class SkupinaStruct
{
    public int INDEX;
    public string IC;
    public string RC;

    public SkupinaStruct(int _INDEX, string _IC, string _RC)
    {
        INDEX = _INDEX;
        IC = _IC;
        RC = _RC;
    }
}

#endregion CHS SCRIPTS
