-- FDM schema for PostgreSQL, newest version (47). Written from the adapter's statements: the parameters each
-- command binds and the columns each reader reads. Identifiers are quoted and mixed-case as the adapter uses them.
CREATE TABLE "FdmSchema" ("version" integer NOT NULL, "databaseType" text, "dbid" text);
CREATE TABLE "Setting" ("key" text PRIMARY KEY, "value" text NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "PlantNode" ("id" serial PRIMARY KEY, "parentId" integer REFERENCES "PlantNode"("id") ON DELETE CASCADE,
  "name" text NOT NULL, "plantNodeType" integer NOT NULL, "deviceOrConfigurationRef" bigint NOT NULL DEFAULT 0);

CREATE TABLE "Device" ("id" bigserial PRIMARY KEY, "name" text NOT NULL, "humanReadableName" text NOT NULL DEFAULT '',
  "deviceType" smallint NOT NULL, "subType" smallint NOT NULL, "serialNumber" text NOT NULL, "versionNumber" text NOT NULL DEFAULT '',
  "onlineSetting" text NOT NULL DEFAULT '', "orderCode" text NOT NULL DEFAULT '', "orderIdent" text NOT NULL DEFAULT '',
  "programInfo" text NOT NULL DEFAULT '', "enpVersion" text NOT NULL DEFAULT '', "manufacturerId" integer NOT NULL DEFAULT 0,
  "status" integer NOT NULL DEFAULT 0, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "Configuration" ("id" bigserial PRIMARY KEY, "deviceRef" bigint NOT NULL REFERENCES "Device"("id") ON DELETE CASCADE,
  "tag" text NOT NULL, "configNumber" bigint NOT NULL, "timezone" integer NOT NULL DEFAULT 0, "flags" integer NOT NULL DEFAULT 0,
  "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL,
  "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp, "stopTimeOffset" bigint);

CREATE TABLE "AnalogChannel" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "channelNumber" integer NOT NULL, "typeFlag" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "tag" text NOT NULL,
  "unit" text NOT NULL, "processValue" text NOT NULL, "precision" smallint NOT NULL, "integration" smallint NOT NULL,
  "integrationDim" text NOT NULL, "scale" integer NOT NULL, "standardUnit" integer NOT NULL, "guiUnit" integer NOT NULL,
  "standardFormat" smallint NOT NULL, "guiFormat" smallint NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "DigitalChannel" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "channelNumber" integer NOT NULL, "typeFlag" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "tag" text NOT NULL,
  "lowStateText" text NOT NULL, "highStateText" text NOT NULL, "unit" text NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "BatchSetting" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "number" integer NOT NULL, "description" text NOT NULL, "flags" integer NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "ChannelGroup" ("id" bigserial PRIMARY KEY, "batchSettingsRef" bigint NOT NULL REFERENCES "BatchSetting"("id") ON DELETE CASCADE,
  "name" text NOT NULL, "groupNumber" integer NOT NULL);
CREATE TABLE "ChannelInGroup" ("id" bigserial PRIMARY KEY, "groupRef" bigint NOT NULL REFERENCES "ChannelGroup"("id") ON DELETE CASCADE,
  "channelNumber" integer NOT NULL, "channelType" smallint NOT NULL);
CREATE TABLE "LimitSetting" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "limitNumber" integer NOT NULL, "limitName" text NOT NULL, "limitMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "ReportType" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "analysisMode" integer NOT NULL, "analysisFlag" integer NOT NULL);

CREATE TABLE "AnalogValue" ("id" bigserial PRIMARY KEY, "analogChannelRef" bigint NOT NULL REFERENCES "AnalogChannel"("id") ON DELETE CASCADE,
  "startTime" timestamp NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" timestamp NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "valueCount" integer NOT NULL, "value" bytea NOT NULL, "crc" integer NOT NULL);
CREATE INDEX "AnalogValue_channel_time" ON "AnalogValue" ("analogChannelRef", "startTime");
CREATE TABLE "DigitalValue" ("id" bigserial PRIMARY KEY, "digitalChannelRef" bigint NOT NULL REFERENCES "DigitalChannel"("id") ON DELETE CASCADE,
  "startTime" timestamp NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" timestamp NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "valueCount" integer NOT NULL, "value" bytea NOT NULL, "crc" integer NOT NULL);
CREATE INDEX "DigitalValue_channel_time" ON "DigitalValue" ("digitalChannelRef", "startTime");

CREATE TABLE "DeviceEvent" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "timeStamp" timestamp NOT NULL, "seqNumber" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "eventCategory" smallint NOT NULL,
  "eventText" text NOT NULL, "eventFlags" smallint NOT NULL, "userId" text, "userName" text, "crc" integer NOT NULL,
  "timeStampOffset" bigint NOT NULL);
CREATE TABLE "AdditionalEventInfo" ("id" bigserial PRIMARY KEY, "deviceEventRef" bigint NOT NULL REFERENCES "DeviceEvent"("id") ON DELETE CASCADE,
  "flags" smallint NOT NULL, "channelNumber" integer NOT NULL, "startTime" timestamp NOT NULL, "duration" numeric NOT NULL,
  "highValue" integer NOT NULL, "highValueDimension" text, "amount" bigint NOT NULL, "amountDimension" text, "crc" integer NOT NULL,
  "startTimeOffset" bigint NOT NULL);
CREATE TABLE "AdditionalCalibrationInfo" ("id" bigserial PRIMARY KEY, "deviceEventRef" bigint NOT NULL REFERENCES "DeviceEvent"("id") ON DELETE CASCADE,
  "deviceTag" text NOT NULL, "serialNumber" text NOT NULL, "deviceName" text NOT NULL, "orderCode" text NOT NULL, "temperatureUnit" integer NOT NULL,
  "decimal" smallint NOT NULL, "operationHours" numeric NOT NULL, "referenceTemperature" integer NOT NULL, "measuredTemperature" integer NOT NULL,
  "deviation" integer NOT NULL, "uncertainty" integer NOT NULL, "adjustment" integer NOT NULL, "lowerAlarmLimit" integer NOT NULL,
  "upperAlarmLimit" integer NOT NULL, "lowerWarningValue" integer NOT NULL, "upperWarningValue" integer NOT NULL, "assessment" integer NOT NULL,
  "calibrationId" numeric NOT NULL, "status" integer NOT NULL, "certificateNumber" text NOT NULL, "crc" integer NOT NULL,
  "extendedOrderCode" text, "ehOrderNumber" text, "customerOrderNumber" text, "buildInCeramicReference" text);

CREATE TABLE "License" ("id" bigserial PRIMARY KEY, "machineId" text NOT NULL, "serialNumber" text NOT NULL,
  "expirationTime" timestamp NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "LicenseContainer" ("id" bigserial PRIMARY KEY, "softwareId" text NOT NULL, "hostName" text NOT NULL,
  "quantity" bigint NOT NULL, "reportingQuantity" bigint NOT NULL, "lastUpdated" timestamp NOT NULL, "licenseData" bytea,
  "crc" integer NOT NULL, "crc2" integer NOT NULL DEFAULT 0);
CREATE TABLE "LicenseUsage" ("id" bigserial PRIMARY KEY, "licenseContainerRef" bigint NOT NULL REFERENCES "LicenseContainer"("id") ON DELETE CASCADE,
  "hostName" text NOT NULL, "userName" text NOT NULL, "product" smallint NOT NULL, "lastUpdated" timestamp NOT NULL, "crc" integer NOT NULL);

CREATE FUNCTION insertAnalogValue("analogChannelRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "valueCount" integer, "blob" bytea, "checksum" integer) RETURNS void AS $$
  INSERT INTO "AnalogValue" ("analogChannelRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8);
$$ LANGUAGE sql;
CREATE FUNCTION updateAnalogValue("analogChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp, "stopTimeOffset" bigint,
  "valueCount" integer, "blob" bytea, "checksum" integer) RETURNS void AS $$
  UPDATE "AnalogValue" SET "stopTime" = $3, "stopTimeOffset" = $4, "valueCount" = $5, "value" = $6, "crc" = $7
  WHERE "analogChannelRef" = $1 AND "startTime" = $2;
$$ LANGUAGE sql;
CREATE FUNCTION insertDigitalValue("digitalChannelRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "valueCount" integer, "blob" bytea, "checksum" integer) RETURNS void AS $$
  INSERT INTO "DigitalValue" ("digitalChannelRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "valueCount", "value", "crc")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8);
$$ LANGUAGE sql;
CREATE FUNCTION updateDigitalValue("digitalChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp, "stopTimeOffset" bigint,
  "valueCount" integer, "blob" bytea, "checksum" integer) RETURNS void AS $$
  UPDATE "DigitalValue" SET "stopTime" = $3, "stopTimeOffset" = $4, "valueCount" = $5, "value" = $6, "crc" = $7
  WHERE "digitalChannelRef" = $1 AND "startTime" = $2;
$$ LANGUAGE sql;

-- analyses (one row per report period and kind of a configuration) and the channel reports
CREATE TABLE "Analysis" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "startTime" timestamp NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" timestamp NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "kind" integer NOT NULL, "flags" smallint NOT NULL, "duration" bigint NOT NULL);
CREATE INDEX "Analysis_configuration_time" ON "Analysis" ("configurationRef", "stopTime");
CREATE TABLE "AnalogChannelReport" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "analogChannelRef" bigint NOT NULL REFERENCES "AnalogChannel"("id") ON DELETE CASCADE,
  "minValue" integer NOT NULL, "minTimestamp" timestamp NOT NULL, "minTimestampOffset" bigint NOT NULL,
  "maxValue" integer NOT NULL, "maxTimestamp" timestamp NOT NULL, "maxTimestampOffset" bigint NOT NULL, "averageValue" integer NOT NULL,
  "valueState" smallint NOT NULL, "valueLimit" smallint NOT NULL, "valueMode" smallint NOT NULL, "counterValue" bigint NOT NULL,
  "totalCounterValue" bigint NOT NULL, "precision" smallint NOT NULL, "counterState" smallint NOT NULL, "counterLimit" smallint NOT NULL,
  "counterMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "AnalogChannelReportBatch" ("analogChannelReportsRef" bigint PRIMARY KEY REFERENCES "AnalogChannelReport"("id") ON DELETE CASCADE,
  "name" text NOT NULL, "batchNumber" bigint NOT NULL, "batchState" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "DigitalChannelReport" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "digitalChannelRef" bigint NOT NULL REFERENCES "DigitalChannel"("id") ON DELETE CASCADE,
  "counterValue" bigint NOT NULL, "totalCounterValue" bigint NOT NULL, "precision" smallint NOT NULL, "counterState" smallint NOT NULL,
  "counterLimit" smallint NOT NULL, "counterMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);

-- the analysis of a report period, created when it is new
CREATE FUNCTION fdmAnalysisId("configurationRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "analysisKind" integer, "durationParam" bigint, "flagsParam" smallint) RETURNS bigint AS $$
#variable_conflict use_variable
DECLARE
  result bigint;
BEGIN
  SELECT a."id" INTO result FROM "Analysis" a WHERE a."configurationRef" = $1 AND a."startTime" = $2 AND a."stopTime" = $4
    AND a."kind" = $6 AND a."duration" = $7 AND a."flags" = $8;
  IF result IS NULL THEN
    INSERT INTO "Analysis" ("configurationRef", "startTime", "startTimeOffset", "stopTime", "stopTimeOffset", "kind", "flags", "duration")
    VALUES ($1, $2, $3, $4, $5, $6, $8, $7) RETURNING "id" INTO result;
  END IF;
  RETURN result;
END;
$$ LANGUAGE plpgsql;
CREATE FUNCTION insertAnalogChannelReports3("configurationRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "analysisKind" integer, "analogChannelRef" bigint, "minValue" integer, "minTimestamp" timestamp,
  "minTimestampOffset" bigint, "maxValue" integer, "maxTimestamp" timestamp, "maxTimestampOffset" bigint, "averageValue" integer,
  "valueState" smallint, "valueLimit" smallint, "valueMode" smallint, "counterValue" bigint, "totalCounterValue" bigint,
  "precisin" smallint, "counterState" smallint, "counterLimit" smallint, "counterMode" smallint, "dataIntegrity" smallint,
  "checksum" integer, "durationParam" bigint, "flagsParam" smallint, OUT "analysisRef" bigint, OUT "analogChannelReportRef" bigint) AS $$
#variable_conflict use_variable
BEGIN
  "analysisRef" := fdmAnalysisId($1, $2, $3, $4, $5, $6, $26, $27);
  SELECT r."id" INTO "analogChannelReportRef" FROM "AnalogChannelReport" r WHERE r."analysisRef" = "analysisRef" AND r."analogChannelRef" = $7;
  IF "analogChannelReportRef" IS NULL THEN
    INSERT INTO "AnalogChannelReport" ("analysisRef", "analogChannelRef", "minValue", "minTimestamp", "minTimestampOffset", "maxValue",
      "maxTimestamp", "maxTimestampOffset", "averageValue", "valueState", "valueLimit", "valueMode", "counterValue", "totalCounterValue",
      "precision", "counterState", "counterLimit", "counterMode", "dataIntegrity", "crc")
    VALUES ("analysisRef", $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22, $23, $24, $25)
    RETURNING "id" INTO "analogChannelReportRef";
  END IF;
END;
$$ LANGUAGE plpgsql;
CREATE FUNCTION insertAnalogChannelReportBatch("analogChannelReportsRef" bigint, "batchName" varchar, "batchNumber" bigint,
  "batchState" smallint, "dataIntegrity" smallint, "checksum" integer) RETURNS void AS $$
  INSERT INTO "AnalogChannelReportBatch" ("analogChannelReportsRef", "name", "batchNumber", "batchState", "dataIntegrity", "crc")
  VALUES ($1, $2, $3, $4, $5, $6) ON CONFLICT ("analogChannelReportsRef") DO NOTHING;
$$ LANGUAGE sql;
CREATE FUNCTION insertDigitalChannelReports3("configurationRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "analysisKind" integer, "digitalChannelRef" bigint, "counterValue" bigint, "totalCounterValue" bigint,
  "precisin" smallint, "counterState" smallint, "counterLimit" smallint, "counterMode" smallint, "dataIntegrity" smallint,
  "checksum" integer, "durationParam" bigint, "flagsParam" smallint, OUT "analysisRef" bigint) AS $$
#variable_conflict use_variable
BEGIN
  "analysisRef" := fdmAnalysisId($1, $2, $3, $4, $5, $6, $16, $17);
  IF NOT EXISTS (SELECT 1 FROM "DigitalChannelReport" r WHERE r."analysisRef" = "analysisRef" AND r."digitalChannelRef" = $7) THEN
    INSERT INTO "DigitalChannelReport" ("analysisRef", "digitalChannelRef", "counterValue", "totalCounterValue", "precision",
      "counterState", "counterLimit", "counterMode", "dataIntegrity", "crc")
    VALUES ("analysisRef", $7, $8, $9, $10, $11, $12, $13, $14, $15);
  END IF;
END;
$$ LANGUAGE plpgsql;

-- users, passwords, user administration and the audit trail
CREATE TABLE "User" ("id" bigserial PRIMARY KEY, "userId" text NOT NULL, "name" text NOT NULL, "role" smallint NOT NULL,
  "password" text, "changePassword" smallint NOT NULL, "failedLogins" smallint NOT NULL, "loginTimestamp" timestamp NOT NULL,
  "passwordTimestamp" timestamp NOT NULL, "enabled" smallint NOT NULL);
CREATE TABLE "UserPassword" ("id" bigserial PRIMARY KEY, "userRef" bigint NOT NULL REFERENCES "User"("id") ON DELETE CASCADE,
  "passwordTimestamp" timestamp NOT NULL, "password" text NOT NULL);
CREATE TABLE "UserAdminSettings" ("id" integer PRIMARY KEY, "enabled" smallint NOT NULL, "fdaEnabled" smallint NOT NULL,
  "maxRetries" smallint NOT NULL, "expiration" smallint NOT NULL, "maxDifferentPasswords" smallint NOT NULL,
  "minimumLength" smallint NOT NULL, "requiresNumbers" smallint NOT NULL, "requiresSpecialCharacters" smallint NOT NULL,
  "requiresUpperLowerCase" smallint NOT NULL, "authMode" smallint NOT NULL, "crc" integer NOT NULL);
INSERT INTO "UserAdminSettings" VALUES (1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);
CREATE TABLE "FdmEvent" ("id" bigserial PRIMARY KEY, "timestamp" timestamp NOT NULL, "eventCategory" smallint NOT NULL,
  "eventId" smallint NOT NULL, "eventText" text NOT NULL, "userId" text NOT NULL, "userName" text NOT NULL,
  "eventFlags" smallint NOT NULL, "deviceOrConfigurationRef" bigint, "crc" integer NOT NULL);

CREATE FUNCTION insertUser("userId" varchar, "realName" varchar, "userRole" smallint, "userPassword" varchar, "changePassword" smallint,
  "failedLogins" smallint, "loginTimestamp" timestamp, "passwordTimestamp" timestamp, "passwordEnabled" smallint) RETURNS bigint AS $$
  INSERT INTO "User" ("userId", "name", "role", "password", "changePassword", "failedLogins", "loginTimestamp", "passwordTimestamp", "enabled")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9) RETURNING "id";
$$ LANGUAGE sql;
CREATE FUNCTION updateUser("userId" varchar, "realName" varchar, "userRole" smallint, "userPassword" varchar, "changePassword" smallint,
  "failedLogins" smallint, "loginTimestamp" timestamp, "passwordTimestamp" timestamp, "passwordEnabled" smallint, "databaseId" bigint) RETURNS void AS $$
  UPDATE "User" SET "userId" = $1, "name" = $2, "role" = $3, "password" = $4, "changePassword" = $5,
    "failedLogins" = $6, "loginTimestamp" = $7, "passwordTimestamp" = $8, "enabled" = $9 WHERE "id" = $10;
$$ LANGUAGE sql;
CREATE FUNCTION deleteUser("databaseId" bigint) RETURNS void AS $$
  DELETE FROM "User" WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION selectAllUsers() RETURNS SETOF "User" AS $$
  SELECT * FROM "User" ORDER BY "id";
$$ LANGUAGE sql;
CREATE FUNCTION selectUserByUserId("userId" varchar) RETURNS SETOF "User" AS $$
  SELECT * FROM "User" u WHERE u."userId" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION selectUserByDatabaseId("databaseId" bigint) RETURNS SETOF "User" AS $$
  SELECT * FROM "User" WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION selectOldPasswords("userRef" bigint) RETURNS TABLE ("password" text) AS $$
  SELECT p."password" FROM "UserPassword" p WHERE p."userRef" = $1 ORDER BY p."passwordTimestamp" DESC, p."id" DESC;
$$ LANGUAGE sql;
CREATE FUNCTION insertUserPassword("userRef" bigint, "passwordTimestamp" timestamp, "userPassword" varchar) RETURNS bigint AS $$
  INSERT INTO "UserPassword" ("userRef", "passwordTimestamp", "password") VALUES ($1, $2, $3) RETURNING "id";
$$ LANGUAGE sql;
CREATE FUNCTION updateUserPassword("userPassword" varchar, "databaseId" bigint, "passwordTimestamp" timestamp) RETURNS void AS $$
  UPDATE "User" SET "password" = $1, "passwordTimestamp" = $3 WHERE "id" = $2;
$$ LANGUAGE sql;
CREATE FUNCTION selectUserAdminSettings() RETURNS SETOF "UserAdminSettings" AS $$
  SELECT * FROM "UserAdminSettings" ORDER BY "id" LIMIT 1;
$$ LANGUAGE sql;
CREATE FUNCTION updateUserAdminSettings("maxRetries" smallint, "passwordExpiration" smallint, "minimumLength" smallint,
  "requiresNumbers" smallint, "requiresUpperLowerCase" smallint, "requiresSpecialCharacters" smallint, "maxDifferentPasswords" smallint,
  "passwordEnabled" smallint, "fdaEnabled" smallint, "authMode" smallint, "checksum" integer, "databaseId" integer) RETURNS void AS $$
  UPDATE "UserAdminSettings" SET "maxRetries" = $1, "expiration" = $2, "minimumLength" = $3, "requiresNumbers" = $4,
    "requiresUpperLowerCase" = $5, "requiresSpecialCharacters" = $6, "maxDifferentPasswords" = $7, "enabled" = $8,
    "fdaEnabled" = $9, "authMode" = $10, "crc" = $11;
$$ LANGUAGE sql;
CREATE FUNCTION insertFdmEvent("timestmp" timestamp, "eventCategory" smallint, "eventId" smallint, "eventText" varchar,
  "userId" varchar, "userName" varchar, "eventFlags" smallint, "deviceOrConfigurationRef" bigint, "checksum" integer) RETURNS void AS $$
  INSERT INTO "FdmEvent" ("timestamp", "eventCategory", "eventId", "eventText", "userId", "userName", "eventFlags", "deviceOrConfigurationRef", "crc")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9);
$$ LANGUAGE sql;
CREATE FUNCTION selectFdmEvents() RETURNS SETOF "FdmEvent" AS $$
  SELECT * FROM "FdmEvent" ORDER BY "timestamp", "id";
$$ LANGUAGE sql;

-- automatic jobs (the columns of the [AutomaticQuery] statements of the 015 entities)
CREATE TABLE "AutomaticBinaryExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "fileName" text, "dirName" text, "uncFilePath" text, "timeSpan" text, "timeSpanType" smallint, "device" bigint);
CREATE TABLE "AutomaticCertificationExportHistory" ("id" bigserial PRIMARY KEY, "deviceId" bigint, "lastExportedCalibId" bigint);
CREATE TABLE "AutomaticCertificationExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "device" bigint, "format" smallint, "fileName" text, "filePath" text, "uncFilePath" text, "fileHandling" smallint, "isCreateFolder" boolean, "isAddTimestamp" boolean);
CREATE TABLE "AutomaticDataServerSettings" ("id" bigserial PRIMARY KEY, "port" integer, "hostname" text, "activ" boolean);
CREATE TABLE "AutomaticDeleteValuesJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "timeSlot" text, "timeSpanType" smallint, "device" bigint);
CREATE TABLE "AutomaticDeviceDataHistory" ("id" bigserial PRIMARY KEY, "hascurrentids" boolean, "lastanalogmeasurementid" bigint, "firstanalogmeasurementid" bigint, "lastdigitalmeasurementid" bigint, "firstdigitalmeasurementid" bigint, "lastreportid" bigint, "firstreportid" bigint, "lasteventid" bigint, "firsteventid" bigint, "deviceid" bigint, "configurationid" bigint, "firetime" bigint, "errorcode" bigint);
CREATE TABLE "AutomaticExcelExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "layoutSettings" text, "timeSpan" text, "timeSpanType" smallint, "fileName" text, "filePath" text, "uncFilePath" text, "fileFormat" smallint, "maxFileSize" smallint, "exportTypes" smallint, "fileHandling" smallint, "template" bigint);
CREATE TABLE "AutomaticExecutedBatchJob" ("id" bigserial PRIMARY KEY, "batchid" bigint, "batchsettingsid" bigint, "jobid" bigint);
CREATE TABLE "AutomaticExecutedJobs" ("id" bigserial PRIMARY KEY, "jobid" bigint, "jobtype" bigint, "first" bigint, "last" bigint, "next" bigint, "deviceortemplate" text, "datahistory" text, "isfindlastmissedactiv" boolean, "repeatcount" integer, "isactiv" boolean, "isrunning" boolean, "isdirty" boolean, "deviceortemplateid" bigint, "infokey" integer, "hassucceeded" boolean, "hostname" text);
CREATE TABLE "AutomaticHostState" ("id" bigserial PRIMARY KEY, "name" text, "readValuesJobActiv" boolean, "printTemplateJobActiv" boolean, "excelExportJobActiv" boolean, "pdfExportJobActiv" boolean, "binaryExportJobActiv" boolean, "timeSynchronizeJobActiv" boolean, "deleteValuesJobActiv" boolean, "isServiceActiv" boolean, "isWebExportActiv" boolean, "isCertExportActiv" boolean, "isMultiTemplatePdfExportActiv" boolean);
CREATE TABLE "AutomaticJobTrigger" ("id" bigserial PRIMARY KEY, "eventPeriod" smallint, "interval" smallint, "month" smallint, "day" smallint, "hour" smallint, "min" smallint, "sec" smallint);
CREATE TABLE "AutomaticMultiTemplatePdfExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "layoutSettings" text, "timeSpan" text, "timeSpanType" smallint, "fileName" text, "filePath" text, "uncFilePath" text, "fileHandling" smallint, "exportEvents" boolean, "exportValues" boolean, "exportChart" boolean, "batchnaming" integer, "trigger" bigint);
CREATE TABLE "AutomaticPdfExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "layoutSettings" text, "timeSpan" text, "timeSpanType" smallint, "fileName" text, "filePath" text, "uncFilePath" text, "fileHandling" smallint, "exportEvents" boolean, "exportValues" boolean, "exportChart" boolean, "template" bigint, "batchnaming" integer, "trigger" bigint);
CREATE TABLE "AutomaticPrintJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "timeSpan" text, "timeSpanType" smallint, "fileName" text, "filePath" text, "printerName" text, "trigger" bigint, "layoutSettings" text, "template" bigint);
CREATE TABLE "AutomaticReadJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "device" bigint, "additionalextern" boolean);
CREATE TABLE "AutomaticSettings" ("id" bigserial PRIMARY KEY, "userName" text, "password" text);
CREATE TABLE "AutomaticTimeSynchronizeJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "tolerance" bigint, "device" bigint, "trigger" bigint);
CREATE TABLE "AutomaticWebExportJob" ("id" bigserial PRIMARY KEY, "name" text, "host" text, "activ" boolean, "trigger" bigint, "url" text, "certpath" text, "password" text, "userName" text, "timeout" integer, "template" bigint);

INSERT INTO "PlantNode" ("parentId", "name", "plantNodeType", "deviceOrConfigurationRef") VALUES (NULL, 'Root', 0, 0);
INSERT INTO "FdmSchema" ("version") VALUES (47);
