UPDATE "FdmSchema" SET version = 39
