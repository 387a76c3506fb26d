-- STAND-IN: the voice-mail server's directory database (UnityDirDb), rebuilt on PostgreSQL.
SET client_min_messages = warning;
-- Holds every view, column, function and procedure the SDK and the program name. Views read a
-- few shared base tables, so a change one procedure makes shows in every view. Ends with the
-- server's own rows (location, schema version, configuration) and a few sample objects.
DROP SCHEMA IF EXISTS public CASCADE;
CREATE SCHEMA public;

CREATE TABLE tbl_Location (ObjectId varchar(36) PRIMARY KEY, DisplayName varchar(64), SmtpDomain varchar(128),
  HostAddress varchar(128), IsLocal smallint NOT NULL DEFAULT 0);
CREATE TABLE tbl_NetworkTopology (ObjectId varchar(36), NeighbourLocationObjectId varchar(36));
CREATE TABLE tbl_Cos (ObjectId varchar(36) PRIMARY KEY, DisplayName varchar(64));
CREATE TABLE tbl_GlobalUser (ObjectId varchar(36) PRIMARY KEY, DisplayName varchar(64), PartitionObjectId varchar(36),
  LocationObjectId varchar(36), IsTemplate smallint NOT NULL DEFAULT 0, CosObjectId varchar(36));
CREATE TABLE tbl_Contact (ObjectId varchar(36) PRIMARY KEY, DisplayName varchar(64), PartitionObjectId varchar(36), LocationObjectId varchar(36));
-- ObjectType 3 = call handler, 5 = interview handler, 6 = name lookup (directory) handler.
CREATE TABLE tbl_Handler (ObjectId varchar(36) PRIMARY KEY, ObjectType smallint, DisplayName varchar(64), PartitionObjectId varchar(36),
  LocationObjectId varchar(36), IsTemplate smallint NOT NULL DEFAULT 0, IsPrimary smallint NOT NULL DEFAULT 0, Recipient_SubscriberObjectId varchar(36));
CREATE TABLE tbl_DistributionList (ObjectId varchar(36) PRIMARY KEY, Alias varchar(64), DisplayName varchar(64),
  PartitionObjectId varchar(36), LocationObjectId varchar(36));
CREATE TABLE tbl_Alias (ObjectId varchar(36) PRIMARY KEY DEFAULT gen_random_uuid()::varchar, Alias varchar(64) NOT NULL,
  SmtpAddress varchar(320), Object_GlobalUserObjectId varchar(36), Object_ContactObjectId varchar(36));
CREATE UNIQUE INDEX ix_alias ON tbl_Alias (lower(Alias));
CREATE TABLE tbl_SmtpProxyAddress (ObjectId varchar(36) PRIMARY KEY DEFAULT gen_random_uuid()::varchar,
  SmtpAddress varchar(320) NOT NULL UNIQUE, Object_GlobalUserObjectId varchar(36));
CREATE TABLE tbl_DtmfAccessId (ObjectId varchar(36) PRIMARY KEY DEFAULT gen_random_uuid()::varchar, DtmfAccessId varchar(40) NOT NULL,
  PartitionObjectId varchar(36), IdIndex smallint NOT NULL DEFAULT 0, Parent_GlobalUserObjectId varchar(36), Parent_SubscriberObjectId varchar(36),
  Parent_HandlerObjectId varchar(36), Parent_DistributionListObjectId varchar(36), Parent_ContactObjectId varchar(36), Parent_LocationObjectId varchar(36));
CREATE UNIQUE INDEX ix_dtmfaccessid ON tbl_DtmfAccessId (PartitionObjectId, DtmfAccessId);
CREATE TABLE tbl_Configuration (FullName varchar(256) PRIMARY KEY, Value varchar(256));
CREATE TABLE tbl_SchemaInformation (Product varchar(64), IsCurrent smallint);
CREATE TABLE tbl_Role (ObjectId varchar(36) PRIMARY KEY, RoleName varchar(64));
CREATE TABLE tbl_StreamFile (FileName varchar(128) PRIMARY KEY, TimeDeleted timestamp);
CREATE TABLE tbl_Conversation (ConversationName varchar(64));
CREATE TABLE tbl_MailboxStoreMap (MailDatabase varchar(64));
CREATE TABLE tbl_AlternateContactNumber (MenuEntryObjectId varchar(36), TransferNumber varchar(40));
CREATE TABLE tbl_AuditLog (ProcedureName varchar(64), ApplicationName varchar(128), LoggedAt timestamp DEFAULT now());

