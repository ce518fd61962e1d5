UPDATE "FdmSchema" SET version = 23
