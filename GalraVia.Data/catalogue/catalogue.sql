-- GalraVia device catalogue: the SQLite database the program reads (schema and rows).
-- Schema: exactly what EF Core builds from 007 DbModel and its maps (DbModel.Database.GenerateCreateScript()
-- with the SQLite provider); on a database that already has tables EnsureCreated changes nothing.
-- Load into a new file:  sqlite3 GalraVia.db < catalogue.sql   (see README.md, "Device catalogue").
PRAGMA foreign_keys = ON;
BEGIN TRANSACTION;

CREATE TABLE "ArticleAllocation" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ArticleAllocation" PRIMARY KEY AUTOINCREMENT,
    "ArticleName" TEXT NULL,
    "ParameterSetName" TEXT NULL
);

CREATE TABLE "Construction" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_Construction" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL,
    "Comment" TEXT NULL
);

CREATE TABLE "CustomerArea" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_CustomerArea" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL,
    "Password" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "TranslationES" TEXT NULL
);

CREATE TABLE "DeviceIdGroup" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_DeviceIdGroup" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL
);

CREATE TABLE "ErrorReaction" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ErrorReaction" PRIMARY KEY AUTOINCREMENT,
    "ErrorCode" INTEGER NOT NULL,
    "ErrorName" TEXT NULL,
    "Description" TEXT NULL,
    "NoneApproved" INTEGER NOT NULL,
    "LoggingApproved" INTEGER NOT NULL,
    "WarningApproved" INTEGER NOT NULL,
    "DisableApproved" INTEGER NOT NULL,
    "HoldApproved" INTEGER NOT NULL,
    "InitApproved" INTEGER NOT NULL,
    "AutoAckApproved" INTEGER NOT NULL
);

CREATE TABLE "ParameterGroup" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterGroup" PRIMARY KEY AUTOINCREMENT,
    "ControlType" INTEGER NOT NULL DEFAULT 0,
    "IsDeviceModelGroup" INTEGER NOT NULL,
    "Identifier" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL
);

CREATE TABLE "ParameterSet" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterSet" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL,
    "IsDefault" INTEGER NOT NULL,
    "CheckSum" TEXT NULL,
    "CommandPhrase" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL
);

CREATE TABLE "ParameterSubGroup" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterSubGroup" PRIMARY KEY AUTOINCREMENT,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL
);

CREATE TABLE "ProductPicture" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ProductPicture" PRIMARY KEY AUTOINCREMENT,
    "Bytes" BLOB NULL
);

