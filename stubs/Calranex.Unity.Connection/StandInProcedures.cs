// Stand-in for the stored procedures of the voicemail servers the maker's Calranex.Unity.Connection
// library calls: each one does its work on the stand-in network database (StandInNetwork.sql).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// One procedure call: its name and parameters, and while it runs, the connection and the
    /// location of the server it runs on.
    /// </summary>
    internal class ProcedureCall
    {
        #region Fields

        internal readonly string Name;
        internal readonly Dictionary<string, object> Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal SQLiteConnection Connection;
        internal string LocationObjectId;

        #endregion

        #region Methods

        internal ProcedureCall(string pName)
        {
            Name = pName;
        }

        /// <summary>
        /// The parameter's value, or null when it was not given.
        /// </summary>
        internal object Value(string pName)
        {
            object value;
            return Parameters.TryGetValue(pName, out value) ? value : null;
        }

        /// <summary>
        /// The parameter's value as text; throws when it was not given.
        /// </summary>
        internal string Text(string pName)
        {
            object value = Value(pName);
            if (value == null)
            {
                throw new ArgumentException("missing parameter " + pName);
            }
            return value.ToString();
        }

        internal int Exec(string pSql, params object[] pParams)
        {
            using (SQLiteCommand command = StandInNetwork.NewCommand(Connection, pSql, pParams))
            {
                return command.ExecuteNonQuery();
            }
        }

        internal long Count(string pSql, params object[] pParams)
        {
            using (SQLiteCommand command = StandInNetwork.NewCommand(Connection, pSql, pParams))
            {
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The first row of a query, or null.
        /// </summary>
        internal DataRow Row(string pSql, params object[] pParams)
        {
            DataTable table = StandInNetwork.Query(Connection, pSql, pParams);
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        #endregion
    }

    /// <summary>
    /// The stored procedures, by name (case-insensitive). Creates return the new ObjectId; modifies
    /// change only the parameters given; modifies and deletes act only on objects homed on the
    /// server they run on. Any failure throws, which rolls the whole call back.
    /// </summary>
    internal static class StandInProcedures
    {
        #region Procedure Table

        private static readonly Dictionary<string, Func<ProcedureCall, string>> _procedures =
            new Dictionary<string, Func<ProcedureCall, string>>(StringComparer.OrdinalIgnoreCase)
            {
                { "csp_SubscriberCreate", SubscriberCreate },
                { "csp_SubscriberModify", c => Modify(c, "tbl_Subscriber", "FirstName", "LastName", "DisplayName", "VoiceName") },
                { "csp_SubscriberDelete", c => PurgeOrphanMessages(c, Delete(c, "tbl_Subscriber")) },
                { "csp_DistributionListCreate", c => Create(c, "vw_DistributionList", "Alias", "DisplayName") },
                { "csp_DistributionListModify", c => Modify(c, "vw_DistributionList", "DisplayName", "VoiceName") },
                { "csp_DistributionListDelete", c => Delete(c, "vw_DistributionList") },
                { "csp_ContactCreate", ContactCreate },
                { "csp_ContactModify", c => Modify(c, "tbl_Contact", "FirstName", "LastName", "DisplayName", "VoiceName") },
                { "csp_ContactDelete", c => Delete(c, "tbl_Contact") },
                { "csp_LocationVpimCreate", LocationVpimCreate },
                { "csp_PartitionCreate", c => Create(c, "vw_Partition", "Name", "Description") },
                { "csp_PartitionModify", c => Modify(c, "vw_Partition", "Name", "Description") },
                { "csp_PartitionDelete", c => Delete(c, "vw_Partition") },
                { "csp_SearchSpaceCreate", c => Create(c, "vw_SearchSpace", "Name", "Description") },
                { "csp_SearchSpaceModify", c => Modify(c, "vw_SearchSpace", "Name", "Description") },
                { "csp_SearchSpaceDelete", c => Delete(c, "vw_SearchSpace") },
                { "csp_GrammarCompilePause", GrammarCompilePause },
                { "csp_FolderPurge", FolderPurge },
                { "csp_NotifyQCreate", NotifyQCreate },
            };

        internal static bool Exists(string pName)
        {
            return _procedures.ContainsKey(pName);
        }

        /// <summary>
        /// The named procedure; for an unknown name, one that fails saying so.
        /// </summary>
        internal static Func<ProcedureCall, string> Find(string pName)
        {
            Func<ProcedureCall, string> procedure;
            if (_procedures.TryGetValue(pName, out procedure))
            {
                return procedure;
            }
            return c => throw new InvalidOperationException("no stored procedure named " + pName);
        }

        #endregion

        #region Procedures

        /// <summary>
        /// A user from a user template (partition, mailbox store), with its extension, an SMTP
        /// address in the server's domain and a mailbox with an inbox.
        /// </summary>
        private static string SubscriberCreate(ProcedureCall c)
        {
            DataRow template = Template(c, "user");
            c.Parameters["pPartitionObjectId"] = template["PartitionObjectId"];
            c.Parameters["pTemplateObjectId"] = template["ObjectId"];
            c.Parameters["pSmtpAddress"] = c.Text("pAlias") + "@" +
                c.Row("SELECT SmtpDomain FROM vw_LocationVms WHERE ObjectId=?", c.LocationObjectId)[0];
            string id = Create(c, "tbl_Subscriber", "Alias", "FirstName", "LastName", "DisplayName", "DTMFAccessId",
                "SmtpAddress", "PartitionObjectId", "TemplateObjectId");
            c.Exec("INSERT INTO vw_SmtpAddress (SmtpAddress, OwnerObjectId) VALUES (?, ?)", c.Value("pSmtpAddress"), id);
            AddDtmfAccessId(c, id, c.Value("pDTMFAccessId"), template["PartitionObjectId"]);
            string mailboxId = NewId();
            c.Exec("INSERT INTO vw_MailboxMap (MailboxId, UserObjectId, MailboxStoreObjectId) VALUES (?, ?, ?)",
                mailboxId, id, template["MailboxStoreObjectId"]);
            c.Exec("INSERT INTO tbl_Folder (FolderObjectId, MailboxObjectId, Name) VALUES (?, ?, 'inbox')", NewId(), mailboxId);
            return id;
        }

        /// <summary>
        /// A contact from a contact template; a VPIM contact names the location that delivers to
        /// it.
        /// </summary>
        private static string ContactCreate(ProcedureCall c)
        {
            DataRow template = Template(c, "contact");
            object delivery = c.Value("pDeliveryLocationObjectId");
            if (delivery != null && c.Count("SELECT COUNT(*) FROM vw_Location WHERE ObjectId=?", delivery) == 0)
            {
                throw new ArgumentException("no location " + delivery);
            }
            c.Parameters["pPartitionObjectId"] = template["PartitionObjectId"];
            c.Parameters["pTemplateObjectId"] = template["ObjectId"];
            return Create(c, "tbl_Contact", "Alias", "FirstName", "LastName", "DisplayName", "DeliveryLocationObjectId",
                "PartitionObjectId", "TemplateObjectId");
        }

        /// <summary>
        /// A VPIM location with its dial id, homed on pLocationObjectId.
        /// </summary>
        private static string LocationVpimCreate(ProcedureCall c)
        {
            c.Parameters["pHostAddress"] = c.Value("pIpAddress");
            string id = Create(c, "tbl_LocationVpim", "DisplayName", "DtmfAccessId", "HostAddress", "SmtpDomain");
            AddDtmfAccessId(c, id, c.Value("pDtmfAccessId"), null);
            return id;
        }

        private static string GrammarCompilePause(ProcedureCall c)
        {
            c.Exec("INSERT OR REPLACE INTO tbl_GrammarCompilePause (LocationObjectId, PausedAt) VALUES (?, ?)",
                c.LocationObjectId, DateTime.Now.ToString("s"));
            return "";
        }

        /// <summary>
        /// Removes the folder's items flagged deleted, and their messages.
        /// </summary>
        private static string FolderPurge(ProcedureCall c)
        {
            string folderId = c.Text("pFolderObjectID");
            if (c.Count("SELECT COUNT(*) FROM tbl_Folder WHERE FolderObjectId=?", folderId) == 0)
            {
                throw new ArgumentException("no folder " + folderId);
            }
            c.Exec("DELETE FROM tbl_FolderItem WHERE FolderObjectId=? AND Deleted<>0", folderId);
            return PurgeOrphanMessages(c, "");
        }

        /// <summary>
        /// Queues a notification (pAction) for the subscriber.
        /// </summary>
        private static string NotifyQCreate(ProcedureCall c)
        {
            string subscriberId = c.Text("pSubscriberObjectID");
            if (c.Count("SELECT COUNT(*) FROM tbl_Subscriber WHERE ObjectId=?", subscriberId) == 0)
            {
                throw new ArgumentException("no subscriber " + subscriberId);
            }
            string id = NewId();
            c.Exec("INSERT INTO tbl_NotifyQ (ObjectId, Action, SubscriberObjectId, CreationTime) VALUES (?, ?, ?, ?)",
                id, c.Value("pAction"), subscriberId, DateTime.Now.ToString("s"));
            return id;
        }

        #endregion

        #region Support

        internal static string NewId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Inserts a row with a new ObjectId, the call's location (pLocationObjectId if given,
        /// else the server's) and the columns named, each from parameter "p" + column.
        /// </summary>
        private static string Create(ProcedureCall c, string pTable, params string[] pColumns)
        {
            string id = NewId();
            object location = c.Value("pLocationObjectId") ?? c.LocationObjectId;
            c.Exec(string.Format("INSERT INTO {0} (ObjectId, LocationObjectId, {1}) VALUES (?, ?{2})", pTable,
                    string.Join(", ", pColumns), string.Concat(pColumns.Select(x => ", ?"))),
                new[] { id, location }.Concat(pColumns.Select(x => c.Value("p" + x))).ToArray());
            return id;
        }

        /// <summary>
        /// Sets those of the columns named whose "p" + column parameter was given. A voice name
        /// must be a file uploaded to this server.
        /// </summary>
        private static string Modify(ProcedureCall c, string pTable, params string[] pColumns)
        {
            string id = c.Text("pObjectId");
            string[] given = pColumns.Where(x => c.Parameters.ContainsKey("p" + x)).ToArray();
            if (given.Length == 0)
            {
                throw new ArgumentException("nothing to change");
            }
            if (given.Contains("VoiceName") && c.Count("SELECT COUNT(*) FROM tbl_StreamFile WHERE FileName=? AND LocationObjectId=?",
                    c.Value("pVoiceName"), c.LocationObjectId) == 0)
            {
                throw new ArgumentException("no uploaded file " + c.Value("pVoiceName") + " on this server");
            }
            int rows = c.Exec(string.Format("UPDATE {0} SET {1} WHERE ObjectId=? AND LocationObjectId=?", pTable,
                    string.Join(", ", given.Select(x => x + "=?"))),
                given.Select(x => c.Value("p" + x)).Concat(new object[] { id, c.LocationObjectId }).ToArray());
            if (rows == 0)
            {
                throw new ArgumentException("no object " + id + " on this server");
            }
            return id;
        }

        /// <summary>
        /// Deletes the object and its extension; the database cascades the rest (a user's SMTP
        /// address, mailbox, folder and folder items).
        /// </summary>
        private static string Delete(ProcedureCall c, string pTable)
        {
            string id = c.Text("pObjectId");
            if (c.Exec("DELETE FROM " + pTable + " WHERE ObjectId=? AND LocationObjectId=?", id, c.LocationObjectId) == 0)
            {
                throw new ArgumentException("no object " + id + " on this server");
            }
            c.Exec("DELETE FROM vw_DTMFAccessId WHERE ObjectRefObjectId=?", id);
            return id;
        }

        /// <summary>
        /// Removes messages no folder holds any more (their attachments cascade); passes pResult
        /// through.
        /// </summary>
        private static string PurgeOrphanMessages(ProcedureCall c, string pResult)
        {
            c.Exec("DELETE FROM tbl_Message WHERE ObjectId NOT IN (SELECT MessageObjectId FROM tbl_FolderItem)");
            return pResult;
        }

        private static void AddDtmfAccessId(ProcedureCall c, string pOwnerId, object pDtmfAccessId, object pPartitionId)
        {
            if (pDtmfAccessId == null || pDtmfAccessId.ToString().Length == 0)
            {
                return;
            }
            c.Exec("INSERT INTO vw_DTMFAccessId (ObjectId, DTMFAccessId, ObjectRefObjectId, PartitionObjectId, LocationObjectId) VALUES (?, ?, ?, ?, ?)",
                NewId(), pDtmfAccessId, pOwnerId, pPartitionId, c.LocationObjectId);
        }

        /// <summary>
        /// The template named by pTemplateAlias on this server; throws when there is none.
        /// </summary>
        private static DataRow Template(ProcedureCall c, string pTemplateType)
        {
            DataRow template = c.Row("SELECT ObjectId, PartitionObjectId, MailboxStoreObjectId FROM tbl_Template WHERE Alias=? AND TemplateType=? AND LocationObjectId=?",
                c.Text("pTemplateAlias"), pTemplateType, c.LocationObjectId);
            if (template == null)
            {
                throw new ArgumentException("no " + pTemplateType + " template " + c.Value("pTemplateAlias") + " on this server");
            }
            return template;
        }

        #endregion
    }
}
