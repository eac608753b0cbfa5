/*
 * Describes the outcome of a command and maps column types between one internal enum and three
 * external type systems: ADOX catalog types used when creating columns, OLE DB schema codes read
 * back from GetSchema, and OleDbType values. MdbResult is a plain holder whose State starts at
 * NotSet and changes only when a caller sets it. The DataType converters are static and keep no
 * state. Each one falls back to a text type when it meets a value it does not list, so none of
 * them throws on unexpected input.
 */
using System;
using ADODB;
using ADOX;
using System.Data.OleDb;
using System.Windows.Forms;

namespace MdbDatabase
{   
    /// <summary>
    /// Command result
    /// </summary>
    public class MdbResult
    {
        /// <summary>
        /// Command last state
        /// </summary>
        public CommandTypes.CommandStateEnum State
        {
            get
            {
                return StateValue;
            }
            set
            {
                StateValue = value;
            }
        }

        /// <summary>
        /// Result
        /// </summary>
        public object Result
        {
            get
            {
                return ResultValue;
            }
            set
            {
                ResultValue = value;
            }
        }

        /// <summary>
        /// If error occuard, result is returned in this variable.
        /// </summary>
        public Exception Exception
        {
            get
            {
                return ExceptionValue;
            }
            set
            {
                ExceptionValue = value;
            }
        }

        /// <summary>
        /// Result and Exception stay null until set, so a result whose State is still NotSet
        /// carries neither a value nor an error.
        /// </summary>
        private CommandTypes.CommandStateEnum StateValue = CommandTypes.CommandStateEnum.NotSet;
        private object ResultValue = null;
        private Exception ExceptionValue = null;
    }

    public class CommandTypes
    {
        public enum CommandStateEnum
        {
            Success = 1,
            Error = 2,
            /// <summary>
            /// NotSet is 0, so default(CommandStateEnum) and any field of this type that is never
            /// assigned read as NotSet rather than Success or Error.
            /// </summary>
            NotSet = 0
        }
    }

    /// <summary>
    /// Database Types
    /// </summary>
    public class DataType
    {
        ///<summary>
        ///Database data types            
        ///</summary>
        public enum Type
        {
            Integer = 1,
            Varchar = 2,
            NotSet = 0,
            DateTime = 3,
            Memo = 4,
            Boolean = 5,
            /// <summary>
            /// Each alias shares the value of its base member, so Type.LONG == Type.Integer is true
            /// and the converters below handle every alias through the base comparison. ToString on
            /// such a value may return any of the names that share it.
            /// </summary>
            Text = Varchar, TEXT = Varchar, oleDbText = Varchar, Long = Integer, LONG = Integer, oleDbNumeric = Integer,
            Date = DateTime, DATE = DateTime, oleDbDateTime = DateTime, MEMO = Memo, oleDbMemo = Memo, YesNo = Boolean
        }
        /// <summary>
        /// Converts intern type to adox type
        /// </summary>
        public static ADOX.DataTypeEnum ToAdoxType(DataType.Type TypeValue)
        {
            // NotSet and any value not listed become adVarWChar.
            if (TypeValue == DataType.Type.NotSet)
            {
                return ADOX.DataTypeEnum.adVarWChar;
            }
            else if (TypeValue == DataType.Type.Integer)
            {
                return ADOX.DataTypeEnum.adInteger;
            }
            else if (TypeValue == DataType.Type.Varchar)
            {
                return ADOX.DataTypeEnum.adVarWChar;
            }
            else if (TypeValue == DataType.Type.DateTime)
            {
                return ADOX.DataTypeEnum.adDate;
            }
            else if (TypeValue == DataType.Type.Memo)
            {
                return ADOX.DataTypeEnum.adLongVarWChar;
            }
            else if (TypeValue == DataType.Type.Boolean)
            {
                // Boolean is written as adBoolean, and FromAdoxType maps adBoolean back to Boolean,
                // so the two stay symmetric. ToOleDbType uses OleDbType.Boolean as well.
                return ADOX.DataTypeEnum.adBoolean;
            }
            else return ADOX.DataTypeEnum.adVarWChar;
        }

