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
  "flags" integer NOT NULL, "channelNumber" integer NOT NULL, "startTime" timestamp NOT NULL, "duration" numeric NOT NULL,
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
