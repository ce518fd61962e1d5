-- FDM schema for SQL Server, newest version (44). The same tables and columns as the PostgreSQL
-- adapter's schema, in SQL Server types. Run as one batch by SqlServerDatabaseAdapter.CreateInitialDatabase.
CREATE TABLE "FdmSchema" ("version" int NOT NULL, "databaseType" nvarchar(max), "dbid" nvarchar(max));
CREATE TABLE "Setting" ("key" nvarchar(max) PRIMARY KEY, "value" nvarchar(max) NOT NULL, "crc" int NOT NULL);
CREATE TABLE "PlantNode" ("id" int IDENTITY(1,1) PRIMARY KEY, "parentRef" int,
  "name" nvarchar(max) NOT NULL, "plantNodeType" int NOT NULL, "deviceOrConfigurationRef" bigint NOT NULL DEFAULT 0);
CREATE TABLE "Device" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max) NOT NULL, "humanReadableName" nvarchar(max) NOT NULL DEFAULT '',
  "deviceType" smallint NOT NULL, "subType" smallint NOT NULL, "serialNumber" nvarchar(max) NOT NULL, "versionNumber" nvarchar(max) NOT NULL DEFAULT '',
  "onlineSetting" nvarchar(max) NOT NULL DEFAULT '', "orderCode" nvarchar(max) NOT NULL DEFAULT '', "orderIdent" nvarchar(max) NOT NULL DEFAULT '',
  "programInfo" nvarchar(max) NOT NULL DEFAULT '', "enpVersion" nvarchar(max) NOT NULL DEFAULT '', "manufacturerId" int NOT NULL DEFAULT 0,
  "status" int NOT NULL DEFAULT 0, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "Configuration" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "deviceRef" bigint NOT NULL,
  "tag" nvarchar(max) NOT NULL, "configNumber" bigint NOT NULL, "timezone" int NOT NULL DEFAULT 0, "flags" int NOT NULL DEFAULT 0,
  "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL,
  "eventStartTime" datetime, "eventStopTime" datetime, "dataStartTime" datetime, "dataStopTime" datetime);
CREATE TABLE "AnalogChannel" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "channelNumber" int NOT NULL, "typeFlag" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "tag" nvarchar(max) NOT NULL,
  "unit" nvarchar(max) NOT NULL, "processValue" nvarchar(max) NOT NULL, "precision" smallint NOT NULL, "integration" smallint NOT NULL,
  "integrationDim" nvarchar(max) NOT NULL, "scale" int NOT NULL, "standardUnit" int NOT NULL, "guiUnit" int NOT NULL,
  "standardFormat" smallint NOT NULL, "guiFormat" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "DigitalChannel" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "channelNumber" int NOT NULL, "typeFlag" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "tag" nvarchar(max) NOT NULL,
  "lowStateText" nvarchar(max) NOT NULL, "highStateText" nvarchar(max) NOT NULL, "unit" nvarchar(max) NOT NULL, "crc" int NOT NULL);
CREATE TABLE "BatchSetting" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "number" int NOT NULL, "description" nvarchar(max) NOT NULL, "flags" int NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "ChannelGroup" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "batchSettingsRef" bigint NOT NULL,
  "name" nvarchar(max) NOT NULL, "groupNumber" int NOT NULL);
CREATE TABLE "ChannelInGroup" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "groupRef" bigint NOT NULL,
  "channelNumber" int NOT NULL, "channelType" smallint NOT NULL);
CREATE TABLE "LimitSetting" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "limitNumber" int NOT NULL, "limitName" nvarchar(max) NOT NULL, "limitMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "ReportType" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "analysisMode" int NOT NULL, "analysisFlag" int NOT NULL);
CREATE TABLE "AnalogValue" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analogChannelRef" bigint NOT NULL,
  "startTime" datetime NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" datetime NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "valueCount" int NOT NULL, "value" varbinary(max) NOT NULL, "crc" int NOT NULL);
CREATE TABLE "DigitalValue" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "digitalChannelRef" bigint NOT NULL,
  "startTime" datetime NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" datetime NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "valueCount" int NOT NULL, "value" varbinary(max) NOT NULL, "crc" int NOT NULL);
