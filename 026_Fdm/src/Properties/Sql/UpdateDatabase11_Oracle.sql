UPDATE "FdmSchema" SET version = 15
