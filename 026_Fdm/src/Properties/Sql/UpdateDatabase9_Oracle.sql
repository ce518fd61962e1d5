UPDATE "FdmSchema" SET version = 13
