using Common;
using System.Windows.Forms;

/// <summary>
/// Describes an additional grid column: its name and what it displays.
/// </summary>
public class MdbDataViewExtraColumn
{
    public enum ExtraColumnTypeEnum // co se bude zobrazovat v extra sloupci
    {
        Text = 0,
        Image = 1,
        URL = 2
    }

    /// <summary>
    /// The defaults are Text and an empty name, so a new instance never has a null name.
    /// </summary>
    public MdbDataViewExtraColumn()
    {
        this.ExtraColumnType = ExtraColumnTypeEnum.Text;
        this.Name = string.Empty;
    }

    /// <summary>
    /// Typ extra columnu
    /// </summary>
    public ExtraColumnTypeEnum ExtraColumnType { get; set; }

    /// <summary>
    /// Jméno column
    /// </summary>
    public string Name { get; set; }

}
