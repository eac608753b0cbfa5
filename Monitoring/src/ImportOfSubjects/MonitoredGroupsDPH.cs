/*
 * Finds or creates a user row in UzivateleDPH and a group row in SkupinyDPH by name and returns
 * their IDs. All database calls go through DBMonitoring.SledovaneSubjektyDPH.
 * CreateGroupIfNotExists resolves the user first, so a group is always created or updated under an
 * existing user ID. Any DatabaseResult in the Error state is rethrown as its exception, and rows
 * inserted before that point stay in place.
 */
using System;




namespace Monitoring.ImportOfSubjects
{
    /// <summary>
    /// Přidání skupiny pro DPH
    /// </summary>
    class MonitoredGroupsDPH
    {

        /// <summary>
        /// Přidání nového uživatele
        /// </summary>
        public static int CreateIfNotExistsUser(string NameOfUser)
        {
            // MAX(ID) returns a single NULL row when no user has this name, which is why both null
            // and DBNull count as not found; with duplicate names it picks the highest ID.
            DatabaseResult dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar(string.Format("SELECT MAX(ID) FROM UzivateleDPH WHERE NAZEV = '{0}'", Escape(NameOfUser)));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;

            if (dr.Result != null && dr.Result != System.DBNull.Value) return Convert.ToInt32(dr.Result);

            dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery(string.Format("INSERT INTO UzivateleDPH (NAZEV) VALUES('{0}')", Escape(NameOfUser)));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;

            // After the insert, the new ID is read back as the highest ID carrying that name.
            dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar(string.Format("SELECT TOP 1 ID FROM UzivateleDPH WHERE NAZEV = '{0}' ORDER BY ID DESC", Escape(NameOfUser)));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;

            return Convert.ToInt32(dr.Result);
        }

        /// <summary>
        /// Přidání nové skupiny
        /// </summary>
        public static int CreateGroupIfNotExists(string NameOfUser, string NameOfGroup, bool KontrolovatUcty)
        {
            int userId = CreateIfNotExistsUser(NameOfUser);

            DatabaseResult dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar(string.Format("SELECT MAX(ID) FROM SkupinyDPH WHERE NAZEV = '{0}' AND ID_UZIVATEL = {1}", Escape(NameOfGroup), userId));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;
            // An existing group keeps its ID; only KONTROLOVAT_UCTY is rewritten, as 1 or 0.
            if (dr.Result != null && dr.Result != System.DBNull.Value) {
                int result = Convert.ToInt32(dr.Result);
                dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery(string.Format("UPDATE SkupinyDPH SET KONTROLOVAT_UCTY = '{0}' WHERE ID = {1}", KontrolovatUcty ? 1 : 0, dr.Result));
                if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;
                return result;
            }

            // A new group is stored with SEND_SMS set to 1 and KONTROLOVAT_UCTY as 1 or 0.
            dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteNonQuery(string.Format("INSERT INTO SkupinyDPH (ID_UZIVATEL, NAZEV, SEND_SMS, KONTROLOVAT_UCTY) VALUES('{0}', '{1}', '1', '{2}')", userId, Escape(NameOfGroup), KontrolovatUcty ? 1 : 0));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;

            dr = DBMonitoring.SledovaneSubjektyDPH.ExecuteScalar(string.Format("SELECT TOP 1 ID FROM SkupinyDPH WHERE NAZEV = '{0}' ORDER BY ID DESC", Escape(NameOfGroup)));
            if (dr.State == DatabaseResult.StateEnum.Error) throw dr.Exception;

            return Convert.ToInt32(dr.Result);
        }

        /// <summary>
        /// Zdvojení apostrofů v textu vkládaném do SQL
        /// </summary>
        private static string Escape(string value)
        {
            // Names are placed inside SQL string literals, so each apostrophe is doubled: a'b
            // becomes a''b. Null stays null, and string.Format renders it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
