UPDATE "FdmSchema" SET version = 5
