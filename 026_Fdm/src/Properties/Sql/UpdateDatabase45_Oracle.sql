UPDATE "FdmSchema" SET version = 49
