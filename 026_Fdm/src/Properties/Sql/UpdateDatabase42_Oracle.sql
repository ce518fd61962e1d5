UPDATE "FdmSchema" SET version = 46
