-- Update step 16 of the FDM schema (to version 20). Nothing in the code tells what this step changed in
-- older schemas: it only records the version. A fresh database gets version 44 from InitDatabase_SqlServer.sql.
UPDATE "FdmSchema" SET "version" = 20
