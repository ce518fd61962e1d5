UPDATE "FdmSchema" SET version = 18
