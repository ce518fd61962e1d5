UPDATE "FdmSchema" SET version = 36