CREATE FUNCTION fn_tolower(pText text) RETURNS text AS $$ SELECT lower(pText) $$ LANGUAGE sql IMMUTABLE;

CREATE VIEW vw_DtmfAccessId AS SELECT * FROM tbl_DtmfAccessId;
CREATE VIEW vw_GlobalUser AS
  SELECT u.ObjectId, a.Alias, u.DisplayName, d.DtmfAccessId, u.PartitionObjectId, u.LocationObjectId, u.IsTemplate, u.CosObjectId
  FROM tbl_GlobalUser u LEFT JOIN tbl_Alias a ON a.Object_GlobalUserObjectId = u.ObjectId
  LEFT JOIN tbl_DtmfAccessId d ON d.Parent_GlobalUserObjectId = u.ObjectId AND d.IdIndex = 0;
CREATE VIEW vw_Subscriber AS SELECT * FROM vw_GlobalUser WHERE CosObjectId IS NOT NULL AND IsTemplate = 0;
CREATE VIEW vw_Alias AS SELECT ObjectId, Alias, SmtpAddress, Object_GlobalUserObjectId, Object_GlobalUserObjectId AS Object_UserObjectId,
  Object_ContactObjectId FROM tbl_Alias;
CREATE VIEW vw_COS AS SELECT * FROM tbl_Cos;
CREATE VIEW vw_Contact AS
  SELECT c.ObjectId, a.Alias, c.DisplayName, d.DtmfAccessId, c.PartitionObjectId, c.LocationObjectId
  FROM tbl_Contact c LEFT JOIN tbl_Alias a ON a.Object_ContactObjectId = c.ObjectId
  LEFT JOIN tbl_DtmfAccessId d ON d.Parent_ContactObjectId = c.ObjectId AND d.IdIndex = 0;
CREATE VIEW vw_Handler AS
  SELECT h.ObjectId, h.ObjectType, h.DisplayName, d.DtmfAccessId, h.PartitionObjectId, h.LocationObjectId, h.IsTemplate, h.IsPrimary,
    h.Recipient_SubscriberObjectId
  FROM tbl_Handler h LEFT JOIN tbl_DtmfAccessId d ON d.Parent_HandlerObjectId = h.ObjectId AND d.IdIndex = 0;
CREATE VIEW vw_CallHandler AS SELECT * FROM vw_Handler WHERE ObjectType = 3;
CREATE VIEW vw_CallHandlerNonPrimary AS SELECT * FROM vw_CallHandler WHERE IsPrimary = 0;
CREATE VIEW vw_InterviewHandler AS SELECT * FROM vw_Handler WHERE ObjectType = 5;
CREATE VIEW vw_Interviewers AS SELECT * FROM vw_InterviewHandler;
CREATE VIEW vw_DirectoryHandler AS SELECT * FROM vw_Handler WHERE ObjectType = 6;
CREATE VIEW vw_DistributionList AS
  SELECT l.ObjectId, l.Alias, l.DisplayName, d.DtmfAccessId, l.PartitionObjectId, l.LocationObjectId
  FROM tbl_DistributionList l LEFT JOIN tbl_DtmfAccessId d ON d.Parent_DistributionListObjectId = l.ObjectId AND d.IdIndex = 0;
CREATE VIEW vw_Location AS
  SELECT l.*, d.DtmfAccessId FROM tbl_Location l LEFT JOIN tbl_DtmfAccessId d ON d.Parent_LocationObjectId = l.ObjectId AND d.IdIndex = 0;
