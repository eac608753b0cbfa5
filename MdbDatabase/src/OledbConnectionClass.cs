/*
 * Pools OleDbConnection objects to Jet database files in one static list and returns the existing
 * connection for a path instead of opening another. A path matches when it equals the connection's
 * DataSource, ignoring case, and every method locks the list. Connect reopens a matched connection
 * whose state is Closed. Reconnect runs Close and then Connect to force a fresh connection.
 */
using System.Data;
using System.Data.OleDb;

using System.Collections.Generic;


public static class OledbConnectionClass
{
    public static List<OleDbConnection> Connections = new List<OleDbConnection>();

    public static OleDbConnection Reconnect(string Path, string Password)
    {
        // Close returns false when no entry matches, and that result is ignored here, so Reconnect
        // also works for a path that is not pooled.
        Close(Path);
        return Connect(Path, Password);
    }

    public static OleDbConnection Connect(string Path, string Password)
    {
        OleDbConnection OleDbOutput = null;
        // A null path returns null without taking the lock. MdbClient.prepareCommand then builds a
        // command with no connection.
        if (Path == null)  return null;
        
        lock (Connections)
        {
        bool jeLiNajde = false;
        // Like Close, this search and add run under the list lock.
        for (int i=Connections.Count-1;i>=0;i--)
        {
            OleDbConnection c = Connections[i];
            if ((Path.ToLower() == c.DataSource.ToString().ToLower()))
            {
                OleDbOutput = c;
                // Only the Closed state is reopened; a connection in any other state is returned
                // as it is.
                if (OleDbOutput.State == ConnectionState.Closed)
                {
                    OleDbOutput.Open();
                }
                jeLiNajde = true;
                break;
            }
            if (jeLiNajde)
            {
                break;
            }
        }

        if (OleDbOutput == null)
        {
            // The password clause is always included, even when Password is empty. Unlike the
            // ADODB pool there is no retry, so a failed Open propagates to the caller.
            OleDbOutput = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Jet OLEDB:Database Password=" + Password + ";Jet OLEDB:Database Locking Mode=1");
            OleDbOutput.Open();
            // Entries are added only after Open succeeds, so a failed open leaves no entry behind.
            Connections.Add(OleDbOutput);
        }
        }

        return OleDbOutput;
    }

    /// <summary>
    /// Close connection and delete it from list of connections
    /// </summary>
    /// <param name="Path">Path to DB</param>
    /// <returns>True if closed sucessfuly, if not found in List then return false</returns>
    public static bool Close(string Path)
    {
        OleDbConnection OleDbOutput = null;

        lock (Connections)
        {
            try
            {
                bool jeLiNajde = false;
                // The scan runs forward, and only the first matching entry is closed and removed.
                foreach (OleDbConnection C in Connections)
                {
                    if ((Path.ToLower() == C.DataSource.ToString().ToLower()))
                    {
                        OleDbOutput = C;
                        jeLiNajde = true;
                        break;
                    }
                    if (jeLiNajde)
                    {
                        break;
                    }

                }

                if (jeLiNajde)
                {
                    if ((OleDbOutput.State != System.Data.ConnectionState.Closed))
                    {
                        OleDbOutput.Close();
                    }

                    Connections.Remove(OleDbOutput);
                    OleDbOutput = null;
                    return true;
                }
                else
                {
                    return false;
                }



            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }

    public static bool Close(OleDbConnection Connection)
    {
        lock(Connections)
        {
            // A null argument returns true. Any other connection is closed if needed and removed,
            // and true is returned even when it was not in the list. Unlike the ADODB variant, an
            // already closed connection is removed too.
            if (Connection == null)
            {
                return true;
            }
            else
            {
                OleDbConnection OleDbOutput = null;
                try
                {
                    OleDbOutput = Connection;
                    if ((OleDbOutput.State != System.Data.ConnectionState.Closed))
                    {
                        OleDbOutput.Close();
                    }
                    bool result = Connections.Remove(OleDbOutput);
                    OleDbOutput = null;
                    return true;
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
        }
        
    }

    /// <summary>
    /// Returns if connection exists
    /// </summary>
    /// <param name="Path">Path to DB</param>
    public static bool IsConnected(string Path)
    {
        lock (Connections)
        {
        try
        {
            if (Connections == null || Connections.Count == 0)
                return false;

            bool jeLiNajde = false;

            for (int i = Connections.Count - 1; i >= 0; i--)
            {
                OleDbConnection C = Connections[i];
                // This reports presence only; the matching entry may be closed.
                if ((Path.ToLower() == C.DataSource.ToString().ToLower()))
                {
                    jeLiNajde = true;
                    break;
                }
                if (jeLiNajde)
                {
                    break;
                }

            }

            return jeLiNajde;
            
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
        }
    }

    public static void CloseAllConnections()
    {
        lock (Connections)
        {
            if (Connections == null || Connections.Count == 0)
                return;

            // The loop walks backwards because each Close removes its entry. Every entry, open or
            // closed, is removed, so the list ends up empty.
            for (int i=Connections.Count-1;i>=0;i--)
            {
                Close(Connections[i]);
            }
        }

    }


}
