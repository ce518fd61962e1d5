-- Update step 43 of the FDM schema (to version 47). Nothing in the code tells what this step changed in
-- older schemas: it records the version. A fresh database gets version 47 from InitDatabase_SqlServer.sql.
-- It also adds the template tree's root row (type ALL) that the template service reads, where a database lacks it;
-- the adapter runs it again on a database at version 47.
UPDATE "FdmSchema" SET "version" = 47;
INSERT INTO "TemplateNodes" ("parentRef", "name", "nodeType")
  SELECT NULL, 'Root', 1 WHERE NOT EXISTS (SELECT 1 FROM "TemplateNodes" WHERE "parentRef" IS NULL AND "nodeType" = 1);
