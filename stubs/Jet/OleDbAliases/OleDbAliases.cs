// Stand-in for System.Data.OleDb with the Jet provider: points the OleDb class names of every file
// in the project at the Jet stand-in (JetStandIn.OleDb); OleDbType and the other enums stay the
// framework's own. Linked into each project that uses OleDb.
global using OleDbConnection = JetStandIn.OleDb.OleDbConnection;
global using OleDbCommand = JetStandIn.OleDb.OleDbCommand;
global using OleDbDataAdapter = JetStandIn.OleDb.OleDbDataAdapter;
global using OleDbParameter = JetStandIn.OleDb.OleDbParameter;
global using OleDbParameterCollection = JetStandIn.OleDb.OleDbParameterCollection;
global using OleDbTransaction = JetStandIn.OleDb.OleDbTransaction;
global using OleDbDataReader = JetStandIn.OleDb.OleDbDataReader;
global using OleDbException = JetStandIn.OleDb.OleDbException;
global using OleDbCommandBuilder = JetStandIn.OleDb.OleDbCommandBuilder;
global using OleDbMetaDataCollectionNames = JetStandIn.OleDb.OleDbMetaDataCollectionNames;
