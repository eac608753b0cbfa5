/*
 * Keeps one process-wide list of ADODB connections to Jet database files and hands back the
 * existing connection for a path instead of opening a second one. A path matches a pooled
 * connection when it equals that connection's "Data Source" property, ignoring case. Connect, both
 * Close overloads, IsConnected and CloseAllConnections all lock the same list. A pooled connection
 * that is found closed is reopened in place, so code elsewhere that closes a pooled connection
 * directly leaves it in the list, and the next Connect revives it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ADODB;
using System.Windows.Forms;
using System.Data.OleDb;

public static class AdodbConnections
{
    /// <summary>
    /// Every method here uses this list as its lock object. Entries are added only after Open
    /// succeeds.
    /// </summary>
    public static List<ADODB.ConnectionClass> Connections = new List<ADODB.ConnectionClass>();

    public static ADODB.ConnectionClass Connect(string Path, string Password, int counter = 0)
    {
        ADODB.ConnectionClass ConnectionReturn = null;

        bool jeLiNajde = false;

        lock(Connections)
        {
            foreach (ADODB.ConnectionClass C in Connections)
            {
                foreach (ADODB.Property P in C.Properties)
                {
                    if (P.Name.Equals("Data Source", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (Path.ToLower() == P.Value.ToString().ToLower())
                        {
                            ConnectionReturn = C;
                            // A state of 0 means closed. Open is called with empty arguments, so
                            // the object's stored connection string is used, and the original
                            // password and locking mode apply again.
                            if (ConnectionReturn.State == 0)
                            {
                                ConnectionReturn.Open("", "", "", -1);
                            }
                            jeLiNajde = true;
                            break;
                        }
                    }
                }
                // The inner break only leaves the property scan, so this flag stops the outer scan
                // at the first match.
                if (jeLiNajde)
                {
                    break;
                }

            }

            if (ConnectionReturn == null)
            {
                try
                {
                    ConnectionReturn = new ADODB.ConnectionClass();
                    // The password clause is added only for a non-empty Password. A null Password
                    // throws inside this try and so goes through the retry path below.
                    ConnectionReturn.Open("Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + Path + "';" + (Password.Length > 0 ? "Jet OLEDB:Database Password=" + Password + ";" : "") + ";Jet OLEDB:Database Locking Mode=1", "", "", -1);
                    Connections.Add(ConnectionReturn);
                }
                catch (System.Exception ex)
                {
                    // With counter values 0, 1, 2 and 3 there are four tries in all, with 200 ms
                    // pauses between them (600 ms at most). The fourth failure is rethrown. The
                    // recursive call runs while this thread still holds the lock, which C# allows
                    // because the lock is re-entrant, so other threads wait through the whole
                    // retry.
                    if (counter < 3)
                    {
                        System.Threading.Thread.Sleep(200);
                        return Connect(Path, Password, counter + 1);
                    }
                    else
                        throw ex;
                }
            }
        }

        return ConnectionReturn;
    }

    /// <summary>
    /// Close connection and delete it from list of connections
    /// </summary>
    /// <param name="Path">Path to DB</param>
    /// <returns>True if closed sucessfuly, if not found in List then return false</returns>
    public static bool Close(string Path)
    {
        ADODB.ConnectionClass mc = null;

        lock (Connections)
        {
            try
            {
                // Only the first entry whose Data Source equals Path is affected. When nothing
                // matches, false is returned and the list is unchanged.
                bool jeLiNajde = false;
                foreach (ADODB.ConnectionClass C in Connections)
                {

                    foreach (ADODB.Property P in C.Properties)
                    {
                        if (P.Name.ToLower() == ("Data Source".ToLower()))
                        {
                            if (Path.ToLower() == P.Value.ToString().ToLower())
                            {
                                mc = C;
                                jeLiNajde = true;
                                break;
                            }
                        }
                    }
                    if (jeLiNajde)
                    {
                        break;
                    }

                }

                if (jeLiNajde)
                {
                    // An entry that is already closed is removed without calling Close on it.
                    if (mc.State != 0)
                    {
                        mc.Close();
                    }

                    Connections.Remove(mc);
                    mc = null;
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

    public static bool Close(ADODB.ConnectionClass Connection)
    {
        // A null or already closed connection returns true at once and stays in the list, where
        // Connect will find and reopen it. An open connection that is not in the list is still
        // closed, and true is returned.
        if (Connection == null || Connection.State == 0) return true;
        
        lock (Connections)
        {
            ADODB.ConnectionClass mc = null;
            try
            {
                mc = Connection;
                if (mc.State != 0)
                {
                    mc.Close();
                }
                bool result = Connections.Remove(mc);
                mc = null;
                return true;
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
            if (Connections == null || Connections.Count == 0) return;


            // The loop walks backwards because each Close removes its entry. Close skips closed
            // connections, so for a list of [A open, B closed] only A is removed and B stays.
            for (int i=Connections.Count-1;i>=0;i--)
	        {
                Close(Connections[i]);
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
                // This reports only that a pooled entry matches Path; that entry may be closed.
                if (Connections == null || Connections.Count == 0) return false;
                
                foreach (ADODB.ConnectionClass C in Connections)
                {
                    foreach (ADODB.Property P in C.Properties)
                    {
                        if (P.Name.ToLower() == ("Data Source".ToLower()))
                        {
                            if (Path.ToLower() == P.Value.ToString().ToLower())
                            {
                                return true;
                            }
                        }
                    }

                }

                return false;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }


}
