/*
 * Declares four separate file-type enums with the same members and values, None being 0 and the
 * default for each. Since the numbers match, casting one enum to another through its integer value
 * lands on the member of the same name.
 */
using System.Windows.Forms;

namespace Monitoring
{
    public enum FileTypeEnum
    {
        None = 0,
        CSV = 1,
        XML = 2,
        DBF = 3,
        XLSX = 4,
        XLS = 5,
        ACCDB = 6,
        MDB = 7,
        ODS = 8
    }

    public enum FileTypeEnumCentral
    {
        None = 0,
        CSV = 1,
        XML = 2,
        DBF = 3,
        XLSX = 4,
        XLS = 5,
        ACCDB = 6,
        MDB = 7,
        ODS = 8
    }

    public enum FileTypeEnumDPH
    {
        None = 0,
        CSV = 1,
        XML = 2,
        DBF = 3,
        XLSX = 4,
        XLS = 5,
        ACCDB = 6,
        MDB = 7,
        ODS = 8
    }

    public enum FileTypeEnumZP
    {
        None = 0,
        CSV = 1,
        XML = 2,
        DBF = 3,
        XLSX = 4,
        XLS = 5,
        ACCDB = 6,
        MDB = 7,
        ODS = 8
    }
}