CREATE TABLE "DeviceEvent" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "timeStamp" datetime NOT NULL, "seqNumber" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "eventCategory" smallint NOT NULL,
  "eventText" nvarchar(max) NOT NULL, "eventFlags" smallint NOT NULL, "userId" nvarchar(max), "userName" nvarchar(max), "crc" int NOT NULL,
  "timeStampOffset" bigint NOT NULL);
CREATE TABLE "AdditionalEventInfo" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "deviceEventRef" bigint NOT NULL,
  "flags" smallint NOT NULL, "channelNumber" int NOT NULL, "startTime" datetime NOT NULL, "duration" decimal(38, 10) NOT NULL,
  "highValue" int NOT NULL, "highValueDimension" nvarchar(max), "amount" bigint NOT NULL, "amountDimension" nvarchar(max), "crc" int NOT NULL,
  "startTimeOffset" bigint NOT NULL);
CREATE TABLE "AdditionalCalibrationInfo" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "deviceEventRef" bigint NOT NULL,
  "deviceTag" nvarchar(max) NOT NULL, "serialNumber" nvarchar(max) NOT NULL, "deviceName" nvarchar(max) NOT NULL, "orderCode" nvarchar(max) NOT NULL, "temperatureUnit" int NOT NULL,
  "decimal" smallint NOT NULL, "operationHours" decimal(38, 10) NOT NULL, "referenceTemperature" int NOT NULL, "measuredTemperature" int NOT NULL,
  "deviation" int NOT NULL, "uncertainty" int NOT NULL, "adjustment" int NOT NULL, "lowerAlarmLimit" int NOT NULL,
  "upperAlarmLimit" int NOT NULL, "lowerWarningValue" int NOT NULL, "upperWarningValue" int NOT NULL, "assessment" int NOT NULL,
  "calibrationId" decimal(38, 10) NOT NULL, "status" int NOT NULL, "certificateNumber" nvarchar(max) NOT NULL, "crc" int NOT NULL,
  "extendedOrderCode" nvarchar(max), "ehOrderNumber" nvarchar(max), "customerOrderNumber" nvarchar(max), "buildInCeramicReference" nvarchar(max));
CREATE TABLE "License" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "machineId" nvarchar(max) NOT NULL, "serialNumber" nvarchar(max) NOT NULL,
  "expirationTime" datetime NOT NULL, "crc" int NOT NULL);
CREATE TABLE "LicenseContainer" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "softwareId" nvarchar(max) NOT NULL, "hostName" nvarchar(max) NOT NULL,
  "quantity" bigint NOT NULL, "reportingQuantity" bigint NOT NULL, "lastUpdated" datetime NOT NULL, "licenseData" varbinary(max),
  "crc" int NOT NULL, "crc2" int NOT NULL DEFAULT 0);
CREATE TABLE "LicenseUsage" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "licenseContainerRef" bigint NOT NULL,
  "hostName" nvarchar(max) NOT NULL, "userName" nvarchar(max) NOT NULL, "product" smallint NOT NULL, "lastUpdated" datetime NOT NULL, "crc" int NOT NULL);
CREATE TABLE "Analysis" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "startTime" datetime NOT NULL, "startTimeOffset" bigint NOT NULL, "stopTime" datetime NOT NULL, "stopTimeOffset" bigint NOT NULL,
  "kind" int NOT NULL, "flags" smallint NOT NULL, "duration" bigint NOT NULL);
