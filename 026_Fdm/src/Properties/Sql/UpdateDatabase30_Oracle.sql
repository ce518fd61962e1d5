UPDATE "FdmSchema" SET version = 34
