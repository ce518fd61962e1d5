UPDATE "FdmSchema" SET version = 35