CREATE VIEW vw_LocalVMS AS SELECT * FROM vw_Location WHERE IsLocal = 1;
CREATE VIEW vw_NetworkTopology AS SELECT * FROM tbl_NetworkTopology;
CREATE VIEW vw_Configuration AS SELECT * FROM tbl_Configuration;
CREATE VIEW vw_SchemaInformation AS SELECT * FROM tbl_SchemaInformation;
CREATE VIEW vw_Role AS SELECT * FROM tbl_Role;
CREATE VIEW vw_StreamFile AS SELECT * FROM tbl_StreamFile;
CREATE VIEW vw_Conversation AS SELECT * FROM tbl_Conversation;
CREATE VIEW vw_MailboxStoreMap AS SELECT * FROM tbl_MailboxStoreMap;
CREATE VIEW vw_AlternateContactNumber AS SELECT * FROM tbl_AlternateContactNumber;

-- Procedures take named parameters; pApplicationName is the caller's audit information.
CREATE FUNCTION csp_AliasModify(pObjectId varchar, pAlias varchar DEFAULT NULL, pSmtpAddress varchar DEFAULT NULL,
  pApplicationName varchar DEFAULT NULL) RETURNS void AS $$
BEGIN
  UPDATE tbl_Alias SET Alias = COALESCE(pAlias, Alias), SmtpAddress = COALESCE(pSmtpAddress, SmtpAddress) WHERE ObjectId = pObjectId;
  IF NOT FOUND THEN RAISE EXCEPTION 'alias object % not found', pObjectId; END IF;
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_AliasModify', pApplicationName);
END $$ LANGUAGE plpgsql;

CREATE FUNCTION csp_SmtpProxyAddressCreate(pObject_GlobalUserObjectId varchar, pSmtpAddress varchar, pNoOpIfAlreadyExists boolean DEFAULT false,
  pApplicationName varchar DEFAULT NULL) RETURNS TABLE (pObjectId varchar) AS $$
DECLARE existing varchar;
BEGIN
  SELECT p.ObjectId INTO existing FROM tbl_SmtpProxyAddress p WHERE lower(p.SmtpAddress) = lower(pSmtpAddress);
  IF existing IS NOT NULL THEN
    IF NOT pNoOpIfAlreadyExists THEN RAISE EXCEPTION 'proxy address % already exists', pSmtpAddress; END IF;
    RETURN QUERY SELECT existing;
    RETURN;
  END IF;
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_SmtpProxyAddressCreate', pApplicationName);
  RETURN QUERY INSERT INTO tbl_SmtpProxyAddress (SmtpAddress, Object_GlobalUserObjectId) VALUES (pSmtpAddress, pObject_GlobalUserObjectId)
    RETURNING tbl_SmtpProxyAddress.ObjectId;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION csp_DtmfAccessIdModify(pObjectId varchar, pDtmfAccessId varchar, pApplicationName varchar DEFAULT NULL) RETURNS void AS $$
BEGIN
  UPDATE tbl_DtmfAccessId SET DtmfAccessId = pDtmfAccessId WHERE ObjectId = pObjectId;
  IF NOT FOUND THEN RAISE EXCEPTION 'extension object % not found', pObjectId; END IF;
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_DtmfAccessIdModify', pApplicationName);
END $$ LANGUAGE plpgsql;

CREATE FUNCTION csp_allocatevoicefile(pApplicationName varchar DEFAULT NULL) RETURNS TABLE (pFileName varchar) AS $$
BEGIN
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_allocatevoicefile', pApplicationName);
  RETURN QUERY INSERT INTO tbl_StreamFile (FileName) VALUES (gen_random_uuid()::varchar || '.wav') RETURNING tbl_StreamFile.FileName;
END $$ LANGUAGE plpgsql;

CREATE FUNCTION csp_grammarcompilepause(pApplicationName varchar DEFAULT NULL) RETURNS void AS $$
BEGIN
  UPDATE tbl_Configuration SET Value = now()::varchar WHERE FullName = 'System.Maintenance.GrammarCompilePausedAt';
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_grammarcompilepause', pApplicationName);
END $$ LANGUAGE plpgsql;

