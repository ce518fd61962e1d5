UPDATE "FdmSchema" SET version = 30
