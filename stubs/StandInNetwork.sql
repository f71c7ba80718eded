-- Stand-in for the voicemail servers the program loads: one SQLite database holds the whole
-- stand-in network (the directory the servers replicate to each other, plus their mailbox
-- stores). Calranex.Unity.Connection.StandInNetwork builds the database file from this script
-- when the file is missing.
--
-- Seed login account (valid on every server):  login "standin", password "standin"
-- Seed servers:
--   cxn-alpha    127.0.0.1   alpha.standin.test
--   cxn-bravo    127.0.0.2   bravo.standin.test
--   cxn-charlie  127.0.0.3   charlie.standin.test
-- Each server has a partition, a mailbox store, the templates voicemailusertemplate and
-- systemcontacttemplate, and the user undeliverablemessagesmailbox with its mailbox.
--
-- Names follow the SQL in the program. vw_Subscriber is not here: each server's database session
-- gets a temporary vw_Subscriber view that shows only the users homed on that server.

-- Directory ---------------------------------------------------------------------------------

CREATE TABLE tbl_DbLogin (
    LoginName TEXT PRIMARY KEY COLLATE NOCASE,
    Password TEXT NOT NULL);

CREATE TABLE vw_LocationVms (
    ObjectId TEXT PRIMARY KEY,
    DisplayName TEXT NOT NULL,
    ServerName TEXT NOT NULL COLLATE NOCASE,
    HostAddress TEXT NOT NULL,
    SmtpDomain TEXT NOT NULL,
    SystemVersion TEXT NOT NULL,
    DestinationType INTEGER NOT NULL DEFAULT 0,
    LastUsnAck INTEGER NOT NULL DEFAULT 0,
    LastUsnReceived INTEGER NOT NULL DEFAULT 0,
    LastUsnSent INTEGER NOT NULL DEFAULT 0);

CREATE TABLE tbl_LocationVpim (
    ObjectId TEXT PRIMARY KEY,
    DisplayName TEXT NOT NULL UNIQUE,
    DtmfAccessId TEXT,
    HostAddress TEXT,
    SmtpDomain TEXT,
    LocationObjectId TEXT NOT NULL);

CREATE VIEW vw_Location AS
    SELECT ObjectId, DisplayName, NULL AS DtmfAccessId, HostAddress, SmtpDomain, ObjectId AS LocationObjectId, 'vms' AS LocationType FROM vw_LocationVms
    UNION ALL
    SELECT ObjectId, DisplayName, DtmfAccessId, HostAddress, SmtpDomain, LocationObjectId, 'vpim' FROM tbl_LocationVpim;

CREATE TABLE vw_Partition (
    ObjectId TEXT PRIMARY KEY,
    Name TEXT NOT NULL UNIQUE,
    Description TEXT,
    LocationObjectId TEXT NOT NULL);

CREATE TABLE vw_SearchSpace (
    ObjectId TEXT PRIMARY KEY,
    Name TEXT NOT NULL UNIQUE,
    Description TEXT,
    LocationObjectId TEXT NOT NULL);

CREATE TABLE vw_MailboxStoreMap (
    ObjectId TEXT PRIMARY KEY,
    DisplayName TEXT NOT NULL,
    LocationObjectId TEXT NOT NULL);

-- TemplateType is 'user' or 'contact'; new objects take their partition (and users their mailbox
-- store) from the template.
CREATE TABLE tbl_Template (
    ObjectId TEXT PRIMARY KEY,
    Alias TEXT NOT NULL,
    TemplateType TEXT NOT NULL,
    LocationObjectId TEXT NOT NULL,
    PartitionObjectId TEXT NOT NULL,
    MailboxStoreObjectId TEXT,
    UNIQUE (Alias, LocationObjectId));

