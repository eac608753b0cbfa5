/*
 * Carries the outcome of one database call: a state, the returned object and any exception that
 * was caught.
 */
using System;

using System.Data.OleDb;

using CommonDataTable;
using System.Windows.Forms;
using ADODB;

    public class DatabaseResult
    {
        public StateEnum State { get {return StateValue;} set{StateValue = value;}}
        public object Result { get { return ResultValue; } set { ResultValue = value; } }
        /// <summary>
        /// Shares its backing field with Result, so setting either one replaces the value read
        /// through both.
        /// </summary>
        public object ResultIndexedTable { get { return ResultValue; } set { ResultValue = value; } }
        public Exception Exception { get { return ExceptionValue; } set { ExceptionValue = value; } }

        private StateEnum StateValue = StateEnum.NotSet;
        private object ResultValue = null;
        private Exception ExceptionValue = null;
 
        // uchovává stav operace
        public enum StateEnum
        {
            NotSet, Ok, Error,
            /// <summary>
            /// Each alias equals Ok or Error, so every spelling compares equal to its base value,
            /// e.g. Success == Ok.
            /// </summary>
            OK = Ok, Success = Ok, Successful = Ok, SuccessfullyExecution = Ok, Sucess = Ok, Executed = Ok, Finished = Ok, Result = Ok, ResultFilled = Ok, CorrectData = Ok,
            ERROR = Error, Exception = Error, EXCEPTION = Error, Failed = Error, NotSuccess = Error, OleDbException = Error
        }

    }
