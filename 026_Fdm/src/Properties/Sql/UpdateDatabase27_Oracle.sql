UPDATE "FdmSchema" SET version = 31
