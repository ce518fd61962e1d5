UPDATE "FdmSchema" SET version = 47