        /// <summary>
        /// Converts ADOX data type to APP data type
        /// </summary>
        public static MdbDatabase.DataType.Type FromAdoxType(ADOX.DataTypeEnum TypeValue)
        {
            // Types not listed fall through to Varchar. For example, adDouble becomes Varchar, and
            // ToAdoxType then turns it into adVarWChar, so reading a column and recreating it
            // changes such a column to text.
            if (TypeValue == ADOX.DataTypeEnum.adVarWChar)
            {
                return Type.Varchar;
            }
            else if (TypeValue == ADOX.DataTypeEnum.adInteger)
            {
                return Type.Integer;
            }
            else if (TypeValue == ADOX.DataTypeEnum.adVarWChar)
            {
                return Type.Varchar;
            }
            else if (TypeValue == ADOX.DataTypeEnum.adDate)
            {
                return Type.DateTime;
            }
            else if (TypeValue == ADOX.DataTypeEnum.adLongVarWChar)
            {
                return Type.Memo;
            }
            else if (TypeValue == ADOX.DataTypeEnum.adBinary || TypeValue == ADOX.DataTypeEnum.adBoolean)
            {
                // adBinary also comes back as Boolean, while ToAdoxType writes Boolean only as
                // adBoolean, so a binary column read here would be recreated as adBoolean.
                return Type.Boolean;
            }
            else return Type.Varchar;
        }

        /// <summary>
        /// In some cases OleDbDataType returns different values than adox, thus internal conversion
        /// </summary>
        public static MdbDatabase.DataType.Type FromOleDbSchemaType(Int32 DataType, Int32 CharacterMaximulLength)
        {
            // Several codes collapse onto one type: 3 and 131 both give Integer, and 11 and 128
            // both give Boolean. CharacterMaximulLength is read only for code 130, and every other
            // code ignores it.
            switch (DataType)
            {
                case 3:
                    return MdbDatabase.DataType.Type.Integer;
                case 7:
                    return MdbDatabase.DataType.Type.DateTime;
                case 11:
                    return MdbDatabase.DataType.Type.Boolean;
                case 128:
                    return MdbDatabase.DataType.Type.Boolean;
                case 131:
                    return MdbDatabase.DataType.Type.Integer;
                case 200:
                    return MdbDatabase.DataType.Type.Varchar;
                case 130:
                    // A wide-text column with no maximum length is treated as Memo. The caller
                    // passes 0 when CHARACTER_MAXIMUM_LENGTH is DBNull.
                    if (CharacterMaximulLength == 0)
                    {
                        return MdbDatabase.DataType.Type.Memo;
                    }
                    // For example, code 130 with length 50 gives Varchar, while the same code with
                    // length 0 gives Memo.
                    return MdbDatabase.DataType.Type.Varchar;
                default:
                    return MdbDatabase.DataType.Type.Varchar;
            }
        }

        /// <summary>
        /// Converts intern data type to oledb data type
        /// </summary>
        public static System.Data.OleDb.OleDbType ToOleDbType(DataType.Type TypeValue)
        {
            // Varchar maps to the non-wide VarChar here, while Memo maps to the wide LongVarWChar.
            // NotSet and any unlisted value also give VarChar.
            if (TypeValue == DataType.Type.NotSet)
            {
                return System.Data.OleDb.OleDbType.VarChar;
            }
            else if (TypeValue == DataType.Type.Integer)
            {
                return System.Data.OleDb.OleDbType.Integer;
            }
            else if (TypeValue == DataType.Type.Varchar)
            {
                return System.Data.OleDb.OleDbType.VarChar;
            }
            else if (TypeValue == DataType.Type.DateTime)
            {
                return System.Data.OleDb.OleDbType.Date;
            }
            else if (TypeValue == DataType.Type.Memo)
            {
                return System.Data.OleDb.OleDbType.LongVarWChar;
            }
            else if (TypeValue == DataType.Type.Boolean)
            {
                return System.Data.OleDb.OleDbType.Boolean;
            }
            else return System.Data.OleDb.OleDbType.VarChar;
        }
    }
}
