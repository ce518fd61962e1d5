-- Update step 43 of the FDM schema (to version 47). Nothing in the code tells what this step changed in
-- older schemas: it records the version. A fresh database gets version 47 from InitDatabase_SqlServer.sql.
-- It also adds what a database written before them lacks: the template tree's root row (type ALL) that the template
-- service reads, the functions telling whether a channel has values and the ranges of a channel's reports; the adapter runs
-- it again on a database at version 47.
UPDATE "FdmSchema" SET "version" = 47;
INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType")
  SELECT NULL, 'Root', 1 WHERE NOT EXISTS (SELECT 1 FROM "TemplateNodes" WHERE "parentRef" IS NULL AND "nodeType" = 1);
CREATE OR REPLACE FUNCTION checkAnalogChannelData("databaseIdRef" bigint) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "AnalogValue" v WHERE v."analogChannelRef" = $1);
$$ LANGUAGE sql;
CREATE OR REPLACE FUNCTION checkDigitalChannelData("databaseIdRef" bigint) RETURNS boolean AS $$
  SELECT EXISTS (SELECT 1 FROM "DigitalValue" v WHERE v."digitalChannelRef" = $1);
$$ LANGUAGE sql;
CREATE OR REPLACE FUNCTION selectMinMaxAnalogChannelReportByAnalysisType("configurationRef" bigint, "analogChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(2, $2, $1, $3, $4, $5) m;
$$ LANGUAGE sql;
CREATE OR REPLACE FUNCTION selectMinMaxDigitalChannelReportByAnalysisType("configurationRef" bigint, "digitalChannelRef" bigint, "startTime" timestamp,
  "stopTime" timestamp, "analysisType" integer, OUT "minTimestamp" timestamp, OUT "maxTimestamp" timestamp) AS $$
  SELECT m."minTimestamp", m."maxTimestamp" FROM fdmMinMaxCount(3, $2, $1, $3, $4, $5) m;
$$ LANGUAGE sql;
