/*
 * Keeps one shared Notes object that is loaded from, and saved to, a JSON file in the common
 * user-data folder. Load reads the file, or creates it when it is missing, and then makes sure all
 * four Cols lists are non-null. SaveIni writes the current object back and needs the file to exist
 * already. Each Cols list describes database columns and turns them into SQL fragments. Each Col
 * maps a numeric DATATYPE string to a .NET type, an OleDb parameter and an XML tag name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

public class Poznamky
{
    private static string iniPath = ApplicationFolders.CommonApplicationData.UserData + "\\NotesSettings.ini";
    private static bool loaded = false;
    public static Notes notes = null;
    public static void Load()
    {
        loaded = true;
        if (File.Exists(iniPath))
        {
            string persistedString = "";
            using (StreamReader streamReader = new StreamReader(new FileStream(iniPath, FileMode.Open, FileAccess.Read)))
            {
                persistedString = streamReader.ReadToEnd();
            }
            // An empty file has no JSON to parse, so a fresh Notes is used and written back. The
            // file exists at this point, so SaveIni's Truncate mode succeeds.
            if (persistedString.Length > 0)
            {
                notes = JsonHelper.JsonDeserialize<Notes>(persistedString);
            }
            else
            {
                notes = new Notes();
                Poznamky.SaveIni();
            }

        }
        else
        {
            // Writes a serialized empty Notes so that later SaveIni calls find a file to truncate.
            Poznamky.CreateEmpty();
            notes = new Notes();
        }
        // Deserialized JSON or a fresh Notes can leave these lists null, so each one is replaced
        // with an empty list and callers can iterate without null checks.
        if (notes.CEN == null) notes.CEN = new Cols();
        if (notes.MIR == null) notes.MIR = new Cols();
        if (notes.MNP == null) notes.MNP = new Cols();
        if (notes.MZP == null) notes.MZP = new Cols();
    }

    public static void SaveIni()
    {
        // Empty lists are written as null. They stay null in memory after this call until Load
        // runs again.
        if (notes.CEN?.Count == 0) notes.CEN = null;
        if (notes.MIR?.Count == 0) notes.MIR = null;
        if (notes.MNP?.Count == 0) notes.MNP = null;
        if (notes.MZP?.Count == 0) notes.MZP = null;
        string jsonString = JsonHelper.JsonSerializer<Notes>(notes);
        // FileMode.Truncate throws if the file is missing, so Load or CreateEmpty must have run
        // first.
        using (StreamWriter streamWriter = new StreamWriter(new FileStream(Poznamky.iniPath, FileMode.Truncate, FileAccess.ReadWrite)))
        {
            streamWriter.WriteLine(jsonString);
        }
    }

    public static void CreateEmpty()
    {
        // A new Notes has all four lists null, so the file holds an object with null fields. It is
        // created or overwritten.
        string jsonString = JsonHelper.JsonSerializer<Notes>(new Notes());
        using (StreamWriter streamWriter = new StreamWriter(new FileStream(Poznamky.iniPath, FileMode.Create, FileAccess.ReadWrite)))
        {
            streamWriter.WriteLine(jsonString);
        }
    }
}

public class JsonHelper
{
    /// <summary>
    /// The serializer writes into a memory stream, and the bytes are then decoded as UTF-8.
    /// JsonDeserialize reverses this by encoding the string as UTF-8 before reading.
    /// </summary>
    public static string JsonSerializer<T>(T t)
    {
        DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(T));
        MemoryStream ms = new MemoryStream();
        jsonSerializer.WriteObject(ms, t);
        string jsonString = Encoding.UTF8.GetString(ms.ToArray());
        ms.Close();
        return jsonString;
    }

    public static T JsonDeserialize<T>(string jsonString)
    {
        DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
        MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
        T obj = (T)ser.ReadObject(ms);
        return obj;
    }

    /// <summary>
    /// FormD splits an accented letter into a base letter plus a combining mark, and the marks are
    /// dropped. For example, "café" becomes "cafe". The result is then recomposed with FormC.
    /// </summary>
    public static string RemoveDiacritics(string text)
    {
        string normalized = text.Normalize(NormalizationForm.FormD);
        StringBuilder sb = new StringBuilder();

        foreach (char c in normalized)
        {
            System.Globalization.UnicodeCategory uc = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
            if (uc != System.Globalization.UnicodeCategory.NonSpacingMark)
            {
                sb.Append(c);
            }
        }
        return sb.ToString().Normalize(NormalizationForm.FormC);
    }

}

[Serializable]
public class Notes
{
    public Cols CEN;
    public Cols MIR;
    public Cols MNP;
    public Cols MZP;
    public Notes()
    {
    }
}

[Serializable]
public class Cols : List<Col>
{
    /// <summary>
    /// Each column is added as prefix + NAME. stringPrefix is prepended only when the list has
    /// columns. For example, prefix "t." and stringPrefix ", " with columns A and B give ", "
    /// followed by the builder's output for "t.A" and "t.B". An empty list gives only the builder's
    /// output for no items.
    /// </summary>
    public string GetDbSelectQuery(string prefix, string stringPrefix = "")
    {
        Common.StringBuilder builder = new Common.StringBuilder(", ");
        foreach (Col col in this)
        {
            builder.AddString(prefix + col.NAME);
        }
        return (this.Count > 0 ? stringPrefix : "") + builder.BuildString();
    }
    public string GetDbInsertQuery(string prefix, string stringPrefix = "")
    {
        Common.StringBuilder builder = new Common.StringBuilder(", ");
        foreach (Col col in this)
        {
            builder.AddString(prefix + col.NAME);
        }
        return (this.Count > 0 ? stringPrefix : "") + builder.BuildString();
    }
    /// <summary>
    /// Each column becomes "prefix + NAME = ?". OleDb binds ? placeholders by position, so
    /// parameters must be added in the same order as this list.
    /// </summary>
    public string GetDbUpdateQuery(string prefix, string stringPrefix = "")
    {
        Common.StringBuilder builder = new Common.StringBuilder(", ");
        foreach (Col col in this)
        {
            builder.AddString(prefix + col.NAME + " = ?");
        }
        return (this.Count > 0 ? stringPrefix : "") + builder.BuildString();
    }
    /// <summary>
    /// Gives one "?" per column, matching the column count from GetDbInsertQuery.
    /// </summary>
    public string GetDbInsertQueryQuestionMarks(string stringPrefix = "")
    {
        Common.StringBuilder builder = new Common.StringBuilder(", ");
        foreach (Col col in this)
        {
            builder.AddString("?");
        }
        return (this.Count > 0 ? stringPrefix : "") + builder.BuildString();
    }
    /// <summary>
    /// TEXT_NAME is placed in square brackets, so the result column is named by its display text.
    /// </summary>
    public string GetDbSelectQueryWithTextName(string prefix, string stringPrefix = "")
    {
        Common.StringBuilder builder = new Common.StringBuilder(", ");
        foreach (Col col in this)
        {
            builder.AddString(prefix + col.NAME + " AS [" + col.TEXT_NAME + "]");
        }
        return (this.Count > 0 ? stringPrefix : "") + builder.BuildString();
    }
}

[Serializable]
public class Col
{
    public string DATATYPE;
    public string NAME;
    public string TEXT_NAME;

    /// <summary>
    /// DATATYPE is parsed as an integer, so a null or non-numeric value throws. Codes 1, 2 and any
    /// unknown code give String.
    /// </summary>
    public Type GetColumnType()
    {
        switch (int.Parse(this.DATATYPE))
        {
            case 0:
                return Type.GetType("System.Int32");
            case 1:
                return Type.GetType("System.String");
            case 2:
                return Type.GetType("System.String");
            case 3:
                return Type.GetType("System.DateTime");
            default:
                return Type.GetType("System.String");
        }
    }
    /// <summary>
    /// Code 1 gives VarChar with size 255, code 2 gives LongVarChar with size 1000, and an unknown
    /// code keeps VarChar with size 0. NAME serves as both the parameter name and its source
    /// column.
    /// </summary>
    public OleDbParameter GetOleDbParameter()
    {
        System.Data.OleDb.OleDbType OleDbTypeOut = System.Data.OleDb.OleDbType.VarChar;
        int size = 0;
        switch (int.Parse(this.DATATYPE))
        {
            case 0:
                OleDbTypeOut = System.Data.OleDb.OleDbType.Integer;
                break;
            case 1:
                OleDbTypeOut = System.Data.OleDb.OleDbType.VarChar;
                size = 255;
                break;
            case 2:
                OleDbTypeOut = System.Data.OleDb.OleDbType.LongVarChar;
                size = 1000;
                break;
            case 3:
                OleDbTypeOut = System.Data.OleDb.OleDbType.Date;
                break;
        }
        OleDbParameter prm = new OleDbParameter(this.NAME, OleDbTypeOut, size, this.NAME);
        return prm;
    }
    /// <summary>
    /// Diacritics are removed, and then every character that is not a word character, '.', '@' or
    /// '-' is deleted. For example, "Café total #1" becomes "Cafetotal1".
    /// </summary>
    public string GetXmlTag()
    {
        string withoutAccents = JsonHelper.RemoveDiacritics(this.TEXT_NAME);
        string withoutChars = System.Text.RegularExpressions.Regex.Replace(withoutAccents, @"[^\w\.@-]", "");
        return withoutChars;
    }
}
