-- Stored procedures of the FDM schema for SQL Server, written from the adapter's calls: the parameters each call
-- binds, the output parameters it reads and the columns its readers read. Batches are separated by lines holding
-- the batch separator only (SqlServerDatabaseAdapter.CreateInitialDatabase splits on it and drops semicolons).
CREATE PROCEDURE selectAnalogValue @analogChannelRef bigint, @startTime datetime, @stopTime datetime AS
SELECT "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc" FROM "AnalogValue"
WHERE "analogChannelRef" = @analogChannelRef AND "stopTime" >= @startTime AND "startTime" <= @stopTime ORDER BY "startTime"
GO
CREATE PROCEDURE selectAnalogValueWithUpdlock @analogChannelRef bigint, @startTime datetime, @stopTime datetime AS
SELECT "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc" FROM "AnalogValue" WITH (UPDLOCK)
WHERE "analogChannelRef" = @analogChannelRef AND "stopTime" >= @startTime AND "startTime" <= @stopTime ORDER BY "startTime"
GO
CREATE PROCEDURE selectDigitalValue @digitalChannelRef bigint, @startTime datetime, @stopTime datetime AS
SELECT "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc" FROM "DigitalValue"
WHERE "digitalChannelRef" = @digitalChannelRef AND "stopTime" >= @startTime AND "startTime" <= @stopTime ORDER BY "startTime"
GO
CREATE PROCEDURE selectDigitalValueWithUpdlock @digitalChannelRef bigint, @startTime datetime, @stopTime datetime AS
SELECT "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc" FROM "DigitalValue" WITH (UPDLOCK)
WHERE "digitalChannelRef" = @digitalChannelRef AND "stopTime" >= @startTime AND "startTime" <= @stopTime ORDER BY "startTime"
GO
CREATE PROCEDURE insertAnalogValue @analogChannelRef bigint, @startTime datetime, @startTimeOffset bigint, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int AS
INSERT INTO "AnalogValue" ("analogChannelRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc")
VALUES (@analogChannelRef, @startTime, @startTimeOffset, @stopTime, @stopTimeOffset, @valueCount, @value, @crc)
GO
CREATE PROCEDURE insertDigitalValue @digitalChannelRef bigint, @startTime datetime, @startTimeOffset bigint, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int AS
INSERT INTO "DigitalValue" ("digitalChannelRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc")
VALUES (@digitalChannelRef, @startTime, @startTimeOffset, @stopTime, @stopTimeOffset, @valueCount, @value, @crc)
GO
CREATE PROCEDURE updateAnalogValue @analogChannelRef bigint, @startTime datetime, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int AS
UPDATE "AnalogValue" SET "stopTime" = @stopTime, "stopTimeOffset" = @stopTimeOffset, "valueCount" = @valueCount, "value" = @value, "crc" = @crc
WHERE "analogChannelRef" = @analogChannelRef AND "startTime" = @startTime
GO
CREATE PROCEDURE updateDigitalValue @digitalChannelRef bigint, @startTime datetime, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int AS
UPDATE "DigitalValue" SET "stopTime" = @stopTime, "stopTimeOffset" = @stopTimeOffset, "valueCount" = @valueCount, "value" = @value, "crc" = @crc
WHERE "digitalChannelRef" = @digitalChannelRef AND "startTime" = @startTime
GO
CREATE PROCEDURE updateAnalogValue2 @startTime datetime, @startTimeOffset bigint, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int, @analogChannelRef bigint, @originalStartTime datetime AS
UPDATE "AnalogValue" SET "startTime" = @startTime, "startTimeOffset" = @startTimeOffset, "stopTime" = @stopTime, "stopTimeOffset" = @stopTimeOffset,
"valueCount" = @valueCount, "value" = @value, "crc" = @crc WHERE "analogChannelRef" = @analogChannelRef AND "startTime" = @originalStartTime
GO
CREATE PROCEDURE updateDigitalValue2 @startTime datetime, @startTimeOffset bigint, @stopTime datetime, @stopTimeOffset bigint, @valueCount int, @value varbinary(max), @crc int, @digitalChannelRef bigint, @originalStartTime datetime AS
UPDATE "DigitalValue" SET "startTime" = @startTime, "startTimeOffset" = @startTimeOffset, "stopTime" = @stopTime, "stopTimeOffset" = @stopTimeOffset,
"valueCount" = @valueCount, "value" = @value, "crc" = @crc WHERE "digitalChannelRef" = @digitalChannelRef AND "startTime" = @originalStartTime
GO
CREATE PROCEDURE updateDevice @idParam bigint, @nameParam nvarchar(max), @versionNumberParam nvarchar(max), @onlineSettingParam nvarchar(max), @orderCodeParam nvarchar(max), @orderIdentParam nvarchar(max), @programInfoParam nvarchar(max), @enpVersionParam nvarchar(max), @manufacturerIdParam int, @statusParam int, @crcParam int AS
UPDATE "Device" SET "name" = @nameParam, "versionNumber" = @versionNumberParam, "onlineSetting" = @onlineSettingParam, "orderCode" = @orderCodeParam,
"orderIdent" = @orderIdentParam, "programInfo" = @programInfoParam, "enpVersion" = @enpVersionParam, "manufacturerId" = @manufacturerIdParam,
"status" = @statusParam, "crc" = @crcParam WHERE "id" = @idParam
GO
CREATE PROCEDURE deleteConfiguration @configurationId bigint AS
BEGIN
DELETE FROM "AnalogValue" WHERE "analogChannelRef" IN (SELECT "id" FROM "AnalogChannel" WHERE "configurationRef" = @configurationId)
DELETE FROM "DigitalValue" WHERE "digitalChannelRef" IN (SELECT "id" FROM "DigitalChannel" WHERE "configurationRef" = @configurationId)
DELETE FROM "AnalogChannelReportBatch" WHERE "analogChannelReportsRef" IN (SELECT r."id" FROM "AnalogChannelReport" r INNER JOIN "Analysis" a ON a."id" = r."analysisRef" WHERE a."configurationRef" = @configurationId)
DELETE FROM "AnalogChannelReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "DigitalChannelReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "AlarmReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "Batch" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "ExternalWaterReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "WasteWaterReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId)
DELETE FROM "Analysis" WHERE "configurationRef" = @configurationId
DELETE FROM "AdditionalEventInfo" WHERE "deviceEventRef" IN (SELECT "id" FROM "DeviceEvent" WHERE "configurationRef" = @configurationId)
DELETE FROM "AdditionalCalibrationInfo" WHERE "deviceEventRef" IN (SELECT "id" FROM "DeviceEvent" WHERE "configurationRef" = @configurationId)
DELETE FROM "DeviceEvent" WHERE "configurationRef" = @configurationId
DELETE FROM "CalibrationEvent" WHERE "logbookRef" IN (SELECT "id" FROM "Logbook" WHERE "configurationRef" = @configurationId)
DELETE FROM "CalibrationData" WHERE "logbookRef" IN (SELECT "id" FROM "Logbook" WHERE "configurationRef" = @configurationId)
DELETE FROM "CalibrationReference" WHERE "logbookRef" IN (SELECT "id" FROM "Logbook" WHERE "configurationRef" = @configurationId)
DELETE FROM "Logbook" WHERE "configurationRef" = @configurationId
DELETE FROM "ChannelInGroup" WHERE "groupRef" IN (SELECT g."id" FROM "ChannelGroup" g INNER JOIN "BatchSetting" b ON b."id" = g."batchSettingsRef" WHERE b."configurationRef" = @configurationId)
DELETE FROM "ChannelGroup" WHERE "batchSettingsRef" IN (SELECT "id" FROM "BatchSetting" WHERE "configurationRef" = @configurationId)
DELETE FROM "BatchSetting" WHERE "configurationRef" = @configurationId
DELETE FROM "LimitSetting" WHERE "configurationRef" = @configurationId
DELETE FROM "ReportType" WHERE "configurationRef" = @configurationId
DELETE FROM "AnalogChannel" WHERE "configurationRef" = @configurationId
DELETE FROM "DigitalChannel" WHERE "configurationRef" = @configurationId
DELETE FROM "TemplateConfiguration" WHERE "configurationRef" = @configurationId
DELETE FROM "PlantNode" WHERE "deviceOrConfigurationRef" = @configurationId AND "plantNodeType" = 5
DELETE FROM "Configuration" WHERE "id" = @configurationId
END
GO
CREATE PROCEDURE updateConfigurationReferences @sourceConfigurationId bigint, @targetConfigurationId bigint AS
BEGIN
UPDATE "Analysis" SET "configurationRef" = @targetConfigurationId WHERE "configurationRef" = @sourceConfigurationId
UPDATE "DeviceEvent" SET "configurationRef" = @targetConfigurationId WHERE "configurationRef" = @sourceConfigurationId
UPDATE "Logbook" SET "configurationRef" = @targetConfigurationId WHERE "configurationRef" = @sourceConfigurationId
END
GO
CREATE PROCEDURE updateAnalogChannelReferences @sourceChannelId bigint, @targetChannelId bigint AS
BEGIN
UPDATE "AnalogValue" SET "analogChannelRef" = @targetChannelId WHERE "analogChannelRef" = @sourceChannelId
UPDATE "AnalogChannelReport" SET "analogChannelRef" = @targetChannelId WHERE "analogChannelRef" = @sourceChannelId
END
GO
CREATE PROCEDURE updateDigitalChannelReferences @sourceChannelId bigint, @targetChannelId bigint AS
BEGIN
UPDATE "DigitalValue" SET "digitalChannelRef" = @targetChannelId WHERE "digitalChannelRef" = @sourceChannelId
UPDATE "DigitalChannelReport" SET "digitalChannelRef" = @targetChannelId WHERE "digitalChannelRef" = @sourceChannelId
END
GO
CREATE PROCEDURE updateAlarmReportsLimitReferences @sourceLimitSettingsId bigint, @targetLimitSettingsId bigint AS
UPDATE "AlarmReport" SET "limitSettingsRef" = @targetLimitSettingsId WHERE "limitSettingsRef" = @sourceLimitSettingsId
GO
CREATE PROCEDURE updateBatchSettingsReferences @sourceBatchSettingsId bigint, @targetBatchSettingsId bigint AS
UPDATE "Batch" SET "batchSettingsRef" = @targetBatchSettingsId WHERE "batchSettingsRef" = @sourceBatchSettingsId
GO
CREATE PROCEDURE mergeDevices @sourceDeviceId bigint, @sourcePlantNodeId bigint, @targetDeviceId bigint, @targetPlantNodeId bigint, @returnValue int OUTPUT AS
BEGIN
IF NOT EXISTS (SELECT 1 FROM "Device" WHERE "id" = @sourceDeviceId) OR NOT EXISTS (SELECT 1 FROM "Device" WHERE "id" = @targetDeviceId)
BEGIN SET @returnValue = 1 RETURN END
UPDATE "Configuration" SET "deviceRef" = @targetDeviceId WHERE "deviceRef" = @sourceDeviceId
UPDATE "PlantNode" SET "parentRef" = @targetPlantNodeId WHERE "parentRef" = @sourcePlantNodeId
DELETE FROM "UserInTopology" WHERE "plantNodeId" = @sourcePlantNodeId
DELETE FROM "PlantNode" WHERE "id" = @sourcePlantNodeId
DELETE FROM "Device" WHERE "id" = @sourceDeviceId
SET @returnValue = 0
END
GO
CREATE PROCEDURE getConfigurationRange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN(t."s"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX(t."e"), @latestTimestamp) FROM (
SELECT v."startTime" AS "s", v."stopTime" AS "e" FROM "AnalogValue" v INNER JOIN "AnalogChannel" c ON c."id" = v."analogChannelRef" WHERE c."configurationRef" = @configurationId
UNION ALL SELECT v."startTime", v."stopTime" FROM "DigitalValue" v INNER JOIN "DigitalChannel" c ON c."id" = v."digitalChannelRef" WHERE c."configurationRef" = @configurationId
UNION ALL SELECT "startTime", "stopTime" FROM "Analysis" WHERE "configurationRef" = @configurationId
UNION ALL SELECT "timeStamp", "timeStamp" FROM "DeviceEvent" WHERE "configurationRef" = @configurationId
UNION ALL SELECT "timeStamp", "timeStamp" FROM "Logbook" WHERE "configurationRef" = @configurationId) t
GO
CREATE PROCEDURE getConfigurationRange2 @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN("s"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX("e"), @latestTimestamp) FROM (
SELECT "eventStartTime" AS "s", "eventStopTime" AS "e" FROM "Configuration" WHERE "id" = @configurationId
UNION ALL SELECT "dataStartTime", "dataStopTime" FROM "Configuration" WHERE "id" = @configurationId) t
GO
CREATE PROCEDURE getChannelDataRange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN(t."s"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX(t."e"), @latestTimestamp) FROM (
SELECT v."startTime" AS "s", v."stopTime" AS "e" FROM "AnalogValue" v INNER JOIN "AnalogChannel" c ON c."id" = v."analogChannelRef" WHERE c."configurationRef" = @configurationId
UNION ALL SELECT v."startTime", v."stopTime" FROM "DigitalValue" v INNER JOIN "DigitalChannel" c ON c."id" = v."digitalChannelRef" WHERE c."configurationRef" = @configurationId) t
GO
CREATE PROCEDURE getconfigurationdatarange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
EXEC getChannelDataRange @configurationId, @earliestTimestamp OUTPUT, @latestTimestamp OUTPUT
GO
CREATE PROCEDURE getconfigurationeventrange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN("timeStamp"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX("timeStamp"), @latestTimestamp)
FROM "DeviceEvent" WHERE "configurationRef" = @configurationId
GO
CREATE PROCEDURE getAnalysisDataRange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN("startTime"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX("stopTime"), @latestTimestamp)
FROM "Analysis" WHERE "configurationRef" = @configurationId
GO
CREATE PROCEDURE getLogbookDataRange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
SELECT @earliestTimestamp = COALESCE(MIN("timeStamp"), @earliestTimestamp), @latestTimestamp = COALESCE(MAX("timeStamp"), @latestTimestamp)
FROM "Logbook" WHERE "configurationRef" = @configurationId
GO
CREATE PROCEDURE updateconfigurationrange @configurationId bigint, @event_earliestTimestamp datetime, @event_latestTimestamp datetime, @data_earliestTimestamp datetime, @data_latestTimestamp datetime AS
UPDATE "Configuration" SET "eventStartTime" = @event_earliestTimestamp, "eventStopTime" = @event_latestTimestamp,
"dataStartTime" = @data_earliestTimestamp, "dataStopTime" = @data_latestTimestamp WHERE "id" = @configurationId
GO
CREATE PROCEDURE isChannelDataAvailable @configurationId bigint, @earliestTimestamp datetime, @latestTimestamp datetime, @returnValue bigint OUTPUT AS
SELECT @returnValue = (SELECT COUNT(*) FROM "AnalogValue" v INNER JOIN "AnalogChannel" c ON c."id" = v."analogChannelRef" WHERE c."configurationRef" = @configurationId AND v."stopTime" >= @earliestTimestamp AND v."startTime" <= @latestTimestamp)
+ (SELECT COUNT(*) FROM "DigitalValue" v INNER JOIN "DigitalChannel" c ON c."id" = v."digitalChannelRef" WHERE c."configurationRef" = @configurationId AND v."stopTime" >= @earliestTimestamp AND v."startTime" <= @latestTimestamp)
GO
CREATE PROCEDURE isAnalysisDataAvailable @configurationId bigint, @earliestTimestamp datetime, @latestTimestamp datetime, @returnValue bigint OUTPUT AS
SELECT @returnValue = COUNT(*) FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" >= @earliestTimestamp AND "startTime" <= @latestTimestamp
GO
CREATE PROCEDURE isLogbookDataAvailable @configurationId bigint, @earliestTimestamp datetime, @latestTimestamp datetime, @returnValue bigint OUTPUT AS
SELECT @returnValue = COUNT(*) FROM "Logbook" WHERE "configurationRef" = @configurationId AND "timeStamp" >= @earliestTimestamp AND "timeStamp" <= @latestTimestamp
GO
CREATE PROCEDURE getConfigurationEventSize @configruationId bigint, @eventCount bigint OUTPUT AS
SELECT @eventCount = COUNT(*) FROM "DeviceEvent" WHERE "configurationRef" = @configruationId
GO
CREATE PROCEDURE getConfigurationLogbookSize @configruationId bigint, @logbookCount bigint OUTPUT AS
SELECT @logbookCount = COUNT(*) FROM "Logbook" WHERE "configurationRef" = @configruationId
GO
CREATE PROCEDURE selectTemplates AS
SELECT n."id", n."parentRef", n."name", n."nodeType", n."visualizationTemplateRef" FROM "TemplateNodes" n ORDER BY n."id"
GO
CREATE PROCEDURE selectVisualizationTemplate @templateId bigint AS
SELECT "id", "name", "template" FROM "VisualizationTemplate" WHERE "id" = @templateId
GO
CREATE PROCEDURE insertVisualizationTemplate @templateName nvarchar(max), @templateText nvarchar(max), @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "VisualizationTemplate" ("name", "template") VALUES (@templateName, @templateText)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE updateVisualizationTemplate @templateId bigint, @templateName nvarchar(max), @templateString nvarchar(max) AS
UPDATE "VisualizationTemplate" SET "name" = @templateName, "template" = @templateString WHERE "id" = @templateId
GO
CREATE PROCEDURE insertTemplateNode @parentId bigint, @templateName nvarchar(max), @templateNodeType smallint, @visualizationTemplateId bigint, @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType", "visualizationTemplateRef") VALUES (@parentId, @templateName, @templateNodeType, @visualizationTemplateId)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE updateTemplateNodeName @templateName nvarchar(max), @templateId bigint AS
UPDATE "TemplateNodes" SET "name" = @templateName WHERE "id" = @templateId
GO
CREATE PROCEDURE updateTemplateNodeNameAndParent @templateName nvarchar(max), @parentId bigint, @templateId bigint AS
UPDATE "TemplateNodes" SET "name" = @templateName, "parentRef" = @parentId WHERE "id" = @templateId
GO
CREATE PROCEDURE insertTemplateConfigurationRef @templateRef bigint, @configRef bigint AS
INSERT INTO "TemplateConfiguration" ("visualizationTemplateRef", "configurationRef") VALUES (@templateRef, @configRef)
GO
CREATE PROCEDURE deleteTemplateConfigurations @templateId bigint AS
DELETE FROM "TemplateConfiguration" WHERE "visualizationTemplateRef" = @templateId
GO
CREATE PROCEDURE insertUser @userId nvarchar(max), @realName nvarchar(max), @userRole smallint, @userPassword nvarchar(max), @changePassword smallint, @failedLogins smallint, @loginTimestamp datetime, @passwordTimestamp datetime, @passwordEnabled smallint, @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "User" ("userId", "name", "role", "password", "changePassword", "failedLogins", "loginTimestamp", "passwordTimestamp", "enabled")
VALUES (@userId, @realName, @userRole, @userPassword, @changePassword, @failedLogins, @loginTimestamp, @passwordTimestamp, @passwordEnabled)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE updateUser @userId nvarchar(max), @realName nvarchar(max), @userRole smallint, @userPassword nvarchar(max), @changePassword smallint, @failedLogins smallint, @loginTimestamp datetime, @passwordTimestamp datetime, @passwordEnabled smallint, @databaseId bigint AS
UPDATE "User" SET "userId" = @userId, "name" = @realName, "role" = @userRole, "password" = @userPassword, "changePassword" = @changePassword,
"failedLogins" = @failedLogins, "loginTimestamp" = @loginTimestamp, "passwordTimestamp" = @passwordTimestamp, "enabled" = @passwordEnabled WHERE "id" = @databaseId
GO
CREATE PROCEDURE deleteUser @databaseId bigint AS
BEGIN
DELETE FROM "UserPassword" WHERE "userRef" = @databaseId
DELETE FROM "UserInTopology" WHERE "userId" = @databaseId
DELETE FROM "User" WHERE "id" = @databaseId
END
GO
CREATE PROCEDURE selectAllUsers AS
SELECT "id", "userId", "name", "role", "password", "changePassword", "failedLogins", "loginTimestamp", "passwordTimestamp", "enabled" FROM "User" ORDER BY "id"
GO
CREATE PROCEDURE selectUserByUserId @userId nvarchar(max) AS
SELECT "id", "userId", "name", "role", "password", "changePassword", "failedLogins", "loginTimestamp", "passwordTimestamp", "enabled" FROM "User" WHERE "userId" = @userId
GO
CREATE PROCEDURE selectUserByDatabaseId @databaseId bigint AS
SELECT "id", "userId", "name", "role", "password", "changePassword", "failedLogins", "loginTimestamp", "passwordTimestamp", "enabled" FROM "User" WHERE "id" = @databaseId
GO
CREATE PROCEDURE selectOldPasswords @userRef bigint AS
SELECT "password" FROM "UserPassword" WHERE "userRef" = @userRef ORDER BY "passwordTimestamp" DESC
GO
CREATE PROCEDURE insertUserPassword @userRef bigint, @passwordTimestamp datetime, @userPassword nvarchar(max), @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "UserPassword" ("userRef", "passwordTimestamp", "password") VALUES (@userRef, @passwordTimestamp, @userPassword)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE updateUserPassword @userPassword nvarchar(max), @databaseId bigint, @passwordTimestamp datetime AS
UPDATE "User" SET "password" = @userPassword, "passwordTimestamp" = @passwordTimestamp WHERE "id" = @databaseId
GO
CREATE PROCEDURE updateUserAdminSettings @maxRetries smallint, @passwordExpiration smallint, @minimumLength smallint, @requiresNumbers smallint, @requiresUpperLowerCase smallint, @requiresSpecialCharacters smallint, @maxDifferentPasswords smallint, @passwordEnabled smallint, @fdaEnabled smallint, @authMode smallint, @crc int, @databaseId bigint AS
UPDATE "UserAdminSettings" SET "maxRetries" = @maxRetries, "expiration" = @passwordExpiration, "minimumLength" = @minimumLength, "requiresNumbers" = @requiresNumbers,
"requiresUpperLowerCase" = @requiresUpperLowerCase, "requiresSpecialCharacters" = @requiresSpecialCharacters, "maxDifferentPasswords" = @maxDifferentPasswords,
"enabled" = @passwordEnabled, "fdaEnabled" = @fdaEnabled, "authMode" = @authMode, "crc" = @crc WHERE "id" = @databaseId
GO
CREATE PROCEDURE insertUserInTopology @plantNodeId bigint, @userId bigint, @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "UserInTopology" ("plantNodeId", "userId") VALUES (@plantNodeId, @userId)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE deleteUserInTopology @plantNodeId bigint, @userId bigint AS
DELETE FROM "UserInTopology" WHERE "plantNodeId" = @plantNodeId AND "userId" = @userId
GO
CREATE PROCEDURE deleteUserInTopologyByUserId @userId bigint AS
DELETE FROM "UserInTopology" WHERE "userId" = @userId
GO
CREATE PROCEDURE selectUserInTopology AS
SELECT "id", "userId", "plantNodeId" FROM "UserInTopology" ORDER BY "id"
GO
CREATE PROCEDURE selectUserConfigurationInTopology AS
SELECT u."userId", p."deviceOrConfigurationRef", p."plantNodeType" FROM "UserInTopology" u INNER JOIN "PlantNode" p ON p."id" = u."plantNodeId"
GO
CREATE PROCEDURE insertLogbook @configurationRef bigint, @logbookType smallint, @logbookTimeStamp datetime, @logbookFlags smallint, @logbookCategory smallint, @logbookNumber int, @userId int, @logbookUserName nvarchar(max), @logbookData varbinary(max), @dataIntegrity tinyint, @checksum int, @returnValue bigint OUTPUT AS
BEGIN
INSERT INTO "Logbook" ("configurationRef", "logbookType", "timeStamp", "flags", "category", "number", "userId", "userName", "logbookData", "dataIntegrity", "crc")
VALUES (@configurationRef, @logbookType, @logbookTimeStamp, @logbookFlags, @logbookCategory, @logbookNumber, @userId, @logbookUserName, @logbookData, @dataIntegrity, @checksum)
SET @returnValue = SCOPE_IDENTITY()
END
GO
CREATE PROCEDURE selectLogbook @configurationRef bigint, @startTime datetime, @stopTime datetime AS
SELECT "id", "logbookType", "timeStamp", "flags", "category", "number", "userId", "userName", "logbookData", "dataIntegrity", "crc" FROM "Logbook"
WHERE "configurationRef" = @configurationRef AND "timeStamp" >= @startTime AND "timeStamp" <= @stopTime ORDER BY "timeStamp", "id"
GO
CREATE PROCEDURE insertCalibrationEvent @logbookRef bigint, @eventNumber smallint, @eventDescription nvarchar(max), @eventResult float, @resultUnit smallint, @guiUnit smallint, @guiPrecision smallint, @dataIntegrity smallint, @checksum int, @returnValue int OUTPUT AS
BEGIN
INSERT INTO "CalibrationEvent" ("logbookRef", "number", "description", "result", "resultUnit", "guiUnit", "guiPrecision", "dataIntegrity", "crc")
VALUES (@logbookRef, @eventNumber, @eventDescription, @eventResult, @resultUnit, @guiUnit, @guiPrecision, @dataIntegrity, @checksum)
SET @returnValue = 0
END
GO
CREATE PROCEDURE selectCalibrationEvent @logbookRef bigint AS
SELECT "number", "description", "result", "resultUnit", "guiUnit", "guiPrecision", "dataIntegrity", "crc" FROM "CalibrationEvent" WHERE "logbookRef" = @logbookRef ORDER BY "number"
GO
CREATE PROCEDURE insertCalibrationData @logbookRef bigint, @calibrationNumber smallint, @resultType smallint, @calibrationData varbinary(max), @dataIntegrity smallint, @checksum int, @returnValue int OUTPUT AS
BEGIN
INSERT INTO "CalibrationData" ("logbookRef", "number", "resultType", "calibrationData", "dataIntegrity", "crc")
VALUES (@logbookRef, @calibrationNumber, @resultType, @calibrationData, @dataIntegrity, @checksum)
SET @returnValue = 0
END
GO
CREATE PROCEDURE selectCalibrationData @logbookRef bigint AS
SELECT "number", "resultType", "calibrationData", "dataIntegrity", "crc" FROM "CalibrationData" WHERE "logbookRef" = @logbookRef ORDER BY "number"
GO
CREATE PROCEDURE selectCalibrationReference @logbookRef bigint AS
SELECT "number", "validity", "nominalValue", "nominalUnit", "nominalGuiUnit", "nominalGuiPrecision", "rawValue", "rawUnit", "rawGuiUnit", "rawGuiPrecision",
"instantaneousValue", "instantaneousUnit", "instantaneousGuiUnit", "instantaneousGuiPrecision", "temperature", "temperatureUnit", "temperatureGuiUnit",
"temperatureGuiPrecision", "setupTime", "dataIntegrity", "crc" FROM "CalibrationReference" WHERE "logbookRef" = @logbookRef ORDER BY "number"
GO
CREATE PROCEDURE insertCalibrationReference @logbookRef bigint, @calibrationNumber smallint, @calibrationValidity smallint, @nominalValue float, @nominalUnit smallint, @nominalGuiUnit smallint, @nominalGuiPrecision smallint, @rawValue float, @rawUnit smallint, @rawGuiUnit smallint, @rawGuiPrecision smallint, @instantaneousValue float, @instantaneousUnit smallint, @instantaneousGuiUnit smallint, @instantaneousGuiPrecision smallint, @temperatureValue float, @temperatureUnit smallint, @temperatureGuiUnit smallint, @temperatureGuiPrecision smallint, @setupTime float, @dataIntegrity tinyint, @checksum int, @returnValue int OUTPUT AS
BEGIN
INSERT INTO "CalibrationReference" ("logbookRef", "number", "validity", "nominalValue", "nominalUnit", "nominalGuiUnit", "nominalGuiPrecision", "rawValue", "rawUnit", "rawGuiUnit", "rawGuiPrecision",
"instantaneousValue", "instantaneousUnit", "instantaneousGuiUnit", "instantaneousGuiPrecision", "temperature", "temperatureUnit", "temperatureGuiUnit", "temperatureGuiPrecision", "setupTime", "dataIntegrity", "crc")
VALUES (@logbookRef, @calibrationNumber, @calibrationValidity, @nominalValue, @nominalUnit, @nominalGuiUnit, @nominalGuiPrecision, @rawValue, @rawUnit, @rawGuiUnit, @rawGuiPrecision,
@instantaneousValue, @instantaneousUnit, @instantaneousGuiUnit, @instantaneousGuiPrecision, @temperatureValue, @temperatureUnit, @temperatureGuiUnit, @temperatureGuiPrecision, @setupTime, @dataIntegrity, @checksum)
SET @returnValue = 0
END
GO
CREATE PROCEDURE fdmAnalysisId @configurationRef bigint, @startTime datetime, @startTimeOffset bigint, @stopTime datetime, @stopTimeOffset bigint, @kind int, @flags tinyint, @duration bigint, @analysisRef bigint OUTPUT AS
BEGIN
SELECT @analysisRef = "id" FROM "Analysis" WHERE "configurationRef" = @configurationRef AND "startTime" = @startTime AND "stopTime" = @stopTime AND "kind" = @kind AND "flags" = @flags AND "duration" = @duration
IF @analysisRef IS NULL
BEGIN
INSERT INTO "Analysis" ("configurationRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "kind", "flags", "duration")
VALUES (@configurationRef, @startTime, @startTimeOffset, @stopTime, @stopTimeOffset, @kind, @flags, @duration)
SET @analysisRef = SCOPE_IDENTITY()
END
END
GO
CREATE PROCEDURE insertAnalogChannelReports2 @configurationRef bigint, @startTime datetime, @stopTime datetime, @kind int, @analogChannelRef bigint, @minValue float, @minTimestamp datetime, @maxValue float, @maxTimestamp datetime, @averageValue float, @valueState tinyint, @valueLimit tinyint, @valueMode tinyint, @counterValue float, @totalCounterValue float, @precision tinyint, @counterState tinyint, @counterLimit tinyint, @counterMode tinyint, @dataIntegrity tinyint, @crc int, @duration bigint, @flags tinyint, @startTimeOffset bigint, @stopTimeOffset bigint, @minTimestampOffset bigint, @maxTimestampOffset bigint, @returnValue bigint OUTPUT, @analysisRef bigint OUTPUT AS
BEGIN
SET @analysisRef = NULL
EXEC fdmAnalysisId @configurationRef, @startTime, @startTimeOffset, @stopTime, @stopTimeOffset, @kind, @flags, @duration, @analysisRef OUTPUT
SELECT @returnValue = "id" FROM "AnalogChannelReport" WHERE "analysisRef" = @analysisRef AND "analogChannelRef" = @analogChannelRef AND "dataIntegrity" = @dataIntegrity AND "crc" = @crc
IF @returnValue IS NULL
BEGIN
INSERT INTO "AnalogChannelReport" ("analysisRef", "analogChannelRef", "minValue", "minTimestamp", "minTimestampOffset", "maxValue", "maxTimestamp", "maxTimestampOffset", "averageValue",
"valueState", "valueLimit", "valueMode", "counterValue", "totalCounterValue", "precision", "counterState", "counterLimit", "counterMode", "dataIntegrity", "crc")
VALUES (@analysisRef, @analogChannelRef, @minValue, @minTimestamp, @minTimestampOffset, @maxValue, @maxTimestamp, @maxTimestampOffset, @averageValue,
@valueState, @valueLimit, @valueMode, @counterValue, @totalCounterValue, @precision, @counterState, @counterLimit, @counterMode, @dataIntegrity, @crc)
SET @returnValue = SCOPE_IDENTITY()
END
END
GO
CREATE PROCEDURE insertAnalogChannelReportBatch @analogChannelReportsRef bigint, @batchName varchar(max), @batchNumber bigint, @batchState smallint, @dataIntegrity tinyint, @checksum int AS
IF NOT EXISTS (SELECT 1 FROM "AnalogChannelReportBatch" WHERE "analogChannelReportsRef" = @analogChannelReportsRef)
INSERT INTO "AnalogChannelReportBatch" ("analogChannelReportsRef", "name", "batchNumber", "batchState", "dataIntegrity", "crc")
VALUES (@analogChannelReportsRef, @batchName, @batchNumber, @batchState, @dataIntegrity, @checksum)
GO
CREATE PROCEDURE insertDigitalChannelReports2 @configurationRef bigint, @startTime datetime, @stopTime datetime, @kind int, @digitalChannelRef bigint, @counterValue float, @totalCounterValue float, @precision tinyint, @counterState tinyint, @counterLimit tinyint, @counterMode tinyint, @dataIntegrity tinyint, @crc int, @duration bigint, @flags tinyint, @startTimeOffset bigint, @stopTimeOffset bigint, @analysisRef bigint OUTPUT AS
BEGIN
SET @analysisRef = NULL
EXEC fdmAnalysisId @configurationRef, @startTime, @startTimeOffset, @stopTime, @stopTimeOffset, @kind, @flags, @duration, @analysisRef OUTPUT
IF NOT EXISTS (SELECT 1 FROM "DigitalChannelReport" WHERE "analysisRef" = @analysisRef AND "digitalChannelRef" = @digitalChannelRef AND "dataIntegrity" = @dataIntegrity AND "crc" = @crc)
INSERT INTO "DigitalChannelReport" ("analysisRef", "digitalChannelRef", "counterValue", "totalCounterValue", "precision", "counterState", "counterLimit", "counterMode", "dataIntegrity", "crc")
VALUES (@analysisRef, @digitalChannelRef, @counterValue, @totalCounterValue, @precision, @counterState, @counterLimit, @counterMode, @dataIntegrity, @crc)
END
GO
CREATE PROCEDURE selectAnalysisKinds @configurationRef bigint, @startTime datetime, @stopTime datetime AS
SELECT DISTINCT "kind" FROM "Analysis" WHERE "configurationRef" = @configurationRef AND "stopTime" > @startTime AND "stopTime" <= @stopTime
GO
CREATE PROCEDURE getEventsRange @configurationId bigint, @earliestTimestamp datetime OUTPUT, @latestTimestamp datetime OUTPUT AS
EXEC getconfigurationeventrange @configurationId, @earliestTimestamp OUTPUT, @latestTimestamp OUTPUT
GO
CREATE PROCEDURE insertFdmEvent @timestmp datetime, @eventCategory int, @eventId int, @eventText nvarchar(max), @userId nvarchar(max), @userName nvarchar(max), @eventFlags int, @deviceOrConfigurationRef bigint, @checkSum int AS
INSERT INTO "FdmEvent" ("timestamp", "eventCategory", "eventId", "eventText", "userId", "userName", "eventFlags", "deviceOrConfigurationRef", "crc")
VALUES (@timestmp, @eventCategory, @eventId, @eventText, @userId, @userName, @eventFlags, @deviceOrConfigurationRef, @checkSum)
GO
CREATE PROCEDURE selectFdmEvents AS
SELECT "id", "timestamp", "eventCategory", "eventId", "eventText", "userId", "userName", "eventFlags", "deviceOrConfigurationRef", "crc" FROM "FdmEvent" ORDER BY "id"
GO
CREATE PROCEDURE deleteDevice @deviceId bigint AS
BEGIN
DECLARE @configurationId bigint
DECLARE configurations CURSOR LOCAL FOR SELECT "id" FROM "Configuration" WHERE "deviceRef" = @deviceId
OPEN configurations
FETCH NEXT FROM configurations INTO @configurationId
WHILE @@FETCH_STATUS = 0
BEGIN
EXEC deleteConfiguration @configurationId
FETCH NEXT FROM configurations INTO @configurationId
END
CLOSE configurations
DELETE FROM "UserInTopology" WHERE "plantNodeId" IN (SELECT "id" FROM "PlantNode" WHERE "deviceOrConfigurationRef" = @deviceId AND "plantNodeType" = 4)
DELETE FROM "PlantNode" WHERE "deviceOrConfigurationRef" = @deviceId AND "plantNodeType" = 4
DELETE FROM "Device" WHERE "id" = @deviceId
END
GO
CREATE PROCEDURE deleteConfigurationData @configurationId bigint, @startTime datetime, @stopTime datetime AS
BEGIN
DELETE FROM "AnalogChannelReportBatch" WHERE "analogChannelReportsRef" IN (SELECT r."id" FROM "AnalogChannelReport" r INNER JOIN "Analysis" a ON a."id" = r."analysisRef" WHERE a."configurationRef" = @configurationId AND a."stopTime" > @startTime AND a."stopTime" <= @stopTime)
DELETE FROM "AnalogChannelReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "DigitalChannelReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "AlarmReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "Batch" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "ExternalWaterReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "WasteWaterReport" WHERE "analysisRef" IN (SELECT "id" FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime)
DELETE FROM "Analysis" WHERE "configurationRef" = @configurationId AND "stopTime" > @startTime AND "stopTime" <= @stopTime
DELETE FROM "AdditionalEventInfo" WHERE "deviceEventRef" IN (SELECT "id" FROM "DeviceEvent" WHERE "configurationRef" = @configurationId AND "timeStamp" >= @startTime AND "timeStamp" <= @stopTime)
DELETE FROM "AdditionalCalibrationInfo" WHERE "deviceEventRef" IN (SELECT "id" FROM "DeviceEvent" WHERE "configurationRef" = @configurationId AND "timeStamp" >= @startTime AND "timeStamp" <= @stopTime)
DELETE FROM "DeviceEvent" WHERE "configurationRef" = @configurationId AND "timeStamp" >= @startTime AND "timeStamp" <= @stopTime
DELETE FROM "Logbook" WHERE "configurationRef" = @configurationId AND "timeStamp" >= @startTime AND "timeStamp" <= @stopTime
END
GO
CREATE PROCEDURE deleteDeviceData @deviceId bigint, @startTime datetime, @stopTime datetime, @returnValue int OUTPUT AS
BEGIN
DECLARE @configurationId bigint
SET @returnValue = 0
DECLARE configurations CURSOR LOCAL FOR SELECT "id" FROM "Configuration" WHERE "deviceRef" = @deviceId
OPEN configurations
FETCH NEXT FROM configurations INTO @configurationId
WHILE @@FETCH_STATUS = 0
BEGIN
EXEC deleteConfigurationData @configurationId, @startTime, @stopTime
SET @returnValue = @returnValue + 1
FETCH NEXT FROM configurations INTO @configurationId
END
CLOSE configurations
END
