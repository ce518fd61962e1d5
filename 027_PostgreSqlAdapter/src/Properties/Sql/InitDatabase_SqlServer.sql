-- FDM schema for PostgreSQL, newest version (47). Written from the adapter's statements: the parameters each
-- command binds and the columns each reader reads. Identifiers are quoted and mixed-case as the adapter uses them.
CREATE TABLE "FdmSchema" ("version" integer NOT NULL, "databaseType" text, "dbid" text);
CREATE TABLE "Setting" ("key" text PRIMARY KEY, "value" text NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "PlantNode" ("id" serial PRIMARY KEY, "parentRef" integer REFERENCES "PlantNode"("id") ON DELETE CASCADE,
  "name" text NOT NULL, "plantNodeType" integer NOT NULL, "deviceOrConfigurationRef" bigint NOT NULL DEFAULT 0);

CREATE TABLE "Device" ("id" bigserial PRIMARY KEY, "name" text NOT NULL, "humanReadableName" text NOT NULL DEFAULT '',
  "deviceType" smallint NOT NULL, "subType" smallint NOT NULL, "serialNumber" text NOT NULL, "versionNumber" text NOT NULL DEFAULT '',
  "onlineSetting" text NOT NULL DEFAULT '', "orderCode" text NOT NULL DEFAULT '', "orderIdent" text NOT NULL DEFAULT '',
  "programInfo" text NOT NULL DEFAULT '', "enpVersion" text NOT NULL DEFAULT '', "manufacturerId" integer NOT NULL DEFAULT 0,
  "status" integer NOT NULL DEFAULT 0, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);

CREATE TABLE "Configuration" ("id" bigserial PRIMARY KEY, "deviceRef" bigint NOT NULL REFERENCES "Device"("id") ON DELETE CASCADE,
  "tag" text NOT NULL, "configNumber" bigint NOT NULL, "timezone" integer NOT NULL DEFAULT 0, "flags" integer NOT NULL DEFAULT 0,
  "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL,
  "eventStartTime" timestamp, "eventStopTime" timestamp, "dataStartTime" timestamp, "dataStopTime" timestamp);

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
INSERT INTO "UserAdminSettings" VALUES (1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0);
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

-- alarm, external water and waste water reports, batches
CREATE TABLE "AlarmReport" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "limitSettingsRef" bigint NOT NULL REFERENCES "LimitSetting"("id") ON DELETE CASCADE, "limitFailureCount" bigint NOT NULL,
  "limitFailureDuration" bigint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "ExternalWaterReport" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "channelRef" bigint NOT NULL, "channelType" smallint NOT NULL, "amount" bigint NOT NULL, "state" smallint NOT NULL,
  "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "WasteWaterReport" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "channelRef" bigint NOT NULL, "channelType" smallint NOT NULL, "minValue" bigint NOT NULL, "minTimestamp" timestamp NOT NULL,
  "minTimestampOffset" bigint NOT NULL, "maxValue" bigint NOT NULL, "maxTimestamp" timestamp NOT NULL, "maxTimestampOffset" bigint NOT NULL,
  "state" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "Batch" ("id" bigserial PRIMARY KEY, "analysisRef" bigint NOT NULL REFERENCES "Analysis"("id") ON DELETE CASCADE,
  "batchSettingsRef" bigint NOT NULL REFERENCES "BatchSetting"("id") ON DELETE CASCADE, "description" text NOT NULL, "name" text NOT NULL,
  "batchNumber" text NOT NULL, "statusFlag" smallint NOT NULL, "startUserId" text NOT NULL, "startUserName" text NOT NULL,
  "stopUserId" text NOT NULL, "stopUserName" text NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE FUNCTION insertAlarmReport3("configurationRef" bigint, "startTime" timestamp, "startTimeOffset" bigint, "stopTime" timestamp,
  "stopTimeOffset" bigint, "analysisKind" integer, "limitSettingsRef" bigint, "limitFailureCount" bigint, "limitFailureDuration" bigint,
  "dataIntegrity" smallint, "checksum" integer, "durationParam" bigint, "flagsParam" smallint, OUT "analysisRef" bigint) AS $$
#variable_conflict use_variable
BEGIN
  "analysisRef" := fdmAnalysisId($1, $2, $3, $4, $5, $6, $12, $13);
  IF NOT EXISTS (SELECT 1 FROM "AlarmReport" r WHERE r."analysisRef" = "analysisRef" AND r."limitSettingsRef" = $7) THEN
    INSERT INTO "AlarmReport" ("analysisRef", "limitSettingsRef", "limitFailureCount", "limitFailureDuration", "dataIntegrity", "crc")
    VALUES ("analysisRef", $7, $8, $9, $10, $11);
  END IF;
END;
$$ LANGUAGE plpgsql;

-- device logbooks (sampler and analyzer logbooks) and calibration results
CREATE TABLE "Logbook" ("id" bigserial PRIMARY KEY, "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE,
  "logbookType" smallint NOT NULL, "timeStamp" timestamp NOT NULL, "flags" smallint NOT NULL, "category" smallint NOT NULL,
  "number" integer NOT NULL, "userId" integer NOT NULL, "userName" text, "logbookData" bytea NOT NULL, "dataIntegrity" smallint NOT NULL,
  "crc" integer NOT NULL);
CREATE TABLE "CalibrationEvent" ("id" bigserial PRIMARY KEY, "logbookRef" bigint NOT NULL REFERENCES "Logbook"("id") ON DELETE CASCADE,
  "number" smallint NOT NULL, "description" text NOT NULL, "result" integer NOT NULL, "resultUnit" smallint NOT NULL, "guiUnit" smallint NOT NULL,
  "guiPrecision" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "CalibrationData" ("id" bigserial PRIMARY KEY, "logbookRef" bigint NOT NULL REFERENCES "Logbook"("id") ON DELETE CASCADE,
  "number" smallint NOT NULL, "resultType" smallint NOT NULL, "calibrationData" bytea NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE TABLE "CalibrationReference" ("id" bigserial PRIMARY KEY, "logbookRef" bigint NOT NULL REFERENCES "Logbook"("id") ON DELETE CASCADE,
  "number" smallint NOT NULL, "validity" smallint NOT NULL, "nominalValue" integer NOT NULL, "nominalUnit" smallint NOT NULL,
  "nominalGuiUnit" smallint NOT NULL, "nominalGuiPrecision" smallint NOT NULL, "rawValue" integer NOT NULL, "rawUnit" smallint NOT NULL,
  "rawGuiUnit" smallint NOT NULL, "rawGuiPrecision" smallint NOT NULL, "instantaneousValue" integer NOT NULL, "instantaneousUnit" smallint NOT NULL,
  "instantaneousGuiUnit" smallint NOT NULL, "instantaneousGuiPrecision" smallint NOT NULL, "temperature" integer NOT NULL,
  "temperatureUnit" smallint NOT NULL, "temperatureGuiUnit" smallint NOT NULL, "temperatureGuiPrecision" smallint NOT NULL,
  "setupTime" integer NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" integer NOT NULL);
CREATE FUNCTION insertLogbook("configurationRef" bigint, "logbookType" smallint, "logbookTimeStamp" timestamp, "logbookFlags" smallint,
  "logbookCategory" smallint, "logbookNumber" integer, "userId" integer, "logbookUserName" varchar, "logbookData" bytea,
  "dataIntegrity" smallint, "checksum" integer) RETURNS bigint AS $$
#variable_conflict use_variable
DECLARE
  result bigint;
BEGIN
  SELECT l."id" INTO result FROM "Logbook" l WHERE l."configurationRef" = $1 AND l."logbookType" = $2 AND l."timeStamp" = $3 AND l."number" = $6;
  IF result IS NULL THEN
    INSERT INTO "Logbook" ("configurationRef", "logbookType", "timeStamp", "flags", "category", "number", "userId", "userName", "logbookData", "dataIntegrity", "crc")
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11) RETURNING "id" INTO result;
  END IF;
  RETURN result;
END;
$$ LANGUAGE plpgsql;
CREATE FUNCTION selectLogbook("configurationRef" bigint, "startTime" timestamp, "stopTime" timestamp) RETURNS SETOF "Logbook" AS $$
  SELECT * FROM "Logbook" l WHERE l."configurationRef" = $1 AND l."timeStamp" >= $2 AND l."timeStamp" <= $3 ORDER BY l."timeStamp", l."id";
$$ LANGUAGE sql;
CREATE FUNCTION insertCalibrationEvent("logbookRef" bigint, "eventNumber" smallint, "eventDescription" varchar, "eventResult" integer,
  "resultUnit" smallint, "guiUnit" smallint, "guiPrecision" smallint, "dataIntegrity" smallint, "checksum" integer) RETURNS void AS $$
  INSERT INTO "CalibrationEvent" ("logbookRef", "number", "description", "result", "resultUnit", "guiUnit", "guiPrecision", "dataIntegrity", "crc")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9);
$$ LANGUAGE sql;
CREATE FUNCTION selectCalibrationEvent("logbookRef" bigint) RETURNS SETOF "CalibrationEvent" AS $$
  SELECT * FROM "CalibrationEvent" e WHERE e."logbookRef" = $1 ORDER BY e."number";
$$ LANGUAGE sql;
CREATE FUNCTION insertCalibrationData("logbookRef" bigint, "calibrationNumber" smallint, "resultType" smallint, "calibrationData" bytea,
  "dataIntegrity" smallint, "checksum" integer) RETURNS void AS $$
  INSERT INTO "CalibrationData" ("logbookRef", "number", "resultType", "calibrationData", "dataIntegrity", "crc") VALUES ($1, $2, $3, $4, $5, $6);
$$ LANGUAGE sql;
CREATE FUNCTION selectCalibrationData("logbookRef" bigint) RETURNS SETOF "CalibrationData" AS $$
  SELECT * FROM "CalibrationData" d WHERE d."logbookRef" = $1 ORDER BY d."resultType", d."number";
$$ LANGUAGE sql;
CREATE FUNCTION insertCalibrationReference("logbookRef" bigint, "calibrationNumber" smallint, "calibrationValidity" smallint,
  "nominalValue" integer, "nominalUnit" smallint, "nominalGuiUnit" smallint, "nominalGuiPrecision" smallint, "rawValue" integer,
  "rawUnit" smallint, "rawGuiUnit" smallint, "rawGuiPrecision" smallint, "instantaneousValue" integer, "instantaneousUnit" smallint,
  "instantaneousGuiUnit" smallint, "instantaneousGuiPrecision" smallint, "temperature" integer, "temperatureUnit" smallint,
  "temperatureGuiUnit" smallint, "temperatureGuiPrecision" smallint, "setupTime" integer, "dataIntegrity" smallint, "checksum" integer) RETURNS void AS $$
  INSERT INTO "CalibrationReference" ("logbookRef", "number", "validity", "nominalValue", "nominalUnit", "nominalGuiUnit", "nominalGuiPrecision",
    "rawValue", "rawUnit", "rawGuiUnit", "rawGuiPrecision", "instantaneousValue", "instantaneousUnit", "instantaneousGuiUnit",
    "instantaneousGuiPrecision", "temperature", "temperatureUnit", "temperatureGuiUnit", "temperatureGuiPrecision", "setupTime", "dataIntegrity", "crc")
  VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11, $12, $13, $14, $15, $16, $17, $18, $19, $20, $21, $22);
$$ LANGUAGE sql;
CREATE FUNCTION selectCalibrationReference("logbookRef" bigint) RETURNS SETOF "CalibrationReference" AS $$
  SELECT * FROM "CalibrationReference" r WHERE r."logbookRef" = $1 ORDER BY r."number";
$$ LANGUAGE sql;

-- time ranges of the data of a configuration
CREATE FUNCTION fdmValueRange(configurationId bigint, OUT earliest timestamp, OUT latest timestamp) AS $$
  SELECT min(v."startTime"), max(v."stopTime") FROM (
    SELECT a."startTime", a."stopTime" FROM "AnalogValue" a JOIN "AnalogChannel" c ON c."id" = a."analogChannelRef" WHERE c."configurationRef" = $1
    UNION ALL
    SELECT d."startTime", d."stopTime" FROM "DigitalValue" d JOIN "DigitalChannel" c ON c."id" = d."digitalChannelRef" WHERE c."configurationRef" = $1) v;
$$ LANGUAGE sql;
CREATE FUNCTION fdmEventRange(configurationId bigint, OUT earliest timestamp, OUT latest timestamp) AS $$
  SELECT min(e."timeStamp"), max(e."timeStamp") FROM "DeviceEvent" e WHERE e."configurationRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION fdmAnalysisRange(configurationId bigint, OUT earliest timestamp, OUT latest timestamp) AS $$
  SELECT min(a."startTime"), max(a."stopTime") FROM "Analysis" a WHERE a."configurationRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION fdmLogbookRange(configurationId bigint, OUT earliest timestamp, OUT latest timestamp) AS $$
  SELECT min(l."timeStamp"), max(l."timeStamp") FROM "Logbook" l WHERE l."configurationRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION getChannelDataRange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmValueRange($1) r;
$$ LANGUAGE sql;
-- whether a channel has stored values (IsDataAvailable of a channel)
CREATE FUNCTION checkAnalogChannelData("databaseIdRef" bigint) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "AnalogValue" v WHERE v."analogChannelRef" = $1);
$$ LANGUAGE sql;
CREATE FUNCTION checkDigitalChannelData("databaseIdRef" bigint) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "DigitalValue" v WHERE v."digitalChannelRef" = $1);
$$ LANGUAGE sql;
CREATE FUNCTION getconfigurationdatarange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmValueRange($1) r;
$$ LANGUAGE sql;
CREATE FUNCTION getEventsRange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmEventRange($1) r;
$$ LANGUAGE sql;
CREATE FUNCTION getconfigurationeventrange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmEventRange($1) r;
$$ LANGUAGE sql;
CREATE FUNCTION getAnalysisDataRange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmAnalysisRange($1) r;
$$ LANGUAGE sql;
CREATE FUNCTION getLogbookDataRange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(r.earliest, $2), coalesce(r.latest, $3) FROM fdmLogbookRange($1) r;
$$ LANGUAGE sql;
CREATE FUNCTION getConfigurationRange("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(least(v.earliest, e.earliest, a.earliest), $2), coalesce(greatest(v.latest, e.latest, a.latest), $3)
  FROM fdmValueRange($1) v, fdmEventRange($1) e, fdmAnalysisRange($1) a;
$$ LANGUAGE sql;
CREATE FUNCTION getConfigurationRange2("configurationId" bigint, INOUT "earliestTimestamp" timestamp, INOUT "latestTimestamp" timestamp) AS $$
  SELECT coalesce(least(v.earliest, e.earliest, a.earliest, l.earliest), $2), coalesce(greatest(v.latest, e.latest, a.latest, l.latest), $3)
  FROM fdmValueRange($1) v, fdmEventRange($1) e, fdmAnalysisRange($1) a, fdmLogbookRange($1) l;
$$ LANGUAGE sql;
CREATE FUNCTION updateconfigurationrange("configurationId" bigint, INOUT "event_earliestTimestamp" timestamp, INOUT "event_latestTimestamp" timestamp,
  INOUT "data_earliestTimestamp" timestamp, INOUT "data_latestTimestamp" timestamp) AS $$
  WITH u AS (UPDATE "Configuration" c SET "eventStartTime" = e.earliest, "eventStopTime" = e.latest,
    "dataStartTime" = least(v.earliest, a.earliest), "dataStopTime" = greatest(v.latest, a.latest)
  FROM fdmEventRange($1) e, fdmValueRange($1) v, fdmAnalysisRange($1) a WHERE c."id" = $1
  RETURNING c."eventStartTime" es, c."eventStopTime" ee, c."dataStartTime" ds, c."dataStopTime" de)
  SELECT coalesce(u.es, $2), coalesce(u.ee, $3), coalesce(u.ds, $4), coalesce(u.de, $5) FROM (SELECT 1) one LEFT JOIN u ON true;
$$ LANGUAGE sql;
CREATE FUNCTION isChannelDataAvailable("configurationId" bigint, "earliestTimestamp" timestamp, "latestTimestamp" timestamp) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "AnalogValue" a JOIN "AnalogChannel" c ON c."id" = a."analogChannelRef"
                 WHERE c."configurationRef" = $1 AND a."stopTime" >= $2 AND a."startTime" <= $3)
      OR EXISTS (SELECT 1 FROM "DigitalValue" d JOIN "DigitalChannel" c ON c."id" = d."digitalChannelRef"
                 WHERE c."configurationRef" = $1 AND d."stopTime" >= $2 AND d."startTime" <= $3);