CREATE FUNCTION csp_networkreplicationpause(pApplicationName varchar DEFAULT NULL) RETURNS void AS $$
BEGIN
  UPDATE tbl_Configuration SET Value = now()::varchar WHERE FullName = 'System.Maintenance.NetworkReplicationPausedAt';
  INSERT INTO tbl_AuditLog (ProcedureName, ApplicationName) VALUES ('csp_networkreplicationpause', pApplicationName);
END $$ LANGUAGE plpgsql;

-- The server's own rows: its location, schema version and configuration.
INSERT INTO tbl_Location VALUES ('10000000-0000-0000-0000-000000000001', 'Local server', 'standin.local', 'localhost', 1),
  ('10000000-0000-0000-0000-000000000002', 'Remote server', 'remote.standin.local', 'remote.standin.local', 0),
  ('10000000-0000-0000-0000-000000000003', 'Branch server', 'branch.standin.local', 'branch.standin.local', 0);
INSERT INTO tbl_NetworkTopology VALUES ('10000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001'),
  ('10000000-0000-0000-0000-000000000002', '10000000-0000-0000-0000-000000000001'),
  ('10000000-0000-0000-0000-000000000003', '10000000-0000-0000-0000-000000000002');
INSERT INTO tbl_SchemaInformation VALUES ('12.5.1.1000', 0), ('14.0.1.1000', 1);
INSERT INTO tbl_Configuration VALUES ('System.SystemSetup.PlatformConfiguration.deployment', 'standalone'),
  ('System.SystemSetup.TUILanguages.Default', 'ENU'), ('System.SystemSetup.TUILanguages.Installed', 'ENU,ENG'),
  ('System.Messaging.DefaultSmtpDomain', 'standin.local'),
  ('System.Maintenance.GrammarCompilePausedAt', NULL), ('System.Maintenance.NetworkReplicationPausedAt', NULL);
INSERT INTO tbl_Role VALUES ('20000000-0000-0000-0000-000000000001', 'Greeting Administrator'), ('20000000-0000-0000-0000-000000000002', 'System Administrator');
INSERT INTO tbl_MailboxStoreMap VALUES ('UnityMbxDb1');
INSERT INTO tbl_Conversation VALUES ('SubSignIn'), ('GreetingsAdministrator'), ('SystemTransfer'), ('AD'), ('PHTransfer'), ('PHGreeting'), ('PHInterview');
INSERT INTO tbl_Cos VALUES ('30000000-0000-0000-0000-000000000001', 'Voice Mail User COS');

-- Sample objects, enough to try every job. Partition ...0001 is the local one.
INSERT INTO tbl_GlobalUser VALUES
  ('40000000-0000-0000-0000-000000000001', 'John Smith', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, '30000000-0000-0000-0000-000000000001'),
  ('40000000-0000-0000-0000-000000000002', 'Mary Jones', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, '30000000-0000-0000-0000-000000000001'),
  ('40000000-0000-0000-0000-000000000003', 'Bob Brown', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, '30000000-0000-0000-0000-000000000001'),
  ('40000000-0000-0000-0000-000000000004', 'Alice Lee', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, '30000000-0000-0000-0000-000000000001'),
  ('40000000-0000-0000-0000-000000000005', 'Voice Mail User Template', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 1, '30000000-0000-0000-0000-000000000001'),
  ('40000000-0000-0000-0000-000000000006', 'Rita Green', '50000000-0000-0000-0000-000000000002', '10000000-0000-0000-0000-000000000002', 0, NULL);
