// Stand-in for the maker's Calranex.Unity.Connection library: voice message delivery, here straight
// into the mailbox store of the stand-in network (see StandInNetwork).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Calranex.Utility;

namespace Calranex.Unity.Connection
{
    /// <summary>
    /// Delivers voice messages through one server. Failures are kept in Errors until ClearErrors.
    /// </summary>
    public class VoiceMessages : IDisposable
    {
        #region Fields and Properties

        private ConnectionServer _server;

        /// <summary>
        /// The failures since the last ClearErrors.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        #endregion

        #region Constructor and Dispose

        /// <summary>
        /// pServer must be logged in.
        /// </summary>
        public VoiceMessages(ConnectionServer pServer)
        {
            if (pServer == null || pServer.DatabaseFunctions == null)
            {
                throw new ArgumentException("VoiceMessages needs a logged-in server");
            }
            _server = pServer;
        }

        /// <summary>
        /// Lets go of the server; later deliveries fail.
        /// </summary>
        public void Dispose()
        {
            _server = null;
        }

        #endregion

        #region Methods

        public void ClearErrors()
        {
            Errors.Clear();
        }

        /// <summary>
        /// Puts a message with the WAV files attached into the inbox of the user who holds
        /// pToSmtpAddress, and raises that inbox's counters. False, with the error kept in Errors,
        /// when nobody holds the address or an attachment cannot be read.
        /// </summary>
        public bool RestoreMessageGeneric(string pToSmtpAddress, string pFromSmtpAddress, string pSubject, bool pUrgent,
            bool pPrivate, bool pSecure, bool pDispatch, string pCallerId, DateTime pArrivalTime, string[] pAttachmentFiles)
        {
            if (_server == null)
            {
                Errors.Add("RestoreMessageGeneric called after Dispose");
                return false;
            }
            string output;
            DbFetchResult result = _server.DatabaseFunctions.RunInTransaction(new ProcedureCall("RestoreMessageGeneric"), c =>
            {
                DataRow inbox = c.Row("SELECT f.FolderObjectId, f.MailboxObjectId FROM vw_SmtpAddress s " +
                    "JOIN vw_MailboxMap m ON m.UserObjectId=s.OwnerObjectId JOIN tbl_Folder f ON f.MailboxObjectId=m.MailboxId AND f.Name='inbox' " +
                    "WHERE s.SmtpAddress=?", pToSmtpAddress);
                if (inbox == null)
                {
                    throw new ArgumentException("no mailbox holds the address " + pToSmtpAddress);
                }
                string messageId = StandInProcedures.NewId();
                c.Exec("INSERT INTO tbl_Message (ObjectId, Subject, Sender, CallerId, ArrivalTime, Urgent, Private, Secure, Dispatch) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
                    messageId, pSubject, pFromSmtpAddress, pCallerId, pArrivalTime.ToString("s"), pUrgent, pPrivate, pSecure, pDispatch);
                foreach (string file in pAttachmentFiles ?? new string[0])
                {
                    c.Exec("INSERT INTO tbl_MessageAttachment (MessageObjectId, FileName, Content) VALUES (?, ?, ?)",
                        messageId, Path.GetFileName(file), File.ReadAllBytes(file));
                }
                c.Exec("INSERT INTO tbl_FolderItem (ObjectId, FolderObjectId, MailboxObjectId, MessageObjectId) VALUES (?, ?, ?, ?)",
                    StandInProcedures.NewId(), inbox["FolderObjectId"], inbox["MailboxObjectId"], messageId);
                c.Exec(string.Format("UPDATE tbl_Folder SET Unseen{0}VoiceCnt=Unseen{0}VoiceCnt+1, Untouched{0}VoiceCnt=Untouched{0}VoiceCnt+1, " +
                        "{0}DispatchCnt={0}DispatchCnt+?, NonNotifiedCnt=NonNotifiedCnt+1 WHERE FolderObjectId=?", pUrgent ? "Urg" : ""),
                    pDispatch ? 1 : 0, inbox["FolderObjectId"]);
                return messageId;
            }, out output);
            if (!result.Successful)
            {
                Errors.Add(result.ErrorDetails);
                Logger.Log("(error) delivering voice message: " + result.ErrorDetails);
            }
            return result.Successful;
        }

        #endregion
    }
}