CREATE TABLE tbl_Subscriber (
    ObjectId TEXT PRIMARY KEY,
    Alias TEXT NOT NULL,
    FirstName TEXT,
    LastName TEXT,
    DisplayName TEXT,
    DTMFAccessId TEXT,
    SmtpAddress TEXT,
    VoiceName TEXT,
    LocationObjectId TEXT NOT NULL,
    PartitionObjectId TEXT,
    TemplateObjectId TEXT,
    UNIQUE (Alias, LocationObjectId));

CREATE TABLE vw_SmtpAddress (
    SmtpAddress TEXT PRIMARY KEY COLLATE NOCASE,
    OwnerObjectId TEXT NOT NULL REFERENCES tbl_Subscriber (ObjectId) ON DELETE CASCADE);

-- ObjectRefObjectId is the object that owns the extension.
CREATE TABLE vw_DTMFAccessId (
    ObjectId TEXT PRIMARY KEY,
    DTMFAccessId TEXT NOT NULL,
    ObjectRefObjectId TEXT NOT NULL,
    PartitionObjectId TEXT,
    LocationObjectId TEXT NOT NULL,
    UNIQUE (DTMFAccessId, PartitionObjectId));

CREATE TABLE vw_DistributionList (
    ObjectId TEXT PRIMARY KEY,
    Alias TEXT NOT NULL UNIQUE,
    DisplayName TEXT,
    VoiceName TEXT,
    LocationObjectId TEXT NOT NULL);

CREATE VIEW vw_DistributionListSearch AS SELECT * FROM vw_DistributionList;

CREATE TABLE tbl_Contact (
    ObjectId TEXT PRIMARY KEY,
    Alias TEXT NOT NULL UNIQUE,
    FirstName TEXT,
    LastName TEXT,
    DisplayName TEXT,
    VoiceName TEXT,
    LocationObjectId TEXT NOT NULL,
    DeliveryLocationObjectId TEXT,
    PartitionObjectId TEXT,
    TemplateObjectId TEXT);

CREATE VIEW vw_ContactSearch AS SELECT * FROM tbl_Contact;

-- Uploaded WAV files (voice names), stored on the server they were uploaded to.
CREATE TABLE tbl_StreamFile (
    FileName TEXT PRIMARY KEY,
    LocationObjectId TEXT NOT NULL,
    Content BLOB NOT NULL);

CREATE TABLE tbl_GrammarCompilePause (
    LocationObjectId TEXT PRIMARY KEY,
    PausedAt TEXT NOT NULL);

CREATE TABLE tbl_NotifyQ (
    ObjectId TEXT PRIMARY KEY,
    Action INTEGER NOT NULL,
    SubscriberObjectId TEXT NOT NULL,
    CreationTime TEXT NOT NULL);

-- Mailbox stores (UnityMbxDb1) ------------------------------------------------------------------

CREATE TABLE vw_MailboxMap (
    MailboxId TEXT PRIMARY KEY,
    UserObjectId TEXT NOT NULL REFERENCES tbl_Subscriber (ObjectId) ON DELETE CASCADE,
    MailboxStoreObjectId TEXT NOT NULL);

CREATE TABLE tbl_Folder (
    FolderObjectId TEXT PRIMARY KEY,
    MailboxObjectId TEXT NOT NULL REFERENCES vw_MailboxMap (MailboxId) ON DELETE CASCADE,
    Name TEXT NOT NULL,
    UnseenUrgVoiceCnt INTEGER NOT NULL DEFAULT 0, UnseenVoiceCnt INTEGER NOT NULL DEFAULT 0,
    UntouchedUrgVoiceCnt INTEGER NOT NULL DEFAULT 0, UntouchedVoiceCnt INTEGER NOT NULL DEFAULT 0,
    UnseenUrgFaxCnt INTEGER NOT NULL DEFAULT 0, UnseenFaxCnt INTEGER NOT NULL DEFAULT 0,
    UnseenUrgEmailCnt INTEGER NOT NULL DEFAULT 0, UnseenEmailCnt INTEGER NOT NULL DEFAULT 0,
    SeenUrgVoiceCnt INTEGER NOT NULL DEFAULT 0, SeenVoiceCnt INTEGER NOT NULL DEFAULT 0,
    SeenUrgFaxCnt INTEGER NOT NULL DEFAULT 0, SeenFaxCnt INTEGER NOT NULL DEFAULT 0,
    SeenUrgEmailCnt INTEGER NOT NULL DEFAULT 0, SeenEmailCnt INTEGER NOT NULL DEFAULT 0,
    UrgDispatchCnt INTEGER NOT NULL DEFAULT 0, DispatchCnt INTEGER NOT NULL DEFAULT 0,
    NonNotifiedCnt INTEGER NOT NULL DEFAULT 0);