CREATE TABLE "AnalogChannelReport" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "analogChannelRef" bigint NOT NULL,
  "minValue" int NOT NULL, "minTimestamp" datetime NOT NULL, "minTimestampOffset" bigint NOT NULL,
  "maxValue" int NOT NULL, "maxTimestamp" datetime NOT NULL, "maxTimestampOffset" bigint NOT NULL, "averageValue" int NOT NULL,
  "valueState" smallint NOT NULL, "valueLimit" smallint NOT NULL, "valueMode" smallint NOT NULL, "counterValue" bigint NOT NULL,
  "totalCounterValue" bigint NOT NULL, "precision" smallint NOT NULL, "counterState" smallint NOT NULL, "counterLimit" smallint NOT NULL,
  "counterMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "AnalogChannelReportBatch" ("analogChannelReportsRef" bigint PRIMARY KEY,
  "name" nvarchar(max) NOT NULL, "batchNumber" bigint NOT NULL, "batchState" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "DigitalChannelReport" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "digitalChannelRef" bigint NOT NULL,
  "counterValue" bigint NOT NULL, "totalCounterValue" bigint NOT NULL, "precision" smallint NOT NULL, "counterState" smallint NOT NULL,
  "counterLimit" smallint NOT NULL, "counterMode" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "User" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "userId" nvarchar(max) NOT NULL, "name" nvarchar(max) NOT NULL, "role" smallint NOT NULL,
  "password" nvarchar(max), "changePassword" smallint NOT NULL, "failedLogins" smallint NOT NULL, "loginTimestamp" datetime NOT NULL,
  "passwordTimestamp" datetime NOT NULL, "enabled" smallint NOT NULL);
CREATE TABLE "UserPassword" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "userRef" bigint NOT NULL,
  "passwordTimestamp" datetime NOT NULL, "password" nvarchar(max) NOT NULL);
CREATE TABLE "UserAdminSettings" ("id" int PRIMARY KEY, "enabled" smallint NOT NULL, "fdaEnabled" smallint NOT NULL,
  "maxRetries" smallint NOT NULL, "expiration" smallint NOT NULL, "maxDifferentPasswords" smallint NOT NULL,
  "minimumLength" smallint NOT NULL, "requiresNumbers" smallint NOT NULL, "requiresSpecialCharacters" smallint NOT NULL,
  "requiresUpperLowerCase" smallint NOT NULL, "authMode" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "FdmEvent" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "timestamp" datetime NOT NULL, "eventCategory" smallint NOT NULL,
  "eventId" smallint NOT NULL, "eventText" nvarchar(max) NOT NULL, "userId" nvarchar(max) NOT NULL, "userName" nvarchar(max) NOT NULL,
  "eventFlags" smallint NOT NULL, "deviceOrConfigurationRef" bigint, "crc" int NOT NULL);
CREATE TABLE "AlarmReport" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "limitSettingsRef" bigint NOT NULL, "limitFailureCount" bigint NOT NULL,
  "limitFailureDuration" bigint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "ExternalWaterReport" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "channelRef" bigint NOT NULL, "channelType" smallint NOT NULL, "amount" bigint NOT NULL, "state" smallint NOT NULL,
  "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "WasteWaterReport" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "channelRef" bigint NOT NULL, "channelType" smallint NOT NULL, "minValue" bigint NOT NULL, "minTimestamp" datetime NOT NULL,
  "minTimestampOffset" bigint NOT NULL, "maxValue" bigint NOT NULL, "maxTimestamp" datetime NOT NULL, "maxTimestampOffset" bigint NOT NULL,
  "state" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "Batch" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "analysisRef" bigint NOT NULL,
  "batchSettingsRef" bigint NOT NULL, "description" nvarchar(max) NOT NULL, "name" nvarchar(max) NOT NULL,
  "batchNumber" nvarchar(max) NOT NULL, "statusFlag" smallint NOT NULL, "startUserId" nvarchar(max) NOT NULL, "startUserName" nvarchar(max) NOT NULL,
  "stopUserId" nvarchar(max) NOT NULL, "stopUserName" nvarchar(max) NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "Logbook" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "configurationRef" bigint NOT NULL,
  "logbookType" smallint NOT NULL, "timeStamp" datetime NOT NULL, "flags" smallint NOT NULL, "category" smallint NOT NULL,
  "number" int NOT NULL, "userId" int NOT NULL, "userName" nvarchar(max), "logbookData" varbinary(max) NOT NULL, "dataIntegrity" smallint NOT NULL,
  "crc" int NOT NULL);