$$ LANGUAGE sql;
CREATE FUNCTION isAnalysisDataAvailable("configurationId" bigint, "earliestTimestamp" timestamp, "latestTimestamp" timestamp) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "Analysis" a WHERE a."configurationRef" = $1 AND a."stopTime" >= $2 AND a."startTime" <= $3);
$$ LANGUAGE sql;
CREATE FUNCTION isLogbookDataAvailable("configurationId" bigint, "earliestTimestamp" timestamp, "latestTimestamp" timestamp) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "Logbook" l WHERE l."configurationRef" = $1 AND l."timeStamp" >= $2 AND l."timeStamp" <= $3);
$$ LANGUAGE sql;
CREATE FUNCTION getConfigurationEventSize("configruationId" bigint) RETURNS bigint AS $$
  SELECT count(*) FROM "DeviceEvent" e WHERE e."configurationRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION getConfigurationLogbookSize("configruationId" bigint) RETURNS bigint AS $$
  SELECT count(*) FROM "Logbook" l WHERE l."configurationRef" = $1;
$$ LANGUAGE sql;

-- measurement blobs and their extent
CREATE FUNCTION selectAnalogValue("analogChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp) RETURNS SETOF "AnalogValue" AS $$
  SELECT * FROM "AnalogValue" v WHERE v."analogChannelRef" = $1 AND v."stopTime" >= $2 AND v."startTime" <= $3 ORDER BY v."startTime";
$$ LANGUAGE sql;
CREATE FUNCTION selectDigitalValue("digitalChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp) RETURNS SETOF "DigitalValue" AS $$
  SELECT * FROM "DigitalValue" v WHERE v."digitalChannelRef" = $1 AND v."stopTime" >= $2 AND v."startTime" <= $3 ORDER BY v."startTime";
$$ LANGUAGE sql;
CREATE FUNCTION updateAnalogValue2("startTime" timestamp, "starTimeOffset" bigint, "stopTime" timestamp, "stopTimeOffset" bigint,
  "valueCount" integer, "blob" bytea, "checksum" integer, "analogChannelRef" bigint, "originalStartTime" timestamp) RETURNS void AS $$
  UPDATE "AnalogValue" SET "startTime" = $1, "startTimeOffset" = $2, "stopTime" = $3, "stopTimeOffset" = $4, "valueCount" = $5, "value" = $6, "crc" = $7
  WHERE "analogChannelRef" = $8 AND "startTime" = $9;
$$ LANGUAGE sql;
CREATE FUNCTION updateDigitalValue2("startTime" timestamp, "starTimeOffset" bigint, "stopTime" timestamp, "stopTimeOffset" bigint,
  "valueCount" integer, "blob" bytea, "checksum" integer, "digitalChannelRef" bigint, "originalStartTime" timestamp) RETURNS void AS $$
  UPDATE "DigitalValue" SET "startTime" = $1, "startTimeOffset" = $2, "stopTime" = $3, "stopTimeOffset" = $4, "valueCount" = $5, "value" = $6, "crc" = $7
  WHERE "digitalChannelRef" = $8 AND "startTime" = $9;
$$ LANGUAGE sql;
CREATE FUNCTION fdmMinMaxCount(kind integer, channelRef bigint, configurationRef bigint, startTime timestamp, stopTime timestamp,
  analysisType integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT min(x.t0), max(x.t1), coalesce(sum(x.n), 0)::bigint FROM (
    SELECT v."startTime" AS t0, v."stopTime" AS t1, v."valueCount"::bigint AS n FROM "AnalogValue" v
      WHERE kind = 0 AND v."analogChannelRef" = channelRef AND v."stopTime" >= startTime AND v."startTime" <= stopTime
    UNION ALL
    SELECT v."startTime", v."stopTime", v."valueCount" FROM "DigitalValue" v
      WHERE kind = 1 AND v."digitalChannelRef" = channelRef AND v."stopTime" >= startTime AND v."startTime" <= stopTime
    UNION ALL
    SELECT a."startTime", a."stopTime", 1 FROM "AnalogChannelReport" r JOIN "Analysis" a ON a."id" = r."analysisRef"
      WHERE kind = 2 AND r."analogChannelRef" = channelRef AND a."configurationRef" = configurationRef
        AND a."stopTime" >= startTime AND a."startTime" <= stopTime AND (analysisType IS NULL OR a."kind" = analysisType)
    UNION ALL
    SELECT a."startTime", a."stopTime", 1 FROM "DigitalChannelReport" r JOIN "Analysis" a ON a."id" = r."analysisRef"
      WHERE kind = 3 AND r."digitalChannelRef" = channelRef AND a."configurationRef" = configurationRef
        AND a."stopTime" >= startTime AND a."startTime" <= stopTime AND (analysisType IS NULL OR a."kind" = analysisType)) x;
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxSumAnalogChannel("analogChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp,
  OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(0, $1, NULL, $2, $3, NULL);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxSumDigitalChannel("digitalChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp,
  OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(1, $1, NULL, $2, $3, NULL);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxAnalogChannel("analogChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp,
  OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(0, $1, NULL, $2, $3, NULL) m;
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxDigitalChannel("digitalChannelRef" bigint, "startTime" timestamp, "stopTime" timestamp,
  OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(1, $1, NULL, $2, $3, NULL) m;
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxCountAnalogChannelReport("configurationRef" bigint, "analogChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(2, $2, $1, $3, $4, NULL);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxCountDigitalChannelReport("configurationRef" bigint, "digitalChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(3, $2, $1, $3, $4, NULL);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxCountAnalogChannelReportByAnalysisType("configurationRef" bigint, "analogChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(2, $2, $1, $3, $4, $5);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxCountDigitalChannelReportByAnalysisType("configurationRef" bigint, "digitalChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp, OUT "totalSum" bigint) AS $$
  SELECT * FROM fdmMinMaxCount(3, $2, $1, $3, $4, $5);
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxAnalogChannelReportByAnalysisType("configurationRef" bigint, "analogChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(2, $2, $1, $3, $4, $5) m;
$$ LANGUAGE sql;
CREATE FUNCTION selectMinMaxDigitalChannelReportByAnalysisType("configurationRef" bigint, "digitalChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(3, $2, $1, $3, $4, $5) m;
$$ LANGUAGE sql;

-- devices and configurations: update, delete, merge
CREATE FUNCTION updateDevice("idParam" bigint, "nameParam" varchar, "versionNumberParam" varchar, "onlineSettingParam" varchar,
  "orderCodeParam" varchar, "orderIdentParam" varchar, "programInfoParam" varchar, "enpVersionParam" varchar, "manufacturerIdParam" integer,
  "statusParam" integer, "crcParam" integer) RETURNS void AS $$
  UPDATE "Device" SET "name" = $2, "versionNumber" = $3, "onlineSetting" = $4, "orderCode" = $5, "orderIdent" = $6, "programInfo" = $7,
    "enpVersion" = $8, "manufacturerId" = $9, "status" = $10, "crc" = $11 WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION deleteConfiguration("configurationId" bigint) RETURNS void AS $$
  DELETE FROM "PlantNode" WHERE "plantNodeType" = 5 AND "deviceOrConfigurationRef" = $1;
  DELETE FROM "Configuration" WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION deleteDevice("deviceId" bigint) RETURNS void AS $$
  DELETE FROM "PlantNode" WHERE "plantNodeType" = 5 AND "deviceOrConfigurationRef" IN (SELECT "id" FROM "Configuration" WHERE "deviceRef" = $1);
  DELETE FROM "PlantNode" WHERE "plantNodeType" = 4 AND "deviceOrConfigurationRef" = $1;
  DELETE FROM "Device" WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION deleteConfigurationData("configurationId" bigint, "startTime" timestamp, "stopTime" timestamp) RETURNS void AS $$
  DELETE FROM "AnalogValue" v USING "AnalogChannel" c WHERE c."id" = v."analogChannelRef" AND c."configurationRef" = $1
    AND v."startTime" >= $2 AND v."stopTime" <= $3;
  DELETE FROM "DigitalValue" v USING "DigitalChannel" c WHERE c."id" = v."digitalChannelRef" AND c."configurationRef" = $1
    AND v."startTime" >= $2 AND v."stopTime" <= $3;
  DELETE FROM "DeviceEvent" WHERE "configurationRef" = $1 AND "timeStamp" >= $2 AND "timeStamp" <= $3;
  DELETE FROM "Analysis" WHERE "configurationRef" = $1 AND "startTime" >= $2 AND "stopTime" <= $3;
  DELETE FROM "Logbook" WHERE "configurationRef" = $1 AND "timeStamp" >= $2 AND "timeStamp" <= $3;
$$ LANGUAGE sql;
-- deletes the data of all configurations of a device in the period; returns how many configurations were left without data and deleted
CREATE FUNCTION deleteDeviceData("deviceId" bigint, "startTime" timestamp, "stopTime" timestamp) RETURNS integer AS $$
DECLARE
  cfg bigint;
  deleted integer := 0;
BEGIN
  FOR cfg IN SELECT "id" FROM "Configuration" WHERE "deviceRef" = $1 LOOP
    PERFORM deleteConfigurationData(cfg, $2, $3);
    IF NOT EXISTS (SELECT 1 FROM "AnalogValue" v JOIN "AnalogChannel" c ON c."id" = v."analogChannelRef" WHERE c."configurationRef" = cfg)
       AND NOT EXISTS (SELECT 1 FROM "DigitalValue" v JOIN "DigitalChannel" c ON c."id" = v."digitalChannelRef" WHERE c."configurationRef" = cfg)
       AND NOT EXISTS (SELECT 1 FROM "DeviceEvent" e WHERE e."configurationRef" = cfg)
       AND NOT EXISTS (SELECT 1 FROM "Analysis" a WHERE a."configurationRef" = cfg)
       AND NOT EXISTS (SELECT 1 FROM "Logbook" l WHERE l."configurationRef" = cfg) THEN
      PERFORM deleteConfiguration(cfg);
      deleted := deleted + 1;
    END IF;
  END LOOP;
  RETURN deleted;
END;
$$ LANGUAGE plpgsql;
CREATE FUNCTION updateConfigurationReferences("sourceConfigurationId" bigint, "targetConfigurationId" bigint) RETURNS void AS $$
  UPDATE "DeviceEvent" SET "configurationRef" = $2 WHERE "configurationRef" = $1;
  UPDATE "Analysis" SET "configurationRef" = $2 WHERE "configurationRef" = $1;
  UPDATE "Logbook" SET "configurationRef" = $2 WHERE "configurationRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION updateAnalogChannelReferences("sourceChannelId" bigint, "targetChannelId" bigint) RETURNS void AS $$
  UPDATE "AnalogValue" SET "analogChannelRef" = $2 WHERE "analogChannelRef" = $1;
  UPDATE "AnalogChannelReport" SET "analogChannelRef" = $2 WHERE "analogChannelRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION updateDigitalChannelReferences("sourceChannelId" bigint, "targetChannelId" bigint) RETURNS void AS $$
  UPDATE "DigitalValue" SET "digitalChannelRef" = $2 WHERE "digitalChannelRef" = $1;
  UPDATE "DigitalChannelReport" SET "digitalChannelRef" = $2 WHERE "digitalChannelRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION updateBatchSettingsReferences("sourceBatchSettingsId" bigint, "targetBatchSettingsId" bigint) RETURNS void AS $$
  UPDATE "Batch" SET "batchSettingsRef" = $2 WHERE "batchSettingsRef" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION updateAlarmReportsLimitReferences("sourceLimitSettingsId" bigint, "targetLimitSettingsId" bigint) RETURNS void AS $$
  UPDATE "AlarmReport" SET "limitSettingsRef" = $2 WHERE "limitSettingsRef" = $1;
$$ LANGUAGE sql;
-- moves the configurations of the source device to the target device and its plant node; returns 0
CREATE FUNCTION mergeDevices("sourceDeviceId" bigint, "sourcePlantNodeId" bigint, "targetDeviceId" bigint, "targetPlantNodeId" bigint) RETURNS integer AS $$
  UPDATE "Configuration" SET "deviceRef" = $3 WHERE "deviceRef" = $1;
  UPDATE "PlantNode" SET "parentRef" = $4 WHERE "parentRef" = $2;
  DELETE FROM "PlantNode" WHERE "id" = $2;
  DELETE FROM "Device" WHERE "id" = $1;
  SELECT 0;
$$ LANGUAGE sql;

-- visualization templates and the template tree
CREATE TABLE "VisualizationTemplate" ("id" bigserial PRIMARY KEY, "name" text NOT NULL, "template" text NOT NULL);
CREATE TABLE "TemplateNodes" ("id" bigserial PRIMARY KEY, "parentRef" bigint REFERENCES "TemplateNodes"("id") ON DELETE CASCADE,
  "name" text NOT NULL, "nodeType" smallint NOT NULL, "visualizationTemplateRef" bigint REFERENCES "VisualizationTemplate"("id") ON DELETE SET NULL);
CREATE TABLE "VisualizationTemplateConfiguration" ("visualizationTemplateRef" bigint NOT NULL REFERENCES "VisualizationTemplate"("id") ON DELETE CASCADE,
  "configurationRef" bigint NOT NULL REFERENCES "Configuration"("id") ON DELETE CASCADE, PRIMARY KEY ("visualizationTemplateRef", "configurationRef"));
CREATE FUNCTION selectTemplates() RETURNS SETOF "TemplateNodes" AS $$
  SELECT * FROM "TemplateNodes" ORDER BY "id";
$$ LANGUAGE sql;
CREATE FUNCTION selectVisualizationTemplate("templateId" bigint) RETURNS SETOF "VisualizationTemplate" AS $$
  SELECT * FROM "VisualizationTemplate" t WHERE t."id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION insertVisualizationTemplate("templateName" varchar, "templateText" text) RETURNS bigint AS $$
  INSERT INTO "VisualizationTemplate" ("name", "template") VALUES ($1, $2) RETURNING "id";
$$ LANGUAGE sql;
CREATE FUNCTION updateVisualizationTemplate("templateId" bigint, "templateName" varchar, "templateString" text) RETURNS void AS $$
  UPDATE "VisualizationTemplate" SET "name" = $2, "template" = $3 WHERE "id" = $1;
$$ LANGUAGE sql;
CREATE FUNCTION insertTemplateNode("parentId" bigint, "templateName" varchar, "templateNodeType" smallint, "visualizationTemplateId" bigint) RETURNS bigint AS $$
  INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType", "visualizationTemplateRef") VALUES (NULLIF($1, 0), $2, $3, NULLIF($4, 0)) RETURNING "id";
$$ LANGUAGE sql;
CREATE FUNCTION updateTemplateNodeName("templateName" varchar, "templateId" bigint) RETURNS void AS $$
  UPDATE "TemplateNodes" SET "name" = $1 WHERE "id" = $2;
$$ LANGUAGE sql;
CREATE FUNCTION updateTemplateNodeNameAndParent("templateName" varchar, "parentId" bigint, "templateId" bigint) RETURNS void AS $$
  UPDATE "TemplateNodes" SET "name" = $1, "parentRef" = $2 WHERE "id" = $3;
$$ LANGUAGE sql;
CREATE FUNCTION insertTemplateConfigurationRef("templateRef" bigint, "configRef" bigint) RETURNS void AS $$
  INSERT INTO "VisualizationTemplateConfiguration" ("visualizationTemplateRef", "configurationRef") VALUES ($1, $2) ON CONFLICT DO NOTHING;
$$ LANGUAGE sql;
CREATE FUNCTION deleteTemplateConfigurations("templateId" bigint) RETURNS void AS $$
  DELETE FROM "VisualizationTemplateConfiguration" WHERE "visualizationTemplateRef" = $1;
$$ LANGUAGE sql;

-- users in the topology
CREATE TABLE "UserInTopology" ("id" bigserial PRIMARY KEY, "userId" bigint NOT NULL REFERENCES "User"("id") ON DELETE CASCADE,
  "plantNodeId" integer NOT NULL REFERENCES "PlantNode"("id") ON DELETE CASCADE);
CREATE FUNCTION selectUserInTopology() RETURNS TABLE ("userId" bigint, "plantNodeId" integer) AS $$
  SELECT u."userId", u."plantNodeId" FROM "UserInTopology" u ORDER BY u."id";
$$ LANGUAGE sql;
CREATE FUNCTION selectUserConfigurationInTopology() RETURNS TABLE ("userId" bigint, "configurationId" bigint) AS $$
  SELECT u."userId", p."deviceOrConfigurationRef" FROM "UserInTopology" u JOIN "PlantNode" p ON p."id" = u."plantNodeId"
  WHERE p."plantNodeType" = 5 ORDER BY u."id";
$$ LANGUAGE sql;
CREATE FUNCTION insertUserInTopology("plantNodeId" bigint, "userId" bigint) RETURNS bigint AS $$
  INSERT INTO "UserInTopology" ("userId", "plantNodeId") VALUES ($2, $1) RETURNING "id";
$$ LANGUAGE sql;
CREATE FUNCTION deleteUserInTopology("userId" bigint) RETURNS void AS $$
  DELETE FROM "UserInTopology" WHERE "userId" = $1;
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

CREATE TABLE "AutomaticMultiTemplates" ("id" bigserial PRIMARY KEY, "jobid" bigint NOT NULL, "position" integer NOT NULL, "template" bigint NOT NULL);

INSERT INTO "PlantNode" ("parentRef", "name", "plantNodeType", "deviceOrConfigurationRef") VALUES (NULL, 'Root', 0, 0);
INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType") VALUES (NULL, 'Root', 1);
INSERT INTO "FdmSchema" ("version") VALUES (47);