CREATE VIEW vw_Folder AS SELECT FolderObjectId, MailboxObjectId, Name FROM tbl_Folder;

CREATE TABLE tbl_Message (
    ObjectId TEXT PRIMARY KEY,
    Subject TEXT,
    Sender TEXT,
    CallerId TEXT,
    ArrivalTime TEXT NOT NULL,
    Urgent INTEGER NOT NULL, Private INTEGER NOT NULL, Secure INTEGER NOT NULL, Dispatch INTEGER NOT NULL);

CREATE TABLE tbl_MessageAttachment (
    MessageObjectId TEXT NOT NULL REFERENCES tbl_Message (ObjectId) ON DELETE CASCADE,
    FileName TEXT NOT NULL,
    Content BLOB NOT NULL);

CREATE TABLE tbl_FolderItem (
    ObjectId TEXT PRIMARY KEY,
    FolderObjectId TEXT NOT NULL REFERENCES tbl_Folder (FolderObjectId) ON DELETE CASCADE,
    MailboxObjectId TEXT NOT NULL,
    MessageObjectId TEXT NOT NULL REFERENCES tbl_Message (ObjectId),
    Deleted INTEGER NOT NULL DEFAULT 0);

CREATE VIEW vw_Message AS
    SELECT m.ObjectId, i.MailboxObjectId, i.FolderObjectId, m.Subject, m.Sender, m.CallerId, m.ArrivalTime,
           m.Urgent, m.Private, m.Secure, m.Dispatch
    FROM tbl_FolderItem i JOIN tbl_Message m ON m.ObjectId = i.MessageObjectId
    WHERE i.Deleted = 0;

-- Seed ------------------------------------------------------------------------------------------

INSERT INTO tbl_DbLogin VALUES ('standin', 'standin');

INSERT INTO vw_LocationVms (ObjectId, DisplayName, ServerName, HostAddress, SmtpDomain, SystemVersion) VALUES
    ('1a000000-0000-4000-8000-000000000001', 'cxn-alpha', 'cxn-alpha', '127.0.0.1', 'alpha.standin.test', '1.0.0.1'),
    ('1b000000-0000-4000-8000-000000000002', 'cxn-bravo', 'cxn-bravo', '127.0.0.2', 'bravo.standin.test', '1.0.0.1'),
    ('1c000000-0000-4000-8000-000000000003', 'cxn-charlie', 'cxn-charlie', '127.0.0.3', 'charlie.standin.test', '1.0.0.1');

INSERT INTO vw_Partition VALUES
    ('2a000000-0000-4000-8000-000000000001', 'cxn-alpha Partition', 'Default partition', '1a000000-0000-4000-8000-000000000001'),
    ('2b000000-0000-4000-8000-000000000002', 'cxn-bravo Partition', 'Default partition', '1b000000-0000-4000-8000-000000000002'),
    ('2c000000-0000-4000-8000-000000000003', 'cxn-charlie Partition', 'Default partition', '1c000000-0000-4000-8000-000000000003');

INSERT INTO vw_MailboxStoreMap VALUES
    ('3a000000-0000-4000-8000-000000000001', 'Stand-in mailbox store', '1a000000-0000-4000-8000-000000000001'),
    ('3b000000-0000-4000-8000-000000000002', 'Stand-in mailbox store', '1b000000-0000-4000-8000-000000000002'),
    ('3c000000-0000-4000-8000-000000000003', 'Stand-in mailbox store', '1c000000-0000-4000-8000-000000000003');