CREATE TABLE "Article" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_Article" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL,
    "Construction_Id" INTEGER NULL,
    CONSTRAINT "FK_Article_Construction_Construction_Id" FOREIGN KEY ("Construction_Id") REFERENCES "Construction" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "DeviceID" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_DeviceID" PRIMARY KEY AUTOINCREMENT,
    "DeviceId" INTEGER NOT NULL,
    "DeviceIdGroupId" INTEGER NOT NULL,
    CONSTRAINT "FK_DeviceID_DeviceIdGroup_DeviceIdGroupId" FOREIGN KEY ("DeviceIdGroupId") REFERENCES "DeviceIdGroup" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterSetStatement" (
    "Order" INTEGER NOT NULL,
    "ParameterSetId" INTEGER NOT NULL,
    "IsSetpoint" INTEGER NOT NULL,
    "Parameter" TEXT NULL,
    "Value" TEXT NULL,
    "HasAnswer" INTEGER NOT NULL,
    "ExpectedAnswer" TEXT NULL,
    "HasCustomValue" INTEGER NOT NULL,
    "WaitTime" INTEGER NULL,
    CONSTRAINT "PK_ParameterSetStatement" PRIMARY KEY ("ParameterSetId", "Order"),
    CONSTRAINT "FK_ParameterSetStatement_ParameterSet_ParameterSetId" FOREIGN KEY ("ParameterSetId") REFERENCES "ParameterSet" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ElectronicType" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ElectronicType" PRIMARY KEY AUTOINCREMENT,
    "Version" TEXT NULL,
    "Code" TEXT NULL,
    "IsActive" INTEGER NOT NULL,
    "ModuleType" INTEGER NULL,
    "HasEnableValve" INTEGER NOT NULL,
    "HasDisableValve" INTEGER NOT NULL,
    "HasErrorAcknowledgment" INTEGER NOT NULL,
    "HasSaveParameter" INTEGER NOT NULL,
    "HasResetValve" INTEGER NOT NULL,
    "HasLoadFactorySettings" INTEGER NOT NULL,
    "HasResetParameter" INTEGER NOT NULL,
    "HasServiceFile" INTEGER NOT NULL,
    "HasResetProcessValues" INTEGER NOT NULL,
    "HasResetOperationHourCounter" INTEGER NOT NULL,
    "HasProcessValues" INTEGER NOT NULL,
    "HasCheckSum" INTEGER NOT NULL,
    "HasMinMax" INTEGER NOT NULL,
    "HasCalibration" INTEGER NOT NULL,
    "HasLockParameter" INTEGER NOT NULL,
    "HasUnlockParameter" INTEGER NOT NULL,
    "ResponseTimeOut" INTEGER NOT NULL,
    "TimeBetweenSendings" INTEGER NOT NULL,
    "LifeCycleInterval" INTEGER NOT NULL,
    "ProductPicture_Id" INTEGER NOT NULL,
    CONSTRAINT "FK_ElectronicType_ProductPicture_ProductPicture_Id" FOREIGN KEY ("ProductPicture_Id") REFERENCES "ProductPicture" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterSetArticle" (
    "ParameterSet_Id" INTEGER NOT NULL,
    "Article_Id" INTEGER NOT NULL,
    CONSTRAINT "PK_ParameterSetArticle" PRIMARY KEY ("Article_Id", "ParameterSet_Id"),
    CONSTRAINT "FK_ParameterSetArticle_Article_Article_Id" FOREIGN KEY ("Article_Id") REFERENCES "Article" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_ParameterSetArticle_ParameterSet_ParameterSet_Id" FOREIGN KEY ("ParameterSet_Id") REFERENCES "ParameterSet" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "CodeTranslation" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_CodeTranslation" PRIMARY KEY AUTOINCREMENT,
    "Key" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "ElectronicType_Id" INTEGER NULL,
    CONSTRAINT "FK_CodeTranslation_ElectronicType_ElectronicType_Id" FOREIGN KEY ("ElectronicType_Id") REFERENCES "ElectronicType" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "Command" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_Command" PRIMARY KEY AUTOINCREMENT,
    "CommandType" INTEGER NOT NULL,
    "CommandPhrase" TEXT NULL,
    "ElectronicType_Id" INTEGER NOT NULL,
    CONSTRAINT "FK_Command_ElectronicType_ElectronicType_Id" FOREIGN KEY ("ElectronicType_Id") REFERENCES "ElectronicType" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ElectronicTypeParameterGroup" (
    "ElectronicType_Id" INTEGER NOT NULL,
    "ParameterGroup_Id" INTEGER NOT NULL,
    CONSTRAINT "PK_ElectronicTypeParameterGroup" PRIMARY KEY ("ParameterGroup_Id", "ElectronicType_Id"),
    CONSTRAINT "FK_ElectronicTypeParameterGroup_ElectronicType_ElectronicType_Id" FOREIGN KEY ("ElectronicType_Id") REFERENCES "ElectronicType" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_ElectronicTypeParameterGroup_ParameterGroup_ParameterGroup_Id" FOREIGN KEY ("ParameterGroup_Id") REFERENCES "ParameterGroup" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ElectronicTypeParameterSet" (
    "ElectronicType_Id" INTEGER NOT NULL,
    "ParameterSet_Id" INTEGER NOT NULL,
    CONSTRAINT "PK_ElectronicTypeParameterSet" PRIMARY KEY ("ParameterSet_Id", "ElectronicType_Id"),
    CONSTRAINT "FK_ElectronicTypeParameterSet_ElectronicType_ElectronicType_Id" FOREIGN KEY ("ElectronicType_Id") REFERENCES "ElectronicType" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_ElectronicTypeParameterSet_ParameterSet_ParameterSet_Id" FOREIGN KEY ("ParameterSet_Id") REFERENCES "ParameterSet" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "Parameter" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_Parameter" PRIMARY KEY AUTOINCREMENT,
    "Name" TEXT NULL,
    "DefaultValue" TEXT NULL,
    "Unit" TEXT NULL,
    "CommandPhrase" TEXT NULL,
    "ValidDataValues" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "LabelAdditionalTextDE" TEXT NULL,
    "LabelAdditionalTextEN" TEXT NULL,
    "LabelAdditionalTextFR" TEXT NULL,
    "LabelAdditionalTextES" TEXT NULL,
    "LabelAdditionalTextIT" TEXT NULL,
    "IOLinkId" TEXT NULL,
    "GalraVia" INTEGER NOT NULL,
    "InfoIcon" INTEGER NOT NULL,
    "GalraViaUser" INTEGER NOT NULL,
    "GalraViaExpert" INTEGER NOT NULL,
    "GalraViaService" INTEGER NOT NULL,
    "GalraViaDeveloper" INTEGER NOT NULL,
    "IOLinkDataType" INTEGER NOT NULL,
    "IOLinkDisplayFormat" INTEGER NOT NULL,
    "IsReadOnly" INTEGER NOT NULL,
    "IsWriteOnly" INTEGER NOT NULL,
    "ShowInSettings" INTEGER NOT NULL,
    "GalraViaSaveFile" INTEGER NOT NULL,
    "GalraViaSaveProductionFile" INTEGER NOT NULL,
    "GalraViaDynamicUpdate" INTEGER NOT NULL,
    "GalraViaSaveProdCustomFile" INTEGER NOT NULL,
    "GalraViaSaveIdentFile" INTEGER NOT NULL,
    "GalraViaExportReportFile" INTEGER NOT NULL,
    "Multiplicator" INTEGER NOT NULL,
    "ElectronicType_Id" INTEGER NULL,
    "ParameterGroup_Id" INTEGER NULL,
    "ParameterSubGroupId" INTEGER NULL,
    CONSTRAINT "FK_Parameter_ElectronicType_ElectronicType_Id" FOREIGN KEY ("ElectronicType_Id") REFERENCES "ElectronicType" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_Parameter_ParameterGroup_ParameterGroup_Id" FOREIGN KEY ("ParameterGroup_Id") REFERENCES "ParameterGroup" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_Parameter_ParameterSubGroup_ParameterSubGroupId" FOREIGN KEY ("ParameterSubGroupId") REFERENCES "ParameterSubGroup" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "CommandStatement" (
    "Order" INTEGER NOT NULL,
    "CommandId" INTEGER NOT NULL,
    "Parameter" TEXT NULL,
    "Value" TEXT NULL,
    "HasAnswer" INTEGER NOT NULL,
    "ExpectedAnswer" TEXT NULL,
    "HasCustomValue" INTEGER NOT NULL,
    "WaitTime" INTEGER NULL,
    CONSTRAINT "PK_CommandStatement" PRIMARY KEY ("CommandId", "Order"),
    CONSTRAINT "FK_CommandStatement_Command_CommandId" FOREIGN KEY ("CommandId") REFERENCES "Command" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "BitEncoding" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_BitEncoding" PRIMARY KEY AUTOINCREMENT,
    "BitNumber" INTEGER NOT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "ParameterId" INTEGER NULL,
    CONSTRAINT "FK_BitEncoding_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterCustomerArea" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterCustomerArea" PRIMARY KEY AUTOINCREMENT,
    "ParameterId" INTEGER NOT NULL,
    "CustomerAreaId" INTEGER NOT NULL,
    CONSTRAINT "FK_ParameterCustomerArea_CustomerArea_CustomerAreaId" FOREIGN KEY ("CustomerAreaId") REFERENCES "CustomerArea" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_ParameterCustomerArea_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterStatement" (
    "Order" INTEGER NOT NULL,
    "ParameterId" INTEGER NOT NULL,
    "Parameter" TEXT NULL,
    "Value" TEXT NULL,
    "HasAnswer" INTEGER NOT NULL,
    "ExpectedAnswer" TEXT NULL,
    "HasCustomValue" INTEGER NOT NULL,
    "WaitTime" INTEGER NULL,
    CONSTRAINT "PK_ParameterStatement" PRIMARY KEY ("ParameterId", "Order"),
    CONSTRAINT "FK_ParameterStatement_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterValidStringValue" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterValidStringValue" PRIMARY KEY AUTOINCREMENT,
    "AdditionalTextDE" TEXT NULL,
    "AdditionalTextEN" TEXT NULL,
    "AdditionalTextFR" TEXT NULL,
    "AdditionalTextES" TEXT NULL,
    "AdditionalTextIT" TEXT NULL,
    "Value" TEXT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "ParameterId" INTEGER NOT NULL,
    "GalraViaExpert" INTEGER NOT NULL,
    "GalraViaUser" INTEGER NOT NULL,
    "GalraViaService" INTEGER NOT NULL,
    "GalraViaDeveloper" INTEGER NOT NULL,
    "ChangeMessageTranslationDE" TEXT NULL,
    "ChangeMessageTranslationEN" TEXT NULL,
    "ChangeMessageTranslationFR" TEXT NULL,
    "ChangeMessageTranslationES" TEXT NULL,
    "ChangeMessageTranslationIT" TEXT NULL,
    CONSTRAINT "FK_ParameterValidStringValue_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterValidValue" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_ParameterValidValue" PRIMARY KEY AUTOINCREMENT,
    "Value" REAL NOT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "ParameterId" INTEGER NOT NULL,
    "GalraViaExpert" INTEGER NOT NULL,
    "GalraViaUser" INTEGER NOT NULL,
    "GalraViaService" INTEGER NOT NULL,
    "GalraViaDeveloper" INTEGER NOT NULL,
    "ChangeMessageTranslationDE" TEXT NULL,
    "ChangeMessageTranslationEN" TEXT NULL,
    "ChangeMessageTranslationFR" TEXT NULL,
    "ChangeMessageTranslationES" TEXT NULL,
    "ChangeMessageTranslationIT" TEXT NULL,
    CONSTRAINT "FK_ParameterValidValue_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "BitValue" (
    "Id" INTEGER NOT NULL CONSTRAINT "PK_BitValue" PRIMARY KEY AUTOINCREMENT,
    "Value" INTEGER NOT NULL,
    "TranslationDE" TEXT NULL,
    "TranslationEN" TEXT NULL,
    "TranslationFR" TEXT NULL,
    "TranslationES" TEXT NULL,
    "TranslationIT" TEXT NULL,
    "BitEncodingId" INTEGER NOT NULL,
    CONSTRAINT "FK_BitValue_BitEncoding_BitEncodingId" FOREIGN KEY ("BitEncodingId") REFERENCES "BitEncoding" ("Id") ON DELETE RESTRICT
);

CREATE TABLE "ParameterDefault" (
    "ParameterId" INTEGER NOT NULL,
    "ParameterValidStringValueId" INTEGER NOT NULL,
    "IsSetDefault" INTEGER NOT NULL,
    "DefaultValue" INTEGER NOT NULL,
    "Id" INTEGER NOT NULL,
    CONSTRAINT "PK_ParameterDefault" PRIMARY KEY ("ParameterId", "ParameterValidStringValueId"),
    CONSTRAINT "FK_ParameterDefault_ParameterValidStringValue_ParameterValidStringValueId" FOREIGN KEY ("ParameterValidStringValueId") REFERENCES "ParameterValidStringValue" ("Id") ON DELETE RESTRICT,
    CONSTRAINT "FK_ParameterDefault_Parameter_ParameterId" FOREIGN KEY ("ParameterId") REFERENCES "Parameter" ("Id") ON DELETE RESTRICT
);

CREATE INDEX "IX_Article_Construction_Id" ON "Article" ("Construction_Id");

CREATE UNIQUE INDEX "IX_Article_Name" ON "Article" ("Name");

CREATE INDEX "IX_BitEncoding_ParameterId" ON "BitEncoding" ("ParameterId");

CREATE INDEX "IX_BitValue_BitEncodingId" ON "BitValue" ("BitEncodingId");

CREATE INDEX "IX_CodeTranslation_ElectronicType_Id" ON "CodeTranslation" ("ElectronicType_Id");

CREATE INDEX "IX_Command_ElectronicType_Id" ON "Command" ("ElectronicType_Id");

CREATE INDEX "IX_DeviceID_DeviceIdGroupId" ON "DeviceID" ("DeviceIdGroupId");

CREATE INDEX "IX_ElectronicType_ProductPicture_Id" ON "ElectronicType" ("ProductPicture_Id");

CREATE INDEX "IX_ElectronicTypeParameterGroup_ElectronicType_Id" ON "ElectronicTypeParameterGroup" ("ElectronicType_Id");

CREATE INDEX "IX_ElectronicTypeParameterSet_ElectronicType_Id" ON "ElectronicTypeParameterSet" ("ElectronicType_Id");

CREATE INDEX "IX_Parameter_ElectronicType_Id" ON "Parameter" ("ElectronicType_Id");

CREATE INDEX "IX_Parameter_ParameterGroup_Id" ON "Parameter" ("ParameterGroup_Id");

CREATE INDEX "IX_Parameter_ParameterSubGroupId" ON "Parameter" ("ParameterSubGroupId");

CREATE INDEX "IX_ParameterCustomerArea_CustomerAreaId" ON "ParameterCustomerArea" ("CustomerAreaId");

CREATE INDEX "IX_ParameterCustomerArea_ParameterId" ON "ParameterCustomerArea" ("ParameterId");

CREATE INDEX "IX_ParameterDefault_ParameterValidStringValueId" ON "ParameterDefault" ("ParameterValidStringValueId");

CREATE INDEX "IX_ParameterSetArticle_ParameterSet_Id" ON "ParameterSetArticle" ("ParameterSet_Id");

CREATE INDEX "IX_ParameterValidStringValue_ParameterId" ON "ParameterValidStringValue" ("ParameterId");

CREATE INDEX "IX_ParameterValidValue_ParameterId" ON "ParameterValidValue" ("ParameterId");

-- ---------------------------------------------------------------------------------------------
-- Rows for the device types that the stand-ins simulate (stubs/serial-device, stubs/iolink-master).
-- Enum columns hold the numbers of GalraVia.Shared.Enums (018):
--   ModuleType          DFP02 = 31, PCD00 = 35, D1FP = 30
--   ControlType         None = 0, Ramps = 103, Linear = 78, HardwareMonitoring = 67, ProzesswerteOszilloskop = 98
--   GalraViaRightsEnum  none = 0, read_only = 1, read_write = 2
--   IOLinkDataTypeEnum  UIntegerT = 0, UInteger16T = 1, Integer16T = 2, BooleanT = 7, UTF8String = 8
--   IOLinkDisplayFormatsEnum  Default = 0, Decimal = 7, Decimal_1 = 8
--   InfoIconsEnum       0
--   CommandType         by name through the temporary table CommandTypeNumber below
-- Serial types: Code = answer to "M", Version = answer to "V"; parameter Name = the name the
-- device answers to ("P1" -> "P1=7"). IO-Link type: Code = DeviceId, Version = VendorId;
-- parameter Name = ISDU index (decimal, subindex 0), IOLinkId = IODD variable id.
-- Customer area password: Kunde2026 (SHA-1 of the ASCII text, written as BitConverter does).
-- ---------------------------------------------------------------------------------------------

INSERT INTO "ProductPicture" ("Id", "Bytes") VALUES
(1, X'89504E470D0A1A0A0000000D49484452000000010000000108060000001F15C4890000000D49444154789C6360000002000154A24F5D0000000049454E44AE426082');

INSERT INTO "ElectronicType" ("Id", "Code", "Version", "IsActive", "ModuleType",
  "HasEnableValve", "HasDisableValve", "HasErrorAcknowledgment", "HasSaveParameter", "HasResetValve", "HasLoadFactorySettings",
  "HasResetParameter", "HasServiceFile", "HasResetProcessValues", "HasResetOperationHourCounter", "HasProcessValues", "HasCheckSum",
  "HasMinMax", "HasCalibration", "HasLockParameter", "HasUnlockParameter", "ResponseTimeOut", "TimeBetweenSendings", "LifeCycleInterval", "ProductPicture_Id") VALUES
(1, 'DFP02', '2.1', 1, 31, 1,1,1,1,1,1, 1,1,1,1,1,1, 1,1,1,1, 500, 20, 1000, 1),
(2, 'PCD00', '1.4', 1, 35, 1,1,1,1,0,0, 0,0,0,0,0,0, 0,0,0,0, 500, 20, 1000, 1),
(3, '17767', '291', 1, 30,  0,0,0,1,0,1, 0,0,0,0,0,0, 0,0,0,0, 500, 20, 1000, 1);

INSERT INTO "ParameterGroup" ("Id", "ControlType", "IsDeviceModelGroup", "TranslationDE", "TranslationEN") VALUES
(1, 0, 0, 'Allgemein', 'General'),
(2, 103, 0, 'Rampen', 'Ramps'),
(3, 78, 0, 'Linearisierung', 'Linearization'),
(4, 67, 0, 'Diagnose', 'Diagnostics'),
(5, 0, 1, 'Gerät', 'Device'),
(6, 98, 0, 'Fehlerdetails', 'Error details');

INSERT INTO "ElectronicTypeParameterGroup" ("ElectronicType_Id", "ParameterGroup_Id") VALUES
(1, 1), (1, 2), (1, 3), (1, 4),
(2, 1), (2, 2),
(3, 2), (3, 5), (3, 6);

-- Editor kinds (015 ParameterProfile): NULL valid values = text; "min_max" (comma decimals) with a
-- display format other than Default = number, with Default in a Linear group = linear; "a;b" =
-- range (one ParameterValidValue per entry); no "_"/";" plus ParameterValidStringValues = range
-- string; BooleanT without ";" = boolean; IsWriteOnly and BitEncoding rows mark write-only and
-- bit-encoded parameters.
INSERT INTO "Parameter" ("Id", "ElectronicType_Id", "ParameterGroup_Id", "Name", "IOLinkId", "TranslationDE", "TranslationEN", "Unit", "DefaultValue",
  "ValidDataValues", "Multiplicator", "IOLinkDataType", "IOLinkDisplayFormat", "GalraViaUser", "GalraViaExpert", "GalraViaService", "GalraViaDeveloper",
  "IsReadOnly", "IsWriteOnly", "GalraVia", "InfoIcon", "ShowInSettings", "GalraViaSaveFile", "GalraViaSaveProductionFile", "GalraViaDynamicUpdate",
  "GalraViaSaveProdCustomFile", "GalraViaSaveIdentFile", "GalraViaExportReportFile") VALUES
-- DFP02 2.1 (serial)
(1,  1, 1, 'N1',  NULL, 'Gerätename', 'Device name', NULL, NULL, NULL, 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,1,1),
(2,  1, 1, 'P1',  NULL, 'Sollwert', 'Setpoint', '%', '500', '0_1000', 10, 0, 8, 2,2,2,2, 0,0,1,0, 1,1,0,1,1,0,1),
(3,  1, 1, 'P2',  NULL, 'Kabelbruchüberwachung', 'Cable break monitoring', NULL, '0', '0;1', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(4,  1, 1, 'E5',  NULL, 'Signalart', 'Signal type', NULL, 'U', 'U,I', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,1,0,0,0,1),
(5,  1, 2, 'P3',  NULL, 'Rampe auf', 'Ramp up', 'ms', '100', '0_10000', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(6,  1, 2, 'P5',  NULL, 'Rampe ab', 'Ramp down', 'ms', '100', '0_10000', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(7,  1, 3, 'D1',  NULL, 'Stützpunkt 1', 'Point 1', '%', '0', '0_100', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(8,  1, 3, 'D2',  NULL, 'Stützpunkt 2', 'Point 2', '%', '100', '0_100', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(9,  1, 4, 'E10', NULL, 'Fehlermaske', 'Error mask', NULL, '3', '0_255', 1, 0, 7, 1,1,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(10, 1, 4, 'S9',  NULL, 'Werkseinstellung laden', 'Load factory settings', NULL, NULL, '1', 1, 0, 0, 0,2,2,2, 0,1,1,0, 0,0,0,0,0,0,0),
(11, 1, 4, 'X1',  NULL, 'Abgleichwert', 'Adjustment value', NULL, '0', '0_4095', 1, 0, 7, 0,0,0,2, 0,0,0,0, 0,0,1,0,0,1,0),
-- The special rights of ParameterFacade.CheckParameterRights (A3 opens E17; J21/J25 restrict J18, J31), with the save flags of
-- ParameterFileDataModelProfile.GetRelevantParameters (E17 customer area files, J25 ident, J18 production, J31 none).
(12, 1, 4, 'A3',  NULL, 'Ventiltyp', 'Valve type', NULL, '18', '0;18;20', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(13, 1, 1, 'E17', NULL, 'Sollwertquelle', 'Setpoint source', NULL, '0', '0;1;2', 1, 0, 0, 0,1,2,2, 0,0,1,0, 0,0,0,0,1,0,1),
(14, 1, 4, 'J21', NULL, 'Regler 1', 'Controller 1', NULL, '1', '-1;0;1', 1, 0, 0, 2,2,2,2, 0,0,1,0, 0,0,0,0,1,0,1),
(15, 1, 4, 'J25', NULL, 'Regler 2', 'Controller 2', NULL, '1', '-1;0;1', 1, 0, 0, 2,2,2,2, 0,0,1,0, 0,0,0,0,0,1,1),
(16, 1, 4, 'J18', NULL, 'Verstärkung 1', 'Gain 1', NULL, '10', '0_100', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,0,1,0,0,0,1),
(17, 1, 4, 'J31', NULL, 'Verstärkung 2', 'Gain 2', NULL, '10', '0_100', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,0,0,0,0,0,1),
-- The signal generator (ParameterGroupViewModel.IsSignalGeneratorEnabled: A10 a range parameter, loaded value 1, read_write in the mode).
(18, 1, 1, 'A10', NULL, 'Signalgenerator', 'Signal generator', NULL, '0', '0;1', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
-- PCD00 1.4 (serial)
(21, 2, 1, 'N1',  NULL, 'Gerätename', 'Device name', NULL, NULL, NULL, 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,1,1),
(22, 2, 1, 'P1',  NULL, 'Sollwert', 'Setpoint', '%', '0', '0_100', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,1,0,1,0,0,1),
(23, 2, 1, 'P2',  NULL, 'Betriebsart', 'Operating mode', NULL, '1', '0;1;2', 1, 0, 0, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(24, 2, 2, 'P3',  NULL, 'Rampe auf', 'Ramp up', 'ms', '50', '0_5000', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
-- The diagram's internal setpoint (N) and its two output panels (IA, IB), shown as numbers (PCD00DeviceViewModel).
(25, 2, 1, 'N',   NULL, 'Interner Sollwert', 'Internal setpoint', '%', '0', '0_100', 1, 0, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(26, 2, 1, 'IA',  NULL, 'Abtastzeit', 'Sample time', 'ms', '10', '1_100', 1, 0, 7, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(27, 2, 1, 'IB',  NULL, 'Sendestatus reduziert', 'Reduced send status', NULL, '0', '0_100', 1, 0, 7, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
-- 17767 / vendor 291 (IO-Link)
(41, 3, 2, '64',  'V_Ramp_Type', 'Rampentyp', 'Ramp type', NULL, '0', '0;3', 1, 0, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(42, 3, 2, '65',  'V_Ramp_Up_Time_Quadrant_I', 'Rampe auf Quadrant I', 'Ramp up quadrant I', 'ms', '100', '0_10000', 1, 1, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,1,0,1),
(43, 3, 2, '66',  'V_Ramp_Down_Time_Quadrant_I', 'Rampe ab Quadrant I', 'Ramp down quadrant I', 'ms', '100', '0_10000', 1, 1, 7, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(44, 3, 5, '67',  'V_Device_Local', 'Gerät lokal', 'Device local', NULL, '1', '0;1', 1, 7, 0, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(45, 3, 5, '68',  'V_Offset_Adjustment', 'Offsetabgleich', 'Offset adjustment', '%', '0', '-1000_1000', 10, 2, 8, 1,2,2,2, 0,0,1,0, 0,1,0,0,0,0,1),
(46, 3, 5, '24',  'V_ApplicationSpecificTag', 'Anlagenkennzeichen', 'Application specific tag', NULL, NULL, NULL, 1, 8, 0, 2,2,2,2, 0,0,1,0, 0,1,0,0,0,1,1),
(47, 3, 6, '70',  'V_Error_Mask', 'Fehlermaske', 'Error mask', NULL, '0', '0_65535', 1, 1, 7, 1,1,2,2, 1,0,1,0, 0,0,0,1,0,0,1),
-- Product name and firmware revision: the start page's device name and firmware (MainWindowFacade.Refresh).
(48, 3, 5, '18',  'V_ProductName', 'Produktname', 'Product name', NULL, NULL, NULL, 1, 8, 0, 1,1,1,1, 1,0,1,0, 0,0,0,0,0,0,1),
(49, 3, 5, '23',  'V_FirmwareRevision', 'Firmwarestand', 'Firmware revision', NULL, NULL, NULL, 1, 8, 0, 1,1,1,1, 1,0,1,0, 0,0,0,0,0,0,1);

INSERT INTO "ParameterValidValue" ("Id", "ParameterId", "Value", "TranslationDE", "TranslationEN", "GalraViaUser", "GalraViaExpert", "GalraViaService", "GalraViaDeveloper") VALUES
(1, 3, 0, 'Aus', 'Off', 2,2,2,2),
(2, 3, 1, 'Ein', 'On', 2,2,2,2),
(3, 10, 1, 'Ausführen', 'Execute', 0,2,2,2),
(4, 23, 0, 'Aus', 'Off', 2,2,2,2),
(5, 23, 1, 'Ein', 'On', 2,2,2,2),
(6, 23, 2, 'Automatik', 'Automatic', 1,2,2,2),
(7, 41, 0, 'Normal', 'Normal', 2,2,2,2),
(8, 41, 3, 'Kick', 'Kick', 2,2,2,2),
(9, 12, 0, 'Keiner', 'None', 2,2,2,2), (10, 12, 18, 'Typ 18', 'Type 18', 2,2,2,2), (11, 12, 20, 'Typ 20', 'Type 20', 2,2,2,2),
(12, 14, -1, 'Invertiert', 'Inverted', 2,2,2,2), (13, 14, 0, 'Aus', 'Off', 2,2,2,2), (14, 14, 1, 'Ein', 'On', 2,2,2,2),
(15, 15, -1, 'Invertiert', 'Inverted', 2,2,2,2), (16, 15, 0, 'Aus', 'Off', 2,2,2,2), (17, 15, 1, 'Ein', 'On', 2,2,2,2),
(18, 18, 0, 'Aus', 'Off', 2,2,2,2), (19, 18, 1, 'Ein', 'On', 2,2,2,2),
(20, 44, 0, 'Aus', 'Off', 2,2,2,2), (21, 44, 1, 'Ein', 'On', 2,2,2,2),
-- E17, the setpoint source, is a choice: the DFP diagram shows the chosen entry's name (DFPDeviceViewModel).
(22, 13, 0, 'Spannung ±10 V', 'Voltage ±10 V', 2,2,2,2), (23, 13, 1, 'Spannung 0..10 V', 'Voltage 0..10 V', 2,2,2,2), (24, 13, 2, 'Strom 4..20 mA', 'Current 4..20 mA', 2,2,2,2);

INSERT INTO "ParameterValidStringValue" ("Id", "ParameterId", "Value", "TranslationDE", "TranslationEN", "AdditionalTextDE", "AdditionalTextEN",
  "ChangeMessageTranslationDE", "ChangeMessageTranslationEN", "GalraViaUser", "GalraViaExpert", "GalraViaService", "GalraViaDeveloper") VALUES
(1, 4, 'U', 'Spannung 0..10 V', 'Voltage 0..10 V', NULL, NULL, NULL, NULL, 2,2,2,2),
(2, 4, 'I', 'Strom 4..20 mA', 'Current 4..20 mA', NULL, NULL, 'Kabelbruchüberwachung wird eingeschaltet.', 'Cable break monitoring is switched on.', 2,2,2,2);

-- Choosing a signal type sets the cable break monitoring (P2) to its default for that type.
INSERT INTO "ParameterDefault" ("ParameterId", "ParameterValidStringValueId", "IsSetDefault", "DefaultValue", "Id") VALUES
(3, 1, 1, 0, 1),
(3, 2, 1, 1, 2);

INSERT INTO "BitEncoding" ("Id", "ParameterId", "BitNumber", "TranslationDE", "TranslationEN") VALUES
(1, 9, 0, 'Kabelbruch', 'Cable break'),
(2, 9, 1, 'Übertemperatur', 'Overtemperature'),
(3, 47, 0, 'Unterspannung', 'Undervoltage'),
(4, 47, 8, 'Magnetfehler', 'Solenoid fault');

INSERT INTO "BitValue" ("Id", "BitEncodingId", "Value", "TranslationDE", "TranslationEN") VALUES
(1, 1, 0, 'inaktiv', 'inactive'), (2, 1, 1, 'aktiv', 'active'),
(3, 2, 0, 'inaktiv', 'inactive'), (4, 2, 1, 'aktiv', 'active'),
(5, 3, 0, 'inaktiv', 'inactive'), (6, 3, 1, 'aktiv', 'active'),
(7, 4, 0, 'inaktiv', 'inactive'), (8, 4, 1, 'aktiv', 'active');

-- Writing a parameter: the value is filled in by ICommand.SetArgument (HasCustomValue) and the
-- device echoes "NAME=value".
INSERT INTO "ParameterStatement" ("ParameterId", "Order", "Parameter", "Value", "HasAnswer", "ExpectedAnswer", "HasCustomValue", "WaitTime") VALUES
(1, 0, 'N1', NULL, 1, NULL, 1, NULL), (2, 0, 'P1', NULL, 1, NULL, 1, NULL), (3, 0, 'P2', NULL, 1, NULL, 1, NULL),
(4, 0, 'E5', NULL, 1, NULL, 1, NULL), (5, 0, 'P3', NULL, 1, NULL, 1, NULL), (6, 0, 'P5', NULL, 1, NULL, 1, NULL),
(7, 0, 'D1', NULL, 1, NULL, 1, NULL), (8, 0, 'D2', NULL, 1, NULL, 1, NULL), (9, 0, 'E10', NULL, 1, NULL, 1, NULL),
(10, 0, 'S9', NULL, 1, NULL, 1, 200), (11, 0, 'X1', NULL, 1, NULL, 1, NULL),
(12, 0, 'A3', NULL, 1, NULL, 1, NULL), (13, 0, 'E17', NULL, 1, NULL, 1, NULL), (14, 0, 'J21', NULL, 1, NULL, 1, NULL),
(15, 0, 'J25', NULL, 1, NULL, 1, NULL), (16, 0, 'J18', NULL, 1, NULL, 1, NULL), (17, 0, 'J31', NULL, 1, NULL, 1, NULL),
(18, 0, 'A10', NULL, 1, NULL, 1, NULL),
(21, 0, 'N1', NULL, 1, NULL, 1, NULL), (22, 0, 'P1', NULL, 1, NULL, 1, NULL), (23, 0, 'P2', NULL, 1, NULL, 1, NULL),
(24, 0, 'P3', NULL, 1, NULL, 1, NULL), (25, 0, 'N', NULL, 1, NULL, 1, NULL), (26, 0, 'IA', NULL, 1, NULL, 1, NULL),
(27, 0, 'IB', NULL, 1, NULL, 1, NULL),
(41, 0, '64', NULL, 1, NULL, 1, NULL), (42, 0, '65', NULL, 1, NULL, 1, NULL), (43, 0, '66', NULL, 1, NULL, 1, NULL),
(44, 0, '67', NULL, 1, NULL, 1, NULL), (45, 0, '68', NULL, 1, NULL, 1, NULL), (46, 0, '24', NULL, 1, NULL, 1, NULL);

-- CommandType numbers (the enum's); used only while this script runs.
CREATE TEMP TABLE "CommandTypeNumber" ("Name" TEXT PRIMARY KEY, "Number" INTEGER NOT NULL);
INSERT INTO temp."CommandTypeNumber" ("Name", "Number") VALUES
('SaveAsDefault', 1), ('ActualErrors', 2), ('ActualTemperature', 3), ('ActualUnitRunHours', 4),
('ActualUnitRunMinutes', 5), ('ActualVoltage', 6), ('ActualVoltageLoad', 7), ('ArticleName', 8),
('Calibration', 9), ('CheckSumParameter', 10), ('Checksum', 11), ('DeactivateRegelkreis', 12),
('DeviceNumber', 13), ('DeviceState', 14), ('DisableValve', 15), ('EnableValve', 16),
('EnterOscilloscopeMode', 17), ('ExitOscilloscopeMode', 18), ('FaultAck', 19), ('LoadFactorySettings', 20),
('LockParameter', 21), ('MaxActualInlet', 22), ('MaxActualTemperature', 23), ('MinActualInlet', 24),
('MinActualTemperature', 25), ('OscilloscopCurrentSpeed', 26), ('OscilloscopUnitSignal', 27),
('PwmParameters', 28), ('ReadAnalogValue', 29), ('ReadCalibrationDataPosition', 30),
('RecalculateActualValues', 31), ('ResetParameterToDefault', 32), ('ResetValve', 33), ('SendArticleName', 34),
('SendSerialNumber', 35), ('SendServiceFile', 36), ('SendValuesContinuously', 37), ('TemperatureMax', 38),
('UnlockParameter', 39), ('VoltageMax', 40), ('WriteClockData', 41), ('WriteParametersToEeprom', 42);

-- One command per type and device type (CommandService adds them to a dictionary by type; "Get"
-- is built from the parameter names and must not be stored).
CREATE TEMP TABLE "CommandRow" ("Id" INTEGER, "Type" TEXT, "ElectronicType_Id" INTEGER);
INSERT INTO temp."CommandRow" VALUES
(101, 'Calibration', 1), (102, 'PwmParameters', 1), (103, 'ArticleName', 1), (104, 'DeviceNumber', 1), (105, 'DeviceState', 1),
(106, 'ActualTemperature', 1), (107, 'ActualUnitRunHours', 1), (108, 'ActualUnitRunMinutes', 1), (109, 'ActualVoltage', 1),
(110, 'ActualVoltageLoad', 1), (111, 'ActualErrors', 1), (112, 'TemperatureMax', 1), (113, 'VoltageMax', 1), (114, 'Checksum', 1),
(115, 'MaxActualTemperature', 1), (116, 'MinActualTemperature', 1), (117, 'MaxActualInlet', 1), (118, 'MinActualInlet', 1),
(119, 'WriteParametersToEeprom', 1), (120, 'SaveAsDefault', 1), (121, 'LoadFactorySettings', 1), (122, 'ResetParameterToDefault', 1),
(123, 'FaultAck', 1), (124, 'EnableValve', 1), (125, 'DisableValve', 1), (126, 'ResetValve', 1), (127, 'RecalculateActualValues', 1),
(128, 'WriteClockData', 1), (129, 'LockParameter', 1), (130, 'UnlockParameter', 1), (131, 'CheckSumParameter', 1),
(132, 'SendArticleName', 1), (133, 'SendSerialNumber', 1), (134, 'SendServiceFile', 1), (135, 'DeactivateRegelkreis', 1),
(136, 'ReadAnalogValue', 1), (137, 'ReadCalibrationDataPosition', 1), (138, 'EnterOscilloscopeMode', 1),
(139, 'SendValuesContinuously', 1), (140, 'OscilloscopUnitSignal', 1), (141, 'ExitOscilloscopeMode', 1), (142, 'OscilloscopCurrentSpeed', 1),
(201, 'Calibration', 2), (202, 'PwmParameters', 2), (203, 'ArticleName', 2), (204, 'DeviceNumber', 2), (205, 'DeviceState', 2),
(206, 'WriteParametersToEeprom', 2), (207, 'FaultAck', 2), (208, 'EnableValve', 2), (209, 'DisableValve', 2),
(301, 'PwmParameters', 3), (302, 'ArticleName', 3), (303, 'DeviceNumber', 3), (304, 'DeviceState', 3),
(305, 'WriteParametersToEeprom', 3), (306, 'LoadFactorySettings', 3);
INSERT INTO "Command" ("Id", "CommandType", "CommandPhrase", "ElectronicType_Id")
SELECT c."Id", n."Number", NULL, c."ElectronicType_Id" FROM temp."CommandRow" c JOIN temp."CommandTypeNumber" n ON n."Name" = c."Type";
DROP TABLE temp."CommandRow";
DROP TABLE temp."CommandTypeNumber";

-- Serial wire text: "Parameter" or "Parameter=Value"; "0x.." sends one raw byte. Every statement
-- with HasAnswer is answered by the device; ExpectedAnswer makes the service check the reply.
INSERT INTO "CommandStatement" ("CommandId", "Order", "Parameter", "Value", "HasAnswer", "ExpectedAnswer", "HasCustomValue", "WaitTime") VALUES
(101, 0, 'K0', NULL, 1, NULL, 0, NULL),
(102, 0, 'N1', NULL, 1, NULL, 0, NULL), (102, 1, 'P1', NULL, 1, NULL, 0, NULL), (102, 2, 'P2', NULL, 1, NULL, 0, NULL),
(102, 3, 'E5', NULL, 1, NULL, 0, NULL), (102, 4, 'P3', NULL, 1, NULL, 0, NULL), (102, 5, 'P5', NULL, 1, NULL, 0, NULL),
(102, 6, 'D1', NULL, 1, NULL, 0, NULL), (102, 7, 'D2', NULL, 1, NULL, 0, NULL), (102, 8, 'E10', NULL, 1, NULL, 0, NULL),
(102, 9, 'X1', NULL, 1, NULL, 0, NULL),
(103, 0, 'M1', NULL, 1, NULL, 0, NULL),
(104, 0, 'M2', NULL, 1, NULL, 0, NULL),
(105, 0, 'Y0', NULL, 1, NULL, 0, NULL), (105, 1, 'Y2', NULL, 1, NULL, 0, NULL),
(106, 0, 'T1', NULL, 1, NULL, 0, NULL),
(107, 0, 'T2', NULL, 1, NULL, 0, NULL),
(108, 0, 'T3', NULL, 1, NULL, 0, NULL),
(109, 0, 'U1', NULL, 1, NULL, 0, NULL),
(110, 0, 'U2', NULL, 1, NULL, 0, NULL),
(111, 0, 'Y3', NULL, 1, NULL, 0, NULL),
(112, 0, 'T4', NULL, 1, NULL, 0, NULL),
(113, 0, 'U3', NULL, 1, NULL, 0, NULL),
(114, 0, 'u7', NULL, 1, NULL, 0, NULL),
(115, 0, 'T5', NULL, 1, NULL, 0, NULL),
(116, 0, 'T6', NULL, 1, NULL, 0, NULL),
(117, 0, 'I1', NULL, 1, NULL, 0, NULL),
(118, 0, 'I2', NULL, 1, NULL, 0, NULL),
(119, 0, 'S0', '1', 1, NULL, 0, 100),
(120, 0, 'S2', '1', 1, NULL, 0, 100),
(121, 0, 'S3', '1', 1, NULL, 0, 200),
(122, 0, 'S4', '1', 1, NULL, 0, 100),
(123, 0, 'F0', '1', 1, NULL, 0, NULL),
(124, 0, 'E0', '1', 1, NULL, 0, NULL),
(125, 0, 'E0', '0', 1, NULL, 0, NULL),
(126, 0, 'R0', '1', 1, NULL, 0, 200),
(127, 0, 'R1', '1', 1, NULL, 0, NULL),
(128, 0, 'R2', '1', 1, NULL, 0, NULL),
(129, 0, 'L0', '1', 1, NULL, 0, NULL),
(130, 0, 'L0', '0', 1, NULL, 0, NULL),
(131, 0, 'u7', NULL, 1, NULL, 0, NULL),
(132, 0, 'M1', NULL, 1, NULL, 1, NULL),
(133, 0, 'M2', NULL, 1, NULL, 1, NULL),
(134, 0, 'M', NULL, 1, NULL, 0, NULL), (134, 1, 'V', NULL, 1, NULL, 0, NULL), (134, 2, 'M2', NULL, 1, NULL, 0, NULL),
(134, 3, 'Q0', 'GalraVia', 0, NULL, 0, NULL),
(135, 0, 'R3', '1', 1, NULL, 0, NULL),
(136, 0, 'K1', NULL, 1, NULL, 0, NULL),
(137, 0, 'K2', NULL, 1, NULL, 0, NULL),
(138, 0, '0xF1', NULL, 1, '0xF1', 0, NULL),
(139, 0, '0xF2', NULL, 0, NULL, 0, NULL),
(140, 0, '0xF8', NULL, 0, NULL, 0, NULL),
(141, 0, '0xF7', NULL, 1, '0xF7', 0, NULL),
(142, 0, '0xF5', NULL, 0, NULL, 0, NULL),
(201, 0, 'K0', NULL, 1, NULL, 0, NULL),
(202, 0, 'N1', NULL, 1, NULL, 0, NULL), (202, 1, 'P1', NULL, 1, NULL, 0, NULL), (202, 2, 'P2', NULL, 1, NULL, 0, NULL),
(202, 3, 'P3', NULL, 1, NULL, 0, NULL), (202, 4, 'N', NULL, 1, NULL, 0, NULL), (202, 5, 'IA', NULL, 1, NULL, 0, NULL),
(202, 6, 'IB', NULL, 1, NULL, 0, NULL),
(203, 0, 'M1', NULL, 1, NULL, 0, NULL),
(204, 0, 'M2', NULL, 1, NULL, 0, NULL),
(205, 0, 'Y0', NULL, 1, NULL, 0, NULL), (205, 1, 'Y2', NULL, 1, NULL, 0, NULL),
(206, 0, 'S0', '1', 1, NULL, 0, 100),
(207, 0, 'F0', '1', 1, NULL, 0, NULL),
(208, 0, 'E0', '1', 1, NULL, 0, NULL),
(209, 0, 'E0', '0', 1, NULL, 0, NULL),
-- IO-Link: "Parameter" = ISDU index (decimal), "Value" = data byte of an ISDU write.
(301, 0, '64', NULL, 1, NULL, 0, NULL), (301, 1, '65', NULL, 1, NULL, 0, NULL), (301, 2, '66', NULL, 1, NULL, 0, NULL),
(301, 3, '67', NULL, 1, NULL, 0, NULL), (301, 4, '68', NULL, 1, NULL, 0, NULL), (301, 5, '24', NULL, 1, NULL, 0, NULL),
(301, 6, '70', NULL, 1, NULL, 0, NULL), (301, 7, '18', NULL, 1, NULL, 0, NULL), (301, 8, '23', NULL, 1, NULL, 0, NULL),
(302, 0, '18', NULL, 1, NULL, 0, NULL),
(303, 0, '21', NULL, 1, NULL, 0, NULL),
(304, 0, '36', NULL, 1, NULL, 0, NULL),
(305, 0, '2', '5', 0, NULL, 0, NULL),
(306, 0, '2', '130', 0, NULL, 0, NULL);

INSERT INTO "CustomerArea" ("Id", "Name", "Password", "TranslationDE", "TranslationEN") VALUES
(1, 'Kunde', '61-77-24-6F-C1-A1-91-08-F8-B8-96-94-F9-DC-10-66-60-74-3B-C7', 'Kundenbereich', 'Customer area');

INSERT INTO "ParameterCustomerArea" ("Id", "ParameterId", "CustomerAreaId") VALUES
(1, 2, 1),
(2, 42, 1),
(3, 13, 1);

INSERT INTO "DeviceIdGroup" ("Id", "Name") VALUES (1, 'D1FP');
INSERT INTO "DeviceID" ("Id", "DeviceId", "DeviceIdGroupId") VALUES (1, 17767, 1), (2, 17768, 1);

INSERT INTO "ErrorReaction" ("Id", "ErrorCode", "ErrorName", "Description", "NoneApproved", "LoggingApproved", "WarningApproved",
  "DisableApproved", "HoldApproved", "InitApproved", "AutoAckApproved") VALUES
(1, 1, 'E1', 'Kabelbruch Sollwerteingang / Cable break at setpoint input', 1,1,1,1,0,0,0),
(2, 2, 'E2', 'Übertemperatur / Overtemperature', 0,1,1,1,1,0,0),
(3, 4, 'E4', 'Unterspannung / Undervoltage', 1,1,1,0,0,0,1);

-- Texts: ElectronicType_Id NULL = program-wide texts; otherwise texts of one device type.
INSERT INTO "CodeTranslation" ("Id", "Key", "TranslationDE", "TranslationEN", "ElectronicType_Id") VALUES
(1, 'ParameterListTabTitle', 'Parameterliste', 'Parameter list', NULL),
(2, 'DeviceModelTabTitle', 'Gerätemodell', 'Device model', NULL),
(3, 'Enabled', 'Freigegeben', 'Enabled', NULL),
(4, 'Disabled ', 'Gesperrt', 'Disabled', NULL),
(5, 'NA', 'n. v.', 'n/a', NULL),
(6, 'E1', 'Kabelbruch am Sollwerteingang', 'Cable break at setpoint input', 1),
(7, 'E2', 'Übertemperatur', 'Overtemperature', 1),
(8, 'E1', 'Sollwert außerhalb des Bereichs', 'Setpoint out of range', 2);

COMMIT;