CREATE TABLE "CalibrationEvent" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "logbookRef" bigint NOT NULL,
  "number" smallint NOT NULL, "description" nvarchar(max) NOT NULL, "result" int NOT NULL, "resultUnit" smallint NOT NULL, "guiUnit" smallint NOT NULL,
  "guiPrecision" smallint NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "CalibrationData" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "logbookRef" bigint NOT NULL,
  "number" smallint NOT NULL, "resultType" smallint NOT NULL, "calibrationData" varbinary(max) NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "CalibrationReference" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "logbookRef" bigint NOT NULL,
  "number" smallint NOT NULL, "validity" smallint NOT NULL, "nominalValue" int NOT NULL, "nominalUnit" smallint NOT NULL,
  "nominalGuiUnit" smallint NOT NULL, "nominalGuiPrecision" smallint NOT NULL, "rawValue" int NOT NULL, "rawUnit" smallint NOT NULL,
  "rawGuiUnit" smallint NOT NULL, "rawGuiPrecision" smallint NOT NULL, "instantaneousValue" int NOT NULL, "instantaneousUnit" smallint NOT NULL,
  "instantaneousGuiUnit" smallint NOT NULL, "instantaneousGuiPrecision" smallint NOT NULL, "temperature" int NOT NULL,
  "temperatureUnit" smallint NOT NULL, "temperatureGuiUnit" smallint NOT NULL, "temperatureGuiPrecision" smallint NOT NULL,
  "setupTime" int NOT NULL, "dataIntegrity" smallint NOT NULL, "crc" int NOT NULL);
CREATE TABLE "VisualizationTemplate" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max) NOT NULL, "template" nvarchar(max) NOT NULL);
CREATE TABLE "TemplateNodes" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "parentRef" bigint,
  "name" nvarchar(max) NOT NULL, "nodeType" smallint NOT NULL, "visualizationTemplateRef" bigint);
CREATE TABLE "VisualizationTemplateConfiguration" ("visualizationTemplateRef" bigint NOT NULL,
  "configurationRef" bigint NOT NULL, PRIMARY KEY ("visualizationTemplateRef", "configurationRef"));
CREATE TABLE "UserInTopology" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "userId" bigint NOT NULL,
  "plantNodeId" int NOT NULL);