INSERT INTO tbl_Template VALUES
    ('4a000000-0000-4000-8000-000000000001', 'voicemailusertemplate', 'user', '1a000000-0000-4000-8000-000000000001', '2a000000-0000-4000-8000-000000000001', '3a000000-0000-4000-8000-000000000001'),
    ('4b000000-0000-4000-8000-000000000002', 'voicemailusertemplate', 'user', '1b000000-0000-4000-8000-000000000002', '2b000000-0000-4000-8000-000000000002', '3b000000-0000-4000-8000-000000000002'),
    ('4c000000-0000-4000-8000-000000000003', 'voicemailusertemplate', 'user', '1c000000-0000-4000-8000-000000000003', '2c000000-0000-4000-8000-000000000003', '3c000000-0000-4000-8000-000000000003'),
    ('5a000000-0000-4000-8000-000000000001', 'systemcontacttemplate', 'contact', '1a000000-0000-4000-8000-000000000001', '2a000000-0000-4000-8000-000000000001', NULL),
    ('5b000000-0000-4000-8000-000000000002', 'systemcontacttemplate', 'contact', '1b000000-0000-4000-8000-000000000002', '2b000000-0000-4000-8000-000000000002', NULL),
    ('5c000000-0000-4000-8000-000000000003', 'systemcontacttemplate', 'contact', '1c000000-0000-4000-8000-000000000003', '2c000000-0000-4000-8000-000000000003', NULL);

INSERT INTO tbl_Subscriber (ObjectId, Alias, DisplayName, SmtpAddress, LocationObjectId, PartitionObjectId, TemplateObjectId) VALUES
    ('6a000000-0000-4000-8000-000000000001', 'undeliverablemessagesmailbox', 'Undeliverable Messages', 'undeliverablemessagesmailbox@alpha.standin.test', '1a000000-0000-4000-8000-000000000001', '2a000000-0000-4000-8000-000000000001', '4a000000-0000-4000-8000-000000000001'),
    ('6b000000-0000-4000-8000-000000000002', 'undeliverablemessagesmailbox', 'Undeliverable Messages', 'undeliverablemessagesmailbox@bravo.standin.test', '1b000000-0000-4000-8000-000000000002', '2b000000-0000-4000-8000-000000000002', '4b000000-0000-4000-8000-000000000002'),
    ('6c000000-0000-4000-8000-000000000003', 'undeliverablemessagesmailbox', 'Undeliverable Messages', 'undeliverablemessagesmailbox@charlie.standin.test', '1c000000-0000-4000-8000-000000000003', '2c000000-0000-4000-8000-000000000003', '4c000000-0000-4000-8000-000000000003');

INSERT INTO vw_SmtpAddress SELECT SmtpAddress, ObjectId FROM tbl_Subscriber;

INSERT INTO vw_MailboxMap VALUES
    ('7a000000-0000-4000-8000-000000000001', '6a000000-0000-4000-8000-000000000001', '3a000000-0000-4000-8000-000000000001'),
    ('7b000000-0000-4000-8000-000000000002', '6b000000-0000-4000-8000-000000000002', '3b000000-0000-4000-8000-000000000002'),
    ('7c000000-0000-4000-8000-000000000003', '6c000000-0000-4000-8000-000000000003', '3c000000-0000-4000-8000-000000000003');

INSERT INTO tbl_Folder (FolderObjectId, MailboxObjectId, Name) VALUES
    ('8a000000-0000-4000-8000-000000000001', '7a000000-0000-4000-8000-000000000001', 'inbox'),
    ('8b000000-0000-4000-8000-000000000002', '7b000000-0000-4000-8000-000000000002', 'inbox'),
    ('8c000000-0000-4000-8000-000000000003', '7c000000-0000-4000-8000-000000000003', 'inbox');
