UPDATE "FdmSchema" SET version = 7
