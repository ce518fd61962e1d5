UPDATE "FdmSchema" SET version = 19
