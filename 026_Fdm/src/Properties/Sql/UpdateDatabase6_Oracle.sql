UPDATE "FdmSchema" SET version = 10
