UPDATE "FdmSchema" SET version = 14