CREATE TABLE "AutomaticBinaryExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigger" bigint, "fileName" nvarchar(max), "dirName" nvarchar(max), "uncFilePath" nvarchar(max), "timeSpan" nvarchar(max), "timeSpanType" smallint, "device" bigint);
CREATE TABLE "AutomaticCertificationExportHistory" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "deviceId" bigint, "lastExportedCalibId" bigint);
CREATE TABLE "AutomaticCertificationExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigger" bigint, "device" bigint, "format" smallint, "fileName" nvarchar(max), "filePath" nvarchar(max), "uncFilePath" nvarchar(max), "fileHandling" smallint, "isCreateFolder" bit, "isAddTimestamp" bit);
CREATE TABLE "AutomaticDataServerSettings" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "port" int, "hostname" nvarchar(max), "activ" bit);
CREATE TABLE "AutomaticDeleteValuesJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigger" bigint, "timeSlot" nvarchar(max), "timeSpanType" smallint, "device" bigint);
CREATE TABLE "AutomaticDeviceDataHistory" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "hascurrentids" bit, "lastanalogmeasurementid" bigint, "firstanalogmeasurementid" bigint, "lastdigitalmeasurementid" bigint, "firstdigitalmeasurementid" bigint, "lastreportid" bigint, "firstreportid" bigint, "lasteventid" bigint, "firsteventid" bigint, "deviceid" bigint, "configurationid" bigint, "firetime" bigint, "errorcode" bigint);
CREATE TABLE "AutomaticExcelExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigxer" bigint, "layoutSettings" nvarchar(max), "timeSpan" nvarchar(max), "timeSpanType" smallint, "fileName" nvarchar(max), "filePath" nvarchar(max), "uncFilePath" nvarchar(max), "fileFormat" smallint, "maxFileSize" smallint, "exportTypes" smallint, "fileHandling" smallint, "template" bigint);
CREATE TABLE "AutomaticExecutedBatchJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "batchid" bigint, "batchsettingsid" bigint, "jobid" bigint);
CREATE TABLE "AutomaticExecutedJobs" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "jobid" bigint, "jobtype" bigint, "first" bigint, "last" bigint, "next" bigint, "deviceortemplate" nvarchar(max), "datahistory" nvarchar(max), "isfindlastmissedactiv" bit, "repeatcount" int, "isactiv" bit, "isrunning" bit, "isdirty" bit, "deviceortemplateid" bigint, "infokey" int, "hassucceeded" bit, "hostname" nvarchar(max));
CREATE TABLE "AutomaticHostState" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "readValuesJobActiv" bit, "printTemplateJobActiv" bit, "excelExportJobActiv" bit, "pdfExportJobActiv" bit, "binaryExportJobActiv" bit, "timeSynchronizeJobActiv" bit, "deleteValuesJobActiv" bit, "isServiceActiv" bit, "isWebExportActiv" bit, "isCertExportActiv" bit, "isMultiTemplatePdfExportActiv" bit);
CREATE TABLE "AutomaticJobTrigger" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "eventPeriod" smallint, "interval" smallint, "month" smallint, "day" smallint, "hour" smallint, "min" smallint, "sec" smallint);
CREATE TABLE "AutomaticMultiTemplatePdfExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "layoutSettings" nvarchar(max), "timeSpan" nvarchar(max), "timeSpanType" smallint, "fileName" nvarchar(max), "filePath" nvarchar(max), "uncFilePath" nvarchar(max), "fileHandling" smallint, "exportEvents" bit, "exportValues" bit, "exportChart" bit, "batchnaming" int, "trigger" bigint);
CREATE TABLE "AutomaticPdfExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "layoutSettings" nvarchar(max), "timeSpan" nvarchar(max), "timeSpanType" smallint, "fileName" nvarchar(max), "filePath" nvarchar(max), "uncFilePath" nvarchar(max), "fileHandling" smallint, "exportEvents" bit, "exportValues" bit, "exportChart" bit, "template" bigint, "batchnaming" int, "trigxer" bigint);
CREATE TABLE "AutomaticPrintJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "timeSpan" nvarchar(max), "timeSpanType" smallint, "fileName" nvarchar(max), "filePath" nvarchar(max), "printerName" nvarchar(max), "trigger" bigint, "layoutSettings" nvarchar(max), "template" bigint);
CREATE TABLE "AutomaticReadJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigger" bigint, "device" bigint, "additionalextern" bit);
CREATE TABLE "AutomaticSettings" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "userName" nvarchar(max), "password" nvarchar(max));
CREATE TABLE "AutomaticTimeSynchronizeJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "tolerance" bigint, "device" bigint, "trigger" bigint);
CREATE TABLE "AutomaticWebExportJob" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "name" nvarchar(max), "host" nvarchar(max), "activ" bit, "trigger" bigint, "url" nvarchar(max), "certpath" nvarchar(max), "password" nvarchar(max), "userName" nvarchar(max), "timeout" int, "template" bigint);
CREATE TABLE "AutomaticMultiTemplates" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "jobid" bigint NOT NULL, "position" int NOT NULL, "template" bigint NOT NULL);
CREATE TABLE "TemplateConfiguration" ("id" bigint IDENTITY(1,1) PRIMARY KEY, "visualizationTemplateRef" bigint NOT NULL, "configurationRef" bigint NOT NULL);
CREATE INDEX "AnalogValue_channel_time" ON "AnalogValue" ("analogChannelRef", "startTime");
CREATE INDEX "DigitalValue_channel_time" ON "DigitalValue" ("digitalChannelRef", "startTime");
CREATE INDEX "Analysis_configuration_time" ON "Analysis" ("configurationRef", "stopTime");
INSERT INTO "UserAdminSettings" ("enabled", "fdaEnabled", "maxRetries", "expiration", "maxDifferentPasswords", "minimumLength", "requiresNumbers", "requiresSpecialCharacters", "requiresUpperLowerCase", "authMode", "crc") VALUES (0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 0);
INSERT INTO "PlantNode" ("parentRef", "name", "plantNodeType", "deviceOrConfigurationRef") VALUES (NULL, 'Root', 0, 0);
INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType") VALUES (NULL, 'Root', 1);
INSERT INTO "FdmSchema" ("version") VALUES (44);
