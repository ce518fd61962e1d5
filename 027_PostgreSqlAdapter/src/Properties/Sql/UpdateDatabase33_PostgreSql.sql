-- Update step 33 of the FDM schema (to version 37). Nothing in the code tells what this step changed in
-- older schemas: it only records the version. A fresh database gets version 47 from InitDatabase_SqlServer.sql.
UPDATE "FdmSchema" SET "version" = 37;