INSERT INTO tbl_Contact VALUES ('41000000-0000-0000-0000-000000000001', 'Carl Contact', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001');
INSERT INTO tbl_Handler VALUES
  ('42000000-0000-0000-0000-000000000001', 3, 'Opening Greeting', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, 0, NULL),
  ('42000000-0000-0000-0000-000000000002', 3, 'John Smith', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, 1, '40000000-0000-0000-0000-000000000001'),
  ('42000000-0000-0000-0000-000000000003', 5, 'Customer Survey', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, 0, NULL),
  ('42000000-0000-0000-0000-000000000004', 6, 'Company Directory', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001', 0, 0, NULL);
INSERT INTO tbl_DistributionList VALUES ('43000000-0000-0000-0000-000000000001', 'allvoicemailusers', 'All Voice Mail Users', '50000000-0000-0000-0000-000000000001', '10000000-0000-0000-0000-000000000001');
INSERT INTO tbl_Alias (Alias, SmtpAddress, Object_GlobalUserObjectId, Object_ContactObjectId) VALUES
  ('jsmith', 'jsmith@standin.local', '40000000-0000-0000-0000-000000000001', NULL), ('mjones', 'mjones@standin.local', '40000000-0000-0000-0000-000000000002', NULL),
  ('bbrown', 'bbrown@standin.local', '40000000-0000-0000-0000-000000000003', NULL), ('alee', 'alee@standin.local', '40000000-0000-0000-0000-000000000004', NULL),
  ('voicemailusertemplate', NULL, '40000000-0000-0000-0000-000000000005', NULL), ('rgreen', 'rgreen@remote.standin.local', '40000000-0000-0000-0000-000000000006', NULL),
  ('ccontact', NULL, NULL, '41000000-0000-0000-0000-000000000001');
INSERT INTO tbl_DtmfAccessId (DtmfAccessId, PartitionObjectId, IdIndex, Parent_GlobalUserObjectId, Parent_SubscriberObjectId, Parent_HandlerObjectId,
  Parent_DistributionListObjectId, Parent_ContactObjectId, Parent_LocationObjectId) VALUES
  ('1001', '50000000-0000-0000-0000-000000000001', 0, '40000000-0000-0000-0000-000000000001', '40000000-0000-0000-0000-000000000001', NULL, NULL, NULL, NULL),
  ('1002', '50000000-0000-0000-0000-000000000001', 0, '40000000-0000-0000-0000-000000000002', '40000000-0000-0000-0000-000000000002', NULL, NULL, NULL, NULL),
  ('1003', '50000000-0000-0000-0000-000000000001', 0, '40000000-0000-0000-0000-000000000003', '40000000-0000-0000-0000-000000000003', NULL, NULL, NULL, NULL),
  ('2001', '50000000-0000-0000-0000-000000000001', 0, '40000000-0000-0000-0000-000000000004', '40000000-0000-0000-0000-000000000004', NULL, NULL, NULL, NULL),
  ('81001', '50000000-0000-0000-0000-000000000001', 1, '40000000-0000-0000-0000-000000000001', '40000000-0000-0000-0000-000000000001', NULL, NULL, NULL, NULL),
  ('3001', '50000000-0000-0000-0000-000000000002', 0, '40000000-0000-0000-0000-000000000006', NULL, NULL, NULL, NULL, NULL),
  ('5000', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, '42000000-0000-0000-0000-000000000001', NULL, NULL, NULL),
  ('5100', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, '42000000-0000-0000-0000-000000000003', NULL, NULL, NULL),
  ('5200', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, '42000000-0000-0000-0000-000000000004', NULL, NULL, NULL),
  ('5300', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, NULL, '43000000-0000-0000-0000-000000000001', NULL, NULL),
  ('5400', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, NULL, NULL, '41000000-0000-0000-0000-000000000001', NULL),
  ('999', '50000000-0000-0000-0000-000000000001', 0, NULL, NULL, NULL, NULL, NULL, '10000000-0000-0000-0000-000000000001');
INSERT INTO tbl_StreamFile VALUES ('expired.wav', now() - interval '1 day'), ('pending.wav', now() + interval '1 day'), ('kept.wav', NULL);
INSERT INTO tbl_AlternateContactNumber VALUES ('44000000-0000-0000-0000-000000000001', '5551234');
