UPDATE "FdmSchema" SET version = 11
