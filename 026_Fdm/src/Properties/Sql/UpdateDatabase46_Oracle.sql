UPDATE "FdmSchema" SET version = 50
